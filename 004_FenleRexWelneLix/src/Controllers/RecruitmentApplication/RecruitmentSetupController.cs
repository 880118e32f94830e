/*
 * Exposes two authorized recruitment endpoints under the route prefix api/RecruitmentSetup. One
 * reads application statuses for an organisation by copying the posted value into a
 * RecruitmentModel. The other asks RecruitmentService to email interview details and returns a
 * fixed confirmation.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.PlanSetup;
using FenleRex.WelneLix.Services.RecruitmentApplication;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    /// <summary>
    /// Every Route below is relative to this prefix, so GetApplicationStatus answers at
    /// api/RecruitmentSetup/GetApplicationStatus.
    /// </summary>
    [RoutePrefix("api/RecruitmentSetup")]
    public class RecruitmentSetupController : ApiController
    {
        private RecruitmentService Service = new RecruitmentService();
        RestApiHandler RestApi = new RestApiHandler();

        #region Common Params

        [Authorize]
        [HttpPost]
        [Route("GetApplicationStatus")]
        public HttpResponseMessage GetApplicationStatus(CommonParamsDataModelForPost model)
        {
            var LoginLogControllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Only ORG_ID is set on the new model; every other field keeps its default when
                // the service receives it.
                var record = new RecruitmentModel();
                record.ORG_ID = model.o;
                return Service.GetApplicationStatus(record);
            });
            return RestApi.GetResponse(LoginLogControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SendInterviewEmail")]
        public HttpResponseMessage SendInterviewEmail(RecInterviewModel model)
        {
            // This local handler hides the field of the same name, so this action uses a fresh
            // instance.
            RestApiHandler RestApi = new RestApiHandler();
            var LoginLogControllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
              Service.SendEmailToCandidate(model);
              return "Email sent to candidate and interviewer successfully";
            });
            return RestApi.GetResponse(LoginLogControllerLogic);
        }
        #endregion
    }
}
