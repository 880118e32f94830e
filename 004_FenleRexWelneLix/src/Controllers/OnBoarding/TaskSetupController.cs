/*
 * Exposes onboarding task setup and task type data as authorized POST endpoints. Each action
 * creates its own RestApiHandler, makes one TaskSetupService or TaskTypeService call inside a
 * delegate, and returns what GetResponse builds from the service result or from a fixed message.
 * TaskSetupController covers reads, save, single delete and bulk delete, while TaskTypeController
 * only reads.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.OnBoarding;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    public class TaskSetupController : ApiController
    {
        /// <summary>
        /// Web API creates a controller per request, so this service instance is never shared
        /// between requests.
        /// </summary>
        TaskSetupService Service = new TaskSetupService();

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Route names and service methods do not line up. The GetData route calls
                // GetActiveData, GetDataByDesc calls GetDataByDescription, and GetDataAll calls
                // Service.GetData.
                var result = Service.GetActiveData();
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/GetDataByDesc")]
        public HttpResponseMessage GetDataByDescription()
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                var result = Service.GetDataByDescription();
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                var result = Service.GetData();
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/Save")]
        public HttpResponseMessage Save(TaskSetup record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                Service.Save(record);
                string msg = "Record Saved Successfully";
                // The message is chosen from TASK_ID as it stands after Save returns. A value of 0
                // gives "Record Saved Successfully", and any other value, such as 12, gives
                // "Record Updated Successfully".
                if (record.TASK_ID != 0) msg = "Record Updated Successfully";
                return msg;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/Delete")]
        public HttpResponseMessage Delete(TaskSetup record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The reply is the fixed deletion text once Delete returns without throwing.
                Service.Delete(record);
                return "Record deleted successfuly";
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskSetup/DeleteBulkTask")]
        public HttpResponseMessage DeleteBulkTask(TaskSetup[] record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The whole array goes to the service in one call, and the reply text matches
                // single Delete whatever the array's length.
                Service.DeleteBulkTask(record);
                return "Record deleted successfuly";
            };
            return RestApi.GetResponse(logic);
        }

    }

    /// <summary>
    /// Read-only endpoints for task types share this file. Here the GetData route calls
    /// Service.GetData directly, unlike TaskSetupController, whose GetData route calls
    /// GetActiveData.
    /// </summary>
    public class TaskTypeController : ApiController
    {
        TaskTypeService Service = new TaskTypeService();

        [Authorize]
        [HttpPost]
        [Route("api/TaskType/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                var result = Service.GetData();
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/TaskType/GetDataByDesc")]
        public HttpResponseMessage GetDataByDescription()
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Returns the description-based list from TaskTypeService, wrapped by GetResponse
                // like the other reads.
                var result = Service.GetDataByDescription();
                return result;
            };
            return RestApi.GetResponse(logic);
        }
    }
}
