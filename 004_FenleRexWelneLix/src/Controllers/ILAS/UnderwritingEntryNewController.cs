/*
 * Exposes the underwriting endpoints over ASP.NET Web API. Each action turns posted data into a
 * header or parameter model and hands the work to UnderwritingEntryNewService, or in two lookups
 * to a new ProposalEntryService. Every action wraps its work in a RestApiHandler.ControllerLogic
 * lambda and returns whatever RestApi.GetResponse builds from it, so the lambda's return value
 * (data or a fixed success message) becomes the response payload. Input arrives in three shapes: a
 * CommonParamsDataModelForPost whose positional fields o and p1 to p17 mean different things per
 * endpoint, a PostingDataModel passed through after Sanitizer.SanitizeObject, or raw multipart
 * form fields read from HttpContext.Current. The form-based actions rebuild the same
 * DocumentHeaderModelILAS from fixed keys, and two of them also write an uploaded file to disk
 * before the service call.
 */
using FenleRex.WelneLix.Models;
using System.Net.Http;
using System.Web.Http;
using System.Web;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using System.Linq;
using FenleRex.DordaTia;
using System.IO;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    /// <summary>
    /// All routes below share the api/UnderwritingEntryNew prefix, and every action is an
    /// authorized POST.
    /// </summary>
    [RoutePrefix("api/UnderwritingEntryNew")]
    public class UnderwritingEntryNewController : ApiController
    {

        /// <summary>
        /// One service instance per controller instance. Every action except GetDocSelectedInfo and
        /// GetSavedRidersForAlteration goes through it.
        /// </summary>
        UnderwritingEntryNewService Service = new UnderwritingEntryNewService();
        /// <summary>
        /// Turns each action's ControllerLogic lambda into the HttpResponseMessage. Apart from the
        /// service, this is the only state the controller holds.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Returns lookup data for the entry screen. Each posted value is first run through
        /// GetDecodedValue, and blanks in the numeric slots become "0". The positional fields are
        /// then mapped onto a CommonParamsDataModel, which is sanitized and sent to
        /// Service.GetLookUp.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            
            // The lambda is only defined here. None of the decoding or conversion inside it runs
            // until GetResponse invokes it.
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // Decoding has to happen before the blank checks below, because those checks test
                // the decoded text, not the raw posted text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);
                PostModel.p10 = RestApiHandler.GetDecodedValue(PostModel.p10);
                PostModel.p11 = RestApiHandler.GetDecodedValue(PostModel.p11);
                PostModel.p12 = RestApiHandler.GetDecodedValue(PostModel.p12);
                PostModel.p13 = RestApiHandler.GetDecodedValue(PostModel.p13);
                PostModel.p14 = RestApiHandler.GetDecodedValue(PostModel.p14);
                PostModel.p15 = RestApiHandler.GetDecodedValue(PostModel.p15);
                PostModel.p16 = RestApiHandler.GetDecodedValue(PostModel.p16);
                PostModel.p17= RestApiHandler.GetDecodedValue(PostModel.p17);
                // Convert.ToInt32 returns 0 for null but throws FormatException for an empty
                // string, so blanks are replaced with "0" first. For example, a decoded p3 of ""
                // becomes "0", and MainProductCode ends up 0 instead of the conversion throwing.
                if (string.IsNullOrEmpty(PostModel.p3))
                    PostModel.p3 = "0";
                if (string.IsNullOrEmpty(PostModel.p11))
                    PostModel.p11 = "0";
                if (string.IsNullOrEmpty(PostModel.p12))
                    PostModel.p12 = "0";
                if (string.IsNullOrEmpty(PostModel.p15))
                    PostModel.p15 = "0";
                if (string.IsNullOrEmpty(PostModel.p16))
                    PostModel.p16 = "0";
                // p17 is never converted to a number; it only gets the same "0" default before it
                // becomes ReferenceKey.
                if (string.IsNullOrEmpty(PostModel.p17))
                    PostModel.p17 = "0";
                CommonParamsDataModel commonParams = new CommonParamsDataModel();
                // o, p2 and p4 get no default, so an empty decoded value for any of them makes
                // Convert.ToInt32 throw FormatException.
                commonParams.OrgId = Convert.ToInt32(PostModel.o);
                commonParams.DocType = PostModel.p1;
                commonParams.BranchId = Convert.ToInt32(PostModel.p2);
                commonParams.MainProductCode = Convert.ToInt32( PostModel.p3);
                commonParams.AppId = Convert.ToInt32(PostModel.p4);
                commonParams.TakafulType = PostModel.p5;
                commonParams.SubmitTag = PostModel.p6;
                commonParams.BaseDocNumber = PostModel.p7;
                commonParams.RefNo = PostModel.p8;
                commonParams.Name1 = PostModel.p9;
                commonParams.CNIC = PostModel.p10;
                // p11, p12, p15 and p16 are safe from the empty-string case because of the
                // defaults above, but any non-numeric text still throws.
                commonParams.ChannelId = Convert.ToInt32(PostModel.p11);
                commonParams.ModelId = Convert.ToInt32(PostModel.p12);
                // p13 stays text as AgentId, and p14 is read separately below as a flag.
                commonParams.AgentId = PostModel.p13;
                commonParams.PartnerId = Convert.ToInt32(PostModel.p15);
                commonParams.PartnerBranchId = Convert.ToInt32(PostModel.p16);
                // Only the exact lowercase text "true" sets the flag. "True", "1" or a blank all
                // give false.
                commonParams.IsFromDecisionUpdate = PostModel.p14== "true" ? true : false;
                commonParams.ReferenceKey = PostModel.p17;
                // Sanitizing comes after every field is assigned, so it acts on the final model
                // the service receives.
                Sanitizer.SanitizeObject(commonParams);
                return this.Service.GetLookUp(commonParams);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Updates the child record of one medical requirement from multipart form fields. The
        /// document header keys, the uw_* status fields, the item number and the requirement serial
        /// number are copied into an UnderwritingMedicalRequirementsDataModel, which is sanitized
        /// and sent to Service.InsertChildRecords.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("InsertChildRecords")]
        public HttpResponseMessage InsertChildRecords()
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // The raw form is read instead of a bound model, so every key below must match its
                // exact spelling and case.
                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Every header field calls ToString on the form value. A missing key throws
                // NullReferenceException, and a non-numeric ORG_ID, BRANCH_ID, MAIN_PRODUCT_CODE
                // or SUB_PRODUCT_CODE throws FormatException. The header is built this same way in
                // every form-based action.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };
                // The header is attached first, and the requirement fields are layered on top of
                // it.
                UnderwritingMedicalRequirementsDataModel model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = docHeader;
                // These fields are copied without ToString, so a missing key leaves the property
                // null instead of throwing.
                model.Status = objectParams["uw_status"];
                model.Remarks = objectParams["uw_remarks"];
                model.Code = objectParams["uw_code"];
                model.ItemNo = objectParams["item_no"];
                // PROCESS_ID wins when present; otherwise uw_process_id is used, and if neither
                // key is sent, ToString on null throws. For example, PROCESS_ID=12 with
                // uw_process_id=7 gives ProcessId 12.
                if (objectParams["PROCESS_ID"] != null)
                    model.ProcessId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    model.ProcessId = Convert.ToInt32(objectParams["uw_process_id"].ToString());
                // Reads httpRequest.Form directly, which is the same collection as objectParams.
                // uw_serial_no goes into REQUIREMENT_NUMBER here.
                model.REQUIREMENT_NUMBER = httpRequest.Form["uw_serial_no"];
                Sanitizer.SanitizeObject(model);
                this.Service.InsertChildRecords(model);
                // The fixed message is returned only after the service call has completed without
                // throwing.
                return "Medical Requirement Status Updated  Successfully";

            };
            return this.RestApi.GetResponse(delegateInvoker);

        }

        /// <summary>
        /// Uses the same form mapping and PROCESS_ID fallback as InsertChildRecords, but the model
        /// goes to Service.UpdateParentStatus.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateParentStatus")]
        public HttpResponseMessage UpdateParentStatus()
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Identical header construction, with the same NullReferenceException and
                // FormatException behaviour for missing or non-numeric keys.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };
                UnderwritingMedicalRequirementsDataModel model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = docHeader;
                model.Status = objectParams["uw_status"];
                model.Remarks = objectParams["uw_remarks"];
                model.Code = objectParams["uw_code"];
                model.ItemNo = objectParams["item_no"];
                // As in InsertChildRecords, uw_serial_no feeds REQUIREMENT_NUMBER, not SERIAL_NO.
                model.REQUIREMENT_NUMBER = objectParams["uw_serial_no"];
                // Process id resolution matches the other form actions: PROCESS_ID first, then
                // uw_process_id, and an exception if both are absent.
                if (objectParams["PROCESS_ID"] != null)
                model.ProcessId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    model.ProcessId = Convert.ToInt32(objectParams["uw_process_id"].ToString());
                this.Service.UpdateParentStatus(model);
                return "Medical Requirement Status Updated  Successfully";

            };
            return this.RestApi.GetResponse(delegateInvoker);

        }

        /// <summary>
        /// Adds a UW requirement through Service.InsertUWRequirment. Besides the common status
        /// fields, it reads an optional process type and process reference, an optional service
        /// provider, the requirement type and notes, the serial number and an is_update flag.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("AddUWRequirement")]
        public HttpResponseMessage AddUWRequirement()
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Same header block as the other form-based actions.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };
                UnderwritingMedicalRequirementsDataModel model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = docHeader;
                model.Status = objectParams["uw_status"];
                model.Remarks = objectParams["uw_remarks"];
                model.Code = objectParams["uw_code"];
                model.ItemNo = objectParams["item_no"];
                // process_type_id and process_id_ref are optional; when absent, the model keeps
                // the default value of those properties.
                if (objectParams["process_type_id"] != null)
                    model.ProcessTypeId = Convert.ToInt32(objectParams["process_type_id"].ToString());
                if (objectParams["process_id_ref"] != null)
                    model.ProcessIdRef = objectParams["process_id_ref"].ToString();
                if (objectParams["PROCESS_ID"] != null)
                    model.ProcessId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    model.ProcessId = Convert.ToInt32(objectParams["uw_process_id"].ToString());
                // service_provider is skipped when it is missing, empty or the literal text
                // "null". Otherwise it must parse as an integer: "15" gives 15, while "abc" throws
                // FormatException.
                if (!string.IsNullOrEmpty(httpRequest.Form["service_provider"]) && httpRequest.Form["service_provider"].ToString() != "null")
                    model.ServiceProvider = Convert.ToInt32(httpRequest.Form["service_provider"]);
                model.RequirementType = httpRequest.Form["req_type_code"];
                model.RequirementNotes = httpRequest.Form["req_notes"];
                // serial_no, not uw_serial_no, is the key for SERIAL_NO in this action.
                model.SERIAL_NO = httpRequest.Form["serial_no"];
                // Convert.ToBoolean gives false for a missing key and accepts "true" or "false" in
                // any letter case. Anything else, such as "1", throws FormatException.
                model.is_update = Convert.ToBoolean(httpRequest.Form["is_update"]);
                Service.InsertUWRequirment(model);
                return "Medical Requirement Status Added Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);

        }
        /// <summary>
        /// Posts the medical requirements of one document. Only the header plus a process id and a
        /// process type id are sent to Service.PostUWRequirment; no requirement model is built.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PostUWRequirement")]
        public HttpResponseMessage PostUWRequirement()
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Same header block as the other form-based actions; it is the main argument to
                // the posting call.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };


                // Both ids start at 0, so a missing PROCESS_TYPE_ID reaches the service as 0.
                int processId = 0;
                int processTypeId = 0;
                // Same PROCESS_ID then uw_process_id fallback as the other form actions. If
                // neither key exists, the ToString call throws.
                if (objectParams["PROCESS_ID"] != null)
                    processId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    processId = Convert.ToInt32(objectParams["uw_process_id"].ToString());

                // This action reads the uppercase key PROCESS_TYPE_ID, while the other actions
                // read process_type_id.
                if (objectParams["PROCESS_TYPE_ID"] != null)
                    processTypeId = Convert.ToInt32(objectParams["PROCESS_TYPE_ID"].ToString());

                Sanitizer.SanitizeObject(objectParams);
                Service.PostUWRequirment(docHeader, processId, processTypeId);
                // The message is returned only after PostUWRequirment completes.
                return "Medical Requirement Posted Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);

        }
        /// <summary>
        /// Deletes one UW requirement identified by the header, serial_no and the process ids,
        /// through Service.DeleteUWRequirment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteUWRequirement")]
        public HttpResponseMessage DeleteUWRequirement()
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Same header block; together with SERIAL_NO and the process ids, it identifies
                // the requirement to delete.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };
                UnderwritingMedicalRequirementsDataModel model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = docHeader;
                // The serial number comes from serial_no, the same key AddUWRequirement uses,
                // while the status actions use uw_serial_no.
                model.SERIAL_NO = httpRequest.Form["serial_no"];
                if (objectParams["process_type_id"] != null)
                    model.ProcessTypeId = Convert.ToInt32(objectParams["process_type_id"].ToString());
                if (objectParams["process_id_ref"] != null)
                    model.ProcessIdRef = objectParams["process_id_ref"].ToString();
                // A process id is required here as in the other form actions: with neither key
                // present, the delete never reaches the service.
                if (objectParams["PROCESS_ID"] != null)
                    model.ProcessId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    model.ProcessId = Convert.ToInt32(objectParams["uw_process_id"].ToString());
                Service.DeleteUWRequirment(model);
                return "Medical Requirement Deleted Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);

        }
        
        
        /// <summary>
        /// Updates a requirement's status, dates and detail code from form fields. When a file is
        /// attached, it is stored on disk first and its name is recorded on the model, then
        /// Service.UpdateUnerWritingStatus is called.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateUWStatus")]
        public HttpResponseMessage UpdateUWStatus()
        {
            
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                String CustomExportPath = HttpContext.Current.Server.MapPath("~/UW_Uploads");

                var currentContext = HttpContext.Current;
                var httpRequest = currentContext.Request;
                var objectParams = httpRequest.Form;
                // Same header block; it is also an input to the upload path below, so it must be
                // built before the file is handled.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
                {
                    OrgId = Convert.ToInt32(objectParams["ORG_ID"].ToString()),
                    BranchId = Convert.ToInt32(objectParams["BRANCH_ID"].ToString()),
                    MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"].ToString()),
                    SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"].ToString()),
                    InsuType = objectParams["TAKAFUL_TYPE"].ToString(),
                    DocType = objectParams["DOCUMENT_TYPE"].ToString(),
                    DocNo = objectParams["DOCUMENT_NO"].ToString(),
                    RecordType = objectParams["RECORD_TYPE"].ToString(),
                    Year = objectParams["DOCUMENT_YEAR"].ToString(),
                    IssueCount = objectParams["ISSUE_COUNT"].ToString(),
                    ApplicationId = objectParams["APPLICATION_ID"].ToString(),
                    EndorsementNo = objectParams["ENDORSEMENT_NO"].ToString()
                };
                UnderwritingMedicalRequirementsDataModel model = new UnderwritingMedicalRequirementsDataModel();
                model.HeaderILAS = docHeader;
                model.Status = objectParams["uw_status"];
                model.Remarks = objectParams["uw_remarks"];
                model.Code = objectParams["uw_code"];
                // Only this action reads uw_dtl_code into DetailCode.
                model.DetailCode = objectParams["uw_dtl_code"];
                model.ItemNo = objectParams["item_no"];
                // The dates are passed on as the posted strings; this action does no date parsing.
                model.TEST_DATE = objectParams["uw_testdate"];
                model.RECIEVED_DATE = objectParams["uw_recieveddate"];
                model.COMPLETE_DATE = objectParams["uw_completedate"];
                model.SERIAL_NO = objectParams["uw_serial_no"];
                // Here req_no feeds REQUIREMENT_NUMBER and uw_serial_no feeds SERIAL_NO.
                // InsertChildRecords and UpdateParentStatus do the reverse, putting uw_serial_no
                // into REQUIREMENT_NUMBER.
                model.REQUIREMENT_NUMBER = objectParams["req_no"];
                // The key contains hyphens and is read exactly as written.
                model.IS_LAST_UPDATE_BY_AGENT = objectParams["last-updated-by-agent"];
                if (objectParams["process_type_id"] != null)
                    model.ProcessTypeId = Convert.ToInt32(objectParams["process_type_id"].ToString());
                if (objectParams["process_id_ref"] != null)
                    model.ProcessIdRef = objectParams["process_id_ref"].ToString();
                if (objectParams["PROCESS_ID"] != null)
                    model.ProcessId = Convert.ToInt32(objectParams["PROCESS_ID"].ToString());
                else
                    model.ProcessId = Convert.ToInt32(objectParams["uw_process_id"].ToString());

                // Only the first uploaded file is handled; any further files in the request are
                // ignored.
                if (httpRequest.Files.Count > 0)
                {
                    var postedFile = httpRequest.Files[0];
                    // The target path comes from UploadService using the header, ItemNo and the
                    // client file name, so it has to be computed after ItemNo is set above.
                    var saveFileName = UploadService.GetUnderwritingUploadPath(model.HeaderILAS, model.ItemNo, postedFile.FileName);
                    // Validation runs before SaveAs, so the file is checked before anything is
                    // written to disk.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(saveFileName);
                    // FilePath stores the client-supplied file name, not the full saveFileName
                    // path.
                    model.FilePath = postedFile.FileName;
                }
                // When no file is sent, FilePath stays unset and the status update still goes
                // ahead.
                Service.UpdateUnerWritingStatus(model);
                return "Medical Requirement Status Updated  Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);

        }


        /// <summary>
        /// Returns the saved attachments for a document and agent. The fields of
        /// CommonParamsDataModelForPost are positional: o is the org, p2 to p12 fill the header,
        /// p13 is the agent id, and p1 is not read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // This header mapping (p11 to EndorsementNo, p12 to ApplicationId) is shared by
                // most record-based actions below. It differs from GetLookUp, where p4 is the app
                // id and p11 the channel. Values here are used as posted, with no GetDecodedValue
                // step.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                // Convert.ToInt32 yields 0 for a null p13 and throws FormatException for an empty
                // or non-numeric one.
                var agentId = Convert.ToInt32(record.p13);


                return this.Service.GetSavedAttachments(docHeader, agentId);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Same header and agent mapping as GetSavedAttachments, but the result comes from
        /// Service.GetSavedNotes.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedNotes")]
        public HttpResponseMessage GetSavedNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                // p13 is the agent id here as well, with the same null-to-0 and empty-throws
                // behaviour.
                var agentId = Convert.ToInt32(record.p13);

                return this.Service.GetSavedNotes(docHeader, agentId);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Returns the alteration attachments for a header built the same way; no agent id is read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAlterationAttachments")]
        public HttpResponseMessage GetAlterationAttachments(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                

                return this.Service.GetAlterationAttachments(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Notes counterpart of GetAlterationAttachments, with the same mapping and no agent id.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAlterationNotes")]
        public HttpResponseMessage GetAlterationNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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

                return this.Service.GetAlterationNotes(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Returns the attachments of a top-up request. Unlike the header-based actions, it uses an
        /// ILTopUpRequestModel whose fields stay strings: o is the org, p1 the branch and p2 the
        /// top-up id, so no conversion can fail here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTopUpAttachments")]
        public HttpResponseMessage GetTopUpAttachments(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {


                // APPLICATION_ID is taken from ProjectGlobalValues.ILASAppId, not from the
                // request.
                ILTopUpRequestModel docHeader = new ILTopUpRequestModel
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    TOP_UP_ID = record.p2,
                    APPLICATION_ID = CalvoVio.ProjectGlobalValues.ILASAppId.ToString() ?? ""
                };


                return this.Service.GetTopUpAttachments(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Notes counterpart of GetTopUpAttachments, with the same string mapping and the same
        /// application id source.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTopUpNotes")]
        public HttpResponseMessage GetTopUpNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                ILTopUpRequestModel docHeader = new ILTopUpRequestModel
                {
                    ORG_ID = record.o,
                    BRANCH_ID = record.p1,
                    TOP_UP_ID = record.p2,
                    APPLICATION_ID = CalvoVio.ProjectGlobalValues.ILASAppId.ToString() ?? ""
                };
                return this.Service.GetTopUpNotes(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Returns customer profiles for a document; the header is sanitized before it reaches
        /// Service.GetCustomerProfiles.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCustomerProfile")]
        public HttpResponseMessage GetCustomerProfile(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                Sanitizer.SanitizeObject(docHeader);
                return this.Service.GetCustomerProfiles(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Saves loadings and riders for one benefit of a document, with p13 as the benefit code
        /// and p14 as the agent id.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveLoadings")]
        public HttpResponseMessage SaveLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // Enumerable.ToList throws ArgumentNullException on a null source, so both
                // Loadings and Riders must be present in the post, even as empty arrays. ToList
                // builds new lists for the header.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                    Riders = record.Riders.ToList()
                };
                // The agent id comes from p14 here, because p13 is already taken by the benefit
                // code.
                var agentId = Convert.ToInt32(record.p14);
                this.Service.SaveLoadings(docHeader, agentId);
                return "Loading Saved Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Returns the selected information for a document through a new ProposalEntryService
        /// instead of the controller's Service, passing p13 through as text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDocSelectedInfo")]
        public HttpResponseMessage GetDocSelectedInfo(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                return new WelneLix.Services.ILAS.ProposalEntryService().GetDocSelectedInfo(docHeader, record.p13);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Removes the loadings of the benefit in p13 for the given document through
        /// Service.RemoveLoadings. No loadings list is read.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RemoveLoadings")]
        public HttpResponseMessage RemoveLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                this.Service.RemoveLoadings(docHeader);
                return "Loading Removed Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        
        /// <summary>
        /// Returns the saved loadings of the benefit in p13, after sanitizing the header.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedLoadings")]
        public HttpResponseMessage GetSavedLoadings(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                Sanitizer.SanitizeObject(docHeader);
                return this.Service.GetSavedLoadings(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Returns saved UW notes. p13 is converted inline, so a non-numeric value throws before
        /// the service is reached.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedUWNotes")]
        public HttpResponseMessage GetSavedUWNotes(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                Sanitizer.SanitizeObject(docHeader);
                return this.Service.GetSavedUWNotes(docHeader, Convert.ToInt32(record.p13));
            };
            return this.RestApi.GetResponse(delegateInvoker);
        } 
        /// <summary>
        /// Saves riders for a document, with p14 as the agent id and p15 as the reference number.
        /// Riders must be non-null for ToList.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveRiders")]
        public HttpResponseMessage SaveRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {

                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                    Riders = record.Riders.ToList(),
                    RefNo = record.p15
                };
               

              
                // Sanitizing follows the header build, so it covers the riders list and RefNo as
                // well as the key fields.
                var agentId = Convert.ToInt32(record.p14);
                Sanitizer.SanitizeObject(docHeader);
                this.Service.SaveRiders(docHeader,agentId);
                return "Riders Saved Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Returns the saved riders for the document header through Service.GetSavedRiders.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedRiders")]
        public HttpResponseMessage GetSavedRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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

                Sanitizer.SanitizeObject(docHeader);
                return this.Service.GetSavedRiders(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
 
        /// <summary>
        /// Returns the illustration riders for the document header through
        /// Service.GetIllustrationRiders.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetIllustrationRiders")]
        public HttpResponseMessage GetIllustrationRiders(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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

                Sanitizer.SanitizeObject(docHeader);
                return this.Service.GetIllustrationRiders(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        
        
        /// <summary>
        /// Records an underwriting decision. Unlike the record-based actions above, the
        /// PostingDataModel is sanitized outside the lambda, before GetResponse is called, and then
        /// passed unchanged to Service.UpdateDecision.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateDecision")]
        public HttpResponseMessage UpdateDecision(PostingDataModel record)
        {
            // Because this line runs outside the lambda, it runs before GetResponse is invoked.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.UpdateDecision(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        
        /// <summary>
        /// Same pattern for changing an existing decision: sanitize first, then call
        /// Service.ChangeDecision inside the lambda.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ChangeDecision")]
        public HttpResponseMessage ChangeDecision(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.ChangeDecision(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Same sanitize-then-delegate pattern, with the service result from ApproveProposal as the
        /// payload.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ApproveProposal")]
        public HttpResponseMessage ApproveProposal(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.ApproveProposal(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Same pattern through Service.RejectedProposal.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RejectedProposal")]
        public HttpResponseMessage RejectedProposal(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.RejectedProposal(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Same pattern through Service.ReturnProposal.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ReturnProposal")]
        public HttpResponseMessage ReturnProposal(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.ReturnProposal(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Same pattern through Service.UpdateRiskProfile.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateRiskProfile")]
        public HttpResponseMessage UpdateRiskProfile(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.UpdateRiskProfile(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }
        /// <summary>
        /// Same pattern through Service.UpdateCustomerProfileComments.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateCustomerProfileComments")]
        public HttpResponseMessage UpdateCustomerProfileComments(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.UpdateCustomerProfileComments(record);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Saves a CBC attachment. The form fields and the file are handled directly in the action
        /// body, and only the service call runs inside the lambda given to GetResponse, so the
        /// upload happens before GetResponse is invoked.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveCBCAttachment")]
        public HttpResponseMessage SaveCBCAttachment() {
            var httpRequest = HttpContext.Current.Request;
            var objectParams = httpRequest.Form;
            // Convert.ToInt32 takes the form value here without ToString, so a missing key becomes
            // 0 instead of throwing; a value that is present but non-numeric still throws
            // FormatException. The org key is lowercase org_id, unlike ORG_ID in the other form
            // actions, and DOCUMENT_NO is not read.
            CommonParamsDataModel model = new CommonParamsDataModel
            {
                OrgId = Convert.ToInt32(objectParams["org_id"]),
                BranchId = Convert.ToInt32(objectParams["BRANCH_ID"]),
                MainProductCode = Convert.ToInt32(objectParams["MAIN_PRODUCT_CODE"]),
                SubProductCode = Convert.ToInt32(objectParams["SUB_PRODUCT_CODE"]),
                TakafulType = objectParams["TAKAFUL_TYPE"],
                DocType = objectParams["DOCUMENT_TYPE"],
                RecordType = objectParams["RECORD_TYPE"],
                DocYear = objectParams["DOCUMENT_YEAR"],
                IssueCount = Convert.ToInt32(objectParams["ISSUE_COUNT"]),
                EndorsementNo = objectParams["ENDORSEMENT_NO"],
                AppId = Convert.ToInt32(objectParams["APPLICATION_ID"])
            };
            // Stays empty when no file is posted, and that empty path is what the service
            // receives.
            var filepath = string.Empty;
            if (httpRequest.Files.Count > 0) {
                var uploadPath = "/ILFile_Docs";
                // Resolved against the application root; the folder is created on first use.
                uploadPath = HttpContext.Current.Server.MapPath("~/" + uploadPath);
                if (!Directory.Exists(uploadPath)) {
                    Directory.CreateDirectory(uploadPath);
                }
                var postedFile = httpRequest.Files[0];
                // Path.GetFileName drops any directory part the client sends with the name.
                var postedFileName = Path.GetFileName(postedFile.FileName);
                var extension = Path.GetExtension(postedFileName);
                // position is the last dot, so "blood report.v2.pdf" gives the base name "blood
                // report.v2" and the extension ".pdf". A name with no dot gives -1, and Substring
                // then throws ArgumentOutOfRangeException.
                var position = postedFileName.LastIndexOf(".");
                var defFilename = postedFileName.Substring(0, position);
                // Spaces become underscores, so "blood report" turns into "blood_report".
                if (defFilename.Contains(" "))
                {
                    defFilename = defFilename.Replace(" ", "_");
                }
                // A GUID in N format (32 hex digits, no hyphens) is appended, so two uploads with
                // the same name get different paths, for example blood_report_ followed by 32 hex
                // digits and .pdf.
                filepath = uploadPath + "/" + defFilename + "_" + Guid.NewGuid().ToString("N") + extension;
                // The file is validated after its path is chosen but before SaveAs writes it.
                ProjectGlobalValues.ValidateFile(postedFile);
                postedFile.SaveAs(filepath);
            }
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // The service gets the full disk path, not the client file name; UpdateUWStatus,
                // by contrast, stores only the file name.
                this.Service.SaveCBCAttachment(model,filepath);
                return "CBC Update Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Returns the mapped requirements for org o and the id in p1. Both go through
        /// Convert.ToInt32, so null gives 0 and non-numeric text throws.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMappedRequirements")]
        public HttpResponseMessage GetMappedRequirements(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                return this.Service.GetMappedRequirements(Convert.ToInt32(record.o),Convert.ToInt32(record.p1));
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Submits a PostingDataModel to the underwriter. The model is sanitized, its keys are
        /// filled by DocHeaderUtilityILAS.FillKeys, MODULE_CODE is set to the underwriting module,
        /// and the model goes to Service.SubmitToUnderwriterReInstatement.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SubmitToUnderwriter")]
        public HttpResponseMessage SubmitToUnderwriter(PostingDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                DocHeaderUtilityILAS.FillKeys(record);
                // This is assigned after FillKeys, so it is the module code the service sees,
                // whatever FillKeys left in the field.
                record.MODULE_CODE = CalvoVio.ProjectGlobalValues.MODULE_UNDERWRITING;
                Service.SubmitToUnderwriterReInstatement(record);
                return "Submitted Successfully";
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }

        /// <summary>
        /// Returns the saved riders for an alteration through a new ProposalEntryService, after
        /// sanitizing the header.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedRidersForAlteration")]
        public HttpResponseMessage GetSavedRidersForAlteration(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic delegateInvoker = () =>
            {
                // Same positional header mapping as the other record-based actions, with p12 as
                // ApplicationId.
                DocumentHeaderModelILAS docHeader = new DocumentHeaderModelILAS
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
                };

               int groupPolicyId = Convert.ToInt32(record.p13);
                Sanitizer.SanitizeObject(docHeader);
                return new WelneLix.Services.ILAS.ProposalEntryService().GetSavedRidersForAlteration(docHeader);
            };
            return this.RestApi.GetResponse(delegateInvoker);
        }


    }


}
