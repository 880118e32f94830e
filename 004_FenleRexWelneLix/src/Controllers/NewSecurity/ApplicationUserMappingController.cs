/*
 * Exposes application-to-user mappings over HTTP. One GET returns all mappings, another returns
 * data for an application combo, and a POST saves a whole batch. Each action hands its service
 * call to RestApi.GetResponse as a ControllerLogic delegate, and that call produces the response.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;

using FenleRex.BelvaVia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class ApplicationUserMappingController : ApiController
    {
        /// <summary>
        /// Both fields are instance fields, so each controller instance creates its own service and
        /// handler instead of sharing them.
        /// </summary>
        private ApplicationUserMappingService Service = new ApplicationUserMappingService();
        private RestApiHandler RestApi = new RestApiHandler();
        // GET: api/ApplicationUserMapping/GetData
        [HttpGet]
        [Route("api/ApplicationUserMapping/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // GET: api/ApplicationUserMapping/GetDataForAppCombo
        [HttpGet]
        [Route("api/ApplicationUserMapping/GetDataForAppCombo")]
        public HttpResponseMessage GetDataForAppCombo()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.GetDataForAppCombo();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMapping/Save
        [HttpPost]
        [Route("api/ApplicationUserMapping/Save")]
        public HttpResponseMessage Save(ApplicationUserMapping[] records)
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // The whole array goes to the service in one call. The fixed message is returned
                // only after Service.Save comes back, and it does not say how many mappings were
                // written.
                Service.Save(records);
                return "Mapping Saved Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
