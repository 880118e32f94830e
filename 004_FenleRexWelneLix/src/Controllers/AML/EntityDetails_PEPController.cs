/*
 * Returns the detail tables of one PEP list entry keyed by a string header_id: the entity itself,
 * emails, countries, phones and aliases. Each route calls one service query directly and passes
 * the resulting DataTable to Message, which wraps it in a ControllerLogic delegate for
 * RestApi.GetResponse. The header_id is forwarded exactly as received, with no parsing or checks
 * here.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class EntityDetails_PEPController : ApiController
    {
        private EntityDetails_PEP_Service service = new EntityDetails_PEP_Service();
        private RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/GetEntityDetails_PEP")]
        public HttpResponseMessage GetEntityDetails_PEP(string header_id)
        {
            // The query runs before Message is called, so a failure in it is raised in the action
            // and not inside the delegate given to GetResponse.
            var dt = service.getEntityDetails_PEP(header_id);
            return Message(dt);
        }

        [HttpGet]
        [Route("api/GetEmails_PEP")]
        public HttpResponseMessage GetEmails_PEP(string header_id)
        {
            var dt = service.getEmails_PEP(header_id);
            return Message(dt);
        }


        [HttpGet]
        [Route("api/GetCountries_PEP")]
        public HttpResponseMessage GetCountries_PEP(string header_id)
        {
            var dt = service.GetCountries_PEP(header_id);
            return Message(dt);
        }


        [HttpGet]
        [Route("api/GetPhones_PEP")]
        public HttpResponseMessage GetPhones_PEP(string header_id)
        {
            var dt = service.GetPhones_PEP(header_id);
            return Message(dt);
        }


        [HttpGet]
        [Route("api/GetAliases_PEP")]
        public HttpResponseMessage GetAliases_PEP(string header_id)
        {
            var dt = service.getAliases_PEP(header_id);
            return Message(dt);
        }

        /// <summary>
        /// The delegate returns only the captured table; all response building is left to
        /// RestApi.GetResponse.
        /// </summary>
        public HttpResponseMessage Message(System.Data.DataTable dt){
            var controller = new RestApiHandler.ControllerLogic(() => {
                return dt;
            });
            return RestApi.GetResponse(controller);
        }

    }
}
