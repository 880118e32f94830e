/*
 * Authorized endpoints for employee self-appraisal: plan templates, saved self and manager ratings
 * for objectives and competencies, appraisal history, plan status, rating scales, cell counts,
 * submitting an appraisal and updating an objective. Every action wraps one SelfAppraisalServices
 * call in a ControllerLogic delegate and returns what RestApiHandler.GetResponse builds from it,
 * so the controller only chooses arguments. Some actions read short query-string names such as o,
 * u and p, and others read named URL segments; both kinds are forwarded in the order written. The
 * two write actions answer with fixed success text rather than a service result.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.SelfAppraisal;

namespace FenleRex.WelneLix.Controllers.SelfAppraisal
{
    public class SelfAppraisalController : ApiController
    {
        #region Services 
        /// <summary>
        /// Web API builds a new controller per request, so these instances live for one request
        /// only.
        /// </summary>
        SelfAppraisalServices Service = new SelfAppraisalServices();
        RestApiHandler RestApi = new RestApiHandler();

        #endregion

        #region Get 
        /// <summary>
        /// Each Route spells out the full path because this controller has no RoutePrefix.
        /// </summary>
        [Authorize]
        [Route("api/SelfAppraisal/GetPlanTemplates"), HttpGet]
        public HttpResponseMessage GetPlanTemplates(string o)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetPlanTemplates(o);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetSavedObjectivesRating"), HttpGet]
        public HttpResponseMessage GetSavedObjectivesRating(string o, string u, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The values are forwarded in the order o, u, p. Since all are strings, the
                // compiler would not catch a swap.
                return Service.GetSavedObjectivesRating(o,u,p);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetAppraisalHistory"), HttpGet]
        public HttpResponseMessage GetAppraisalHistory(string o, string u, string p, string a)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetAppraisalHistory(o,u,p,a);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetSavedManagerObjectivesRating"), HttpGet]
        public HttpResponseMessage GetSavedManagerObjectivesRating(string o, string u, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The manager reads take the same o, u, p inputs as the self-rating reads and
                // differ only in the service method they call.
                return Service.GetSavedManagerObjectivesRating(o, u, p);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetSavedManagerCompetencyRating"), HttpGet]
        public HttpResponseMessage GetSavedManagerCompetencyRating(string o, string u, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetSavedManagerCompetencyRating(o, u, p);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetSavedCompetencyRating"), HttpGet]
        public HttpResponseMessage GetSavedCompetencyRating(string o, string u,string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetSavedCompetencyRating(o,u,p);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetUserId"), HttpGet]
        public HttpResponseMessage GetUserId()
        {
            var Logic = new ControllerLogic(delegate
            {
                // GetEmployeeId and GetPlanStatus below take nothing from the request, so their
                // results depend only on what the service itself can see.
                return Service.GetEmployeeId();
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/GetPlanStatus"), HttpGet]
        public HttpResponseMessage GetPlanStatus()
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetPlanStatus();
            });
            return RestApi.GetResponse(Logic);
        }
        //GetCompetencyRatingScales
        [Authorize]
        [Route("api/SelfAppraisal/GetCompetencyRatingScales/{competency_id}/{org_id}"), HttpGet]
        public HttpResponseMessage GetCompetencyRatingScales(int competency_id, string org_id)
        {
            var Logic = new ControllerLogic(delegate
            {
                // competency_id must be an integer segment while org_id stays a string, so
                // .../GetCompetencyRatingScales/4/10 gives 4 and "10".
                return Service.GetCompetencyRatingScales(competency_id, org_id);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/CountTableValues"), HttpGet]
        public HttpResponseMessage CountTableValues(string o)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.CountCellValues(o);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/CountTableValuesViaID/{id}/{org_id}/{app_id}/{user_id}"), HttpGet]
        public HttpResponseMessage CountTableValuesViaID(int id, string org_id, string app_id, string user_id)
        {
            var Logic = new ControllerLogic(delegate
            {
                // Besides id, org_id and app_id, this route carries a fourth segment, user_id,
                // which is passed through to the service.
                return Service.CountTableValuesViaID(id, org_id, app_id, user_id);
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion

        #region POST 
        /// <summary>
        /// Inputs come only from the URL, not the body. Segment names match the parameter names, so
        /// api/SelfAppraisal/SubmitAppraisal/5/17/42 yields org_id "5", EMPLOYEE_PLAN_ID "17" and
        /// user_id "42".
        /// </summary>
        [Authorize]
        [Route("api/SelfAppraisal/SubmitAppraisal/{org_id}/{EMPLOYEE_PLAN_ID}/{user_id}"), HttpPost]
        public HttpResponseMessage SubmitAppraisal( string org_id, string EMPLOYEE_PLAN_ID, string user_id)
        {
            var Logic = new ControllerLogic(delegate
            {
                Service.SubmitAppraisal(org_id, EMPLOYEE_PLAN_ID, user_id);
                // This text is sent only when SubmitAppraisal returns without throwing, and any
                // value the service returns is discarded.
                return "Appraisal Submitted successfuly";
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/SelfAppraisal/UpdateObjective"), HttpPost]
        public HttpResponseMessage UpdateObjective([FromBody] ObjectiveModel model)
        {
            // The posted ObjectiveModel goes to the service as received, and no field is checked
            // in this action.
            var Logic = new ControllerLogic(delegate
            {
                Service.UpdateObjective( model);
                return "Objective Update successfuly";
            });
            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Although it sits in the POST region, this action answers GET because of its HttpGet
        /// attribute. The int id comes first, followed by three string segments passed in route
        /// order.
        /// </summary>
        [Authorize]
        [Route("api/SelfAppraisal/GetObjectivesViaID/{id}/{org_id}/{EMPLOYEE_PLAN_ID}/{USER_ID}"), HttpGet]
        public HttpResponseMessage GetObjectivesViaID(int id, string org_id, string EMPLOYEE_PLAN_ID, string USER_ID)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetObjectivesViaID(id, org_id, EMPLOYEE_PLAN_ID, USER_ID);
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion

        #region Rating Scale 

        [Authorize]
        [Route("api/SelfAppraisal/GetRatingScales/{id}/{org_id}"), HttpGet]
        public HttpResponseMessage GetRatingScales(int id, string org_id)
        {
            var Logic = new ControllerLogic(delegate
            {
                // id binds as an integer segment and org_id as a string, with the same two-segment
                // shape as GetCompetencyRatingScales.
                return Service.GetRatingScales(id, org_id);
            });
            return RestApi.GetResponse(Logic);
        }

        #endregion
    }
}
