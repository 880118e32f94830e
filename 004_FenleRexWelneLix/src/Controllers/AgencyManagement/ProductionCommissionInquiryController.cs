/*
 * Exposes authorized inquiry endpoints under api/ProductionCommissionInquiry, backed by a
 * ProductionCommissionInquiryService. Each action wraps its work in a ControllerLogic lambda and
 * passes it to RestApi.GetResponse for the response. GetLookUp decodes its keyed fields and then
 * builds a CommonParamsDataModel, while the two update actions forward a body-bound model
 * unchanged.
 */
using System.Web;
using System.Web.Http;
using FenleRex.WelneLix.Services.AgencyManagement;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models;
using System;
using System.Net.Http;

namespace FenleRex.WelneLix.Controllers.AgencyManagement
{
    [RoutePrefix("api/ProductionCommissionInquiry")]
    public class ProductionCommissionInquiryController : ApiController
    {

        /// <summary>
        /// The service and handler are created with each controller instance and share nothing
        /// between requests.
        /// </summary>
        private ProductionCommissionInquiryService Service = new ProductionCommissionInquiryService();
        private RestApiHandler RestApi = new RestApiHandler();

        #region Production/Commission Inquiry

        // Get Channel|Model|Production Type Data For Multi Select
        [Authorize]
        [HttpPost]
        [Route("GetLookUp")]
        public HttpResponseMessage GetLookUp(CommonParamsDataModelForPost PostModel)
        {
            RestApiHandler.ControllerLogic output = () =>
            {
                // The decoded text replaces PostModel's fields before OrgId is parsed; reversing
                // the order would hand encoded text to Convert.ToInt32 and throw FormatException.
                PostModel.o = RestApiHandler.GetDecodedValue(PostModel.o);
                PostModel.p1 = RestApiHandler.GetDecodedValue(PostModel.p1);
                PostModel.p2 = RestApiHandler.GetDecodedValue(PostModel.p2);

                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(PostModel.o);
                model.FromDate = PostModel.p1;
                model.ToDate = PostModel.p2;

                return Service.GetLookUp(model);
            };

            return RestApi.GetResponse(output);
        }

        // Production/Commission updation; update process flag
        [Authorize]
        [HttpPost]
        [Route("UpdateProcessFlag")]
        public HttpResponseMessage UpdateProductionFlag(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                // The route name UpdateProcessFlag differs from the method name
                // UpdateProductionFlag; clients use the route.
                return Service.UpdateProcessFlag(model);
            };

            return RestApi.GetResponse(output);
        }

        // Production/Commission updation; update Main process
        [Authorize]
        [HttpPost]
        [Route("UpdateMainProcess")]
        public HttpResponseMessage UpdateMainProcess(CommonParamsDataModel model)
        {
            RestApiHandler.ControllerLogic output = () =>
            {

                // The model reaches UpdateMainProcess unchanged; no field is converted or checked
                // in this controller.
                return Service.UpdateMainProcess(model);
            };

            return RestApi.GetResponse(output);
        }
        #endregion

    }
}
