/*
 * Exposes one authorized GET endpoint, api/SettlementType/GetSettlemenMappedUser. It passes the o
 * and p1 query values to SettlementTypeService.GetSettlementMappedUser inside a ControllerLogic
 * delegate and returns whatever RestApi.GetResponse produces for it.
 */
namespace FenleRex.WelneLix.Controllers.ILAS
{
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using FenleRex.DordaTia.Utils;
    using FenleRex.WelneLix.Models.ILAS;
    using FenleRex.WelneLix.Services;
    using FenleRex.WelneLix.Services.ILAS;

    [RoutePrefix("api/SettlementType")]
    public class SettlementTypeController : ApiController
    {
        private RestApiHandler RestApi = new RestApiHandler();
        private SettlementTypeService service = new SettlementTypeService();

        [Authorize]
        [HttpGet]
        [Route("GetSettlemenMappedUser")]
        public HttpResponseMessage GetSettlemenMappedUser(string o, string p1)
        {
            RestApiHandler.ControllerLogic function = delegate
            {
                // Unlike the SMS and email lookups, o and p1 reach the service as received, with
                // no decoding or conversion.
                return service.GetSettlementMappedUser(o, p1);
            };

            return RestApi.GetResponse(function);
        }
    }
}
