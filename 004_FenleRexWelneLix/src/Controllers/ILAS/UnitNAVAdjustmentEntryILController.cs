/*
 * Exposes an authorized, POST-only Web API for unit NAV adjustment entries. It reads lookup data,
 * document details, lock state and saved header and adjustment rows, and it can unlock, cancel,
 * clear or unpost an entry. Each action wraps its work in a RestApiHandler.ControllerLogic lambda
 * and returns RestApi.GetResponse of it as the HTTP reply. The read actions turn the loosely named
 * fields of a posted parameter object into a typed model. The four state-changing actions pass
 * their bound model straight to UnitNAVAdjustmentEntryILService and reply with a fixed message.
 */
namespace FenleRex.WelneLix.Controllers.ILAS {
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Web.Http;
    using FenleRex.DordaTia;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models;
    using FenleRex.WelneLix.Models.DTO;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services.ILAS;
    using FenleRex.WelneLix.Services.Reports;
    using System.Web;

    [RoutePrefix("api/UnitNAVAdjustmentEntryIL")]
    public class UnitNAVAdjustmentEntryILController : ApiController {
        /// <summary>
        /// Web API creates a controller per request by default, so these helpers are built anew for
        /// each call and carry no state between requests.
        /// </summary>
        UnitNAVAdjustmentEntryILService Service = new UnitNAVAdjustmentEntryILService();
        ReportZipService ReportService = new ReportZipService();
        RestApiHandler RestApi = new RestApiHandler();

        #region HTTPPost - with REST API

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel) {
            // The lambda is only defined here; RestApi.GetResponse receives it and turns its
            // return value into the HttpResponseMessage.
            RestApiHandler.ControllerLogic c = () => {
                // The values are decoded and written back onto PostModel before conversion, so the
                // Convert.ToInt32 calls below parse the decoded text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);

                CommonParamsDataModel params1 = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0, so a missing field becomes id 0
                // rather than an error.
                params1.OrgId = Convert.ToInt32(PostModel.o);
                params1.BranchId = Convert.ToInt32(PostModel.p1);
                params1.AppId = Convert.ToInt32(PostModel.p2);
                return Service.GetLookUp(params1);
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocSelectedInfo")]
        public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record) {
            RestApiHandler.ControllerLogic c = () => {
                // The positional fields map differently here than in GetLookUp: p2 is the branch,
                // and p12 holds DocNo even though p7 to p11 come before it.
                DocumentHeaderModelILAS docObj = new DocumentHeaderModelILAS {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p12,
                    RecordType = record.p7,
                    Year = record.p8,
                    IssueCount = record.p9,
                    EndorsementNo = record.p10,
                    ApplicationId = record.p11
                };
                // A fresh ProposalEntryService is created for this call, and its result object is
                // returned for RestApi to wrap.
                return new ProposalEntryService().GetDocSelectedInfo(docObj, null, null, false);
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckLockFlag")]
        public HttpResponseMessage CheckLockFlag(CommonParamsOrgDTO record) {
            RestApiHandler.ControllerLogic c = () => {
                UnitNAVAdjustmentEntryILModel model = new UnitNAVAdjustmentEntryILModel();
                // CheckLockFlag and GetHeaderSavedData use the same mapping: o is the org, p1 the
                // branch and p2 the process id.
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.PROCESS_ID = Convert.ToInt32(record.p2);
                return Service.CheckLockFlag(model);
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHeaderSavedData")]
        public HttpResponseMessage GetHeaderSavedData(CommonParamsOrgDTO record) {
            RestApiHandler.ControllerLogic c = () => {
                UnitNAVAdjustmentEntryILModel model = new UnitNAVAdjustmentEntryILModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.PROCESS_ID = Convert.ToInt32(record.p2);
                return Service.GetHeaderSavedData(model);
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedUnitNAVAdjustments")]
        public HttpResponseMessage GetSavedUnitNAVAdjustments(CommonParamsOrgDTO record) {
            RestApiHandler.ControllerLogic c = () => {
                // The document header is rebuilt from the single reference key in p1, rather than
                // from separate fields as in GetDocSelectedInfo.
                DocumentHeaderModelILAS docHeaderObject = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.p1);
                // The process id is set before SanitizeObject runs, so the sanitizing pass covers
                // it along with the fields parsed from the key.
                docHeaderObject.ReferenceProcessId = Convert.ToInt32(record.p2);
                Sanitizer.SanitizeObject(docHeaderObject);
                return Service.GetSavedUnitNAVAdjustments(docHeaderObject);
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("UnLockUnitNAVAdjustment")]
        public HttpResponseMessage UnLockUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel model) {
            RestApiHandler.ControllerLogic c = () => {
                // The model arrives already bound from the request body. The confirmation text is
                // returned only after the service call completes without throwing.
                Service.UnLockUnitNAVAdjustment(model);
                return "Unit NIV Adjustment UnLocked Successfully ";
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("CancelUnitNAVAdjustment")]
        public HttpResponseMessage CancelUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel model) {
            RestApiHandler.ControllerLogic c = () => {
                // The service receives the model unchanged; this action adds no id conversion or
                // sanitizing of its own.
                Service.CancelUnitNAVAdjustment(model);
                return "Unit NIV Adjustment Cancelled Successfully ";
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("ClearUnitNAVAdjustment")]
        public HttpResponseMessage ClearUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel model) {
            RestApiHandler.ControllerLogic c = () => {
                Service.ClearUnitNAVAdjustment(model);
                return "Unit NIV Adjustment Cleared Successfully ";
            };
            return RestApi.GetResponse(c);
        }

        [Authorize]
        [HttpPost]
        [Route("UnPostUnitNAVAdjustment")]
        public HttpResponseMessage UnPostUnitNAVAdjustment(UnitNAVAdjustmentEntryILModel model) {
            RestApiHandler.ControllerLogic c = () => {
                // Like the other state-changing actions, this one gives the caller only a fixed
                // string, not data from the service.
                Service.UnPostUnitNAVAdjustment(model);
                return "Unit NIV Adjustment Un Posted Successfully ";
            };
            return RestApi.GetResponse(c);
        }


        #endregion
    }
}
