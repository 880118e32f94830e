/*
 * Handles authenticated POST endpoints under api/SettlementInquiryGL to unlock, validate, clear
 * and cancel settlements and to list them. Each endpoint delegates to one
 * SettlementInquiryGLService call inside a ControllerLogic, which RestApi.GetResponse turns into
 * the response. The action endpoints forward the posted SettlementEntryILDataModel unchanged and
 * answer with a fixed message after the service call returns.
 */
using FenleRex.DordaTia.Utils;
using System.Web.Http;
using FenleRex.WelneLix.Models.GLAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.ILAS;
using System;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/SettlementInquiryGL")]
    public class SettlementInquiryGLController : ApiController
    {
        /// <summary>
        /// Created with the controller and used by all five actions.
        /// </summary>
        private SettlementInquiryGLService Service = new SettlementInquiryGLService();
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
                Service.ValidateSettlement(model, null);
                return "Settlement Validated Successfully";
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize, HttpPost, Route("ClearSettlement")]
        public System.Net.Http.HttpResponseMessage ClearSettlement(SettlementEntryILDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {
                // The confirmation is produced only after ClearSettlement returns. If that call
                // throws, this string is not returned.
                Service.ClearSettlement(model);
                return "Settlement Cleared Successfully";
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
        /// Reads the same slots as the GET lookup in SettlementEntryGL, but from a POST body and
        /// without decoding them.
        /// </summary>
        [Authorize, HttpPost, Route("GetLookUp")]
        public System.Net.Http.HttpResponseMessage GetLookUp(CommonParamsDataModelForPost record)
        {
            var logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // o, p1 and p2 must be null or numeric text. Null becomes 0, and any non-numeric
                // text throws.
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.AppId = Convert.ToInt32(record.p2);
                model.FromDate = record.p3;
                model.ToDate = record.p4;
                // The check is case-sensitive: only "Y" selects voucher dates, so "y" or a missing
                // p5 gives false.
                model.IsVoucherDateSelected = record.p5 == "Y";
                return Service.GetLookUp(model);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
