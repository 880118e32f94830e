/*
 * Exposes two EU list routes over EUListService: a POST that makes the service parse the list and
 * reports the outcome as text, and a GET that returns entries filtered by entity type and name
 * search. Each route places its service call inside a RestApiHandler.ControllerLogic delegate and
 * hands that delegate to RestApi.GetResponse, which builds the HTTP response.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class EUListController : ApiController
    {
        private EUListService service = new EUListService();
        private RestApiHandler RestApi = new RestApiHandler();

        [HttpPost]
        [Route("api/ParseEUList")]
        public HttpResponseMessage ParseEUList()
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                // The service's boolean only selects one of two fixed strings, so no detail about
                // why parsing failed reaches the caller from here.
                if (service.ParseEUList()) return "XML Converted SuccessFully!";
                else return "Something Went Wrong!";
            });
            return RestApi.GetResponse(controller);
        }

        [HttpGet]
        [Route("api/GetEUList")]
        public HttpResponseMessage GetEUList(string entityType, string nameSearch)
        {
            var controller = new RestApiHandler.ControllerLogic(() => {
                return service.GetEUList(entityType, nameSearch);
            });
            return RestApi.GetResponse(controller);
        }
    }
}
