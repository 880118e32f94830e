/*
 * Purges a payroll element for an organisation, calendar and pay period through
 * PurgeElementService and returns a fixed confirmation message.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.HCM;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class PurgeElementController : ApiController
    {
        #region Delete
        private RestApiHandler RestApi = new RestApiHandler();
        private PurgeElementService Service = new PurgeElementService();
        [Authorize]
        [HttpPost]
        [Route("api/PurgeElement/Delete")]
        public HttpResponseMessage Delete(string OrgId, string ElementID, string PayRollCalanderID, string PayPeriodsDatesID)
        {
            var Logic = new RestApiHandler.ControllerLogic(() =>
            {
                // Although this is a POST, the four simple parameters bind from the query string;
                // the message is returned whenever PurgeElement finishes without throwing.
                Service.PurgeElement(OrgId, ElementID, PayRollCalanderID, PayPeriodsDatesID);
                return "Element Deleted Successfuly";
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion Delete
    }
}
