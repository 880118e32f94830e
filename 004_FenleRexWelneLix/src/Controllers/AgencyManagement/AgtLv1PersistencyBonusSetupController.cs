/*
 * Serves first-level agent persistency bonus setup as authenticated POST endpoints under
 * api/AgtLv1PersistencyBonusSetup, each delegating to one AgtLv1PersistencyBonusSetupService
 * method. Query actions build a new CommonParamsDataModel from the o and p fields, converting o to
 * the org id. The save and flag-update actions pass the posted model straight through. Every
 * service call sits inside a ControllerLogic delegate that RestApiHandler.GetResponse turns into
 * the HTTP response, so any conversion failure surfaces during that call.
 */
using System;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AgencyManagement;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [System.Web.Http.RoutePrefix("api/AgtLv1PersistencyBonusSetup")]
    public class AgtLv1PersistencyBonusSetupController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Instance fields, created anew each time Web API constructs this controller.
        /// </summary>
        AgtLv1PersistencyBonusSetupService Service = new AgtLv1PersistencyBonusSetupService();
        RestApiHandler RestApi = new RestApiHandler();

        #region AgtLv1PersistencyBonus
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("SaveProcessMaster")]
        public System.Net.Http.HttpResponseMessage SaveProcessMaster(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                return Service.SaveProcessMaster(model);
            });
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
                // Only the org id is set, and the other members of newRecord keep their defaults.
                // A null o gives OrgId 0.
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
                // The conversion and date assignments below read the decoded values, so these
                // three calls must stay ahead of them. Each call overwrites the posted field in
                // place.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(PostModel.o);
                // p1 and p2 become the lookup's from and to dates as text, without parsing or
                // validation here.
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
                // p1 fills PROCESS_ID, the member that CheckFlag below also sets from p1.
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
                newRecord.PROCESS_ID = Convert.ToInt32(record.p1);
                newRecord.RecordType = record.p2;
                return Service.CheckFlag(newRecord);
            });
            return RestApi.GetResponse(logic);
        }

        /// <summary>
        /// Clients call this action through the UpdateProcessFlag route. Under attribute routing
        /// the C# method name plays no part, so renaming the method leaves the endpoint unchanged.
        /// </summary>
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
        [System.Web.Http.Route("GetPersistencyBonusChildRecords")]
        public System.Net.Http.HttpResponseMessage GetPersistencyBonusChildRecords(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic logic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel newRecord = new CommonParamsDataModel();
                newRecord.OrgId = Convert.ToInt32(record.o);
                // p1 goes into ProcessId, a different member from the PROCESS_ID that
                // PreloadMasterValues and CheckFlag fill. Switching it to the other member would
                // change what the service receives.
                newRecord.ProcessId = Convert.ToInt32(record.p1);
                return Service.GetPersistencyBonusChildRecords(newRecord);
            });
            return RestApi.GetResponse(logic);
        }
        #endregion
    }
}
