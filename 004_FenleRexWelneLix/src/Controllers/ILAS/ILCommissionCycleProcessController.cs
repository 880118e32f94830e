/*
 * Exposes the commission-cycle endpoints under api/ILCommissionCycleProcess. Each action builds
 * its work as a ControllerLogic lambda and hands it to RestApi.GetResponse, which produces the
 * HTTP reply. Read actions turn the positional request fields into a CommisionCycleProcessHeader
 * or CommonParamsDataModel with Convert.ToInt32 and return whatever the service gives back. Write
 * actions pass the posted header straight to the service and return a fixed message text. Every
 * action carries [Authorize], and all work beyond field mapping goes to the one
 * ILCommissionCycleProcessService instance held by the controller.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Operations;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILCommissionCycleProcess")]
    public class ILCommissionCycleProcessController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request by default, so neither this handler nor
        /// the service below is shared between requests.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        ILCommissionCycleProcessService commissionCycleProcessService = new ILCommissionCycleProcessService();

        [Authorize]
        [HttpPost]
        [Route("UnlockRecord")]
        public HttpResponseMessage UnlockRecord(CommisionCycleProcessHeader model)
        {
            // The service call returns nothing, so the success text is returned only if
            // UnlockRecord completes without throwing; the same pattern holds for every write
            // action in this controller.
            ControllerLogic operation = () => {
                commissionCycleProcessService.UnlockRecord(model);
                return "Commision UnLocked Sucessfully";
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedDetail")]
        public HttpResponseMessage GetSavedDetail(Models.DTO.CommonParamsOrgDTO record)
        {
            // Conversion happens inside the lambda rather than before GetResponse is called, so a
            // bad number surfaces while the operation runs, not in the action body itself.
            ControllerLogic operation = () => {
                CommisionCycleProcessHeader model = new CommisionCycleProcessHeader();
                // Convert.ToInt32 turns a null into 0. It throws FormatException on text that is
                // not an integer, including an empty string, and OverflowException outside the
                // Int32 range.
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                model.BATCH_NO = Convert.ToInt32(record.p2) ;
                return commissionCycleProcessService.GetSavedDetail(model);
            };
            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckHoldFlagOnLock")]
        public HttpResponseMessage CheckHoldFlagOnLock(CommisionCycleProcessHeader model)
        {
            // The reply is always this fixed text when the call returns normally; the service
            // method returns no value for this action to inspect.
            ControllerLogic operation = () => {
                commissionCycleProcessService.CheckHoldFlagOnLock(model);
                return "Record Lock Successfully!";
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCommissionCycleData")]
        public HttpResponseMessage GetCommissionCycleData(CommonParamsDataModelForPost record)
        {
            ControllerLogic operation = () => {
                CommisionCycleProcessHeader model = new CommisionCycleProcessHeader();
                model.ORG_ID = Convert.ToInt32(record.o);
                model.BRANCH_ID = Convert.ToInt32(record.p1);
                // Optional filters are set only when non-empty, which avoids Convert.ToInt32's
                // FormatException on an empty string and leaves each model property at its
                // default. For example, p2 = "" and p3 = "7" set only CHANNEL_ID, to 7.
                if (!String.IsNullOrEmpty(record.p2))
                    model.BATCH_NO = Convert.ToInt32(record.p2);
                if (!String.IsNullOrEmpty(record.p3))
                    model.CHANNEL_ID = Convert.ToInt32(record.p3);
                if (!String.IsNullOrEmpty(record.p4))
                    model.CHANNEL_MODEL_ID = Convert.ToInt32(record.p4);
                // Dates are passed through as strings without parsing, so their format is whatever
                // the caller sent.
                if (!String.IsNullOrEmpty(record.p5))
                    model.DateFrom = record.p5;
                if (!String.IsNullOrEmpty(record.p6))
                    model.DateTo = record.p6;

                return commissionCycleProcessService.GetCommissionCycleData(model);
            };
            return RestApi.GetResponse(operation);
        }

        /// <summary>
        /// This is a GET action, so o, p1 and p2 are bound from the query string; an omitted
        /// parameter arrives as null and Convert.ToInt32 turns it into 0.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetCommissionCycleDetail")]
        public HttpResponseMessage GetCommissionCycleDetail(string o, string p1, string p2)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(o);
                model.BranchId = Convert.ToInt32(p1);
                model.BatchNo = Convert.ToInt32(p2);
                return commissionCycleProcessService.GetCommissionCycleDetail(model);
            };
            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUpForEntry")]
        public HttpResponseMessage GetLookUpForEntry(Models.DTO.CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.BatchNo = Convert.ToInt32(record.p2);
                return commissionCycleProcessService.GetLookUpForEntry(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            // Unlike the other read actions, this one first passes every positional field through
            // RestApiHandler.GetDecodedValue. The decoded values overwrite the posted model in
            // place before any conversion.
            ControllerLogic operation = () => {
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                PostModel.p3 = RestApiHandler.GetDecodedValue(PostModel.p3);
                PostModel.p4 = RestApiHandler.GetDecodedValue(PostModel.p4);
                PostModel.p5 = RestApiHandler.GetDecodedValue(PostModel.p5);
                PostModel.p6 = RestApiHandler.GetDecodedValue(PostModel.p6);
                // Empty p2 and p3 values default to "0" so that Convert.ToInt32 below yields 0
                // instead of throwing. o and p1 get no such default, so an empty value there
                // throws FormatException.
                if (string.IsNullOrEmpty(PostModel.p2))
                    PostModel.p2 = "0";
                if (string.IsNullOrEmpty(PostModel.p3))
                    PostModel.p3 = "0";

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(PostModel.o);
                model.BranchId = Convert.ToInt32(PostModel.p1);
                model.ChannelId = Convert.ToInt32(PostModel.p2);
                model.ModelId = Convert.ToInt32(PostModel.p3);
                // DateFrom and DateTo come from p5 and p6 unparsed and may be null or empty.
                model.DateFrom = PostModel.p5;
                model.DateTo = PostModel.p6;
                return commissionCycleProcessService.GetLookUp(model);
            };

            return RestApi.GetResponse(operation);
        }

        /// <summary>
        /// Uses the same o, p1 and p2 conversion as GetSavedDetail, but fills a
        /// CommonParamsDataModel instead of a CommisionCycleProcessHeader.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSavedHeader")]
        public HttpResponseMessage GetSavedHeader(Models.DTO.CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.BatchNo = Convert.ToInt32(record.p2);
                return commissionCycleProcessService.GetSavedHeader(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckHeaderLockFlag")]
        public HttpResponseMessage CheckHeaderLockFlag(Models.DTO.CommonParamsOrgDTO record)
        {
            ControllerLogic operation = () => {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.BranchId = Convert.ToInt32(record.p1);
                model.BatchNo = Convert.ToInt32(record.p2);
                return commissionCycleProcessService.CheckHeaderLockFlag(model);
            };

            return RestApi.GetResponse(operation);
        }

        /// <summary>
        /// SaveDetail, DeleteDetail, UpdateDetail and UpdateILCommisionHeader all pass the posted
        /// header unchanged to the service and reply with a fixed text; this controller does no
        /// validation of its own.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveDetail")]
        public HttpResponseMessage SaveDetail(CommisionCycleProcessHeader model)
        {
            ControllerLogic operation = () => {
                commissionCycleProcessService.SaveDetail(model);
                return "Add To Receipt Sucessfully";
            };
            
            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteDetail")]
        public HttpResponseMessage DeleteDetail(CommisionCycleProcessHeader model)
        {
            ControllerLogic operation = () => {
                commissionCycleProcessService.DeleteDetail(model);
                return "Recored Deleted";
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateDetail")]
        public HttpResponseMessage UpdateDetail(CommisionCycleProcessHeader model)
        {

            ControllerLogic operation = () => {
                commissionCycleProcessService.UpdateDetail(model);
                return "Received Amount Updated";
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateILCommisionHeader")]
        public HttpResponseMessage UpdateILCommisionHeader(CommisionCycleProcessHeader model)
        {
            ControllerLogic operation = () => {
                commissionCycleProcessService.UpdateILCommisionHeader(model);
                return "Posted Sucessfully";
            };

            return RestApi.GetResponse(operation);
        }

        /// <summary>
        /// Takes a BaseDTO and passes it through untouched; this is the only action here that does
        /// not rebuild a model from positional fields.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLookUpForHold")]
        public HttpResponseMessage GetLookUpForHold(Models.DTO.BaseDTO model)
        {
            ControllerLogic operation = () => {
                return commissionCycleProcessService.GetLookUpForHold(model);
            };

            return RestApi.GetResponse(operation);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateDocCommisionCycleUlip")]
        public HttpResponseMessage UpdateDocCommisionCycleUlip(CommisionCycleProcessHeader model)
        {
            ControllerLogic operation = () => {
                commissionCycleProcessService.UpdateDocCommisionCycleUlip(model);
                // The message is chosen after the service call, from the posted HOLD_STATUS. "Y"
                // gives the hold text, while any other value, including null or "N", gives the
                // release text.
                if (model.HOLD_STATUS == "Y")
                {
                    return "Document Hold Sucessfully";
                }
                else
                {
                    return "Document Release Sucessfully";
                }
            };

            return RestApi.GetResponse(operation);
        }
    }
}
