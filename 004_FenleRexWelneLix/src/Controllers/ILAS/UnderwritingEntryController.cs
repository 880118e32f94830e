/*
 * Serves the underwriting stage of a proposal over authenticated HTTP endpoints: medical
 * requirements and their statuses and attachments, loadings, riders, decisions, approval and
 * several lookups. Each action rebuilds a document header for the proposal, either from multipart
 * form fields or from the positional o/p1…p14 properties of a posted parameter object. It then
 * wraps the work in a delegate and hands that delegate to RestApiHandler, which builds the HTTP
 * response. Almost all work goes to one UnderwritingEntryService held by the controller. File
 * actions instead get disk paths from UploadService, after checking that each caller-supplied name
 * part is a bare file name. The upload and the download routes share GetUnderwritingFilePath, so a
 * file saved under an item number and name can be fetched with the same pair plus the document's
 * reference key.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    /// <summary>
    /// Every route below resolves under api/UnderwritingEntry/, for example
    /// api/UnderwritingEntry/SaveLoadings. Every action also carries [Authorize], so only
    /// authenticated callers reach the action code.
    /// </summary>
    [RoutePrefix("api/UnderwritingEntry")]
    public class UnderwritingEntryController : ApiController
    {
        /// <summary>
        /// Created with the controller instance and used by nearly every action. The few actions
        /// that call other services, such as ProposalEntryService or DBService, create those
        /// locally inside their delegate.
        /// </summary>
        UnderwritingEntryService Service = new UnderwritingEntryService();
        /// <summary>
        /// Every action returns through this handler. Data actions pass a ControllerLogic delegate
        /// to GetResponse, and download actions pass a FileDownload delegate that yields a full
        /// path to GetFile.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Accepts a value only when it is a single path segment. Path.GetFileName returns the text
        /// after the last separator, so "scan.pdf" passes, while "x/scan.pdf" or "..\scan.pdf"
        /// yields "scan.pdf", fails the equality and is rejected.
        /// </summary>
        private static bool IsPlainName(string value)
        {
            // Null or empty counts as plain, so an absent item number or file name passes this
            // check and reaches UploadService as it is. A route that needs a non-empty name must
            // check for that itself.
            if (string.IsNullOrEmpty(value))
                return true;
            // "." and ".." contain no separator, so GetFileName returns them unchanged; they need
            // these explicit comparisons to be rejected.
            return value == Path.GetFileName(value) && value != "." && value != "..";
        }

        /// <summary>
        /// Single gate used by the upload in UpdateUWStatus and by DownloadAttachment and
        /// DownloadDocCBCAttachment. If either the item number or the file name contains a
        /// separator or is a dot segment, this throws ArgumentException before UploadService
        /// combines anything into a path.
        /// </summary>
        private static string GetUnderwritingFilePath(DocumentHeaderModelILAS header, string itemNo, string fileName)
        {
            if (!IsPlainName(itemNo) || !IsPlainName(fileName))
                throw new ArgumentException("Invalid file reference.");
            return UploadService.GetUnderwritingUploadPath(header, itemNo, fileName);
        }

        [Authorize]
        [HttpPost]
        [Route("InsertChildRecords")]
        public HttpResponseMessage InsertChildRecords()
        {
            // The form is read directly from HttpContext rather than bound by Web API, because the
            // request is multipart. httpRequest.Form and formDataCollection are the same
            // collection.
            var httpRequest = HttpContext.Current.Request;
            var formDataCollection = HttpContext.Current.Request.Form;

            // Every header key must be present. A missing key makes the indexer return null, and
            // .ToString() then throws. The four numeric fields throw FormatException on
            // non-numeric text. Because this runs before GetResponse, such failures escape the
            // action itself instead of going through the handler.
            var HeaderDataObj = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(formDataCollection["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(formDataCollection["BRANCH_ID"].ToString()),
                MainProductCode = Convert.ToInt32(formDataCollection["MAIN_PRODUCT_CODE"].ToString()),
                SubProductCode = Convert.ToInt32(formDataCollection["SUB_PRODUCT_CODE"].ToString()),
                InsuType = formDataCollection["TAKAFUL_TYPE"].ToString(),
                DocType = formDataCollection["DOCUMENT_TYPE"].ToString(),
                DocNo = formDataCollection["DOCUMENT_NO"].ToString(),
                RecordType = formDataCollection["RECORD_TYPE"].ToString(),
                Year = formDataCollection["DOCUMENT_YEAR"].ToString(),
                IssueCount = formDataCollection["ISSUE_COUNT"].ToString(),
                ApplicationId = formDataCollection["APPLICATION_ID"].ToString(),
                EndorsementNo = formDataCollection["ENDORSEMENT_NO"].ToString(),
            };

            // The client's field names differ from the model's: uw_status, uw_remarks, uw_code,
            // item_no, and uw_serial_no, which lands in REQUIREMENT_NUMBER. Unlike the header
            // keys, a missing one simply leaves its property null.
            var model = new UnderwritingMedicalRequirementsDataModel();
            model.HeaderILAS = HeaderDataObj;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            model.REQUIREMENT_NUMBER = httpRequest.Form["uw_serial_no"];

            // Runs after every field is set and before the delegate is built, so the service call
            // sees the model as left by the sanitizer.
            Sanitizer.SanitizeObject(model);
            // The service call sits inside the delegate handed to GetResponse, and the fixed
            // message is what the delegate returns when the call completes.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.InsertChildRecords(model);
                return "Medical Requirement Status Updated  Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateParentStatus")]
        public HttpResponseMessage UpdateParentStatus()
        {
            var httpRequest = HttpContext.Current.Request;
            var formDataCollection = HttpContext.Current.Request.Form;

            // Built from the same form keys as InsertChildRecords, with the same behaviour on
            // missing or non-numeric header values.
            var HeaderDataObj = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(formDataCollection["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(formDataCollection["BRANCH_ID"].ToString()),
                MainProductCode = Convert.ToInt32(formDataCollection["MAIN_PRODUCT_CODE"].ToString()),
                SubProductCode = Convert.ToInt32(formDataCollection["SUB_PRODUCT_CODE"].ToString()),
                InsuType = formDataCollection["TAKAFUL_TYPE"].ToString(),
                DocType = formDataCollection["DOCUMENT_TYPE"].ToString(),
                DocNo = formDataCollection["DOCUMENT_NO"].ToString(),
                RecordType = formDataCollection["RECORD_TYPE"].ToString(),
                Year = formDataCollection["DOCUMENT_YEAR"].ToString(),
                IssueCount = formDataCollection["ISSUE_COUNT"].ToString(),
                ApplicationId = formDataCollection["APPLICATION_ID"].ToString(),
                EndorsementNo= formDataCollection["ENDORSEMENT_NO"].ToString()
            };

            var model = new UnderwritingMedicalRequirementsDataModel();
            model.HeaderILAS = HeaderDataObj;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            model.REQUIREMENT_NUMBER = httpRequest.Form["uw_serial_no"];

            // Same model shape as InsertChildRecords but sent to UpdateParentStatus. The success
            // text is identical, so a client cannot tell the two routes apart by their message.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.UpdateParentStatus(model);
                return "Medical Requirement Status Updated  Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("AddUWRequirement")]
        public HttpResponseMessage AddUWRequirement()
        {
            var httpRequest = HttpContext.Current.Request;
            var formDataCollection = HttpContext.Current.Request.Form;

            // Same header keys and failure behaviour as the status actions above. The
            // requirement-specific fields follow below.
            var HeaderDataObj = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(formDataCollection["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(formDataCollection["BRANCH_ID"].ToString()),
                MainProductCode = Convert.ToInt32(formDataCollection["MAIN_PRODUCT_CODE"].ToString()),
                SubProductCode = Convert.ToInt32(formDataCollection["SUB_PRODUCT_CODE"].ToString()),
                InsuType = formDataCollection["TAKAFUL_TYPE"].ToString(),
                DocType = formDataCollection["DOCUMENT_TYPE"].ToString(),
                DocNo = formDataCollection["DOCUMENT_NO"].ToString(),
                RecordType = formDataCollection["RECORD_TYPE"].ToString(),
                Year = formDataCollection["DOCUMENT_YEAR"].ToString(),
                IssueCount = formDataCollection["ISSUE_COUNT"].ToString(),
                ApplicationId = formDataCollection["APPLICATION_ID"].ToString(),
                EndorsementNo = formDataCollection["ENDORSEMENT_NO"].ToString()
            };

            var model = new UnderwritingMedicalRequirementsDataModel();
            model.HeaderILAS = HeaderDataObj;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            // service_provider is converted only when it holds text other than the literal "null".
            // For example, "12" becomes 12, while empty, missing or "null" leave ServiceProvider
            // unset. Any other non-numeric text, such as "abc", still throws FormatException.
            if(!string.IsNullOrEmpty(httpRequest.Form["service_provider"]) && httpRequest.Form["service_provider"].ToString() != "null")
            model.ServiceProvider = Convert.ToInt32(httpRequest.Form["service_provider"]);
            // Requirement type, notes and serial are taken as the raw form text; a missing key
            // leaves each one null.
            model.RequirementType = httpRequest.Form["req_type_code"];
            model.RequirementNotes = httpRequest.Form["req_notes"];
            // Here the serial comes from serial_no, whereas the status actions read uw_serial_no.
            model.SERIAL_NO = httpRequest.Form["serial_no"];
            // Convert.ToBoolean turns a missing value into false and accepts "true" or "false" in
            // any case. Anything else, such as "1" or "yes", throws FormatException before the
            // delegate is built.
            model.is_update = Convert.ToBoolean(httpRequest.Form["is_update"]);
            


            // The same service call is made whether is_update is true or false; the flag only
            // travels on the model.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.InsertUWRequirment(model);
                return "Medical Requirement Status Added Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostUWRequirement")]
        public HttpResponseMessage PostUWRequirement(PostingDataModel row)
        {

            // Unlike the form-based actions, this one receives a body-bound PostingDataModel. The
            // model is sanitized at entry, before the delegate exists.
            Sanitizer.SanitizeObject(row);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.PostUWRequirment(row);
                return "Medical Requirement Posted Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteUWRequirement")]
        public HttpResponseMessage DeleteUWRequirement()
        {
            // Reads the same header keys as the other form actions. A missing key or non-numeric
            // number throws here, before any delete is attempted.
            var httpRequest = HttpContext.Current.Request;
            var formDataCollection = HttpContext.Current.Request.Form;

            var HeaderDataObj = new DocumentHeaderModelILAS()
            {
                OrgId = Convert.ToInt32(formDataCollection["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(formDataCollection["BRANCH_ID"].ToString()),
                MainProductCode = Convert.ToInt32(formDataCollection["MAIN_PRODUCT_CODE"].ToString()),
                SubProductCode = Convert.ToInt32(formDataCollection["SUB_PRODUCT_CODE"].ToString()),
                InsuType = formDataCollection["TAKAFUL_TYPE"].ToString(),
                DocType = formDataCollection["DOCUMENT_TYPE"].ToString(),
                DocNo = formDataCollection["DOCUMENT_NO"].ToString(),
                RecordType = formDataCollection["RECORD_TYPE"].ToString(),
                Year = formDataCollection["DOCUMENT_YEAR"].ToString(),
                IssueCount = formDataCollection["ISSUE_COUNT"].ToString(),
                ApplicationId = formDataCollection["APPLICATION_ID"].ToString(),
                EndorsementNo = formDataCollection["ENDORSEMENT_NO"].ToString()
            };

            var model = new UnderwritingMedicalRequirementsDataModel();
            model.HeaderILAS = HeaderDataObj;
            // Besides the header, only serial_no is read, so no status, code or item number
            // reaches the delete. A missing key leaves SERIAL_NO null rather than throwing.
            model.SERIAL_NO = httpRequest.Form["serial_no"];


            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.DeleteUWRequirment(model);
                return "Medical Requirement Deleted Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateUWStatus")]
        public HttpResponseMessage UpdateUWStatus()
        {
            // Unlike the other form actions, header parsing and the file save happen inside the
            // delegate. A missing field, a bad number or a failing file check therefore surfaces
            // through GetResponse, like a service failure.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                var httpRequest = HttpContext.Current.Request;
                // Stays empty when no file is attached; in that case model.FilePath is never
                // assigned.
                string fileName = "";
                var formDataCollection = HttpContext.Current.Request.Form;
                // Same header keys as the other form actions; a missing one throws inside the
                // delegate.
                var HeaderDataObj = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(formDataCollection["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(formDataCollection["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(formDataCollection["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(formDataCollection["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = formDataCollection["TAKAFUL_TYPE"].ToString(),
                    DocType = formDataCollection["DOCUMENT_TYPE"].ToString(),
                    DocNo = formDataCollection["DOCUMENT_NO"].ToString(),
                    RecordType = formDataCollection["RECORD_TYPE"].ToString(),
                    Year = formDataCollection["DOCUMENT_YEAR"].ToString(),
                    IssueCount = formDataCollection["ISSUE_COUNT"].ToString(),
                    ApplicationId = formDataCollection["APPLICATION_ID"].ToString(),
                    EndorsementNo = formDataCollection["ENDORSEMENT_NO"].ToString()
                };

                var model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = HeaderDataObj;
                model.Status = httpRequest.Form["uw_status"];
                model.Remarks = httpRequest.Form["uw_remarks"];
                model.Code = httpRequest.Form["uw_code"];
                // Beyond the fields shared with InsertChildRecords, this reads a detail code, the
                // raw text of three dates (uw_testdate, uw_recieveddate, uw_completedate), the
                // requirement number and an agent flag.
                model.DetailCode = httpRequest.Form["uw_dtl_code"];
                model.ItemNo = httpRequest.Form["item_no"];
                model.TEST_DATE= httpRequest.Form["uw_testdate"];
                model.RECIEVED_DATE= httpRequest.Form["uw_recieveddate"];
                model.COMPLETE_DATE= httpRequest.Form["uw_completedate"];
                // Here uw_serial_no fills SERIAL_NO and the requirement number comes from req_no.
                // InsertChildRecords instead puts uw_serial_no into REQUIREMENT_NUMBER.
                model.SERIAL_NO= httpRequest.Form["uw_serial_no"];
                model.REQUIREMENT_NUMBER = httpRequest.Form["req_no"];
                // The form key contains hyphens and must be sent exactly as last-updated-by-agent;
                // any other spelling leaves the property null.
                model.IS_LAST_UPDATE_BY_AGENT = httpRequest.Form["last-updated-by-agent"];

                // Only the first uploaded file is handled; further files in the same request are
                // never read.
                if (httpRequest.Files.Count > 0)
                {
                    // GetFileName strips any client-side folder from the upload name. For example,
                    // "C:\scans\xray.pdf" becomes "xray.pdf" on a Windows server, so only the bare
                    // name reaches the path builder.
                    fileName = Path.GetFileName(httpRequest.Files[0].FileName);
                    // The path is built, and item_no and the name are checked, before the file
                    // itself is validated. A bad item number therefore throws here, and nothing is
                    // written.
                    string path = GetUnderwritingFilePath(model.HeaderILAS, model.ItemNo, fileName);
                    var file = httpRequest.Files[0];
                    // If ValidateFile throws, neither SaveAs nor the status update below is
                    // reached.
                    ProjectGlobalValues.ValidateFile(file);
                    // The file is written before the service runs, so if the service call then
                    // fails, the saved file stays on disk.
                    file.SaveAs(path);
                    // Only the bare name is stored. The full path is rebuilt later from the
                    // header, the item number and this name, which is exactly what
                    // DownloadAttachment does.
                    model.FilePath = fileName;
                }

                // Runs with or without an attachment. Without one, FilePath keeps whatever value
                // the new model started with.
                Service.UpdateUnerWritingStatus(model);
                return "Medical Requirement Status Updated Successfully";

            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCustomerProfile")]
        public HttpResponseMessage GetCustomerProfile(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // This is the standard positional layout used by most actions taking
                // CommonParamsDataModelForPost. o goes to OrgId, and p2 to p10 fill branch through
                // issue count in order. p11 goes to EndorsementNo and p12 to ApplicationId; p1 is
                // not read.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),

                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                // The header is sanitized after it is built, so the numeric fields were converted
                // from the raw record values before sanitizing.
                Sanitizer.SanitizeObject(documentHeaderModel);
                return Service.GetCustomerProfiles(documentHeaderModel);

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedMedicalRequirementsDetail")]
        public HttpResponseMessage GetSavedMedicalRequirementsDetail(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Here the whole record is sanitized before any field is read, whereas the
                // header-building actions sanitize the header they built.
                Sanitizer.SanitizeObject(record);
                // This route has its own positional layout: p1 org, p2 branch, p3 application id
                // and p4 item number; o is not read.
                string itemNo = record.p4;
                int orgId = record.p1.ToInt32();
                int branchId = record.p2.ToInt32();
                int applicationId = record.p3.ToInt32();

                return Service.GetSavedMedicalRequirementsDetail(itemNo, orgId, branchId, applicationId);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedMedicalRequirementsHeader")]
        public HttpResponseMessage GetSavedMedicalRequirementsHeader(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Sanitizer.SanitizeObject(record);
                // This route's layout is p1 type, p2 application id and p3 item number, with no
                // org or branch.
                string itemNo = record.p3;
                int applicationId = record.p2.ToInt32();
                string type = record.p1;
                return Service.GetSavedMedicalRequirementsHeader(itemNo, applicationId, type);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveLoadings")]
        public HttpResponseMessage SaveLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The standard layout plus p13 as BenefitCode, p14 as PaymentMode, and the
                // record's Loadings and Riders collections.
                var documentHeaderObj = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12,
                    BenefitCode = Convert.ToInt32(record.p13),
                    Loadings = record.Loadings.ToList(),
                    Riders = record.Riders.ToList(),
                    PaymentMode = record.p14
                };
                // While the header above was built, ToList turned Loadings and Riders into new
                // lists. ToList throws ArgumentNullException when either is null, so the client
                // must send both, even as empty arrays.
                Service.SaveLoadings(documentHeaderObj);
                return "Loading Saved Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("ReverseCalculateContribution")]
        public HttpResponseMessage ReverseCalculateContribution(PostingDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Recalculation runs first, then the decision is updated from the same model. If
                // the first call throws, the decision is not touched. UpdateDecision's return
                // value is discarded; the caller only gets the fixed message.
                Service.ReverseCalculateContribution(model);
                Service.UpdateDecision(model);
                return "Process Completed Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UndoReverseCalculateContribution")]
        public HttpResponseMessage UndoReverseCalculateContribution(PostingDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Mirror of ReverseCalculateContribution: undo first, then refresh the decision
                // from the same model.
                Service.UndoReverseCalculateContribution(model);
                Service.UpdateDecision(model);
                return "Process Completed Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocSelectedInfo")]
        public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard positional layout, with p12 as ApplicationId and p11 as EndorsementNo.
                var documentHeaderObj = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                // Uses a fresh ProposalEntryService rather than the controller's underwriting
                // service. From this route the three trailing arguments are always null, null and
                // false.
                var service = new ProposalEntryService();
                return service.GetDocSelectedInfo(documentHeaderObj, null, null, false);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("RemoveLoadings")]
        public HttpResponseMessage RemoveLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The standard layout plus p13 as BenefitCode. Unlike SaveLoadings, no payment
                // mode, loadings or riders are read.
                var documentHeaderObj = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12,
                    BenefitCode = Convert.ToInt32(record.p13),
                };
                // The header, including the benefit code, is the only input to the removal; the
                // client receives a fixed message.
                Service.RemoveLoadings(documentHeaderObj);
                return "Loading Removed Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedLoadings")]
        public HttpResponseMessage GetSavedLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Same layout as RemoveLoadings, so the lookup is narrowed by the p13 benefit code
                // as well as the document fields.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12,
                    BenefitCode = Convert.ToInt32(record.p13)
                };
                Sanitizer.SanitizeObject(documentHeaderModel);
                // The service result is returned as the payload rather than a fixed message.
                return Service.GetSavedLoadings(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);

        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedUWNotes")]
        public HttpResponseMessage GetSavedUWNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                // Standard layout without a benefit code; the header is sanitized before the
                // lookup.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                Sanitizer.SanitizeObject(documentHeaderModel);
                return Service.GetSavedUWNotes(documentHeaderModel);

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveRiders")]
        public HttpResponseMessage SaveRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                // p13 goes through the ToInt32 extension here rather than Convert.ToInt32.
                // Riders.ToList throws when the record carries no Riders collection.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    ApplicationId = record.p12,
                    EndorsementNo = record.p11,
                    BenefitCode = record.p13.ToInt32(),
                    Riders = record.Riders.ToList()
                };
                Sanitizer.SanitizeObject(documentHeaderModel);
                // Only the header is passed, so the riders to store travel in its Riders list.
                Service.SaveRiders(documentHeaderModel);
                return "Riders Saved Successfully";

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedRiders")]
        public HttpResponseMessage GetSavedRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                // Standard layout without a benefit code or collections.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                Sanitizer.SanitizeObject(documentHeaderModel);
                return Service.GetSavedRiders(documentHeaderModel);

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetIllustrationRiders")]
        public HttpResponseMessage GetIllustrationRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {

                // Built the same way as GetSavedRiders; only the service query differs.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                Sanitizer.SanitizeObject(documentHeaderModel);
                return Service.GetIllustrationRiders(documentHeaderModel);

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLoadingRate")]
        public HttpResponseMessage GetLoadingRate(IllustrationCalculationDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The body binds directly to IllustrationCalculationDataModel and is forwarded as
                // bound, without any header being built.
                return Service.GetLoadingRate(model);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateDecision")]
        public HttpResponseMessage UpdateDecision(PostingDataModel record)
        {
            // For the PostingDataModel actions from here on, the record is sanitized at entry,
            // before the delegate exists. The service's return value becomes the response payload.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.UpdateDecision(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("ChangeDecision")]
        public HttpResponseMessage ChangeDecision(PostingDataModel record)
        {
            // Same shape as UpdateDecision, but the record goes to ChangeDecision.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.ChangeDecision(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("ApproveProposal")]
        public HttpResponseMessage ApproveProposal(PostingDataModel record)
        {
            // The approval result from the service is returned to the client as is.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.ApproveProposal(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateRiskProfile")]
        public HttpResponseMessage UpdateRiskProfile(PostingDataModel record)
        {
            // Same entry pattern as the decision actions: sanitize, then forward.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.UpdateRiskProfile(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateCustomerProfileComments")]
        public HttpResponseMessage UpdateCustomerProfileComments(PostingDataModel record)
        {
            // Same entry pattern; the service's result is the payload.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.UpdateCustomerProfileComments(record);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCBCProcessSavedData")]
        public HttpResponseMessage GetCBCProcessSavedData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard positional layout, used here to fetch the saved CBC data.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                // The mandatory-field list is fetched by this literal page code, independent of
                // which document is open.
                var pageCode = "CBCProcess";

                // Get Data From Services
                var data = Service.GetCBCProcessSavedData(documentHeaderModel);
                var dbControls = new DBService();
                // Uses a separate DBService created per call, not the underwriting service.
                var mdFields = dbControls.GetMandatoryFields(pageCode);

                // The saved data and the mandatory fields come back together in one object, under
                // data and md_fields, with the fields turned into an array.
                var controlData = new DBControlsDataModel()
                {
                    data = data,
                    md_fields = mdFields.ToArray()
                };

                return controlData;

            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDocDecisionProcessSavedData")]
        public HttpResponseMessage GetDocDecisionProcessSavedData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                // Standard layout, forwarded without sanitizing, and the service result is
                // returned directly.
                return Service.GetDocDecisionProcessSavedData(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMappedRequirements")]
        public HttpResponseMessage GetMappedRequirements(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Only o and p1 are read, both through the ToInt32 extension, and passed
                // positionally to the service.
                return Service.GetMappedRequirements(record.o.ToInt32(), record.p1.ToInt32());
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetReversibleCalculationFlag")]
        public HttpResponseMessage GetReversibleCalculationFlag(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Only OrgId and the two product codes are filled. Branch, document number and the
                // rest keep their defaults, and the second argument is always null from this
                // route.
                var documentHeaderObj = new DocumentHeaderModelILAS();
                documentHeaderObj.OrgId = record.o.ToInt32();
                documentHeaderObj.MainProductCode = record.p1.ToInt32();
                documentHeaderObj.SubProductCode = record.p2.ToInt32();
                return Service.IsReverseCalculationEnabled(documentHeaderObj, null);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForExclusionMapping")]
        public HttpResponseMessage SetCustomQueryForExclusionMapping(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard positional layout, forwarded as is.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                return Service.SetCustomQueryForExclusionMapping(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForUWNotes")]
        public HttpResponseMessage SetCustomQueryForUWNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard positional layout, forwarded as is.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                return Service.SetCustomQueryForUWNotes(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForCondtionMapping")]
        public HttpResponseMessage SetCustomQueryForCondtionMapping(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard positional layout, forwarded as is.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                return Service.SetCustomQueryForCondtionMapping(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForAttachment")]
        public HttpResponseMessage SetCustomQueryForAttachment(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // This layout differs from every other action. p4 to p11 each shift down one place
                // (p4 InsuType through p11 ApplicationId), and p12 carries the SubProductCode, so
                // clients must send values in this order for this route only.
                var documentHeaderModel = new DocumentHeaderModelILAS()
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
                return Service.SetCustomQueryForAttachment(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForAttachmentForUnderWriter")]
        public HttpResponseMessage SetCustomQueryForAttachmentForUnderWriter(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Calls the same service method as SetCustomQueryForAttachment, but builds the
                // header from the standard layout, with p4 as SubProductCode and p12 as
                // ApplicationId.
                var documentHeaderModel = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                return Service.SetCustomQueryForAttachment(documentHeaderModel);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteDecisions")]
        public HttpResponseMessage DeleteDecisions(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Standard layout. The header is the only input to the delete, and the client
                // receives a fixed message.
                var documentHeaderObj = new DocumentHeaderModelILAS()
                {
                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p2),
                    MainProductCode = Convert.ToInt32(record.p3),
                    SubProductCode = Convert.ToInt32(record.p4),
                    InsuType = record.p5,
                    DocType = record.p6,
                    DocNo = record.p7,
                    RecordType = record.p8,
                    Year = record.p9,
                    IssueCount = record.p10,
                    EndorsementNo = record.p11,
                    ApplicationId = record.p12
                };
                Service.DeleteDecisions(documentHeaderObj);
                return "Decisions Deleted Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string p1, string p2, string p3)
        {
            // p1 is the document reference key, p2 the item number and p3 the file name, the same
            // item and name pair that UpdateUWStatus stores. Both are checked in
            // GetUnderwritingFilePath before the path reaches GetFile.
            RestApiHandler.FileDownload FileDownload = () =>
            {
                var documentHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p1);
                return GetUnderwritingFilePath(documentHeaderModel, p2, p3);
            };
            return RestApi.GetFile(FileDownload);
        }
        [Authorize]
        [HttpGet]
        [Route("DownloadCBCAttachment")]
        public HttpResponseMessage DownloadCBCAttachment(string p1, string p2)
        {
            RestApiHandler.FileDownload FileDownload = () =>
            {
                // The argument order is reversed from DownloadAttachment: here p1 is the file name
                // and p2 the reference key.
                var documentHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(p2);
                if (!IsPlainName(p1))
                    throw new ArgumentException("Invalid file reference.");
                // The CBC path takes no item number, so the file name is the only caller-supplied
                // part and is checked just above.
                return UploadService.GetUnderwritingCBCUploadPath(documentHeaderModel, p1);
            };
            return RestApi.GetFile(FileDownload);
        }


        [Authorize]
        [HttpGet]
        [Route("DownloadDocCBCAttachment")]
        public HttpResponseMessage DownloadDocCBCAttachment(string p1, string p2, string p3)
        {
            // The query values are copied into named locals that the download delegate captures:
            // file name, reference key and serial.
            var FileName = p1;
            var RefKey = p2;
            var Serial = p3;
            
            RestApiHandler.FileDownload FileDownload = () =>
            {
           // The header decoded from the reference key serves only to reload the full document
           // through GetDocObj, keyed by its ReferenceKey, RecordType and DocType with fixed
           // flags. The path is then built from the reloaded header.
           var documentHeaderModel = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(RefKey);
           documentHeaderModel = DocHeaderUtilityILAS.GetDocObj(documentHeaderModel.ReferenceKey, documentHeaderModel.RecordType,
               documentHeaderModel.DocType, null, false, true, false, false, null);

                // The serial fills the item-number slot of the underwriting path. Concatenating
                // with "" turns a null serial into an empty string, which IsPlainName accepts.
                return GetUnderwritingFilePath(documentHeaderModel, Serial+ "", FileName);
            };
            return RestApi.GetFile(FileDownload);
        }




    }
}
