using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AgencyManagement;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [RoutePrefix("api/AgtLv1SalaryValidSetup")]
    public class AgtLv1SalaryValidSetupController : ApiController
    {
        /// <summary>
        /// One service and one handler are created per controller instance; Web API builds a new
        /// controller for each request, so neither is shared between requests.
        /// </summary>
        AgtLv1SalaryValidSetupService Service = new AgtLv1SalaryValidSetupService();

        RestApiHandler RestApi = new RestApiHandler();

        #region Save Master Details
        /// <param name="model"> Enter data in model   </param> 
        /// <returns> Returns insert or update response</returns>
        [Authorize]
        [HttpPost]
        [Route("SaveProcessMaster")]
        public HttpResponseMessage SaveProcessMaster(CommonParamsDataModel model)
        {
            // The body runs inside ControllerLogic so that RestApi.GetResponse builds the HTTP
            // response from its result, including any exception it throws.
            var controllerLogic = new ControllerLogic(() =>
            {
                // The posted model goes to the service unchanged, with no decoding or conversion
                // in this method.
                return Service.SaveProcessMaster(model);

            });
            var response = RestApi.GetResponse(controllerLogic);
            return response;
        }
        #endregion

        #region Get Agt Lv1 Salary Validation  Process Id
        /// <summary>
        ///  Get a Operation PROCESS_ID based on branch
        /// </summary>
        /// <param name="record"> Enter org_id as any number</param>
        /// <returns> Returns OperationMaster PROCESS_ID based on branch</returns>
        [Authorize]
        [HttpPost]
        [Route("GetProcessId")]
        public HttpResponseMessage GetProcessId(CommonParamsOrgDTO record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // Only OrgId is filled in; every other field of the model keeps its default value.
                var postedSP = new CommonParamsDataModel();
                postedSP.OrgId = Convert.ToInt32(record.o);
                return Service.GetProcessId(postedSP);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion

        #region Get Agt Lv1 Salary Validation List
        /// <summary>
        /// Get Agt Lv1 Salary Validation based on branch
        /// </summary>
        /// <param name="PostModel">Enter org_id as any number</param>
        /// <returns> Returns OperationMaster List based on branch</returns>
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // Only GetLookUp passes o, p1 and p2 through GetDecodedValue; the other endpoints
                // read record.o and record.p1 as they arrive, so the client encodes values for
                // this route alone.
                PostModel.o = GetDecodedValue(PostModel.o);
                PostModel.p1 = GetDecodedValue(PostModel.p1);
                PostModel.p2 = GetDecodedValue(PostModel.p2);

                CommonParamsDataModel postedSP = new CommonParamsDataModel();
                // Convert.ToInt32 throws on a non-numeric string and returns 0 for null, so a
                // missing org id reaches the service as 0 rather than failing.
                postedSP.OrgId = Convert.ToInt32(PostModel.o);
                postedSP.FromDate = PostModel.p1;
                postedSP.ToDate = PostModel.p2;
                return Service.GetLookUp(postedSP);
            });
            var response = RestApi.GetResponse(controllerLogic);
            return response;
        }
        #endregion

        #region Preload Premium Data
        /// <param name="record"> Enter data in model   </param> 
        /// <returns> Returns  PreloadMasterValues Response</returns>
        [Authorize]
        [HttpPost]
        [Route("PreloadMasterValues")]
        public HttpResponseMessage PreloadMasterValues(CommonParamsOrgDTO record)
        {
            // Both o and p1 must convert to integers. A non-numeric value throws inside the
            // delegate, so the error goes through GetResponse.
            var controllerLogic = new ControllerLogic(() =>
            {
                var postedSP = new CommonParamsDataModel();
                postedSP.OrgId = Convert.ToInt32(record.o);
                postedSP.PROCESS_ID = Convert.ToInt32(record.p1);

                return Service.PreloadMasterValues(postedSP);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion

        #region Check Production Flag
        /// <param name="record"> Enter data in model   </param> 
        /// <returns> Returns Check CheckFlag Response</returns>
        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                var postedSP = new CommonParamsDataModel();
                postedSP.OrgId = Convert.ToInt32(record.o);
                postedSP.PROCESS_ID = Convert.ToInt32(record.p1);
                // p2 is passed as RecordType without conversion or decoding, so the service
                // receives the client string unchanged.
                postedSP.RecordType = record.p2;

                return Service.CheckFlag(postedSP);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion 

        #region Update Production Flag
        /// <param name="model"> Enter data in model   </param> 
        /// <returns> Returns Update UpdateProductionFlag Response</returns>
        [Authorize]
        [HttpPost]
        [Route("UpdateProcessFlag")]
        public HttpResponseMessage UpdateProductionFlag(CommonParamsDataModel model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The route name is UpdateProcessFlag, not the method name UpdateProductionFlag,
                // so clients must call api/AgtLv1SalaryValidSetup/UpdateProcessFlag.
                return Service.UpdateProcessFlag(model);

            });
            var response = RestApi.GetResponse(controllerLogic);
            return response;
        }
        #endregion

        #region Get Detail Records 
        /// <summary>
        ///  Get detail records based on branch
        /// </summary>
        /// <param name="record"> Enter org_id as any number</param>
        /// <returns> Returns  detail records based on branch</returns>
        [Authorize]
        [HttpPost]
        [Route("GetChildRecords")]
        public HttpResponseMessage GetChildRecords(CommonParamsOrgDTO record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                var postedSP = new CommonParamsDataModel();

                postedSP.OrgId = Convert.ToInt32(record.o);
                // This endpoint sets ProcessId, while PreloadMasterValues and CheckFlag set
                // PROCESS_ID; the service reads whichever property it expects, so moving a route
                // to the other property changes what the service receives.
                postedSP.ProcessId = Convert.ToInt32(record.p1);

                return Service.GetChildRecords(postedSP);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion

        #region Get Imported data Records 
        /// <summary>
        ///  Get detail records based on branch
        /// </summary>
        /// <param name="record"> Enter org_id as any number</param>
        /// <returns> Returns  detail records based on branch</returns>
        [Authorize]
        [HttpPost]
        [Route("GetRecordsForExcel")]
        public HttpResponseMessage GetRecordsForExcel(CommonParamsOrgDTO record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                var postedSP = new CommonParamsDataModel();

                postedSP.OrgId = Convert.ToInt32(record.o);
                // ProcessId is used here as in GetChildRecords, so the spreadsheet rows and the
                // detail rows are selected by the same property.
                postedSP.ProcessId = Convert.ToInt32(record.p1);

                return Service.GetRecordsForExcel(postedSP);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion

        #region Get Salary Validation Revert/Declaration Records For BI
        /// <summary>
        /// http://localhost:[port]/api/AgtLv1SalaryValidSetup/GetSalaryValidationRecordForBI
        /// </summary>        
        /// <param name="record"> Enter req_no as any number</param>
        /// <returns> Returns Master and Child Details based on Branch and Product</returns>
        [Authorize]
        [HttpPost]
        [Route("GetSalaryValidationRecordForBI")]
        public HttpResponseMessage GetSalaryValidationRecordForBI(CommonParamsDataModel record)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The whole data model is passed through unchanged, so the service decides which
                // fields it uses.
                return Service.GetSalaryValidationRecordForBI(record);
            });

            return RestApi.GetResponse(controllerLogic);
        }
        #endregion
    }
}
