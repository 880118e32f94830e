/*
 * Authorized endpoints for multirater feedback: plan weightage and multirating types, assigned
 * multiraters, saved objective and competency ratings, objective and competency data, their rating
 * scales, and a status update. All routes sit under api/MultiraterFeedback. Each action wraps one
 * MultiraterFeedbackService call in a ControllerLogic delegate that RestApiHandler.GetResponse
 * turns into the HTTP response. Query parameters are short names bound by name from the URL and
 * forwarded unchanged, so the service defines what each one means.
 */
using System.Data;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;
using FenleRex.WelneLix.Services.SelfAppraisal;

namespace FenleRex.WelneLix.Controllers.SelfAppraisal
{
    [RoutePrefix("api/MultiraterFeedback")]
    public class MultiraterFeedbackController : ApiController
    {
        #region Services 
        /// <summary>
        /// Web API creates a controller per request, so each request gets fresh service and handler
        /// instances through these initializers.
        /// </summary>
        MultiraterFeedbackService Service = new MultiraterFeedbackService();
        RestApiHandler RestApi = new RestApiHandler();

        #endregion

        #region Get 

        [Authorize]
        [Route("GetUserId"), HttpGet]
        public HttpResponseMessage GetUserId()
        {
            // GetEmployeeId receives nothing from the request, so its result depends only on what
            // the service itself can see.
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetEmployeeId();
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("GetPlanWeightageType"), HttpGet]
        public HttpResponseMessage GetPlanWeightageType(string o, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetPlanWeightageType(o, p);
            });
            return RestApi.GetResponse(Logic);
        }
        /// <summary>
        /// The route path and method name are both spelled GetssignedMultirators, and clients must
        /// call that exact path under the prefix.
        /// </summary>
        [Authorize]
        [Route("GetssignedMultirators"), HttpGet]
        public HttpResponseMessage GetssignedMultirators(string o, string e)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetssignedMultirators(o, e);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("GetSavedObjectivesRating"), HttpGet]
        public HttpResponseMessage GetSavedObjectivesRating(string o, string u, string p, string m)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The four strings are forwarded in the order o, u, p, m. Because all are strings,
                // a swap here would compile and silently pass wrong values.
                return Service.GetSavedObjectivesRating(o, u, p, m);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("GetSavedCompetencyRating"), HttpGet]
        public HttpResponseMessage GetSavedCompetencyRating(string o, string u, string p, string m)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetSavedCompetencyRating(o, u, p, m);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("GetPlanMultiratingType"), HttpGet]
        public HttpResponseMessage GetPlanMultiratingType(string o, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetPlanMultiratingType(o, p);
            });
            return RestApi.GetResponse(Logic);
        }



        #endregion

        #region POST



        /// <summary>
        /// The whole posted MultiraterFeedbackModel goes to the service. The fixed reply is
        /// produced only when UpdateStatus returns without throwing.
        /// </summary>
        [Authorize]
        [Route("UpdateStatus"), HttpPost]
        public HttpResponseMessage UpdateStatus([FromBody] MultiraterFeedbackModel model)
        {
            var Logic = new ControllerLogic(delegate
            {
                Service.UpdateStatus(model);
                return "Status Updated Successfuly";
            });
            return RestApi.GetResponse(Logic);
        }
        /// <summary>
        /// Although it sits in the POST region, this action and the ones after it answer GET,
        /// because the HttpGet attribute decides the verb. Its argument order o, p, u, a differs
        /// from the o, u, p order of the saved-rating reads. URL binding is by name, so
        /// ?o=1&amp;u=2&amp;p=3&amp;a=4 still gives p the value "3".
        /// </summary>
        [Authorize]
        [Route("GetObjectivesData"), HttpGet]
        public HttpResponseMessage GetObjectivesData(string o, string p, string u, string a)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetObjectivesData(o, p, u, a);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("GetCompetencyData"), HttpGet]
        public HttpResponseMessage GetCompetencyData(string o, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetCompetencyData(o, p);
            });
            return RestApi.GetResponse(Logic);
        }
        /// <summary>
        /// Objective and competency scales come from separate endpoints that take the same o and p
        /// inputs and differ only in the service method called.
        /// </summary>
        [Authorize]
        [Route("GetObjectiveRatingScale"), HttpGet]
        public HttpResponseMessage GetObjectiveRatingScale(string o, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetObjectiveRatingScale(o, p);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("GetCompetencyRatingScale"), HttpGet]
        public HttpResponseMessage GetCompetencyRatingScale(string o, string p)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetCompetencyRatingScale(o, p);
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion
    }
}
