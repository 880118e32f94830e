/*
 * Exposes agent hierarchy-change operations as POST endpoints, and each one forwards to the
 * AgentChangeHierarcgyService held in the controller's Service field. Read-style actions receive a
 * CommonParamsOrgDTO, copy its positional values into a fresh CommonParamsDataModel (converting
 * most of them to Int32) and pass that model to the service. Write-style actions bind a
 * CommonParamsDataModel directly and run Sanitizer.SanitizeObject on it first. In every action the
 * service call is wrapped in a RestApiHandler.ControllerLogic delegate, and RestApi.GetResponse
 * turns that into the HttpResponseMessage that is returned.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    /// <summary>
    /// Combined with each action's Route, this gives URLs such as POST
    /// api/AgentChangeHierarchy/GetAgentRecord.
    /// </summary>
    [RoutePrefix("api/AgentChangeHierarchy")]
    public class AgentChangeHierarchyController : ApiController
    {

        /// <summary>
        /// These are instance fields, and Web API creates a controller per request, so each request
        /// builds its own service and handler objects.
        /// </summary>
        AgentChangeHierarcgyService Service = new AgentChangeHierarcgyService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Authorization is declared on each action separately; the class itself carries no
        /// [Authorize].
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentRecord")]
        public HttpResponseMessage GetAgentRecord([FromBody] CommonParamsOrgDTO record)
        {
            // The conversions run inside the delegate handed to GetResponse, not in the action
            // body. Convert.ToInt32 turns a null value into 0, so a missing value yields OrgId 0
            // rather than an error, while a non-numeric string such as "12x" throws
            // FormatException.
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();

                errHead.OrgId = Convert.ToInt32(record.o);
                errHead.ChangeId = Convert.ToInt32(record.p1);

                return Service.GetAgentRecord(errHead);

            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost, Route("GetCurrentModelChannelByAgent")]
        public HttpResponseMessage GetCurrentModelChannelByAgent([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();

                errHead.OrgId = Convert.ToInt32(record.o);
                // AgentId takes p1 as it stands, with no numeric conversion.
                errHead.AgentId = record.p1;

                return Service.GetCurrentModelChannelByAgent(errHead);

            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost, Route("GetAgentDesignationId")]
        public HttpResponseMessage GetAgentDesignationId([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();

                errHead.OrgId = Convert.ToInt32(record.o);
                // Here p1 is converted into AGENT_ID, an Int32 field separate from the AgentId
                // that other actions fill unconverted, so a non-numeric agent value fails only in
                // this action.
                errHead.AGENT_ID = Convert.ToInt32(record.p1);
                errHead.PartnerId = Convert.ToInt32(record.p2);
                errHead.ChannelId = Convert.ToInt32(record.p3);
                errHead.ModelId = Convert.ToInt32(record.p4);

                // The lookup goes through the service's AgentService member rather than through a
                // method on Service itself.
                return Service.AgentService.GetAgentDesignationLevel(errHead);

            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("SaveChildRecords")]
        public HttpResponseMessage SaveChildRecords(CommonParamsDataModel model)
        {

            // Sanitizing happens in the action body before the delegate is built, so the service
            // only ever receives the already-processed model, and an exception here does not pass
            // through GetResponse.
            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.SaveChildRecords(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }
        [Authorize]
        [HttpPost, Route("GetPendingProposal")]
        public HttpResponseMessage GetPendingProposal([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();
                // Positional mapping is p1 to AgentId (unconverted), p2 to PartnerId, p3 to
                // ChannelId and p4 to ModelId, matching GetAgentDesignationId apart from how the
                // agent value is stored.
                errHead.AgentId = record.p1;
                errHead.OrgId = Convert.ToInt32(record.o);
                errHead.PartnerId = Convert.ToInt32(record.p2);
                errHead.ChannelId = Convert.ToInt32(record.p3);
                errHead.ModelId = Convert.ToInt32(record.p4);

                return Service.GetPendingProposal(errHead);

            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("GetPendingGLProposal")]
        public HttpResponseMessage GetPendingGLProposal([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();
                // Only AgentId and OrgId are set; every other field of errHead keeps its default
                // value.
                errHead.AgentId = record.p1;
                errHead.OrgId = Convert.ToInt32(record.o);
               

                return Service.GetPendingGLProposal(errHead);

            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// Clients reach this action through the route UpdateFlag; the method name
        /// UpdateTerminationFlag does not appear in the URL.
        /// </summary>
        [Authorize]
        [HttpPost, Route("UpdateFlag")]
        public HttpResponseMessage UpdateTerminationFlag(CommonParamsDataModel model)
        {

            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                // The bound model goes to the service unchanged apart from sanitizing, so any
                // fields the service needs must arrive in the request body.
                return Service.UpdateFlag(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }
        [Authorize]
        [HttpPost, Route("UpdateAgentRecord")]
        public HttpResponseMessage UpdateAgentRecord(CommonParamsDataModel model)
        {

            // As with the other write actions, the whole bound model is sanitized before being
            // passed on.
            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.UpdateAgentRecord(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }
        [Authorize]
        [HttpPost, Route("GetHierarchyInquiryLookup")]
        public HttpResponseMessage GetHierarchyInquiryLookup([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();
                errHead.OrgId = Convert.ToInt32(record.o);
                // The dates stay strings: p1 and p2 pass through RestApiHandler.GetDecodedValue
                // and the results are stored in FromDate and ToDate without being parsed.
                errHead.FromDate = RestApiHandler.GetDecodedValue(record.p1);
                errHead.ToDate = RestApiHandler.GetDecodedValue(record.p2);


                return Service.GetHierarchyInquiryLookup(errHead);

            });

            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("UpdateHierarchyFlag")]
        public HttpResponseMessage UpdateHierarchyFlag(CommonParamsDataModel model)
        {

            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.UpdateHierarchyFlag(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }

        [Authorize]
        [HttpPost, Route("GetDetail")]
        public HttpResponseMessage GetDetail([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var detailRecord = new CommonParamsDataModel();
                // ChangeId is converted with the ToInt32 extension on p1 instead of
                // Convert.ToInt32, so null or malformed input is handled however that extension
                // handles it.
                detailRecord.ChangeId = record.p1.ToInt32();
                detailRecord.OrgId = Convert.ToInt32(record.o);

                return Service.GetDetail(detailRecord);
            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost, Route("DeleteDetailModel")]
        public HttpResponseMessage DeleteDetailModel(CommonParamsDataModel model)
        {

            // Sanitizing the model before it reaches the service applies to deletions in the same
            // way as to updates.
            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.DeleteDetailModel(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }

        [Authorize]
        [HttpPost, Route("CheckData")]
        public HttpResponseMessage CheckData([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ChangeId = Convert.ToInt32(record.p1);
                model.PartnerId = Convert.ToInt32(record.p2);
                // The order here differs from the other actions: p3 becomes ModelId and p4
                // ChannelId. A body with p3 = 5 and p4 = 9 gives ModelId 5 and ChannelId 9,
                // whereas GetPendingProposal would read the same body as ChannelId 5 and ModelId
                // 9.
                model.ModelId = Convert.ToInt32(record.p3);
                model.ChannelId = Convert.ToInt32(record.p4);
                return Service.CheckData(model);
            });
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("UpdateHierarchyHeader")]
        public HttpResponseMessage UpdateHierarchyHeader(CommonParamsDataModel model)
        {

            Sanitizer.SanitizeObject(model);

            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.UpdateHierarchyHeader(model);
            });
            var response = RestApi.GetResponse(controller);

            return response;
        }
        [Authorize]
        [HttpPost, Route("CheckFlag")]
        public HttpResponseMessage CheckFlag([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ChangeId = Convert.ToInt32(record.p1);
         
                // RecordType is copied from p2 as a string; only OrgId and ChangeId are converted.
                model.RecordType = record.p2;
                return Service.CheckFlag(model);
            });
            return RestApi.GetResponse(controller);
        }
        [Authorize]
        [HttpPost, Route("GetChangeRecord")]
        public HttpResponseMessage GetChangeRecord([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();

                errHead.OrgId = Convert.ToInt32(record.o);
                // This uses the same mapping as GetAgentRecord, with o going to OrgId and p1 to
                // ChangeId, but the result comes from the service's GetChangeRecord.
                errHead.ChangeId = Convert.ToInt32(record.p1);

                return Service.GetChangeRecord(errHead);

            });

            return RestApi.GetResponse(controller);
        }
        /// <summary>
        /// The route name GetAgentSupervisorForHierarchy maps to the method GetAgentSupervisor and
        /// matches the service method it calls.
        /// </summary>
        [Authorize]
        [HttpPost, Route("GetAgentSupervisorForHierarchy")]
        public HttpResponseMessage GetAgentSupervisor([FromBody] CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(delegate
            {
                var errHead = new CommonParamsDataModel();
                errHead.OrgId = Convert.ToInt32(record.o);
                // This action takes five positional values: p1 DesignationLevel, p2 AgentId
                // (unconverted), p3 PartnerId, p4 ChannelId and p5 ModelId. It is the only action
                // that reads p5.
                errHead.DesignationLevel = Convert.ToInt32(record.p1);
                errHead.AgentId = record.p2;
                errHead.PartnerId = Convert.ToInt32(record.p3);
                errHead.ChannelId = Convert.ToInt32(record.p4);
                errHead.ModelId = Convert.ToInt32(record.p5);
                return Service.GetAgentSupervisorForHierarchy(errHead);

            });

            return RestApi.GetResponse(controller);
        }
    }
}
