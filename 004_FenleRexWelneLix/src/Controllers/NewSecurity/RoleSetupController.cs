/*
 * Serves role setup records over HTTP in the same pattern as the application setup controller.
 * GetData returns the service's active data, GetDataAll returns all of it, and Save creates or
 * updates one role. Only Save carries [Authorize]. All three actions pass a ControllerLogic
 * delegate to RestApi.GetResponse to build the response.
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
    public class RoleSetupController : ApiController
    {
        private RoleSetupService Service = new RoleSetupService();
        private RestApiHandler RestApi = new RestApiHandler();

        // GET: api/RoleSetup/GetData
        [HttpGet]
        [Route("api/RoleSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // This route calls GetActiveData, while the GetDataAll route calls the service's
                // GetData.
                return Service.GetActiveData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // GET: api/RoleSetup/GetDataAll
        [HttpGet]
        [Route("api/RoleSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/RoleSetup/Save
        [HttpPost]
        [Authorize]
        [Route("api/RoleSetup/Save")]
        public HttpResponseMessage Save(RoleSetup record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                string resultMsg = "Record Saved Successfully";
                // ROLE_ID 0 marks a new role and keeps "Record Saved Successfully", while any
                // other value, such as 3, switches the message to "Record Updated Successfully".
                // The check runs before Service.Save.
                if (record.ROLE_ID != 0) resultMsg = "Record Updated Successfully";
                Service.Save(record);
                return resultMsg;
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
