/*
 * Routes HTTP calls about element entries to EmployeeElementsService. These cover per-employee
 * element lists, element entry lists and exclusions, quick pay, saving, updating and deleting
 * entry details, monthly generation and several lookups. Every action wraps its service call in a
 * ControllerLogic delegate and hands it to RestApiHandler.GetResponse, which builds the HTTP
 * response. GET actions take their keys from route segments. The POST lookups take a
 * CommonParamsOrgDTO, whose fields o and p1 to p4 are converted into a CommonParamsDataModel
 * before the call. What each p field means differs from action to action, so clients must follow
 * each action's own mapping.
 */
using System.Net.Http;
using System.Web.Http;

using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using System;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class EmployeeElementsController : ApiController
    {
        /// <summary>
        /// ASP.NET Web API creates a controller per request, so this service and handler are never
        /// shared between requests.
        /// </summary>
        EmployeeElementsService Service = new EmployeeElementsService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Returns element data for one employee in one pay period; all five route segments are
        /// passed, in order, to Service.GetData.
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/EmployeeElements/{org}/{AppId}/{EmployeeId}/{PayrollCalendarID}/{PayTimePeriodDatesID}/GetData")]
        public HttpResponseMessage GetEmployeeElements(int org, int AppId, int EmployeeId, int PayrollCalendarID, int PayTimePeriodDatesID)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                return Service.GetData(org, AppId, EmployeeId, PayrollCalendarID, PayTimePeriodDatesID);
            };

            return RestApi.GetResponse(handle);
        }

        /// <summary>
        /// Takes the same organization, application and employee keys as GetData, but has no
        /// calendar or period segments.
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/EmployeeElements/{org}/{AppId}/{EmployeeId}/GetEmployeeElementsFFS")]
        public HttpResponseMessage GetEmployeeElementsFFS(int org, int AppId, int EmployeeId)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                return Service.GetEmployeeElementsFFS(org, AppId, EmployeeId);
            };

            return RestApi.GetResponse(handle);
        }

        /// <summary>
        /// Uses the ElementEntries prefix and is keyed on an element rather than an employee;
        /// GetExclusions below takes the same segments and differs only in the final one.
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/ElementEntries/{org}/{AppId}/{ElementID}/{PayrollCalendarID}/{PayTimePeriodDatesID}/GetData")]
        public HttpResponseMessage GetElementsOnly(int org, int AppId, int ElementID, int PayrollCalendarID, int PayTimePeriodDatesID)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                return Service.GetElementsOnly(org, AppId, ElementID, PayrollCalendarID, PayTimePeriodDatesID);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/ElementEntries/{org}/{AppId}/{ElementID}/{PayrollCalendarID}/{PayTimePeriodDatesID}/GetExclusions")]
        public HttpResponseMessage GetExclusions(int org, int AppId, int ElementID, int PayrollCalendarID, int PayTimePeriodDatesID)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                return Service.GetExclusions(org, AppId, ElementID, PayrollCalendarID, PayTimePeriodDatesID);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/ElementEntries/{org}/{AppId}/{ElementID}/{PayrollCalendarID}/{PayTimePeriodDatesID}/{EmployeeId}/RunQuickPay")]
        public HttpResponseMessage RunQuickPay(int org, int AppId, int ElementID, int PayrollCalendarID, int PayTimePeriodDatesID, int EmployeeId)
        {
            // Nothing is taken from the service call; the caller gets the fixed message once
            // RunQuickPay returns, and any exception it throws propagates out of the delegate into
            // GetResponse.
            RestApiHandler.ControllerLogic handle = () =>
            {
                Service.RunQuickPay(org, AppId, ElementID, PayrollCalendarID, PayTimePeriodDatesID, EmployeeId);

                return "Quick Pay Run Successfully";
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/Save")]
        public HttpResponseMessage Save(ElementEntriesDetailModel record)
        {
            // Save and Update both take the same ElementEntriesDetailModel body and return
            // whatever the service returns.
            RestApiHandler.ControllerLogic handle = () =>
            {
                return Service.Save(record);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/Update")]
        public HttpResponseMessage Update(ElementEntriesDetailModel record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {
                return Service.Update(record);
            };

            return RestApi.GetResponse(handle);
        }

        /// <summary>
        /// Deletion is exposed as a GET, and the organization id is taken as a string segment and
        /// passed on without conversion.
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/EmployeeElements/{ElementEntriesDetailID}/Delete/{ORG_ID}")]
        public HttpResponseMessage Delete(int ElementEntriesDetailID, string ORG_ID)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {
                return Service.Delete(ElementEntriesDetailID, ORG_ID);
            };

            return RestApi.GetResponse(handle);
        }

        /// <summary>
        /// The calendar id stays a string here, unlike the integer calendar ids used by the other
        /// actions in this controller.
        /// </summary>
        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GenerateMonthlyElements/{ORG_ID}/{PAYROLL_CALENDER_ID}")]
        public HttpResponseMessage GenerateMonthlyElements(int ORG_ID, string PAYROLL_CALENDER_ID)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {
                return Service.GenerateMonthlyElements(ORG_ID, PAYROLL_CALENDER_ID);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetPayrollRunStatus")]
        public HttpResponseMessage GetPayrollRunStatus(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {
                // In this action, o is the organization, p1 the pay time period and p2 the payroll
                // calendar, which is the reverse of GetEmployee and GetElement. For example,
                // o="5", p1="12", p2="3" asks for period 12 of calendar 3.
                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();
                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                paramsDataModel.PayTimePeriodDatesID = record.p1.ToInt32();
                paramsDataModel.PayrollCalanderID = record.p2.ToInt32();

                return Service.GetPayrollRunStatus(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetPaytimePeriod")]
        public HttpResponseMessage GetPaytimePeriod(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {
                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();
                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                // Here p1 is the payroll calendar, and no field after p1 is read.
                paramsDataModel.PayrollCalanderID = record.p1.ToInt32();
                return Service.GetPaytimePeriod(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetEmployee")]
        public HttpResponseMessage GetEmployee(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();

                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                // Here p1 is the calendar and p2 the period, so o="5", p1="3", p2="12" asks for
                // period 12 of calendar 3.
                paramsDataModel.PayrollCalanderID = record.p1.ToInt32();
                paramsDataModel.PayTimePeriodDatesID = record.p2.ToInt32();

                return Service.GetEmployee(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetElement")]
        public HttpResponseMessage GetElement(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();

                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                // Uses the same mapping as GetEmployee: p1 is the calendar and p2 the period.
                paramsDataModel.PayrollCalanderID = record.p1.ToInt32();
                paramsDataModel.PayTimePeriodDatesID = record.p2.ToInt32();
                
                return Service.GetElement(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetAllElements")]
        public HttpResponseMessage GetAllElements(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();

                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                paramsDataModel.PayrollCalanderID = record.p1.ToInt32();
                paramsDataModel.PayTimePeriodDatesID = record.p2.ToInt32();
                // Adds p3 as the employee and p4 as an edit flag. Convert.ToBoolean accepts "true"
                // or "false" in any letter case and gives false for null, but throws
                // FormatException for other text such as "1".
                paramsDataModel.EmployeeID = record.p3.ToInt32();
                paramsDataModel.IsEditMode = Convert.ToBoolean(record.p4);

                return Service.GetAllElements(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetSetSetupElement")]
        public HttpResponseMessage GetSetSetupElement(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();

                //Convert string to int query params
                paramsDataModel.OrgId = record.o.ToInt32();
                
                // Only o is read here; no calendar, period or employee is set on the model before
                // the call.
                return Service.GetSetSetupElement(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }

        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/EmployeeElements/GetMappedElement")]
        public HttpResponseMessage GetMappedElement(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic handle = () =>
            {

                CommonParamsDataModel paramsDataModel = new CommonParamsDataModel();

                //Convert string to int query params
                paramsDataModel.EmployeeID = record.p1.ToInt32();
                
                // Only p1 is read, as the employee; o is never copied, so the model's organization
                // is not set here.
                return Service.GetMappedElement(paramsDataModel);
            };

            return RestApi.GetResponse(handle);
        }
    }
}
