/*
 * Serves the digital consent form endpoints under api/ILDigitalConsultForm and passes each request
 * to one ILDigitalConsultFormService instance through RestApi.GetResponse. Every action runs
 * Sanitizer.SanitizeObject on the incoming object before the lambda is built, so the service
 * receives the sanitized values. Only SaveConsentHeader carries [Authorize]; the checklist, header
 * lookup and OTP actions accept requests without authentication.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILDigitalConsultForm")]
    public class ILDigitalConsultFormController : ApiController
    {
        ILDigitalConsultFormService Service = new ILDigitalConsultFormService();
        RestApiHandler RestApi = new RestApiHandler();


        [HttpPost]
        [Route("GetCheckListQuestion")]
        public HttpResponseMessage GetCheckListQuestion(CommonParamsOrgDTO record)
        {
            // Sanitizing runs eagerly in the action body rather than inside the operation, so it
            // happens before GetResponse is even called.
            Sanitizer.SanitizeObject(record);
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                return Service.GetCheckListQuestion(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveConsentHeader")]
        public HttpResponseMessage SaveConsentHeader(DigitalConsentModel model)
        {
            Sanitizer.SanitizeObject(model);
            ControllerLogic operation = () => {
                return Service.SaveConsentHeader(model);
            };
            return RestApi.GetResponse(operation);
        }

        [HttpPost]
        [Route("GetConsentHeader")]
        public HttpResponseMessage GetConsentHeader(CommonParamsOrgDTO record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic operation = () => {

                DigitalConsentModel model = new DigitalConsentModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 is copied as a string into UrlAuthCode without conversion; only o is
                // converted to an integer.
                model.UrlAuthCode = record.p1;
                return Service.GetConsentHeader(model);
            };

            return RestApi.GetResponse(operation);
        }

        [HttpPost]
        [Route("SentConsentOTP")]
        public HttpResponseMessage SentConsentOTP(CommonParamsOrgDTO record)
        {
            Sanitizer.SanitizeObject(record);
            ControllerLogic operation = () => {

                // Uses the same o and p1 mapping as GetConsentHeader and adds p2 as
                // ProposalMasterRefNo, so the service gets all three values in one model.
                DigitalConsentModel model = new DigitalConsentModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.UrlAuthCode = record.p1;
                model.ProposalMasterRefNo = record.p2;
                return Service.SentConsentOTP(model);
            };

            return RestApi.GetResponse(operation);
        }
    }
}
