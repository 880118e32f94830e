/*
 * Serves leave-count lookups under api/LeaveCount by copying positional fields of a posted
 * CommonParamsDataModelForPost into the model each LeaveCountService method expects. Different
 * actions read different positions: o, p1, p2 and p3 map to different model properties per action,
 * so a client must fill the slots the chosen route reads. Three methods use other routes:
 * GetExceptionTypes takes o from the query string on a GET, GetPositions and GetGridData forward
 * their input unchanged, and the last two actions convert values to integers before calling the
 * service. Each action's work runs in a ControllerLogic delegate handed to
 * RestApiHandler.GetResponse.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Services.LeaveManagement;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    /// <summary>
    /// With this prefix, the GetLeaveTypes route below is reached at api/LeaveCount/GetLeaveTypes.
    /// </summary>
    [RoutePrefix("api/LeaveCount")]
    public class LeaveCountController : ApiController
    {
        private LeaveCountService Service = new LeaveCountService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLeaveTypes")]
        public HttpResponseMessage GetLeaveTypes(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                LeaveCountModel model = new LeaveCountModel();
                // Only o is read from the posted record, so any other fields the client sends are
                // ignored for this lookup.
                model.ORG_ID = record.o;

                return Service.GetLeaveTypes(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("GetExceptionTypes")]
        public HttpResponseMessage GetExceptionTypes(string o)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                LeaveCountModel model = new LeaveCountModel();
                model.ORG_ID = o;

                return Service.GetExceptionTypes(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetLeaveBalance")]
        public HttpResponseMessage GetLeaveBalance(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {

                LeaveCountModel model = new LeaveCountModel();
                model.ORG_ID = record.o;
                // Here p1 carries the year, so a request for 2024 balances posts o with the
                // organisation and p1 with 2024.
                model.CURRENT_YEAR = record.p1;

                return Service.GetLeaveBalance(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetMySupervisorID")]
        public HttpResponseMessage GetMySupervisorID(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {

                LeaveCountModel model = new LeaveCountModel();
                // Only o is forwarded; the service works out which employee's supervisor to
                // return.
                model.ORG_ID = record.o;

                return Service.GetMySupervisorID(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetRemainingCount")]
        public HttpResponseMessage GetRemainingCount(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                LeaveCountModel model = new LeaveCountModel();
                model.ORG_ID = record.o;
                model.CURRENT_YEAR = record.p1;
                model.LEAVETYPE_ID = record.p2;
                // The order of slots matters: p1 is the year, p2 the leave type and p3 the
                // employee, and a client that swaps p2 and p3 gets a lookup on the wrong values.
                model.LoggedEmployeeID = record.p3;

                return Service.GetRemainingCount(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("GetLeaveApplCount")]
        public HttpResponseMessage GetLeaveApplCount(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // This action builds a LeaveRequestModel rather than a LeaveCountModel, and p1
                // here means START_DATE instead of the year.
                LeaveRequestModel model = new LeaveRequestModel();
                model.ORG_ID = record.o;
                model.START_DATE = record.p1;
                
                return Service.GetLeaveApplCount(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetLeaveBalanceForCard")]
        public HttpResponseMessage GetLeaveBalanceForCard(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {

                LeaveCountModel model = new LeaveCountModel();
                model.ORG_ID = record.o;
                // Reads the same o and p1 slots as GetLeaveBalance but calls a separate service
                // method.
                model.CURRENT_YEAR = record.p1;

                return Service.GetLeaveBalanceForCard(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPositions")]
        public HttpResponseMessage GetPositions(BaseDTO model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The posted BaseDTO goes to the service as is, with no mapping.
                return Service.GetPositions(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The whole posted record is passed on, so the service reads whichever slots it
                // needs.
                return Service.GetGridData(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

		[Authorize]
		[HttpPost]
		[Route("GetLeaveTypeData")]
		public HttpResponseMessage GetLeaveTypeData(CommonParamsDataModelForPost record)
		{
			var controllerLogic = new ControllerLogic(() =>
			{

				CommonParamsDataModel model = new CommonParamsDataModel();
				// Convert.ToInt32 turns text such as "12" into 12 and a null into 0, but throws on
				// non-numeric text, and the throw happens inside the delegate.
				model.OrgId = Convert.ToInt32(record.o);
                model.EmployeeID = Convert.ToInt32(record.p1);

				return Service.GetLeaveTypeData(model);
			});
			return RestApi.GetResponse(controllerLogic);
		}

		[Authorize]
		[HttpPost]
		[Route("GetLeaveRequestData")]
		public HttpResponseMessage GetLeaveRequestData(CommonParamsDataModelForPost record)
		{
			var controllerLogic = new ControllerLogic(() =>
			{

				CommonParamsDataModel model = new CommonParamsDataModel();
				model.OrgId = Convert.ToInt32(record.o);
				// p1 is the employee here, not the year as in the count actions above.
				model.EmployeeID = Convert.ToInt32(record.p1);
      
				return Service.GetLeaveRequestData(model);
			});
			return RestApi.GetResponse(controllerLogic);
		}


	}
}
