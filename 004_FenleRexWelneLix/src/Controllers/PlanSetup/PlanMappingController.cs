/*
 * Provides plan mapping endpoints: publishing a plan, and reading plans, policies, leave policies,
 * policy mappings, policy tile data and leave-marking data for an organisation. Each action runs a
 * one-line PlanMappingService call inside a ControllerLogic delegate and returns the handler's
 * response. Both the service and the handler are controller fields shared by the actions of a
 * request.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.PlanSetup;

namespace FenleRex.WelneLix.Controllers.PlanSetup
{
    public class PlanMappingController : ApiController
    {
        private PlanMappingService Service = new PlanMappingService();
        /// <summary>
        /// Shared by all seven actions of this controller instance.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Publishing is the only POST here; both ids come from URL path segments, for example
        /// api/PlanMapping/PublishPlan/10/25.
        /// </summary>
        [HttpPost]
        [Authorize]
        [Route("api/PlanMapping/PublishPlan/{ORG_ID}/{PLAN_SETUP_ID}")]
        public HttpResponseMessage PublishPlan(string ORG_ID, string PLAN_SETUP_ID)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Whatever the service returns from publishing is passed back as the response
                // value, not replaced with a fixed message.
                return Service.PublishPlan(ORG_ID, PLAN_SETUP_ID);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Each GET below takes its values from the query string and returns the service result
        /// without transforming it.
        /// </summary>
        [HttpGet]
        [Route("api/PlanMapping/GetPlans")]
        public HttpResponseMessage GetPlans(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPlans(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [HttpGet]
        [Route("api/PlanMapping/GetPolicy")]
        public HttpResponseMessage GetPolicy(string o, string a)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPolicy(o, a);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [HttpGet]
        [Route("api/PlanMapping/GetLeavePolicy")]
        public HttpResponseMessage GetLeavePolicy(string o, string a)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetLeavePolicy(o, a);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [HttpGet]
        [Route("api/PlanMapping/GetPolicyMapping")]
        public HttpResponseMessage GetPolicyMapping(string o, string a)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPolicyMapping(o, a);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [HttpGet]
        [Route("api/PlanMapping/GetDataForPolicyTile")]
        public HttpResponseMessage GetDataForPolicyTile(string o, string EmployeeID)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetDataForPolicyTile(o, EmployeeID);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        
        [HttpGet]
        [Route("api/PlanMapping/GetMarkLeaveData")]
        public HttpResponseMessage GetMarkLeaveData(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetMarkLeaveData(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        
    }

}
