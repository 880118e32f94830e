/*
 * Serves two authorized POST endpoints under api/TransactionTypeMapping, each wrapping a
 * TransactionTypeService query in a delegate that RestApiHandler.GetResponse turns into the HTTP
 * response, using the handler and service held in instance fields.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.TransactionType;

namespace FenleRex.WelneLix.Controllers.TransactionType
{
    [RoutePrefix("api/TransactionTypeMapping")]
    public class TransactionTypeController : ApiController
    {
        private RestApiHandler RestApi = new RestApiHandler();
        TransactionTypeService service = new TransactionTypeService();

        #region Transaction Type Mapping

        [Authorize]
        [HttpPost]
        [Route("GetCustomQueryForTransactionTypeMapping")]
        public HttpResponseMessage GetCustomQueryForTransactionTypeMapping(CommonParamsDataModelForPost model)
        {
            // The lambda is not run here; the service query executes only when GetResponse calls
            // the delegate.
            var RestApiLogic = new RestApiHandler.ControllerLogic(() =>
            {
                return service.CustomQueryForTransactionTypeMatrix(model.o);
            });
            return RestApi.GetResponse(RestApiLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetCustomQueryForTransactionTypeMappingWithStatus")]
        public HttpResponseMessage GetCustomQueryForTransactionTypeMappingWithStatus(CommonParamsDataModelForPost model)
        {
            var RestApiLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Unlike the endpoint above, model.p1 is passed with model.o, letting the service
                // apply the status this route's name refers to.
                return service.GetCustomQueryForTransactionTypeMappingWithStatus(model.o,model.p1);
            });
            return RestApi.GetResponse(RestApiLogic);
        }
        #endregion
    }
}
