/*
 * Exposes the recruitment-application HTTP endpoints for job openings, applicant details,
 * qualifications, experience, attachments and lookup parameters. Each action wraps its work in a
 * RestApiHandler.ControllerLogic lambda and passes it to RestApi.GetResponse, which returns the
 * HttpResponseMessage. The actions mostly copy route or body values into model objects and hand
 * them to JobOpeningService. The attachment upload is the one action that reads the raw form,
 * writes files to disk and records each one.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.JobOpening;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.RecruitmentApplication;
using FenleRex.WelneLix.Services.SystemParameters;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    [RoutePrefix("api/JobOpeningSetup")]
    public class JobOpeningSetupController : ApiController
    {
        /// <summary>
        /// Created per controller instance and shared by every action that calls JobOpeningService.
        /// </summary>
        private JobOpeningService Service = new JobOpeningService();
        private CountrySetupService countryService = new CountrySetupService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("GetJobOpeningStatus")]
        public HttpResponseMessage GetJobOpeningStatus(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                JobOpeningModel data = new JobOpeningModel();
                // The posted o value becomes the model's ORG_ID, and the status lookup is made
                // with only that field set.
                data.ORG_ID = model.o;
                return Service.GetApplicationStatus(data);
            });

            return RestApi.GetResponse(response);
        }

        [HttpPost, Route("SaveApplicantInfo")]
        public HttpResponseMessage SaveApplicantInfo(ApplicationForm model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveApplicantInfo(model);
            });

            return RestApi.GetResponse(response);
        }

        [HttpPost, Route("SaveApplicantAttach")]
        public HttpResponseMessage SaveApplicantAttach()
        {
            // Reads HttpContext.Current directly because it takes a multipart form, not a bound
            // model.
            RestApiHandler.ControllerLogic SaveApplicantAttach = new RestApiHandler.ControllerLogic(() =>
            {
                HttpRequest httpRequest = HttpContext.Current.Request;
                NameValueCollection request = httpRequest.Form;
                // One EmpAttachment is built from the form and reused for every uploaded file,
                // with FILE_PATH overwritten on each pass. Convert.ToInt32 gives 0 for a missing
                // CANDIDATE_ID and throws FormatException for non-numeric text.
                EmpAttachment empAttachment = new EmpAttachment()
                {
                    ORG_ID = request["ORG_ID"],
                    ATTACHMENT_TYPE = request["ATTACHMENT_TYPE"],
                    CANDIDATE_ID = Convert.ToInt32(request["CANDIDATE_ID"])
                };


                // Enumerating Files yields the form keys, so each key is looked up to get its
                // posted file. If no files are sent, nothing is written, yet the success message
                // is still returned.
                foreach (String file in httpRequest.Files)
                {
                    System.Web.HttpPostedFile postedFile = httpRequest.Files[file];
                    // Called before any directory is created or file saved for this entry.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    // Each candidate gets its own folder named after the id, for example cand_42
                    // for CANDIDATE_ID 42.
                    String basePath = @"C:\AAK\FenleRexTest\Uploads\RecruitmentUploads\CandidateAttachments\cand_" + empAttachment.CANDIDATE_ID;
                    bool exists = System.IO.Directory.Exists(basePath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(basePath);

                    // GetFileName drops any client-side directory part, keeping only the last
                    // segment of the uploaded name.
                    String fileName = Path.GetFileName(postedFile.FileName);
                    basePath = GetPathInFolder(basePath, fileName);

                    // Only the bare file name is stored, not the full path on disk.
                    empAttachment.FILE_PATH = fileName;

                    // The file is written to disk before its record is saved through the service.
                    postedFile.SaveAs(basePath);

                    Service.SaveApplicantAttach(empAttachment);
                }
                return "Attachment saved successfuly";
            });

            return RestApi.GetResponse(SaveApplicantAttach);
        }

        /// <summary>
        /// Resolves name inside folder and throws ArgumentException if the result would land
        /// outside it or on the folder itself.
        /// </summary>
        private static string GetPathInFolder(string folder, string name)
        {
            // Trims any trailing separators and then appends exactly one, so the prefix test below
            // cannot match a sibling folder. For example, "...\cand_5\" does not prefix
            // "...\cand_50\x", but "...\cand_5" would.
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A null name is treated as empty, and GetFullPath collapses ".." segments before the
            // check.
            string fullPath = Path.GetFullPath(Path.Combine(fullFolder, name ?? string.Empty));
            // Case is ignored when comparing prefixes. For example, "..\b.pdf" under
            // "C:\U\cand_5\" resolves to "C:\U\b.pdf" and throws. An empty name resolves to the
            // folder itself, so the length check throws.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == fullFolder.Length)
                throw new ArgumentException("Invalid file name.");
            return fullPath;
        }

        [HttpPost, Route("SaveApplicantQualification")]
        public HttpResponseMessage SaveApplicantQualification(EmpQualification model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SaveApplicantQualification(model);
                return "Qualification Saved Successfuly";
            });

            return RestApi.GetResponse(response);
        }

        

        [HttpPost, Route("SubmitApplication")]
        public HttpResponseMessage SubmitApplication(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                // Passes p1 and p2 through unchanged, and the caller gets a fixed confirmation
                // string.
                Service.SubmitApplication(model.p1, model.p2);
                return "Application Submitted";
            });

            return RestApi.GetResponse(response);
        }

        [HttpPost, Route("DeleteObj")]
        public HttpResponseMessage DeleteObj(String o, String p1, String p2, String p3)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                Service.DeleteObj(o, p1, p2, p3);
                // The confirmation text begins with whatever p3 was sent.
                return p3 + " Deleted Successfuly";
            });

            return RestApi.GetResponse(response);
        }

        [HttpPost, Route("SaveApplicantExperience")]
        public HttpResponseMessage SaveApplicantExperience(EmpExperience model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SaveApplicantExperience(model);
                return "Experience Saved Successfuly";
            });

            return RestApi.GetResponse(response);
        }

        [HttpGet, Route("GetJobDetail")]
        public HttpResponseMessage GetJobDetail(String o, String p1)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                JobOpeningModel data = new JobOpeningModel();
                data.ORG_ID = o;
                // Both route values go through unchanged, so the service receives an unvalidated
                // JOB_OPENING_ID string.
                data.JOB_OPENING_ID = p1;
                return Service.GetJobDetail(data);
            });

            return RestApi.GetResponse(response);
        }

        [HttpGet, Route("GetQualificationDetail")]
        public HttpResponseMessage GetQualificationDetail(String o, String a, String p1)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetQualificationDetail(o, a, p1);
            });

            return RestApi.GetResponse(response);
        }

        [HttpGet, Route("GetExperienceDetail")]
        public HttpResponseMessage GetExperienceDetail(String o, String p1)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetExperienceDetail(o, p1);
            });

            return RestApi.GetResponse(response);
        }

        [HttpGet, Route("GetApplicantAttachment")]
        public HttpResponseMessage GetApplicantAttachment(String o, String a, String p1)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetApplicantAttachment(o, a, p1);
            });

            return RestApi.GetResponse(response);
        }

        [HttpGet, Route("GetFromGeneralParameter")]
        public HttpResponseMessage GetFromGeneralParameter(String o, String p, String s)
        {
            RestApiHandler.ControllerLogic data = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsService CommonParamsService = new CommonParamsService();
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null o or p into 0 and throws on non-numeric text,
                // inside the lambda passed to GetResponse.
                model.OrgId = Convert.ToInt32(o);
                model.AppId = Convert.ToInt32(p);
                model.SetupName = s;
                // Only the exact upper-case setup name RELIGION gets OrderBySeq set to 1. Every
                // other setup name leaves it at the model's default.
                if(model.SetupName== "RELIGION")
                {
                    model.OrderBySeq = 1;
                }
                return CommonParamsService.GetFromGeneralParameter(model);
            });

            return RestApi.GetResponse(data);
        }
    }
}
