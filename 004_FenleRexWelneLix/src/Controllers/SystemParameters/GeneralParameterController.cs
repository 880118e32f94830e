/*
 * Returns general parameter data for a setup name and application id read from the query string,
 * as in api/GenerlaParameter/GetData?SetupName=X&AppId=1.
 */
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.SystemParameters;

namespace FenleRex.WelneLix.Controllers.SystemParameters
{
    public class GeneralParameterController : ApiController
    {
        GeneralParameterService Service = new GeneralParameterService();
        RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpGet]
        [Route("api/GenerlaParameter/GetData")]
        public System.Net.Http.HttpResponseMessage GetData(string SetupName,int AppId)
        {
            RestApiHandler.ControllerLogic res = () => {
                // The arguments reach Service.GetData in the order AppId, SetupName, which is the
                // reverse of the action's parameter list.
                return Service.GetData(AppId, SetupName);
            };
            return RestApi.GetResponse(res);
        }
    }
}
