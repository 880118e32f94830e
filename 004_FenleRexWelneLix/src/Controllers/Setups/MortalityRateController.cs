/*
 * Adds, updates and deletes mortality rate records through three authorized POST actions, each
 * handing the posted MortalityRateModel to the matching MortalityRateService method. The service
 * call runs inside a ControllerLogic delegate passed to RestApiHandler.GetResponse, and the reply
 * is fixed text rather than the stored record.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Controllers.Setups
{
    public class MortalityRateController : ApiController
    {

        /// <summary>
        /// Both the service and the handler are instance fields, so each controller instance, which
        /// Web API creates per request, gets its own pair.
        /// </summary>
        MortalityRateService Service = new MortalityRateService();

        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("api/Mortality/SaveMortality")]
        public HttpResponseMessage SaveMortality(MortalityRateModel record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                // The whole posted model reaches the service; which of its fields identify or
                // change the row is decided inside MortalityRateService.
                Service.AddMortaility(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }


        [Authorize]
        [HttpPost]
        [Route("api/Mortality/UpdateMortality")]
        public HttpResponseMessage UpateMortality(MortalityRateModel record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                Service.UpdateMortaility(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/Mortality/DeleteMortality")]
        public HttpResponseMessage DeleteMortality(MortalityRateModel record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                Service.DeleteMortaility(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }

    }
}
