/*
 * Serves an authorized POST lookup over IL policy lapses. The handler decodes each posted string
 * field and substitutes "0" for missing date, document and CNIC values. It then maps the fields
 * onto a CommonParamsDataModel, runs Sanitizer.SanitizeObject over it and returns what
 * ILPolicyLapseInquiryService.GetLookUp yields. All of this runs inside a lambda handed to
 * RestApi.GetResponse, which produces the HttpResponseMessage.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILPolicyLapseInquiry")]
    public class ILPolicyLapseInquiryController : ApiController
    {
        /// <summary>
        /// Both helpers are instance fields, so each controller instance creates its own service
        /// and handler.
        /// </summary>
        ILPolicyLapseInquiryService Service = new ILPolicyLapseInquiryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("GetLookUp")]
        [HttpPost]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {

                // Decoding comes before the empty checks below, so the defaults are judged on
                // decoded values rather than on the raw posted text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);

                // p3 (Status) gets no default and reaches the model exactly as decoded, possibly
                // null or empty. The other four become "0" when null or empty; for example, an
                // absent p5 gives CNIC "0".
                if (string.IsNullOrEmpty(PostModel.p1))
                    PostModel.p1 = "0";
                if (string.IsNullOrEmpty(PostModel.p2))
                    PostModel.p2 = "0";
                if (string.IsNullOrEmpty(PostModel.p4))
                    PostModel.p4 = "0";
                if (string.IsNullOrEmpty(PostModel.p5))
                    PostModel.p5 = "0";

                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null o into 0 and throws FormatException for text that
                // is not an integer.
                model.OrgId = System.Convert.ToInt32(PostModel.o);
                model.FromDate = PostModel.p1;
                model.ToDate = PostModel.p2;
                model.Status = PostModel.p3;
                model.DocNo = PostModel.p4;
                model.CNIC = PostModel.p5;

                Sanitizer.SanitizeObject(model);

                return Service.GetLookUp(model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
