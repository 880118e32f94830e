/*
 * Exposes one authenticated GET endpoint that passes the o, a and p1 query strings unchanged to
 * AlterationTypeService.GetAlterationMappedUser, wrapped in a ControllerLogic delegate that
 * RestApi.GetResponse turns into the HTTP response.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/AlterationType")]
    public class AlterationTypeController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        AlterationTypeService service = new AlterationTypeService();

        [Authorize]
        [HttpGet]
        [Route("GetAlterationMappedUser")]
        public HttpResponseMessage GetAlterationMappedUser(string o, string a, string p1)
        {
            // The service call is deferred inside the delegate. Nothing is parsed, so the strings
            // reach the service exactly as sent.
            RestApiHandler.ControllerLogic Do = delegate
            {
                return service.GetAlterationMappedUser(o, a, p1);
            };
            return RestApi.GetResponse(Do);
        }
    }
}
