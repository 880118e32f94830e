/*
 * Handles the HR review actions of a performance plan: two status updates and a set of read
 * queries for employees, comments, feedback, plan ids and multirater headers. Every action is
 * authorized and forwards its arguments unchanged to HRReviewService. The work runs inside a
 * ControllerLogic delegate passed to the shared RestApiHandler field. The update actions return a
 * fixed confirmation string, and the queries return the service result directly.
 */
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;
using FenleRex.WelneLix.Services.PlanSetup;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using FenleRex.WelneLix.Services;
using System.Web.Http;
using System.Net.Http;

namespace FenleRex.WelneLix.Controllers.PlanSetup
{
    public class HRReviewController: ApiController
    {
        HRReviewService service = new HRReviewService();
        /// <summary>
        /// A single handler per controller instance, reused by every action instead of creating one
        /// per call.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("api/HRReview/UpdateStatus")]
        public HttpResponseMessage UpdateStatus(PerformancePlanManagerDashboardModel record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The confirmation string below is returned only when this call completes; if it
                // throws, the exception goes to the handler instead.
                service.UpdateStatus(record);
                return "Saved Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/HRReview/UpdateObjectiveStatus")]
        public HttpResponseMessage UpdateObjectiveStatus(PerformancePlanManagerDashboardModel record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                service.UpdateObjectiveStatus(record);
                return "Status changed Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

     
          /// <summary>
          /// The organisation id comes from the URL path segment, not from the query string as in
          /// the actions below.
          /// </summary>
          [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetEmployees/{OrgId}")]
        public HttpResponseMessage GetEmployees(string OrgId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetEmployeeSubordinates(OrgId);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        
          [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetManagerComments")]
        public HttpResponseMessage GetManagerComments(string o,string  objectiveId,string planId,string userId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetManagerComments(o,objectiveId,planId,userId);
            });
            return RestApi.GetResponse(controllerLogic);
        }

         /// <summary>
         /// Shares its C# name with the action above, but attribute routing selects it by its own
         /// route, GetEmployeeFeedback, and its three query parameters.
         /// </summary>
         [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetEmployeeFeedback")]
        public HttpResponseMessage GetEmployees(string o,string u,string p)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetEmployeeFeedback(o,u,p);
            });
            return RestApi.GetResponse(controllerLogic);
        }


         [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetPlanIds")]
        public HttpResponseMessage GetPlanIds(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetPlanIds(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }

         [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetMultiratorHeader")]
        public HttpResponseMessage GetMultiratorHeader(string o,string u,string p)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetMultiratorHeader(o,u,p);
            });
            return RestApi.GetResponse(controllerLogic);
        }


         /// <summary>
         /// Five query values pass through in the same order to GetEmployeePlans; a missing one
         /// arrives as null.
         /// </summary>
         [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetEmployeePlans")]
        public HttpResponseMessage GetEmployeePlans(string o,string a,string e,string p,string d)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetEmployeePlans(o,a,e,p,d);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        
         [Authorize]
        [HttpGet]
        [Route("api/HRReview/GetCommentsVals")]
        public HttpResponseMessage GetCommentsVals(string o,string u,string p)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.GetCommentsVals(o,u,p);
            });
            return RestApi.GetResponse(controllerLogic);
        }


        
    }







}
