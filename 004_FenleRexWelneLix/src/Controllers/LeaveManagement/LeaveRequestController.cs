/*
 * Handles leave-request routes under api/LeaveRequest by passing the bound request model straight
 * to LeaveRequestService, wrapped in a ControllerLogic delegate for RestApiHandler.GetResponse.
 * Read actions return the service result. Write actions discard it and return a fixed message once
 * the service call completes.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Services.LeaveManagement;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    [RoutePrefix("api/LeaveRequest")]
    public class LeaveRequestController : ApiController
    {
        private LeaveRequestService Service = new LeaveRequestService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("GetUserId")]
        public HttpResponseMessage GetUserId(string orgId)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The orgId comes from the query string, and the route named GetUserId is answered
                // by the service's GetEmployeeId.
                return Service.GetEmployeeId(orgId);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The posted record is passed through unchanged for the service to interpret.
                return Service.GetGridData(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("MarkLeave")]
        public HttpResponseMessage MarkLeave(LeaveRequestModel model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The confirmation text is returned only if MarkLeave does not throw.
                Service.MarkLeave(model);
                return "Leave Mark Successfully!";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("SubmitCustomData")]
        public HttpResponseMessage SubmitCustomData(LeaveRequestModel record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The route name says Submit, but the service method called is SaveCustomData; the
                // reply is a bare "Success".
                Service.SaveCustomData(record);
                return "Success";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("SubmitLoanRequestData")]
        public HttpResponseMessage SubmitLoanRequestData(LoanRequestModel record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // This action takes a LoanRequestModel even though it sits under the leave-request
                // prefix, and it replies with the same "Success" text as the custom-data action.
                Service.SubmitLoanRequestData(record);
                return "Success";
            });
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
