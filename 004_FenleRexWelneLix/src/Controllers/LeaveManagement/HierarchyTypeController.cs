/*
 * Exposes one authorized POST under api/HierarchyType. It passes the posted common parameter model
 * straight to HierarchyTypeService.GetGridData and returns RestApiHandler's response built from
 * the result.
 */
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
        /// <summary>
        /// The service and handler are created per controller instance, so requests do not share
        /// them.
        /// </summary>
        HierarchyTypeService Service = new HierarchyTypeService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                return Service.GetGridData(model);
            };
            return RestApi.GetResponse(logic);
        }

    }
}
