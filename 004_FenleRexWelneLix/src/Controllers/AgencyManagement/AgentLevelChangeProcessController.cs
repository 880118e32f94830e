/*
 * Exposes authorized POST endpoints for agent level change processing, each calling the matching
 * method on the service held in a field. Endpoints that take a CommonParamsOrgDTO copy and convert
 * its fields into a new CommonParamsDataModel inside a delegate. They then hand that delegate to
 * RestApiHandler.GetResponse, which produces the HttpResponseMessage. Endpoints that take a
 * CommonParamsDataModel run Sanitizer.SanitizeObject on it first, then wrap the service call the
 * same way. Because parsing sits inside the delegate, conversion errors arise while GetResponse
 * runs rather than before it.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.AgencyManagement;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [RoutePrefix("api/AgentLevelChangeProcess")]
    public class AgentLevelChangeProcessController : ApiController
    {
        /// <summary>
        /// Both helpers are created with the controller instance and reused by every action on it,
        /// and no action reassigns them.
        /// </summary>
        private AgentLevelChangeProcessService Service = new AgentLevelChangeProcessService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]

        [Route("GetLevelInquiryLookup")]
        public HttpResponseMessage GetLevelInquiryLookup([FromBody] CommonParamsOrgDTO record)

        {
            // The DTO is read only when GetResponse invokes this delegate, so a null body or an
            // unparsable value fails there. Convert.ToInt32 turns null into 0, so an OrgId of "12"
            // gives 12 while a missing one reaches the service as 0. Non-numeric text such as "x"
            // throws FormatException.
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Record = new CommonParamsDataModel();
                Record.OrgId = Convert.ToInt32(record.o);
                // Only these two date values pass through GetDecodedValue; every other parameter
                // in this controller is copied or converted as received.
                Record.FromDate = RestApiHandler.GetDecodedValue(record.p1);
                Record.ToDate = RestApiHandler.GetDecodedValue(record.p2);

                return Service.GetLevelInquiryLookup(Record);
            };

            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]

        [Route("GetCurrentModelChannelByAgent")]
        public HttpResponseMessage GetCurrentModelChannelByAgent([FromBody] CommonParamsOrgDTO record)

        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Record = new CommonParamsDataModel();
                Record.OrgId = Convert.ToInt32(record.o);
                // AgentId is copied as a string without conversion, while LevelChangeId uses the
                // ToInt32 extension rather than Convert.ToInt32.
                Record.AgentId = record.p1;
                Record.LevelChangeId = record.p2.ToInt32();

                return Service.GetCurrentModelChannelByAgent(Record);
            };

            return RestApi.GetResponse(ControllerLogic);
        }
        [Authorize]
        [HttpPost]

        [Route("UpdateAgentRecord")]
        public HttpResponseMessage UpdateAgentRecord([FromBody] CommonParamsDataModel model)
        {
            // Sanitizing runs before the delegate is built and outside it, so whatever
            // SanitizeObject does to the model is done before the service sees it. Anything it
            // throws is raised here, not through GetResponse.
            Sanitizer.SanitizeObject(model);

            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                return Service.UpdateAgentRecord(model);
            };

            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]

        [Route("DeleteDetailModel")]
        public HttpResponseMessage DeleteDetailModel([FromBody] CommonParamsDataModel model)
        {
            // Same ordering as UpdateAgentRecord: the bound model is sanitized first, and then
            // that same instance is passed to the service.
            Sanitizer.SanitizeObject(model);

            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                return Service.DeleteDetailModel(model);
            };

            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]

        [Route("GetDetail")]
		public HttpResponseMessage GetDetail([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
				// Unlike GetAgentRecord and CheckFlag, LevelChangeId here uses the ToInt32
				// extension, so its handling of null or bad text follows that extension, not
				// Convert.ToInt32.
				Record.LevelChangeId = record.p1.ToInt32();
				Record.OrgId = Convert.ToInt32(record.o);

				return Service.GetDetail(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("GetAgentRecord")]
		public HttpResponseMessage GetAgentRecord([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
				Record.OrgId = Convert.ToInt32(record.o);
                Record.LevelChangeId = Convert.ToInt32(record.p1);
				return Service.GetAgentRecord(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("CheckFlag")]
		public HttpResponseMessage CheckFlag([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
				Record.OrgId = Convert.ToInt32(record.o);
				Record.LevelChangeId = Convert.ToInt32(record.p1);
				// RecordType is passed on as the raw string, alongside OrgId and LevelChangeId
				// converted as in GetChangeRecord.
				Record.RecordType = record.p2;

				return Service.CheckFlag(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("GetChangeRecord")]
		public HttpResponseMessage GetChangeRecord([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
				Record.OrgId = Convert.ToInt32(record.o);
				Record.LevelChangeId = Convert.ToInt32(record.p1);
				return Service.GetChangeRecord(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("CustomQueryForDesignation")]
		public HttpResponseMessage CustomQueryForDesignation([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
                // All six values are parsed with Convert.ToInt32, so any non-numeric parameter
                // aborts the call with FormatException, and each missing one becomes 0. AGENT_ID
                // is the integer field, separate from the string AgentId set by GetPendingProposal
                // and GetDesignationLog.
                Record.AppId = Convert.ToInt32(record.p1);
				Record.OrgId = Convert.ToInt32(record.o);
				Record.AGENT_ID = Convert.ToInt32(record.p2);
				Record.PartnerId = Convert.ToInt32(record.p3);
				Record.ChannelId = Convert.ToInt32(record.p4);
				Record.ModelId = Convert.ToInt32(record.p5);
				return Service.CustomQueryForDesignation(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("GetAgentDesignationLevel")]
		public HttpResponseMessage GetAgentDesignationLevel([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				// The mapping matches CustomQueryForDesignation except that p1 is not read and
				// AppId is never assigned, so AppId keeps the model's default.
				CommonParamsDataModel Record = new CommonParamsDataModel();
				Record.OrgId = Convert.ToInt32(record.o);
				Record.AGENT_ID = Convert.ToInt32(record.p2);
				Record.PartnerId = Convert.ToInt32(record.p3);
				Record.ChannelId = Convert.ToInt32(record.p4);
				Record.ModelId = Convert.ToInt32(record.p5);
				return Service.GetAgentDesignationLevel(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("GetAgentDesignation")]
		public HttpResponseMessage GetAgentDesignation([FromBody] CommonParamsOrgDTO record)

		{
			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				CommonParamsDataModel Record = new CommonParamsDataModel();
				Record.OrgId = Convert.ToInt32(record.o);
				// DesignationLevel uses Convert.ToInt32, while the partner, channel and model
				// values use the ToInt32 extension; LevelType stays a string.
				Record.DesignationLevel = Convert.ToInt32(record.p1);
				Record.LevelType = record.p2;
				Record.PartnerId = record.p3.ToInt32();
				Record.ChannelId = record.p4.ToInt32();
				Record.ModelId = record.p5.ToInt32();
				return Service.GetAgentDesignation(Record);
			};

			return RestApi.GetResponse(ControllerLogic);
		}

		[Authorize]
		[HttpPost]

		[Route("SaveChildRecords")]
		public HttpResponseMessage SaveChildRecords([FromBody] CommonParamsDataModel model)
		{
			Sanitizer.SanitizeObject(model);

			RestApiHandler.ControllerLogic ControllerLogic = () =>
			{
				return Service.SaveChildRecords(model);
			};

			// The response is held in a local before returning; otherwise this behaves like the
			// other model-bound endpoints.
			var result = RestApi.GetResponse(ControllerLogic);
			return result;
		}

		[Authorize]
		[HttpPost]

        [Route("GetPendingProposal")]
        public HttpResponseMessage GetPendingProposal([FromBody] CommonParamsOrgDTO record)

        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Record = new CommonParamsDataModel();
                // The parameter positions differ from CustomQueryForDesignation: the string
                // AgentId comes first and the three integers follow in p2 to p4, not p3 to p5.
                Record.AgentId = record.p1;
                Record.OrgId = Convert.ToInt32(record.o);
                Record.PartnerId = Convert.ToInt32(record.p2);
                Record.ChannelId = Convert.ToInt32(record.p3);
                Record.ModelId = Convert.ToInt32(record.p4);

                return Service.GetPendingProposal(Record);
            };

            return RestApi.GetResponse(ControllerLogic);
        }


        [Authorize]
        [HttpPost]

        [Route("UpdateLevelHeader")]
        public HttpResponseMessage UpdateLevelHeader([FromBody] CommonParamsDataModel model)
        {
            // UpdateLevelHeader, UpdateLevelFlag and LockFlag share one pattern: sanitize the
            // bound model, then call the matching service method inside the delegate.
            Sanitizer.SanitizeObject(model);

            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                return Service.UpdateLevelHeader(model);
            };

            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [HttpPost]

        [Route("UpdateLevelFlag")]
        public HttpResponseMessage UpdateLevelFlag([FromBody] CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);

            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                return Service.UpdateLevelFlag(model);
            };

            return RestApi.GetResponse(ControllerLogic);

        }
        [Authorize]
        [HttpPost]

        [Route("LockFlag")]
        public HttpResponseMessage LockFlag([FromBody] CommonParamsDataModel model)
        {
            Sanitizer.SanitizeObject(model);

            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                return Service.LockFlag(model);
            };

            return RestApi.GetResponse(ControllerLogic);

        }

        [Authorize]
        [HttpPost]

        [Route("GetDesignationLog")]
        public HttpResponseMessage GetDesignationLog([FromBody] CommonParamsOrgDTO record)

        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel Record = new CommonParamsDataModel();
                // This uses the same positions as GetPendingProposal: a string agent id followed
                // by partner, channel and model integers converted with Convert.ToInt32.
                Record.AgentId = record.p1;
                Record.OrgId = Convert.ToInt32(record.o);
                Record.PartnerId = Convert.ToInt32(record.p2);
                Record.ChannelId = Convert.ToInt32(record.p3);
                Record.ModelId = Convert.ToInt32(record.p4);
                return Service.GetDesignationLog(Record);
            };

            return RestApi.GetResponse(ControllerLogic);
        }

    }
}
