/*
 * Exposes one authorized POST endpoint that passes the posted document header to the report
 * service's PDF generation, wrapped in a ControllerLogic delegate that RestApiHandler turns into
 * the HTTP response.
 */
namespace FenleRex.WelneLix.Controllers.Reports
{
    using System.Net.Http;
    using System.Web.Http;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services.Reports;
    using static FenleRex.DordaTia.Utils.RestApiHandler;

    [RoutePrefix("api/AppReport")]
    public class AppReportController : ApiController
    {
        #region Private Variables
        private AppReportService Service = new AppReportService();
        private RestApiHandler RestApi = new RestApiHandler();
        #endregion

        [Authorize]
        [HttpPost]
        [Route("GenerateReportPDF")]
        public HttpResponseMessage GenerateReportPDF(DocumentHeaderModelILAS record)
        {
            // Building the delegate does not run the service call; it runs only when the delegate
            // is invoked.
            var obj = new ControllerLogic(delegate ()
            {
                return Service.GenerateReportPDF(record);
            });

            return RestApi.GetResponse(obj);
        }

    }

}
