/*
 * Handles referral setup endpoints under api/ReferralSetup: custom values, attachment types, and
 * uploading and downloading referral attachments. Attachment paths are built from two reserve
 * words read through CacheManager, a root folder and a referral subfolder. They are then checked
 * by ResolveInsideFolder so the result stays beneath that folder. Upload writes under a
 * per-referral directory that it creates if needed, and download resolves referralId\fileName
 * under the same folder for GetFile to serve.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.RecruitmentApplication;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    [RoutePrefix("api/ReferralSetup")]
    public class ReferralSetupController : ApiController
    {
        private ReferralService Service = new ReferralService();
        RestApiHandler RestApi = new RestApiHandler();
        #region Common Params

        [Authorize]
        [HttpPost]
        [Route("GetCustomValues")]
        public HttpResponseMessage GetCustomValues(CommonParamsDataModelForPost model)
        {
            var LoginLogControllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Only ORG_ID is taken from the posted parameters; the attachment type action
                // below also copies p1 into REFER_ID.
                var record = new ReferralModel();
                record.ORG_ID = model.o;
                return Service.GetCustomValues(record);
            });
            return RestApi.GetResponse(LoginLogControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("{referralId}/UploadAttachment")]
        public HttpResponseMessage UploadAttachment(string referralId)
        {
            var LoginLogControllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                string attchPath = CacheManager.GetReserveWord("REC_REFR_UPLOAD_PATH");
                string folerName = CacheManager.GetReserveWord("REC_REFERRAL_PATH");

                var httpRequest = HttpContext.Current.Request;
                // Throwing inside the delegate leaves the handler to turn this into the error
                // response.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                foreach (string file in httpRequest.Files)
                {
                    var attachedFile = httpRequest.Files[file];

                    // Joins the configured root and subfolder, then places the referral id beneath
                    // them, so id 42 gives a folder such as root\referrals\42. An id that climbs
                    // out of that folder throws before anything is created.
                    string fullPath = ResolveInsideFolder(System.IO.Path.Combine(attchPath, folerName), referralId);
                    bool exists = System.IO.Directory.Exists(fullPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(fullPath);

                    // GetFileName keeps only the last segment of the client-supplied name, so a
                    // name like "a\b\cv.pdf" is saved as cv.pdf inside the referral folder.
                    string fileName = System.IO.Path.GetFileName(attachedFile.FileName);
                    fullPath = fullPath + "\\" + fileName;
                    // Validation happens after the directory is created, so a rejected file can
                    // still leave an empty referral folder behind.
                    ProjectGlobalValues.ValidateFile(attachedFile);
                    attachedFile.SaveAs(fullPath);
                }
                return "Uploaded Successfully";
            });
            return RestApi.GetResponse(LoginLogControllerLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string fileName, string referralId)
        {

            var LoginLogControllerLogic = new RestApiHandler.FileDownload(() => {

                string attchPath = CacheManager.GetReserveWord("REC_REFR_UPLOAD_PATH");
                string folerName = CacheManager.GetReserveWord("REC_REFERRAL_PATH");
                // The file name is joined to the referral id here, and the whole sub-path is
                // checked below against the same base folder used by upload.
                string SubPath = referralId + "\\" + fileName;

                string fullPath = ResolveInsideFolder(System.IO.Path.Combine(attchPath, folerName), SubPath);
                return fullPath;
            });
            return RestApi.GetFile(LoginLogControllerLogic);
        }

        /// <summary>
        /// Returns the absolute form of relativePath under baseFolder, or throws
        /// CustomException("Invalid file path"). An empty base falls back to the current directory.
        /// GetFullPath collapses "..", so with base C:\data\ref, "12\..\..\x.txt" becomes
        /// C:\data\x.txt and is rejected.
        /// </summary>
        private static string ResolveInsideFolder(string baseFolder, string relativePath)
        {
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, relativePath ?? string.Empty));
            // The trailing separator stops a sibling folder from matching by prefix:
            // C:\data\ref2\x would otherwise pass a check against C:\data\ref.
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                root += System.IO.Path.DirectorySeparatorChar;
            // The comparison ignores case. An empty relativePath resolves to the root itself
            // without a trailing separator, so it fails this test and throws.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new CustomException("Invalid file path");
            return full;
        }

        [Authorize]
        [HttpPost]
        [Route("GetAttachmentType")]
        public HttpResponseMessage GetAttachmentType(CommonParamsDataModelForPost model)
        {
            var LoginLogControllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Both fields are copied from the posted parameters before the service looks up
                // attachment types for that referral.
                var record = new ReferralModel();
                record.ORG_ID = model.o;
                record.REFER_ID = model.p1;
                return Service.GetAttachmentType(record);
            });
            return RestApi.GetResponse(LoginLogControllerLogic);
        }

        #endregion
    }
}
