/*
 * Exposes authorized POST endpoints under api/SMSEMAILInquiry that look up SMS and email records
 * and release or reject them. Each action wraps its work in a RestApiHandler.ControllerLogic
 * delegate and returns whatever RestApi.GetResponse gives back for it. The two lookups decode the
 * posted o and p1–p7 fields, fill in defaults and map them onto a CommonParamsDataModel for
 * SMSEmailInquiryService. The release and reject actions pass the posted SMSEmailInquiryModel
 * through as received and return a fixed confirmation text.
 */
namespace FenleRex.WelneLix.Controllers.ILAS
{
    using System;
    using System.Data.OleDb;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using FenleRex.DordaTia;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services;
    using FenleRex.WelneLix.Services.ILAS;

    [RoutePrefix("api/SMSEMAILInquiry")]
    public class SMSEmailInquiryController : ApiController
    {
        /// <summary>
        /// All six actions use this one service instance for lookups, releases and rejections.
        /// </summary>
        private SMSEmailInquiryService Service = new SMSEmailInquiryService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetSMSLookUp")]
        public HttpResponseMessage GetSMSLookUp(CommonParamsDataModelForPost PostModel)
        {
            // The body runs only if RestApi.GetResponse invokes the delegate, so decoding and
            // conversion happen there rather than on entry to the action.
            RestApiHandler.ControllerLogic function = delegate
            {
                // Every field is decoded before any default or conversion is applied, so the empty
                // checks below test the decoded text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                PostModel.p7 = RestApiHandler.GetDecodedValue(PostModel.p7);
                // Empty group, category and event codes become "0". An empty p7 therefore gives
                // EventCode 0 instead of making Convert.ToInt32 throw a FormatException.
                if (string.IsNullOrEmpty(PostModel.p5)) PostModel.p5 = "0";
                if (string.IsNullOrEmpty(PostModel.p6)) PostModel.p6 = "0";
                if (string.IsNullOrEmpty(PostModel.p7)) PostModel.p7 = "0";
                CommonParamsDataModel model = new CommonParamsDataModel();
                // A non-numeric o, such as "abc", makes Convert.ToInt32 throw a FormatException
                // inside the delegate.
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.FromDate = PostModel.p1;
                model.ToDate = PostModel.p2;
                // Only the exact text "Y" selects the voucher date; "y", "N" and empty all give
                // false.
                model.IsVoucherDateSelected = PostModel.p3 == "Y";
                model.Status = PostModel.p4;
                model.GroupCode = PostModel.p5;
                model.CategoryCode = PostModel.p6;
                model.EventCode = Convert.ToInt32(PostModel.p7);

                return Service.GetSMSLookUp(model);
            };

            return RestApi.GetResponse(function);
        }

        [Authorize]
        [HttpPost]
        [Route("GetEmailLookUp")]
        public HttpResponseMessage GetEmailLookUp(CommonParamsDataModelForPost record)
        {
            // Decoding, defaulting and mapping match GetSMSLookUp step for step; only the service
            // call at the end differs.
            RestApiHandler.ControllerLogic function = delegate
            {
                record.o = RestApiHandler.GetDecodedValue(record.o);
                record.p1 = RestApiHandler.GetDecodedValue(record.p1);
                record.p2 = RestApiHandler.GetDecodedValue(record.p2);
                record.p3 = RestApiHandler.GetDecodedValue(record.p3);
                record.p4 = RestApiHandler.GetDecodedValue(record.p4);
                record.p5 = RestApiHandler.GetDecodedValue(record.p5);
                record.p6 = RestApiHandler.GetDecodedValue(record.p6);
                record.p7 = RestApiHandler.GetDecodedValue(record.p7);
                if (string.IsNullOrEmpty(record.p5)) record.p5 = "0";
                if (string.IsNullOrEmpty(record.p6)) record.p6 = "0";
                if (string.IsNullOrEmpty(record.p7)) record.p7 = "0";
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.FromDate = record.p1;
                model.ToDate = record.p2;
                model.IsVoucherDateSelected = record.p3 == "Y";
                model.Status = record.p4;
                model.GroupCode = record.p5;
                model.CategoryCode = record.p6;
                model.EventCode = Convert.ToInt32(record.p7);

                return Service.GetEmailLookUp(model);
            };

            return RestApi.GetResponse(function);
        }


        [Authorize]
        [HttpPost]
        [Route("ReleaseMessage")]
        public HttpResponseMessage ReleaseMessage(SMSEmailInquiryModel model)
        {
            // The model gets none of the decoding the lookups apply. The confirmation text is
            // returned only if ReleaseMessage returns without throwing.
            RestApiHandler.ControllerLogic function = delegate
            {
                Service.ReleaseMessage(model);
                return "Message Released Successfully ";
            };

            return RestApi.GetResponse(function);
        }

        [Authorize]
        [HttpPost]
        [Route("ReleaseEmail")]
        public HttpResponseMessage ReleaseEmail(SMSEmailInquiryModel model)
        {
            RestApiHandler.ControllerLogic function = delegate
            {
                Service.ReleaseEmail(model);
                return "Email Released Successfully ";
            };

            return RestApi.GetResponse(function);
        }

        [Authorize]
        [HttpPost]
        [Route("RejectMessage")]
        public HttpResponseMessage RejectMessage(SMSEmailInquiryModel model)
        {
            RestApiHandler.ControllerLogic function = delegate
            {
                // As with the release actions, the fixed text, trailing space included, is
                // returned only after RejectMessage completes.
                Service.RejectMessage(model);
                return "Message Rejected Successfully ";
            };

            return RestApi.GetResponse(function);
        }

        [Authorize]
        [HttpPost]
        [Route("RejectEmail")]
        public HttpResponseMessage RejectEmail(SMSEmailInquiryModel model)
        {
            RestApiHandler.ControllerLogic function = delegate
            {
                Service.RejectEmail(model);
                return "Email Rejected Successfully ";
            };

            return RestApi.GetResponse(function);
        }
    }
}
