/*
 * Returns position setup data for an organisation and the locations mapped to it, each through one
 * PositionSetupService call wrapped for RestApiHandler.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.DordaTia.Utils;
namespace FenleRex.WelneLix.Controllers.HCM
{
    public class PositionSetupController : ApiController
    {
        private PositionSetupService Service = new PositionSetupService();
        private RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpGet]
        [Route("api/PositionSetup/GetData/{ORG_ID}")]
        public HttpResponseMessage GetData(string ORG_ID)
        {
           
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // ORG_ID comes from the URL segment, so api/PositionSetup/GetData/12 passes "12".
                return Service.GetData(ORG_ID);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/PositionSetup/GetMappedLocation")]
        public HttpResponseMessage GetMappedLocation(string o, string org)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // Both o and org come from the query string and are forwarded as strings in that
                // order.
                return Service.GetMappedLocation(o, org);
            });
            return RestApi.GetResponse(Logic);
        }
    }
}
