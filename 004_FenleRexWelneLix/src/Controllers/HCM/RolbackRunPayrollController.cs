/*
 * Rolls back a payroll run for an element in a given calendar and pay period, and lists the open
 * payrolls of an organisation. Both actions go through RollbackRunPayrollService and return their
 * result via RestApiHandler.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class RolbackRunPayrollController : ApiController
    {
        private RollbackRunPayrollService Service = new RollbackRunPayrollService();
        private RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpGet]
        [Route("api/RollbackRunPayroll/Rollback")]
        public HttpResponseMessage RollbackRunPayroll(int OrgId, int ElementID, int PayRollCalanderID, int PayPeriodsDatesID)
        {
           
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // ElementID moves to the last argument here, and the service's true or false
                // result picks which of the two messages is returned.
                if (Service.RollbackRunPayroll(OrgId, PayRollCalanderID, PayPeriodsDatesID, ElementID))
                    return
                    "Payroll Rollback Successfull";
                else
                    return "Payroll could not be Rollback, Contact Administrator";
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/RollbackRunPayroll/GetOpenPayrolls")]
        public HttpResponseMessage GetOpenPayrolls([FromBody] CommonParamsDataModelForPost record)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                // Only OrgId is set on the new model, converted from the body's o with ToInt32.
                Model.OrgId = (record.o).ToInt32();
                return Service.GetOpenPayrolls(Model);
            });
            return RestApi.GetResponse(Logic);
        }
    }
}
