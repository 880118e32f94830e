/*
 * Provides two actions for birthday greetings. One returns the email header for the posted
 * BaseDTO. The other sends the birthday emails for an organisation and then replies with a fixed
 * confirmation text. Both run through RestApiHandler.GetResponse. Routes are written out in full
 * because this class has no RoutePrefix.
 */
using System.Web;
using System.Net.Http;
using System.Web.Http;


using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.DTO;


namespace FenleRex.WelneLix.Controllers.HCM
{
    public class BirthdayGreetingController : ApiController
    {
        private BirthdayGreetingService Service = new BirthdayGreetingService();
        private RestApiHandler RestApi = new RestApiHandler();
        private ReportZipService _ReportZipService = new ReportZipService();
       

        #region
        [Authorize]
        [HttpPost]
        [Route("api/BirthdayGreeting/GetEmailHeader")]
        public HttpResponseMessage GetEmailHeader([FromBody] BaseDTO model)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {

                return Service.GetEmailHeader(model);
            };

            return RestApi.GetResponse(ctrl);
        }
        #endregion


        [Authorize]
        [HttpPost]
        [Route("api/BirthdayGreeting/SentEmail")]
        public HttpResponseMessage SentEmail([FromBody] CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // Only OrgId is read from the model. The send goes through the static
                // BirthdayEmailService, not through the Service field.
                BirthdayEmailService.SentBirthdayEmail(model.OrgId);
                


                // The confirmation is returned only after SentBirthdayEmail returns without
                // throwing.
                return "Email has been sent";
            };

            return RestApi.GetResponse(ctrl);
        }
    }
}
