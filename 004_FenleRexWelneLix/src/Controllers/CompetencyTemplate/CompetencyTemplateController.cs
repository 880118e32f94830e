/*
 * Serves competency template data to authenticated callers through two GET endpoints. Each
 * endpoint passes the query value o straight to the competency template service. The service call
 * is wrapped in a ControllerLogic delegate and handed to RestApiHandler.GetResponse, which builds
 * the HttpResponseMessage from it.
 */
using System.Security.Principal;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using System.Web.Http.Controllers;
using System.Web.Security;
using FenleRex.WelneLix.Services.ObjectiveTemplate;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Models;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Services.CompetencyTemplate;

namespace FenleRex.WelneLix.Controllers.CompetencyTemplate
{
    public class CompetencyTemplateController : ApiController
    {
        /// <summary>
        /// Field initializers run each time the controller is constructed, so every controller
        /// instance gets its own service and handler.
        /// </summary>
        CompetetncyTemplateService Service = new CompetetncyTemplateService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/CompetencyTemplate/GetDataForTable")]
        public HttpResponseMessage GetDataForTable(string o)
        {
            // The service call is not made here; it is packaged as a delegate for
            // RestApi.GetResponse to receive.
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetDataForTable(o);
            }); return RestApi.GetResponse(cLogic);
        }
        /// <summary>
        /// The parameter o has no default, so Web API selects this action only when o is present in
        /// the query string.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/CompetencyTemplate/GetRatingScalesForDisplay")]
        public HttpResponseMessage GetRatingScalesForDisplay(string o)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetRatingScalesForDisplay(o);
            }); return RestApi.GetResponse(cLogic);
        }
    }

    
}
