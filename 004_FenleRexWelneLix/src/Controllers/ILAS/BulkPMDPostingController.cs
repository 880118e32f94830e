/*
 * Exposes the bulk posting operations as authorized POST endpoints. Each action wraps its service
 * call in a ControllerLogic delegate and passes it to RestApi.GetResponse, which builds the
 * HttpResponseMessage. Write actions return a fixed confirmation string, and read actions return
 * whatever the service returns. The two actions that take CommonParamsOrgDTO first convert its o
 * member into the OrgId of a new CommonParamsDataModel.
 */
using System;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    /// <summary>
    /// Each action's [Route] is appended to this prefix, so the endpoint paths take the form
    /// api/BulkPMDPosting/SaveProcessHeader.
    /// </summary>
    [RoutePrefix("api/BulkPMDPosting")]
    public class BulkPMDPostingController : ApiController
    {
        /// <summary>
        /// Web API constructs a new controller for each request, so these instances are not shared
        /// between requests.
        /// </summary>
        BulkPMDPostingService Service = new BulkPMDPostingService();
        DordaTia.Utils.RestApiHandler RestApi = new DordaTia.Utils.RestApiHandler();
       
        [Authorize]
        [HttpPost]
        [Route("SaveProcessHeader")]
        public System.Net.Http.HttpResponseMessage SaveProcessHeader(BulkPMDPostingDTO model)
        {
            // The service call sits inside the delegate, so it runs when RestApi.GetResponse
            // invokes it, not when the delegate is created here.
            var logic = new ControllerLogic(() =>
            {
                Service.SaveProcessHeader(model);
                return "Record Saved Successfully";
            });

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProcessId")]
        public System.Net.Http.HttpResponseMessage GetProcessId(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var model = new CommonParamsDataModel();
                // Convert.ToInt32 throws for a value it cannot convert, and that exception is
                // raised inside the delegate.
                model.OrgId = Convert.ToInt32(record.o);
                
                return Service.GetProcessId(model);
            });

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHeaderSelectedInfo")]
        public System.Net.Http.HttpResponseMessage GetHeaderSelectedInfo(BulkPMDPostingDTO model)
        {
            var logic = new ControllerLogic(() =>
            {
                return Service.GetHeaderSelectedInfo(model);
            });

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUnpostedPolicies")]
        public System.Net.Http.HttpResponseMessage GetUnpostedPolicies(BulkPMDPostingDTO model)
        {
            var logic = new ControllerLogic(() =>
            {
                return Service.GetUnpostedPolicies(model);
            });

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateProcessMaster")]
        public System.Net.Http.HttpResponseMessage UpdateProcessMaster(BulkPMDPostingDTO model)
        {
            var logic = new ControllerLogic(() =>
            {
                Service.UpdateProcessMaster(model);
                // This text is reached only if UpdateProcessMaster returned without throwing.
                return "Record Updated Successfully";
            });

            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckProcessFlag")]
        public System.Net.Http.HttpResponseMessage CheckProcessFlag(BulkPMDPostingDTO model)
        {
            var logic = new ControllerLogic(() =>
            {
                return Service.CheckProcessFlag(model);
            });

            return RestApi.GetResponse(logic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public System.Net.Http.HttpResponseMessage GetLookUp(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                var model = new CommonParamsDataModel();
                model.OrgId = Convert.ToInt32(record.o);
               
                return Service.GetLookUp(model);
            });

            return RestApi.GetResponse(logic);
        }

    }
}
