/*
 * Serves investment endpoints under the literal prefix api/INVCommonController, so a route reads,
 * for example, api/INVCommonController/GetCompany. Lookup actions convert the o, a and code slots
 * with the ToInt32 extension into a CommonParamsDataModel and keep dates as strings. Save, update
 * and ticker actions forward the bound model as posted, and the parameterless reads call the
 * service directly. Every action wraps its INVCommonService call in a delegate for
 * RestApi.GetResponse.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.Investment;
using FenleRex.WelneLix.Services.Investment;

namespace FenleRex.WelneLix.Controllers.Investment
{
    [RoutePrefix("api/INVCommonController")]

    public class INVCommonController : ApiController
    {
        /// <summary>
        /// Web API creates a controller per request, so each request is backed by a fresh
        /// INVCommonService.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        INVCommonService Service = new INVCommonService();

        [Authorize]
        [HttpPost]
        [Route("GetMaturityLookUp")]
        public HttpResponseMessage GetMaturityLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel chequeData = new CommonParamsDataModel();
                chequeData.OrgId = record.o.ToInt32();
                chequeData.AppId = record.a.ToInt32();
                // p1 and p2 form a from/to date range passed as strings; no ordering or format
                // check is made before the service call.
                chequeData.FromDate = record.p1;
                chequeData.ToDate = record.p2;

                return Service.GetMaturityLookUp(chequeData);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetTFCPaymentLookUp")]
        public HttpResponseMessage GetTFCPaymentLookUp(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel chequeData = new CommonParamsDataModel();
                chequeData.OrgId = record.o.ToInt32();
                chequeData.AppId = record.a.ToInt32();
                // Uses the same o/a/p1/p2 mapping as GetMaturityLookUp and differs only in the
                // service method called.
                chequeData.FromDate = record.p1;
                chequeData.ToDate = record.p2;

                return Service.GetTFCPaymentLookUp(chequeData);
            };

            return RestApi.GetResponse(Do);
        }

        /// <summary>
        /// Declared as POST but takes no body or parameters, so the request only triggers the call
        /// to GetCompanyData.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetCompanyData")]
        public HttpResponseMessage GetCompanyData()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.GetCompanyData();
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCompany")]
        public HttpResponseMessage GetCompany(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                CommonParamsDataModel chequeData = new CommonParamsDataModel();
                chequeData.OrgId = record.o.ToInt32();
                // p1 is the company code, converted to int; no application id is set for this
                // lookup.
                chequeData.COMPANYCODE = record.p1.ToInt32();

                return Service.GetCompany(chequeData);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveOrderDetails")]
        public HttpResponseMessage SaveOrderDetails(CommonParamsDataModel record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // The posted model is forwarded whole, and the service's return value becomes the
                // response payload, as in UpdateOrderDetails.
                return Service.SaveOrderDetails(record);
            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("UpdateOrderDetails")]
        public HttpResponseMessage UpdateOrderDetails(CommonParamsDataModel record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {

                return Service.UpdateOrderDetails(record);

            };
            return RestApi.GetResponse(Do);
        }

        /// <summary>
        /// The order number and org id come from the URL path: a GET to
        /// api/INVCommonController/42/Delete/7 yields orderNo 42 and ORG_ID "7". A non-numeric
        /// first segment cannot bind to the int orderNo, while ORG_ID is passed on as an
        /// unconverted string.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("{orderNo}/Delete/{ORG_ID}")]
        public HttpResponseMessage DeleteOrderDetails(int orderNo, string ORG_ID)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.DeleteOrderDetails(orderNo, ORG_ID);
            };
            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAssetTypeData")]
        public HttpResponseMessage GetAssetTypeData()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // This and the following parameterless GET actions send no input to the service;
                // the request carries only the route.
                return Service.GetAssetTypeData();

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("GetFundKeysFiltered")]
        public HttpResponseMessage GetFundKeysFiltered()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.GetFundKeysFiltered();

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("GetFundKeysAll")]
        public HttpResponseMessage GetFundKeysAll()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.GetFundKeysAll();

            };

            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("GetPFPortfolioHeaderDataAll")]
        public HttpResponseMessage GetPFPortfolioHeaderDataAll()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.GetPFPortfolioHeaderDataAll();
            };
            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveTicker")]
        public HttpResponseMessage SaveTicker(CommonParamsDataModel record)
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // Forwards the posted CommonParamsDataModel unchanged, like SaveOrderDetails.
                return Service.SaveTicker(record);
            };
            return RestApi.GetResponse(Do);
        }

         [Authorize]
        [HttpGet]
        [Route("GetDetails")]
        public HttpResponseMessage GetDetails()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                return Service.GetDetails();
            };
            return RestApi.GetResponse(Do);
        }

        [Authorize]
        [HttpGet]
        [Route("GetOrderDetails")]
        public HttpResponseMessage GetOrderDetails()
        {
            RestApiHandler.ControllerLogic Do = delegate
            {
                // Unlike DeleteOrderDetails, no order number is taken here, so the service is
                // called without any key.
                return Service.GetOrderDetails();
            };
            return RestApi.GetResponse(Do);
        }



    }
}
