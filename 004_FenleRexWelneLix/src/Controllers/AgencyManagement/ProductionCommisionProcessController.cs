/*
 * Exposes authorized HTTP endpoints under api/ProductionCommisionProcess that feed a
 * ProductionCommisionProcessService, using the same pattern: a ControllerLogic lambda is built and
 * passed to RestApi.GetResponse, which returns the response. GetDefferedProposal maps a wide
 * filter set, including three selection lists, into CommonParamsDataModel. The process actions
 * save or update the master and its child rows either together or separately, and they bind
 * CommonParamsDataModel straight from the body. The read actions rebuild the model from keyed DTO
 * fields, converting ids with Convert.ToInt32, where a null value becomes 0 and non-numeric text
 * throws.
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
    [RoutePrefix("api/ProductionCommisionProcess")]
    public class ProductionCommisionProcessController : ApiController
    {

        /// <summary>
        /// Both fields are created per controller instance and hold no state between requests under
        /// Web API's default one-controller-per-request activation.
        /// </summary>
        private ProductionCommisionProcessService Service = new ProductionCommisionProcessService();
        private RestApiHandler RestApi = new RestApiHandler();

        #region GetDefferedProposal
        [Authorize]
        [HttpPost]
        [Route("GetDefferedProposal")]
        public HttpResponseMessage GetDefferedProposal([FromBody] CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // DesignationLevel is parsed from p1, so here the agent moves to p2, unlike the
                // persistency controller where p1 carries the agent.
                model.DesignationLevel = Convert.ToInt32(record.p1);
                model.AgentId = record.p2;
                // Only the p6 and p7 dates go through GetDecodedValue; the other keyed fields are
                // used as received.
                model.DateFrom = RestApiHandler.GetDecodedValue(record.p6);
                model.DateTo = RestApiHandler.GetDecodedValue(record.p7);
                // ProductionType and ProductionPartner stay strings; partner comes from
                // StringRecord rather than a numbered key.
                model.ProductionType = record.p9;
                model.ProductionPartner = record.StringRecord;
                // The channel, model and product selections are assigned as the same collection
                // objects the DTO holds, with no filtering or copying here.
                model.SelectedChannels = record.ChannelRecords;
                model.SelectedModels = record.ModelRecords;
                model.SelectedProducts = record.ProductRecords;

                return Service.GetDefferedProposal(model);

            };

            return RestApi.GetResponse(output);
        }
        #endregion

        #region Production/Commission Calculation

        // Save Process Master and Child
        [Authorize]
        [HttpPost]
        [Route("SaveProcessMaster")]
        public HttpResponseMessage SaveProcessMaster(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                // The bound model goes to the service unchanged; this route handles master and
                // child together, while SaveProcessChild handles a child alone.
                return Service.SaveProcessMaster(model);
            };

            return RestApi.GetResponse(output);
        }

        // Save Process Child
        [Authorize]
        [HttpPost]
        [Route("SaveProcessChild")]
        public HttpResponseMessage SaveProcessChild(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                // The child is saved through its own route, so the caller can save child rows
                // without resending the master.
                return Service.SaveProcessChild(model);
            };

            return RestApi.GetResponse(output);
        }

        // Update process child after Save.
        [Authorize]
        [HttpPost]
        [Route("UpdateProcessChild")]
        public HttpResponseMessage UpdateProcessChild(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                // Forwards the bound model unchanged for a child update after a save.
                return Service.UpdateProcessChild(model);
            };

            return RestApi.GetResponse(output);

        }

        // Get process master and child data for Edit Mode.
        [Authorize]
        [HttpGet]
        [Route("GetProcessMaster")]
        public HttpResponseMessage GetProcessMaster(string o, string p1)
        {
            // As a GET, o and p1 come from the query string. A missing value binds null and
            // becomes 0 rather than raising an error.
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

                // The whole model reaches the service unchanged, covering both master and child.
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
                // The service decides which fields of the bound model identify the child row to
                // remove.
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
                // p1 fills ProcessTypeId, matching the key GetProcessMaster uses.
                model.OrgId = Convert.ToInt32(record.o);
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
                // p1 goes into PROCESS_ID, and p2 is kept as raw text in RecordType.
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
                // Only OrgId and PROCESS_ID reach the preload call.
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

                // The partner list is selected by OrgId alone.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);

                return Service.GetPartner(model);
            };

            return RestApi.GetResponse(output);
        }

        #endregion

    }
}
