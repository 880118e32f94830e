/*
 * Exposes authorized POST endpoints under api/AgentTerminationSetup for reading and updating agent
 * termination records, terminated channel and model rows, their documents, and agent transfers.
 * Every action has the same shape. It builds a ControllerLogic lambda that calls one
 * AgentTerminationService method and returns that method's result, and RestApi.GetResponse turns
 * the lambda into the HttpResponseMessage. Read actions first map the positional fields of a
 * CommonParamsOrgDTO (o, p1, p2 and so on) onto a CommonParamsDataModel, while update actions pass
 * the bound body straight through. Each action gives the p-slots its own meaning, so callers must
 * send each value in the position that action reads.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models.AttendanceSetup;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    /// <summary>
    /// Every action is marked [Authorize] and [HttpPost], so anonymous requests are turned away
    /// before any action body runs, and GET requests do not match these routes.
    /// </summary>
    [RoutePrefix("api/AgentTerminationSetup")]
    public class AgentTerminationSetupController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service and handler. Web API builds a
        /// controller per request by default, so these instances are not reused across requests.
        /// </summary>
        private AgentTerminationService Service = new AgentTerminationService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetTerminationRecordByAgent")]
        public HttpResponseMessage GetTerminationRecordByAgent(CommonParamsOrgDTO record)
        {
            // The lambda only maps inputs and delegates. Its conversions run when the lambda is
            // invoked, not while it is being built. Convert.ToInt32 turns a null into 0 and throws
            // FormatException on non-numeric text: o = "12" gives OrgId 12, and o = null gives 0.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Here p1 carries the termination id, not an agent id, even though the route says
                // ByAgent.
                model.TerminationId = Convert.ToInt32(record.p1);
                return Service.GetTerminationRecordByAgent(model);             
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCurrentModelChannelByAgent")]
        public HttpResponseMessage GetCurrentModelChannelByAgent(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // AgentId takes p1 as given with no numeric conversion, so a non-numeric p1 does
                // not fail at this point.
                model.AgentId = record.p1;
                return Service.GetCurrentModelChannelByAgent(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTerminatedModelChannelByAgent")]
        public HttpResponseMessage GetTerminatedModelChannelByAgent(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // p1 is the agent and p2 the termination id. The route says ModelChannel, while
                // the service method is named GetTerminatedChannelModelByAgent.
                model.AgentId = record.p1;
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p2);
                return Service.GetTerminatedChannelModelByAgent(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveTerminatedChannelModel")]
        public HttpResponseMessage SaveTerminatedChannelModel(TerminatedChannelModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
               
                // The bound TerminatedChannelModel reaches the service unchanged, with no
                // conversion or sanitizing in this action.
                return Service.SaveTerminatedChannelModel(model);
            };
           
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Clients reach this action through the route DeleteTerminatedModelChannel. The method
        /// name plays no part in routing because the attribute route fixes the URL.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteTerminatedModelChannel")]
        public HttpResponseMessage DeleteFromProvisionalReceiptDetail(TerminatedChannelModel model)
        {
            // Sanitizer.SanitizeObject runs on the model before the lambda is built. This is the
            // only action in the controller that calls it.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                string str;
                // The service call is UpdateTerminatedModelChannel even though the route says
                // Delete, and its string result is what the response carries.
                str =Service.UpdateTerminatedModelChannel(model);
                return str;
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTerminatedModelChannelDocument")]
        public HttpResponseMessage GetTerminatedModelChannelDocument(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Six slots map here: o is the org, p1 the agent (kept as text), p2 the partner,
                // p3 the channel, p4 the model and p5 the termination. A null slot becomes 0
                // through Convert.ToInt32 instead of failing.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.AgentId = record.p1;
                model.OrgId = Convert.ToInt32(record.o);
                model.PartnerId = Convert.ToInt32(record.p2);
                model.ChannelId= Convert.ToInt32(record.p3);
                model.ModelId = Convert.ToInt32(record.p4);
                model.TerminationId= Convert.ToInt32(record.p5);

                return Service.GetTerminatedModelChannelDocument(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGLTerminatedModelChannelDocument")]
        public HttpResponseMessage GetGLTerminatedModelChannelDocument(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Unlike the other actions, which copy p1 as text into AgentId, this one sets
                // AGENT_ID through the ToInt32 extension on p1.
                model.AGENT_ID = record.p1.ToInt32();
                model.TerminationId = Convert.ToInt32(record.p2);
                return Service.GetGLTerminatedModelChannelDocument(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateTransferAgent")]
        public HttpResponseMessage UpdateTransferAgent(CommonParamsDataModel model)
        {
            // This action and the other Update and Post actions bind a model directly from the
            // request body. Their fields are filled by model binding, and no o/p-slot mapping
            // applies.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                return Service.UpdateTransferAgent(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateAgentRecord")]
        public HttpResponseMessage UpdateAgentRecord(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                return Service.UpdateAgentRecord(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTerminationInquiryLookup")]
        public HttpResponseMessage GetTerminationInquiryLookup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The dates in p3 and p4 pass through RestApiHandler.GetDecodedValue before they
                // are stored, while o is converted directly. Slots p1 and p2 are not read here.
                model.FromDate = RestApiHandler.GetDecodedValue(record.p3);
                model.ToDate = RestApiHandler.GetDecodedValue(record.p4);
                return Service.GetTerminationInquiryLookup(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateTerminationFlag")]
        public HttpResponseMessage UpdateTerminationFlag(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                return Service.UpdateTerminationFlag(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateTerminationRecord")]
        public HttpResponseMessage UpdateTerminationRecord(AgentTerminationModel model)
        {
            // This action takes an AgentTerminationModel rather than the common parameter model,
            // so its body shape differs from the other update routes.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                return Service.UpdateTerminationRecord(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostPendingDocument")]
        public HttpResponseMessage PostPendingDocument(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                return Service.PostPendingDocument(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetTransferredProposal")]
        public HttpResponseMessage GetTransferredProposal(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The input mapping matches GetTransferredGLProposal, CheckPendingTransfer and
                // GetTerminationRecord (o is the org, p1 the termination id). These actions differ
                // only in the service method they call.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                return Service.GetTransferredProposal(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTransferredGLProposal")]
        public HttpResponseMessage GetTransferredGLProposal(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                return Service.GetTransferredGLProposal(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentTransfer")]
        public HttpResponseMessage GetAgentTransfer(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                // The slot order here is p2 model, p3 channel and p4 partner.
                // GetTerminatedModelChannelDocument uses a different order, with p2 as partner and
                // p4 as model, so the two are not interchangeable.
                model.ModelId = Convert.ToInt32(record.p2);
                model.ChannelId = Convert.ToInt32(record.p3);
                model.PartnerId = Convert.ToInt32(record.p4);
                return Service.GetAgentTransfer(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckPendingTransfer")]
        public HttpResponseMessage CheckPendingTransfer(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                return Service.CheckPendingTransfer(model);
            };
            var t = RestApi.GetResponse(controllerLogic);
            return t;
        }
     
        [Authorize]
        [HttpPost]
        [Route("GetTransferToAgentPartnerBranch")]
        public HttpResponseMessage GetTransferToAgentPartnerBranch(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The agent in p1 stays as text, while the partner in p2 is converted to int.
                model.AgentId = record.p1;
                model.PartnerId = Convert.ToInt32(record.p2);
                return Service.GetTransferToAgentPartnerBranch(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                // RecordType takes p2 raw, without decoding or conversion, and is passed to
                // CheckFlag alongside the termination id.
                model.RecordType = record.p2;
                return Service.CheckFlag(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTerminationRecord")]
        public HttpResponseMessage GetTerminationRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.TerminationId = Convert.ToInt32(record.p1);
                return Service.GetTerminationRecord(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("UpdateGLTransferAgent")]
        public HttpResponseMessage UpdateGLTransferAgent(AgentTerminationDocDetailGLModel[] model)
        {
            // The whole array goes to the service in one call. Binding and this lambda do nothing
            // to stop an empty array from reaching the service.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.UpdateGLTransferAgent(model);
            };

            return RestApi.GetResponse(controllerLogic);
        }

    }
}
