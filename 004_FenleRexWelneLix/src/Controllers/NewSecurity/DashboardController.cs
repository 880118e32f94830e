using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.WelneLix.Services.NewSecurity;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class DashboardController : ApiController
    {
        private DashboardService Service = new DashboardService();
        private SelleVio RestApi = new SelleVio();

        // GET api/Dashboard/GetData
        [Authorize]
        [HttpGet]
        [Route("api/Dashboard/GetData")]
        public HttpResponseMessage GetCategoryData()
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // GET api/Dashboard/GetDataForBackOffice
        [Authorize]
        [HttpGet]
        [Route("api/Dashboard/GetDataForBackOffice")]
        public HttpResponseMessage GetDataForBackOffice(string date)
        {
            SelleVio.ControllerLogic ControllerLogic = new SelleVio.ControllerLogic(delegate
            {
                return Service.GetDataForBackOffice(date);
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
