/*
 * Exposes a single authorized POST endpoint that reads only the organisation id from slot o. It
 * passes that id in a CommonParamsDataModel to IFRSPortfolioTaggingService.SetCustomQuery and
 * returns the response built by the shared RestApi handler.
 */
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services;
using System;
using System.Net.Http;
using System.Web.Http;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.ILAS
{
    [RoutePrefix("api/IFRSPortfolioTagging")]
    public class IFRSPortfolioTaggingController : ApiController
    {
        IFRSPortfolioTaggingService Service = new IFRSPortfolioTaggingService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpPost]
        [Route("SetCustomQuery")]
        public HttpResponseMessage SetCustomQuery(CommonParamsDataModelForPost model)
        {
            RestApiHandler.ControllerLogic controllerLogic = () =>
            {
                // Only OrgId is populated and every other slot in the posted model is ignored. A
                // non-numeric o throws inside the delegate.
                CommonParamsDataModel Params = new CommonParamsDataModel
                {
                    OrgId = Convert.ToInt32(model.o)
                };

                return Service.SetCustomQuery(Params);
            };
            return RestApi.GetResponse(controllerLogic);
        }

    }
}
