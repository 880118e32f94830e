/*
 * Serves the attendance rule grid for an organization through one authorized POST action. It
 * copies the organization value o from the posted CommonParamsDataModelForPost into a new
 * AttendanceRuleModel and returns whatever AttendanceRuleService.GridData produces, and
 * RestApi.GetResponse builds the HTTP response.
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
    [RoutePrefix("api/AttendanceRule")]
    public class AttendanceRuleController : ApiController
    {
        private AttendanceRuleService Service = new AttendanceRuleService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GridData")]
        public HttpResponseMessage GridData(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                AttendanceRuleModel record = new AttendanceRuleModel();
                // ORG_ID takes o as is, without the Convert.ToInt32 step used by the termination
                // controller.
                record.ORG_ID = model.o;
                return Service.GridData(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
