/*
 * Accepts a posted TakafulRateDataModel at api/TakafulRate/SaveAll and passes it to
 * TakafulRateService.Save through RestApiHandler, answering with a fixed confirmation string.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using FenleRex.WelneLix.Services.SystemParameters;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Controllers.CyveNo
{
    public class TakafulRateController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        TakafulRateService Service = new TakafulRateService();

        [HttpPost]
        [Authorize]
        [Route("api/TakafulRate/SaveAll")]
        public HttpResponseMessage CreatePolicy(TakafulRateDataModel record)
        {
            RestApiHandler.ControllerLogic log = () => {
                // Save returns nothing that is used here, so every successful call gets the same
                // text; the outcome only differs if Save throws and GetResponse turns that into
                // its own reply.
                Service.Save(record);
                return "Rates Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }
    }
}
