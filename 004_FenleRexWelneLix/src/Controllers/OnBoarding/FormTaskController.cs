/*
 * Serves the tasks and attachments of a form through authorized POST routes, all of them built the
 * same way: a delegate that calls FormTaskService is handed to RestApiHandler.GetResponse. Reads
 * take the ids from the posted p1 and p2 values and convert them to integers. Writes pass the
 * posted FormTask records to the service and return fixed reply text, which does not depend on how
 * many rows were touched.
 */
using System;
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
    public class FormTaskController : ApiController
    {
        /// <summary>
        /// One FormTaskService instance per controller, shared by every action below.
        /// </summary>
        private FormTaskService Service = new FormTaskService();

        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/GetData")]
        public HttpResponseMessage GetData([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // p1 carries the form id; a null p1 becomes 0 through Convert.ToInt32, and
                // non-numeric text throws inside the delegate.
                return Service.GetData(Convert.ToInt32(model.p1));

            };
            return restapi.GetResponse(log);

            
        }

        /// <summary>Form Get</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/GetAttachments")]
        public HttpResponseMessage GetAttachments([FromBody] CommonParamsDataModelForPost model )
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // Both p1 and p2 go through Convert.ToInt32 in that order, so the service receives
                // two integers, and either value being non-numeric stops the call before it
                // reaches the service.
                return Service.GetAttachments(Convert.ToInt32(model.p1),Convert.ToInt32(model.p2));

            };
            return restapi.GetResponse(log);


        }

        /// <summary>Form Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/SaveAttachment")]
        public HttpResponseMessage SaveAttachment([FromBody] FormTask record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                Service.SaveAttachment(record);

                return "Records Saved Successfully";
            };
            return restapi.GetResponse(log);
        }

      
        /// <summary>
        /// Only the FORM_ID of the posted record reaches the service, so any other fields sent in
        /// the body are ignored here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/DeleteAll")]
        public HttpResponseMessage DeleteAll([FromBody] FormTask record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // The reply text is fixed, so it reads "Deleted Successfuly" even when the service
                // matches no rows.
                Service.DeleteAll(record.FORM_ID);

                return "Deleted Successfuly";
            };
            return restapi.GetResponse(log);
        }

        /// <summary>Form Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/Save")]
        public HttpResponseMessage Save([FromBody] FormTask[] records)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // The whole posted array goes to the service in one call; how an empty array or a
                // partial failure is handled rests with FormTaskService.
                Service.Save(records);

                return "Records Saved Successfully";
            };
            return restapi.GetResponse(log);

        }

        /// <summary>Form Save</summary>
        [Authorize]
        [HttpPost]
        [Route("api/FormTask/Delete")]
        public HttpResponseMessage Delete([FromBody] FormTask record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // Unlike DeleteAll, the full record is passed, so the service decides which of its
                // fields pick the row to delete.
                Service.Delete(record);
                
                return "Deleted Successfuly";
            };
            return restapi.GetResponse(log);

        }
    }
}
