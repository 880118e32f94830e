/*
 * Serves agent-setup lookups and an Excel branch export as Web API endpoints under api/AgentSetup.
 * Each POST action takes the same generic CommonParamsOrgDTO and copies its o and p1 to p5 slots
 * into named CommonParamsDataModel fields, mostly through Convert.ToInt32. It then passes that
 * model to the AgentSetupService method of the same name. The work runs inside a delegate given to
 * RestApiHandler, which builds the HTTP response from the delegate's result. The export endpoint
 * instead has the service write a workbook under ~/Uploads and hands the file's path to
 * RestApiHandler.GetFile.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using System.IO;
using System.Web;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    /// <summary>
    /// Each action below carries its own [Authorize] attribute; the class itself has none.
    /// </summary>
    [RoutePrefix("api/AgentSetup")]
    public class AgentSetupController : ApiController
    {
        /// <summary>
        /// Shared response builder. Every action passes its work to it as a delegate, so the
        /// mapping and service call run inside RestApiHandler, not directly in the action body.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        /// <summary>
        /// Created together with the controller. Each action calls exactly one of its methods with
        /// the model the action has just built.
        /// </summary>
        private AgentSetupService Service = new AgentSetupService();
        /// <summary>
        /// Builds a partner branch workbook for the given org, partner and agent and returns it as
        /// a file. All three ids are bound from the query string as ints, so each must be sent as
        /// an integer.
        /// </summary>
        [Authorize]
        [HttpGet, Route("ExportToExcel")]
        public HttpResponseMessage DownlaodBranches(int OrgId, int PartnerId, int AgentId)
        {
            var FileDownload = new RestApiHandler.FileDownload(() =>
            {
                // A GUID in "N" format adds 32 hex digits without hyphens, so two exports running
                // at the same time do not write to the same file name.
                string Filename = "PartnerBranch_" + Guid.NewGuid().ToString("N") + ".xlsx";
                // HttpContext.Current is read inside the delegate, so the delegate must run while
                // this request's context is current. Outside that context the property is null.
                string ServerUploadPath = HttpContext.Current.Server.MapPath("~/Uploads");
                // Creating the folder first lets the service write into ~/Uploads when it does not
                // exist yet. CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(ServerUploadPath))
                    Directory.CreateDirectory(ServerUploadPath);
                // The service gets the folder and the file name separately and writes the workbook
                // there. The delegate does not check afterwards that the file exists.
                Service.ExportExcel(OrgId, PartnerId, AgentId, ServerUploadPath, Filename);
                // The delegate's result is the full path, the mapped Uploads folder plus
                // PartnerBranch_<32 hex digits>.xlsx, and it is handed to GetFile.
                return Path.Combine(ServerUploadPath, Filename);
            });

            return RestApi.GetFile(FileDownload);
        }

        /// <summary>
        /// Returns agent channels, with o as OrgId and p1 as PartnerId. Convert.ToInt32 turns a
        /// null slot into 0 and throws FormatException for text that is not an integer, and this
        /// holds for every conversion below.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentChannel")]
        public HttpResponseMessage GetAgentChannel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.PartnerId = Convert.ToInt32(record.p1);
                return Service.GetAgentChannel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Designation lookup: o is OrgId, p1 ChannelId, p2 ModelId and p3 AppId, all converted to
        /// int before the service call.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetDesignations")]
        public HttpResponseMessage GetDesignations(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.ChannelId = Convert.ToInt32(record.p1);
                value.ModelId = Convert.ToInt32(record.p2);
                value.AppId = Convert.ToInt32(record.p3);
                return Service.GetDesignations(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Agent models for an organization and channel, with o as OrgId and p1 as ChannelId.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentModel")]
        public HttpResponseMessage GetAgentModel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.ChannelId = Convert.ToInt32(record.p1);
                return Service.GetAgentModel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Only p1 is read here, as PartnerId. The o slot is not read, so the model's OrgId keeps
        /// whatever default CommonParamsDataModel gives it.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetPartnerBranch")]
        public HttpResponseMessage GetPartnerBranch(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.PartnerId = Convert.ToInt32(record.p1);
                return Service.GetPartnerBranch(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// o, p1, p2 and p3 map to OrgId, PartnerId, GroupId and RegionId, and p4 is an optional
        /// active-branch flag.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetBranchWithRegion")]
        public HttpResponseMessage GetBranchWithRegion(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.PartnerId = Convert.ToInt32(record.p1);
                value.GroupId = Convert.ToInt32(record.p2);
                value.RegionId = Convert.ToInt32(record.p3);
                // ActiveBranch is set only when p4 is exactly "Yes". The comparison is
                // case-sensitive, so "yes", "Y" or an empty slot leave ActiveBranch at its
                // default.
                if (!String.IsNullOrEmpty(record.p4) && record.p4 == "Yes")
                    value.ActiveBranch = record.p4;
                return Service.GetBranchWithRegion(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Supervisor lookup with six slots: o OrgId, p1 DesignationLevel, p2 AgentId, p3
        /// PartnerId, p4 ChannelId, p5 ModelId.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentSupervisor")]
        public HttpResponseMessage GetAgentSupervisor(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.DesignationLevel = Convert.ToInt32(record.p1);
                // AgentId takes p2 as text with no conversion, unlike the integer AGENT_ID used by
                // the CustomQuery actions. A non-numeric value therefore cannot throw on this
                // line.
                value.AgentId = record.p2;
                value.PartnerId = Convert.ToInt32(record.p3);
                value.ChannelId = Convert.ToInt32(record.p4);
                value.ModelId = Convert.ToInt32(record.p5);
                return Service.GetAgentSupervisor(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Level of one designation, with o as OrgId and p1 as DesignationId.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetDesignationLevel")]
        public HttpResponseMessage GetDesignationLevel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.DesignationId = Convert.ToInt32(record.p1);
                return Service.GetDesignationLevel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Here AppId sits in p1 and the agent in p2. Partner, channel and model follow in p3 to
        /// p5, and all are converted to integers.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryForDesignation")]
        public HttpResponseMessage CustomQueryForDesignation(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.AppId = Convert.ToInt32(record.p1);
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p2);
                value.PartnerId = Convert.ToInt32(record.p3);
                value.ChannelId = Convert.ToInt32(record.p4);
                value.ModelId = Convert.ToInt32(record.p5);
                return Service.CustomQueryForDesignation(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Uses the same slots as CustomQueryForDesignation except that p1 is not read. The same
        /// payload can be sent to both actions, and only AppId is left out here.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentDesignationLevel")]
        public HttpResponseMessage GetAgentDesignationLevel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p2);
                value.PartnerId = Convert.ToInt32(record.p3);
                value.ChannelId = Convert.ToInt32(record.p4);
                value.ModelId = Convert.ToInt32(record.p5);
                return Service.GetAgentDesignationLevel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Partner list for an organization. Only o is read.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetPartners")]
        public HttpResponseMessage GetPartners(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                return Service.GetPartners(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// o is OrgId, p1 AGENT_ID, p2 PartnerId and p3 ChannelId. In this action the agent sits in
        /// p1, whereas the designation queries take it from p2.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryAgentModel")]
        public HttpResponseMessage CustomQueryAgentModel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p1);
                value.PartnerId = Convert.ToInt32(record.p2);
                value.ChannelId = Convert.ToInt32(record.p3);
                return Service.CustomQueryAgentModel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Same layout as CustomQueryAgentModel without the channel: o OrgId, p1 AGENT_ID, p2
        /// PartnerId.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryAgentChannel")]
        public HttpResponseMessage CustomQueryAgentChannel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p1);
                value.PartnerId = Convert.ToInt32(record.p2);
                return Service.CustomQueryAgentChannel(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Same three slots as CustomQueryAgentChannel, passed to the partner branch query instead.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryForPartnerBranches")]
        public HttpResponseMessage CustomQueryForPartnerBranches(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p1);
                value.PartnerId = Convert.ToInt32(record.p2);
                return Service.CustomQueryForPartnerBranches(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Agent detail keyed by o, with p1 to p4 as AGENT_ID, PartnerId, ChannelId and ModelId.
        /// The fields are assigned in a different order than in the other actions, but each is set
        /// once, so the order has no effect.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentDetail")]
        public HttpResponseMessage GetAgentDetail(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.AGENT_ID = Convert.ToInt32(record.p1);
                value.PartnerId = Convert.ToInt32(record.p2);
                value.ChannelId = Convert.ToInt32(record.p3);
                value.ModelId = Convert.ToInt32(record.p4);
                value.OrgId = Convert.ToInt32(record.o);
                return Service.GetAgentDetail(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Hierarchy lookup without a partner: p1 AGENT_ID, p2 ChannelId, p3 ModelId, plus o as
        /// OrgId.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentHierarchy")]
        public HttpResponseMessage GetAgentHierarchy(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.AGENT_ID = Convert.ToInt32(record.p1);
                value.ChannelId = Convert.ToInt32(record.p2);
                value.ModelId = Convert.ToInt32(record.p3);
                value.OrgId = Convert.ToInt32(record.o);
                return Service.GetAgentHierarchy(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Partners for one agent, with o as OrgId and p1 as AGENT_ID.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryForPartner")]
        public HttpResponseMessage CustomQueryForPartner(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p1);

                return Service.CustomQueryForPartner(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Same two slots as CustomQueryForPartner, sent to the agent bank query.
        /// </summary>
        [Authorize]
        [HttpPost, Route("CustomQueryForAgentBank")]
        public HttpResponseMessage CustomQueryForAgentBank(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AGENT_ID = Convert.ToInt32(record.p1);
                return Service.CustomQueryForAgentBank(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// p1 and p2 pass through as text into ENTITY_TYPE and ENTITY_CODE, and null slots stay
        /// null. Only the o conversion can throw here.
        /// </summary>
        [Authorize]
        [HttpPost, Route("SetCustomQueryForAgentAddress")]
        public HttpResponseMessage SetCustomQueryForAgentAddress(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.ENTITY_TYPE=record.p1;
                value.ENTITY_CODE=record.p2;
                value.OrgId = Convert.ToInt32(record.o);
                return Service.SetCustomQueryForAgentAddress(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Reads only o, so every other slot in the request is ignored.
        /// </summary>
        [Authorize]
        [HttpPost, Route("SetCustomQueryForAgentProfile")]
        public HttpResponseMessage SetCustomQueryForAgentProfile(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                return Service.SetCustomQueryForAgentProfile(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// The four persistency actions below share one mapping, o as OrgId and p1 as text AgentId.
        /// They differ only in the service method they call.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentPersistancy")]
        public HttpResponseMessage GetAgentPersistancy(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AgentId = record.p1;
                return Service.GetAgentPersistancy(value);
            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("GetAgentWisePersistancy")]
        public HttpResponseMessage GetAgentWisePersistancy(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AgentId = record.p1;
                return Service.GetAgentWisePersistancy(value);
            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("GetPartnerWisePersistancy")]
        public HttpResponseMessage GetPartnerWisePersistancy(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AgentId = record.p1;
                return Service.GetPartnerWisePersistancy(value);
            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("GetPartnerChannelWisePersistancy")]
        public HttpResponseMessage GetPartnerChannelWisePersistancy(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.AgentId = record.p1;
                return Service.GetPartnerChannelWisePersistancy(value);
            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Mirrors GetAgentSupervisor but does not read p2, so AgentId stays unset. p3 to p5 keep
        /// the same partner, channel and model positions, so a GetAgentSupervisor payload works
        /// here unchanged.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentSupervisorAgainstDesignationLevel")]
        public HttpResponseMessage GetAgentSupervisorAgainstDesignationLevel(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel value = new CommonParamsDataModel();
                value.OrgId = Convert.ToInt32(record.o);
                value.DesignationLevel = Convert.ToInt32(record.p1);
                value.PartnerId = Convert.ToInt32(record.p3);
                value.ChannelId = Convert.ToInt32(record.p4);
                value.ModelId = Convert.ToInt32(record.p5);
                return Service.GetAgentSupervisorAgainstDesignationLevel(value);
            });

            return RestApi.GetResponse(controller);
        }
    }
}
