/*
 * Drives the payroll cycle for a payroll calendar: running the payroll, publishing and
 * un-publishing periods, publishing salaries, and closing the current period. It also exposes
 * queries for active, closed, last published and run pay periods, element sets, and a BSR check.
 * Every action wraps one RunPayrollService call in a lambda handed to RestApiHandler.GetResponse.
 * Mutating actions return a fixed success text once the service returns. Read actions return the
 * service result as is. Organisation and calendar ids arrive either as RunPayrollModel fields, as
 * int query parameters, or as the o and p1 strings of CommonParamsOrgDTO.
 */
using System.Web;
using System.Net.Http;
using System.Web.Http;

using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Models.DTO;
using Newtonsoft.Json;
using DevExpress.Data.Linq.Helpers;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class RunPayrollController : ApiController
    {
        private RunPayrollService Service = new RunPayrollService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost, Route("api/Payroll/RunPayroll")]
        public HttpResponseMessage Save([FromBody] RunPayrollModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () => 
            {
                // The success string is returned only if RunPayroll finishes without throwing.
                Service.RunPayroll(record);
                string resposnse = "Payroll Run Successfully";
                return resposnse;
            };

                return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/CloseCurrentPeriod")]
        public HttpResponseMessage CloseCurrentPariod([FromBody] RunPayrollModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // Only OrgId and PayrollCalanderID are read from the posted model. Its other
                // fields are ignored by this action.
                Service.CloseCurrentPeriod(record.OrgId,record.PayrollCalanderID);
                string resposnse = "Current Period Closed Successfully";
                return resposnse;
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpGet, Route("api/Payroll/GetActivePeriodName")]
        public HttpResponseMessage GetActivePeriodName(int o, int c)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                return Service.GetActivePeriodName(o, c);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpGet, Route("api/Payroll/GetClosedPeriod")]
        public HttpResponseMessage GetClosedPeriod(int o, int pId)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                return Service.GetClosedPeriod(o, pId);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpGet, Route("api/Payroll/GetLastPublishedPayrollPeriod")]
        public HttpResponseMessage GetLastPublishedPayrollPeriod(int o, int pId)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                return Service.GetLastPublishedPayrollPeriod(o, pId);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/PublishSalaryForCurrentPeriod")]
        public HttpResponseMessage PublishSalaryForCurrentPeriod([FromBody] RunPayrollModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // As with CloseCurrentPeriod, only the organisation and payroll calendar ids are
                // forwarded.
                Service.PublishSalaryForCurrentPeriod(record.OrgId, record.PayrollCalanderID);
                string resposnse = "Salary Published Successfully";
                return resposnse;
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/PublishPayrollPeriod")]
        public HttpResponseMessage PublishPayrollPeriod([FromBody] RunPayrollModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // Unlike PublishSalaryForCurrentPeriod, the whole record is passed, so the service
                // can read any of its fields.
                Service.PublishPayrollPeriod(record);
                string resposnse = "Payroll Period Published Successfully";
                return resposnse;
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/UnPublishPayrollPeriod")]
        public HttpResponseMessage UnPublishPayrollPeriod([FromBody] RunPayrollModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                Service.UnPublishPayrollPeriod(record);
                string resposnse = "Payroll Period Un-Published Successfully";
                return resposnse;
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/GetPaytimePeriod")]
        public HttpResponseMessage GetPaytimePeriod([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                CommonParamsDataModel rec = new CommonParamsDataModel();
                // The strings o and p1 are converted with the ToInt32 extension into OrgId and
                // PayrollCalanderID. GetRunPaytimePeriod and GetCheckingBSR use the same mapping.
                rec.OrgId = record.o.ToInt32();
                rec.PayrollCalanderID= record.p1.ToInt32();

                return Service.GetPaytimePeriod(rec);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/GetElementSet")]
        public HttpResponseMessage GetElementSet([FromBody] BaseDTO model)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // The BaseDTO is forwarded unchanged, without any mapping step.
                return Service.GetElementSet(model);
            };
            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost, Route("api/Payroll/GetRunPaytimePeriod")]
        public HttpResponseMessage GetRunPaytimePeriod([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                CommonParamsDataModel rec = new CommonParamsDataModel();
                rec.OrgId = record.o.ToInt32();
                rec.PayrollCalanderID = record.p1.ToInt32();

                return Service.GetRunPaytimePeriod(rec);
            };

            return RestApi.GetResponse(ctrl);
        }
        [Authorize]
        [HttpPost, Route("api/Payroll/GetCheckingBSR")]
        public HttpResponseMessage GetCheckingBSR([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                CommonParamsDataModel rec = new CommonParamsDataModel();
                rec.OrgId = record.o.ToInt32();
                rec.PayrollCalanderID = record.p1.ToInt32();

                return Service.GetCheckingBSR(rec);
            };

            return RestApi.GetResponse(ctrl);
        }
    }
}
