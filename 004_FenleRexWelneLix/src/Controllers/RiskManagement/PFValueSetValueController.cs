/*
 * Serves the values that belong to one value set. The two GET routes carry ValueSetID as a URL
 * segment and pass it to service.GetActiveData or service.GetData. The POST route passes a
 * PFValueSetValue to service.Save. Each result goes through RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;

using FenleRex.WelneLix.Services.RiskManagement;
using FenleRex.WelneLix.Models.RiskManagement;


namespace FenleRex.WelneLix.Controllers.RiskManagement
{
    public class PFValueSetValueController : ApiController
    {
        PFValueSetValueService service = new PFValueSetValueService();
        RestApiHandler RestApi = new RestApiHandler();

        /// <summary>
        /// The {ValueSetID} placeholder binds to the int parameter, so a request to
        /// api/RiskManagement/7/GetValueSetValueData calls service.GetActiveData(7).
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/{ValueSetID}/GetValueSetValueData")]
        public HttpResponseMessage GetValueSetValueData(int ValueSetID)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                return service.GetActiveData(ValueSetID);
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/{ValueSetID}/GetValueSetValueDataAll")]
        public HttpResponseMessage GetValueSetValueDataAll(int ValueSetID)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                return service.GetData(ValueSetID);
            };
            return RestApi.GetResponse(res);
        }

        /// <summary>
        /// The C# name SaveValueSet is the same as in PFValueSetController; only the route
        /// SaveValueSetValue keeps the two endpoints apart.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/SaveValueSetValue")]
        public HttpResponseMessage SaveValueSet(PFValueSetValue record)
        {
            RestApiHandler.ControllerLogic res = () =>
            {
                service.Save(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(res);
        }
    }
}
