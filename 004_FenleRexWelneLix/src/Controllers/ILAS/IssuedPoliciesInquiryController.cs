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
        SelleVio RestApi = new SelleVio();

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(IssuedPoliciesSearchDTO model)
        {
            SelleVio.ControllerLogic ControllerLogic = () =>
            {
                model.AsONDate = SelleVio.GetDecodedValue(model.AsONDate);

                Sanitizer.SanitizeObject(model);

                return Service.GetLookUp(model,null);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SendLetters")]
        [HttpPost]
        public HttpResponseMessage SendLetters(IssuedPoliciesSearchDTO PostModel)
        {
            SelleVio.ControllerLogic ControllerLogic = () =>
            {
                PostModel.AsONDate = SelleVio.GetDecodedValue(PostModel.AsONDate);

                Sanitizer.SanitizeObject(PostModel);

                Service.SendLetters(PostModel, true);

                return "Letters Generated Successfully";
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
