/*
 * Exposes four authorized POST endpoints for a daily task register. Each one wraps a call to the
 * shared TaskRegisterService in a lambda and hands it to RestApiHandler.GetResponse. SaveData and
 * UpdateSummary pass the posted TaskRegisterSetupModel straight through. The two read endpoints
 * first copy the positional fields of CommonParamsDataModelForPost into a new
 * TaskRegisterSetupModel.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using TeldaNex.Services;
using TeldaNex.Models;

namespace FenleRex.WelneLix.Controllers.TaskRegister
{
    public class TaskRegisterController : ApiController
    {
        /// <summary>
        /// A single service and a single handler serve all four actions of this controller
        /// instance.
        /// </summary>
        TaskRegisterService service = new TaskRegisterService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/TaskRegister/SaveData")]
        public HttpResponseMessage SaveData(TaskRegisterSetupModel model)
        {
            RestApiHandler.ControllerLogic logic = () => 
            {
                service.SaveData(model);
                // The message depends on registerId as it stands after SaveData returns: 0 reports
                // the register as started, and any other value reports it as closed.
                if(model.registerId == 0)
                {
                    return "Today's Register Started";
                }
                else
                {
                    return "Today's Register Closed";
                }
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskRegister/UpdateSummary")]
        public HttpResponseMessage UpdateSummary(TaskRegisterSetupModel model)
        {
            RestApiHandler.ControllerLogic logic = () => 
            {
                service.UpdateSummary(model);
                return "Summary for your task updated";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskRegister/GetDailyHistoryData")]
        public HttpResponseMessage GetDailyHistoryData(FenleRex.WelneLix.Models.CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                TaskRegisterSetupModel model = new TaskRegisterSetupModel();
                // The positional fields map as follows: p1 is the date, p2 the month, p3 the year
                // and p4 the current user; a null o converts to orgId 0.
                model.orgId = Convert.ToInt32(record.o);
                model.TASK_DATE = record.p1;
                model.TASK_MONTH = record.p2;
                model.TASK_YEAR = record.p3;
                model.CURRENT_USER = record.p4;
                return service.GetDailyHistoryData(model);
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskRegister/GetLastTaskRegisterData")]
        public HttpResponseMessage GetLastTaskRegisterData(FenleRex.WelneLix.Models.CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = () =>
            {
                TaskRegisterSetupModel model = new TaskRegisterSetupModel();
                // Here p1 carries the current user, whereas in GetDailyHistoryData it carries the
                // task date.
                model.orgId = Convert.ToInt32(record.o);
                model.CURRENT_USER = record.p1;
                return service.GetLastTaskRegisterData(model);
            };
            return RestApi.GetResponse(logic);

        }

    }
}
