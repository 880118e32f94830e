/*
 * Serves leave-type routes under api/LeaveType. One action splits a comma-separated value from the
 * posted record itself, without calling the service. The other passes the record to
 * LeaveTypeService, and both run inside a ControllerLogic delegate for RestApiHandler.GetResponse.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Services.LeaveManagement;

namespace FenleRex.WelneLix.Controllers.LeaveManagement
{
    [RoutePrefix("api/LeaveType")]
    public class LeaveTypeController : ApiController
    {
        private LeaveTypeService Service = new LeaveTypeService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetMultiselect")]
        public HttpResponseMessage GetMultiselect(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                string s = record.p13;
                // The split is plain, with no trimming or removal of empties: "1,2,,3" gives four
                // items, one of them empty, "1, 2" keeps the leading space, and a null p13 throws
                // before Split.
                string[] types = s.Split(',');
                return types;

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
                // No mapping happens here; the service reads the posted record directly.
                return Service.GetGridData(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }


    }
}
