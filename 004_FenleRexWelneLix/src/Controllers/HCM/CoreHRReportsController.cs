/*
 * Exposes one authorized POST endpoint that passes the posted CoreHRReports model unchanged to
 * CoreHRReportsService.GetData. RestApiHandler.GetResponse then builds the HTTP response from
 * whatever the delegate returns.
 */
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;

using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class CoreHRReportsController : ApiController
    {
        CoreHRReportsService Service = new CoreHRReportsService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// CoreHRReportsController
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/CoreHRReports/GetData")]
        public HttpResponseMessage GetData(CoreHRReports model)
        {
            // The service call is wrapped in a delegate and handed to GetResponse rather than
            // being made directly by the action.
            RestApiHandler.ControllerLogic handle = () =>
            {

                return Service.GetData(model);
            };

            return RestApi.GetResponse(handle);
        }

    }
}
