/*
 * Serves the manager side of appraisal planning: plan templates, subordinates, saved employee and
 * manager ratings for objectives and competencies, plan status, objective counts and rating
 * scales. It also has two write actions, one that submits an appraisal and one that updates an
 * objective. Each action builds a ControllerLogic delegate around one ManagerAppraisalService call
 * and lets RestApiHandler turn the return value into the HTTP response. Routes are absolute
 * attribute routes: values named in the template come from URL segments and the rest from the
 * query string. Read actions return service data directly, while the write actions return a fixed
 * confirmation string once the service call completes without throwing.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Controllers.HCM
{
    /// <summary>
    /// Authorize on the class applies to every action, so none of these endpoints accepts anonymous
    /// calls.
    /// </summary>
    [Authorize]
    public class ManagerAppraisalController : ApiController
    {
        #region Apraisal Planning
        /// <summary>
        /// The service is created per controller instance, so one service object serves only the
        /// request that built this controller.
        /// </summary>
        private ManagerAppraisalService Service = new ManagerAppraisalService();
        private RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/ManagerAppraisal/GetPlanTemplates")]
        public HttpResponseMessage GetPlanTemplates(string o)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPlanTemplates(o);
            });
            return RestApi.GetResponse(Logic);
        }

        // Employee Subordinates
        [HttpGet]
        [Route("api/ManagerAppraisal/GetEmployeeSubordinates/{OrgId}")]
        public HttpResponseMessage GetEmployeeSubordinates(string OrgId)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetEmployeeSubordinates(OrgId);
            });
            return RestApi.GetResponse(Logic);
        }

        // Get saved user objectives rating
        [HttpGet]
        [Route("api/ManagerAppraisal/GetSavedObjectivesRating")]
        public HttpResponseMessage GetSavedObjectivesRating(string o,string u, string p)
        {
            // o, u and p are forwarded unchanged and in the same order; the manager variants below
            // add m as a fourth value.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetSavedObjectivesRating(o, u, p);
            });
            return RestApi.GetResponse(Logic);
        }

        // Get saved user competency rating
        [HttpGet]
        [Route("api/ManagerAppraisal/GetSavedCompetencyRating")]
        public HttpResponseMessage GetSavedCompetencyRating(string o, string u, string p)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetSavedCompetencyRating(o, u, p);
            });
            return RestApi.GetResponse(Logic);
        }
        // Get saved manager objectives rating
        [HttpGet]
        [Route("api/ManagerAppraisal/GetSavedManagerObjectivesRating")]
        public HttpResponseMessage GetSavedManagerObjectivesRating(string o, string u, string p,string m)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetSavedManagerObjectivesRating(o, u, p, m);
            });
            return RestApi.GetResponse(Logic);
        }

        // Get saved manager competency rating
        [HttpGet]
        [Route("api/ManagerAppraisal/GetSavedManagerCompetencyRating")]
        public HttpResponseMessage GetSavedManagerCompetencyRating(string o, string u, string p, string m)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetSavedManagerCompetencyRating(o, u, p, m);
            });
            return RestApi.GetResponse(Logic);
        }

        // Logged In User
        [HttpGet]
        [Route("api/ManagerAppraisal/GetUserId")]
        public HttpResponseMessage GetUserId()
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // No request values are forwarded, so the service alone decides which id is
                // returned.
                return Service.GetEmployeeId();
            });
            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Like GetUserId, this forwards no request values to the service.
        /// </summary>
        [HttpGet]
        [Route("api/ManagerAppraisal/GetPlanStatus")]
        public HttpResponseMessage GetPlanStatus()
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPlanStatus();
            });
            return RestApi.GetResponse(Logic);
        }
        //objective section
        [HttpGet]
        [Route("api/ManagerAppraisal/CountTableValues")]
        public HttpResponseMessage CountTableValues(string o)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // The action is named CountTableValues but calls CountCellValues, passing only the
                // organisation value o.
                return Service.CountCellValues(o);
            });
            return RestApi.GetResponse(Logic);
        }

        // Count Objectives
        [HttpGet]
        [Route("api/ManagerAppraisal/CountTableValuesViaID/{id}/{org_id}/{app_id}/{user_id}")]
        public HttpResponseMessage CountTableValuesViaID(int id,string org_id,string app_id,string user_id)
        {
            // Route segments bind in order: /api/ManagerAppraisal/CountTableValuesViaID/3/12/7/40
            // gives id 3 as an int and org_id "12", app_id "7" and user_id "40" as strings.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.CountTableValuesViaID(id, org_id, app_id, user_id);
            });
            return RestApi.GetResponse(Logic);
        }

        // Submit Appraisal 
        [HttpPost]
        [Route("api/ManagerAppraisal/SubmitAppraisal/{org_id}/{EMPLOYEE_PLAN_ID}/{user_id}")]
        public HttpResponseMessage SubmitAppraisal(string org_id, string EMPLOYEE_PLAN_ID, string user_id)
        {
            // The three route segments are passed on as strings, and the caller sees the fixed
            // message only when SubmitAppraisal returns normally.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SubmitAppraisal(org_id, EMPLOYEE_PLAN_ID, user_id);
                return "Appraisal Submitted successfuly";
            });
            return RestApi.GetResponse(Logic);
        }

        // Update Rating 
        [HttpPost]
        [Route("api/ManagerAppraisal/UpdateObjective")]
        public HttpResponseMessage UpdateObjective([FromBody] ObjectiveModel model)
        {
            // The ObjectiveModel is read from the JSON request body and passed whole to the
            // service.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.UpdateObjective(model);
                return "Objective Update successfuly";
            });
            return RestApi.GetResponse(Logic);
        }

        // Get Objectives Via Orgin
        [HttpGet]
        [Route("api/ManagerAppraisal/GetObjectivesViaID/{id}/{org_id}/{EMPLOYEE_PLAN_ID}/{USER_ID}")]
        public HttpResponseMessage GetObjectivesViaID(int id, string org_id,string EMPLOYEE_PLAN_ID, string USER_ID)
        {
            // Segments bind the same way as in CountTableValuesViaID, with the employee plan id in
            // the third position instead of an app id.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetObjectivesViaID(id, org_id, EMPLOYEE_PLAN_ID, USER_ID);
            });
            return RestApi.GetResponse(Logic);
        }


        // Get Rating Scales

        [HttpGet]
        [Route("api/ManagerAppraisal/GetRatingScales/{id}/{org_id}")]
        public HttpResponseMessage GetRatingScales(int id,string org_id)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // id is an int route segment and org_id a string; the competency variant below has
                // the same shape, with competency_id in place of id.
                return Service.GetRatingScales(id, org_id);
            });
            return RestApi.GetResponse(Logic);
        }

        [HttpGet]
        [Route("api/ManagerAppraisal/GetCompetencyRatingScales/{competency_id}/{org_id}")]
        public HttpResponseMessage GetCompetencyRatingScales(int competency_id, string org_id)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetCompetencyRatingScales(competency_id, org_id);
            });
            return RestApi.GetResponse(Logic);
        }

        #endregion
    }
}
