/*
 * Exposes two authorized POST endpoints over IL renewals that share one pattern. Each decodes the
 * AsAtDate field of the posted RenewalInquiryDTO, runs the whole DTO through
 * Sanitizer.SanitizeObject, then calls ILRenewalInquiryService. GetLookUp returns the service
 * result, while SendLetters calls the service with true and replies with fixed text.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILRenewalInquiry")]

    public class ILRenewalInquiryController : ApiController
    {
        ILRenewalInquiryService Service = new ILRenewalInquiryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(RenewalInquiryDTO PostModel)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // Only AsAtDate is decoded; every other DTO field reaches the sanitizer as posted.
                PostModel.AsAtDate = RestApiHandler.GetDecodedValue(PostModel.AsAtDate);

                Sanitizer.SanitizeObject(PostModel);

                return Service.GetLookUp(PostModel);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SendLetters")]
        [HttpPost]
        public HttpResponseMessage SendLetters(RenewalInquiryDTO PostModel)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                PostModel.AsAtDate = RestApiHandler.GetDecodedValue(PostModel.AsAtDate);

                Sanitizer.SanitizeObject(PostModel);

                // The reply text is fixed and is sent only once this call returns without
                // throwing.
                Service.SendLetters(PostModel, true);

                return "Letters Generated Successfully";
            };
            return RestApi.GetResponse(ControllerLogic);
        }

    }
}
