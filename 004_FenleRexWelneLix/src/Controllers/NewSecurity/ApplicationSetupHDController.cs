/*
 * Serves application setup records over HTTP through two GET routes and one POST route. The GETs
 * return either the service's active records or all of its records, and the POST saves a single
 * record. Each action wraps its service call in a RestApiHandler.ControllerLogic delegate and
 * passes it to RestApi.GetResponse, which builds the HttpResponseMessage, so the service work runs
 * inside that call and not when the delegate is created.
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
    public class ApplicationSetupHDController : ApiController
    {
        private ApplicationSetupHDService Service = new ApplicationSetupHDService();
        private RestApiHandler RestApi = new RestApiHandler();

        // GET: api/ApplicationSetupHD/GetData
        [HttpGet]
        [Route("api/ApplicationSetupHD/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                // The GetData route calls GetActiveData, while the GetDataAll route below calls
                // the service's GetData, so route names and service method names are crossed.
                return Service.GetActiveData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // GET: api/ApplicationSetupHD/GetDataAll
        [HttpGet]
        [Route("api/ApplicationSetupHD/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                return Service.GetData();
            });
            return RestApi.GetResponse(ControllerLogic);
        }

        // POST: api/ApplicationSetupHD/Save
        [HttpPost]
        [Route("api/ApplicationSetupHD/Save")]
        public HttpResponseMessage Save(ApplicationSetupHD record)
        {
            RestApiHandler.ControllerLogic ControllerLogic = new RestApiHandler.ControllerLogic(delegate
            {
                string resultMsg = "Record Saved Successfully";
                // The message depends on the id the client sent and is chosen before Service.Save
                // runs: APPLICATION_ID 0 gives "Record Saved Successfully", and 7 gives "Record
                // Updated Successfully".
                if (record.APPLICATION_ID != 0) resultMsg = "Record Updated Successfully";
                Service.Save(record);
                return resultMsg;
            });
            return RestApi.GetResponse(ControllerLogic);
        }
    }
}
