/*
 * Exposes the learning-course operations of CommonParamsLMSService as authorized POST endpoints
 * under one route prefix. Nearly every action follows the same path. The body is bound to a
 * CommonParamsDataModelForPost or an LMSDataModel. A parameterless delegate calls one service
 * method. RestApiHandler.GetResponse turns the delegate's return value into the
 * HttpResponseMessage. Actions that need typed ids first copy the fields o, p1, p2 and onward into
 * a fresh LMSDataModel through Convert.ToInt32. Write actions discard any service result and
 * return a fixed confirmation text. UploadExcel is the one action that builds its own response: it
 * reads posted files from the current HTTP context, stores them on disk and hands the rows of one
 * sheet to the service.
 */
using System;
using System.Web.Http;
using System.Net.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using System.Net;
using FenleRex.WelneLix.Labels;
using System.Web;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LMS;
using FenleRex.WelneLix.CalvoVio;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Controllers
{
    /// <summary>
    /// Every Route attribute below is appended to this prefix, so GetModuleType, for example,
    /// answers at api/CommonParamsLMS/GetModuleType. Renaming the prefix moves every endpoint at
    /// once, and clients must follow.
    /// </summary>
    [RoutePrefix("api/CommonParamsLMS")]
    public class CommonParamsLMSController : ApiController
    {
        /// <summary>
        /// Created together with the controller, so it lives exactly as long as that controller
        /// instance. Web API normally builds a new controller for each request, so this instance is
        /// not reused across requests. Every action reads it only inside its delegate or, for
        /// UploadExcel, inside the try block.
        /// </summary>
        CommonParamsLMSService Service = new CommonParamsLMSService();

        /// <summary>
        /// Forwards the whole bound body unchanged. The lambda does no work when it is created; it
        /// runs only when GetResponse invokes it. Any exception from the service is therefore
        /// raised inside GetResponse, not in this method body, and the same holds for every action
        /// built this way.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetModuleType")]
        public HttpResponseMessage GetModuleType([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            // The lambda captures record and Service. Building it has no side effects, so the
            // service call happens exactly when, and as often as, GetResponse invokes it.
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetModuleType(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Passes the whole record, so this action does not decide which of its fields act as
        /// filters; that is decided by the service.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryCourseModule")]
        public HttpResponseMessage CustomQueryCourseModule([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.CustomQueryCourseModule(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same whole-record hand-off as CustomQueryCourseModule, but routed to the quiz question
        /// query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryQuizzQuestion")]
        public HttpResponseMessage CustomQueryQuizzQuestion([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.CustomQueryQuizzQuestion(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Unlike the whole-record actions, only o and a are forwarded, in that order. p1 and any
        /// later fields in the body are ignored, and neither value is converted here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionBank")]
        public HttpResponseMessage GetQuestionBank([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuestionBank(record.o, record.a);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o and p1 as they arrive. The a field is not passed, so a caller who fills only
        /// a gets nothing from it here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionBankAnswer")]
        public HttpResponseMessage GetQuestionBankAnswer([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuestionBankAnswer(record.o, record.p1);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards three raw fields in the order o, a, p1. Swapping them in the body changes which
        /// argument the service sees, because nothing here checks or converts them.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionBankForCourse")]
        public HttpResponseMessage GetQuestionBankForCourse([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuestionBankForCourse(record.o, record.a, record.p1);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off to the feedback question query; its result becomes the response
        /// payload.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryFeedbackQuestion")]
        public HttpResponseMessage CustomQueryFeedbackQuestion([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.CustomQueryFeedbackQuestion(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off; the service result is returned as the payload without reshaping.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFeedbackData")]
        public HttpResponseMessage GetFeedbackData([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetFeedbackData(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for course files; nothing here reads the file content itself.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourseFiles")]
        public HttpResponseMessage GetCourseFiles([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCourseFiles(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for the course list.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourses")]
        public HttpResponseMessage GetCourses([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCourses(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for the custom course query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomCourseQuery")]
        public HttpResponseMessage CustomCourseQuery([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.CustomCourseQuery(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for the course team query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryCourseTeam")]
        public HttpResponseMessage CustomQueryCourseTeam([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.CustomQueryCourseTeam(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for course detail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourseDetail")]
        public HttpResponseMessage GetCourseDetail([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCourseDetail(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for the learner view of course detail, kept separate from
        /// GetCourseDetail at the routing level.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLearnerCourseDetail")]
        public HttpResponseMessage GetLearnerCourseDetail([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetLearnerCourseDetail(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Binds the body straight to LMSDataModel, so the field names the caller sends must match
        /// that model, not o/p1. Any value the service returns is dropped.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveQuizzQuestionAnswer")]
        public HttpResponseMessage SaveQuizzQuestionAnswer([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveQuizzQuestionAnswer(record);

                // This text is produced only after the service call returns. If the call throws,
                // the lambda never reaches this line, so the fixed message always means the save
                // ran to completion.
                return "Quiz Submitted Successfuly";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Takes an LMSDataModel body and reports a fixed text once the bulk delete returns without
        /// throwing. The number of questions removed is not reported to the caller.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteBulkQuestionBankQuestion")]
        public HttpResponseMessage DeleteBulkQuestionBankQuestion([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.DeleteBulkQuestionBankQuestion(record);

                return "Questions deleted.";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Builds an LMSDataModel carrying only ORG_ID and COURSE_ID. Every other member of the
        /// model keeps its default value when it reaches the service.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteCourse")]
        public HttpResponseMessage DeleteCourse([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                // Convert.ToInt32 turns a null value into 0. Text that is not a whole number, such
                // as "12a", throws FormatException before the service is called. A missing o
                // therefore reaches the service as org 0 rather than failing.
                model.ORG_ID = Convert.ToInt32(record.o);
                model.COURSE_ID = Convert.ToInt32(record.p1);

                Service.DeleteCourse(model);

                return "Course Deleted Successfuly";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o, p1 and p2 without conversion; the service receives them as they were bound.
        /// The confirmation text is fixed and does not say how many courses were mapped.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("BulkAssignCourse")]
        public HttpResponseMessage BulkAssignCourse([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.BulkAssignCourse(record.o, record.p1, record.p2);

                return "Courses Mapped Successfuly Successfuly";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the same o/p1/p2 to org/course/person mapping as AcceptCourseEnrollmentRequest.
        /// Unlike that action, it returns the service result instead of a fixed text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RequestForEnroll")]
        public HttpResponseMessage RequestForEnroll([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                model.ORG_ID = Convert.ToInt32(record.o);
                model.COURSE_ID = Convert.ToInt32(record.p1);
                // p2 is always the person id in these enrollment actions, and p1 the course. A
                // caller that swaps them gets a request for the wrong person without any error.
                model.PERSON_ID = Convert.ToInt32(record.p2);

                return Service.RequestForEnroll(model);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Maps o, p1 and p2 to org, course and person, then reports a fixed text after the service
        /// call returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("AcceptCourseEnrollmentRequest")]
        public HttpResponseMessage AcceptCourseEnrollmentRequest([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                model.ORG_ID = Convert.ToInt32(record.o);
                model.COURSE_ID = Convert.ToInt32(record.p1);
                model.PERSON_ID = Convert.ToInt32(record.p2);

                Service.AcceptCourseEnrollmentRequest(model);

                return "Enrollment Request Accepted";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// The names are reversed compared with the neighbouring actions: here the bound body is
        /// called model and the built LMSDataModel is called record. The o/p1/p2 to
        /// org/course/person mapping is unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLearnerCompletionPercentage")]
        public HttpResponseMessage GetLearnerCompletionPercentage([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel record = new LMSDataModel();

                record.ORG_ID = Convert.ToInt32(model.o);
                record.COURSE_ID = Convert.ToInt32(model.p1);
                record.PERSON_ID = Convert.ToInt32(model.p2);

                var result = Service.GetLearnerCompletionPercentage(record);

                return result;
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Copies only org and course. PERSON_ID keeps its default in the model handed to the
        /// service.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourseEnrollmentRequest")]
        public HttpResponseMessage GetCourseEnrollmentRequest([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel record = new LMSDataModel();

                record.ORG_ID = Convert.ToInt32(model.o);
                record.COURSE_ID = Convert.ToInt32(model.p1);

                var result = Service.GetCourseEnrollmentRequest(record);

                return result;
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Same three-id mapping as the completion percentage action; the service result is passed
        /// back unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOverallQuizzScore")]
        public HttpResponseMessage GetOverallQuizzScore([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel record = new LMSDataModel();

                record.ORG_ID = Convert.ToInt32(model.o);
                record.COURSE_ID = Convert.ToInt32(model.p1);
                record.PERSON_ID = Convert.ToInt32(model.p2);

                var result = Service.GetOverallQuizzScore(record);

                return result;
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o and p1 raw, with no conversion, to the question bank mapping query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionBankCourseMapping")]
        public HttpResponseMessage GetQuestionBankCourseMapping([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuestionBankCourseMapping(model.o, model.p1);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// LMSDataModel body, fixed confirmation text after the service call returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("MarkModuleComplete")]
        public HttpResponseMessage MarkModuleComplete([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.MarkModuleComplete(record);

                return "Module Marked Complete";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// LMSDataModel body; the returned text does not reflect whether a retake was already
        /// allowed, only that the call returned.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("AllowQuizzRetake")]
        public HttpResponseMessage AllowQuizzRetake([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.AllowQuizzRetake(record);

                return "Quizz Retake Allowed";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// LMSDataModel body, fixed confirmation text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveQuizFeedback")]
        public HttpResponseMessage SaveQuizFeedback([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveQuizFeedback(record);

                return "Quiz Feedback Submitted.";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// LMSDataModel body; any service result is discarded in favour of the fixed text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveFeedbackQuestionAnswer")]
        public HttpResponseMessage SaveFeedbackQuestionAnswer([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveFeedbackQuestionAnswer(record);

                return "Feedback saved Successfully";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// LMSDataModel body; reports a fixed text once the import call returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveQuestionFromQuestionBank")]
        public HttpResponseMessage SaveQuestionFromQuestionBank([FromBody] LMSDataModel record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveQuestionFromQuestionBank(record);

                return "Question Imported Suceessfuly";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Unlike the enrollment actions, p2 is read as the quiz id, not the person id. p3 is
        /// passed as a separate second argument without conversion.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CopyQuestionToQuestionBank")]
        public HttpResponseMessage CopyQuestionToQuestionBank([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel record = new LMSDataModel();

                record.ORG_ID = Convert.ToInt32(model.o);
                record.COURSE_ID = Convert.ToInt32(model.p1);
                // A non-numeric p2 throws here, before the service call. A null p2 becomes quiz 0.
                record.QUIZZ_ID = Convert.ToInt32(model.p2);

                Service.CopyQuestionToQuestionBank(record, model.p3);

                return "Question Copied Suceessfuly";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for course notes.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourseNotes")]
        public HttpResponseMessage GetCourseNotes([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCourseNotes(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for quiz questions, distinct from CustomQueryQuizzQuestion only by
        /// the service method called.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuizzQuestion")]
        public HttpResponseMessage GetQuizzQuestion([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuizzQuestion(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for feedback.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFeedback")]
        public HttpResponseMessage GetFeedback([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetFeedback(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for the feedback mapped to a course.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCourseMappedFeedback")]
        public HttpResponseMessage GetCourseMappedFeedback([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetCourseMappedFeedback(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for feedback questions.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFeedbackQuestions")]
        public HttpResponseMessage GetFeedbackQuestions([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetFeedbackQuestions(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for question answers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionAnswer")]
        public HttpResponseMessage GetQuestionAnswer([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuestionAnswer(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o and p1 raw. The fixed text is returned once the service call returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PublishCourse")]
        public HttpResponseMessage PublishCourse([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.PublishCourse(record.o,record.p1);

                return "Course Published";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// p2 is forwarded to the service and also decides the confirmation text below.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnpublishCourse")]
        public HttpResponseMessage UnpublishCourse([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.UnpublishCourse(record.o, record.p1, record.p2);

                // The text is chosen after the service call, and only the exact string "Y" counts.
                // For example, p2 "Y" yields "Course Unpublished", while "y", "N", an empty string
                // or null all yield "Course Re published".
                if(record.p2 == "Y")
                    return "Course Unpublished";
                else
                    return "Course Re published";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Maps o, p1 and p2 to org, course and person; the extension length is not taken from the
        /// body here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ExtendLearnerCourseDuration")]
        public HttpResponseMessage ExtendLearnerCourseDuration([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                model.ORG_ID = Convert.ToInt32(record.o);
                model.COURSE_ID = Convert.ToInt32(record.p1);
                model.PERSON_ID = Convert.ToInt32(record.p2);

                Service.ExtendLearnerCourseDuration(model);

                return "Course duration extended.";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Passes the whole record and reports a fixed text once the update returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateOverview")]
        public HttpResponseMessage UpdateOverview([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.UpdateOverview(record);

                return "Course Overview Updated";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record save. The text is identical to SaveCourseFeedback's, so the message alone
        /// does not show which endpoint ran.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveCourseMappedFeedback")]
        public HttpResponseMessage SaveCourseMappedFeedback([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveCourseMappedFeedback(record);

                return "Course Feedback saved";
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Builds a CommonParamsDataModel rather than an LMSDataModel. Only OrgId is converted to
        /// int; p1 is kept as text in LoggedUserId.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CustomQueryForMyCourses")]
        public HttpResponseMessage CustomQueryForMyCourses([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                // p1 is copied as a string with no parsing, so an empty or null p1 reaches the
                // service unchanged instead of becoming 0.
                model.LoggedUserId = record.p1;

                return Service.CustomQueryForMyCourses(model);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses the same org and logged-user mapping as CustomQueryForMyCourses, routed to a
        /// different service query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOtherCourses")]
        public HttpResponseMessage GetOtherCourses([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                model.LoggedUserId = record.p1;

                return Service.GetOtherCourses(model);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o, p1 and p2 raw, in that order.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentCourseModule")]
        public HttpResponseMessage GetAgentCourseModule([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetAgentCourseModule(record.o, record.p1, record.p2);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards five raw fields in the order o, a, p1, p2, p3. The service sees them
        /// positionally, so the body must fill each in this exact slot.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAgentSubModuleDetail")]
        public HttpResponseMessage GetAgentSubModuleDetail([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                var result = Service.GetAgentSubModuleDetail(record.o, record.a, record.p1, record.p2, record.p3);

                return result;
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for feedback answers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFeedbackAnswers")]
        public HttpResponseMessage GetFeedbackAnswers([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetFeedbackAnswers(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for feedback comments.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetFeedbackComments")]
        public HttpResponseMessage GetFeedbackComments([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetFeedbackComments(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for team progress.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTeamProgress")]
        public HttpResponseMessage GetTeamProgress([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetTeamProgress(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Whole-record hand-off for quiz answers.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuizzAnswers")]
        public HttpResponseMessage GetQuizzAnswers([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetQuizzAnswers(record);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Uses six ids, o and p1 through p5, mapped to org, course, main module, module, quiz and
        /// person in that order. Every one goes through Convert.ToInt32, so any null field silently
        /// becomes 0, and any non-numeric one fails the whole request.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLearnerQuizTakes")]
        public HttpResponseMessage GetLearnerQuizTakes([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                model.ORG_ID = Convert.ToInt32(record.o);
                model.COURSE_ID = Convert.ToInt32(record.p1);
                model.MODULE_MAIN_ID = Convert.ToInt32(record.p2);
                model.MODULE_ID = Convert.ToInt32(record.p3);
                model.QUIZZ_ID = Convert.ToInt32(record.p4);
                model.PERSON_ID = Convert.ToInt32(record.p5);

                return Service.GetLearnerQuizTakes(model);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEmployeeTrainingHistory")]
        public HttpResponseMessage GetEmployeeTrainingHistory([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                LMSDataModel model = new LMSDataModel();

                model.ORG_ID = Convert.ToInt32(record.o);
                // Unlike the other conversions, this one treats an empty string as well as null as
                // 0. For example, p1 "" gives PERSON_ID 0 instead of the FormatException
                // Convert.ToInt32 would throw on "".
                model.PERSON_ID = String.IsNullOrEmpty(record.p1) ? 0 : Convert.ToInt32(record.p1);

                return Service.GetEmployeeTrainingHistory(model);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Forwards o, p1 and p2 raw to the report query.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLMSReport")]
        public HttpResponseMessage GetLMSReport([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                return Service.GetLMSReport(record.o, record.p1, record.p2);
            };
            return apiHandler.GetResponse(controllerLogic);
        }

        /// <summary>
        /// This action does not use RestApiHandler. OrgId and ass are simple parameters without
        /// FromBody, so Web API binds them from the query string. The files are read from the
        /// multipart request through HttpContext.Current, which only works while the call runs on
        /// the ASP.NET request context.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("UploadExcel")]
        public HttpResponseMessage UploadExcel(int OrgId, string ass)
        {
            // Built by hand so that both the success and failure paths below can set its status
            // and JSON content.
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {
                // MapPath resolves the folder under the application root on the server's disk, not
                // on the client.
                string _Location = HttpContext.Current.Server.MapPath("~/PF_Uploads");
                var httpRequest = HttpContext.Current.Request;

                // A request with no files throws a CustomException. The catch below turns it into
                // a 400 carrying that message, so an empty upload never reaches the service.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }
                // Enumerating Files yields the form field keys, which are then used to look up
                // each posted file, so every file in the request is processed in order.
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    // Creating the folders inside the loop is harmless on later passes, because
                    // CreateDirectory runs only when Exists is false.
                    if (!System.IO.Directory.Exists(_Location)) System.IO.Directory.CreateDirectory(_Location);

                    //Create Directory to save the import fles if not created
                    string tempLocation = _Location + "/Temp";
                    // Imported files are staged in a Temp subfolder beneath the upload folder.
                    if (!System.IO.Directory.Exists(tempLocation)) System.IO.Directory.CreateDirectory(tempLocation);


                    // GetFileName keeps only the name, so a client-supplied "C:\data\book.xlsx"
                    // becomes "book.xlsx". Two uploads with the same name write to the same path,
                    // and the later one replaces the earlier.
                    var filePath = tempLocation + "/" + System.IO.Path.GetFileName(postedFile.FileName);

                    //Validate File

                    ProjectGlobalValues.ValidateFile(postedFile);

                    // ValidateFile has already run at this point, so a file it rejects by throwing
                    // is never written to disk.
                    postedFile.SaveAs(filePath);

                    //Upload to db

                    string sheetName = "Sheet1";
                    // Only the sheet named "Sheet1" is read, from the copy just saved to disk.
                    // Each file's rows go to the service separately, so if a later file fails,
                    // earlier files in the same request have already been sent and stay processed.
                    Service.UploadExcel(OrgId, ExcelSheetReader.ReadSheet(filePath, sheetName), ass);

                }

                // Set only after every file has gone through the loop without throwing; the text
                // is fixed and does not report row counts.
                response.Content = new StringContent(JsonConvert.SerializeObject("Assign Bulk Courses Processed Successfully"));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the client receives only
                // ex.Message, serialized as a JSON string.
                LogHelper.WriteError(ex.Message + "\n" + ex.ToString());

                // Every failure becomes 400, including a missing file, validation errors, sheet
                // reading errors and service errors; the status code alone does not distinguish
                // them.
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return response;
        }

        /// <summary>
        /// Whole-record save, returning the same fixed text as SaveCourseMappedFeedback once the
        /// service call returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveCourseFeedback")]
        public HttpResponseMessage SaveCourseFeedback([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler apiHandler = new RestApiHandler();

            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                Service.SaveCourseFeedback(record);

                return "Course Feedback saved";
            };
            return apiHandler.GetResponse(controllerLogic);
        }
    }
}
