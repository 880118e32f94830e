/*
 * Two authorized POST routes under api/CommonParamsRecruitment pass the posted BaseDTO unchanged
 * to CommonParamsRecruitmentService and return its job postings or candidates through
 * RestApiHandler.GetResponse.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.CommonParamsRec;
using System.Net.Http;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.RecruitmentApplication
{
    [RoutePrefix("api/CommonParamsRecruitment")]
    public class CommonParamsRecruitmentController : ApiController
    {
        /// <summary>
        /// A new handler and service exist for each controller instance. Neither action transforms
        /// the body, so what is returned depends only on how the service reads the BaseDTO the
        /// client sends.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();
        private CommonParamsRecruitmentService commonParamsRecService = new CommonParamsRecruitmentService();

        [Authorize, HttpPost, Route("GetJobPosting")]
        public HttpResponseMessage GetJobPosting(BaseDTO model)
        {          
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return commonParamsRecService.GetJobPosting(model);
            });

            return RestApi.GetResponse(response);
        }

        [Authorize, HttpPost, Route("GetCandidate")]
        public HttpResponseMessage GetCandidate(BaseDTO model)
        {
            RestApiHandler.ControllerLogic response = new RestApiHandler.ControllerLogic(() =>
            {
                return commonParamsRecService.GetCandidate(model);

            });

            return RestApi.GetResponse(response);

        }

    }
}
