/*
 * Returns the detail tables of one US list entry keyed by an integer headerID: entity details,
 * dates of birth, aliases, addresses, places of birth, identifications and citizenship. Each
 * action queries the service first and then passes the DataTable to getResponse, which wraps it in
 * a ControllerLogic delegate for RestApi.GetResponse. Because the query runs before the delegate
 * is built, any exception it throws is raised in the action itself. Each route name ends in _US,
 * which keeps it distinct from the unsuffixed UK routes in the same api/ space.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class EntityDetails_USController : ApiController
    {
        private EntityDetails_US_Service service = new EntityDetails_US_Service();
        private RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/GetEntityDetails_US")]
        public HttpResponseMessage GetEntityDetails_US(int headerID)
        {
            // The headerID is passed through unchecked; zero or a negative value goes to the
            // service as it is.
            var dt = service.getEntityDetails_US(headerID);
   
            return getResponse(dt);
        }


        [HttpGet]
        [Route("api/GetDOB_US")]
        public HttpResponseMessage GetDOB_US(int headerID)
        {
            var dt = service.getDOB_US(headerID);
            return getResponse(dt);
        }
    

        [HttpGet]
        [Route("api/GetAKA_US")]
        public HttpResponseMessage GetAKA_US(int headerID)
        {
            var dt = service.GetAKA_US(headerID);
            return getResponse(dt);
        }

        [HttpGet]
        [Route("api/GetAddress_US")]
        public HttpResponseMessage GetAddress_US(int headerID)
        {
            var dt = service.GetAddress_US(headerID);
            return getResponse(dt);
        }


        [HttpGet]
        [Route("api/GetPOB_US")]
        public HttpResponseMessage GetPOB_US(int headerID)
        {
            var dt = service.GetPOB_US(headerID);
            return getResponse(dt);
        }


        [HttpGet]
        [Route("api/GetID_US")]
        public HttpResponseMessage GetID_US(int headerID)
        {
            var dt = service.GetID_US(headerID);
            return getResponse(dt);
        }
     
        [HttpGet]
        [Route("api/GetCitizenship_US")]
        public HttpResponseMessage GetCitizenship_US(int headerID)
        {
            var dt = service.GetCitizenship_US(headerID);
            return getResponse(dt);
        }

        /// <summary>
        /// The delegate only returns the captured table, so results already in hand go through the
        /// same RestApiHandler path as results computed inside a delegate.
        /// </summary>
        public HttpResponseMessage getResponse(System.Data.DataTable dt){
            var controller = new RestApiHandler.ControllerLogic(() => {
                return dt;
            });
            return RestApi.GetResponse(controller);
        }
    }
}
