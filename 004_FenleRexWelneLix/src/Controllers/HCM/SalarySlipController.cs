/*
 * Returns salary slip data for an employee and pay period, plus pay period dates and payroll
 * parameters for building a slip request. Each action hands one SalarySlipService call to
 * RestApiHandler.GetResponse and returns the result unchanged.
 */
using System.Web;
using System.Net.Http;
using System.Web.Http;


using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class SalarySlipController : ApiController
    {
        private SalarySlipService Service = new SalarySlipService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet, Route("api/SalarySlip/{OrgId}/{EmployeeId}/{PayrollCalendarID}/{PayTimePeriodDatesID}/GetData")]
        public HttpResponseMessage GetSalarySlip(int OrgId, int EmployeeId, int PayrollCalendarID, int PayTimePeriodDatesID)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // The URL gives EmployeeId second, but the service takes it last, after the
                // calendar and pay period date ids. For example, /api/SalarySlip/1/55/3/9/GetData
                // calls GetSalarySlip(1, 3, 9, 55).
                return Service.GetSalarySlip(OrgId, PayrollCalendarID, PayTimePeriodDatesID, EmployeeId);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpGet]
        [Route("api/SalarySlip/GetPayPeriodDates")]
        public HttpResponseMessage GetPayPeriodDates(string OrgId)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // OrgId is bound from the query string as a string and passed on without
                // conversion.
                return Service.GetPayPeriodDates(OrgId);
            };
            return RestApi.GetResponse(ctrl);
        }

        

        [Authorize]
        [HttpGet]
        [Route("api/SalarySlip/GetPayRollParams")]
        public HttpResponseMessage GetPayRollParams()
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // The call takes no inputs, so the result does not depend on organisation or
                // employee.
                return Service.GetPayRollParams();
            };
            return RestApi.GetResponse(ctrl);
        }
    }
}
