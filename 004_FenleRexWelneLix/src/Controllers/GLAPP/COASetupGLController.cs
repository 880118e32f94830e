/*
 * Exposes the api/COASetupGL endpoints that return chart-of-accounts setup data: natures,
 * sub-natures, levels, level definitions, dimensions and codes. Some actions forward the bound DTO
 * unchanged. Others build a COASetupGLModel or CommonParamsDataModel from the positional o/p
 * fields, then call COASetupGLService inside a ControllerLogic delegate that
 * RestApiHandler.GetResponse turns into the response. None of these actions sanitize or decode
 * their input.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;


namespace FenleRex.WelneLix.Controllers.GLAPP
{
    [RoutePrefix("api/COASetupGL")]
    public class COASetupGLController : ApiController
    {
        /// <summary>
        /// The service and response handler belong to the controller instance and are not shared
        /// between the actions' models.
        /// </summary>
        readonly COASetupGLService Service = new COASetupGLService();
        readonly RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetNature")]
        public HttpResponseMessage GetNature(BaseDTO model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The bound BaseDTO is forwarded as is, with no field mapping.
                return Service.GetNature(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetMaxLevel")]
        public HttpResponseMessage GetMaxLevel(CommonParamsOrgDTO record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                COASetupGLModel model = new COASetupGLModel();
                // This action converts the org id with ConversionExtensions.ToInt32, while GetCoaCode
                // and GetCoaLevelDefinition use Convert.ToInt32. The two may not treat null or bad
                // input the same way.
                model.OrgId = ConversionExtensions.ToInt32(record.o);
                // In this action p1 holds the level and p2 the code.
                model.COA_LEVEL = record.p1;
                model.COA_CODE = record.p2;

                return Service.GetMaxLevel(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCOADEFINTION")]
        public HttpResponseMessage GetCOADEFINTION(BaseDTO model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Like GetNature, this forwards the body unchanged to the service.
                return Service.GetCOADEFINTION(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("GetMappedDimensions")]
        public HttpResponseMessage GetMappedDimensions(COASetupDTO model)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The COASetupDTO from the body goes straight to the service.
                return Service.GetMappedDimensions(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetLevel")]
        public HttpResponseMessage GetLevel(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = ConversionExtensions.ToInt32(record.o);
                // The order here is the reverse of GetMaxLevel: p1 is the code and p2 the level. A
                // client calling both must swap the two values.
                model.COA_CODE = record.p1;
                model.COA_LEVEL = record.p2;

                return Service.GetLevel(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSubNature")]
        public HttpResponseMessage GetSubNature(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                // Only the nature from p1 is copied, and no org id is set on this model before the
                // lookup.
                model.COA_NATURE = record.p1;
                return Service.GetSubNature(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetDimensions")]
        public HttpResponseMessage GetDimensions(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                // The org id is the only value read from the body. Every other positional field is
                // ignored.
                model.OrgId = ConversionExtensions.ToInt32(record.o);
                return Service.GetDimensions(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCoaCode")]
        public HttpResponseMessage GetCoaCode(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                // Only the org id from o is copied onto the model for this call.
                model.OrgId = Convert.ToInt32(record.o);
                return Service.GetCoaCode(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetCoaLevelDefinition")]
        public HttpResponseMessage GetCoaLevelDefinition(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();

                model.OrgId = Convert.ToInt32(record.o);
                // The org id from o is the only input for the level definition lookup.
                return Service.GetCoaLevelDefinition(model);
            });

            return RestApi.GetResponse(controllerLogic);
        }
    }
}
