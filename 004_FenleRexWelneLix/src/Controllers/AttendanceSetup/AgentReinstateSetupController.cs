/*
 * Provides the authorized POST routes for agent reinstatement under api/AgentReinstateSetup, all
 * served by one AgentReinstationService. Save, update and delete routes bind a full model and,
 * except UpdateReinstateFlag, pass it through Sanitizer.SanitizeObject first. Lookup routes take a
 * CommonParamsOrgDTO whose generic fields o and p1 to p4 are copied into a fresh
 * CommonParamsDataModel before the service call. Every call runs inside a ControllerLogic delegate
 * that RestApiHandler.GetResponse turns into the HTTP reply.
 */
using System;
using System.Web;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.AttendanceSetup;
using FenleRex.DordaTia.Utils;
using System.Net.Http;
using FenleRex.WelneLix.Models.DTO;
using static FenleRex.DordaTia.Utils.ConversionExtensions;
using FenleRex.WelneLix.Models.AgencyManagement;

namespace FenleRex.WelneLix.Controllers.AttendanceSetup
{
    [RoutePrefix("api/AgentReinstateSetup")]
    public class AgentReinstateSetupController : ApiController
    {
        /// <summary>
        /// Web API creates a new controller for each request, so this service and the handler below
        /// are never shared between requests.
        /// </summary>
        AgentReinstationService Service = new AgentReinstationService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [Route("UpdateReinstateRecord")]
        [HttpPost]
        public HttpResponseMessage UpdateReinstateRecord(CommonParamsDataModel model)
        {
            // The model is sanitized before the delegate is built, so the service only sees the
            // cleaned object.
            Sanitizer.SanitizeObject(model);

            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // Update and fetch routes pass a CommonParamsDataModel, which is the same type the
                // lookup routes build by hand from the DTO.
                return this.Service.UpdateAgentReinstation(model);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("UpdateReinstateFlag")]
        [HttpPost]
        public HttpResponseMessage UpdateReinstateFlag(CommonParamsDataModel model)
        {

            var action = new RestApiHandler.ControllerLogic(() =>
            {
                return this.Service.UpdateReinstateFlag(model);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("UpdateReinstateAgentRecord")]
        [HttpPost]
        public HttpResponseMessage UpdateReinstateAgentRecord(CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);

            var action = new RestApiHandler.ControllerLogic(() =>
            {
                return this.Service.UpdateReinstateAgentRecord(model);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("GetReinstateRecordByAgent")]
        [HttpPost]
        public HttpResponseMessage GetReinstateRecordByAgent(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // A new token is built for each request, so only the fields set below carry values
                // and every other field keeps its default.
                var token = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null value into 0 and throws FormatException on
                // non-numeric text. The throw happens inside the delegate, so GetResponse handles
                // it.
                token.OrgId = Convert.ToInt32(record.o);
                token.REINSTATE_ID = Convert.ToInt32(record.p1);

                return this.Service.GetReinstateRecordByAgent(token);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("GetTerminatedModelChannelByAgent")]
        [HttpPost]
        public HttpResponseMessage GetTerminatedModelChannelByAgent(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                // Here p1 holds the agent id as it arrives, while p2 holds the reinstatement id.
                // This is a different field order from the routes that put the reinstatement id in
                // p1.
                token.AgentId = record.p1;
                // The conversion here uses ConversionExtensions.ToInt32 rather than
                // Convert.ToInt32, so empty or malformed input is handled by that helper's rules.
                token.REINSTATE_ID = ConversionExtensions.ToInt32(record.p2);
                token.OrgId = Convert.ToInt32(record.o);

                return this.Service.GetTerminatedChannelModelByAgent(token);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("SaveTerminatedChannelModel")]
        [HttpPost]
        public HttpResponseMessage SaveTerminatedChannelModel(ReinstateChannelModel model)
        {
            Sanitizer.SanitizeObject(model);

            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // The sanitized ReinstateChannelModel goes straight to the service with no field
                // mapping.
                return this.Service.SaveTerminatedChannelModel(model);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("GetReinstateModelChannel")]
        [HttpPost]
        public HttpResponseMessage GetReinstateModelChannel(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                // This uses the same mapping as GetTerminatedModelChannelByAgent (agent id from
                // p1, reinstatement id from p2), except that p2 goes through Convert.ToInt32 here.
                token.AgentId = record.p1;
                token.OrgId = Convert.ToInt32(record.o);
                token.REINSTATE_ID = Convert.ToInt32(record.p2);

                return this.Service.GetReinstateModelChannel(token);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("DeleteReinstatedModelChannel")]
        [HttpPost]
        public HttpResponseMessage DeleteReinstatedModelChannel(ReinstateChannelModel model)
        {
            Sanitizer.SanitizeObject(model);

            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // The service returns a string, and that string becomes the reply content
                // unchanged.
                string y = this.Service.DeleteReinstatedModelChannel(model);
                return y;

            });
            return RestApi.GetResponse(action);
        }


        [Authorize]
        [Route("GetTerminatedAgent")]
        [HttpPost]
        public HttpResponseMessage GetTerminatedAgent(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                // Only the organisation id is set, so the service receives no agent or
                // reinstatement filter.
                token.OrgId = Convert.ToInt32(record.o);

                return this.Service.GetTerminatedAgent(token);

            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("GetReinstateInquiryLookup")]
        [HttpPost]
        public HttpResponseMessage GetReinstateInquiryLookup(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                token.OrgId = Convert.ToInt32(record.o);
                // The dates arrive encoded in p3 and p4 and are decoded by
                // RestApiHandler.GetDecodedValue before use. Note that p1 and p2 are not read by
                // this route.
                token.FromDate = RestApiHandler.GetDecodedValue(record.p3);
                token.ToDate = RestApiHandler.GetDecodedValue(record.p4);

                return this.Service.GetReinstateInquiryLookup(token);
            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("CheckFlag")]
        [HttpPost]
        public HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                token.OrgId = Convert.ToInt32(record.o);
                token.REINSTATE_ID = Convert.ToInt32(record.p1);
                // RecordType is copied as raw text from p2, while p1 carries the reinstatement id.
                token.RecordType = record.p2;

                return this.Service.CheckFlag(token);

            });
            return RestApi.GetResponse(action);
        }

        [Authorize]
        [Route("GetReinstationRecord")]
        [HttpPost]
        public HttpResponseMessage GetReinstationRecord(CommonParamsOrgDTO record)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var token = new CommonParamsDataModel();
                token.OrgId = Convert.ToInt32(record.o);
                // This reads the same fields as GetReinstateRecordByAgent, organisation from o and
                // reinstatement id from p1, but calls a different service method.
                token.REINSTATE_ID = Convert.ToInt32(record.p1);

                return this.Service.GetReinstationRecord(token);

            });
            return RestApi.GetResponse(action);
        }
    }
}
