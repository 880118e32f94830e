/*
 * Serves authorized POST endpoints that return history for one document: supervisor approvals,
 * day-end process logs, status, fund, face value, gain/loss, document and assignee history. Most
 * actions receive the generic o/p1…p15 post model and copy chosen slots into a
 * DocumentHeaderModelILAS or CommonParamsDataModel. The header-based actions then run
 * Sanitizer.SanitizeObject on that model before calling the matching DocHistoryService method.
 * Each lookup is wrapped in a ControllerLogic delegate and handed to the shared RestApi handler,
 * which produces the HttpResponseMessage. The slot-to-field mapping is positional, so a client
 * must place each value in the slot the action reads.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/DocHistory")]
    public class DocHistoryController : ApiController
    {
        /// <summary>
        /// There is one DocHistoryService per controller instance, and every action below uses it.
        /// </summary>
        DocHistoryService Service = new DocHistoryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetSupervisorApprovalHistory")]
        public HttpResponseMessage GetSupervisorApprovalHistory(CommonParamsDataModelForPost record)
        {
            // The work is wrapped in a delegate so the shared RestApi handler runs it and builds
            // the response from its return value.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {                
                // Slot mapping used by the header-based actions: o is the organisation, p2 the
                // branch, p3 the main product, p12 the sub product, and p4 to p11 the text keys in
                // field order. The numeric slots go through Convert.ToInt32, so a non-numeric
                // value throws inside the delegate.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode= Convert.ToInt32(record.p12),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = record.p7,
                    Year = record.p8,
                    IssueCount = record.p9,
                    EndorsementNo = record.p10,
                    ApplicationId = record.p11
                };
                // AlterationType is set from p15 before sanitizing, so it is included in the
                // SanitizeObject pass along with the initializer fields.
                Params.AlterationType = record.p15;
                Sanitizer.SanitizeObject(Params);
                return Service.GetSupervisorApprovalHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetDayEndProcessLog")]
        public HttpResponseMessage GetDayEndProcessLog(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Uses the same slot mapping as GetSupervisorApprovalHistory, but p15 and
                // AlterationType are not used.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p12),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = record.p7,
                    Year = record.p8,
                    IssueCount = record.p9,
                    EndorsementNo = record.p10,
                    ApplicationId = record.p11
                };
                // Sanitizing runs only after the model is fully built and before the service call,
                // so the service receives the sanitized object.
                Sanitizer.SanitizeObject(Params);
                return Service.GetDayEndProcessLog(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDayEndProcessLogRenewal")]
        public HttpResponseMessage GetDayEndProcessLogRenewal(Models.DTO.RenewalInquiryDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The renewal endpoint takes a typed RenewalInquiryDTO instead of the slot model.
                // It sanitizes that DTO in place and then passes the same instance to the service.
                Sanitizer.SanitizeObject(record);
                return Service.GetDayEndProcessLogRenewal(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetStatusHistory")]
        public HttpResponseMessage GetStatusHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {                
                // Uses the same mapping as the other header-based actions; p15 is not read here.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode=Convert.ToInt32(record.p12),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = record.p7,
                    Year = record.p8,
                    IssueCount = record.p9,
                    EndorsementNo = record.p10,
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(Params);
                return Service.GetStatusHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFundHistory")]
        public HttpResponseMessage GetFundHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {                
                // The mapping matches GetStatusHistory; only the service method differs.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p12),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = record.p7,
                    Year = record.p8,
                    IssueCount = record.p9,
                    EndorsementNo = record.p10,
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(Params);
                return Service.GetFundHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFaceValueHistory")]
        public HttpResponseMessage GetFaceValueHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // RecordType, IssueCount and EndorsementNo are fixed to "O", "1" and "0" here, so
                // p7, p9 and p10 from the request are ignored. For example, a request with p9 =
                // "3" still queries issue count "1".
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p12),
                    InsuType = record.p4,
                    DocType = record.p5,
                    DocNo = record.p6,
                    RecordType = "O",
                    Year = record.p8,
                    IssueCount = "1",
                    EndorsementNo = "0",
                    ApplicationId = record.p11
                };
                Sanitizer.SanitizeObject(Params);
                return Service.GetFaceValueHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetGainLossHistory")]
        public HttpResponseMessage GetGainLossHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Gain/loss history is keyed only by the organisation and MasterRefNo from p1;
                // every other header field keeps its default.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(record.o),
                    MasterRefNo = record.p1
                };
                Sanitizer.SanitizeObject(Params);
                return Service.GetGainLossHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }
        

        [Authorize]
        [HttpPost]
        [Route("GetDocHistory")]
        public HttpResponseMessage GetDocHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // p1 is trimmed, so " R12 " becomes "R12" before the lookup. A null p1 throws
                // NullReferenceException inside the delegate.
                CommonParamsDataModel Params = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),                    
                    MasterRefNo = record.p1.Trim()
                };
                return Service.GetDocumentHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAssigneeInfoHistory")]
        public HttpResponseMessage GetAssigneeInfoHistory(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Assignee history puts p1 into DocNo, whereas GetDocHistory puts p1 into
                // MasterRefNo.
                CommonParamsDataModel Params = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(record.o),
                    DocNo = record.p1
                };
                return Service.GetAssigneeInfoHistory(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
