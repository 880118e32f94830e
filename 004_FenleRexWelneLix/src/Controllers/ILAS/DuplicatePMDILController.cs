/*
 * Backs the duplicate-PMD screens with a search lookup, loading of a chosen document's header,
 * reads of saved header, attachment, note and lock data for a process, and clear, unlock and
 * cancel actions. It also provides attachment and zipped bundle downloads. Several actions map the
 * generic post model into a CommonParamsDataModel, DocumentHeaderModelILAS or
 * DuplicatePMDILDataModel, while clear, unlock, cancel and SentReportBundle take typed models
 * directly. Most calls run inside a delegate given to the shared RestApi handler, but the two
 * bundle downloads build their zip responses themselves. Attachment downloads resolve a path under
 * the configured upload folder and reject any path that resolves outside it.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.Reports;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/DuplicatePMDIL")]
    public class DuplicatePMDILController : ApiController
    {
        DuplicatePMDILService Service = new DuplicatePMDILService();
        ReportZipService ReportService = new ReportZipService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {


                // Every lookup slot is decoded in place before any conversion, because the mapping
                // below reads the decoded values. Converting first would parse the encoded text
                // instead.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                // Only the exact string "Y" in p5 sets IsVoucherDateSelected, so "y", "N" or null
                // all give false. The slots o, p1, p2, p7 and p8 must be numeric for
                // Convert.ToInt32.
                CommonParamsDataModel model = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(PostModel.o),
                    BranchId = Convert.ToInt32(PostModel.p1),
                    AppId = Convert.ToInt32(PostModel.p2),
                    FromDate = PostModel.p3,
                    ToDate = PostModel.p4,
                    IsVoucherDateSelected = PostModel.p5 == "Y" ? true : false,
                    DocNo = PostModel.p6,
                    MainProductCode = Convert.ToInt32(PostModel.p7),
                    ChannelId = Convert.ToInt32(PostModel.p8),
                };

                return Service.GetLookUp(model);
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
                // This mapping differs from DocHistoryController: here p4 is the sub product, p5
                // InsuType, p6 DocType and p12 DocNo. The same post body cannot serve both
                // controllers without reordering its slots.
                DocumentHeaderModelILAS Params = new DocumentHeaderModelILAS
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
                // The lookup goes to a new ProposalEntryService rather than this controller's
                // DuplicatePMDILService.
                return new ProposalEntryService().GetDocSelectedInfo(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetHeaderSavedData")]
        public HttpResponseMessage GetHeaderSavedData(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // The saved-data, attachment, lock-flag and notes actions share this mapping: o is
                // ORG_ID, p1 is BRANCH_ID and p2 is PROCESS_ID, each converted with
                // Convert.ToInt32.
                DuplicatePMDILDataModel _post = new DuplicatePMDILDataModel();
                _post.ORG_ID = System.Convert.ToInt32(record.o);
                _post.BRANCH_ID = System.Convert.ToInt32(record.p1);
                _post.PROCESS_ID = System.Convert.ToInt32(record.p2);

                return Service.GetHeaderSavedData(_post);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedAttachments")]
        public HttpResponseMessage GetSavedAttachments(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                DuplicatePMDILDataModel _post = new DuplicatePMDILDataModel();
                _post.ORG_ID = System.Convert.ToInt32(record.o);
                _post.BRANCH_ID = System.Convert.ToInt32(record.p1);
                _post.PROCESS_ID = System.Convert.ToInt32(record.p2);

                return Service.GetSavedAttachments(_post);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("ClearDuplicatePMD")]
        public HttpResponseMessage ClearDuplicatePMD(DuplicatePMDILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Any value the service call returns is not used. The fixed message is returned
                // only when the call completes without throwing; an exception leaves the delegate
                // before the message line.
                Service.ClearDuplicatePMD(model);

                return "Duplicate PMD Cleared Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UnLockDuplicatePMD")]
        public HttpResponseMessage UnLockDuplicatePMD(DuplicatePMDILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // As with clearing, the success text is reached only if UnLockDuplicatePMD returns
                // normally. This message ends with a trailing space.
                Service.UnLockDuplicatePMD(model);

                return "Duplicate PMD UnLocked Successfully ";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CancelDuplicatePMD")]
        public HttpResponseMessage CancelDuplicatePMD(DuplicatePMDILDataModel model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Cancel follows the same pattern: the posted model goes to the service as-is, and
                // a fixed message confirms completion.
                Service.CancelDuplicatePMD(model);

                return "Duplicate PMD Cancelled Successfully";
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckLockFlag")]
        public HttpResponseMessage CheckLockFlag(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Uses the same o/p1/p2 mapping as GetHeaderSavedData.
                DuplicatePMDILDataModel _post = new DuplicatePMDILDataModel();
                _post.ORG_ID = System.Convert.ToInt32(record.o);
                _post.BRANCH_ID = System.Convert.ToInt32(record.p1);
                _post.PROCESS_ID = System.Convert.ToInt32(record.p2);

                return Service.CheckLockFlag(_post);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("DownloadDocClientAttachment")]
        public HttpResponseMessage DownloadDocClientAttachment(string FileName, string refno)
        {
            // This delegate returns a file path rather than file data, and the path is handed to
            // RestApi.GetFile.
            RestApiHandler.FileDownload controllerLogic = () =>
            {
                var uploadPath = ProjectGlobalValues.GetFilingUploadPath();
                // Path.Combine discards the upload folder and refno when FileName is an absolute
                // path, and ".." segments survive combining, so the combined path must be checked
                // before it is returned. A null refno or FileName makes Combine throw
                // ArgumentNullException.
                var filename = System.IO.Path.Combine(uploadPath,refno ,FileName);
                if (!IsInsideFolder(uploadPath, filename))
                {
                    throw new ArgumentException("Invalid file name.");
                }
                return filename;
            };
            return RestApi.GetFile(controllerLogic);
        }


        private static bool IsInsideFolder(string folder, string path)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            var pathFull = System.IO.Path.GetFullPath(path);
            return pathFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedNotes")]
        public HttpResponseMessage GetSavedNotes(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                DuplicatePMDILDataModel _post = new DuplicatePMDILDataModel();
                _post.ORG_ID = System.Convert.ToInt32(record.o);
                _post.BRANCH_ID = System.Convert.ToInt32(record.p1);
                _post.PROCESS_ID = System.Convert.ToInt32(record.p2);

                return Service.GetSavedNotes(_post);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SentReportBundle")]
        public HttpResponseMessage SentReportBundle(DocumentHeaderModelILAS record)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Publishing is handed to the static ReportBundleService.ReportPublish with true
                // as its second argument, and the posted header is passed through unchanged.
                return ReportBundleService.ReportPublish(record, true);
            };
            return RestApi.GetResponse(controllerLogic);
        }

        #region BUNDLE CODES



        [Authorize]
        [HttpPost]
        [Route("DownloadBundle")]
        public HttpResponseMessage DownloadBundle(DocumentHeaderModelILAS model)
        {

            // This action is not wrapped in RestApi, so it builds the response itself, and any
            // exception from DownloadBundle propagates out of the action.
            var key = ReportBundleService.DownloadBundle(model, false);

            // A non-null byte array becomes a zip attachment. A null result still returns 200 but
            // with no content, so callers must check for an empty body rather than the status
            // code.
            if (key != null)
            {
                var result = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new ByteArrayContent(key)
                };
                result.Content.Headers.ContentDisposition =
                    new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                // The file name is built from DocNo: DocNo A123 gives DocForA123.zip, and a null
                // DocNo gives DocFor.zip.
                result.Content.Headers.ContentDisposition.FileName = "DocFor" + model.DocNo + ".zip";
                result.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                return result;
            }
            else
            {

                var empty = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = null                    
                };
                return empty;
            }

        }
        [Authorize]
        [HttpPost]
        [Route("DownloadBundleForDuplicatePMD")]
        public HttpResponseMessage DownloadBundleForDuplicatePMD(DocumentHeaderModelILAS model)
        {
            // Has the same response shape as DownloadBundle, but uses the duplicate-PMD bundle
            // method, which takes only the model.
            var key = ReportBundleService.DownloadBundleForDuplicatePMD(model);
            if (key != null)
            {
                var result = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new ByteArrayContent(key)
                };
                result.Content.Headers.ContentDisposition =
                    new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                result.Content.Headers.ContentDisposition.FileName = "DocFor" + model.DocNo + ".zip";
                result.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                return result;
            }
            else
            {
                var empty = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = null
                };
                return empty;
            }

        }
        #endregion
    }
}
