/*
 * Exposes data for the HCM mobile app's tiles and cards: events, announcements, leave balance,
 * reportees, policies, pay periods, supervisor, reportee, performance and training history, plus
 * an employee image download. Every action wraps a single service call in a delegate and hands it
 * to RestApiHandler, which produces the HttpResponseMessage. The controller adds no logic beyond
 * mapping request values to service arguments. GET actions take simple values from the query
 * string, while the two POST actions read a JSON body. Some actions pass values as strings and
 * others convert them with ToInt32 first, so argument order and type differ for each service
 * method.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Controllers.HCM
{
    /// <summary>
    /// RoutePrefix makes each action's Route relative, so Route("Events") answers at
    /// api/HCMMobileApp/Events.
    /// </summary>
    [RoutePrefix("api/HCMMobileApp")]
    public class HCMMobileAppController : ApiController
    {
        /// <summary>
        /// These are instance fields, and Web API builds a controller per request, so each request
        /// gets its own service and handler.
        /// </summary>
        private HCMMobileAppService Service = new HCMMobileAppService();
        private RestApiHandler RestApi = new RestApiHandler();
        // Get Data For Event Tile
        [Authorize]
        [HttpGet]
        [Route("Events")]
        public HttpResponseMessage GetDataForEventTile(string o, string EmployeeID)
        {
            // The lambda defers the service call, so nothing is fetched when the delegate is
            // built; the call runs when RestApiHandler invokes it.
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetDataForEventTile(o, EmployeeID);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Data For Announcement Tile
        [Authorize]
        [HttpGet]
        [Route("Announcements")]
        public HttpResponseMessage GetDataForAnnouncementTile(string o, string appId, string EmployeeID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetDataForAnnouncementTile(o,appId, EmployeeID);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Leave Balance
        [Authorize]
        [HttpPost]
        [Route("Leaves")]
        public HttpResponseMessage GetLeaveBalanceForCard([FromBody] CommonParamsDataModelForPost record)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // Only ORG_ID and CURRENT_YEAR are filled. Body field o is copied as is into
                // ORG_ID and p1 into CURRENT_YEAR, so a body with o "12" and p1 "7" yields ORG_ID
                // "12" and CURRENT_YEAR "7".
                Models.LeaveManagement.LeaveCountModel Model = new Models.LeaveManagement.LeaveCountModel();
                Model.ORG_ID = (record.o);
                Model.CURRENT_YEAR = (record.p1);
                return Service.GetLeaveBalanceForCard(Model);
            });
            return RestApi.GetResponse(Logic);
        }

        // Get Available no. of reportees
        [Authorize]
        [HttpPost]
        [Route("Reporters")]
        public HttpResponseMessage GetReportesData([FromBody] Models.DTO.CommonParamsOrgDTO record)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // p1 is converted with ToInt32 and goes first; the organisation value o goes
                // second.
                return Service.GetReportesData(record.p1.ToInt32(), record.o);
            });
            return RestApi.GetResponse(Logic);
        }

        // Get Data For Policy Tile
        [Authorize]
        [HttpGet]
        [Route("Policies")]
        public HttpResponseMessage GetDataForPolicyTile(string o, string EmployeeID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetDataForPolicyTile(o, EmployeeID);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Pay Period Dates
        [Authorize]
        [HttpGet]
        [Route("PayPeriods")]
        public HttpResponseMessage GetPayPeriodDates(string o)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPayPeriodDates(o);
            });
            return RestApi.GetResponse(Logic);

        }
        
        /// <summary>
        /// This is a C# overload of GetPayPeriodDates, told apart by its extra parameter f; the
        /// Employee/Image route, not the method name, decides which requests reach it. It uses
        /// FileDownload and GetFile rather than ControllerLogic and GetResponse, so the delegate
        /// returns the file path that UploadService resolves from o and f.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("Employee/Image")]
        public HttpResponseMessage GetPayPeriodDates(string o, string f)
        {
            var Logic = new RestApiHandler.FileDownload(() =>
            {
                var result = UploadService.GetHCMProfileUploadPath(o, f);

                return result;
            });
            return RestApi.GetFile(Logic);

        }

        // Get supervisor
        [Authorize]
        [HttpGet]
        [Route("Supervisor")]
        public HttpResponseMessage GetSupervisor(string o, string EmployeeID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // EmployeeID is parsed to int and passed before o, the reverse of the string-based
                // calls above.
                return Service.GetSupervisor(EmployeeID.ToInt32(), o);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Reportee
        [Authorize]
        [HttpGet]
        [Route("Reportee")]
        public HttpResponseMessage GetReportee(string o, string EmployeeID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetReportee(EmployeeID.ToInt32(), o);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Data For Performance History Tile
        [Authorize]
        [HttpGet]
        [Route("PerformanceHistory")]
        public HttpResponseMessage GetPerformanceHistory(string o, string appId)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetPerformanceHistory(o,appId);
            });
            return RestApi.GetResponse(Logic);

        }

        // Get Data For Training History Tile
        [Authorize]
        [HttpGet]
        [Route("TrainingHistory")]
        public HttpResponseMessage GetTrainingHistory(string o, string EmployeeID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // Both o and EmployeeID are converted with ToInt32, unlike the other GET actions,
                // which pass o as a string.
                return Service.GetTrainingHistory(o.ToInt32(), EmployeeID.ToInt32());
            });
            return RestApi.GetResponse(Logic);

        }
    }
}
