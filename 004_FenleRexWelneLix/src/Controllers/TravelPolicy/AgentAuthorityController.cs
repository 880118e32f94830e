/*
 * Serves four authorized endpoints under api/AgentAuthority, each wrapping one
 * AgentAuthorityService call in a ControllerLogic delegate and handing it to
 * RestApiHandler.GetResponse to produce the HTTP response. The GET routes take their identifiers
 * as path segments. GetAgentInformation instead accepts a generic posted record and maps its
 * fields onto a CommonParamsDataModel before calling the service. The service and handler are
 * created once per controller instance and shared by all its actions.
 */
using System.Net.Http;
using System.Web.Http;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Travel;
using System;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.TravelPolicy
{
    [RoutePrefix("api/AgentAuthority")]
    public class AgentAuthorityController : ApiController
    {
        private readonly AgentAuthorityService Service = new AgentAuthorityService();
        private readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("GetPlans/{ORG_ID}/{BRANCH_ID}")]
        public HttpResponseMessage GetPlans(string ORG_ID,string BRANCH_ID)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                return Service.GetPlans(ORG_ID, BRANCH_ID);
            };
            return RestApi.GetResponse(Funct);
        }
        [Authorize]
        [HttpGet]
        [Route("GetSavedPlanMapping/{ORG_ID}/{USER_ID}/{BRANCH_ID}")]
        public HttpResponseMessage GetSavedPlanMapping(string ORG_ID, string USER_ID, string BRANCH_ID)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                return Service.GetSavedPlanMapping(ORG_ID, USER_ID, BRANCH_ID);
            };
            return RestApi.GetResponse(Funct);
        }
        [Authorize]
        [HttpGet]
        [Route("GetLoginUserId")]
        public HttpResponseMessage GetLoginUserId()
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                // No user or org is passed in, so the service call alone determines which id is
                // returned.
                return Service.GetLoginUserId();
            };
            return RestApi.GetResponse(Funct);
        }

        [HttpPost]
        [Authorize]
        [Route("GetAgentInformation")]
        public HttpResponseMessage GetAgentInformation(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                // The posted record uses generic field names: o carries the org id and p1 the
                // branch id.
                CommonParamsDataModel PubBill = new CommonParamsDataModel();
                // Convert.ToInt32 turns null into 0 and throws FormatException on non-integer text
                // such as "12a", and that happens inside the delegate.
                PubBill.OrgId = Convert.ToInt32(record.o);
                PubBill.BranchId = Convert.ToInt32(record.p1);
                return Service.GetAgentInformation(PubBill);
            };
            return RestApi.GetResponse(Funct);
        }
 
    }
}
