/*
 * Exposes agent commission transfer operations as authenticated POST endpoints, each handing its
 * work to an AgentCommissionService method. Query-style actions copy the short fields o and p1 to
 * p5 of a CommonParamsOrgDTO into a fresh CommonParamsDataModel, converting the id fields to int.
 * Update and save actions pass the posted model on directly. Every service call is wrapped in a
 * RestApiHandler.ControllerLogic delegate, and RestApi.GetResponse turns that delegate into the
 * HttpResponseMessage, so conversion and the service call run only when the delegate is invoked.
 * The actions share only the two fields and need no particular call order among themselves.
 */
using System;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.WelneLix.Models.DTO;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    /// <summary>
    /// Every route below is relative to this prefix, so GetTransferRecord is reached at
    /// api/AgentCommissionSetup/GetTransferRecord. The bonus setup controllers use the same route
    /// names such as CheckFlag without clashing because their prefixes differ.
    /// </summary>
    [System.Web.Http.RoutePrefix("api/AgentCommissionSetup")]
    public class AgentCommissionTransferController : System.Web.Http.ApiController
    {

        /// <summary>
        /// Set up per controller instance. Web API creates a controller per request by default, so
        /// each request works with its own service and handler objects.
        /// </summary>
        AgentCommissionService Service = new AgentCommissionService();
        RestApiHandler RestApi = new RestApiHandler();

        #region CommissionDetails

        /// <summary>
        /// Authorize makes Web API turn away unauthenticated callers before the action body runs,
        /// and every action in this class carries it.
        /// </summary>
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetTransferRecordByAgent")]
        public System.Net.Http.HttpResponseMessage GetTransferRecordByAgent(CommonParamsOrgDTO record)
        {
            // Nothing inside the lambda runs until GetResponse invokes it, so a bad parameter
            // fails inside that call rather than in this method's own lines.
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null o into 0, while text that is not a whole number in
                // Int32 range throws. For example "12" gives 12 and "abc" raises FormatException.
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                 return Service.GetTransferRecordByAgent(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetCurrentModelChannelByAgent")]
        public System.Net.Http.HttpResponseMessage GetCurrentModelChannelByAgent(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // AgentId takes p1 unconverted, unlike the numeric ids that go through
                // Convert.ToInt32.
                newRecord.AgentId = record.p1;
                return Service.GetCurrentModelChannelByAgent(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetTerminatedModelChannelDocument")]
        public System.Net.Http.HttpResponseMessage GetTerminatedModelChannelDocument(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                // The positional mapping is p1 agent, o org, p2 partner, p3 channel, p4 model and
                // p5 process. If a client sends numeric values in another order, the service
                // silently receives the wrong ids, with no error raised here.
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.AgentId = record.p1;
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PartnerId = Convert.ToInt32(record.p2);
                newRecord.ChannelId = Convert.ToInt32(record.p3);
                newRecord.ModelId = Convert.ToInt32(record.p4);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p5);
                return Service.GetTerminatedModelChannelDocument(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("UpdateAgentRecord")]
        public System.Net.Http.HttpResponseMessage UpdateAgentRecord(CommonParamsDataModel model)
        {
            // SanitizeObject runs on the posted model before the delegate is even built, so the
            // service always receives the model after that pass.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.UpdateAgentRecord(model);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("UpdateTransferFlag")]
        public System.Net.Http.HttpResponseMessage UpdateTransferFlag(CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.UpdateTransferFlag(model);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetTransferredProposal")]
        public System.Net.Http.HttpResponseMessage GetTransferredProposal(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                return Service.GetTransferredProposal(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetTransferInquiryLookup")]
        public System.Net.Http.HttpResponseMessage GetTransferInquiryLookup(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // p1 and p2 are not read by this action. The date range comes from p3 and p4 and
                // is forwarded as received, with no parsing or range check here.
                newRecord.FromDate = record.p3;
                newRecord.ToDate = record.p4;
                return Service.GetTransferInquiryLookup(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("DeleteTransferDocument")]
        public System.Net.Http.HttpResponseMessage DeleteTransferDocument(AgentTransferModel model)
        {
            // As in the update actions, sanitizing happens first and the delete call is deferred
            // into the delegate.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.DeleteTransferDocument(model);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetAgentTransfer")]
        public System.Net.Http.HttpResponseMessage GetAgentTransfer(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // Here p1 is a transfer id rather than a process id, and model, partner and
                // channel follow in p2 to p4. That is a different order from
                // GetTerminatedModelChannelDocument, so the two request shapes must not be mixed.
                newRecord.TRANSFER_ID = Convert.ToInt32(record.p1);
                newRecord.ModelId = Convert.ToInt32(record.p2);
                newRecord.PartnerId = Convert.ToInt32(record.p3);
                newRecord.ChannelId = Convert.ToInt32(record.p4);

                return Service.GetAgentTransfer(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("CheckFlag")]
        public System.Net.Http.HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                // RecordType carries p2 as raw text, while o and p1 are numeric. The service
                // decides what the flag check means for that record type.
                newRecord.RecordType = record.p2;
                return Service.CheckFlag(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetTransferRecord")]
        public System.Net.Http.HttpResponseMessage GetTransferRecord(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                return Service.GetTransferRecord(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("SaveCommissionDetails")]
        public System.Net.Http.HttpResponseMessage SaveCommissionDetails(CommonParamsDataModel[] ReqModel)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {

                // The whole posted array goes to the service in a single call. This action does no
                // count or null check, so an empty or null array is passed through as is.
                return Service.SaveCommissionDetails(ReqModel);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("PostRecord")]
        public System.Net.Http.HttpResponseMessage PostRecord(CommonParamsDataModel ReqModel)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
               
                // The model reaches the service exactly as bound from the request body, with no
                // field remapping.
                return Service.PostRecord(ReqModel);
            });
            return RestApi.GetResponse(logic);
        }
        #endregion

    }
}
