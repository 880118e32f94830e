/*
 * Exposes two authorized endpoints under api/AgentAdmin that pass their inputs to one
 * AgentAdminService and return whatever RestApiHandler.GetResponse builds from a delegate wrapping
 * that service call.
 */
using System.Net.Http;
using System.Web.Http;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Travel;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.TravelPolicy
{
    [RoutePrefix("api/AgentAdmin")]
    public class AgentAdminController : ApiController
    {
        private readonly AgentAdminService Service = new AgentAdminService();
        private readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("GetMappedBranches")]
        public HttpResponseMessage GetPlans(string ORG_ID, string USERID)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                return Service.GetMappedBranches(ORG_ID, USERID);
            };
            return RestApi.GetResponse(Funct);
        }
        [HttpPost]
        [Authorize]
        [Route("CustomQueryAgentAdmin")]
        public HttpResponseMessage CustomQueryAgentAdmin(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                // Only OrgId from the posted model reaches the service, and model is read only
                // when the delegate runs.
                return Service.CustomQueryAgentAdmin(model.OrgId);
            };
            return RestApi.GetResponse(Funct);
        }
    }
}
