/*
 * Handles candidate setup for recruitment under api/CandidateSetup, and every route requires an
 * authenticated caller. Most actions map the short posted DTO fields (o, p1 and so on) onto a
 * CandidateModel, InterviewModel or CommonParamsDataModel and pass it to CandidateService inside a
 * ControllerLogic delegate, which RestApi.GetResponse turns into the response. The grid and export
 * actions first decode selected fields with RestApiHandler.GetDecodedValue, convert them to typed
 * values and run Sanitizer.SanitizeObject before querying. Uploads are written beneath a fixed
 * base directory in one folder per candidate, and IsDirectChild checks both the folder path and
 * each file path. Downloads get their path from CandidateService.GetUploadPath.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Candidate;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.Candidate;
using FenleRex.WelneLix.CalvoVio;
using Labels = FenleRex.WelneLix.Labels;

namespace FenleRex.WelneLix.Controllers.Candidate
{
    [RoutePrefix("api/CandidateSetup")]
    public class CandidateSetupController : ApiController
    {
        private CandidateService Service = new CandidateService();
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("GetOrgParameterNew")]
        public HttpResponseMessage GetOrgParameterNew(BaseDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetOrgParameterNew(model);
            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("{candidateId}/UploadAttachment")]
        public HttpResponseMessage UploadAttachment(string candidateId)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // The files are read from HttpContext.Current.Request; the action takes only
                // candidateId from the route.
                HttpRequest request = HttpContext.Current.Request;
                // An upload with no files throws the labelled no-file message before any folder is
                // created.
                if (request.Files.Count < 1)
                {
                    throw new CustomException (Labels.Analysis.CompanyFiling.no_file_selected);
                }

                // Enumerating request.Files yields the form field keys, and each key is then used
                // to fetch its posted file.
                foreach (string file in request.Files)
                {
                    var postedFile = request.Files[file];
            
                    // The base directory and candidate folder are rebuilt on every pass, so
                    // reassigning filePath further down does not affect later files.
                    string baseDir = System.IO.Path.GetFullPath("C:\\AAK\\FenleRexTest\\Uploads\\RecruitmentUploads\\CandidateAttachments");
                    // GetFullPath resolves any separators or ".." in candidateId. For example, "7"
                    // gives ...\CandidateAttachments\cand_7, while "7\..\..\x" resolves to
                    // ...\RecruitmentUploads\x and fails the check below.
                    string filePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, "cand_" + candidateId));
                    // The candidate folder must sit directly inside the base directory; otherwise
                    // "Invalid candidate" is thrown before anything is created on disk.
                    if (!IsDirectChild(baseDir, filePath))
                        throw new CustomException("Invalid candidate");
                    // The folder is created only when it is missing, so one candidate's uploads
                    // collect in the same folder.
                    bool exists = System.IO.Directory.Exists(filePath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(filePath);
                    // If ValidateFile throws, the candidate folder created above stays on disk,
                    // and files saved on earlier passes stay as well.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    // Only the last segment of the name the client sent is kept; for example,
                    // "C:\docs\cv.pdf" becomes "cv.pdf".
                    string fileName = System.IO.Path.GetFileName(postedFile.FileName);
                    string targetPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(filePath, fileName));
                    // A name that comes out empty, such as one ending in a separator, or a
                    // resolved path that is not directly inside the candidate folder, is rejected
                    // before saving.
                    if (string.IsNullOrEmpty(fileName) || !IsDirectChild(filePath, targetPath))
                        throw new CustomException("Invalid file name");
                    filePath = targetPath;
                    postedFile.SaveAs(filePath);
                }
                // This text is returned only after every posted file is saved; an exception on one
                // file stops the loop, and files saved before it remain.
                return "Uploaded Successfully";
            });

            return RestApi.GetResponse(controller);
        }

        /// <summary>
        /// Takes the directory part of fullPath and compares it with parentDir, ignoring case and
        /// trailing separators. For example, with parent C:\A\B, C:\A\B\cand_1 gives true and
        /// C:\A\B\x\cand_1 gives false. A root path has a null directory part and gives false. The
        /// inputs are not normalised here, so callers pass them through GetFullPath first.
        /// </summary>
        private static bool IsDirectChild(string parentDir, string fullPath)
        {
            string parent = System.IO.Path.GetDirectoryName(fullPath);
            return parent != null && string.Equals(
                parent.TrimEnd(System.IO.Path.DirectorySeparatorChar),
                parentDir.TrimEnd(System.IO.Path.DirectorySeparatorChar),
                StringComparison.OrdinalIgnoreCase);
        }


        [Authorize]
        [HttpGet]
        [Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string fileName, string candidateId)
        {
            // Downloads use the FileDownload delegate and RestApi.GetFile; candidateId and
            // fileName go to the static GetUploadPath exactly as received.
            var controller = new RestApiHandler.FileDownload(() =>
            {
                return CandidateService.GetUploadPath(candidateId, fileName);
            });

            return RestApi.GetFile(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("GetAttachmentType")]
        public HttpResponseMessage GetAttachmentType(CommonParamsOrgDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // Here o and p1 map straight to ORG_ID and CANDIDATE_ID without the decoding used
                // by the grid actions.
                var obj = new CandidateModel()
                {
                    ORG_ID = model.o,
                    CANDIDATE_ID = model.p1,
                };
                return Service.GetAttachmentType(obj);
            });

            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("GetApplicationAttachment")]
        public HttpResponseMessage GetApplicationAttachment(CommonParamsOrgDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                var obj = new CandidateModel()
                {
                    ORG_ID = model.o,
                    CANDIDATE_ID = model.p1,
                };
                return Service.GetApplicationAttachment(obj);
            });

            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("GetInterviewers")]
        public HttpResponseMessage GetInterviewers(CommonParamsOrgDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // In this action p1 is read as the interview ID rather than a candidate ID.
                var obj = new InterviewModel()
                {
                    ORG_ID = model.o,
                    INTERVIEW_ID = model.p1,
                };
                return Service.GetInterviewers(obj);
            });

            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("GetEmployees")]
        public HttpResponseMessage GetEmployees(BaseDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetEmployees(model);
            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEmployeeList")]
        public HttpResponseMessage GetEmployeeList(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // Only the org ID is set, and every other CandidateModel field keeps its default.
                var obj = new CandidateModel()
                {
                    ORG_ID = record.o
                };
                return Service.GetEmployeeList(obj);
            });

            return RestApi.GetResponse(controller);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEmployeeSubordList")]
        public HttpResponseMessage GetEmployeeSubordList(CommonParamsOrgDTO record)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // The raw org value is passed directly, with no model built around it.
                return Service.GetEmployeeSubordinates(record.o);
            });

            return RestApi.GetResponse(controller);
        }




        [Authorize]
        [HttpPost]
        [Route("GetGridData")]
        public HttpResponseMessage GetGridData(CommonParamsDataModelForPost PostModel)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // postmodel decode
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                // p1, p5, p7, p10 and p11 are not decoded, so p10 and p11 are used below exactly
                // as posted.
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);

                // service model
                var model = new CommonParamsDataModel()
                {
                    OrgId = Convert.ToInt32(PostModel.o),
                    AppId = Convert.ToInt32(PostModel.p2),
                    FromDate = PostModel.p3,
                    ToDate = PostModel.p4,
                    CandidateId = PostModel.p6,
                    IsVoucherDateSelected = PostModel.p8 == "Y" ? true : false,
                    IsCandidateSelected = PostModel.p9 == "Y" ? true : false,
                    IsJobSelected = PostModel.p10 == "Y" ? true : false,
                    JobId = Convert.ToInt32(PostModel.p11)
                };
                // By this point OrgId, AppId and JobId have come from Convert.ToInt32, which turns
                // null into 0 and throws on non-numeric text. Each flag is true only for exactly
                // "Y", so "y" or null reads as false.
                Sanitizer.SanitizeObject(model);

                return Service.GetGridData(model);
            });

            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("GetScreeningGrid")]
        public HttpResponseMessage GetScreeningGrid(CommonParamsDataModelForPost PostModel)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // postmodel decode
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                // In this grid p6 is the job ID and p9 is the job flag, unlike GetGridData where
                // p6 is the candidate and p11 the job; no candidate filter is set.
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);

                // service model
                var model = new CommonParamsDataModel()
                {
                    OrgId = Convert.ToInt32(PostModel.o),
                    AppId = Convert.ToInt32(PostModel.p2),
                    FromDate = PostModel.p3,
                    ToDate = PostModel.p4,
                    JobId = Convert.ToInt32(PostModel.p6),
                    IsVoucherDateSelected = PostModel.p8 == "Y" ? true : false,
                    IsJobSelected = PostModel.p9 == "Y" ? true : false,
                };
                Sanitizer.SanitizeObject(model);

                return Service.GetScreeningGrid(model);
            });

            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("GetQualifGridData")]
        public HttpResponseMessage GetQualifGridData(CommonParamsOrgDTO model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                var obj = new CandidateModel()
                {
                    ORG_ID = model.o,
                    CANDIDATE_ID = model.p1
                };
                return Service.GetQualifGridData(obj);
            });

            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("MarkCandidateIrrelevant")]
        public HttpResponseMessage MarkCandidateIrrelevant(CommonParamsDataModelForPost model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // Of the posted model, only o and p1 are read, and neither is decoded; the fixed
                // message is returned once the service call completes without throwing.
                var obj = new CandidateModel()
                {
                    ORG_ID = model.o,
                    CANDIDATE_ID = model.p1,
                };
                Service.MarkCandidateIrrelevant(obj);
                return "Candidate Marked Irrelevant Successfuly";
            });

            return RestApi.GetResponse(controller);
        }


        [Authorize]
        [HttpPost]
        [Route("MarkCandidateRelevant")]
        public HttpResponseMessage MarkCandidateRelevant(CommonParamsDataModelForPost model)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                var obj = new CandidateModel()
                {
                    ORG_ID = model.o,
                    CANDIDATE_ID = model.p1,
                };
                // This is the same o and p1 mapping as MarkCandidateIrrelevant, followed by the
                // reverse service call.
                Service.MarkCandidateRelevant(obj);
                return "Candidate Marked Relevant Successfuly";
            });

            return RestApi.GetResponse(controller);
        }



        [Authorize]
        [HttpPost]
        [Route("GetExportToExcelData")]
        public HttpResponseMessage GetExportToExcelData(CommonParamsDataModelForPost PostModel)
        {
            var controller = new RestApiHandler.ControllerLogic(() =>
            {
                // postmodel decode
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                // The export maps its fields differently: p8 is the job ID, and p9 to p11 go
                // through Convert.ToBoolean, which takes "True" or "False" in any case, turns null
                // into false and throws on "Y". p10 and p11 are not decoded.
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);

                // service model
                var model = new CommonParamsDataModel()
                {
                    OrgId = Convert.ToInt32(PostModel.o),
                    AppId = Convert.ToInt32(PostModel.p2),
                    FromDate = PostModel.p3,
                    ToDate = PostModel.p4,
                    CandidateId = PostModel.p6,
                    JobId = Convert.ToInt32(PostModel.p8),
                    IsVoucherDateSelected = Convert.ToBoolean(PostModel.p9),
                    IsCandidateSelected = Convert.ToBoolean(PostModel.p10),
                    IsJobSelected = Convert.ToBoolean(PostModel.p11),
                };
                // Sanitising runs on the typed model right before the export query, as in the two
                // grid actions.
                Sanitizer.SanitizeObject(model);
                return Service.GetExportToExcelData(model);
            });

            return RestApi.GetResponse(controller);
        }


    }
}
