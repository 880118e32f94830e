/*
 * Accepts a posted PostingDataModel on an authorized route, passes it to
 * POSService.SendToQuotation and returns a fixed success string through RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class POSController : ApiController
    {
        POSService Service = new POSService();
        RestApiHandler RestApi = new RestApiHandler();

        [HttpPost]
        [Authorize]
        [Route("api/POS/SendToQuotation")]
        public HttpResponseMessage PostDocument(PostingDataModel record)
        {
            // The message is reached only after SendToQuotation returns, so a call that throws
            // never produces this text.
            RestApiHandler.ControllerLogic res = () => {
                Service.SendToQuotation(record);
                return "Quotation Created Successfully";
            };
            return RestApi.GetResponse(res);
        }
    }
}
