/*
 * Serves one GET route that passes a keyword and a user id, both taken from the URL path, to
 * WebCrawlerTestService.GetCrawlerData. It returns that result through RestApiHandler.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.AML;

namespace FenleRex.WelneLix.Controllers.AML
{
    public class WebCrawlerTestController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        WebCrawlerTestService service = new WebCrawlerTestService();


        /// <summary>
        /// Both segments are required by the template, so a request that leaves one out does not
        /// match this route.
        /// </summary>
        [Route("api/GetCrawlingData/{Keyword}/{UserId}")]
        [HttpGet]
        public HttpResponseMessage GetCrawlerData(string Keyword, string UserId)
        {
            var action = new RestApiHandler.ControllerLogic(() =>
            {
                var result = this.service.GetCrawlerData(Keyword, UserId);
                return result;
            });
            return RestApi.GetResponse(action);
        }
    }
}
