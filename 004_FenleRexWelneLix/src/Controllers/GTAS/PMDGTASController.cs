/*
 * Creates a policy from a quotation. The organisation, product and quotation ids are taken from
 * the posted PMDInputDataModel and passed to the static PMDServiceGT.CreatePolicy. Its result is
 * returned through RestApiHandler.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GTAS;
using FenleRex.WelneLix.Services.GTAS;
using FenleRex.WelneLix.CalvoVio;
using System.Web;



namespace FenleRex.WelneLix.Controllers.GTAS
{
    [RoutePrefix("api/PMDGTAS")]
    public class PMDGTASController : ApiController
    {

        private PMDServiceGT Service = new PMDServiceGT();

        private RestApiHandler RestApi = new RestApiHandler();
        
        [Authorize]
        [HttpPost]
        [Route("CreatePolicy")]
        public HttpResponseMessage CreatePolicy([FromBody]PMDInputDataModel record)
        {
            RestApiHandler.ControllerLogic ctrl = () =>
            {
                // The call goes through the PMDServiceGT type rather than through the Service
                // instance field. Whatever CreatePolicy returns becomes the response payload.
                var result = PMDServiceGT.CreatePolicy(record.OrgId, record.ProductId, record.QuotationId);

                return result;
            };
            return RestApi.GetResponse(ctrl);
        }

    }
}
