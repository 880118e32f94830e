/*
 * Lists, saves and deletes message records through authorized POST routes, each wrapping one
 * MessageSetupService call in a delegate for RestApiHandler.GetResponse. Unlike the other setup
 * controllers, it keeps a single RestApiHandler in a field and reuses it in every action rather
 * than creating one per call. The three read routes differ only in which service query they run,
 * and Save picks its reply text from MESSAGE_ID.
 */
using FenleRex.WelneLix.CalvoVio;
using System.Net.Http;
using System.Web.Http;
using System.Data;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using QRCoder;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using FenleRex.WelneLix.Labels;
using System.Net.Http.Headers;
using DevExpress.XtraPrinting.BarCode;
using System.Linq.Expressions;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    /// <summary>Form</summary>
    public class MessageSetupController : ApiController
    {
        private MessageSetupService Service = new MessageSetupService();
        /// <summary>
        /// Shared by every action on this controller instance, so GetResponse must not depend on
        /// state left over from an earlier call on the same handler.
        /// </summary>
        private RestApiHandler RestApi = new RestApiHandler();

        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/MessageSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetActiveData();

            };
            return RestApi.GetResponse(log);


        }
        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/MessageSetup/GetDataByDesc")]
        public HttpResponseMessage GetDataByDescription()
        {
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // The route name GetDataByDesc maps to GetDataByDescription; any ordering or
                // filtering by description is decided by the service.
                return Service.GetDataByDescription();

            };
            return RestApi.GetResponse(log);


        }
        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/MessageSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetData();

            };
            return RestApi.GetResponse(log);


        }

        /// <summary>Message Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/MessageSetup/Save")]
        public HttpResponseMessage Save([FromBody] Message record)
        {
            RestApiHandler.ControllerLogic log = delegate ()
            {
                Service.Save(record);
                string result = "Record Saved Successfully";
                // MESSAGE_ID is read after Save returns: 0 gives "Record Saved Successfully" and a
                // value such as 3 gives "Record Updated Successfully".
                if (record.MESSAGE_ID != 0) result = "Record Updated Successfully";

                return result;
            };
            return RestApi.GetResponse(log);
        }

        /// <summary>Message Delete</summary>
        [Authorize]
        [HttpPost]
        [Route("api/MessageSetup/Delete")]
        public HttpResponseMessage Delete([FromBody] Message record)
        {
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // The reply text is fixed, so a delete that matches no row still reports "Record
                // Deleted Successfully" unless the service throws.
                Service.Delete(record);

                string result = "Record Deleted Successfully";

                return result;
            };
            return RestApi.GetResponse(log);

        }

    }
}
