/*
 * Lists, saves and deletes form types through authorized POST routes that wrap FormTypeService
 * calls in delegates for RestApiHandler.GetResponse. Two read routes split between active records
 * and all records. Save and Delete pass the posted FormType record whole and choose their reply
 * text from FORM_TYPE_ID after the service call returns.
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

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    /// <summary>Form</summary>
    public class FormTypeController : ApiController
    {
        /// <summary>
        /// Shared by all four actions for the lifetime of the controller instance.
        /// </summary>
        private FormTypeService Service = new FormTypeService();

        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormType/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // This route returns only what GetActiveData yields, while GetDataAll below goes
                // through Service.GetData.
                return Service.GetActiveData();
              
            };
            return restapi.GetResponse(log);
            

            
        }
        [Authorize]
        [HttpPost]
        [Route("api/FormType/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetData();

            };
            return restapi.GetResponse(log);
        }

        /// <summary>Form Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormType/Save")]
        public HttpResponseMessage Save([FromBody] FormType record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                Service.Save(record);
                string result = "Record Saved Successfully";
                // FORM_TYPE_ID is checked after Save: 0 gives "Record Saved Successfully" and a
                // value such as 5 gives "Record Updated Successfully".
                if (record.FORM_TYPE_ID != 0) result = "Record Updated Successfully";

                return result;
            };
            return restapi.GetResponse(log);

        }

        /// <summary>Form Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormType/Delete")]
        public HttpResponseMessage Delete([FromBody] FormType record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // The posted record is passed whole, so which fields the service uses to find the
                // row depends on FormTypeService.
                Service.Delete(record);
                string result = "Record Saved Successfully";
                if (record.FORM_TYPE_ID != 0) result = "Record Deleted Successfully";

                return result;
            };
            return restapi.GetResponse(log);

        }
    }
}
