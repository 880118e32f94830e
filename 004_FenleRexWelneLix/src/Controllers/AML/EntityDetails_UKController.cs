/*
 * Serves the detail data of a UK list group identified by an integer group_id: entity details,
 * dates of birth, aliases and addresses. Unlike the EU, PEP and US controllers, each route calls
 * the service inside the ControllerLogic delegate, so the query is part of the work handed to
 * RestApi.GetResponse rather than run beforehand.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class EntityDetails_UKController : ApiController
    {
        private EntityDetails_UK_Service service = new EntityDetails_UK_Service();
        private RestApiHandler RestApi = new RestApiHandler();


        [HttpGet]
        [Route("api/GetEntityDetails_UK")]
        public HttpResponseMessage GetEntityDetails_UK(int group_id)
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                return service.getEntityDetails_UK(group_id);
            });
            return RestApi.GetResponse(controller);
        }


        /// <summary>
        /// This route and GetAddress have no region suffix, unlike the EU and US routes, so their
        /// paths are the plain api/GetDOB and api/GetAddress.
        /// </summary>
        [HttpGet]
        [Route("api/GetDOB")]
        public HttpResponseMessage GetDOB(int group_id)
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                return service.getDOB(group_id);
            });
            return RestApi.GetResponse(controller);
        }

        [HttpGet]
        [Route("api/GetAKA")]
        public HttpResponseMessage GetAKA(int group_id)
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                return service.GetAKA(group_id);
            });
            return RestApi.GetResponse(controller);
        }

        [HttpGet]
        [Route("api/GetAddress")]
        public HttpResponseMessage GetAddress(int group_id)
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                return service.GetAddress(group_id);
            });
            return RestApi.GetResponse(controller);
        }
    }
}
