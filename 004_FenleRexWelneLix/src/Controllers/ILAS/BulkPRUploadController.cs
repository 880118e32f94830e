/*
 * Exposes two authorized POST endpoints under api/BulkPR for a bulk PR header. One saves a posted
 * header model. The other reads one back by organisation id and header id. Each action wraps its
 * work in a RestApiHandler.ControllerLogic delegate and returns whatever HttpResponseMessage
 * RestApi.GetResponse produces for it.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia;
namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/BulkPR")]
    public class BulkPRUploadController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request by default, so this service and handler
        /// belong to one request only.
        /// </summary>
        BulkPRUploadService _BulkPRService = new BulkPRUploadService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("SaveHeader")]
        public HttpResponseMessage SaveBulkPosHeader(BulkPRUploadService.BulkPRHeaderModel model)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                // SanitizeObject's return value is not used. It runs before SaveHeader, so the
                // service receives the model as it stands after sanitizing.
                Sanitizer.SanitizeObject(model);
                return _BulkPRService.SaveHeader(model);
            });

            return RestApi.GetResponse(objControllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHeaderRecord")]
        public HttpResponseMessage GetHeaderRecord(CommonParamsOrgDTO ReqModel)
        {
            RestApiHandler.ControllerLogic objControllerLogic = new RestApiHandler.ControllerLogic(delegate ()
            {
                BulkPRUploadService.BulkPRHeaderModel EventModel = new BulkPRUploadService.BulkPRHeaderModel();
                // o and p1 are converted as received, without GetDecodedValue. A null converts to
                // 0, while empty or non-numeric text throws FormatException.
                EventModel.OrgId = Convert.ToInt32(ReqModel.o);
                EventModel.BulkPRId = Convert.ToInt32(ReqModel.p1);
                return _BulkPRService.GetHeaderRecord(EventModel);
            });

            return RestApi.GetResponse(objControllerLogic);
        }
    }
}
