/*
 * Provides authorized POST endpoints for IL screen setup, all following one pattern. Each handler
 * copies positional fields (o and p1 to p4) from a CommonParamsOrgDTO into a CommonParamsDataModel
 * or ILScreenDataModel, converting ids with Convert.ToInt32. It then forwards that record to the
 * ILScreenSetup method of the same name. The handlers differ mainly in how many identifiers they
 * fill: organization alone, then screen, view and sub-view. SaveMapping passes the posted array
 * through unchanged. Unlike the inquiry controllers, nothing here is decoded or sanitized before
 * the service call.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/ILScreenSetup")]
    public class ILScreenSetupController : ApiController
    {

        RestApiHandler RestApi = new RestApiHandler();
        ILScreenSetup Service = new ILScreenSetup();

        [Authorize]
        [Route("GetContainerId")]
        [HttpPost]
        public HttpResponseMessage GetContainerId(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel record = new CommonParamsDataModel();
                // Convert.ToInt32 gives 0 for a null o and throws FormatException for text that is
                // not an integer.
                record.OrgId = Convert.ToInt32(model.o);

                return Service.GetContainerId(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetSaveFieldId")]
        [HttpPost]
        public HttpResponseMessage GetSaveFieldId(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILScreenDataModel record = new ILScreenDataModel();
                record.ORG_ID = Convert.ToInt32(model.o);
                // p1, p2 and p3 map to screen, view and sub-view ids in that order; an omitted one
                // becomes 0 rather than failing.
                record.SCREEN_ID = Convert.ToInt32(model.p1);
                record.VIEW_ID = Convert.ToInt32(model.p2);
                record.SUB_VIEW_ID = Convert.ToInt32(model.p3);

                return Service.GetSaveFieldId(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SetCustomQueryForScreenHeader")]
        [HttpPost]
        public HttpResponseMessage SetCustomQueryForScreenHeader(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                CommonParamsDataModel record = new CommonParamsDataModel();
                // Only the organization id is filled in for the header query; every other record
                // field keeps its default.
                record.OrgId = Convert.ToInt32(model.o);

                return Service.SetCustomQueryForScreenHeader(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SetCustomQueryForScreenView")]
        [HttpPost]
        public HttpResponseMessage SetCustomQueryForScreenView(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILScreenDataModel record = new ILScreenDataModel();
                record.ORG_ID = Convert.ToInt32(model.o);
                // Screen views are requested by organization and screen alone; VIEW_ID and
                // SUB_VIEW_ID are left unset.
                record.SCREEN_ID = Convert.ToInt32(model.p1);

                return Service.SetCustomQueryForScreenView(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }


        [Authorize]
        [Route("SetCustomQueryForRoleMappingScreenView")]
        [HttpPost]
        public HttpResponseMessage SetCustomQueryForRoleMappingScreenView(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILScreenDataModel record = new ILScreenDataModel();
                record.ORG_ID = Convert.ToInt32(model.o);
                // Takes the same inputs as SetCustomQueryForScreenView; only the service method
                // called differs.
                record.SCREEN_ID = Convert.ToInt32(model.p1);

                return Service.SetCustomQueryForRoleMappingScreenView(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SetCustomQueryForScreenSubView")]
        [HttpPost]
        public HttpResponseMessage SetCustomQueryForScreenSubView(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILScreenDataModel record = new ILScreenDataModel();
                record.ORG_ID = Convert.ToInt32(model.o);
                record.SCREEN_ID = Convert.ToInt32(model.p1);
                // p2 adds VIEW_ID to the organization and screen pair used by the view query.
                record.VIEW_ID = Convert.ToInt32(model.p2);

                return Service.SetCustomQueryForScreenSubView(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("GetAllColumn")]
        [HttpPost]
        public HttpResponseMessage GetAllColumn(CommonParamsOrgDTO model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                ILScreenDataModel record = new ILScreenDataModel();
                record.ORG_ID = Convert.ToInt32(model.o);
                record.SCREEN_ID = Convert.ToInt32(model.p1);
                record.VIEW_ID = Convert.ToInt32(model.p2);
                record.SUB_VIEW_ID = Convert.ToInt32(model.p3);
                // p4 is copied as text without conversion, so ContainerId may be any string,
                // including null. The other four values are converted as in GetSaveFieldId.
                record.ContainerId = model.p4;

                return Service.GetAllColumn(record);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

        [Authorize]
        [Route("SaveMapping")]
        [HttpPost]
        public HttpResponseMessage SaveMapping(ILScreenDataModel[] model)
        {
            RestApiHandler.ControllerLogic ControllerLogic = () =>
            {
                // The posted array goes to the service as-is, with no per-item mapping, decoding
                // or sanitizing; a null or empty body is passed along unchanged.
                return Service.SaveMapping(model);
            };
            return RestApi.GetResponse(ControllerLogic);
        }

    }
}
