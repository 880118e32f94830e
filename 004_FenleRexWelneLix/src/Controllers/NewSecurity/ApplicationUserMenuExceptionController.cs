/*
 * Reads, saves and deletes per-user menu exceptions for applications. GetData returns the
 * service's records, while Save and Delete each take an array from the request body and pass it
 * whole to the service. Every action wraps its work in a ControllerLogic delegate and returns
 * whatever RestApi.GetResponse builds from it.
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
    public class ApplicationUserMenuExceptionController : ApiController
    {
        private ApplicationUserMenuExceptionService Service = new ApplicationUserMenuExceptionService();
        private RestApiHandler RestApi = new RestApiHandler();

        // GET: api/ApplicationUserMenuException/GetData
        [HttpGet]
        [Route("api/ApplicationUserMenuException/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMenuException/Save
        [HttpPost]
        [Route("api/ApplicationUserMenuException/Save")]
        public HttpResponseMessage Save(ApplicationUserMenuException[] records)
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // The confirmation string is returned only after Service.Save comes back, and the
                // text does not reflect how many records were saved.
                Service.Save(records);
                return "Record Saved Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationUserMenuException/Delete
        [HttpPost]
        [Route("api/ApplicationUserMenuException/Delete")]
        public HttpResponseMessage Delete(ApplicationUserMenuException[] records)
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // Delete is a POST that takes an array of full ApplicationUserMenuException
                // objects in the body, and it replies with the same text however many records the
                // array holds.
                Service.Delete(records);
                return "Records Deleted Successfully";
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
