/*
 * Serves the CNIC inquiry lookup. An authorized POST carries string parameters o and p1 to p23.
 * They are decoded, defaulted, converted into a CommonParamsDataModel, sanitized and passed to
 * CNICInquiryService.GetLookUp. The whole sequence runs inside a ControllerLogic delegate, so
 * RestApi.GetResponse produces the HTTP response.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia;
using System.Data.SqlClient;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/CNICInquiry")]
    public class CNICInquiryController : System.Web.Http.ApiController
    {
        CNICInquiryService service = new CNICInquiryService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Each parameter from o to p21 is replaced in place by its decoded form before any
                // default or conversion, so the empty checks below test decoded values.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                PostModel.p8 = RestApiHandler.GetDecodedValue(PostModel.p8);
                PostModel.p9 = RestApiHandler.GetDecodedValue(PostModel.p9);
                PostModel.p10 = RestApiHandler.GetDecodedValue(PostModel.p10);
                PostModel.p11 = RestApiHandler.GetDecodedValue(PostModel.p11);
                PostModel.p12 = RestApiHandler.GetDecodedValue(PostModel.p12);
                PostModel.p13 = RestApiHandler.GetDecodedValue(PostModel.p13);
                PostModel.p14 = RestApiHandler.GetDecodedValue(PostModel.p14);
                PostModel.p15 = RestApiHandler.GetDecodedValue(PostModel.p15);
                PostModel.p16 = RestApiHandler.GetDecodedValue(PostModel.p16);
                PostModel.p17 = RestApiHandler.GetDecodedValue(PostModel.p17);
                PostModel.p18 = RestApiHandler.GetDecodedValue(PostModel.p18);
                PostModel.p19 = RestApiHandler.GetDecodedValue(PostModel.p19);
                PostModel.p20 = RestApiHandler.GetDecodedValue(PostModel.p20);
                PostModel.p21 = RestApiHandler.GetDecodedValue(PostModel.p21);

                // Convert.ToInt32 throws FormatException on an empty string, so these five
                // optional numeric parameters are set to "0" first. For example, an empty p11
                // yields ChannelId 0 instead of an exception.
                if (string.IsNullOrEmpty(PostModel.p3))
                    PostModel.p3 = "0";

                if (string.IsNullOrEmpty(PostModel.p11))
                    PostModel.p11 = "0";

                if (string.IsNullOrEmpty(PostModel.p12))
                    PostModel.p12 = "0";

                if (string.IsNullOrEmpty(PostModel.p15))
                    PostModel.p15 = "0";

                if (string.IsNullOrEmpty(PostModel.p16))
                    PostModel.p16 = "0";

                // Parameters map to fields by fixed position, so a client must send each value in
                // its slot. For instance, p11 becomes the integer ChannelId, while p13 stays text
                // as AgentId.
                CommonParamsDataModel ReqModel = new CommonParamsDataModel();
                // o, p2 and p4 get no default. A null converts to 0, but an empty or non-numeric
                // value throws FormatException here.
                ReqModel.OrgId = Convert.ToInt32(PostModel.o);
                ReqModel.DocType = PostModel.p1;
                ReqModel.BranchId = Convert.ToInt32(PostModel.p2);
                ReqModel.MainProductCode = Convert.ToInt32(PostModel.p3);
                ReqModel.AppId = Convert.ToInt32(PostModel.p4);
                ReqModel.TakafulType = PostModel.p5;
                ReqModel.SubmitTag = PostModel.p6;
                ReqModel.BaseDocNumber = PostModel.p7;
                ReqModel.RefNo = PostModel.p8;
                ReqModel.Name1 = PostModel.p9;
                ReqModel.CNIC = PostModel.p10;
                ReqModel.ChannelId = Convert.ToInt32(PostModel.p11);
                ReqModel.ModelId = Convert.ToInt32(PostModel.p12);
                ReqModel.AgentId = PostModel.p13;
                ReqModel.PartnerId = Convert.ToInt32(PostModel.p15);
                ReqModel.PartnerBranchId = Convert.ToInt32(PostModel.p16);
                // p14 is compared exactly with "true", so "True", "1" or null all give false.
                ReqModel.IsFromDecisionUpdate = PostModel.p14 == "true";
                ReqModel.Status = PostModel.p17;
                ReqModel.FromDateSubmit = PostModel.p18;
                ReqModel.ToDateSubmit = PostModel.p19;
                ReqModel.ReferenceKey = PostModel.p20;
                ReqModel.DocNo = PostModel.p21;
                // p22 and p23 are assigned as received, since only o through p21 pass through
                // GetDecodedValue above.
                ReqModel.FromDate = PostModel.p22;
                ReqModel.ToDate = PostModel.p23;

                // Sanitizing runs on the fully assembled ReqModel after every assignment, so the
                // service receives the values as they stand after it.
                Sanitizer.SanitizeObject(ReqModel);

                return service.GetLookUp(ReqModel);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
    }
}
