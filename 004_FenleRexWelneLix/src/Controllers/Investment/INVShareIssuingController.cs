/*
 * Serves one authenticated POST endpoint under api/INVShareIssuing. It copies the o, a and p1
 * slots into a ShareIssuing model and returns the result of
 * ShareIssuingService.GetShareIssuingAddress through RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.Investment;
using FenleRex.WelneLix.Services.Investment;

namespace FenleRex.WelneLix.Controllers.Investment
{
    [RoutePrefix("api/INVShareIssuing")]

    public class INVShareIssuingController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        ShareIssuingService Service = new ShareIssuingService();

        [Authorize]
        [HttpPost]
        [Route("GetShareIssuingAddress")]
        public HttpResponseMessage GetShareIssuingAddress(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                ShareIssuing reminder = new ShareIssuing();
                // ORG_ID, APPLICATION_ID and CompanyCode receive the raw strings. Unlike the
                // INVCommon lookups, no integer conversion happens here, so non-numeric values
                // reach the service unchanged.
                reminder.ORG_ID = record.o;
                reminder.APPLICATION_ID = record.a;
                reminder.CompanyCode = record.p1;

                return Service.GetShareIssuingAddress(reminder);
            };

            return RestApi.GetResponse(Do);
        }
    }
}
