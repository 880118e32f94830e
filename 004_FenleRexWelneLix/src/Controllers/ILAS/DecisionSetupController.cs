/*
 * Exposes one authorized GET endpoint that takes the organisation, decision code and application
 * id from the URL path and passes them straight to DecisionSetupService. It returns whatever
 * RestApi.GetResponse builds from the lookup result.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/Decision")]
    public class DecisionSetupController : ApiController
    {
        DecisionSetupService service = new DecisionSetupService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("GetDecisionRequirementMapping/{ORG_ID}/{DECISION_CODE}/{APPLICATION_ID}")]
        public HttpResponseMessage GetDecisionRequirementMapping(string ORG_ID, string DECISION_CODE, string APPLICATION_ID)
        {
            // Wrapping the call in a delegate lets RestApi.GetResponse invoke it and build the
            // response from its outcome.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return service.GetDecisionRequirementMapping(ORG_ID, DECISION_CODE,APPLICATION_ID);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
