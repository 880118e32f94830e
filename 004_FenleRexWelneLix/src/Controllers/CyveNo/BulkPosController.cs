/*
 * Serves authorized POST endpoints under api/BulkPos and forwards each request to one
 * BulkPosService held by the controller. Every action wraps its work in a
 * RestApiHandler.ControllerLogic delegate and passes it to RestApi.GetResponse, which returns the
 * HttpResponseMessage. Read actions take a CommonParamsOrgDTO and copy its fields into a service
 * model before calling the service: o becomes OrgId, and p1 becomes the record or process id.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Controllers.CyveNo
{    
    [RoutePrefix("api/BulkPos")]
    public class BulkPosController : ApiController
    {
        /// <summary>
        /// Field initializers give each controller instance its own service and handler.
        /// </summary>
        private BulkPosService _BulkPosService = new BulkPosService();
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("SaveHeader")]
        public HttpResponseMessage SaveBulkPosHeader(BulkPosService.BulkPosHeaderModel model)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {
                // Sanitizing happens inside the delegate before SaveHeader, so the service
                // receives the sanitized model.
                DordaTia.Utils.Sanitizer.SanitizeObject(model);
                return _BulkPosService.SaveHeader(model);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBulkPOSDetail")]
        public HttpResponseMessage GetBulkPOSDetail(CommonParamsOrgDTO ReqModel)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {
                var reqModel = new BulkPosService.BulkPosHeaderModel();

                // The conversions run inside the delegate. Any conversion exception therefore
                // surfaces while GetResponse runs the logic, not before it.
                reqModel.OrgId = Convert.ToInt32(ReqModel.o);
                reqModel.BulkPosId = Convert.ToInt32(ReqModel.p1);

                return _BulkPosService.GetBulkPOSDetail(reqModel);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetHeaderRecord")]
        public HttpResponseMessage GetHeaderRecord(CommonParamsOrgDTO ReqModel)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {
                var reqModel = new BulkPosService.BulkPosHeaderModel();

                reqModel.OrgId = Convert.ToInt32(ReqModel.o);
                reqModel.BulkPosId = Convert.ToInt32(ReqModel.p1);

                return _BulkPosService.GetHeaderRecord(reqModel);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetBulkPOSInquiryLookup")]
        public HttpResponseMessage GetBulkPOSInquiryLookup(CommonParamsOrgDTO ReqModel)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {
                var reqModel = new CommonParamsDataModel();

                reqModel.OrgId = Convert.ToInt32(ReqModel.o);
                // The date bounds come from p3 and p4 and are decoded with
                // RestApiHandler.GetDecodedValue. They are kept as decoded values and are not
                // converted to integers.
                reqModel.FromDate = RestApiHandler.GetDecodedValue(ReqModel.p3);
                reqModel.ToDate = RestApiHandler.GetDecodedValue(ReqModel.p4);

                return _BulkPosService.GetBulkPOSInquiryLookup(reqModel);
            });
            return RestApi.GetResponse(logic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("GenerateIllustration")]
        public HttpResponseMessage GenerateIllustration(BulkPosService.BulkPosHeaderModel ReqModel)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {

                // The bound request model goes straight to SaveIllustrationRecords, with no field
                // mapping or sanitizing in this action.
                return _BulkPosService.SaveIllustrationRecords(ReqModel);
            });
            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [Route("UpdateRecord")]
        public HttpResponseMessage UpdateRecord(BulkPosService.BulkPosHeaderModel ReqModel)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {

                // As with GenerateIllustration, the posted model reaches UpdateRecord exactly as
                // bound.
                return _BulkPosService.UpdateRecord(ReqModel);
            });
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("CheckFlag")]
        public HttpResponseMessage CheckFlag(CommonParamsOrgDTO record)
        {
            var logic = new RestApiHandler.ControllerLogic(() => {
                var param = new CommonParamsDataModel();
                param.OrgId = Convert.ToInt32(record.o);
                // Unlike the detail and header lookups, p1 maps to ProcessId here, and the
                // parameters go into a CommonParamsDataModel rather than a BulkPosHeaderModel.
                param.ProcessId = Convert.ToInt32(record.p1);             
                return _BulkPosService.CheckFlag(param);
            });
            return RestApi.GetResponse(logic);
        }
    }
}
