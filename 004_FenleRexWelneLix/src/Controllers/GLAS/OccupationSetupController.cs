/*
 * Serves two authenticated POST lookups for occupation benefit setup. Each wraps one
 * OccupationSetupService call in a ControllerLogic, and RestApi.GetResponse turns it into the
 * response.
 */
using System;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.GLAS;
using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    [RoutePrefix("api/OccupationSetup")]
    public class OccupationSetupController : ApiController
    {
        private OccupationSetupService Service = new OccupationSetupService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize, HttpPost, Route("GetBenefitType")]
        public System.Net.Http.HttpResponseMessage GetBenefitType(CommonParamsOrgDTO record)
        {
            var logic = new ControllerLogic(() =>
            {
                CommonParamsDataModel model = new CommonParamsDataModel();
                // Convert.ToInt32 turns a null o or p1 into 0. It throws FormatException on empty
                // or non-numeric text such as "" or "12a".
                int o = Convert.ToInt32(record.o);
                int p1 = Convert.ToInt32(record.p1);
                return Service.GetBenefitType(o, p1);
            });
            return RestApi.GetResponse(logic);
        }
        [Authorize, HttpPost, Route("CustomQueryForBenefitSetup")]
        public System.Net.Http.HttpResponseMessage CustomQueryForBenefitSetup(CommonParamsDataModel model)
        {
            var logic = new ControllerLogic(() =>
            {

                // This action binds the data model directly, so OrgId, OccupationGroupCode and
                // AppId are passed on without any conversion.
                return Service.CustomQueryForBenefitSetup(model.OrgId, model.OccupationGroupCode, model.AppId);
            });
            return RestApi.GetResponse(logic);

        }
    }
}
