/*
 * Exposes two authorized POST endpoints under api/CommonParamsTravel that copy IDs from a
 * CommonParamsOrgDTO into a CommonParamsDataModel and pass it to CommonParamsTravelService. Each
 * endpoint wraps its work in a delegate, and RestApiHandler.GetResponse runs that delegate and
 * builds the HTTP response.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Controllers
{
    [RoutePrefix("api/CommonParamsTravel")]
    public class CommonParamsTravelController : ApiController
    {
        /// <summary>
        /// Both fields are created with the controller instance and shared by its two actions.
        /// </summary>
        private CommonParamsTravelService Service = new CommonParamsTravelService();
        private RestApiHandler RestApi = new RestApiHandler();
        [Authorize]
        [HttpPost]
        [Route("GetBenefits")]
        public HttpResponseMessage GetBenefits(CommonParamsOrgDTO cModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModel config = new CommonParamsDataModel();
                // Convert.ToInt32 turns a missing value into 0 and throws FormatException on
                // non-numeric text, inside the delegate.
                config.OrgId = Convert.ToInt32(cModel.o);
                // Here BranchId comes from p1, while CustomPlanBenefitQuery reads it from b and
                // passes p1 through unchanged.
                config.BranchId = Convert.ToInt32(cModel.p1);
                return Service.GetBenefits(config);
            };

            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("CustomPlanBenefitQuery")]
        public HttpResponseMessage CustomPlanBenefitQuery(CommonParamsOrgDTO cModel)
        {
            RestApiHandler.ControllerLogic controllerLogic = delegate
            {
                CommonParamsDataModel config = new CommonParamsDataModel();
                config.OrgId = Convert.ToInt32(cModel.o);
                config.AppId = Convert.ToInt32(cModel.a);
                config.BranchId = Convert.ToInt32(cModel.b);
                return Service.CustomPlanBenefitQuery(config, cModel.p1);
            };

            return RestApi.GetResponse(controllerLogic);
        }
    }
}
