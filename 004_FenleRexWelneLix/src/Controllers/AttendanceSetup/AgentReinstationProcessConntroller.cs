/*
 * Provides one authorized GET route under api/AgentReinstationProcess. It converts the query value
 * o to an organisation id and asks AgentReinstationService for terminated agents. This is the same
 * service call as the POST GetTerminatedAgent route, but with the id read from the query string.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    [RoutePrefix("api/AgentReinstationProcess")]
    public class AgentReinstationProcessController : ApiController
    {
        AgentReinstationService Service = new AgentReinstationService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("GetTerminatedAgent")]
        [HttpGet]
        public HttpResponseMessage GetTerminatedAgent(string o)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                // A missing o binds as null and converts to 0, while non-numeric text throws
                // FormatException inside the delegate.
                token.OrgId = Convert.ToInt32(o);

                return this.Service.GetTerminatedAgent(token);
            });
            return RestApi.GetResponse(action);
        }
    }
}
