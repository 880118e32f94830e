/*
 * Exposes authorized POST endpoints for commission cycle processing. Each endpoint forwards its
 * body model to one CommisionCycleProcessService method and returns a fixed message. Four
 * endpoints take a CommisionCycleProcessHeader, to update, post, delete from or save cycle detail.
 * The last two take a PostingTagModel, for PostingTag and PostingTagBusinessShare. Every body is
 * wrapped in a ControllerLogic delegate and passed to RestApi.GetResponse, which builds the
 * HttpResponseMessage. The service and handler are fields created with each controller instance,
 * and this class enforces no order between the calls.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Controllers.Operations
{
    public class CommisionCycleProcessController : ApiController
    {
        CommisionCycleProcessService service = new CommisionCycleProcessService();
        RestApiHandler RestApi = new RestApiHandler();



        /// <summary>
        /// The URL comes from the Route attribute, so clients call UpdateCommisionCycleDetail even
        /// though the C# method is named UpdateProvisonalReceiptDetail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/UpdateCommisionCycleDetail")]
        public HttpResponseMessage UpdateProvisonalReceiptDetail(CommisionCycleProcessHeader model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.UpdateCommisionCycleDetail(model);
                return "Received Amount Updated";
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/UpdateCommisionHeader")]
        public HttpResponseMessage UpdateCommisionHeader(CommisionCycleProcessHeader model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.UpdateCommisionHeader(model);
                return "Posted Sucessfully";
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/DeleteFromCommisionCycleDetail")]
        public HttpResponseMessage DeleteFromCommisionCycleDetail(CommisionCycleProcessHeader model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.DeleteFromCommisionCycleDetail(model);
                return "Recored Deleted";
            };
            return RestApi.GetResponse(res);
        }



        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/SaveCommisionCycleDetail")]
        public HttpResponseMessage SaveCommisionCycleDetail(CommisionCycleProcessHeader model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.SaveCommisionCycleDetail(model);
                return "Add To Receipt Sucessfully";
            };
            return RestApi.GetResponse(res);
        }


        /// <summary>
        /// This endpoint and UpdatePostingBusinessShare bind the GLApp PostingTagModel instead of
        /// the header model. They differ only in calling PostingTag or PostingTagBusinessShare, and
        /// both return the same message.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/UpdatePostingData")]
        public HttpResponseMessage UpdatePostingData(FenleRex.WelneLix.Models.GLApp.PostingTagModel model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.PostingTag(model);
                return "Posted Sucessfully";
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpPost]
        [Route("api/CommisionCycleProcess/UpdatePostingBusinessShare")]
        public HttpResponseMessage UpdatePostingBusinessShare(FenleRex.WelneLix.Models.GLApp.PostingTagModel model)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.PostingTagBusinessShare(model);
                return "Posted Sucessfully";
            };
            return RestApi.GetResponse(res);
        }


    }
}
