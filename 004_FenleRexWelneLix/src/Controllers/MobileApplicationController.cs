/*
 * Exposes authorized POST endpoints under api/MobileApplication that read rates, cover multiples,
 * form details, categories, products, payment modes, general parameters and alert data for a
 * mobile client. Each action takes simple values bound from the query string and wraps a single
 * MobileApplicationService call in a RestApiHandler.ControllerLogic delegate. GetResponse then
 * runs that delegate and builds the HTTP response. The service and handler are fields created with
 * each controller instance, and Web API builds a new instance per request, so nothing carries over
 * between calls.
 */
namespace FenleRex.WelneLix.Controllers
{
    using System.Net.Http;
    using System.Web.Http;
    using FenleRex.DordaTia.Utils;
    using FenleRex.BelvaVia.Models;
    using FenleRex.WelneLix.Models;
    using FenleRex.WelneLix.Services;

    [RoutePrefix("api/MobileApplication")]
    public class MobileApplicationController : ApiController
    {
        /// <summary>
        /// Each action only forwards its arguments to this service and returns what the service
        /// gives back.
        /// </summary>
        private MobileApplicationService Service = new MobileApplicationService();
        private RestApiHandler RestApi = new RestApiHandler();


        [Authorize]
        [HttpPost]
        [Route("GetContributionRate")]
        public HttpResponseMessage GetContributionRate(int OrgId, int MainProductCode,int SubProductCode)
        {
            // Although the route is POST, these int parameters are simple types that Web API binds
            // from the query string. All three must be present for the action to be selected,
            // because an int cannot be left null.
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {                 
                    return this.Service.GetContributionRate(OrgId,MainProductCode,SubProductCode);                
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCoverMultiple")]
        public HttpResponseMessage GetCoverMultiple(int OrgId, int SubProductCode,int age)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                // The age value is forwarded as received, with no range check in this controller.
                return this.Service.GetCoverMultiple(OrgId, SubProductCode, age);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFaceValueRate")]
        public HttpResponseMessage GetFaceValueRate(int OrgId, int MainProductCode, int SubProductCode)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                    return this.Service.GetFaceValueRate(OrgId, MainProductCode, SubProductCode);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFormDetails")]
        public HttpResponseMessage GetFormDetails(int OrgId, string ContainerId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {                 
                    // GetFormDetails takes a CommonParamsDataModel rather than separate values, so
                    // OrgId and ContainerId are copied into a new one; its other members keep
                    // their defaults.
                    CommonParamsDataModel cmnParamsDataModel = new CommonParamsDataModel();
                    cmnParamsDataModel.OrgId = OrgId;
                    cmnParamsDataModel.ContainerId = ContainerId;
                    return this.Service.GetFormDetails(cmnParamsDataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCategories")]
        public HttpResponseMessage GetCategories(int OrgId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                // The route name differs from the service method, which is GetOrgCategories.
                return this.Service.GetOrgCategories(OrgId);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetProductByCategories")]
        public HttpResponseMessage GetProductByCategories(int OrgId, string CategoryId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                // CategoryId arrives as a string here, while the product codes in other actions
                // are ints.
                return this.Service.GetProductByCategories(OrgId, CategoryId);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetPaymentMode")]
        public HttpResponseMessage GetPaymentMode(int OrgId, int AppId, int SubProductCode)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                // The three ids are forwarded in the same order as they are received.
                return this.Service.GetPaymentMode(OrgId, AppId,SubProductCode);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetFromGeneralParameter")]
        public HttpResponseMessage GetFromGeneralParameter(int OrgId, int AppId, string SetupName)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {               
                    // SetupName is passed as given; the service determines which general parameter
                    // it selects.
                    return this.Service.GetFromGeneralParameter(OrgId, AppId, SetupName);                
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetAlertModal")]
        public HttpResponseMessage GetAlertModal(int OrgId, string CategoryId)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() => {
                // Takes the same OrgId and CategoryId pair as GetProductByCategories but asks the
                // service for alert data instead.
                return this.Service.GetAlertModal(OrgId, CategoryId);
            });
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
