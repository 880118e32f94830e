/*
 * Returns an organization's holidays through two authorized POST routes, GridData and GetHolidays.
 * Both copy o from the posted CommonParamsOrgDTO into a new HolidayModel and call
 * HolidayService.GridData, so the same input gives the same result on either route.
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
    [RoutePrefix("api/HolidaySetup")]
    public class HolidaySetupController : ApiController
    {
        private HolidayService Service = new HolidayService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GridData")]
        public HttpResponseMessage GridData(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                HolidayModel record  = new HolidayModel ();
                record.ORG_ID = model.o;
                return Service.GridData(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHolidays")]
        public HttpResponseMessage GetHolidays(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                HolidayModel model = new HolidayModel();
                model.ORG_ID = record.o;
                // GetHolidays reuses GridData instead of a separate service call, so any change to
                // GridData changes both routes.
                return Service.GridData(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
