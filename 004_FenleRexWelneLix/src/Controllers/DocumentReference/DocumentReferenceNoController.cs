/*
 * Returns a reference number for a header code over HTTP GET. The headerCode query value goes to
 * DocumentReferenceService.GetReferenceNo, and the string it returns is the result of the delegate
 * handed to RestApi.GetResponse.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.DocumentReference;

namespace FenleRex.WelneLix.Controllers.DocumentReference
{
    public class DocumentReferenceNoController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        DocumentReferenceService service = new DocumentReferenceService();

        [HttpGet]
        [Route("api/DB/GetReferenceNo")]
        public HttpResponseMessage GetReferenceNo(string headerCode)
        {
            // The lookup is wrapped in a ControllerLogic delegate, and RestApi.GetResponse builds
            // the HttpResponseMessage from that delegate.
            RestApiHandler.ControllerLogic res = () =>
            {
                return MakeReferenceNo(headerCode);
            };
            return RestApi.GetResponse(res);
        }


        private String MakeReferenceNo(string headerCode)
        {
            return service.GetReferenceNo(headerCode);
        }




    }
}
