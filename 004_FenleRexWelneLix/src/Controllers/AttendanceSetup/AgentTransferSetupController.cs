/*
 * Exposes authorized POST endpoints under api/AgentTransferSetup that forward agent transfer reads
 * and writes to one AgentTransferService and wrap each result through RestApiHandler.GetResponse.
 * Read endpoints take a CommonParamsOrgDTO whose positional fields (o, p1 to p5) are copied into a
 * CommonParamsDataModel inside the GetResponse lambda. Write endpoints take a full model, pass it
 * to Sanitizer.SanitizeObject, and only then hand it to the service. The meaning of each
 * positional field differs from endpoint to endpoint, so the mapping in each method is the
 * contract with its callers.
 */
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.AgencyManagement;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.AttendanceSetup;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    [RoutePrefix("api/AgentTransferSetup")]
    public class AgentTransferSetupController : ApiController
    {
        /// <summary>
        /// Created along with each controller instance and shared by every action on that instance;
        /// the controller keeps no other state.
        /// </summary>
        private AgentTransferService Service { get; set; } = new AgentTransferService();

        /// <summary>
        /// Every action returns whatever GetResponse builds from the lambda's result, so the whole
        /// response format is decided there.
        /// </summary>
        private RestApiHandler RestApi { get; set; } = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetTransferRecordByAgent")]
        public System.Net.Http.HttpResponseMessage GetTransferRecordByAgent(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0 and throws on a non-numeric string;
                // because this runs inside the lambda, the exception is raised within GetResponse.
                model.OrgId = System.Convert.ToInt32(record.o);
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);

                return Service.GetTransferRecordByAgent(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetCurrentModelChannelByAgent")]
        public System.Net.Http.HttpResponseMessage GetCurrentModelChannelByAgent(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // AgentId is copied unconverted, whereas OrgId and TRANSFER_ID go through
                // Convert.ToInt32.
                model.AgentId = record.p1;

                return Service.GetCurrentModelChannelByAgent(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetTerminatedModelChannelByAgent")]
        public System.Net.Http.HttpResponseMessage GetTerminatedModelChannelByAgent(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.AgentId = record.p1;
                model.OrgId = System.Convert.ToInt32(record.o);
                // Here p1 is the agent and p2 the transfer, while GetTransferRecordByAgent reads
                // the transfer from p1; clients must send fields in each endpoint's own order.
                model.TRANSFER_ID = System.Convert.ToInt32(record.p2);

                return Service.GetTerminatedChannelModelByAgent(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetTerminatedModelChannelDocument")]
        public System.Net.Http.HttpResponseMessage GetTerminatedModelChannelDocument(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.AgentId = record.p1;
                model.OrgId = System.Convert.ToInt32(record.o);
                model.PartnerId = System.Convert.ToInt32(record.p2);
                model.ChannelId = System.Convert.ToInt32(record.p3);
                model.ModelId = System.Convert.ToInt32(record.p4);
                // The widest mapping: o=3, p1=A, p2=10, p3=20, p4=30, p5=40 yields OrgId 3,
                // AgentId A, PartnerId 10, ChannelId 20, ModelId 30, TRANSFER_ID 40.
                model.TRANSFER_ID = System.Convert.ToInt32(record.p5);

                return Service.GetTerminatedModelChannelDocument(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetGLTerminatedModelChannelDocument")]
        public System.Net.Http.HttpResponseMessage GetGLTerminatedModelChannelDocument(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.AgentId = record.p1;
                model.OrgId = System.Convert.ToInt32(record.o);
                // The GL variant needs only agent, organisation and transfer, with no partner,
                // channel or model.
                model.TRANSFER_ID = System.Convert.ToInt32(record.p2);

                return Service.GetGLTerminatedModelChannelDocument(model);
            });

        [Authorize]
        [HttpPost]
        [Route("UpdateTransferAgent")]
        public System.Net.Http.HttpResponseMessage UpdateTransferAgent(CommonParamsDataModel model)
        {
            // Sanitizing runs before and outside the GetResponse wrapper, so the service only ever
            // receives the already sanitized object; every write endpoint below keeps this order.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.UpdateTransferAgent(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateAgentRecord")]
        public System.Net.Http.HttpResponseMessage UpdateAgentRecord(CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.UpdateAgentRecord(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateTransferFlag")]
        public System.Net.Http.HttpResponseMessage UpdateTransferFlag(CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.UpdateTransferFlag(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateTransferRecord")]
        public System.Net.Http.HttpResponseMessage UpdateTransferRecord(AgentTransferModel model)
        {
            // This takes AgentTransferModel rather than CommonParamsDataModel, so clients post a
            // differently shaped body here.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.UpdateTransferRecord(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("PostPendingDocument")]
        public System.Net.Http.HttpResponseMessage PostPendingDocument(CommonParamsDataModel model)
        {
            // The whole posted model is sanitized and passed on unchanged; the controller sets no
            // fields itself.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.PostPendingDocument(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("GetTransferredProposal")]
        public System.Net.Http.HttpResponseMessage GetTransferredProposal(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // Same o/p1 mapping as GetTransferRecordByAgent and GetTransferRecord; only the
                // service call differs.
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);

                return Service.GetTransferredProposal(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetTransferInquiryLookup")]
        public System.Net.Http.HttpResponseMessage GetTransferInquiryLookup(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // p1 and p2 are ignored here; the date range comes from p3 and p4 and is passed
                // through as sent, without conversion or range checks.
                model.FromDate = record.p3;
                model.ToDate = record.p4;
                
                return Service.GetTransferInquiryLookup(model);
            });

        [Authorize]
        [HttpPost]
        [Route("DeleteTransferDocument")]
        public System.Net.Http.HttpResponseMessage DeleteTransferDocument(AgentTransferModel model)
        {
            // Deletion receives the sanitized AgentTransferModel directly, and any validation of
            // what gets deleted happens in the service.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.DeleteTransferDocument(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("GetAgentTransfer")]
        public System.Net.Http.HttpResponseMessage GetAgentTransfer(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);
                // The order here is p2 model, p3 partner, p4 channel, unlike
                // GetTerminatedModelChannelDocument, which uses p2 partner, p3 channel, p4 model.
                model.ModelId = System.Convert.ToInt32(record.p2);
                model.PartnerId = System.Convert.ToInt32(record.p3);
                model.ChannelId = System.Convert.ToInt32(record.p4);

                return Service.GetAgentTransfer(model);
            });

        [Authorize]
        [HttpPost]
        [Route("GetTransferToAgentPartnerBranch")]
        public System.Net.Http.HttpResponseMessage GetTransferToAgentPartnerBranch(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                model.AgentId = record.p1;
                // AgentId stays as sent while PartnerId is converted; a missing p2 becomes partner
                // 0.
                model.PartnerId = System.Convert.ToInt32(record.p2);

                return Service.GetTransferToAgentPartnerBranch(model);
            });

        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public System.Net.Http.HttpResponseMessage CheckFlag(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);
                // RecordType is copied unconverted from p2, so the service receives whatever value
                // the client sent.
                model.RecordType = record.p2;

                return Service.CheckFlag(model);
            });
        /// <summary>
        /// Same o/p1 mapping to OrgId and TRANSFER_ID as the other single-transfer lookups.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTransferRecord")]
        public System.Net.Http.HttpResponseMessage GetTransferRecord(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);

                return Service.GetTransferRecord(model);
            });
        [Authorize]
        [HttpPost]
        [Route("UpdateGLTransferAgent")]
        public System.Net.Http.HttpResponseMessage UpdateGLTransferAgent(AgentTransferDocDetailGLModel[] model)
        {
            // The whole array is passed to SanitizeObject in one call, and the service then
            // receives all of its entries in one call.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.UpdateGLTransferAgent(model);
            });
        }

        [Authorize]
        [HttpPost]
        [Route("GetTransferredGLProposal")]
        public System.Net.Http.HttpResponseMessage GetTransferredGLProposal(CommonParamsOrgDTO record) =>
            RestApi.GetResponse(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = System.Convert.ToInt32(record.o);
                // Mirrors GetTransferredProposal with the same mapping; only the GL service method
                // differs.
                model.TRANSFER_ID = System.Convert.ToInt32(record.p1);

                return Service.GetTransferredGLProposal(model);
            });

        [Authorize]
        [HttpPost]
        [Route("DeleteTransferGLDocument")]
        public System.Net.Http.HttpResponseMessage DeleteTransferGLDocument(AgentTransferDocDetailGLModel model)
        {
            // Takes a single AgentTransferDocDetailGLModel, while UpdateGLTransferAgent takes an
            // array of them.
            Sanitizer.SanitizeObject(model);
            return RestApi.GetResponse(() =>
            {
                return Service.DeleteTransferGLDocument(model);
            });
        }
    }
}
