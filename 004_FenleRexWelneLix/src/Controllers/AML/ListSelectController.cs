/*
 * Exposes one GET route that passes the name search text to ListSelectService.GetListCount inside
 * a ControllerLogic delegate and returns the service result through RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class ListSelectController : ApiController
    {
        private ListSelectService service = new ListSelectService();
        private RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/GetListCount")]
        public HttpResponseMessage GetListCount(string nameSearch){
            var controller = new RestApiHandler.ControllerLogic(() => {
                // nameSearch is forwarded unchanged, with no null or empty check here.
                return service.GetListCount(nameSearch);
            });
            return RestApi.GetResponse(controller);
        }
    }
}
