/*
 * Serves the surplus process screens as Web API actions under the api/SurplusProcess prefix, and
 * every action carries Authorize, so unauthenticated calls never reach the service. Each action
 * wraps its work in a RestApiHandler.ControllerLogic lambda and hands it to GetResponse, which
 * produces the HttpResponseMessage from whatever the lambda returns. Most actions pass their bound
 * model straight to the matching SurplusProcessService method; those taking CommonParamsOrgDTO
 * first copy its o, p1 and p2 values into a new CommonParamsDataModel. Save, update and delete
 * actions return a fixed confirmation string in place of a service result.
 */
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using System.Web.Http;
using FenleRex.WelneLix.Services.AgencyManagement;
using System.Net.Http;
using FenleRex.WelneLix.Models;
using System;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [RoutePrefix("api/SurplusProcess")]
    public class SurplusProcessController : ApiController
    {
        /// <summary>
        /// Created per controller instance; every action delegates its data work to this service,
        /// passing either the bound model or one rebuilt from posted values.
        /// </summary>
        private SurplusProcessService Service = new SurplusProcessService();
        /// <summary>
        /// Runs each action's ControllerLogic delegate through GetResponse, which turns the
        /// delegate's return value into the HttpResponseMessage sent back.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(SurplusProcessSearchDTO PostModel)
        {
            // The lambda captures PostModel and runs only when GetResponse invokes it, so the
            // service call and any exception it raises happen inside that call.
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.GetLookUp(PostModel);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckAsDate")]
        public HttpResponseMessage CheckAsDate(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.CheckAsDate(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUnitAllocationTransactions")]
        public HttpResponseMessage GetUnitAllocationTransactions(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // Overwrites AsAtDate on the bound model with the output of GetDecodedValue before
                // the service reads it, so the service only ever sees the decoded form; the second
                // service argument is passed as null.
                model.AsAtDate = RestApiHandler.GetDecodedValue(model.AsAtDate);
                return Service.GetUnitAllocationTransactions(model, null);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSurplusDetail")]
        public HttpResponseMessage GetSurplusDetail(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // Builds a fresh CommonParamsDataModel from the posted o and p1; Convert.ToInt32
                // turns a null value into 0, so an absent o yields OrgId 0. This action fills
                // ProcessId, whereas CheckFlag and PreloadMasterValues fill PROCESS_ID.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ProcessId = Convert.ToInt32(record.p1);
                return Service.GetSurplusDetail(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHeaderSelectedInfo")]
        public HttpResponseMessage GetHeaderSelectedInfo(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.GetHeaderSelectedInfo(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProcessId")]
        public HttpResponseMessage GetProcessId(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // Only OrgId is taken from the request; every other member of the model keeps its
                // default value.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetProcessId(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveProcessMaster")]
        public HttpResponseMessage SaveProcessMaster(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // Any value the service returns is discarded; the fixed message becomes the
                // payload only when SaveProcessMaster returns without throwing.
                Service.SaveProcessMaster(model);
                return "Record Saved Successfully";
            };
            return RestApi.GetResponse(Calls);
        }

        /// <summary>
        /// This is a GET and the model is marked FromUri, so Web API binds it from the query
        /// string rather than the body.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetProcessMaster")]
        public HttpResponseMessage GetProcessMaster([FromUri] SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.GetProcessMaster(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateProcessMaster")]
        public HttpResponseMessage UpdateProcessMaster(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // The confirmation text is sent only after UpdateProcessMaster completes without
                // an exception.
                Service.UpdateProcessMaster(model);
                return "Record Updated Successfully";
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteProcessChild")]
        public HttpResponseMessage DeleteProcessChild(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // The confirmation text is sent only after DeleteProcessChild completes without an
                // exception.
                Service.DeleteProcessChild(model);
                return "Record Deleted Successfully";
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("GetChildRecords")]
        public HttpResponseMessage GetChildRecords(SurplusProcessSearchDTO model)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.GetChildRecords(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // p1 is converted into PROCESS_ID, while p2 is copied unconverted into RecordType.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PROCESS_ID = Convert.ToInt32(record.p1);
                model.RecordType = record.p2;
                return Service.CheckFlag(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("PreloadMasterValues")]
        public HttpResponseMessage PreloadMasterValues(CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic Calls = () =>
            {
                // Same mapping as CheckFlag except that no RecordType is set.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.PROCESS_ID = Convert.ToInt32(record.p1);
                return Service.PreloadMasterValues(model);
            };
            return RestApi.GetResponse(Calls);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateProcessFlag")]
        public HttpResponseMessage UpdateProductionFlag(CommonParamsDataModel model)
        {
            // Clients reach this action through the UpdateProcessFlag route, not the method name;
            // the model binds directly as CommonParamsDataModel, so no conversion from o or p
            // fields happens.
            RestApiHandler.ControllerLogic Calls = () =>
            {
                return Service.UpdateProcessFlag(model);
            };
            return RestApi.GetResponse(Calls);
        }


    }
}
