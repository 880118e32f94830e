/*
 * Exposes two authorized PMD endpoints: a GET that returns a mortality chart for an organisation
 * and chart type, and a POST that creates a policy document from a posted DocumentHeaderModel.
 * Each action wraps its service call in a RestApiHandler.ControllerLogic delegate and hands it to
 * GetResponse, which builds the HTTP response from whatever the delegate returns.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.SystemParameters;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Controllers.CyveNo
{
    public class PMDController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        PMDService Service = new PMDService();


        [Authorize]
        [HttpGet]
        [Route("api/PMD/GetMortalityChart")]
        public HttpResponseMessage GetMortalityChart(string org, string chart_type)
        {
            RestApiHandler.ControllerLogic log = () => {
                return Service.GetMortalityChart(org, chart_type);
            };
            return RestApi.GetResponse(log);
        }

        [Authorize]
        [HttpPost]
        [Route("api/PMD/CreatePolicy")]
        public HttpResponseMessage CreatePolicy(DocumentHeaderModel record)
        {
            RestApiHandler.ControllerLogic log = () => {
                var doc_no =  Service.CreatePolicy(record);
                // The number returned by CreatePolicy only appears inside this success text, so a
                // client has to read it out of the message.
                return "PMD Document Created Successfully with Ref. No. " + doc_no;
            };
            return RestApi.GetResponse(log);
        }
    }
}
