/*
 * Exposes authorized endpoints under api/CommissionUnitProcess for a commission unit process:
 * lookups and advice data, a header, detail rows, and lock, post and unlock actions. Each action
 * builds or forwards a model and calls CommissionUnitProcessService inside a ControllerLogic
 * delegate. It then returns the HttpResponseMessage that RestApi.GetResponse produces. Read
 * actions turn the string fields o, p1 and p2 of CommonParamsOrgDTO into integer ids, while write
 * actions pass the bound model straight through. Several write actions discard the service result
 * and reply with a fixed message.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/CommissionUnitProcess")]
    public class CommissionUnitProcessController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Web API makes a new controller for each request by default, so these instances live for
        /// one request only.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        CommissionUnitProcessService Service = new CommissionUnitProcessService();


        [Authorize]
        [HttpPost]
        [Route("GetCommissionUnitProcess")]
        public HttpResponseMessage GetCommissionUnitProcess(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                CommonParamsDataModel Model = new CommonParamsDataModel();
                // o and p1 are converted as received, without the GetDecodedValue step that
                // GetLookUp uses. A null gives 0, and empty or non-numeric text throws
                // FormatException.
                Model.OrgId = System.Convert.ToInt32(record.o);
                Model.BranchId = System.Convert.ToInt32((record.p1));
                return Service.GetCommissionUnitProcess(Model);
            });
            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsOrgDTO PostModel)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {

                // Both values are decoded in place before conversion, so Convert.ToInt32 sees the
                // decoded text.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);

                CommonParamsDataModel Model = new CommonParamsDataModel();
                Model.OrgId = System.Convert.ToInt32(PostModel.o);
                Model.BranchId = System.Convert.ToInt32((PostModel.p1));

                return Service.GetLookUp(Model);
            });
            return RestApi.GetResponse(objControllerLogic);
        }


        [Authorize]
        [HttpGet]
        [Route("GetAdviceDataDecription")]
        public HttpResponseMessage GetAdviceDataDecription(int o, int p1, string p2)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // o, p1 and p2 arrive from the query string already bound to int and string, so no
                // conversion or decoding happens here.
                CommonParamsDataModel ModelDT = new CommonParamsDataModel();
                ModelDT.OrgId = o;
                ModelDT.BranchId = p1;
                ModelDT.RefNo = p2;
                return Service.GetAdviceDataDecription(ModelDT);

            });
            return RestApi.GetResponse(objControllerLogic);
        }






        [Authorize]
        [HttpPost]
        [Route("SaveHeader")]
        public HttpResponseMessage SaveHeader(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // The bound model goes to the service unchanged, and the service's return value
                // becomes the response content.
                return Service.SaveHeader(model);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedHeader")]
        public HttpResponseMessage GetSavedHeader(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                WelneLix.Models.ILAS.CommissionUnitProcess Model = new WelneLix.Models.ILAS.CommissionUnitProcess();
                // Header lookup needs three ids: o as organisation, p1 as branch and p2 as
                // process. Each null converts to 0.
                Model.ORG_ID = System.Convert.ToInt32(record.o);
                Model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                Model.PROCESS_ID = System.Convert.ToInt32(record.p2);
                return Service.GetSavedHeader(Model);
            });
            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateRecord")]
        public HttpResponseMessage UpdateRecord(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // UpdateRecord follows the same pattern as SaveHeader: the model is forwarded as
                // bound and the service result is returned.
                return Service.UpdateRecord(model);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveDetail")]
        public HttpResponseMessage SaveDetail(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Whatever SaveDetail returns is not used. The client gets this fixed text once
                // the call completes without throwing.
                Service.SaveDetail(model);
                return "Record Save Successfully";
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedDetail")]
        public HttpResponseMessage GetSavedDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Detail reads take the same three ids as GetSavedHeader but use a
                // CommissionUnitProcessDetailModel, so both reads key on organisation, branch and
                // process.
                WelneLix.Models.ILAS.CommissionUnitProcessDetailModel Model = new WelneLix.Models.ILAS.CommissionUnitProcessDetailModel();
                Model.ORG_ID = System.Convert.ToInt32(record.o);
                Model.BRANCH_ID = System.Convert.ToInt32(record.p1);
                Model.PROCESS_ID = System.Convert.ToInt32(record.p2);
                return Service.GetSavedDetail(Model);
            });
            return RestApi.GetResponse(objControllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("UpdateDetail")]
        public HttpResponseMessage UpdateDetail(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // As with SaveDetail, only reaching this line decides the reply. The text is fixed
                // whatever the service changed.
                Service.UpdateDetail(model);
                return "Commission Amount Updated";
            });

            return RestApi.GetResponse(objControllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("DeleteDetail")]
        public HttpResponseMessage DeleteDetail(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                Service.DeleteDetail(model);
                return "Recored Deleted";
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("LockRecord")]
        public HttpResponseMessage LockRecord(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Lock, post and unlock each take the full model and reply with fixed text after
                // the service call, so the reply carries no data from the service.
                Service.LockRecord(model);
                return "Record Lock Successfully!";
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage PostRecord(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // Posting follows the same pattern, so this message only means that PostRecord
                // returned.
                Service.PostRecord(model);
                return "Record Posted Successfully!";
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("UnLockRecord")]
        public HttpResponseMessage UnLockRecord(WelneLix.Models.ILAS.CommissionUnitProcess model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                Service.UnLockRecord(model);
                return "Record Unlocked Successfully!";
            });
            return RestApi.GetResponse(objControllerLogic);
        }


    }
}
