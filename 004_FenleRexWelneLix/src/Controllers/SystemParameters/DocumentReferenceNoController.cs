/*
 * Returns a document reference number for a header code at api/DB/GetReferenceNo: the delegate
 * calls the private MakeReferenceNo, which fetches the number from DocumentReferenceService.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.SystemParameters;

namespace FenleRex.WelneLix.Controllers.SystemParameters
{
    public class DocumentReferenceNoController : ApiController
    {
        RestApiHandler RestApi = new RestApiHandler();
        DocumentReferenceService service = new DocumentReferenceService();

        [HttpGet]
        [Route("api/DB/GetReferenceNo")]
        public HttpResponseMessage GetReferenceNo(string headerCode)
        {
            RestApiHandler.ControllerLogic log = () => {
                return MakeReferenceNo(headerCode);
            };
            return RestApi.GetResponse(log);
        }


        /// <summary>
        /// The service result is returned unchanged, so any formatting of the number is done inside
        /// DocumentReferenceService.
        /// </summary>
        private string MakeReferenceNo(string headerCode)
        {
            var docNo = service.GetReferenceNo(headerCode);
            
            
            return docNo;
        }

    }
}
