/*
 * Exposes the US list through USListService. A POST route runs the service's parse and turns its
 * boolean result into a fixed message. A GET route sends a group type and a name search to
 * GetUSList. The work runs inside ControllerLogic delegates, whose replies
 * RestApiHandler.GetResponse builds.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class USListController : ApiController
    {
        USListService service = new USListService();

        RestApiHandler RestApi = new RestApiHandler();

        [Route("api/ParseUSList")]
        [HttpPost]
        public HttpResponseMessage ParseUSList()
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.ParseUSList();
                if (result)
                    return "XML Converted SuccessFully!";
                else
                    return "Something Went Wrong!";

            });
            return RestApi.GetResponse(action);
        }

        [Route("api/GetUSList")]
        [HttpGet]
        public HttpResponseMessage GetUKList(string group_type, string nameSearch)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                // Web API binds the route to this action by its attribute, not by its method name,
                // so requests to api/GetUSList reach this method.
                return this.service.GetUSList(group_type, nameSearch);

            });
            return RestApi.GetResponse(action);
        }
    }
}
