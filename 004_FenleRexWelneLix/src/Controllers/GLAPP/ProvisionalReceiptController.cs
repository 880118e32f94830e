/*
 * Exposes authorized POST endpoints for provisional receipts and turns each request into one call
 * on ProvisionalReceiptService. Every action puts its work in a RestApiHandler.ControllerLogic
 * delegate and passes it to RestApi.GetResponse, which returns the HttpResponseMessage. Write
 * actions return a fixed confirmation string from the delegate. Read actions first copy the
 * positional request fields (o, p1, p2 and so on) into a typed model, converting some of them to
 * integers, and then return what the service gives back.
 */
using FenleRex.DordaTia.Utils;
using System.Web.Http;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using System.Net.Http;

namespace FenleRex.WelneLix.Controllers.GLAPP
{
    public class ProvisionalReceiptController : ApiController
    {
        /// <summary>
        /// Created with each controller instance and used by every action; no state is shared
        /// between requests in the code shown here.
        /// </summary>
        private readonly ProvisionalReceiptService service = new ProvisionalReceiptService();
        /// <summary>
        /// Instance handler used for GetResponse; decoding in GetLookUp goes through the static
        /// RestApiHandler.GetDecodedValue instead.
        /// </summary>
        private readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/ClearReceipt")]
        public HttpResponseMessage UpdateDocHeaderT(ProvisionalReceiptHeaderModel model)
        {
            // Sanitizing happens before the delegate is built, so the service call inside fn gets
            // the model as SanitizeObject leaves it.
            Sanitizer.SanitizeObject(model);
            // The service call sits in the delegate rather than running directly, so
            // RestApi.GetResponse handles both the result and any exception thrown while fn runs.
            RestApiHandler.ControllerLogic fn = () => {
               
                    service.ClearReceipt(model);
                    // This text is the success payload; it is returned only if ClearReceipt
                    // completes without throwing.
                    return "Record Updated Sucessfully";
                };
            return RestApi.GetResponse(fn);
        }


        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/UpdateProvisonalReceiptDetail")]
        public HttpResponseMessage UpdateProvisonalReceiptDetail(ProvisionalReceiptHeaderModel model)
        {
            // Same sanitize-then-delegate sequence as ClearReceipt, written on one line.
            Sanitizer.SanitizeObject(model); RestApiHandler.ControllerLogic fn = () => {
               
               
                    service.UpdateProvisonalReceiptDetail(model);
                    return "Amount Saved Sucessfully";
                };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/DeleteFromProvisionalReceiptDetail")]
        public HttpResponseMessage DeleteFromProvisionalReceiptDetail(ProvisionalReceiptHeaderModel model)
        {
            // The bound model is sanitized before the service delete runs inside fn.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic fn = () => {
               
                    service.DeleteFromProvisionalReceiptDetail(model);
                    return "Recored Deleted";
                };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/SaveProvisonalReceiptDetail")]
        public HttpResponseMessage SaveProvisonalReceiptDetail(ProvisionalReceiptHeaderModel model)
        {
            // Sanitized model is passed on to the service's save call; the confirmation text is
            // returned only after it succeeds.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic fn = () => {
               
                    service.SaveProvisonalReceiptDetail(model);
                    return "Add To Receipt Sucessfully";
                };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/UnLockedPrvisionalReceipt")]
        public HttpResponseMessage UnLockedPrvisionalReceipt(ProvisionalReceiptHeaderModel model)
        {
            // Sanitized before the unlock call inside the delegate.
            Sanitizer.SanitizeObject(model);
            RestApiHandler.ControllerLogic fn = () => {
               
                    service.UnLockedPrvisionalReceipt(model);
                    return "Provisional Receipt UnLocked Successfully ";
                };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/CancelPrvisionalReceipt")]
        public HttpResponseMessage CancelPrvisionalReceipt(ProvisionalReceiptHeaderModel model)
        {
            // The bound model is passed to CancelPrvisionalReceipt exactly as received; this
            // action makes no Sanitizer call.
            RestApiHandler.ControllerLogic fn = () => {
                
                    service.CancelPrvisionalReceipt(model);
                    return "Provisional Receipt Cancelled Successfully ";
                };
            return RestApi.GetResponse(fn);
        }
        
           [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            // Decoding and conversion run inside fn, so a bad parameter raises its exception
            // through RestApi.GetResponse rather than before it.
            RestApiHandler.ControllerLogic fn = () => {


                // All twelve fields are decoded before any mapping, because the conversions below
                // read the decoded values and not the raw posted ones.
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
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0, and throws for text that is not a
                // whole number or lies outside the Int32 range. For example, p1 "12" gives
                // BranchId 12, and a missing p1 gives 0.
                model.OrgId = System.Convert.ToInt32(PostModel.o);
                model.BranchId = System.Convert.ToInt32(PostModel.p1);
                // Policy numbers, account code, dates and clear tag are passed on as strings
                // without any parsing.
                model.PolicyNoFrom = PostModel.p2;
                model.PolicyNoTo = PostModel.p3;
                model.PartnerId = System.Convert.ToInt32(PostModel.p4);
                model.AccountCode = PostModel.p5;
                model.ClientCode = System.Convert.ToInt32(PostModel.p6);
                model.ChannelId = System.Convert.ToInt32(PostModel.p7);
                model.DateFrom = PostModel.p8;
                model.DateTo = PostModel.p9;
                model.ClearTag = PostModel.p10;
                model.FiscalYear = System.Convert.ToInt32(PostModel.p11);


                // The service result is returned unchanged as the delegate's result.
                return service.GetLookUp(model);
            };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/GetSavedHeaderData")]
        public HttpResponseMessage GetSavedHeaderData(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic fn = () => {

                // o, p1 and p2 become ORG_ID, BRANCH_ID and RECEIPT_NO as integers, while p3 and
                // p4 are copied as month and year values. The read actions below use the same
                // mapping.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = System.Convert.ToInt32(record.o);
                model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                // A receipt number that cannot be read as an integer throws here, before the
                // service is called.
                model.RECEIPT_NO = System.Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;



                // Fields are not decoded here, unlike GetLookUp, so the DTO values are used
                // exactly as posted.
                return service.GetSavedHeaderData(model);
            };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/GetDetailSavedData")]
        public HttpResponseMessage GetDetailSavedData(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic fn = () => {

                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = System.Convert.ToInt32(record.o);
                model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                model.RECEIPT_NO = System.Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;



                // Same key mapping as GetSavedHeaderData, sent to the detail lookup.
                return service.GetDetailSavedData(model);
            };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/LoadReceiptGrid")]
        public HttpResponseMessage LoadReceiptGrid(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic fn = () => {

                // Takes the same post model type as GetLookUp, but its fields are read directly
                // and are not decoded.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = System.Convert.ToInt32(record.o);
                model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                model.RECEIPT_NO = System.Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;
                // A missing date or SL code becomes an empty string, not null. For example, a
                // request without p5 gives DateFrom "".
                model.DateFrom = record.p5 ?? "";
                model.DateTo = record.p6 ?? "";
                model.SL_CODE = record.p7 ?? "";



                // Receipt keys plus date range and SL code filters go to the grid query.
                return service.LoadReceiptGrid(model);
            };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/LoadReceiptDetailGrid")]
        public HttpResponseMessage LoadReceiptDetailGrid(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic fn = () => {

                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = System.Convert.ToInt32(record.o);
                model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                model.RECEIPT_NO = System.Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;



                // Only the five receipt key fields are set for the detail grid; DateFrom, DateTo
                // and SL_CODE keep the model's defaults.
                return service.LoadReceiptDetailGrid(model);
            };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/GetDataFromProvisionalDetail")]
        public HttpResponseMessage GetDataFromProvisionalDetail(Models.DTO.CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic fn = () => {

                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = System.Convert.ToInt32(record.o);
                model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                model.RECEIPT_NO = System.Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;



                // Same mapping again, passed to the provisional detail read.
                return service.GetDataFromProvisionalDetail(model);
            };
            return RestApi.GetResponse(fn);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/ClearReceiptBulk")]
        public HttpResponseMessage ClearReceiptBulk(ProvisionalReceiptHeaderModel[] model)
        {

            // The whole array goes to the service in one call; the controller does not loop over
            // the items or sanitize them.
            RestApiHandler.ControllerLogic fn = () => {

                service.ClearReceiptBulk(model);
                    return "Record Update Sucessfully";
                };
            return RestApi.GetResponse(fn);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceipt/UpdateBulkReversal")]
        public HttpResponseMessage UpdateBulkReversal(ProvisionalReceiptHeaderModel[] model)
        {
            // The full array is handed to UpdateBulkReversal in one call, and the confirmation
            // text is returned only if that call does not throw.
            RestApiHandler.ControllerLogic fn = () => {

                service.UpdateBulkReversal(model);
                return "Record Update Sucessfully";
            };
            return RestApi.GetResponse(fn);
        }
    }
}
