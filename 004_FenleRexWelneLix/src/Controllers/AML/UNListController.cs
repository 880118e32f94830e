/*
 * Exposes the UN list through UNListService. The POST route runs the service's parse step and
 * converts its boolean result into a fixed message. The GET route passes an entity type and a name
 * search straight to GetUNList. Every reply is built by RestApiHandler.GetResponse from a
 * ControllerLogic delegate.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class UNListController : ApiController
    {
        UNListService service = new UNListService();

        RestApiHandler RestApi = new RestApiHandler();

        [Route("api/ParseUNList")]
        [HttpPost]
        public HttpResponseMessage ParseUNList()
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.ParseUNList();
                if (result)
                    return "XML Converted SuccessFully!";
                else
                    return "Something Went Wrong!";

            });
            return RestApi.GetResponse(action);
        }

        [Route("api/GetUNList")]
        [HttpGet]
        public HttpResponseMessage GetUNList(string entityType, string nameSearch)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // The entityType and nameSearch values arrive from the query string and are passed
                // on without any checking or conversion in this controller.
                return this.service.GetUNList(entityType, nameSearch);
            });
            return RestApi.GetResponse(action);
        }
    }
}
