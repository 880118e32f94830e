/*
 * Serves first-level agent production bonus setup as authenticated POST endpoints under
 * api/AgtLv1ProductionBonusSetup, each calling one AgtLv1ProductionBonusSetupService method. Most
 * query actions copy o and p1 or p2 from a compact DTO into a new CommonParamsDataModel,
 * converting o to the org id. The lookup action decodes its posted fields first. Save, flag-update
 * and the BI child-record actions hand the bound model straight to the service. Each service call
 * is deferred inside a ControllerLogic delegate that RestApiHandler.GetResponse runs to build the
 * HttpResponseMessage.
 */
using System;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AgencyManagement;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [System.Web.Http.RoutePrefix("api/AgtLv1ProductionBonusSetup")]
    public class AgtLv1ProductionBonusSetupController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Created per controller instance, and Web API builds one per request by default, so no
        /// service state carries across requests through these fields.
        /// </summary>
        AgtLv1ProductionBonusSetupService Service = new AgtLv1ProductionBonusSetupService();
        RestApiHandler RestApi = new RestApiHandler();

        #region AgtLv1ProductionBonus
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("SaveProcessMaster")]
        public System.Net.Http.HttpResponseMessage SaveProcessMaster(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveProcessMaster(model);
            });
            // The response from GetResponse is returned unchanged; the local variable adds no
            // processing.
            var res = RestApi.GetResponse(logic);
            return res;
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetProcessId")]
        public System.Net.Http.HttpResponseMessage GetProcessId(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                // A null o converts to 0, while non-numeric text throws FormatException when
                // GetResponse runs the delegate.
                newRecord.OrgId = Convert.ToInt32(record.o);
                return Service.GetProcessId(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetLookUp")]
        public System.Net.Http.HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                // Decoding must come before Convert.ToInt32 and the date copies below, because
                // they read these fields. The decoded text replaces the posted values on PostModel
                // itself.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(PostModel.o);
                // The from and to dates are passed to the service as text, with no parsing or
                // range check here.
                newRecord.FromDate = PostModel.p1;
                newRecord.ToDate = PostModel.p2;
                return Service.GetLookUp(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("PreloadMasterValues")]
        public System.Net.Http.HttpResponseMessage PreloadMasterValues(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                return Service.PreloadMasterValues(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("CheckFlag")]
        public System.Net.Http.HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // p1 is converted into PROCESS_ID and p2 is kept as text in RecordType, the same
                // mapping the persistency bonus controller uses for its CheckFlag.
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                newRecord.RecordType = record.p2;
                return Service.CheckFlag(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("UpdateProcessFlag")]
        public System.Net.Http.HttpResponseMessage UpdateProductionFlag(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.UpdateProcessFlag(model);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetProductionBonusChildRecords")]
        public System.Net.Http.HttpResponseMessage GetProductionBonusChildRecords(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // p1 lands in ProcessId, not in the PROCESS_ID member that PreloadMasterValues and
                // CheckFlag fill, so the two must not be swapped.
                newRecord.ProcessId = Convert.ToInt32(record.p1);
                return Service.GetProductionBonusChildRecords(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("GetProductionBonusChildRecordsForBI")]
        public System.Net.Http.HttpResponseMessage GetProductionBonusChildRecordsForBI(CommonParamsDataModel record)
        {
            // Unlike GetProductionBonusChildRecords, this variant binds a full
            // CommonParamsDataModel from the body and forwards it untouched. Callers therefore set
            // the model's own members rather than o and p1, and no int conversion happens here.
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.GetProductionBonusChildRecordsForBI(record);
            });
            return RestApi.GetResponse(logic);
        }
        #endregion
    }
}
