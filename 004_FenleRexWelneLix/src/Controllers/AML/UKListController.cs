/*
 * Exposes the UK list through UKListService. The POST route triggers the service's parse and
 * reports its boolean result as a fixed message. The GET route forwards a group type and a name
 * search, unchanged, to GetUKList. Every action runs inside a ControllerLogic delegate passed to
 * RestApiHandler.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class UKListController : ApiController
    {
        UKListService service = new UKListService();

        RestApiHandler RestApi = new RestApiHandler();

        [Route("api/ParseUKList")]
        [HttpPost]
        public HttpResponseMessage ParseUKList()
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.ParseUKList();
                if (result)
                    return "XML Converted SuccessFully!";
                else
                    return "Something Went Wrong!";

            });
            return RestApi.GetResponse(action);
        }

        [Route("api/GetUKList")]
        [HttpGet]
        public HttpResponseMessage GetUKList(string group_type, string nameSearch)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // Both query-string values reach the service as raw strings and unchecked, so any
                // filtering or null handling belongs to the service.
                return this.service.GetUKList(group_type, nameSearch);

            });
            return RestApi.GetResponse(action);
        }

    }
}
