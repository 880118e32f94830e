/*
 * Exposes authorized HTTP endpoints under api/PersistancyCalculationProcess that feed a single
 * PersistancyCalculationProcessService. Each action builds a RestApiHandler.ControllerLogic lambda
 * and hands the lambda itself, not its result, to RestApi.GetResponse, which returns the
 * HttpResponseMessage. Query-style actions copy short keyed fields (o, p1, p2 and so on) from a
 * request DTO into a new CommonParamsDataModel, converting ids with Convert.ToInt32. Save, update,
 * delete and flag actions bind a whole CommonParamsDataModel and forward it unchanged. Only some
 * fields pass through RestApiHandler.GetDecodedValue, and which ones differs per action, so
 * clients must encode exactly those fields.
 */
using System.Web;
using System.Web.Http;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using System;
using System.Net.Http;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [RoutePrefix("api/PersistancyCalculationProcess")]
    public class PersistancyCalculationProcessController : ApiController
    {

        /// <summary>
        /// Both fields are created with the controller instance, and Web API by default builds one
        /// controller per request, so no service or handler state carries over between requests.
        /// </summary>
        private PersistancyCalculationProcessService Service = new PersistancyCalculationProcessService();
        private RestApiHandler RestApi = new RestApiHandler();

        #region GetDefferedProposal
        /// <summary>
        /// [Authorize] turns away unauthenticated callers before the action body runs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDefferedProposal")]
        public HttpResponseMessage GetDefferedProposal([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0 and throws FormatException on
                // non-numeric text, so a bad id fails while the delegate runs rather than during
                // model binding.
                model.OrgId = Convert.ToInt32(record.o);
                // AgentId is kept as text; unlike the other ids it is not converted to an integer.
                model.AgentId = record.p1;
                model.PartnerId = Convert.ToInt32(record.p2);
                model.ChannelId = Convert.ToInt32(record.p3);
                model.ModelId = Convert.ToInt32(record.p4);
                // Only p5 is decoded here; o and p1 to p4 are used exactly as received.
                model.AsAtDate = RestApiHandler.GetDecodedValue(record.p5);

                return Service.GetDefferedProposal(model);

            };

            // Passing the delegate lets RestApi.GetResponse decide when the mapping and the
            // service call run.
            return RestApi.GetResponse(output);
        }

        // Get Persistancy Job Rows
        [Authorize]
        [HttpPost]
        [Route("GetPersistancyDetail")]
        public HttpResponseMessage GetPersistancyDetail([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Here p1 fills ProcessId, while CheckFlag puts p1 into PROCESS_ID and
                // GetChildRecords into ProcessTypeId, so the same key means a different field in
                // each action.
                model.ProcessId = Convert.ToInt32(record.p1);

                return Service.GetPersistancyDetail(model);

            };

            return RestApi.GetResponse(output);
        }

        // Get Header selected data
        [Authorize]
        [HttpPost]
        [Route("GetHeaderSelectedInfo")]
        public HttpResponseMessage GetHeaderSelectedInfo([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.ProcessId = Convert.ToInt32(record.p1);

                return Service.GetHeaderSelectedInfo(model);

            };

            return RestApi.GetResponse(output);
        }
        #endregion

        #region Persistancy Calculation

        /// <summary>
        /// Only OrgId is set, so any other value in the body has no effect on the result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetProcessId")]
        public HttpResponseMessage GetProcessId([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetProcessId(model);

            };

            return RestApi.GetResponse(output);
        }

        // Save Process Master and Child
        [Authorize]
        [HttpPost]
        [Route("SaveProcessMaster")]
        public HttpResponseMessage SaveProcessMaster(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                // The body is bound straight to CommonParamsDataModel, because Web API reads
                // complex parameters from the body even without [FromBody], and it reaches the
                // service with no checks or conversion here.
                return Service.SaveProcessMaster(model);
            };

            return RestApi.GetResponse(output);
        }

        // Check AsDate
        [Authorize]
        [HttpPost]
        [Route("CheckAsDate")]
        public HttpResponseMessage CheckAsDate([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // AsAtDate is taken from p1 as raw text, without the GetDecodedValue step that
                // GetDefferedProposal applies to its date.
                model.AsAtDate = record.p1;

                return Service.CheckAsDate(model);

            };

            return RestApi.GetResponse(output);
        }

        // Get process master and child data for Edit Mode.
        [Authorize]
        [HttpGet]
        [Route("GetProcessMaster")]
        public HttpResponseMessage GetProcessMaster(string o, string p1)
        {
            // This is a GET, so o and p1 come from the query string. A missing parameter binds as
            // null and becomes 0, which asks the service for org 0 or type 0 instead of failing.
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(o);
                model.ProcessTypeId = Convert.ToInt32(p1);

                return Service.GetProcessMaster(model);
            };

            return RestApi.GetResponse(output);
        }

        // Update Process Master and Child.
        [Authorize]
        [HttpPost]
        [Route("UpdateProcessMaster")]
        public HttpResponseMessage UpdateProcessMaster(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                // The model goes to the service unchanged, as in SaveProcessMaster.
                return Service.UpdateProcessMaster(model);
            };

            return RestApi.GetResponse(output);
        }

        [Authorize]
        [HttpPost]
        [Route("DeleteProcessChild")]
        public HttpResponseMessage DeleteProcessChild(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                // The whole bound model is forwarded. Which fields identify the child to delete is
                // decided by the service.
                return Service.DeleteProcessChild(model);
            };

            return RestApi.GetResponse(output);
        }

        // Get Process Child Records after Save
        [Authorize]
        [HttpPost]
        [Route("GetChildRecords")]
        public HttpResponseMessage GetChildRecords([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 fills ProcessTypeId, the same field GetProcessMaster sets, so both actions
                // select by process type.
                model.ProcessTypeId = Convert.ToInt32(record.p1);

                return Service.GetChildRecords(model);

            };

            return RestApi.GetResponse(output);
        }

        // Check process flag
        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // PROCESS_ID is a separate property from ProcessId used by GetPersistancyDetail.
                // RecordType is passed as raw text from p2.
                model.PROCESS_ID = Convert.ToInt32(record.p1);
                model.RecordType = record.p2;

                return Service.CheckFlag(model);

            };

            return RestApi.GetResponse(output);
        }

        // Preload master values for a process id
        [Authorize]
        [HttpPost]
        [Route("PreloadMasterValues")]
        public HttpResponseMessage PreloadMasterValues([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // Only OrgId and PROCESS_ID are set for the preload.
                model.PROCESS_ID = Convert.ToInt32(record.p1);

                return Service.PreloadMasterValues(model);

            };

            return RestApi.GetResponse(output);
        }

        // Get Partner Data For Multi Select
        [Authorize]
        [HttpPost]
        [Route("GetPartner")]
        public HttpResponseMessage GetPartner([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetPartner(model);
            };

            return RestApi.GetResponse(output);
        }

        // Get Channel|Model|Production Type Data For Multi Select
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                // The decoded values overwrite PostModel's own fields before any conversion. This
                // order matters: if o arrived encoded, Convert.ToInt32 on the raw text would throw
                // FormatException.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);

                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(PostModel.o);
                // FromDate and ToDate stay strings, so any date parsing happens in the service.
                model.FromDate = PostModel.p1;
                model.ToDate = PostModel.p2;

                return Service.GetLookUp(model);
            };

            return RestApi.GetResponse(output);
        }


        // Update process flag
        [Authorize]
        [HttpPost]
        [Route("UpdateProcessFlag")]
        public HttpResponseMessage UpdateProductionFlag(CommonParamsDataModel model)
        {
            // The route is UpdateProcessFlag while the method is named UpdateProductionFlag.
            // Clients call the route name, and the call goes to Service.UpdateProcessFlag.
            RestApiHandler.ControllerLogic output = () =>
            {

                return Service.UpdateProcessFlag(model);
            };

            return RestApi.GetResponse(output);
        }
        #endregion

    }
}
