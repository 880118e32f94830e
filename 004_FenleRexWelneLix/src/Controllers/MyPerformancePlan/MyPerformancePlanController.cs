/*
 * Exposes authorized HTTP endpoints for performance plan templates, manager and HR reports,
 * notification counts, general parameters, user data, cell counts, manager comments and objective
 * submission. Each action wraps one call to MyPerformancePlanServices in a ControllerLogic
 * delegate and hands it to RestApiHandler.GetResponse, which produces the HttpResponseMessage. The
 * two report endpoints first copy the generic posted fields o, a, p1 and p2 into a
 * CommonParamsDataModel. Every other action forwards its arguments unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.MyPerformancePlan;

namespace FenleRex.WelneLix.Controllers.MyPerformancePlan
{
    public class MyPerformancePlanController : ApiController
    {
        #region Services 
        /// <summary>
        /// These fields are created with each controller instance, and Web API builds a new
        /// controller per request, so every request gets its own service and handler objects.
        /// </summary>
        MyPerformancePlanServices Service = new MyPerformancePlanServices();
        RestApiHandler RestApi = new RestApiHandler();
        #endregion

        #region Get 
        /// <summary>
        /// Simple parameters such as o are bound from the query string, for example ?o=3, and Web
        /// API does not select this action when o is absent from the URL.
        /// </summary>
        [Authorize]
        [Route("api/MyPerformancePlan/GetPlanTemplates"), HttpGet]
        public HttpResponseMessage GetPlanTemplates(string o)
        {
            // Building the delegate runs none of its body, so the service call happens only when
            // GetResponse invokes Logic.
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetPlanTemplates(o);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/GetManagerPerformanceReport"), HttpPost]
        public HttpResponseMessage GetManagerPerformanceReport([FromBody] CommonParamsDataModelForPost record)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The generic post fields are mapped by position: here p1 carries the employee id
                // string and p2 the plan id, whereas the HR report reads the plan id from p1.
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0 instead of failing, so a missing o
                // becomes OrgId 0. A numeric string such as "12" becomes 12, while text such as
                // "x" throws FormatException inside the delegate.
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                model.EmployeeIdStr = record.p1;
                model.PlanId = record.p2;
                return Service.GetManagerPerformanceReport(model);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/GetHRPerformanceReport"), HttpPost]
        public HttpResponseMessage GetHRPerformanceReport([FromBody] CommonParamsDataModelForPost record)
        {
            var Logic = new ControllerLogic(delegate
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                // Only p1 is read here, as the plan id, and EmployeeIdStr is left at its default.
                model.PlanId = record.p1;
                return Service.GetHRPerformanceReport(model);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/GetNotificationRefresh"), HttpGet]
        public HttpResponseMessage GetNotificationRefresh(string o)
        {
            var Logic = new ControllerLogic(delegate
            {
                // This action does not use the Service field. It calls GetNotificationCount on the
                // class itself, so it relies on no per-instance service state.
                return MyPerformancePlanServices.GetNotificationCount(o, true);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/MyPerformancePlan/GetFromGeneralParameterCodeBased"), HttpGet]
        public HttpResponseMessage GetFromGeneralParameterCodeBased(string o, string a, string s)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetFromGeneralParameterCodeBased(o, a, s);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/GetUserId"), HttpGet]
        public HttpResponseMessage GetUserId()
        {
            var Logic = new ControllerLogic(delegate
            {
                // GetEmployeeId receives nothing from the URL or body, so its result depends only
                // on what the service itself can see.
                return Service.GetEmployeeId();
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("api/MyPerformancePlan/GetUserData"), HttpGet]
        public HttpResponseMessage GetUserData(string o)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.GetEmployeeData(o);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/CountTableValues"), HttpGet]
        public HttpResponseMessage CountTableValues(string o)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.CountCellValues(o);
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("api/MyPerformancePlan/GetManagerComments"), HttpGet]
        public HttpResponseMessage GetManagerComments(string o, string u, string p, string id)
        {
            var Logic = new ControllerLogic(delegate
            {
                // All four values are strings passed by position, so swapping two of them here
                // would still compile but pass wrong values. Query binding is by name, so their
                // order in the URL does not matter.
                return Service.GetManagerComments(o, u, p, id);
            });
            return RestApi.GetResponse(Logic);

        }

        /// <summary>
        /// Clients reach this action through the path in the Route attribute, which is spelled
        /// differently from the method name. Renaming the method leaves the URL unchanged.
        /// </summary>
        [Authorize]
        [Route("api/MyPerformancePlan/SubmitOjectives"), HttpPost]
        public HttpResponseMessage SubmitObjectives([FromBody] CommonParamsDataModelForPost model)
        {
            var Logic = new ControllerLogic(delegate
            {
                Service.SubmitObjectives(model.o, model.p1, model.p2, model.p3);
                // This fixed text is returned only when SubmitObjectives finishes without
                // throwing. Any result the service produces is not sent back.
                return "Objective Submitted Successfuly";
            });
            return RestApi.GetResponse(Logic);

        }
        /// <summary>
        /// The id segment binds as an int, so api/MyPerformancePlan/CountTableValuesViaID/7/1/2
        /// gives id 7, org_id "1" and app_id "2".
        /// </summary>
        [Authorize]
        [Route("api/MyPerformancePlan/CountTableValuesViaID/{id}/{org_id}/{app_id}"), HttpGet]
        public HttpResponseMessage CountTableValuesViaID(int id, string org_id, string app_id)
        {
            var Logic = new ControllerLogic(delegate
            {
                return Service.CountTableValuesViaID(id, org_id, app_id);
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion
    }
}
