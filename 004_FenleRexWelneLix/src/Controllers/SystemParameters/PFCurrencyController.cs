/*
 * Provides currency data: GetCurrencyDataAll goes through RestApiHandler like the other
 * controllers, while GetExchangeRate builds its own response, serializing the service's DataTable
 * to JSON with status 200, or logging any exception and returning 400 with the exception message
 * as a JSON string.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using FenleRex.WelneLix.Services.SystemParameters;

namespace FenleRex.WelneLix.Controllers.SystemParameters
{
    public class PFCurrencyController : ApiController
    {
        PFCurrencyService service = new PFCurrencyService();

        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/GetCurrencyDataAll")]
        public HttpResponseMessage GetCurrencyDataAll()
        {
            RestApiHandler.ControllerLogic log = () =>
            {
                return service.GetData();
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/GetExchangeRate/{FromCurrency}/{ToCurrency}")]
        public HttpResponseMessage GetExchangeRate(string FromCurrency, string ToCurrency)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                DataTable data = service.GetExchangeRate(FromCurrency, ToCurrency);
                // Json.NET writes a DataTable as an array of row objects keyed by column name, so
                // an empty table gives [].
                response.Content = new StringContent(JsonConvert.SerializeObject(data));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return response;
        }
    }
}
