/*
 * Serves the AML lookup for an organisation and an identity number. Both request values arrive
 * encoded and are decoded before use. They are then copied into a CommonParamsDataModel,
 * sanitized, and handed to AMLInquiryService. The lambda is passed to RestApiHandler.GetResponse,
 * which builds the HTTP response from its result.
 */
using System;
using System.Web;
using System.Net.Http;
using System.Web.Http;


using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/AMLInquiry")]
    public class AMLInquiryController : ApiController
    {
        private AMLInquiryService Service = new AMLInquiryService();

        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp([FromBody] CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // Decoding must come before the integer conversion below, because the encoded form
                // of o would not parse as a number.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);


                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0 and throws FormatException on text
                // that is not numeric.
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.CNIC = PostModel.p1;

                // The model is sanitized after it is fully populated, so the service only receives
                // the sanitized CNIC.
                Sanitizer.SanitizeObject(model);
                return Service.GetLookUp(model);
            };

            return RestApi.GetResponse(ctrl);
        }
    }
}
