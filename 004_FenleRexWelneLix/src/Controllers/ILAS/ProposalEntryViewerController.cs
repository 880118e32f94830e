/*
 * Exposes three authorized POST endpoints under api/ProposalEntryViewer that turn request bodies
 * into typed models and pass them to ProposalEntryViewerService. Each action puts its work in a
 * RestApiHandler.ControllerLogic lambda and hands it to RestApi.GetResponse, which returns the
 * HttpResponseMessage. The two lookup actions share the same steps: they decode the short-named
 * fields of CommonParamsDataModelForPost, default the optional ones, convert them into a
 * CommonParamsDataModel and sanitize it. The update action instead maps positional VALS entries
 * and named fields into a DocumentHeaderModelILAS, with no decoding or sanitizing.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web;

using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ProposalEntryViewer")]
    public class ProposalEntryViewerController : ApiController
    {
        /// <summary>
        /// Created once per controller instance and shared by all three actions.
        /// </summary>
        ProposalEntryViewerService Service = new ProposalEntryViewerService();
        RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp([FromBody] CommonParamsDataModelForPost PostModel)
        {
            // The lambda runs only when RestApi.GetResponse invokes it, so all decoding and
            // conversion below happen inside that call.
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // Every field is decoded before any check or conversion, so the emptiness tests
                // and Convert.ToInt32 calls below see decoded text; p4 and p13 stay strings.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p11 = RestApiHandler.GetDecodedValue(PostModel.p11);
                PostModel.p12 = RestApiHandler.GetDecodedValue(PostModel.p12);
                PostModel.p13 = RestApiHandler.GetDecodedValue(PostModel.p13);
                PostModel.p15 = RestApiHandler.GetDecodedValue(PostModel.p15);
                PostModel.p16 = RestApiHandler.GetDecodedValue(PostModel.p16);

                // An empty string would make Convert.ToInt32 throw FormatException, so the
                // optional channel, model, partner and partner-branch fields fall back to "0". For
                // example, an omitted p11 gives ChannelId 0. The fields o, p1, p2 and p3 get no
                // default and must decode to integer text.
                if (string.IsNullOrEmpty(PostModel.p11)) PostModel.p11 = "0";
                if (string.IsNullOrEmpty(PostModel.p12)) PostModel.p12 = "0";
                if (string.IsNullOrEmpty(PostModel.p15)) PostModel.p15 = "0";
                if (string.IsNullOrEmpty(PostModel.p16)) PostModel.p16 = "0";

                CommonParamsDataModel CommonParams = new CommonParamsDataModel();
                // Convert.ToInt32 throws on non-numeric or out-of-range text; for example,
                // "2147483648" overflows Int32.
                CommonParams.OrgId = Convert.ToInt32(PostModel.o);
                CommonParams.BranchId = Convert.ToInt32(PostModel.p1);
                CommonParams.MainProductCode = Convert.ToInt32(PostModel.p2);
                CommonParams.AppId = Convert.ToInt32(PostModel.p3);
                CommonParams.TakafulType = PostModel.p4;
                CommonParams.ChannelId = Convert.ToInt32(PostModel.p11);
                CommonParams.ModelId = Convert.ToInt32(PostModel.p12);
                CommonParams.AgentId = PostModel.p13;
                CommonParams.PartnerId = Convert.ToInt32(PostModel.p15);
                CommonParams.PartnerBranchId = Convert.ToInt32(PostModel.p16);

                // Sanitizing runs on the finished typed model, so the values it leaves are the
                // ones the service receives.
                Sanitizer.SanitizeObject(CommonParams);
                
                return Service.GetLookUp(CommonParams);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUWInquiryLookUp")]
        public HttpResponseMessage GetUWInquiryLookUp([FromBody] CommonParamsDataModelForPost PostModel)
        {
            // Follows the same decode, default, convert and sanitize steps as GetLookUp; only the
            // service method called at the end differs.
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p11 = RestApiHandler.GetDecodedValue(PostModel.p11);
                PostModel.p12 = RestApiHandler.GetDecodedValue(PostModel.p12);
                PostModel.p13 = RestApiHandler.GetDecodedValue(PostModel.p13);
                PostModel.p15 = RestApiHandler.GetDecodedValue(PostModel.p15);
                PostModel.p16 = RestApiHandler.GetDecodedValue(PostModel.p16);

                if (string.IsNullOrEmpty(PostModel.p11)) PostModel.p11 = "0";
                if (string.IsNullOrEmpty(PostModel.p12)) PostModel.p12 = "0";
                if (string.IsNullOrEmpty(PostModel.p15)) PostModel.p15 = "0";
                if (string.IsNullOrEmpty(PostModel.p16)) PostModel.p16 = "0";

                CommonParamsDataModel CommonParams = new CommonParamsDataModel();
                CommonParams.OrgId = Convert.ToInt32(PostModel.o);
                CommonParams.BranchId = Convert.ToInt32(PostModel.p1);
                CommonParams.MainProductCode = Convert.ToInt32(PostModel.p2);
                CommonParams.AppId = Convert.ToInt32(PostModel.p3);
                CommonParams.TakafulType = PostModel.p4;
                CommonParams.ChannelId = Convert.ToInt32(PostModel.p11);
                CommonParams.ModelId = Convert.ToInt32(PostModel.p12);
                CommonParams.AgentId = PostModel.p13;
                CommonParams.PartnerId = Convert.ToInt32(PostModel.p15);
                CommonParams.PartnerBranchId = Convert.ToInt32(PostModel.p16);

                Sanitizer.SanitizeObject(CommonParams);

                // Receives the sanitized parameters, built exactly as for GetLookUp.
                return Service.GetUWInquiryLookUp(CommonParams);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdatePrDetails")]
        public HttpResponseMessage UpdatePrDetails([FromBody] PostingDataModel record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // VALS is read by position: 0 org, 1 branch, 2 main product, 3 insurance type, 4
                // doc type, 5 doc number, 6 record type, 7 year, 8 issue count, 9 endorsement, 10
                // application id, 11 sub product. A record with fewer than 12 entries makes the
                // indexing throw.
                DocumentHeaderModelILAS DocumentDetails = new DocumentHeaderModelILAS();
                // Only the org, branch and product codes are converted to integers; the remaining
                // VALS entries pass through as they arrive.
                DocumentDetails.OrgId = Convert.ToInt32(record.VALS[0]);
                DocumentDetails.BranchId = Convert.ToInt32(record.VALS[1]);
                DocumentDetails.InsuType = record.VALS[3];
                DocumentDetails.MainProductCode = Convert.ToInt32(record.VALS[2]);
                DocumentDetails.SubProductCode = Convert.ToInt32(record.VALS[11]);
                DocumentDetails.DocNo = record.VALS[5];
                DocumentDetails.RecordType = record.VALS[6];
                DocumentDetails.DocType = record.VALS[4];
                DocumentDetails.DocumentYear = record.VALS[7];
                DocumentDetails.IssueCount = record.VALS[8];
                DocumentDetails.EndorsementNo = record.VALS[9];
                DocumentDetails.ApplicationId = record.VALS[10];
                // The PR amount, modal contribution and dates come from named properties rather
                // than VALS and are copied unchanged.
                DocumentDetails.PrAmount = record.PR_AMOUNT;
                DocumentDetails.TotalContributionModal = record.TOTAL_CONTRIBUTION_MODAL;
                DocumentDetails.PrDate = record.PR_DATE;
                DocumentDetails.CreationDate = record.CREATION_DATE;
                // Unlike the lookup actions, this model goes to the service without any decoding
                // or sanitizing step.
                return Service.UpdatePrDetails(DocumentDetails);
            };
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
