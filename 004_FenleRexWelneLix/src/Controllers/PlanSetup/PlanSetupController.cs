/*
 * Offers read-only GET endpoints for plan setup lookups: competency templates, objective
 * templates, saved objectives, rating scales and plan status. Each forwards its query values to
 * PlanSetupServices inside a ControllerLogic delegate and returns the RestApiHandler response.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.PlanSetup;

namespace FenleRex.WelneLix.Controllers.PlanSetup
{
    public class PlanSetupController: ApiController
    {
        
        private PlanSetupServices Service = new PlanSetupServices();
        /// <summary>
        /// One handler shared by all five actions of the controller instance.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/PlanSetup/GetCompetencyTemplates")]
        public HttpResponseMessage GetCompetencyTemplates(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
             
                return Service.GetCompetencyTemplates(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [HttpGet]
        [Route("api/PlanSetup/GetObjectiveTemplates")]
        public HttpResponseMessage GetObjectiveTemplates(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
             
                return Service.GetObjectiveTemplates(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// The two query values go to the service in the same order; this is the only lookup here
        /// that takes a second argument besides GetPlanStatus.
        /// </summary>
        [HttpGet]
        [Route("api/PlanSetup/GetSavedObjectives")]
        public HttpResponseMessage GetSavedObjectives(string o , string p)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
             
                return Service.GetSavedObjectives(o , p);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [HttpGet]
        [Route("api/PlanSetup/GetRatingScales")]
        public HttpResponseMessage GetRatingScales(string o)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
             
                return Service.GetRatingScales(o);
            });
            return RestApi.GetResponse(controllerLogic);
        }
         /// <summary>
         /// Returns the service result unchanged; nothing is cached between calls.
         /// </summary>
         [HttpGet]
        [Route("api/PlanSetup/GetPlanStatus")]
        public HttpResponseMessage GetPlanStatus(string o,string a)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
             
                return Service.GetPlanStatus(o,a);
            });
            return RestApi.GetResponse(controllerLogic);
        }

    }



    
}
