/*
 * Exposes the api/BulkKnockOffPayment endpoints used to look up payment advices, load their data,
 * and save, update, verify, unlock, cancel and post bulk knock-offs. Most actions copy positional
 * request values (o, p1, p2 and so on) onto a typed model. They turn ids into integers with
 * Convert.ToInt32 and "Y" markers into booleans, and run Sanitizer.SanitizeObject before calling
 * BulkKnockoffPaymentService. Each action puts that work in a RestApiHandler.ControllerLogic
 * delegate and hands it to RestApi.GetResponse, which returns the HttpResponseMessage. Actions
 * that only write return a fixed confirmation string rather than the service result.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.DTO;


namespace FenleRex.WelneLix.Controllers.GLAPP
{
    [RoutePrefix("api/BulkKnockOffPayment")]
    public class BulkKnockOffController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service and response handler. No shown code
        /// stores request data in them.
        /// </summary>
        readonly BulkKnockoffPaymentService Service = new BulkKnockoffPaymentService();
        readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("GetKnockoffPaymentLookUp")]
        public HttpResponseMessage GetKnockoffPaymentLookUp(string o, string p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8, string p9, string p10, string p11)
        {
            // Runs as a GET, so every value comes from the query string as plain text. Unlike
            // GetLookUp, nothing here is decoded with GetDecodedValue before conversion.
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 on a string gives 0 for null and throws FormatException for text
                // that is not a whole number. For example, o = "12" gives OrgId 12, and o = "abc"
                // throws inside the delegate.
                model.OrgId = Convert.ToInt32(o);
                model.BranchId = Convert.ToInt32(p1);
                model.AppId = Convert.ToInt32(p2);
                model.FromDate = p3;
                model.ToDate = p4;
                model.AdviceNo = p5;
                model.SubledgerAccountCode = p6;
                // A filter flag is true only when the value is exactly "Y". So "y", "N", an empty
                // string or a missing parameter all give false.
                model.IsAdviceNoSelected = p7 == "Y";
                model.IsVoucherDateSelected = p8 == "Y";
                model.IsSubledgerSelected = p9 == "Y";
                model.IsSubledgerNameSelected = p10 == "Y";
                model.SubledgerAccountName = p11;
                // Sanitizing happens after every field is copied, so the service receives the
                // cleaned model rather than the raw query values.
                Sanitizer.SanitizeObject(model);

                return Service.GetKnockoffPaymentLookUp(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAdviceData")]
        public HttpResponseMessage GetAdviceData(CommonParamsDataModelForPost record)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The body's p1 to p13 are mapped in order onto branch, app, date range,
                // subledger, advice payment type, voucher reference, knock-off date, advice group,
                // advice number, advice type and batch number. A client must send them in exactly
                // this order.
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.AppId = Convert.ToInt32(record.p2);
                model.FromDate = record.p3;
                model.ToDate = record.p4;
                model.SubledgerType = record.p5;
                model.SubledgerAccountCode = record.p6;
                model.AdvicePaymentType = record.p7;
                model.VoucherRefNo = record.p8;
                model.KnockoffDate = record.p9;
                model.AdviceGroup = record.p10;
                model.AdviceNumber = record.p11;
                model.AdviceType = record.p12;
                model.BatchNumber = record.p13;
                Sanitizer.SanitizeObject(model);

                return Service.GetAdviceData(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("SaveBulkKnockOff")]
        public HttpResponseMessage SaveBulkKnockOff(BulkKnockOffModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The model is bound straight from the request body and sanitized in place. The
                // service's return value is sent back unchanged.
                Sanitizer.SanitizeObject(model);
                return Service.SaveBulkKnockOff(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetKnockoffDetail")]
        public HttpResponseMessage GetKnockoffDetail(CommonParamsOrgDTO record)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Here p1 carries the knock-off id, not the branch id as in the lookup actions.
                model.KnockOffId = Convert.ToInt32(record.p1);
                Sanitizer.SanitizeObject(model);

                return Service.GetKnockOffDetailRecordById(model);
            });

            return RestApi.GetResponse(controllerLogic);

        }

        [Authorize]
        [HttpPost]
        [Route("GetBulkKnockOffHeader")]
        public HttpResponseMessage GetBulkKnockOffHeader(CommonParamsOrgDTO record)
        {


            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                // The knock-off id is read from p3, and p2 is not used. Clients of this route must
                // put the id in the third parameter, unlike GetKnockoffDetail, which uses p1.
                model.KnockOffId = Convert.ToInt32(record.p3);
                Sanitizer.SanitizeObject(model);

                return Service.GetBulkKnockOffHeader(model);
            });

            return RestApi.GetResponse(controllerLogic);

        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // Each of the 28 fields is decoded before any conversion, because Convert.ToInt32
                // and the "Y" checks below must see the decoded text. Converting first would make
                // encoded ids fail or flags read as false.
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
                PostModel.p22 = RestApiHandler.GetDecodedValue(PostModel.p22);
                PostModel.p23 = RestApiHandler.GetDecodedValue(PostModel.p23);
                PostModel.p24 = RestApiHandler.GetDecodedValue(PostModel.p24);
                PostModel.p25 = RestApiHandler.GetDecodedValue(PostModel.p25);
                PostModel.p26 = RestApiHandler.GetDecodedValue(PostModel.p26);
                PostModel.p27 = RestApiHandler.GetDecodedValue(PostModel.p27);


                // The body's positions come in pairs: an "is selected" flag followed by its value.
                // For example, p12 = "Y" with p13 = "G1" sets IsAdviceGroupSelected and
                // AdviceGroup = "G1", and p16/p17 do the same for the subledger account code.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.FromDate = PostModel.p3;
                model.ToDate = PostModel.p4;
                model.AdviceNo = PostModel.p5;
                model.IsAdviceNoSelected = PostModel.p7 == "Y";
                model.IsVoucherDateSelected = PostModel.p8 == "Y";
                model.IsSubledgerNameSelected = PostModel.p10 == "Y";
                model.SubledgerAccountName = PostModel.p11;
                model.IsAdviceGroupSelected = PostModel.p12 == "Y";
                model.AdviceGroup = PostModel.p13;
                model.IsAdviceTypeSelected = PostModel.p14 == "Y";
                model.AdviceNature = PostModel.p15;
                model.IsSlAccountCodeSelected = PostModel.p16 == "Y";
                model.SubledgerAccountCode = PostModel.p17;
                model.IsCnicCodeSelected = PostModel.p18 == "Y";
                model.CNIC = PostModel.p19;
                model.IsNtnCodeSelected = PostModel.p20 == "Y";
                model.NTN = PostModel.p21;
                model.IsActualAdviceTypeSelected = PostModel.p22 == "Y";
                model.AdviceType = PostModel.p23;
                model.IsVoucherReferenceNumberSelected = PostModel.p24 == "Y";
                model.VoucherRefNo = PostModel.p25;
                model.IsBatchNumberSelected = PostModel.p26 == "Y";
                model.BatchNumber = PostModel.p27;
                Sanitizer.SanitizeObject(model);

                return Service.GetLookUp(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateBulkKnockoff")]
        public HttpResponseMessage UpdateBulkKnockoff(BulkKnockOffModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Sanitizer.SanitizeObject(model);
                // The service call's result is discarded. The caller always gets the fixed message
                // if UpdateRecord finishes without throwing.
                Service.UpdateRecord(model);
                return "Record has been updated";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetKnockOffSummary")]
        public HttpResponseMessage GetKnockOffSummary(CommonParamsOrgDTO record)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The org id and knock-off id in o and p1 identify the knock-off whose summary is
                // returned.
                model.KnockOffId = Convert.ToInt32(record.p1);
                Sanitizer.SanitizeObject(model);


                return Service.GetKnockOffSummary(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetVoucherRefNoByAdvType")]
        public HttpResponseMessage GetVoucherRefNoByAdvType(CommonParamsOrgDTO record)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                // The advice payment type in p1 is passed through as text, and only the org id is
                // converted.
                model.AdvicePaymentType = record.p1;
                Sanitizer.SanitizeObject(model);


                return Service.GetVoucherRefNoByAdvType(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PreLockCheck")]
        public HttpResponseMessage PreLockCheck(CommonParamsOrgDTO record)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                model.OrgId = Convert.ToInt32(record.o);
                // PreLockCheck takes the same o/p1 layout as GetKnockoffDetail: org id, then
                // knock-off id.
                model.KnockOffId = Convert.ToInt32(record.p1);
                Sanitizer.SanitizeObject(model);


                return Service.PreLockCheck(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("UpdateFlag")]
        public HttpResponseMessage UpdateFlag(CommonParamsDataModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {

                // The bound model goes straight to the service, and no sanitizing step runs in
                // this action before it.
                return Service.UpdateFlag(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("CancelKnockOff")]
        public HttpResponseMessage CancelKnockOff(BulkKnockOffModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Sanitizer.SanitizeObject(model);
                // Like UpdateBulkKnockoff, this returns a fixed message and not the service
                // result.
                Service.CancelKnockOff(model);
                return "Knockoff has been cancelled";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateKnockOffFlag")]
        public HttpResponseMessage UpdateKnockOffFlag(BulkKnockOffModel model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Sanitizer.SanitizeObject(model);

                // Verification runs first. "Y" calls VerifyRecord and "N" calls UnVerifyRecord,
                // and any other non-empty value does nothing.
                if (!string.IsNullOrEmpty(model.VerifyFlag))
                {
                    switch (model.VerifyFlag)
                    {
                        case "Y":
                            Service.VerifyRecord(model);
                            break;

                        case "N":
                            Service.UnVerifyRecord(model);
                            break;
                    }
                }

                // Only "N" is acted on, by calling UnlockRecord, and any other lock value is
                // ignored here. One request can therefore both change verification and unlock, in
                // that order.
                if (!string.IsNullOrEmpty(model.LockFlag))
                {
                    switch (model.LockFlag)
                    {

                        case "N":
                            Service.UnlockRecord(model);
                            break;
                    }
                }

                // This text is returned whichever flags were set, including when neither flag
                // matched a case.
                return "Knockoff status has been cancelled";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage PostRecord(BulkKnockOffModel model)
        {
            // Sanitizing runs before the delegate is built, so it happens outside the
            // ControllerLogic handed to GetResponse. In every other action that sanitizes, it
            // happens inside.
            Sanitizer.SanitizeObject(model);
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.PostRecord(model);
                // The service's return value is ignored, and the client receives only this fixed
                // text.
                return "KnockOff Post Successfully " ;
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("GetAdviceType")]
        public HttpResponseMessage GetAdviceType( CommonParamsOrgDTO record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                BulkKnockOffModel model = new BulkKnockOffModel();
                // Same o/p1 layout as GetVoucherRefNoByAdvType: org id plus advice payment type.
                model.AdvicePaymentType = record.p1;
                model.OrgId = Convert.ToInt32(record.o);
                Sanitizer.SanitizeObject(model);
                return Service.GetAdviceType(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateHeader")]
        public HttpResponseMessage UpdateHeader(BulkKnockOffModel model)
        {

            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Sanitizer.SanitizeObject(model);
                // After the header update, the fixed "Record has been updated" text is returned,
                // the same as UpdateBulkKnockoff.
                Service.UpdateHeader(model);

                return "Record has been updated";
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBatchNumber")]
        public HttpResponseMessage GetBatchNumber(BaseDTO model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The request body is the BaseDTO itself, sanitized and passed on without mapping.
                Sanitizer.SanitizeObject(model);
                return Service.GetBatchNumber(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

    }

}
