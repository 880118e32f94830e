/*
 * Returns an organization's shifts through one authorized POST action. It copies o from the posted
 * CommonParamsDataModelForPost into a new ShiftModel and returns the result of
 * ShiftService.GetShifts, which RestApi.GetResponse wraps into an HTTP response.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AttendanceSetup;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    [RoutePrefix("api/ShiftSetup")]
    public class ShiftSetupController : ApiController
    {
        private ShiftService Service = new ShiftService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetShifts")]
        public HttpResponseMessage GetShifts(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                ShiftModel model = new ShiftModel();
                // o is assigned without conversion, the same way AttendanceRuleController handles
                // the same input type.
                model.ORG_ID = record.o;
                return Service.GetShifts(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
