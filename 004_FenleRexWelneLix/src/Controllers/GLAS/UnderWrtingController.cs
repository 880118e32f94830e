/*
 * Handles underwriting medical requirements and counter offers. Each action reads the form of the
 * current request directly instead of a bound model and builds a DocumentHeaderModel from the same
 * twelve upper-case keys. Where a requirement model is needed, it adds fields from lower-case keys
 * such as uw_status, then hands the model to UnderWritngService inside a delegate that
 * RestApiHandler runs and wraps into the response. The form is parsed before the delegate is
 * created, so a malformed form throws outside RestApiHandler. UpdateUWStatus also stores one
 * optional attachment under UW_Uploads, in a folder named from the header values, and uses
 * GetPathWithin to keep that folder and the file inside it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;
using Newtonsoft.Json;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class UnderWrtingController : ApiController
    {
        private UnderWritngService UWService = new UnderWritngService();
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("api/UnderWriting/InsertChildRecords")]
        public HttpResponseMessage InsertChildRecords()
        {
            var httpRequest = HttpContext.Current.Request;
            var req = httpRequest.Form;
            // Each of the twelve keys must be present, because the collection returns null for a
            // missing key and ToString then throws NullReferenceException. ORG_ID and BRANCH_ID
            // must also parse as integers.
            var header = new DocumentHeaderModel
            {
                OrgId = Convert.ToInt32(req["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(req["BRANCH_ID"].ToString()),
                MainProductCode = req["PRODUCT_CODE"].ToString(),
                SubProductCode = req["SUB_PRODUCT_CODE"].ToString(),
                InsuType = req["TAKAFUL_TYPE"].ToString(),
                DocType = req["DOCUMENT_TYPE"].ToString(),
                DocNo = req["DOCUMENT_NO"].ToString(),
                RecordType = req["RECORD_TYPE"].ToString(),
                Year = req["DOCUMENT_YEAR"].ToString(),
                IssueCount = req["ISSUE_COUNT"].ToString(),
                ApplicationId = req["APPLICATION_ID"].ToString(),
                EndorsementNo = req["ENDORSEMENT_NO"].ToString()
            };
            var model = new UnderwritingMedicalRequirementsDataModel();
            model.Header = header;
            // These fields are read without ToString, so a missing key leaves the property null
            // instead of throwing.
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            // Only the service call and the fixed success message run inside RestApiHandler.
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                UWService.InsertChildRecords(model);
                return "Medical Requirement Status Updated  Successfully";
            });
            return RestApi.GetResponse(response);
        }


        [Authorize]
        [HttpPost]
        [Route("api/UnderWriting/UpdateParentStatus")]
        public HttpResponseMessage UpdateParentStatus()
        {
            var httpRequest = HttpContext.Current.Request;
            var req = httpRequest.Form;
            // Same form layout as InsertChildRecords; only the service method called differs.
            var header = new DocumentHeaderModel
            {
                OrgId = Convert.ToInt32(req["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(req["BRANCH_ID"].ToString()),
                MainProductCode = req["PRODUCT_CODE"].ToString(),
                SubProductCode = req["SUB_PRODUCT_CODE"].ToString(),
                InsuType = req["TAKAFUL_TYPE"].ToString(),
                DocType = req["DOCUMENT_TYPE"].ToString(),
                DocNo = req["DOCUMENT_NO"].ToString(),
                RecordType = req["RECORD_TYPE"].ToString(),
                Year = req["DOCUMENT_YEAR"].ToString(),
                IssueCount = req["ISSUE_COUNT"].ToString(),
                ApplicationId = req["APPLICATION_ID"].ToString(),
                EndorsementNo = req["ENDORSEMENT_NO"].ToString()
            };
            var model = new UnderwritingMedicalRequirementsDataModel();
            model.Header = header;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                UWService.UpdateParentStatus(model);
                return "Medical Requirement Status Updated  Successfully";
            });
            return RestApi.GetResponse(response);
        }


        [Authorize]
        [HttpPost]
        [Route("api/UnderWriting/AddUWRequirement")]
        public HttpResponseMessage AddUWRequirement()
        {
            var httpRequest = HttpContext.Current.Request;
            var req = httpRequest.Form;
            // Same header keys as the actions above, plus optional service_provider and is_update
            // fields.
            var header = new DocumentHeaderModel
            {
                OrgId = Convert.ToInt32(req["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(req["BRANCH_ID"].ToString()),
                MainProductCode = req["PRODUCT_CODE"].ToString(),
                SubProductCode = req["SUB_PRODUCT_CODE"].ToString(),
                InsuType = req["TAKAFUL_TYPE"].ToString(),
                DocType = req["DOCUMENT_TYPE"].ToString(),
                DocNo = req["DOCUMENT_NO"].ToString(),
                RecordType = req["RECORD_TYPE"].ToString(),
                Year = req["DOCUMENT_YEAR"].ToString(),
                IssueCount = req["ISSUE_COUNT"].ToString(),
                ApplicationId = req["APPLICATION_ID"].ToString(),
                EndorsementNo = req["ENDORSEMENT_NO"].ToString()
            };
            var model = new UnderwritingMedicalRequirementsDataModel();
            model.Header = header;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            // service_provider is optional: when absent or empty the model keeps its default,
            // otherwise the value must be an integer.
            if (!string.IsNullOrEmpty(httpRequest.Form["service_provider"]))
                model.ServiceProvider = Convert.ToInt32(httpRequest.Form["service_provider"]);
            // Convert.ToBoolean accepts "true" or "false" in any case, turns a missing key into
            // false and throws FormatException on other text.
            model.is_update = Convert.ToBoolean(httpRequest.Form["is_update"]);
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                UWService.InsertUWRequirment(model);
                return "Medical Requirement Status Updated  Successfully";
            });
            return RestApi.GetResponse(response);
        }


        [Authorize]
        [HttpPost]
        [Route("api/UnderWriting/UpdateUWStatus")]
        public HttpResponseMessage UpdateUWStatus()
        {
            // Physical UW_Uploads folder, used only when a file is posted.
            var newpath = System.Web.HttpContext.Current.Server.MapPath("~/UW_Uploads");
            var httpRequest = HttpContext.Current.Request;
            var FileName = "";
            var req = httpRequest.Form;
            var header = new DocumentHeaderModel
            {
                OrgId = Convert.ToInt32(req["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(req["BRANCH_ID"].ToString()),
                MainProductCode = req["PRODUCT_CODE"].ToString(),
                SubProductCode = req["SUB_PRODUCT_CODE"].ToString(),
                InsuType = req["TAKAFUL_TYPE"].ToString(),
                DocType = req["DOCUMENT_TYPE"].ToString(),
                DocNo = req["DOCUMENT_NO"].ToString(),
                RecordType = req["RECORD_TYPE"].ToString(),
                Year = req["DOCUMENT_YEAR"].ToString(),
                IssueCount = req["ISSUE_COUNT"].ToString(),
                ApplicationId = req["APPLICATION_ID"].ToString(),
                EndorsementNo = req["ENDORSEMENT_NO"].ToString()
            };
            var model = new UnderwritingMedicalRequirementsDataModel();
            model.Header = header;
            model.Status = httpRequest.Form["uw_status"];
            model.Remarks = httpRequest.Form["uw_remarks"];
            model.Code = httpRequest.Form["uw_code"];
            // Unlike the other actions, this one also reads uw_dtl_code into DetailCode.
            model.DetailCode = httpRequest.Form["uw_dtl_code"];
            model.ItemNo = httpRequest.Form["item_no"];
            // Only the first posted file is handled. With no files, FilePath stays unset and only
            // the status update goes to the service.
            if (httpRequest.Files.Count > 0)
            {
                var folderExists = Directory.Exists(newpath);
                if (!folderExists)
                    Directory.CreateDirectory(newpath);
                // Joins thirteen values with "-" in this order: org, branch, product, takaful
                // type, doc type, doc no, record type, year, issue count, endorsement, application
                // id, sub product and item no. Values 1, 2, P, T, D, 9, R, Y, 0, E, A, S and 3
                // give "1-2-P-T-D-9-R-Y-0-E-A-S-3".
                var FolderName = model.Header.OrgId + "-" + model.Header.BranchId + "-" + model.Header.MainProductCode + "-" + model.Header.InsuType + "-" + model.Header.DocType + "-" + model.Header.DocNo + "-" + model.Header.RecordType + "-" + model.Header.Year + "-" + model.Header.IssueCount + "-" + model.Header.EndorsementNo + "-" + model.Header.ApplicationId + "-" + model.Header.SubProductCode + "-" + model.ItemNo;
                // The folder name is built from form text, so GetPathWithin answers 400 for values
                // that resolve outside UW_Uploads.
                newpath = GetPathWithin(newpath, FolderName);
                if (!Directory.Exists(newpath))
                {
                    Directory.CreateDirectory(newpath);
                }
                FileName = Path.GetFileName(httpRequest.Files[0].FileName);
                var postedFile = httpRequest.Files[0];
                // The file is checked by ProjectGlobalValues.ValidateFile before SaveAs writes
                // anything, though the folder has already been created.
                ProjectGlobalValues.ValidateFile(postedFile);
                // Saved under the client's bare file name, so two uploads with the same name for
                // one requirement go to the same path.
                postedFile.SaveAs(GetPathWithin(newpath, FileName));
                // Stores a site-relative path built from the folder name and the file name, not
                // the physical path.
                model.FilePath = "/UW_Uploads/" + FolderName + "//" + FileName;
            }
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                UWService.UpdateUnerWritingStatus(model);
                return "Medical Requirement Status Updated  Successfully";
            });
            return RestApi.GetResponse(response);
        }

        [Authorize]
        [HttpPost]
        [Route("api/UnderWriting/GenerateCounterOffer")]
        public HttpResponseMessage GenerateCounterOffer()
        {
            var httpRequest = HttpContext.Current.Request;
            var req = httpRequest.Form;
            // The counter offer header also takes ItemNo from item_no, which must parse as an
            // integer.
            var DocObj = new DocumentHeaderModel
            {
                OrgId = Convert.ToInt32(req["ORG_ID"].ToString()),
                BranchId = Convert.ToInt32(req["BRANCH_ID"].ToString()),
                MainProductCode = req["PRODUCT_CODE"].ToString(),
                SubProductCode = req["SUB_PRODUCT_CODE"].ToString(),
                InsuType = req["TAKAFUL_TYPE"].ToString(),
                DocType = req["DOCUMENT_TYPE"].ToString(),
                DocNo = req["DOCUMENT_NO"].ToString(),
                RecordType = req["RECORD_TYPE"].ToString(),
                Year = req["DOCUMENT_YEAR"].ToString(),
                IssueCount = req["ISSUE_COUNT"].ToString(),
                ApplicationId = req["APPLICATION_ID"].ToString(),
                EndorsementNo = req["ENDORSEMENT_NO"].ToString(),
                ItemNo = Convert.ToInt32(req["item_no"].ToString()),
            };

            // Only the counter-offer generation and its success message run inside RestApiHandler.
            var response = new RestApiHandler.ControllerLogic(() =>
            {
                UWService.GenerateCounterOffer(DocObj);
                return "Genrate Counter Letter  Successfully";
            });
            return RestApi.GetResponse(response);
        }

        /// <summary>
        /// Resolves name against baseFolder and answers 400 Bad Request unless the absolute result
        /// starts with that folder plus a separator, ignoring case. A name such as "..\x" that
        /// climbs out of UW_Uploads is rejected, and a null name yields the folder itself.
        /// </summary>
        private static string GetPathWithin(string baseFolder, string name)
        {
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(root, name ?? string.Empty));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new HttpResponseException(HttpStatusCode.BadRequest);
            return fullPath;
        }
    }
}
