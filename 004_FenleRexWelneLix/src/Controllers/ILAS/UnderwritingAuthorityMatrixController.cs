/*
 * Exposes underwriting authority matrix operations as authorized Web API endpoints under one route
 * prefix, each handing its work to UnderwritingAuthorityMatrixService. Every action follows the
 * same path: it builds a RestApiHandler.ControllerLogic delegate, and RestApi.GetResponse runs
 * that delegate and turns its result into the HttpResponseMessage. Most actions take a generic
 * payload of positional string fields (o, p1 to p4) and copy them onto an
 * UnderwritingAuthorityMatrixDataModel. Which position means which field differs between actions,
 * so callers must match each route's own order.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using System;
using System.Net.Http;
using System.Web.Http;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/UnderwritingAuthorityMatrix")]
    public class UnderwritingAuthorityMatrixController : ApiController
    {
        /// <summary>
        /// Created with the controller, so Web API's default of one controller per request gives
        /// each request its own service and handler.
        /// </summary>
        private UnderwritingAuthorityMatrixService Service = new UnderwritingAuthorityMatrixService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("GetUnderwritingMatrix")]
        public HttpResponseMessage GetUnderwritingMatrix(CommonParamsDataModelForPost record)
        {
            // Only the body of this delegate runs inside RestApi.GetResponse, so conversion errors
            // below are raised there rather than before the handler is reached.
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                UnderwritingAuthorityMatrixDataModel dataModel = new UnderwritingAuthorityMatrixDataModel();

                // Convert.ToInt32 turns a null into 0 but throws on text that is not a whole
                // number, such as "12a". OrgId and AppId are therefore 0 when o or p1 is absent.
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                // Here p2 is the authority type and p3 the user name; the history and saved-matrix
                // actions below use a different order.
                dataModel.AuthorityType = record.p2;
                dataModel.Username = record.p3;


                return Service.GetUnderwritingMatrix(dataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUnderwritingMatrixScore")]
        public HttpResponseMessage GetUnderwritingMatrixScore(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                UnderwritingAuthorityMatrixDataModel dataModel = new UnderwritingAuthorityMatrixDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                dataModel.AuthorityType = record.p2;
                dataModel.Username = record.p3;

                return Service.GetUnderwritingMatrixScore(dataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetUnderwritingMatrixHistory")]
        public HttpResponseMessage GetUnderwritingMatrixHistory(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                UnderwritingAuthorityMatrixDataModel dataModel = new UnderwritingAuthorityMatrixDataModel();
                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                // This action has no authority type, so p2 carries the user name, one position
                // earlier than in GetUnderwritingMatrix.
                dataModel.Username = record.p2;


                return Service.GetUnderwritingMatrixHistory(dataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("GetSavedMatrix")]
        public HttpResponseMessage GetSavedMatrix(CommonParamsDataModelForPost record)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                UnderwritingAuthorityMatrixDataModel dataModel = new UnderwritingAuthorityMatrixDataModel();

                dataModel.OrgId = Convert.ToInt32(record.o);
                dataModel.AppId = Convert.ToInt32(record.p1);
                dataModel.Username = record.p2;
                // p3 becomes SerialNo and p4 AuthorityType. GetSavedMatrixHistory reads these two
                // the other way round.
                dataModel.SerialNo = Convert.ToInt32(record.p3);
                dataModel.AuthorityType = record.p4;

                return Service.GetSavedMatrix(dataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Takes its values from the query string rather than a body, e.g.
        /// ?o=1&amp;p1=20&amp;p2=user&amp;p3=type&amp;p4=3.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetSavedMatrixHistory")]
        public HttpResponseMessage GetSavedMatrixHistory(string o, string p1, string p2, string p3,string p4)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                UnderwritingAuthorityMatrixDataModel dataModel = new UnderwritingAuthorityMatrixDataModel();
                dataModel.OrgId = Convert.ToInt32(o);
                dataModel.AppId = Convert.ToInt32(p1);
                dataModel.Username = p2;
                dataModel.AuthorityType = p3;
                // SerialNo comes from p4 here, whereas GetSavedMatrix reads it from p3.
                dataModel.SerialNo = Convert.ToInt32(p4);

                return Service.GetSavedMatrixHistory(dataModel);
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SaveMatrix")]
        public HttpResponseMessage SaveMatrix(UnderwritingAuthorityMatrixDataModel[] Loadings)
        {
            // The whole array is passed to the service in one call. The fixed message is returned
            // only after SaveMatrix completes without throwing.
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.SaveMatrix(Loadings);
                return "Loading Saved Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("SetCustomQueryForUnderWritingMatrixSetup")]
        public HttpResponseMessage SetCustomQueryForUnderWritingMatrixSetup(UnderwritingAuthorityMatrixDataModel Loadings)
        {
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // The posted model reaches the service unchanged, without the positional mapping
                // the other actions use.
                return Service.GetUnderWritingMatrixSetup(Loadings);
            });
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
