/*
 * Exposes assessment and recruitment-dashboard queries, feedback and admin-decision saving, and
 * assessment attachment upload and download as authorized Web API routes under
 * api/AssessmentSetup. Most actions either copy the generic o, a and p1–p4 fields of
 * CommonParamsDataModelForPost into an AssessmentModel or pass o straight through. They hand the
 * work to AssessmentService inside a ControllerLogic delegate that goes to
 * RestApiHandler.GetResponse to build the reply. Attachment actions build disk paths from the
 * REC_UPLOAD_PATH and REC_ASSESSMENT_PATH reserve words plus the assessment id. Every path segment
 * taken from the request passes through GetPathInFolder before any file is touched.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.RecruitmentApplication;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    [RoutePrefix("api/AssessmentSetup")]
    public class AssessmentSetupController : ApiController
    {
        /// <summary>
        /// Web API creates a controller per request, so each request gets its own AssessmentService
        /// and RestApiHandler and these fields are not shared between requests.
        /// </summary>
        private AssessmentService Service = new AssessmentService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("GetCandidateAssessment")]
        public HttpResponseMessage GetCandidateAssessment(CommonParamsDataModelForPost model)
        {
            // The model mapping happens inside the delegate handed to GetResponse, so a failure
            // while reading model, such as a null body, is raised inside that delegate rather than
            // before it.
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                // Here p1 goes to INTERVIEWR_ID, unlike GetSubmittedCandidateAssessment where p1
                // fills INTERVIEW_ID.
                obj.INTERVIEWR_ID = model.p1;
                return Service.GetCandidateAssessment(obj);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetSubmittedCandidateAssessment")]
        public HttpResponseMessage GetSubmittedCandidateAssessment(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                // p1, p2 and p3 fill INTERVIEW_ID, CANDIDATE_ID and POSTING_TITLE in that order,
                // so the client must send them in this positional order; the parameter names carry
                // no meaning of their own.
                obj.INTERVIEW_ID = model.p1;
                obj.CANDIDATE_ID = model.p2;
                obj.POSTING_TITLE = model.p3;
                return Service.GetSubmittedCandidateAssessment(obj);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetJobTimeToFill")]
        public HttpResponseMessage GetJobTimeToFill(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                // This and the other dashboard metric calls below use only o; any other fields the
                // client sends are ignored.
                return Service.GetJobTimeToFill(model.o);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetUpcomingInterviews")]
        public HttpResponseMessage GetUpcomingInterviews(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetUpcomingInterviews(model.o);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetTimeToHire")]
        public HttpResponseMessage GetTimeToHire(CommonParamsDataModelForPost model)
        {            
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetTimeToHire(model.o);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetOfferRateAndJobAge")]
        public HttpResponseMessage GetOfferRateAndJobAge(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetOfferRateAndJobAge(model.o);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetCompletedInterviews")]
        public HttpResponseMessage GetCompletedInterviews(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {                
                // This is the one dashboard metric call that also forwards a, as the service's
                // second argument.
                return Service.GetCompletedInterviews(model.o, model.a);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetRecruitementDashboardHeader")]
        public HttpResponseMessage GetRecruitementDashboardHeader(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetRecruitementDashboardHeader(model.o);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetAssessmentDashboard")]
        public HttpResponseMessage GetAssessmentDashboard(CommonParamsDataModelForPost model)
        {            
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                // a fills APPLICATION_ID and p1 fills POSTING_TITLE, and both are passed on
                // together with ORG_ID.
                obj.APPLICATION_ID = model.a;
                obj.POSTING_TITLE = model.p1;
                return Service.GetAssessmentDashboard(obj);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("CustomQueryAssessmentQuestion")]
        public HttpResponseMessage CustomQueryAssessmentQuestion(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                // CustomQueryAssessmentQuestion, GetAssessmentQuestion and GetAttachmentType all
                // build the same ORG_ID and ASSESSMENT_ID pair from o and p1, and differ only in
                // the service method they call.
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                obj.ASSESSMENT_ID = model.p1;
                return Service.CustomQueryAssessmentQuestion(obj);
            });

            return RestApi.GetResponse(response);
        }

        /// <summary>
        /// Takes a full AssessmentModel from the body instead of the generic parameter model, so
        /// the client posts the feedback record itself.
        /// </summary>
        [Authorize, HttpPost, Route("SaveFeedbackQuestionAnswer")]
        public HttpResponseMessage SaveFeedbackQuestionAnswer(AssessmentModel record)
        {
            // Declares a local RestApiHandler that hides the field of the same name for this
            // action; SaveAdminDecision and GetFeedbackAnswers repeat this pattern.
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() => 
            {                
                Service.SaveFeedbackQuestionAnswer(record);
                // The reply depends only on SUBMIT, compared case-sensitively: exactly "Y" gives
                // the submitted message, while "y", null or any other value gives the saved
                // message. The save runs first, so a message is returned only if it completes
                // without throwing.
                if (record.SUBMIT == "Y")
                    return "Feedback submitted Successfully";
                else
                    return "Feedback saved Successfully";
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("SaveAdminDecision")]
        public HttpResponseMessage SaveAdminDecision(AssessmentModel record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SaveAdminDecision(record);
                // The record goes to the service unchanged, and the reply is a fixed confirmation
                // string rather than data from the save.
                return "Decision Saved.";
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetFeedbackAnswers")]
        public HttpResponseMessage GetFeedbackAnswers(CommonParamsDataModelForPost record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = record.o;
                obj.ASSESSMENT_ID = record.p1;
                obj.CANDIDATE_ID = record.p2;
                // p1 to p4 map to ASSESSMENT_ID, CANDIDATE_ID, INTERVIEWR_ID and INTERVIEW_ID; if
                // the client swaps p3 and p4, the query silently runs with the wrong ids.
                obj.INTERVIEWR_ID = record.p3;
                obj.INTERVIEW_ID = record.p4;

                return Service.GetFeedbackAnswers(obj);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetAssessmentQuestion")]
        public HttpResponseMessage GetAssessmentQuestion(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                obj.ASSESSMENT_ID = model.p1;
                return Service.GetAssessmentQuestion(obj);
            });

            return RestApi.GetResponse(response);
        }


        #region Attachment
        /// <summary>
        /// AssessmentId comes from the URL segment and is checked by GetPathInFolder just like a
        /// file name, so a value such as ".." that would resolve outside the assessment root is
        /// refused.
        /// </summary>
        [Authorize, HttpPost, Route("{AssessmentId}/UploadAttachment")]
        public HttpResponseMessage UploadAttachment(string AssessmentId)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                // Both reserve words are read on every call, and the assessment folder is their
                // combination plus the id. For example, root D:\Up and subfolder Assess with id 12
                // give D:\Up\Assess\12.
                string filePath = CacheManager.GetReserveWord("REC_UPLOAD_PATH");
                string subFolderName = CacheManager.GetReserveWord("REC_ASSESSMENT_PATH");
                HttpRequest httpRequest = HttpContext.Current.Request;
                // A request with no file parts is rejected with the no_file_selected message
                // before any folder is created.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }
                else
                {
                    // Enumerating Files yields form keys, not files, so each key is used to fetch
                    // its HttpPostedFile; every file in the request goes to the same assessment
                    // folder.
                    foreach (string file in httpRequest.Files)
                    {
                        System.Web.HttpPostedFile postedFile = httpRequest.Files[file];
                        // The folder path is recomputed, checked and created if missing on each
                        // pass, so the first file uploaded for a new assessment creates the
                        // folder.
                        string basePath = GetPathInFolder(System.IO.Path.Combine(filePath, subFolderName), AssessmentId);
                        bool exists = System.IO.Directory.Exists(basePath);
                        if (!exists)
                            System.IO.Directory.CreateDirectory(basePath);

                        // GetFileName drops any client directory part, so docs\cv.pdf becomes
                        // cv.pdf. The result is still checked, because a name like ".." survives
                        // this step.
                        string fileName = System.IO.Path.GetFileName(postedFile.FileName);
                        basePath = GetPathInFolder(basePath, fileName);

                        // Each file is validated right before its own SaveAs. If validating or
                        // saving a later file throws, the files already written for this request
                        // stay on disk.
                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(basePath);
                    }
                }

                return "Uploaded Successfully";
            });

            return RestApi.GetResponse(response);
        }

        /// <summary>
        /// A GET action that reads fileName and AssessmentId from the query string; the delegate
        /// only computes the physical path, and RestApi.GetFile produces the file response from it.
        /// </summary>
        [Authorize, HttpGet, Route("DownloadAttachment")]
        public HttpResponseMessage DownloadAttachment(string fileName, string AssessmentId)
        {
            RestApiHandler.FileDownload fileHandler = new RestApiHandler.FileDownload(() =>
            {
                string filePath = CacheManager.GetReserveWord("REC_UPLOAD_PATH");
                string subFolderName = CacheManager.GetReserveWord("REC_ASSESSMENT_PATH");
                // Both the id and the file name go through GetPathInFolder, so the returned path
                // always lies inside the assessment folder, which in turn lies inside the
                // configured root.
                string assessmentFolder = GetPathInFolder(System.IO.Path.Combine(filePath, subFolderName), AssessmentId);
                string physicalPath = GetPathInFolder(assessmentFolder, fileName);
                return physicalPath;
            });

            return RestApi.GetFile(fileHandler);
        }

        /// <summary>
        /// Resolves name against folder and returns the absolute path only if it lies strictly
        /// inside folder. folder is made absolute (null or empty means the current directory) and
        /// ends with exactly one separator, so X\12 and X\12\ both become X\12\, and a sibling such
        /// as X\123\f fails the prefix test. With this folder, name a.pdf yields X\12\a.pdf, while
        /// ..\13\a.pdf resolves to X\13\a.pdf and throws. An absolute name replaces the folder in
        /// Combine and throws, and a null or empty name resolves to the folder itself, whose equal
        /// length throws.
        /// </summary>
        private static string GetPathInFolder(string folder, string name)
        {
            string fullFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(fullFolder, name ?? string.Empty));
            // The prefix test ignores letter case, so a difference in case between the folder and
            // the resolved path does not by itself cause a rejection.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == fullFolder.Length)
                throw new ArgumentException("Invalid file name.");
            return fullPath;
        }

        #endregion

        [Authorize, HttpPost, Route("GetAttachmentType")]
        public HttpResponseMessage GetAttachmentType(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                obj.ORG_ID = model.o;
                obj.ASSESSMENT_ID = model.p1;
                return Service.GetAttachmentType(obj);
            });

            return RestApi.GetResponse(response);
        }


        [Authorize, HttpPost, Route("GetAssessmentType")]
        public HttpResponseMessage GetAssessmentType(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                AssessmentModel obj = new AssessmentModel();
                // Only o is mapped here; every other model field keeps its default.
                obj.ORG_ID = model.o;

                return Service.GetAssessmentType(obj);
            });

            return RestApi.GetResponse(response);
        }
    }
}
