/*
 * Exposes the manager dashboard for performance plans to authenticated callers. Three POST actions
 * take the same PerformancePlanManagerDashboardModel and each calls a different service update:
 * plan status, appraisal status or objective status. Each returns a fixed confirmation once the
 * service returns. The GET actions pass their query-string values o, u, p and m, or the route
 * value OrgId, to the service unchanged. Every call runs through a ControllerLogic delegate that
 * RestApiHandler.GetResponse turns into the response.
 */
using System.Data;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;
using FenleRex.WelneLix.Services.PerformancePlanManagerDashboard;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.PerformancePlanManagerDashboard
{
    public class PerformancePlanManagerDashboardController : ApiController
    {
        /// <summary>
        /// The same service instance serves every action on this controller instance.
        /// </summary>
        PerformancePlanManagerDashboardServices service = new PerformancePlanManagerDashboardServices();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/PerformancePlanDashboard/UpdateStatus")]
        public HttpResponseMessage UpdateStatus(PerformancePlanManagerDashboardModel record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // The confirmation string is returned only if UpdateStatus completes without
                // throwing.
                service.UpdateStatus(record);
                return "Saved Successfully";
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/PerformancePlanDashboard/UpdateAppraisalStatus")]
        public HttpResponseMessage UpdateAppraisalStatus(PerformancePlanManagerDashboardModel record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // Receives the same model type as UpdateStatus, but calls the appraisal-status
                // update.
                service.UpdateAppraisalStatus(record);
                return "Appraisal Status Updated Successfully";
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/PerformancePlanDashboard/UpdateObjectiveStatus")]
        public HttpResponseMessage UpdateObjectiveStatus(PerformancePlanManagerDashboardModel record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                // Receives the same model type again, and the objective-status update decides what
                // the record means.
                service.UpdateObjectiveStatus(record);
                return "Status changed Successfully";
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/PerformancePlanDashboard/GetMultirators")]
        public HttpResponseMessage GetMultirators(string o, string u, string p)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return service.GetMultirators(o, u, p);
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/PerformancePlanDashboard/GetMultiraterHeader")]
        public HttpResponseMessage GetMultiraterHeader(string o, string u, string p, string m)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return service.GetMultiraterHeader(o, u, p, m);
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/PerformancePlanDashboard/GetEmployeeSubordinates/{OrgId}")]
        public HttpResponseMessage GetEmployeeSubordinates(string OrgId)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return service.GetEmployeeSubordinates(OrgId);
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/PerformancePlanDashboard/GetAppraisalHeader")]
        public HttpResponseMessage GetAppraisalHeader(string o, string u, string p)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return service.GetAppraisalHeader(o, u, p);
            }); return RestApi.GetResponse(cLogic);
        }
        
        [Authorize]
        [HttpGet]
        [Route("api/PerformancePlanDashboard/GetPlans")]
        public HttpResponseMessage GetPlans(string o)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return service.GetPlans(o);
            }); return RestApi.GetResponse(cLogic);
        }

    }
}
