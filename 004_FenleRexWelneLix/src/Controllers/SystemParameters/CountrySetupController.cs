/*
 * Serves country, state and city setup data through CountrySetupService. GET actions return the
 * country list, the setup grid, the states of a country and the cities of a state; authorized POST
 * actions save the country setup and save, update or delete single state and city records. Every
 * action passes its service call as a ControllerLogic delegate to RestApiHandler.GetResponse, and
 * write actions answer with fixed confirmation text instead of the stored record.
 */
using System.Data;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.SystemParameters;
using FenleRex.WelneLix.Services.SystemParameters;

namespace FenleRex.WelneLix.Controllers.SystemParameters
{
    public class CountrySetupController : ApiController
    {
        CountrySetupService service = new CountrySetupService();

        RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/RiskManagement/GetCountries")]
        public HttpResponseMessage GetCountries()
        {
            // GetCountries and GetAllCountries both call service.GetAllCountries, so the two
            // routes return the same data.
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetAllCountries();
            };
            return RestApi.GetResponse(log);
        }

        [HttpGet]
        [Route("api/RiskManagement/GetAllCountries")]
        public HttpResponseMessage GetAllCountries()
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetAllCountries();
            };
            return RestApi.GetResponse(log);
        }

        [HttpGet]
        [Route("api/RiskManagement/GetCountrySetupDataAll")]
        public HttpResponseMessage GetCountrySetupDataAll()
        {
            // The setup grid comes from service.GetData, a separate call from the country list
            // above.
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetData();
            };
            return RestApi.GetResponse(log);
        }

        /// <summary>
        /// Whether Save inserts or updates the CountrySetup record is decided in the service; this
        /// action only forwards the body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/SaveCountrySetup")]
        public HttpResponseMessage SaveCountrySetup(CountrySetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.Save(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }
        /// <summary>
        /// This action answers the SaveCity route with a CitySetup body, while the second SaveStae
        /// below answers SaveStae with a StateSetup body; Web API matches on the Route attribute,
        /// so the shared C# name does not clash.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/SaveCity")]
        public HttpResponseMessage SaveStae(CitySetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.SaveCity(record);
                return "City Data Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }

        /// <summary>
        /// City and state update and delete actions all take the full setup model in the body, so a
        /// client sends the same shape for every write on that entity.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/UpdateCity")]
        public HttpResponseMessage UpdateCity(CitySetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.UpdateCIty(record);
                return "City Updated Successfully";
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/DeleteCity")]
        public HttpResponseMessage DeleteCity(CitySetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.DeleteCity(record);
                return "City Deleted Successfully";
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/SaveStae")]
        public HttpResponseMessage SaveStae(StateSetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.SaveState(record);
                return "State Saved Successfully";
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/UpdateState")]
        public HttpResponseMessage UpdateStae(StateSetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.UpdateState(record);
                return "Updated Successfully";
            };
            return RestApi.GetResponse(log);
        }


        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/DeleteState")]
        public HttpResponseMessage DeleteStae(StateSetup record)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                service.DeleteStae(record);
                return "Deleted Successfully";
            };
            return RestApi.GetResponse(log);
        }

        /// <summary>
        /// CountryCode is bound from the query string, for example GetStates?CountryCode=X, and
        /// passed unchanged to service.GetStates.
        /// </summary>
        [HttpGet]
        [Route("api/RiskManagement/GetStates")]
        public HttpResponseMessage GetStates(string CountryCode)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetStates(CountryCode);
            };
            return RestApi.GetResponse(log);
        }

        /// <summary>
        /// StateCode binds as an int, so the query value must be numeric, as in
        /// GetCities?CountryCode=X&amp;StateCode=3; both values are passed together to
        /// service.GetCities.
        /// </summary>
        [HttpGet]
        [Route("api/RiskManagement/GetCities")]
        public HttpResponseMessage GetCities(string CountryCode, int StateCode)
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetCities(CountryCode, StateCode);
            };
            return RestApi.GetResponse(log);
        }

    }
}
