/*
 * Exposes the form setup records over HTTP POST routes, each action handing one FormSetupService
 * call to RestApiHandler and returning whatever response it builds. The single service instance is
 * created with the controller and used by every action. Read actions forward at most one value
 * taken from the posted CommonParamsDataModelForPost, while Save passes the whole posted FormSetup
 * record and picks its reply text from the record's FORM_ID.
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
    public class FormSetupController : ApiController
    {
        /// <summary>
        /// Created along with the controller, so every action on one controller instance goes
        /// through this same FormSetupService.
        /// </summary>
        private FormSetupService Service = new FormSetupService();

        /// <summary>Form Get</summary>
       
        [HttpPost]
        [Route("api/FormSetup/GetData")]

        public HttpResponseMessage GetData()
        {
            RestApiHandler restapi = new RestApiHandler();
            // The service call is wrapped in a delegate and handed to GetResponse rather than run
            // here, so it executes only when GetResponse invokes it, and its return value is what
            // the handler works with.
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetActiveData();
               
            };
            return restapi.GetResponse(log);
         
            
        }
        /// <summary>
        /// The route named GetDataAll calls Service.GetData, while the route named GetData above
        /// calls GetActiveData, so route and service method names do not line up.
        /// </summary>
        [HttpPost]
        [Route("api/FormSetup/GetDataAll")]

        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetData();

            };
            return restapi.GetResponse(log);
        }
        [HttpPost]
        [Route("api/FormSetup/GetDataForList")]

        public HttpResponseMessage GetDataForList()
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetDataForList();

            };
            return restapi.GetResponse(log);
        }
        [HttpPost]
        [Route("api/FormSetup/GetDataForMenu")]

        public HttpResponseMessage GetDataForMenu([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // Unlike GetFormGroups, p1 is passed on unconverted; a request with no body leaves
                // model null, and reading p1 then throws inside the delegate.
                return Service.GetDataForMenu(model.p1);

            };
            return restapi.GetResponse(log);
        }

        /// <summary>
        /// Clients reach this action through the route GetFormGroups, not through the C# method
        /// name GetformRoles.
        /// </summary>
        [HttpPost]
        [Route("api/FormSetup/GetFormGroups")]

        public HttpResponseMessage GetformRoles([FromBody] CommonParamsDataModelForPost model)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                // Convert.ToInt32 turns a null p1 into 0 and "7" into 7, but a non-numeric text
                // such as "abc" throws a FormatException inside the delegate.
                return Service.GetFormGroups(Convert.ToInt32(model.p1));

            };
            return restapi.GetResponse(log);
        }

        [HttpPost]
        [Route("api/FormSetup/GetFormEntryTypes")]

        public HttpResponseMessage GetFormEntryTypes()
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                return Service.GetFormEntryTypes();

            };
            return restapi.GetResponse(log);
        }

        /// <summary>Form Save</summary>
        [HttpPost]
        [Route("api/FormSetup/Save")]
        public HttpResponseMessage Save([FromBody] FormSetup record)
        {
            RestApiHandler restapi = new RestApiHandler();
            RestApiHandler.ControllerLogic log = delegate ()
            {
                Service.Save(record);
                string result = "Record Saved Successfully";
                // FORM_ID is read after Service.Save returns: a record posted with FORM_ID 0 gets
                // "Record Saved Successfully", and one with FORM_ID 12 gets "Record Updated
                // Successfully".
                if (record.FORM_ID !=0) result = "Record Updated Successfully";

                return result;
            };
            return restapi.GetResponse(log);

        }
    }
}
