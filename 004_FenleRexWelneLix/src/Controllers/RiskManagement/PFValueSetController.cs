/*
 * Serves value set records for risk management on authorized routes. Two GET endpoints return
 * service.GetActiveData or service.GetData unchanged. A POST endpoint passes a PFValueSet to
 * service.Save and answers with a fixed message. All three run their body through
 * RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;

using FenleRex.WelneLix.Services.RiskManagement;
using FenleRex.WelneLix.Models.RiskManagement;


namespace FenleRex.WelneLix.Controllers.RiskManagement
{
    public class PFValueSetController : ApiController
    {

        PFValueSetService service = new PFValueSetService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/GetValueSetData")]
        public HttpResponseMessage GetValueSetData()
        {
            // PFValueSetService decides what GetActiveData returns; this action adds no filtering
            // of its own.
            RestApiHandler.ControllerLogic res = () => {
                return service.GetActiveData();
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpGet]
        [Route("api/RiskManagement/GetValueSetDataAll")]
        public HttpResponseMessage GetValueSetDataAll()
        {
            RestApiHandler.ControllerLogic res = () => {
                return service.GetData();
            };
            return RestApi.GetResponse(res);
        }

        [Authorize]
        [HttpPost]
        [Route("api/RiskManagement/SaveValueSet")]
        public HttpResponseMessage SaveValueSet(PFValueSet record)
        {
            // The success text is returned only after Save completes without throwing.
            RestApiHandler.ControllerLogic res = () => {
                service.Save(record);
                return "Saved Successfully";
            };
            return RestApi.GetResponse(res);
        }

    }
}
