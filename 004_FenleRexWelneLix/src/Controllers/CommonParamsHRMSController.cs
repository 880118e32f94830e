/*
 * Exposes a set of authorized POST endpoints, each of which turns a small positional request body
 * into a CommonParamsDataModel and hands it to one CommonParamsHRMSService query. Every action
 * follows the same path. A delegate is wrapped in RestApiHandler.ControllerLogic, and that
 * delegate copies fields such as o, a and p1 to p3 onto named model properties, mostly through
 * Convert.ToInt32. It then calls the matching service method and returns its result, and
 * RestApi.GetResponse turns the delegate into the HttpResponseMessage. Each action sets its own
 * meaning for the positional fields, so p1 can be a calendar, an employee or a plan depending on
 * the route.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;


namespace FenleRex.WelneLix.Controllers
{
    /// <summary>
    /// Every route below is reached as api/CommonParamsHRMS/ followed by its Route name, for
    /// example api/CommonParamsHRMS/GetElements, so callers depend on both the prefix and each
    /// Route string.
    /// </summary>
    [RoutePrefix("api/CommonParamsHRMS")]
    public class CommonParamsHRMSController : ApiController
    {
        /// <summary>
        /// Created together with the controller instance. Each action calls exactly one of its
        /// methods with a freshly built model, and this class keeps no request data on it.
        /// </summary>
        private CommonParamsHRMSService Service = new CommonParamsHRMSService();
        /// <summary>
        /// Every action passes its ControllerLogic here, and this is the only place in the class
        /// where a delegate's return value becomes an HttpResponseMessage.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Authorize with no roles or users only requires an authenticated caller, so
        /// unauthenticated requests are rejected before the action body runs. The same attribute
        /// guards every action in this class.
        /// </summary>
        [Authorize()]
        [HttpPost()]
        [Route("GetElements")]
        public HttpResponseMessage GetElements(CommonParamsOrgDTO record)
        {
            // The model is built inside the delegate, so Convert.ToInt32 runs only when the
            // handler invokes it. A null o becomes 0, and a non-numeric string throws
            // FormatException at that moment. The delegate dereferences record, so the request
            // must carry a body that binds to CommonParamsOrgDTO.
            var Logic = new RestApiHandler.ControllerLogic(delegate() { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetElements(buildModel); });
            // The action never inspects the service result; the status and shape of the response
            // come from the handler alone.
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetPaytimePeriod")]
        public HttpResponseMessage GetPaytimePeriod(CommonParamsOrgDTO record)
        {
            // Here p1 carries the payroll calendar id. For example, o = 5 and p1 = 2 yield OrgId 5
            // and PayrollCalanderID 2.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); return Service.GetPaytimePeriod(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetOrganization")]
        public HttpResponseMessage GetOrganization(CommonParamsOrgDTO record)
        {
            // Only OrgId is set, so any p fields the caller sends are ignored by this route.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetOrganization(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetOrganizationWithParent")]
        public HttpResponseMessage GetOrganizationWithParent(CommonParamsOrgDTO record)
        {
            // This route takes AppId from p1, while GetEmployeeSalaryComponents and the plan
            // routes read AppId from a. Callers must therefore place the application id in p1 for
            // this route only.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.p1); return Service.GetOrganizationWithParent(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetLocation")]
        public HttpResponseMessage GetLocation(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetLocation(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetAssets")]
        public HttpResponseMessage GetAssets(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetAssets(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetBenefits")]
        public HttpResponseMessage GetBenefits(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetBenefits(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetOrgLocation")]
        public HttpResponseMessage GetOrgLocation(CommonParamsOrgDTO record)
        {
            // p1 is read as OrgIdHRMS, a property kept separate from OrgId, which still comes from
            // o.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.OrgIdHRMS = Convert.ToInt32(record.p1); return Service.GetOrgLocation(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetJob")]
        public HttpResponseMessage GetJob(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetJob(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetPosition")]
        public HttpResponseMessage GetPosition(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetPosition(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetMappedPosition")]
        public HttpResponseMessage GetMappedPosition(CommonParamsOrgDTO record)
        {
            // Uses the same o and p1 mapping as GetOrgLocation, so one request body layout serves
            // both routes.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.OrgIdHRMS = Convert.ToInt32(record.p1); return Service.GetMappedPosition(buildModel); });
            return RestApi.GetResponse(Logic);
        }


        [Authorize()]
        [HttpPost()]
        [Route("GetGrade")]
        public HttpResponseMessage GetGrade(CommonParamsOrgDTO record)
        {
            // EmployeeID is converted through the ToInt32 extension rather than Convert.ToInt32.
            // Its null and malformed-input handling therefore follows that extension, while OrgId
            // still follows Convert.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.EmployeeID = record.p1.ToInt32(); return Service.GetGrade(buildModel); });
            return RestApi.GetResponse(Logic);
        }


        [Authorize()]
        [HttpPost()]
        [Route("GetPayroll")]
        public HttpResponseMessage GetPayroll(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetPayroll(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetSupervisor")]
        public HttpResponseMessage GetSupervisor(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetSupervisor(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetEmployee")]
        public HttpResponseMessage GetEmployee(CommonParamsOrgDTO record)
        {
            // GetEmployee and GetAllEmployee build identical models holding only OrgId, so any
            // difference between their results comes from the service method called.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetEmployee(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetAllEmployee")]
        public HttpResponseMessage GetAllEmployee(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetAllEmployee(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetPayrollEmployee")]
        public HttpResponseMessage GetPayrollEmployee(CommonParamsOrgDTO record)
        {
            // p1 and p2 feed two different ids. A body with o = 12, p1 = 3 and p2 = 7 gives OrgId
            // 12, PayrollCalanderID 3 and PayTimePeriodDatesID 7.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); buildModel.PayTimePeriodDatesID = Convert.ToInt32(record.p2); return Service.GetPayrollEmployee(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetRunPaytimePeriod")]
        public HttpResponseMessage GetRunPaytimePeriod(CommonParamsOrgDTO record)
        {
            // Takes the same inputs as GetPaytimePeriod, with o as the organization and p1 as the
            // calendar, and differs only in the service method called.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); return Service.GetRunPaytimePeriod(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetElementSets")]
        public HttpResponseMessage GetElementSets(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); return Service.GetElementSets(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetAssignedElements")]
        public HttpResponseMessage GetAssignedElements(CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); buildModel.PayTimePeriodDatesID = Convert.ToInt32(record.p2); return Service.GetAssignedElements(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetNotAssignedElements")]
        public HttpResponseMessage GetNotAssignedElements(CommonParamsOrgDTO record)
        {
            // Takes the same three inputs in the same order as GetAssignedElements, so a client
            // can send one body to both routes to get the two complementary lists the service
            // returns.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); buildModel.PayTimePeriodDatesID = Convert.ToInt32(record.p2); return Service.GetNotAssignedElements(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetLoanRequestData")]
        public HttpResponseMessage GetLoanRequestData(CommonParamsOrgDTO record)
        {
            // EmployeeID comes through Convert.ToInt32 here, whereas GetGrade and the history
            // routes fill the same property through the ToInt32 extension.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.EmployeeID = Convert.ToInt32(record.p1); return Service.GetLoanRequestData(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetEmployeeSalaryComponents")]
        public HttpResponseMessage GetEmployeeSalaryComponents(CommonParamsOrgDTO record)
        {
            // Draws on three sources: o for OrgId, a for AppId and p1 for SalaryId through the
            // ToInt32 extension. For example, o = 4, a = 9 and p1 = 15 give OrgId 4, AppId 9 and
            // SalaryId 15.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.a); buildModel.SalaryId = record.p1.ToInt32(); return Service.GetEmployeeSalaryComponents(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetPaytimePeriods")]
        public HttpResponseMessage GetPaytimePeriods(CommonParamsOrgDTO record)
        {
            // Uses the same o and p1 mapping as GetPaytimePeriod and GetRunPaytimePeriod.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); return Service.GetPaytimePeriods(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetEmployees")]
        public HttpResponseMessage GetEmployees(CommonParamsOrgDTO record)
        {
            // p2 is assigned to LoggedUserId without conversion, so its declared type in
            // CommonParamsOrgDTO must be assignable to that property. On this route the pay period
            // id moves from p2 to p3.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); buildModel.LoggedUserId = record.p2; buildModel.PayTimePeriodDatesID = Convert.ToInt32(record.p3); return Service.GetEmployees(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetElement")]
        public HttpResponseMessage GetElement(CommonParamsOrgDTO record)
        {
            // No o is read, so OrgId keeps whatever value the CommonParamsDataModel constructor
            // leaves in it, and only p1 and p2 reach the service.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.PayrollCalanderID = Convert.ToInt32(record.p1); buildModel.PayTimePeriodDatesID = Convert.ToInt32(record.p2); return Service.GetElement(buildModel); });
            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// From here on, the body binds to CommonParamsDataModelForPost instead of
        /// CommonParamsOrgDTO, and several p fields are copied onto the model without conversion.
        /// </summary>
        [Authorize()]
        [HttpPost()]
        [Route("GetTasksData")]
        public HttpResponseMessage GetTasksData(CommonParamsDataModelForPost record)
        {
            // p1 and p2 go straight onto LoggedUserId and PlanId. Because these are plain
            // assignments, a type mismatch would fail at compile time rather than during a
            // request.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.LoggedUserId = record.p1; buildModel.PlanId = record.p2; return Service.GetTasksData(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetHistory")]
        public HttpResponseMessage GetHistory(CommonParamsDataModelForPost record)
        {
            // Calls Service.GetHistry with the same mapping as the GetHistry action below, so both
            // URLs return the same result for the same body. A change to one mapping has to be
            // repeated in the other.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.a); buildModel.EmployeeID = record.p1.ToInt32(); buildModel.PlanId = record.p2; return Service.GetHistry(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetCompetencyData")]
        public HttpResponseMessage GetCompetencyData(CommonParamsDataModelForPost record)
        {
            // A single plan id from p1 plus the organization is all the competency query receives.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PlanId = record.p1; return Service.GetCompetencyData(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetPlans")]
        public HttpResponseMessage GetPlans(CommonParamsDataModelForPost record)
        {
            // Takes five inputs. o and a are converted, while p1, p2 and p3 go unconverted to
            // ManagerID, LoggedUserId and PlanId in that order.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.a); buildModel.ManagerID = record.p1; buildModel.LoggedUserId = record.p2; buildModel.PlanId = record.p3; return Service.GetPlans(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetHistry")]
        public HttpResponseMessage GetHistry(CommonParamsDataModelForPost record)
        {
            // Mirrors GetHistory above. EmployeeID goes through the ToInt32 extension, and PlanId
            // is copied directly from p2.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.a); buildModel.EmployeeID = record.p1.ToInt32(); buildModel.PlanId = record.p2; return Service.GetHistry(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetCompetencyDataPM")]
        public HttpResponseMessage GetCompetencyDataPM(CommonParamsDataModelForPost record)
        {
            // Uses the same o and p1 mapping as GetCompetencyData; only the service method
            // differs.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.PlanId = record.p1; return Service.GetCompetencyDataPM(buildModel); });
            return RestApi.GetResponse(Logic);
        }

        [Authorize()]
        [HttpPost()]
        [Route("GetObjectiveData")]
        public HttpResponseMessage GetObjectiveData(CommonParamsDataModelForPost record)
        {
            // p1 and p2 are in the reverse order from GetTasksData, with PlanId first and
            // LoggedUserId second, so a body built for one of these routes cannot be reused for
            // the other.
            var Logic = new RestApiHandler.ControllerLogic(delegate () { CommonParamsDataModel buildModel = new CommonParamsDataModel(); buildModel.OrgId = Convert.ToInt32(record.o); buildModel.AppId = Convert.ToInt32(record.a); buildModel.PlanId = record.p1; buildModel.LoggedUserId = record.p2; return Service.GetObjectiveData(buildModel); });
            return RestApi.GetResponse(Logic);
        }
    }
}
