/*
 * Serves HR attendance data under api/HRView: grid data and exception lists for an organization,
 * saving an edited exception, and attendance for a given date. Read actions copy o from a
 * CommonParamsOrgDTO into a model, plus the decoded date parts for attendance, and hand that model
 * to HRViewService. RestApi.GetResponse then wraps whatever the lambda returns.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AttendanceSetup;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    [RoutePrefix("api/HRView")]
    public class HRViewController : ApiController
    {
        private HRViewService Service = new HRViewService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GridData")]
        public HttpResponseMessage GridData(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                HRViewModel record = new HRViewModel();
                // GridData and Exceptions read the same input, the organization alone, and differ
                // only in the service method they call.
                record.ORG_ID = model.o;
                return Service.GridData(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("Exceptions")]
        public HttpResponseMessage Exceptions(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                HRViewModel model = new HRViewModel();
                model.ORG_ID = record.o;
                return Service.Exceptions(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("UpdateException")]
        public HttpResponseMessage UpdateException(HRViewModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Any value from UpdateException is ignored. The lambda returns the fixed text
                // "Saved Successfully" whenever the call returns without throwing.
                Service.UpdateException(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEmployeeAttendance")]
        public HttpResponseMessage GetEmployeeAttendance(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 to p3 hold the date, month and year parts, each passed through
                // GetDecodedValue. p4 fills LoggedUserId in this action.
                model.TaskDate = RestApiHandler.GetDecodedValue(record.p1);
                model.TaskMonth = RestApiHandler.GetDecodedValue(record.p2);
                model.TaskYear = RestApiHandler.GetDecodedValue(record.p3);
                model.LoggedUserId = RestApiHandler.GetDecodedValue(record.p4);
                return Service.GetEmployeeAttendance(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetEmployeeAttendanceForHRView")]
        public HttpResponseMessage GetEmployeeAttendanceForHRView(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TaskDate = RestApiHandler.GetDecodedValue(record.p1);
                model.TaskMonth = RestApiHandler.GetDecodedValue(record.p2);
                model.TaskYear = RestApiHandler.GetDecodedValue(record.p3);
                // The slots match GetEmployeeAttendance, except that p4 fills EmployeeIdStr
                // instead of LoggedUserId, and a different service method is called.
                model.EmployeeIdStr = RestApiHandler.GetDecodedValue(record.p4);
                return Service.GetEmployeeAttendanceForHRView(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
