/*
 * Exposes the knock-off payment workflow as authorized POST endpoints under api/KnockOffPayment,
 * each a thin adapter over KnockOffPaymentService. Every action builds a ControllerLogic delegate
 * that calls one service method and yields either a fixed confirmation string or the service's own
 * result. That delegate goes to the shared RestApiHandler, whose HttpResponseMessage becomes the
 * action's response. Requests arrive either as typed models or as generic o/p1..p11 parameter
 * bags, which the lookup-style actions unpack into a CommonParamsDataModel, with a different
 * meaning for each slot per route. The write and state-change actions run Sanitizer.SanitizeObject
 * on their input first, while the two search actions sanitize the model they build just before the
 * service call.
 */
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;
using System.Net.Http;
using FenleRex.WelneLix.Models.DTO;
using System;
using FenleRex.WelneLix.Models.GLApp;




namespace FenleRex.WelneLix.Controllers.GLAPP
{
    /// <summary>
    /// Every Route below is appended to this prefix, so the tax endpoint is reached at
    /// api/KnockOffPayment/SaveTax.
    /// </summary>
    [RoutePrefix("api/KnockOffPayment")]
    public class KnockOffPaymentController : ApiController
    {
        /// <summary>
        /// Created with the controller instance; ASP.NET Web API normally builds one controller per
        /// request, so this field does not carry service state from one request to the next.
        /// </summary>
        KnockOffPaymentService Service = new KnockOffPaymentService();
        /// <summary>
        /// Shared by every action to turn its delegate into the HTTP response; no action builds an
        /// HttpResponseMessage itself.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// Route name and method name differ: clients call SaveTax, which lands here and hands the
        /// posted tax row to SaveTaxRow as received, answering with a fixed confirmation text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveTax")]
        public HttpResponseMessage SaveVoucherDetail(KnockOffPaymentTaxDataModel record)
        {
            // The work is deferred into this delegate, and anything SaveTaxRow returns is dropped
            // in favour of the confirmation string.
            RestApiHandler.ControllerLogic Logic = delegate ()
            {

                Service.SaveTaxRow(record);
                return "Tax Saved Successfuly";

            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Search endpoint: the client sends o and p1..p11 in encoded form, and this action decodes
        /// them, maps them onto named filters and returns whatever Service.GetLookUp produces.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {

                // Every slot is decoded in place before any use, so the integer conversions and
                // the Y-flag tests below operate on decoded text.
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

                // Slot meanings for this route: o is org, p1 branch, p2 app, p3 and p4 the date
                // range as text, p5 advice number, p6 subledger code, p7 to p10 the Y/N selection
                // flags, p11 subledger name. For string input, Convert.ToInt32 turns null into 0
                // and throws on non-numeric text; for example o = "12" gives OrgId 12. The flag
                // tests are exact and case-sensitive: only "Y" gives true, so "y", "N" or null all
                // give false.
                CommonParamsDataModel requestModel = new CommonParamsDataModel
                {


                    OrgId = Convert.ToInt32(PostModel.o),
                    BranchId = Convert.ToInt32(PostModel.p1),
                    AppId = Convert.ToInt32(PostModel.p2),
                    FromDate = PostModel.p3,
                    ToDate = PostModel.p4,
                    AdviceNo = PostModel.p5,
                    SubledgerAccountCode = PostModel.p6,
                    IsAdviceNoSelected = PostModel.p7 == "Y" ? true : false,
                    IsVoucherDateSelected = PostModel.p8 == "Y" ? true : false,
                    IsSubledgerSelected = PostModel.p9 == "Y" ? true : false,
                    IsSubledgerNameSelected = PostModel.p10 == "Y" ? true : false,
                    SubledgerAccountName = PostModel.p11,

                };

                // Sanitizing runs on the built model, after decoding and conversion, so it acts on
                // the final filter values the service receives.
                Sanitizer.SanitizeObject(requestModel);
                return Service.GetLookUp(requestModel);

            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Uses the same o/p1..p11 bag as GetLookUp but without decoding. The slots also mean
        /// different things here: p5 is the subledger type rather than an advice number, p7 the
        /// advice payment type, p8 a reference number and p9 the knock-off date.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAdviceData")]
        public HttpResponseMessage GetAdviceData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {

                // Dates and codes stay as the client's strings and only o, p1 and p2 are parsed,
                // so non-numeric text in those three throws when the delegate runs, before
                // sanitizing or the service call.
                CommonParamsDataModel requestModel = new CommonParamsDataModel
                {


                    OrgId = Convert.ToInt32(record.o),
                    BranchId = Convert.ToInt32(record.p1),
                    AppId = Convert.ToInt32(record.p2),
                    FromDate = record.p3,
                    ToDate = record.p4,
                    SubledgerType = record.p5,
                    SubledgerAccountCode = record.p6,
                    AdvicePaymentType = record.p7,
                    RefNo = record.p8,
                    KnockoffDate = record.p9,

                };

                Sanitizer.SanitizeObject(requestModel);
                return Service.GetAdviceData(requestModel);

            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// Route and service method differ in name: this copies bank detail rows through
        /// CopyAndInsertKnockOffPaymentBankDetail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertKnockOffPaymentDetail")]
        public HttpResponseMessage CopyAndInsertKnockOffPaymentDetail(KnockOffPaymentTaxDataModel record)
        {
            // Sanitizing runs outside the delegate, so the record is already processed before
            // GetResponse is called.
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.CopyAndInsertKnockOffPaymentBankDetail(record);
                return "Copy And Inserted Successfully";
            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// Twin of the bank-detail copy above, targeting the adjustment detail instead, with the
        /// same input model and the same confirmation text.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CopyAndInsertKnockOffPaymentAdjustDetail")]
        public HttpResponseMessage CopyAndInsertKnockOffPaymentAdjustDetail(KnockOffPaymentTaxDataModel record)
        {
            Sanitizer.SanitizeObject(record);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.CopyAndInsertKnockOffPaymentAdjustDetail(record);
                return "Copy And Inserted Successfully";
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Returns an empty string as the result, discarding anything CheckDebitCreditMatch itself
        /// returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CheckDebitCreditMatch")]
        public HttpResponseMessage CheckDebitCreditMatch(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.CheckDebitCreditMatch(model);
                return "";
            };

            return RestApi.GetResponse(Logic);
        }




        /// <summary>
        /// The header actions from here through VerifyRecord all take a KnockOffHeaderDataModel and
        /// sanitize it before building the delegate. They differ only in which service method they
        /// call and what message they return.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnLockRecord")]
        public HttpResponseMessage UnLockRecord(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.UnLockRecord(model);
                return "KnockOff UnLocked Successfully ";
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Unlike the other header actions, this passes the service's return value through as the
        /// response content instead of a fixed message.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("ReverseAutoVoucher")]
        public HttpResponseMessage ReverseAutoVoucher(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.ReverseAutoVoucher(model);
            };

            return RestApi.GetResponse(Logic);
        }




        /// <summary>
        /// Exposed as PostRecord; the confirmation embeds the reference number of the voucher the
        /// service hands back.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage KnockOffPost(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                // UpdateModel is assigned straight from PostRecord, and the message is built from
                // its VOUCHER_REF_NO; a reference V-001, for example, yields "Voucher V-001
                // Created Successfully ".
                VoucherHeaderModel UpdateModel = null;

                UpdateModel = Service.PostRecord(model);
                return "Voucher " + UpdateModel.VOUCHER_REF_NO + " Created Successfully ";
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Cancels the knock-off through the service; the message, including its trailing space, is
        /// returned as written.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CancelRecord")]
        public HttpResponseMessage CancelRecord(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.CancelRecord(model);
                return "KnockOff Cancel Successfully ";
            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// Route UnVerifyRecord maps to the UnVerify method, which calls Service.UnVerifyRecord;
        /// the confirmation text reports a rejection.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UnVerifyRecord")]
        public HttpResponseMessage UnVerify(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.UnVerifyRecord(model);
                return "KnockOff Reject Successfully ";
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Verification counterpart of UnVerify, using the same header model and the same
        /// sanitize-then-call order.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("VerifyRecord")]
        public HttpResponseMessage VerifyRecord(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.VerifyRecord(model);
                return "KnockOff Verified Successfully ";
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Adds a detail line to the knock-off, passing the whole header model to SaveDetail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveDetail")]
        public HttpResponseMessage SaveDetail(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {

                Service.SaveDetail(model);
                return "Add To KnockOff Detail Successfully";
            };

            return RestApi.GetResponse(Logic);
        }





        /// <summary>
        /// Removes a detail line, using the same header model shape as SaveDetail.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteDetail")]
        public HttpResponseMessage DeleteDetail(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.DeleteDetail(model);
                return "Record Deleted Successfully";
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Changes a detail line; the confirmation reports that the knock-off amount was updated.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateDetail")]
        public HttpResponseMessage UpdateDetail(KnockOffHeaderDataModel model)
        {
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                Service.UpdateDetail(model);
                return "KnockOff Amount Updated";
            };

            return RestApi.GetResponse(Logic);
        }




        /// <summary>
        /// Only o, p1 and p2 are read, as org id, branch id and knock-off id, and the service's
        /// result is returned as-is.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForAdjustment")]
        public HttpResponseMessage SetCustomQueryForAdjustment(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                requestParams.BranchId = Convert.ToInt32(record.p1);
                requestParams.KnockoffId = Convert.ToInt32(record.p2);
                return Service.SetCustomQueryForAdjustment(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Same parameter mapping as SetCustomQueryForAdjustment, but it calls the bank-details
        /// query instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForBankDetails")]
        public HttpResponseMessage SetCustomQueryForBankDetails(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                requestParams.BranchId = Convert.ToInt32(record.p1);
                requestParams.KnockoffId = Convert.ToInt32(record.p2);
                return Service.SetCustomQueryForBankDetails(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// The KnockOffDTO-based reads here and below pass the posted model straight to the
        /// service, with no mapping in the controller, and return its result unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetMultiBankData")]
        public HttpResponseMessage GetMultiBankData(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetMultiBankData(model);
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Fetches the policy detail grid; LoadKnockOffPolicyDetailGrid further down calls a
        /// separate service method with the same DTO type.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetKnockOffPolicyDetailGrid")]
        public HttpResponseMessage GetKnockOffPolicyDetailGrid(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetKnockOffPolicyDetailGrid(model);
            };

            return RestApi.GetResponse(Logic);
        }




        /// <summary>
        /// Reads adjustment data for the posted knock-off model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAdjustmentData")]
        public HttpResponseMessage GetAdjustmentData(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetAdjustmentData(model);
            };

            return RestApi.GetResponse(Logic);
        }





        /// <summary>
        /// Reads advice details for the posted knock-off model.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAdvicesDetail")]
        public HttpResponseMessage GetAdvicesDetail(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetAdvicesDetail(model);
            };

            return RestApi.GetResponse(Logic);
        }





        /// <summary>
        /// Subledger account lookup with its own DTO; GetSubLedgerAccountNew at the end of the
        /// controller calls a different service method with the same DTO.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSubLedgerAccount")]
        public HttpResponseMessage GetSubLedgerAccount(SubLedgerAccountDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetSubLedgerAccount(model);
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Only o is read, as the org id; every other field of requestParams keeps its default
        /// value.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetVoucherTypes")]
        public HttpResponseMessage GetVoucherTypes(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                return Service.GetVoucherTypes(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Same org-only mapping as GetVoucherTypes, but it calls GetAllVoucherTypes instead.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllVoucherTypes")]
        public HttpResponseMessage GetAllVoucherTypes(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                return Service.GetAllVoucherTypes(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }









        /// <summary>
        /// Returns GetHeaderSavedData's result for the posted model unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetHeaderSavedData")]
        public HttpResponseMessage GetHeaderSavedData(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetHeaderSavedData(model);
            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// Returns CheckLockFlag's result unchanged; UnLockRecord above is the action that calls
        /// the service's unlock.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CheckLockFlag")]
        public HttpResponseMessage CheckLockFlag(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.CheckLockFlag(model);
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Returns CheckPostFlag's result unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CheckPostFlag")]
        public HttpResponseMessage CheckPostFlag(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.CheckPostFlag(model);
            };

            return RestApi.GetResponse(Logic);

        }







        /// <summary>
        /// Only p1 is read, as the currency code; o is ignored, so OrgId keeps its default value.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCurrencyRate")]
        public HttpResponseMessage GetCurrencyRate(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.CurrencyCode = record.p1;
                return Service.GetCurrencyRate(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }
        /// <summary>
        /// The BaseDTO is forwarded untouched to GetCOAData.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCOAData")]
        public HttpResponseMessage GetCOAData(BaseDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetCOAData(model);
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Forwards the BaseDTO to GetOpenPeriods the same way GetCOAData does.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOpenPeriods")]
        public HttpResponseMessage GetOpenPeriods(BaseDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetOpenPeriods(model);
            };

            return RestApi.GetResponse(Logic);
        }



        /// <summary>
        /// Here p1 carries a branch code string, not the numeric branch id that other routes put in
        /// p1.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankAccount")]
        public HttpResponseMessage GetBankAccount(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                requestParams.BranchCode = record.p1;
                return Service.GetBankAccount(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }
        /// <summary>
        /// p1 is a bank account code passed as text; only o is converted to a number.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetBankAccountGLAccount")]
        public HttpResponseMessage GetBankAccountGLAccount(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                requestParams.BankAccountCode = record.p1;
                return Service.GetBankAccountGLAccount(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// Forwards the posted model to the service's load variant of the policy detail grid.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("LoadKnockOffPolicyDetailGrid")]
        public HttpResponseMessage LoadKnockOffPolicyDetailGrid(KnockOffDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.LoadKnockOffPolicyDetailGrid(model);
            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// p1 is the voucher type code passed to GetTargetVoucher together with the org id from o.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTargetVoucher")]
        public HttpResponseMessage GetTargetVoucher(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = Convert.ToInt32(record.o);
                requestParams.VoucherType = record.p1;
                return Service.GetTargetVoucher(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Forwards the BaseDTO to GetTaxSetupList and returns its result unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTaxSetupList")]
        public HttpResponseMessage GetTaxSetupList(BaseDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetTaxSetupList(model);
            };

            return RestApi.GetResponse(Logic);
        }


        /// <summary>
        /// This route lays out its slots differently from the other parameter-bag routes: the
        /// branch comes from b and the knock-off id from p1. The conversions also use a ToInt32
        /// extension rather than Convert.ToInt32.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDetailSavedData")]
        public HttpResponseMessage GetDetailSavedData(CommonParamsOrgDTO record)
        {

            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                CommonParamsDataModel requestParams = new CommonParamsDataModel();
                requestParams.OrgId = record.o.ToInt32();
                requestParams.BranchId = record.b.ToInt32();
                requestParams.KnockoffId = record.p1.ToInt32();
                return Service.GetDetailSavedData(requestParams);

            };

            return RestApi.GetResponse(Logic);
        }

        /// <summary>
        /// Returns GetSubLedgerAccountNew's result for the posted SubLedgerAccountDTO unchanged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSubLedgerAccountNew")]
        public HttpResponseMessage GetSubLedgerAccountNew(SubLedgerAccountDTO model)
        {
            RestApiHandler.ControllerLogic Logic = delegate ()
            {
                return Service.GetSubLedgerAccountNew(model);
            };

            return RestApi.GetResponse(Logic);
        }


    }
}
