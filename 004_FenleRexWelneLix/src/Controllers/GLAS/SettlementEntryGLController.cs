/*
 * Exposes authenticated endpoints under api/SettlementEntryGL to unlock, validate and cancel
 * settlements, and to look up settlement lists, payment receipts and saved headers. Each endpoint
 * makes one SettlementEntryGLService call wrapped in a ControllerLogic and rendered by
 * RestApi.GetResponse. The state-changing actions pass the posted SettlementEntryILDataModel
 * straight to the service and return a fixed confirmation string once the call returns. The lookup
 * actions build a CommonParamsDataModel from the request slots, converting numbers and turning a
 * "Y" flag into IsVoucherDateSelected.
 */
using System;
using FenleRex.DordaTia.Utils;
using System.Web.Http;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.GLAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/SettlementEntryGL")]
    public class SettlementEntryGLController : ApiController
    {
        private SettlementEntryGLService Service = new SettlementEntryGLService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("UnLockSettlement")]
        public System.Net.Http.HttpResponseMessage UnLock(SettlementEntryILDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                Service.UnLockSettlement(model);
                return "Settlement UnLocked Successfully ";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("ValidateSettlement")]
        public System.Net.Http.HttpResponseMessage Validate(SettlementEntryILDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                // The second argument is passed as null. The confirmation string is returned only
                // if validation does not throw.
                Service.ValidateSettlement(model, null);
                return "Settlement Validated Successfully";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("CancelSettlement")]
        public System.Net.Http.HttpResponseMessage CancelSettlement(SettlementEntryILDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                Service.CancelSettlement(model);
                return "Settlement Cancelled Successfully";
            });
            return RestApi.GetResponse(logic);
        }

        /// <summary>
        /// Bound from the query string. The POST overload below shares this C# name but is reached
        /// through its own route, GetLookUpPaymentReciepts.
        /// </summary>
        [Authorize, HttpGet, Route("GetLookUp")]
        public System.Net.Http.HttpResponseMessage GetLookUp(string o, string p1, string p2, string p3, string p4, string p5)
        {
            var logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // A null parameter converts to 0, but empty or non-numeric text throws
                // FormatException.
                model.OrgId = Convert.ToInt32(o);
                model.BranchId = Convert.ToInt32(p1);
                model.AppId = Convert.ToInt32(p2);
                model.FromDate = p3;
                model.ToDate = p4;
                // Only an exact, case-sensitive "Y" selects voucher dates; "y", null or any other
                // value leaves it false.
                model.IsVoucherDateSelected = p5 == "Y";
                return Service.GetLookUp(model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetLookUpPaymentReciepts")]
        public System.Net.Http.HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            var logic = new ControllerLogic(() =>
            {
                // All eight slots are decoded in place before any of them is read, so the
                // conversions below see decoded text.
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);
                PostModel.p2 = GetDecodedValue(PostModel.p2);
                PostModel.p3 = GetDecodedValue(PostModel.p3);
                PostModel.p4 = GetDecodedValue(PostModel.p4);
                PostModel.p5 = GetDecodedValue(PostModel.p5);
                PostModel.p6 = GetDecodedValue(PostModel.p6);
                PostModel.p7 = GetDecodedValue(PostModel.p7);
                // Convert.ToInt32 throws on "" but returns 0 for null. Forcing an empty or missing
                // p6 to "0" makes SETT_NO 0 instead of failing.
                if (String.IsNullOrEmpty(PostModel.p6)) PostModel.p6 = "0";
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.AppId = Convert.ToInt32(PostModel.p2);
                model.FromDate = PostModel.p3;
                model.ToDate = PostModel.p4;
                // DocNo stays text; only o, p1, p2 and p6 are parsed as integers.
                model.DocNo = PostModel.p5;
                model.SETT_NO = Convert.ToInt32(PostModel.p6);
                model.IsVoucherDateSelected = PostModel.p7 == "Y";
                return Service.GetLookUpPaymentReciepts(model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("GetHeaderSavedData")]
        public System.Net.Http.HttpResponseMessage GetHeaderSavedData(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                // These header actions read the branch from b and the settlement number from p1.
                // In the lookups above, p1 is the branch.
                Model.OrgId = record.o.ToInt32();
                Model.BranchId = record.b.ToInt32();
                Model.SETT_NO = record.p1.ToInt32();
                return Service.GetHeaderSavedData(Model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("CheckLockFlag")]
        public System.Net.Http.HttpResponseMessage CheckLockFlag(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                // Builds the same model as GetHeaderSavedData and makes the same service call.
                Model.OrgId = record.o.ToInt32();
                Model.BranchId = record.b.ToInt32();
                Model.SETT_NO = record.p1.ToInt32();
                return Service.GetHeaderSavedData(Model);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
