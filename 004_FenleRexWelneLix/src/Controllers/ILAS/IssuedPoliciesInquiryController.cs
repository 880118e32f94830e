/*
 * Offers authorized POST endpoints for issued-policy inquiries. Both decode the AsONDate field of
 * the posted IssuedPoliciesSearchDTO, run Sanitizer.SanitizeObject on it and call
 * IssuedPoliciesInquiryService. GetLookUp returns the service result, while SendLetters returns a
 * fixed message.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/IssuedPoliciesInquiry")]
    public class IssuedPoliciesInquiryController : ApiController
    {
        IssuedPoliciesInquiryService Service = new IssuedPoliciesInquiryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(IssuedPoliciesSearchDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                model.AsONDate = RestApiHandler.GetDecodedValue(model.AsONDate);

                Sanitizer.SanitizeObject(model);

                // GetLookUp takes a second argument that this endpoint always passes as null.
                return Service.GetLookUp(model,null);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SendLetters")]
        [HttpPost]
        public HttpResponseMessage SendLetters(IssuedPoliciesSearchDTO PostModel)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                PostModel.AsONDate = RestApiHandler.GetDecodedValue(PostModel.AsONDate);

                Sanitizer.SanitizeObject(PostModel);

                // Letters are requested with true as the second argument, and the fixed reply is
                // sent once the call returns without throwing.
                Service.SendLetters(PostModel, true);

                return "Letters Generated Successfully";
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
