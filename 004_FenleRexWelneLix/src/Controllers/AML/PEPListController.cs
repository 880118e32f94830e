/*
 * Exposes the PEP list through PEPListService. The POST route asks the service to parse the list
 * and maps its boolean result to a fixed message. The GET route returns the service's list for an
 * optional name search. Both hand a ControllerLogic delegate to RestApiHandler.GetResponse, which
 * produces the HttpResponseMessage.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class PEPListController : ApiController
    {

        RestApiHandler RestApi = new RestApiHandler();
        PEPListService service = new PEPListService();

        [Route("api/ParsePEPList")]
        [HttpPost]
        public HttpResponseMessage ParsePEPList()
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.ParsePEPList();
                // Only the text of the returned message separates a failed parse from a successful
                // one; no status is chosen here.
                if (result)
                    return "XML Converted SuccessFully!";
                else
                    return "Something Went Wrong!";

            });
            return RestApi.GetResponse(action);
        }

        [Route("api/GetPEPList")]
        [HttpGet]
        public HttpResponseMessage GetPEPList(string nameSearch)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                return this.service.GetPEPList(nameSearch);
            });
            return RestApi.GetResponse(action);
        }
    }
}
