/*
 * Exposes the NACTA list over two routes backed by NACTAListService. The POST asks the service to
 * parse the list and turns its boolean result into a fixed message. The GET passes the name search
 * to the service's GetList. Each action is wrapped in a ControllerLogic delegate, and
 * RestApiHandler.GetResponse builds the HTTP reply from it.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;


namespace FenleRex.WelneLix.Controllers.AML
{
    public class NACTAListController:ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        NACTAListService service = new NACTAListService();

        [Route("api/ParseNACTAList")]
        [HttpPost]
        public HttpResponseMessage ParseNACTAList()
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.ParseNACTAList();
                // A false result is reported only through this text, so callers must read the
                // message body to tell success from failure.
                if (result)
                    return "XML Converted SuccessFully!";
                else
                    return "Something Went Wrong!";

            });
            return RestApi.GetResponse(action);
        }

        [Route("api/GetNACTAList")]
        [HttpGet]
        public HttpResponseMessage GetNACTAList(string nameSearch)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                return this.service.GetList(nameSearch);
            });
            return RestApi.GetResponse(action);
        }
    }
}
