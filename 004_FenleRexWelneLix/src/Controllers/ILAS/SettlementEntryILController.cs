/*
 * Exposes the settlement entry HTTP endpoints under api/SettlementEntryIL; each one requires an
 * authorized caller and accepts POST or GET. Every action wraps its work in a delegate and hands
 * it to the shared RestApiHandler, which produces the HttpResponseMessage. Query actions copy the
 * loosely named o and p1..pN posted values into a data model and return the service result.
 * Command actions pass the posted model to SettlementEntryILService and return a fixed
 * confirmation text. Attachment uploads read form fields and files from the current HttpContext,
 * build a storage path from the settlement's document and number, write the file there and then
 * record it; the matching downloads rebuild the same path from query values, so each pair must
 * stay in step.
 */
#region Directives

using System.Web.Http;
using System.Net.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Web;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services;

#endregion

namespace FenleRex.WelneLix.Controllers.ILAS
{
    /// <summary>
    /// Each action's full path is this prefix plus its own Route attribute, e.g.
    /// api/SettlementEntryIL/LockSettlement.
    /// </summary>
    [RoutePrefix("api/SettlementEntryIL")]
    public class SettlementEntryILController : ApiController
    {
        #region Instance

        /// <summary>
        /// Field initializers run once per controller instance, and Web API creates a controller
        /// per request by default, so no state carries between requests through this field.
        /// </summary>
        private SettlementEntryILService Service = new SettlementEntryILService();
        /// <summary>
        /// Builds every response of this controller: GetResponse for delegates that return data or
        /// messages, GetFile for delegates that return a file path.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        #endregion

        #region Actions Methods
        /// <summary>
        /// The posted model is bound from the request body and handed unchanged to the service; the
        /// confirmation text is reached only after UnLockSettlement returns, so a thrown exception
        /// never produces it.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnLockSettlement")]
        public HttpResponseMessage UnLock(SettlementEntryILDataModel model)
        {
            // Creating the delegate does not run its body; the service call happens only when
            // RestApi.GetResponse invokes it.
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.UnLockSettlement(model);
                return "Settlement UnLocked Successfully ";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Same shape as UnLock, applied to the zakat refund lock of the posted settlement.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnLockZakatRefund")]
        public HttpResponseMessage UnLockZakatRefund(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.UnLockZakatRefund(model);
                return "Zakat Refund UnLocked Successfully ";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Lock counterpart of UnLock; both take the full settlement model from the body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("LockSettlement")]
        public HttpResponseMessage Lock(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.LockSettlement(model);
                return "Settlement Locked Successfully ";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Posted parameters map as o to organisation, p1 to branch and p2 to settlement number,
        /// and are used as received, without the GetDecodedValue step that GetLookUp applies.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetHeaderSavedData")]
        public HttpResponseMessage GetHeaderSavedData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new SettlementEntryILDataModel();
                // Convert.ToInt32 turns a null value into 0 but throws FormatException on an empty
                // or non-numeric string, and OverflowException for values outside the Int32 range
                // such as "2147483648".
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.SETT_NO = Convert.ToInt32(record.p2);
                return Service.GetHeaderSavedData(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the same o/p1/p2 mapping as GetHeaderSavedData and returns whatever CheckLockFlag
        /// reports for that settlement.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CheckLockFlag")]
        public HttpResponseMessage CheckLockFlag(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new SettlementEntryILDataModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.SETT_NO = Convert.ToInt32(record.p2);
                return Service.CheckLockFlag(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Extends the o/p1/p2 mapping with p3 as the advice key, which is copied as received
        /// without conversion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPaymentInfo")]
        public HttpResponseMessage GetPaymentInfo(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new SettlementEntryILDataModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.SETT_NO = Convert.ToInt32(record.p2);
                model.ADVICE_KEY = record.p3;
                return Service.GetPaymentInfo(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Organisation, branch and document number come from o, p1 and p2 and reach the service as
        /// three separate integers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSurrenderProcessingFeeData")]
        public HttpResponseMessage GetSurrenderProcessingFeeData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new SettlementEntryILDataModel();
                int orgId = Convert.ToInt32(record.o);
                int branchid = Convert.ToInt32(record.p1);
                int docno = Convert.ToInt32(record.p2);

                return Service.GetSurrenderProcessingFeeData(orgId, branchid, docno);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Header mapping: o is the organisation and p2 the branch (p1 is not read); p3 and p4 are
        /// the main and sub product codes as integers; p5 to p12 are copied without conversion,
        /// with p12 carrying the document number.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocClientAndPayer")]
        public HttpResponseMessage GetDocClientAndPayer(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModelILAS model = new DocumentHeaderModelILAS()
                {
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
                return Service.GetDocClientAndPayer(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Calls ValidateSettlement with null as its second argument and discards anything it
        /// returns, so the caller learns of a failed validation only through an exception.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ValidateSettlement")]
        public HttpResponseMessage Validate(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.ValidateSettlement(model, null);
                return "Settlement Validated Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Builds the header from the same parameter positions as GetDocClientAndPayer, but asks
        /// ProposalEntryService, passing two nulls, p14 and three true flags.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocSelectedInfo")]
        public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModelILAS model = new DocumentHeaderModelILAS()
                {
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
                // A new ProposalEntryService is created for each call; it is separate from the
                // controller's Service field.
                var proposalService = new ProposalEntryService();
                return proposalService.GetDocSelectedInfo(model, null, null, record.p14, true, true, true);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Clear, Cancel and UnPost below each take the posted settlement model and return a fixed
        /// text after the service call completes.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ClearSettlement")]
        public HttpResponseMessage ClearSettlement(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.ClearSettlement(model);
                return "Settlement Cleared Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Here p2 is read as the application id, not as the settlement number as in
        /// GetHeaderSavedData, and the values travel in a CommonParamsDataModel.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSettlement")]
        public HttpResponseMessage GetSettlement(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.AppId = Convert.ToInt32(record.p2);
                return Service.GetSettlement(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CancelSettlement")]
        public HttpResponseMessage CancelSettlement(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.CancelSettlement(model);
                return "Settlement Cancelled Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UnPostSettlement")]
        public HttpResponseMessage UnPostSettlement(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.UnPostSettlement(model);
                return "Settlement Un-Posted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Lookup search maps o to organisation, p1 to branch, p2 to application, p3 and p4 to the
        /// from and to dates, p5 to document number, p6 to settlement number and p7 to the
        /// voucher-date flag.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Each incoming value is replaced in place on the posted object before any
                // conversion, so the conversions below see decoded text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                // Both null and empty p6 become "0", because Convert.ToInt32 throws on ""; a
                // lookup without a settlement number therefore searches with 0.
                if (string.IsNullOrEmpty(PostModel.p6))
                    PostModel.p6 = "0";
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.FromDate = PostModel.p3;
                model.ToDate = PostModel.p4;
                model.DocNo = PostModel.p5;
                model.SETT_NO = Convert.ToInt32(PostModel.p6);
                // Only the exact text "Y" sets the flag; "y", "N", null or any other value leave
                // it false.
                model.IsVoucherDateSelected = PostModel.p7 == "Y";
                return Service.GetLookUp(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Only o is converted to an integer; p1 is decoded and used as the logged user id text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSettlementType")]
        public HttpResponseMessage GetSettlementType(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.LoggedUserId = RestApiHandler.GetDecodedValue(record.p1);
                return Service.GetSettlementType(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// GetZakatRefund is called for its effect and any result is dropped; the response is
        /// always the fixed refund message.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetZakatRefund")]
        public HttpResponseMessage GetZakatRefund(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
               Service.GetZakatRefund(model);
                return "Zakat Refunded Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Zakat refund lock, save and post follow one pattern: posted model in, service call,
        /// fixed confirmation out.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("LockZakatRefund")]
        public HttpResponseMessage LockZakatRefund(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.LockZakatRefund(model);
                return "Zakat Refund Locked Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveZakatRefund")]
        public HttpResponseMessage SaveZakatRefund(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SaveZakatRefund(model);
                return "Zakat Refund Saved Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostZakatRefund")]
        public HttpResponseMessage PostZakatRefund(SettlementEntryILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.PostZakatRefund(model);
                return "Zakat Refund Posted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Attachment lookup maps o, p1, p2 and p3 to organisation, branch, application id and
        /// settlement number, all converted to integers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(record.o),
                    BRANCH_ID = Convert.ToInt32(record.p1),
                    APPLICATION_ID = Convert.ToInt32(record.p2),
                    SETT_NO = Convert.ToInt32(record.p3)
                };
                return Service.GetSavedAttachments(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// DocHeaderUtilityILAS rebuilds the document header from the single reference key in o
        /// instead of from separate parameters.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetZakatRefundDays")]
        public HttpResponseMessage GetZakatRefundDays(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.o);
                return Service.GetZakatRefundDays(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the same reference-key header as GetZakatRefundDays and passes p1 on to the rate
        /// lookup as received.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSurrenderChargesRate")]
        public HttpResponseMessage GetSurrenderChargesRate(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.o);
                return Service.GetSurrenderChargesRate(model, record.p1);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Needs only the reference-key header from o; no other posted value is read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLapseChargesRate")]
        public HttpResponseMessage GetLapseChargesRate(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                DocumentHeaderModelILAS model = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(record.o);
                return Service.GetLapseChargesRate(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Unlike the other actions, p2 is optional here, and a missing settlement number is sent
        /// to the service as 0.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetPostedPolicies")]
        public HttpResponseMessage GetPostedPolicies(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
               
                // The explicit empty check keeps "" away from Convert.ToInt32, which would throw;
                // e.g. p2 = "" gives SETT_NO 0, while p2 = "15" gives 15.
                if (!string.IsNullOrEmpty(record.p2))
                    model.SETT_NO = Convert.ToInt32(record.p2);
                else
                    model.SETT_NO = 0;
                // Runs after the model is filled and before the service reads it, so the service
                // sees whatever values the sanitizer leaves.
                Sanitizer.SanitizeObject(model);
                return Service.GetPostedPolicies(model);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Multipart upload of zakat exemption files for a refund; with no bound parameter, form
        /// fields and files are read from HttpContext.Current.Request.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ZakatRefund/ZakatExcemptionAttachment/Save")]
        public HttpResponseMessage SaveZakatExcemptionAttachmentForRefund()
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var request = HttpContext.Current.Request;
                var re = request.Form;
                String serverPath = "";
                // Form fields org_id, BRANCH_ID and SETT_NO identify the settlement; a missing
                // field arrives as null and converts to 0.
                SettlementEntryILDataModel record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(re["org_id"]),
                    BRANCH_ID = Convert.ToInt32(re["BRANCH_ID"]),
                    SETT_NO = Convert.ToInt32(re["SETT_NO"])

                };

                // A request with no files fails before anything is written to disk, with a
                // CustomException carrying this message.
                if ((request.Files.Count < 1))
                {
                    throw new CustomException("No file selected.");
                }
                // Enumerating Request.Files yields the form keys, so each posted file is handled
                // in turn; the returned path belongs to the last file processed.
                foreach (string key in request.Files)
                {
                    HttpPostedFile file = request.Files[key];

                    // Path.GetFileName keeps only the part after the last directory separator,
                    // e.g. "C:\docs\a.pdf" becomes "a.pdf", so client folder names do not reach
                    // the storage path.
                    String filename = Path.GetFileName(file.FileName);
                    
                    // The document returned by GetDocObj (called with a null second argument) and
                    // the settlement number together choose the storage folder.
                    var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                    serverPath = UploadService.GetSettlementsZakatRefundUploadPath(doc, record.SETT_NO.ToString() ?? "", filename);

                    // Validation runs before the delete, so a file that ValidateFile rejects by
                    // throwing leaves any stored copy in place.
                    ProjectGlobalValues.ValidateFile(file);
                    // A stored file with the same name is deleted and replaced, so uploading one
                    // name twice keeps only the newest content.
                    bool exists = File.Exists(serverPath);
                    if (exists)
                    {
                        File.Delete(serverPath);
                    }
                    file.SaveAs(serverPath);
                    // The service records the attachment only after the file is on disk, and
                    // receives the full server path.
                    SettlementEntryILService.SaveZakatExcemptionAttachment_Zakat(record, serverPath);
                }

                return serverPath;
            });

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// GET download where p1, p2 and p3 are organisation, branch and settlement number and p4
        /// is the file name; it rebuilds the path with the same GetSettlementsZakatRefundUploadPath
        /// call the upload used.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("ZakatRefund/ZakatExcemptionAttachment/Download")]
        public HttpResponseMessage DownloadSettlementILZakatExcemptionForRefund(string p1, string p2, string p3, string p4)
        {
            RestApiHandler.FileDownload fileDownload = new RestApiHandler.FileDownload(() =>
            {
                var record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(p1),
                    BRANCH_ID = Convert.ToInt32(p2),
                    SETT_NO = Convert.ToInt32(p3)
                };
                var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                // A null p4 becomes "", and Path.GetFileName drops any directory part of the
                // requested name before it joins the path.
                return UploadService.GetSettlementsZakatRefundUploadPath(doc, record.SETT_NO.ToString() ?? "", Path.GetFileName(p4 ?? ""));
            });
            // The delegate only yields a path; GetFile turns that path into the response.
            return RestApi.GetFile(fileDownload);
        }

        /// <summary>
        /// Same upload steps as the zakat refund upload, but files go to the general settlement
        /// folder from GetSettlementsUploadPath and are recorded with SaveSettlementAttachment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveAttachment")]
        public HttpResponseMessage SaveAttachment()
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var request = HttpContext.Current.Request;
                var re = request.Form;
                String serverPath = "";
                SettlementEntryILDataModel record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(re["org_id"]),
                    BRANCH_ID = Convert.ToInt32(re["BRANCH_ID"]),
                    SETT_NO = Convert.ToInt32(re["SETT_NO"])

                };
                
                if ((request.Files.Count < 1))
                {
                    throw new CustomException("No file selected for Upload.");
                }
                foreach (string key in request.Files)
                {
                    HttpPostedFile file = request.Files[key];
                    
                    String filename = Path.GetFileName(file.FileName);
                    
                    var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                    serverPath = UploadService.GetSettlementsUploadPath(doc, record.SETT_NO.ToString() ?? "", filename);

                    ProjectGlobalValues.ValidateFile(file);
                    bool exists = File.Exists(serverPath);
                    if (exists)
                    {
                        File.Delete(serverPath);
                    }
                    file.SaveAs(serverPath);
                    // The record call uses the path just written, so the saved reference always
                    // matches the file on disk for this name.
                    SettlementEntryILService.SaveSettlementAttachment(record, serverPath);
                }

                return serverPath;
            });

            return RestApi.GetResponse(controllerLogic);
        }


        /// <summary>
        /// Download counterpart of SaveAttachment; it must build the path with
        /// GetSettlementsUploadPath, as the upload does.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string p1, string p2, string p3, string p4)
        {
            RestApiHandler.FileDownload fileDownload = new RestApiHandler.FileDownload(() =>
            {
                var record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(p1),
                    BRANCH_ID = Convert.ToInt32(p2),
                    SETT_NO = Convert.ToInt32(p3)
                };
                var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                return UploadService.GetSettlementsUploadPath(doc, record.SETT_NO.ToString() ?? "", Path.GetFileName(p4 ?? ""));
            });
            return RestApi.GetFile(fileDownload);
        }

        /// <summary>
        /// Zakat exemption upload for the settlement itself, storing through
        /// GetSettlementsZakatExemptUploadPath and recording with SaveZakatExcemptionAttachment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ZakatExcemptionAttachment/Save")]
        public HttpResponseMessage SaveZakatExcemptionAttachment()
        {
            // Declared outside the delegate and captured by it; the delegate sets it for each file
            // and returns its final value.
            string filePath = "";
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var request = HttpContext.Current.Request;
                var re = request.Form;

                SettlementEntryILDataModel record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(re["org_id"]),
                    BRANCH_ID = Convert.ToInt32(re["BRANCH_ID"]),
                    SETT_NO = Convert.ToInt32(re["SETT_NO"])

                };

                if ((request.Files.Count < 1))
                {
                    throw new CustomException("No file selected.");
                }
                foreach (string key in request.Files)
                {
                    HttpPostedFile file = request.Files[key];

                    String filename = Path.GetFileName(file.FileName);

                    var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                    filePath = UploadService.GetSettlementsZakatExemptUploadPath(doc, record.SETT_NO.ToString() ?? "", filename);

                    ProjectGlobalValues.ValidateFile(file);
                    bool exists = File.Exists(filePath);
                    if (exists)
                    {
                        File.Delete(filePath);
                    }
                    file.SaveAs(filePath);
                    SettlementEntryILService.SaveZakatExcemptionAttachment(record, filePath);
                }

                return filePath;
            });

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Download counterpart of SaveZakatExcemptionAttachment, rebuilding the path with
        /// GetSettlementsZakatExemptUploadPath.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("ZakatExcemptionAttachment/Download")]
        public HttpResponseMessage DownloadSettlementEntryILZakatExcemptionAttachment(string p1, string p2, string p3, string p4)
        {
            RestApiHandler.FileDownload fileDownload = new RestApiHandler.FileDownload(() =>
            {
                var record = new SettlementEntryILDataModel()
                {
                    ORG_ID = Convert.ToInt32(p1),
                    BRANCH_ID = Convert.ToInt32(p2),
                    SETT_NO = Convert.ToInt32(p3)
                };
                var doc = SettlementEntryILService.GetDocObj(record, null).doc;
                // Handles a null p4 and any directory part in the name the same way as the other
                // downloads.
                return UploadService.GetSettlementsZakatExemptUploadPath(doc, record.SETT_NO.ToString() ?? "", Path.GetFileName(p4 ?? ""));
            });
            return RestApi.GetFile(fileDownload);
        }
        #endregion
    }

}
