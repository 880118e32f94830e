/*
 * Exposes commission-cycle operations for posting cycle headers and for querying lookups and share
 * data. Each action wraps a single CommissionCycleService call in a ControllerLogic lambda.
 * RestApiHandler.GetResponse turns the lambda's return value into the HTTP response. The read
 * actions build a CommonParamsDataModel from the generic o, a and p1 fields of CommonParamsOrgDTO.
 * Which field of the model p1 fills differs from action to action, so callers must send the value
 * each endpoint expects.
 */
using System;
using System.Web;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/CommissionCycle")]
    public class CommissionCycleController : ApiController
    {
        private RestApiHandler RestApi = new RestApiHandler();

        private CommissionCycleService Service = new CommissionCycleService();

        [Authorize]
        [HttpPost]
        [Route("PostRecord")]
        public HttpResponseMessage PostRecord([FromBody] CommissionCycleHeaderDataModel model)
        {
            // The fixed success text is returned only if PostRecord comes back without throwing.
            // An exception skips the return, so the text never reports a failed post.
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                Service.PostRecord(model);
                return "Posted Sucessfully";
            };

            return RestApi.GetResponse(ctrl);
        }         
        
        [Authorize]
        [HttpPost]
        [Route("PostRecordWithBusinessShare")]
        public HttpResponseMessage PostRecordWithBusinessShare([FromBody] CommissionCycleHeaderDataModel model)
        {
            // This is the same flow as PostRecord, except the service call also processes business
            // share for the posted header.
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                Service.PostRecordWithBusinessShare(model);
                return "Posted Sucessfully";
            };

            return RestApi.GetResponse(ctrl);
        }


        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 maps a null o or a to 0. Text that is not numeric throws
                // FormatException before the service is called.
                model.OrgId = Convert.ToInt32(record.o);
                model.AppId = Convert.ToInt32(record.a);
                return Service.GetLookUp(model);
            };

            return RestApi.GetResponse(ctrl);
        }


        [Authorize]
        [HttpPost]
        [Route("GetShareData")]
        public HttpResponseMessage GetShareData([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // Only AgentId is filled from p1, so OrgId keeps its default value for this query.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.AgentId = record.p1;
                return Service.GetShareData(model);
            };

            return RestApi.GetResponse(ctrl);
        }  
        
        [Authorize]
        [HttpPost]
        [Route("GetShareDataforCommission")]
        public HttpResponseMessage GetShareDataforCommission([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                // p1 is assigned to CommissionCycleId without any conversion, so it is passed on
                // exactly as posted.
                model.CommissionCycleId = record.p1;
                return Service.GetShareDataforCommission(model);
            };

            return RestApi.GetResponse(ctrl);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDataforAgency")]
        public HttpResponseMessage GetDataforAgency([FromBody] CommonParamsOrgDTO record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // This takes the same inputs as GetShareDataforCommission: o becomes the
                // organisation id and p1 becomes the commission cycle id.
                CommonParamsDataModel model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
                model.CommissionCycleId = record.p1;
                return Service.GetDataforAgency(model);
            };

            return RestApi.GetResponse(ctrl);
        }
    }
}
