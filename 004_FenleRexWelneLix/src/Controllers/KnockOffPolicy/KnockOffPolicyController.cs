/*
 * Exposes five authorized POST endpoints for policy knock-off work, each taking a
 * PolicyKnockOffHeader from the request body and passing it to one KnockOffPolicyService method.
 * Every action wraps the service call in a ControllerLogic delegate and returns whatever
 * RestApiHandler.GetResponse produces for that delegate. The delegate's own return value is a
 * fixed confirmation string. The only exception is the voucher action, which also reports a value
 * from the service result.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.KnockOffPolicy;
namespace FenleRex.WelneLix.Controllers.KnockOffPolicy
{
    public class KnockOffPolicyController : ApiController
    {
        /// <summary>
        /// One service instance is held per controller object and shared by all five actions.
        /// </summary>
        private KnockOffPolicyService service = new KnockOffPolicyService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/PolicyKnockOff/SavePolicyKnockOffDetail")]
        public HttpResponseMessage SavePolicyKnockOffDetail(PolicyKnockOffHeader model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The success text is returned only if this call returns without throwing.
                service.SavePolicyKnockOffDetail(model);
                return "Add To KnockOff Detail Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("api/PolicyKnockOff/DeleteFromPolicyKnockOffDetail")]
        public HttpResponseMessage DeleteFromPolicyKnockOffDetail(PolicyKnockOffHeader model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // The whole header model is passed on, and the service decides which detail rows
                // it identifies.
                service.DeleteFromPolicyKnockOffDetail(model);
                return "Record Deleted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/PolicyKnockOff/UpdateKnockOffPolicyDetail")]
        public HttpResponseMessage UpdateKnockOffPolicyDetail(PolicyKnockOffHeader model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // Same pattern as the save and delete actions: the service result is discarded,
                // and only the message goes back to the client.
                service.UpdateKnockOffPolicyDetail(model);
                return "KnockOff Amount Updated";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/PolicyKnockOff/UpdateDocHeaderTandDocCommision")]
        public HttpResponseMessage UpdateDocHeaderTandDocCommision(PolicyKnockOffHeader model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // This is the only action that uses the service result; its VOUCHER_REF_NO is
                // placed into the reply.
                var result = service.UpdateDocHeaderTandDocCommision(model);
                // With a VOUCHER_REF_NO of 123, the message reads "Voucher 123 Created
                // Successfully ", including the trailing space.
                return "Voucher "+ result.VOUCHER_REF_NO + " Created Successfully ";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/PolicyKnockOff/UnLockedKOPolicy")]
        public HttpResponseMessage UnLockedKOPolicy(PolicyKnockOffHeader model)
        {
            var controllerLogic = new ControllerLogic(() =>
            {
                // Unlocking is driven entirely by the posted header; no other input is read here.
                service.UnLockedKOPolicy(model);
                return "KnockOffPolicy Unlocked Sucessfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
    }
}
