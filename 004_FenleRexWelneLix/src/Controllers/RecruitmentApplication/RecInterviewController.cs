/*
 * Three authorized POST routes under api/RecInterview copy o, p1 and p2 from the posted parameters
 * into a RecInterviewModel and return what RecInterviewService finds for it, through
 * RestApiHandler.GetResponse. The meaning of p1 differs between actions, so each mapping must
 * match what its client sends.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.Services.RecruitmentApplication;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    [RoutePrefix("api/RecInterview")]
    public class RecInterviewController : ApiController
    {
        private RecInterviewService Service = new RecInterviewService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("GetCustomGridData")]
        public HttpResponseMessage GetCustomGridData(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                RecInterviewModel obj = new RecInterviewModel();
                obj.ORG_ID = model.o;
                // Only ORG_ID and JobID are filled, and CandidateID keeps its default.
                obj.JobID = model.p1;                
                return Service.GetCustomGridData(obj);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetJobDepartment")]
        public HttpResponseMessage GetJobDepartment(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                RecInterviewModel obj = new RecInterviewModel();
                obj.ORG_ID = record.o;
                // Here p1 is JobID and p2 is CandidateID, so the department lookup receives both
                // the job and the candidate.
                obj.JobID = record.p1;
                obj.CandidateID = record.p2;

                return Service.GetJobDepartment(obj);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetJobPosting")]
        public HttpResponseMessage GetJobPosting(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                RecInterviewModel obj = new RecInterviewModel();
                obj.ORG_ID = record.o;
                // In this action p1 fills CandidateID rather than JobID, unlike the two actions
                // above, so clients must send the candidate id in p1.
                obj.CandidateID = record.p1;
                
                return Service.GetJobPosting(obj);
            });

            return RestApi.GetResponse(response);
        }
    }
}
