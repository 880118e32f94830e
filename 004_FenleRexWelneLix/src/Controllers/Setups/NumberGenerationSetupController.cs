/*
 * Returns whatever NumberGenerationService.GetTerms yields for a table name taken from the query
 * string, wrapped into an HTTP response by RestApiHandler.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Controllers.Setups
{
    public class NumberGenerationSetupController : ApiController
    {
        private NumberGenerationService _numberGenerationService = new NumberGenerationService();
        [HttpGet]
        [Authorize]
        [Route("api/DB/GetTableColumns")]
        public HttpResponseMessage GetTableColumns(string tableName)
        {
            // Here the handler is created inside the action on each call rather than held as a
            // field.
            var response = new RestApiHandler();
            RestApiHandler.ControllerLogic log = () =>
            {
                return _numberGenerationService.GetTerms(tableName);
            };
            return response.GetResponse(log);
        }
    }
}
