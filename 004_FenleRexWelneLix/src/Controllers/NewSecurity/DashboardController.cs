/*
 * Provides dashboard data to authenticated callers. One GET returns the general dashboard data and
 * another returns back-office data for a given date. Both actions carry [Authorize] and send their
 * service call through RestApi.GetResponse as a ControllerLogic delegate.
 */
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
        private RestApiHandler RestApi = new RestApiHandler();

        // GET api/Dashboard/GetData
        [Authorize]
        [HttpGet]
        [Route("api/Dashboard/GetData")]
        public HttpResponseMessage GetCategoryData()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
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
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // date binds from the request URI as a plain string and reaches the service
                // unparsed.
                return Service.GetDataForBackOffice(date);
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
