/*
 * Returns objective template data to authenticated callers through three GET endpoints. The table
 * data and rate formula endpoints take no input, while the rating scales endpoint passes the query
 * value o to the service. Every call is wrapped in a ControllerLogic delegate that
 * RestApiHandler.GetResponse turns into the HTTP response.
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

namespace FenleRex.WelneLix.Controllers.ObjectiveTemplate
{
    public class ObjectiveTemplateController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service and handler when it is constructed.
        /// </summary>
        ObjectiveTemplateService Service = new ObjectiveTemplateService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/ObjectiveTemplate/GetDataForTable")]
        public HttpResponseMessage GetDataForTable()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetDataForTable();
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/ObjectiveTemplate/GetRateFormulaForDisplay")]
        public HttpResponseMessage GetRateFormulaForDisplay()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetRateFormulaForDisplay();
            }); return RestApi.GetResponse(cLogic);
        }
        [Authorize]
        [HttpGet]
        [Route("api/ObjectiveTemplate/GetRatingScalesForDisplay")]
        public HttpResponseMessage GetRatingScalesForDisplay(string o)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetRatingScalesForDisplay(o);
            }); return RestApi.GetResponse(cLogic);
        }

    }

}
