/*
 * Authorized POST endpoints for loading and saving risk-management checklists, all under the
 * api/Checklist prefix. Each action wraps one QuestionnaireService call in a ControllerLogic
 * delegate for RestApiHandler.GetResponse. The save actions reply with fixed text once the service
 * call returns without throwing.
 */
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models.RiskManagement;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Services.RiskManagement;

namespace FenleRex.WelneLix.Controllers.RiskManagement
{
    /// <summary>
    /// The prefix is joined with each Route, so SaveChecklist is reached at
    /// api/Checklist/SaveChecklist.
    /// </summary>
    [RoutePrefix("api/Checklist")]
    public class ChecklistController : ApiController
    {
        #region Services 
        QuestionnaireService Service = new QuestionnaireService();
        RestApiHandler RestApi = new RestApiHandler();
        #endregion
        #region POST 
        [Authorize]
        [Route("GetSavedChecklist"), HttpPost]
        public HttpResponseMessage GetSavedChecklist([FromBody] ChecklistDataModel model)
        {
            var Logic = new ControllerLogic(delegate
            {
                // This endpoint always supplies null as the service's second argument, so only the
                // posted model varies between calls.
                return Service.GetSavedChecklist(model, null);
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("SaveChecklist"), HttpPost]
        public HttpResponseMessage SaveChecklist([FromBody] ChecklistDataModel record)
        {
            var Logic = new ControllerLogic(delegate
            {
                Service.SaveChecklist(record);
                return "Checklist Saved Successfully";
            });
            return RestApi.GetResponse(Logic);
        }
        [Authorize]
        [Route("SaveChecklistIH"), HttpPost]
        public HttpResponseMessage SaveChecklistIH([FromBody] ChecklistDataModel record)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The reply matches SaveChecklist's, so a client cannot tell from the response
                // which of the two save paths ran.
                Service.SaveChecklistIH(record);
                return "Checklist Saved Successfully";
            });
            return RestApi.GetResponse(Logic);
        }

        [Authorize]
        [Route("GetChecklist"), HttpPost]
        public HttpResponseMessage GetChecklist([FromBody] CommonParamsOrgDTO record)
        {
            var Logic = new ControllerLogic(delegate
            {
                // The five generic fields are passed by position, p1 first, and the service gives
                // them their meaning.
                return Service.GetCheckList(record.p1, record.p2, record.p3, record.p4, record.p5);
            });
            return RestApi.GetResponse(Logic);
        }
        #endregion
    }
}
