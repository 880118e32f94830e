/*
 * Exposes provisional receipt (IL) operations as authorized Web API endpoints. Every action builds
 * a ControllerLogic lambda that does the work and returns either a result or a fixed status
 * message, then hands it to RestApi.GetResponse, which produces the HttpResponseMessage. Write
 * endpoints pass the bound model straight to the service. Read endpoints first map short
 * positional fields (o, a, p1, p2 and so on) from CommonParamsDataModelForPost into a header model
 * or a CommonParamsDataModel. All actions share the one service instance and the one handler
 * instance held in this controller's fields.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.ILAS;
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    public class ProvisionalReceiptILController : ApiController
    {
        /// <summary>
        /// Created together with the controller and used by every action, so all calls in a request
        /// go through this one service instance.
        /// </summary>
        ProvisionalReceiptILService service = new ProvisionalReceiptILService();
        /// <summary>
        /// Every action's lambda is passed to this handler, and it alone builds the response
        /// object.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/UpdateProvisonalReceiptDetail")]
        public HttpResponseMessage UpdateProvisonalReceiptDetail(ProvisionalReceiptILHeaderModel model)
        {
            // The lambda does not run here; GetResponse invokes it, so the service call and the
            // returned text both happen inside the handler.
            ControllerLogic postLogic = () =>
            {
                service.UpdateProvisonalReceiptDetail(model);
                // Fixed text, returned only after the service call completes; it does not reflect
                // what the service changed.
                return "Amount Saved Sucessfully";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/SaveProvisonalReceiptDetail")]
        public HttpResponseMessage SaveProvisonalReceiptDetail(ProvisionalReceiptILHeaderModel model)
        {
            ControllerLogic postLogic = () =>
            {
                service.SaveProvisonalReceiptDetail(model);
                return "Add To Receipt Sucessfully";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetILPolicy")]
        public HttpResponseMessage GetILPolicy(BaseDTO model)
        {
            ControllerLogic postLogic = () =>
            {
                // Runs on the bound model before the service sees it, so the query is built from
                // the sanitized values.
                Sanitizer.SanitizeObject(model);
                return service.GetILPolicy(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetILPolicyForPR")]
        public HttpResponseMessage GetILPolicyForPR(ProvisionalReceiptILHeaderDTO model)
        {
            ControllerLogic postLogic = () =>
            {
                // Must stay ahead of the service call for the same reason: the service reads the
                // model after it has been sanitized in place.
                Sanitizer.SanitizeObject(model);
                return service.GetILPolicyForPR(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetSavedHeaderData")]
        public HttpResponseMessage GetSavedHeaderData(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // Positional mapping: o is the org, a the application, p1 the branch, p2 the
                // receipt number, and p3/p4 the month and year, which stay strings.
                // Convert.ToInt32 turns a null string into 0 but throws on text such as "abc", so
                // a bad p2 fails before the service is reached.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.APPLICATION_ID = Convert.ToInt32(record.a);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.RECEIPT_NO = Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;

                return service.GetSavedHeaderData(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetLookUpForEntry")]
        public HttpResponseMessage GetLookUpForEntry(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // This endpoint uses its own layout. p2 is the subledger code, p3 to p5 the
                // receipt number, month and year, and p6/p7 the date range. ApplicationId is left
                // unset.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.SubledgerAccountCode = record.p2;
                model.FromDate = record.p6;
                model.ToDate = record.p7;

                // The receipt key travels nested inside the common model, so the service gets
                // subledger, dates and receipt in a single object.
                model.PRReceiptIL = new ProvisionalReceiptILHeaderModel();
                model.PRReceiptIL.RECEIPT_NO = Convert.ToInt32(record.p3);
                model.PRReceiptIL.PR_MONTH = record.p4;
                model.PRReceiptIL.PR_YEAR = record.p5;

                return service.GetLookUpForEntry(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetSavedDetailData")]
        public HttpResponseMessage GetSavedDetailData(ProvisionalReceiptILHeaderDTO record)
        {
            ControllerLogic postLogic = () =>
            {
                // Copies the DTO into a header model, converting each id to int. Sanitizing
                // happens afterwards, on the assembled model rather than on the incoming DTO.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.OrgId);
                model.APPLICATION_ID = Convert.ToInt32(record.AppId);
                model.BRANCH_ID = Convert.ToInt32(record.BranchId);
                model.RECEIPT_NO = Convert.ToInt32(record.RECEIPT_NO);
                model.PR_MONTH = record.PR_MONTH;
                model.PR_YEAR = record.PR_YEAR;
                Sanitizer.SanitizeObject(model);
                return service.GetSavedDetailData(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/ProvisionalReceiptIL/GetSavedData")]
        public HttpResponseMessage GetSavedData(string o, string p1)
        {
            ControllerLogic postLogic = () =>
            {
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                // GET endpoint fed from the query string. o is converted to int, while p1 is kept
                // as the PR_NO string unchanged.
                model.ORG_ID = Convert.ToInt32(o);
                model.PR_NO = p1;
                return service.GetSavedData(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            ControllerLogic postLogic = () =>
            {
                // This is the only endpoint that decodes its parameters. Each field is overwritten
                // in place on the bound PostModel, and decoding must come before the conversions
                // below, which read the decoded values.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.a = RestApiHandler.GetDecodedValue(PostModel.a);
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

                CommonParamsDataModel model = new CommonParamsDataModel();
                // After decoding, p1, a, p4, p6, p7 and p11 must be numeric or null. For example,
                // a decoded p11 of "2023" becomes FiscalYear 2023, but any non-numeric value
                // throws and the lookup never runs. The remaining fields pass through as strings.
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.ApplicationId = Convert.ToInt32(PostModel.a);
                model.PolicyNoFrom = PostModel.p2;
                model.PolicyNoTo = PostModel.p3;
                model.PartnerId = Convert.ToInt32(PostModel.p4);
                model.AccountCode = PostModel.p5;
                model.ClientCode = Convert.ToInt32(PostModel.p6);
                model.ChannelId = Convert.ToInt32(PostModel.p7);
                model.DateFrom = PostModel.p8;
                model.DateTo = PostModel.p9;
                model.ClearTag = PostModel.p10;
                model.FiscalYear = Convert.ToInt32(PostModel.p11);
                model.CNIC = PostModel.p12;
                model.PhoneNo = PostModel.p13;
                model.MontBatchNo = PostModel.p14;
                return service.GetLookUp(model);
            };
            return RestApi.GetResponse(postLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/DeleteFromProvisionalReceiptDetail")]
        public HttpResponseMessage DeleteFromProvisionalReceiptDetail(ProvisionalReceiptHeaderModel model)
        {
            ControllerLogic postLogic = () =>
            {
                service.DeleteFromProvisionalReceiptDetail(model);
                return "Recored Deleted";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/ClearReceipt")]
        public HttpResponseMessage ClearReceipt(ProvisionalReceiptILHeaderModel model)
        {
            ControllerLogic postLogic = () =>
            {
                service.ClearReceipt(model);
                // The message is built after the service call, so it shows whatever STATUS holds
                // at that point. For example, a STATUS of "Cleared" yields "Record Cleared
                // Sucessfully"; a null STATUS concatenates as empty, giving "Record  Sucessfully".
                return "Record " + model.STATUS + " Sucessfully";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/UnLockedPrvisionalReceipt")]
        public HttpResponseMessage UnLockedPrvisionalReceipt(ProvisionalReceiptILHeaderModel model)
        {
            ControllerLogic postLogic = () =>
            {
                // The fixed message is returned only if the service call completes; the model is
                // not inspected afterwards.
                service.UnLockedPrvisionalReceipt(model);
                return "Provisional Receipt UnLocked Successfully ";
            };

            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/CancelReceipt")]
        public HttpResponseMessage CancelReceipt(ProvisionalReceiptILHeaderModel model)
        {
            ControllerLogic postLogic = () =>
            {
                // Same pattern as unlocking: the whole bound model goes to the service, and
                // success is signalled only by the constant text.
                service.CancelReceipt(model);
                return "Provisional Receipt Cancelled Successfully ";
            };

            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetRegulerandAdhocAmount")]
        public HttpResponseMessage GetRegulerandAdhocAmount(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // Same o/a/p1–p4 layout as GetSavedHeaderData, so one client parameter set can
                // serve both calls.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.APPLICATION_ID = Convert.ToInt32(record.a);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.RECEIPT_NO = Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;

                return service.GetRegulerandAdhocAmount(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/ClearReceiptBulk")]
        public HttpResponseMessage ClearReceiptBulk(ProvisionalReceiptILHeaderModel[] model)
        {
            // The whole array goes to the service in a single call. The reply is the same text
            // whether it holds one element or many, so per-row results are not reported.
            ControllerLogic postLogic = () =>
            {
                service.ClearReceiptBulk(model);
                return "Record Update Sucessfully";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/UpdateBulkReversal")]
        public HttpResponseMessage UpdateBulkReversal(ProvisionalReceiptILHeaderModel[] model)
        {
            ControllerLogic postLogic = () =>
            {
                // As with bulk clearing, the array is forwarded as one call and the response
                // carries no count or per-record outcome.
                service.UpdateBulkReversal(model);
                return "Record Update Sucessfully";
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetTotalAmount")]
        public HttpResponseMessage GetTotalAmount(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // Same key mapping as the header and amount lookups; the receipt total is resolved
                // by org, application, branch, receipt number, month and year.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.APPLICATION_ID = Convert.ToInt32(record.a);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.RECEIPT_NO = Convert.ToInt32(record.p2);
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;

                return service.GetTotalAmount(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetBankAccount")]
        public HttpResponseMessage GetBankAccount(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // The bank lookup uses codes rather than ids: p1 fills BRANCH_CODE and p2 fills
                // BANK_CODE, both kept as strings with no numeric conversion.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_CODE = record.p1;
                model.BANK_CODE = record.p2;

                return service.GetBankAccount(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetReceiptNo")]
        public HttpResponseMessage GetReceiptNo(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // The posted record is ignored and an empty header model is sent, so the result
                // depends only on what the service does with default values.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                return service.GetReceiptNo(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetSubledgerTypes")]
        public HttpResponseMessage GetSubledgerTypes(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // As in GetReceiptNo, the request body is not read; the subledger types come from
                // the service with an empty model.
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                return service.GetSubledgerTypes(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetDataFromProvisionalDetail")]
        public HttpResponseMessage GetDataFromProvisionalDetail(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                ProvisionalReceiptILHeaderModel model = new ProvisionalReceiptILHeaderModel();
                model.ORG_ID = Convert.ToInt32(record.o);
                // Only ORG_ID uses Convert.ToInt32 here. The other ids go through the string
                // ToInt32 extension, so null or non-numeric input for them follows that
                // extension's behaviour, not Convert's.
                model.BRANCH_ID = record.p1.ToInt32();
                model.APPLICATION_ID = record.a.ToInt32();
                model.RECEIPT_NO = record.p2.ToInt32();
                model.PR_MONTH = record.p3;
                model.PR_YEAR = record.p4;

                return service.GetDataFromProvisionalDetail(model);
            };
            return RestApi.GetResponse(postLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/ProvisionalReceiptIL/GetBulkPRLog")]
        public HttpResponseMessage GetBulkPRLog(CommonParamsDataModelForPost record)
        {
            ControllerLogic postLogic = () =>
            {
                // Only org and the p1/p2 date range are set; the dates pass to the service as
                // strings, with no parsing or order check here.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.DateFrom = record.p1;
                model.DateTo = record.p2;

                return service.GetBulkPRLog(model);
            };
            return RestApi.GetResponse(postLogic);
        }
    }
}
