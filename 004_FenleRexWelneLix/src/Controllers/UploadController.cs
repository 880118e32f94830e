/*
 * Exposes authorized POST endpoints that each store one uploaded attachment on disk at a location
 * chosen by a UploadService path helper. Every action reads JSON from the UploadDataObj form field
 * into CommonParamsDataModelForPost and uses its p1 and p2 values as reference keys, codes or
 * organisation parts. Some actions first resolve a document header through DocHeaderUtilityILAS,
 * and most then reload a header-only copy. The action checks that a file was posted, passes the
 * client file name and path segments through PathPart, validates the file and saves the first one.
 * RestApiHandler.GetResponse runs each delegate and turns its returned message into the HTTP
 * response.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using Z = FenleRex.WelneLix.Services.UploadService;

namespace FenleRex.WelneLix.Controllers
{
    /// <summary>
    /// Each action below adds its own Route to this prefix, so the CBC action answers POST
    /// api/Attachment/Upload/CBC and the nominee action answers
    /// api/Attachment/Upload/Proposal/Nominee.
    /// </summary>
    [RoutePrefix("api/Attachment/Upload")]
    public class UploadController : ApiController
    {
        /// <summary>
        /// Every action wraps its work in a ControllerLogic delegate and hands it to GetResponse. A
        /// CustomException thrown inside the delegate, such as no file or a bad path, reaches that
        /// handler and never escapes the action directly.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Stores a CBC attachment for the document whose reference key arrives as p1, in the
        /// folder that GetUnderwritingCBCUploadPath derives from the resolved header.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CBC")]
        public HttpResponseMessage UploadCBC()
        {
            // Here the request and its form are read inside the delegate, while most later actions
            // read them before building it. Either way the body works on the current request's
            // form and files.
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                HttpRequest request = HttpContext.Current.Request;

                var data = request.Form;
                // The UploadDataObj field must hold JSON for CommonParamsDataModelForPost. This
                // action uses only p1, and passes it straight to the header lookup without running
                // it through PathPart.
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                // The header is resolved before the file count is checked, so an unknown reference
                // key fails first and the no-file message is never reached.
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(row.p1);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                string uploadPath = string.Empty;

                // After the throw above, this branch always runs. Only Files[0] is handled, and
                // any further files in the same request are ignored.
                if (request.Files.Count > 0)
                {
                    var item = request.Files[0];
                    // UploadFileName drops any client directory and rejects dot-only names before
                    // the helper joins the name to the document's folder.
                    uploadPath = Z.GetUnderwritingCBCUploadPath(docObj, UploadFileName(item));
                    // The path is built before ValidateFile runs, so a bad name is rejected by
                    // PathPart first, and the file is written only after both checks pass.
                    ProjectGlobalValues.ValidateFile(item);
                    item.SaveAs(uploadPath);
                }
                // The returned string becomes the success message that GetResponse sends back.
                return "CBC Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same flow as the CBC action, except that the folder comes from
        /// GetUnderwritingAssigneeUploadPath for the header resolved from p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("AssigneeInfo")]
        public HttpResponseMessage UploadAssignee()
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                HttpRequest request = HttpContext.Current.Request;

                var data = request.Form;
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(row.p1);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                string uploadPath = string.Empty;

                if (request.Files.Count > 0)
                {
                    var item = request.Files[0];
                    // The header is used exactly as GetDocObjFromReferenceKey returns it. There is
                    // no second GetDocObjHeaderOnly reload, unlike the proposal and transaction
                    // actions further down.
                    uploadPath = Z.GetUnderwritingAssigneeUploadPath(docObj, UploadFileName(item));
                    ProjectGlobalValues.ValidateFile(item);
                    item.SaveAs(uploadPath);
                }
                return "Assignee Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a policy hold attachment keyed only by the reference key string. No document
        /// header is looked up here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PolicyHoldRelease")]
        public HttpResponseMessage UploadPolicyHoldRelease()
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                HttpRequest request = HttpContext.Current.Request;

                var data = request.Form;
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                // Because refKey becomes a path segment directly rather than a lookup key, it goes
                // through PathPart below. A value such as "a/../b" is rejected there, while "a/b"
                // passes.
                string refKey = row.p1;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                string uploadPath = string.Empty;

                if (request.Files.Count > 0)
                {
                    var item = request.Files[0];
                    // GetPolicyHoldUploadPath takes the checked key and file name as plain
                    // strings, so the folder depends only on what the client sent in p1.
                    uploadPath = Z.GetPolicyHoldUploadPath(PathPart(refKey), UploadFileName(item));
                    ProjectGlobalValues.ValidateFile(item);
                    item.SaveAs(uploadPath);
                }
                return "Policy Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a proposal client attachment in the document's main upload folder.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Proposal/Client")]
        public HttpResponseMessage UploadProposalClient()
        {
            // The request and form are captured outside the delegate, which closes over them, so
            // the body reads the same form and file collection.
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string applicationPath = ProjectGlobalValues.GetFilingUploadPath();

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                // p1 is the reference key. p2 is read into localFileName, but the saved name still
                // comes from the posted file, not from p2.
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string refKey = row.p1;
                string localFileName = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(refKey);

                // The header is reloaded by its ReferenceKey, RecordType and DocType through
                // GetDocObjHeaderOnly, with the same fixed arguments used by every action that
                // calls it here. The path helper receives this reloaded object, not the first
                // lookup result.
                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                string partnercode = docObj.RefNo;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // GetMainUploadPath picks the folder from the reloaded header. The file name is
                // the client's name stripped of directories and checked by PathPart.
                string uploadPath = Z.GetMainUploadPath(docObj, UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(uploadPath);

                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        // Beneficiary
        [Authorize]
        [HttpPost]
        [Route("Proposal/Beneficiary")]
        public HttpResponseMessage UploadBeneficiaryAttachmentOnDoc()
        {
            // Stores a beneficiary attachment for a proposal. p1 is the reference key and p2 a
            // document type that becomes a folder segment.
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string refKey = row.p1;
                // documntType goes into the path, so it is checked by PathPart at the helper call.
                // An empty or null value passes that check unchanged.
                string documntType = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(refKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                string partnercode = docObj.RefNo;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // GetBeneficiaryUploadPath combines the reloaded header, the checked document type
                // and the checked file name, in that order.
                string uploadPath = Z.GetBeneficiaryUploadPath(docObj, PathPart(documntType), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(uploadPath);

                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        // Nominee
        [Authorize]
        [HttpPost]
        [Route("Proposal/Nominee")]
        public HttpResponseMessage UploadNomineeAttachmentOnDoc()
        {
            // Stores a nominee attachment. It mirrors the beneficiary action, with p2 as a
            // document-type folder segment.
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string applicationPath = ProjectGlobalValues.GetFilingUploadPath();

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string refKey = row.p1;
                string documntType = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(refKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                string partnercode = docObj.RefNo;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];

                // The nominee helper takes the same argument order as the beneficiary helper:
                // header, checked type, then checked file name.
                string uploadPath = Z.GetNomineeUploadPath(docObj, PathPart(documntType), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(uploadPath);

                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a settlement attachment under a numbered settlement folder for the document whose
        /// reference key is p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SettlementIL")]
        public HttpResponseMessage UploadAttachmentForSettlement()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;

            // filePath is declared outside the delegate and assigned inside it. It is only used
            // within the delegate.
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string referenceKey = row.p1;
                // Convert.ToInt32 turns p2 into an integer, so a null p2 becomes 0, text such as
                // "abc" throws FormatException, and values beyond Int32 range throw
                // OverflowException. For example, "007" parses to 7 and is written back as "7".
                int settleid = Convert.ToInt32(row.p2);
                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);
                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The settlement id reaches the helper as digits from int.ToString rather than
                // through PathPart, so it cannot carry path separators.
                filePath = Z.GetSettlementsUploadPath(docObj, settleid.ToString(), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Settlement Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Stores a top-up attachment under a folder named by the top-up id in p2, for the document
        /// keyed by p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("TopUp")]
        public HttpResponseMessage UploadAttachmentForTopUp()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string referenceKey = row.p1;
                // The top-up id is kept as text, unlike the settlement id, so PathPart is the only
                // check on it before it becomes a folder name.
                string topupid = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false); 

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // GetTopUpsUploadPath receives the reloaded header, the checked top-up id and the
                // checked file name.
                filePath = Z.GetTopUpsUploadPath(docObj, PathPart(topupid), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "TopUp Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Stores a money-transfer attachment. It follows the top-up flow, with p2 as the transfer
        /// id folder segment.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("MoneyTransfer")]
        public HttpResponseMessage UploadAttachmentForMoneyTransfer()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string referenceKey = row.p1;
                string moneytransid = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false); 

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The transfer id goes through PathPart, so an id such as "x/.." is rejected
                // before any folder is built.
                filePath = Z.GetMoneyTransferUploadPath(docObj, PathPart(moneytransid), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Money Transfer Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a policy hold release attachment for the document whose reference key comes from
        /// p2 rather than p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PolicyHoldReleaseAttachment")]
        public HttpResponseMessage UploadPolicyHoldAttachment()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                // This action reads p2 as the reference key, so callers must put the key in the
                // second parameter. p1 is ignored.
                string referenceKey = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The folder depends only on the reloaded header. No extra id segment is added,
                // unlike the settlement and top-up paths.
                filePath = Z.GetPolicyHoldReleaseUploadPath(docObj, UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Policy/Hold Release Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a case management attachment under the proposal form of the document keyed by p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Proposal/CaseManagement")]
        public HttpResponseMessage UploadCaseManagementForProposal()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string referenceKey = row.p1;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);
                // DocType is forced to the proposal type before the reload, so the header-only
                // lookup uses the proposal doc type whatever type the reference key first resolved
                // to.
                docObj.DocType = ProjectGlobalValues.DOC_TYPE_PROPOSAL;

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The helper receives the header reloaded as a proposal.
                filePath = Z.GetCaseManagementForProposalUploadPath(docObj, UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Case Management Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a duplicate PMD attachment under a folder named by the id in p2, for the document
        /// keyed by p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PMD/Duplicate")]
        public HttpResponseMessage UploadAttachmentForDuplicatePMD()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string referenceKey = row.p1;

                string initid = row.p2;

                DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(referenceKey);

                docObj = DocHeaderUtilityILAS.GetDocObjHeaderOnly(docObj.ReferenceKey, docObj.RecordType, docObj.DocType, null, false, true, false);

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The id in p2 is checked by PathPart before GetDuplicatePMDUploadPath uses it as
                // a folder segment.
                filePath = Z.GetDuplicatePMDUploadPath(docObj, PathPart(initid), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Duplicate PMD Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a client director attachment without any document lookup. p1 is the organisation
        /// and p2 the director code, and both become path segments.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Client/Director")]
        public HttpResponseMessage UploadAttachmentClientDirector()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                string cd_code = row.p2;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // The argument order for this helper is code, file name, organisation. Swapping
                // org and code would still pass PathPart but would place the file in a different
                // folder.
                filePath = Z.GetDirectorSetupUploadPath(PathPart(cd_code), UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Client Director Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a tariff effective-date attachment keyed by organisation (p1) and code (p2). It
        /// uses the same code, file name, organisation order as the director action.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("EffectiveDate")]
        public HttpResponseMessage UploadAttachmentEffectiveDate()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                string code = row.p2;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                filePath = Z.GetEffectiveDateforTariff(PathPart(code), UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Effective Date Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a course module attachment. p1 is the sub-module and p2 the organisation, which
        /// is the reverse of the org-first order used by the neighbouring actions.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ModuleAttachment")]
        public HttpResponseMessage ModuleAttachment()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string sub_module = row.p1;

                string org = row.p2;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // This helper takes the file name first, then the checked sub-module and
                // organisation.
                filePath = Z.GePathtModuleCourseSetup(UploadFileName(item), PathPart(sub_module), PathPart(org));
                // This action calls ValidateFileWithoutSize instead of the ValidateFile used
                // everywhere else, so it applies whatever that variant checks.
                ProjectGlobalValues.ValidateFileWithoutSize(item);
                item.SaveAs(filePath);
                return "Course Module Attachment uploaded successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores a branding image for course setup under the organisation in p1. Only image
        /// extensions are accepted.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Branding")]
        public HttpResponseMessage UploadAttachmentBranding()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];

                // Validate the file type
                var fileExtension = Path.GetExtension(item.FileName).ToLower();
                // The extension is lowercased before the check, so "logo.PNG" passes as ".png". A
                // name without an extension gives an empty string and is rejected.
                if (!IsValidFileType(fileExtension))
                {
                    throw new CustomException("Only Image is allowed");
                }

                // The image-type check runs before the path is built and before ValidateFile, so a
                // non-image fails with its own message and is never written.
                filePath = Z.GetBrandingforCourseSetup(UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Branding Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }
        /// <summary>
        /// Membership is an exact, case-sensitive match against six extensions, which is why the
        /// caller lowercases first. ".jpe" or ".webp" would be refused.
        /// </summary>
        private bool IsValidFileType(string fileExtension)
        {
            var validFileTypes = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tiff" };
            return validFileTypes.Contains(fileExtension);
        }

        /// <summary>
        /// Returns the value unchanged, or throws CustomException when it is rooted or has a
        /// segment of two or more dots. Values are split on both '/' and '\', each segment is
        /// trimmed, and a segment fails only if it is longer than one character and empty once
        /// trailing dots are removed. For example, "a/../b" fails on "..", "...." fails, and "C:\x"
        /// fails as rooted, while "./x", "v1.2" and null or empty values pass.
        /// </summary>
        private static string PathPart(string value)
        {
            if (!string.IsNullOrEmpty(value) &&
                (Path.IsPathRooted(value) ||
                 value.Split('/', '\\').Any(s => s.Trim().Length > 1 && s.Trim().TrimEnd('.').Length == 0)))
            {
                throw new CustomException("Invalid file path");
            }
            return value;
        }

        /// <summary>
        /// Path.GetFileName keeps only the part after the last separator, so "C:\docs\a.pdf"
        /// becomes "a.pdf". PathPart then rejects a bare ".." that has no separator to strip.
        /// </summary>
        private static string UploadFileName(HttpPostedFile item)
        {
            return PathPart(Path.GetFileName(item.FileName));
        }

        /// <summary>
        /// Stores an internal audit attachment. p1 is the module and p2 a second path segment, and
        /// both are checked by PathPart before GetPathForInternalAudit uses them.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("InternalAudit")]
        public HttpResponseMessage UploadAttachmentInternalAudit()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string module = row.p1;
                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);
                var item = request.Files[0];
                var fileExtension = Path.GetExtension(item.FileName).ToLower();
                // Here the file name comes first, then module and p2, matching the
                // module-attachment helper's ordering style rather than the code-first style.
                filePath = Z.GetPathForInternalAudit(UploadFileName(item), PathPart(module), PathPart(row.p2));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Branding Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Stores a committee decision attachment through the shared GetPathWithOrgAndApplication
        /// helper. The constant first argument selects the category folder, and p1 and p2 follow.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CommitteDecisionS")]
        public HttpResponseMessage CommitteDecisionS()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string claimNo = row.p1;
                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);
                var item = request.Files[0];
                var fileExtension = Path.GetExtension(item.FileName).ToLower();
                // Argument order is category constant, checked p1, checked p2, then checked file
                // name. The two claim actions below follow the same pattern and differ only in
                // their constant.
                filePath = Z.GetPathWithOrgAndApplication("COMMITTE_DECISION", PathPart(claimNo), PathPart(row.p2), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Committe Decision Attachment Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Stores a claim settlement attachment using the shared helper with its own category
        /// constant.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ClaimSettlement")]
        public HttpResponseMessage ClaimSettlement()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);
                string claimNo = row.p1;
                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);
                var item = request.Files[0];
                var fileExtension = Path.GetExtension(item.FileName).ToLower();
                // The category string is passed exactly as written here, so the folder name must
                // match whatever spelling the helper and any reader of these files expect.
                filePath = Z.GetPathWithOrgAndApplication("CLAIM_SETTTLEMENT", PathPart(claimNo), PathPart(row.p2), UploadFileName(item));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Claim Settlement Attachment Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Stores a claim intimation attachment, keyed by p1 and p2 under its own category
        /// constant.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ClaimIntimationAttachment")]
        public HttpResponseMessage ClaimIntimationAttachment()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string claimNo = row.p1;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
              
                var fileExtension = Path.GetExtension(item.FileName).ToLower();

                // The same helper as the committee and settlement actions, which keeps all three
                // claim-related uploads on one path layout.
                filePath = Z.GetPathWithOrgAndApplication("CLAIM_INTIMATION_ATTACHMENT", PathPart(claimNo), PathPart(row.p2), UploadFileName(item));

                ProjectGlobalValues.ValidateFile(item);

                item.SaveAs(filePath);

                return "Claim Attachment Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Stores a claim request requirement attachment, again through the shared category-based
        /// helper.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ClaimRequestReqAttachment")]
        public HttpResponseMessage ClaimRequestReqAttachment()
        {
            HttpRequest request = HttpContext.Current.Request;
            var data = request.Form;
            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string claimNo = row.p1;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];

                var fileExtension = Path.GetExtension(item.FileName).ToLower();

                // The p1 and p2 values are each checked by PathPart before they join the category
                // and the file name.
                filePath = Z.GetPathWithOrgAndApplication("CLAIM_REQUEST_REQ_ATTACHMENT", PathPart(claimNo), PathPart(row.p2), UploadFileName(item));

                ProjectGlobalValues.ValidateFile(item);

                item.SaveAs(filePath);

                return "Claim Attachment Uploaded Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }

        /// <summary>
        /// Stores a general course setup file under the organisation in p1. Unlike the branding
        /// action, no extension restriction applies here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Files")]
        public HttpResponseMessage UploadAttachmentFiles()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];

                var fileExtension = Path.GetExtension(item.FileName).ToLower();
              

                // GetFilesforCourseSetup takes the checked file name and organisation. The file
                // type is left to ValidateFile alone.
                filePath = Z.GetFilesforCourseSetup(UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Files Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);

        }
        /// <summary>
        /// Stores a tax exemption attachment keyed by organisation (p1) and code (p2), using the
        /// code, file name, organisation order.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("TaxExcemption")]
        public HttpResponseMessage UploadAttachmentTaxExcemption()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                string code = row.p2;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // Both segments and the file name pass through PathPart before GetTaxExcemption
                // builds the path.
                filePath = Z.GetTaxExcemption(PathPart(code), UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Tax Excemption Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }
        /// <summary>
        /// Stores a case management attachment keyed by organisation (p1) and code (p2), outside
        /// the proposal flow, with no document lookup.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CaseManagement")]
        public HttpResponseMessage UploadAttachmentCaseManagement()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                string code = row.p2;

                // This action indexes Files[0] without the file count check used by the other
                // actions.
                var item = request.Files[0];
                // GetCaseManagement takes code, file name, organisation, each checked by PathPart.
                filePath = Z.GetCaseManagement(PathPart(code), UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Stores an email detail attachment keyed by organisation (p1) and code (p2), through
        /// GetEmailDetail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("EmailDetail")]
        public HttpResponseMessage UploadAttachmentEmailDetail()
        {
            HttpRequest request = HttpContext.Current.Request;

            var data = request.Form;

            string filePath = string.Empty;

            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModelForPost row = (CommonParamsDataModelForPost)Newtonsoft.Json.JsonConvert.DeserializeObject<CommonParamsDataModelForPost>(data["UploadDataObj"]);

                string org = row.p1;

                string code = row.p2;

                if (request.Files.Count < 1)
                    throw new CustomException(FenleRex.WelneLix.Labels.GeneralMessages.no_file_selected);

                var item = request.Files[0];
                // This uses the same code, file name, organisation order and PathPart checks as
                // the tax exemption and director actions.
                filePath = Z.GetEmailDetail(PathPart(code), UploadFileName(item), PathPart(org));
                ProjectGlobalValues.ValidateFile(item);
                item.SaveAs(filePath);
                return "Tax Excemption Attachment Update Successfully";
            };

            return RestApi.GetResponse(controllerLogic);
        }
    }
}
