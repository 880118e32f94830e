using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.LeaveManagement;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    [RoutePrefix("api/HierarchyType")]
    public class HierarchyTypeController : ApiController
    {
        HierarchyTypeService Service = new HierarchyTypeService();
        SelleVio RestApi = new SelleVio();

        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost model)
        {
            SelleVio.ControllerLogic logic = delegate ()
            {
                return Service.GetGridData(model);
            };
            return RestApi.GetResponse(logic);
        }

    }
}
