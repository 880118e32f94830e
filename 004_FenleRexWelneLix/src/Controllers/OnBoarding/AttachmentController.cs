/*
 * Exposes HTTP endpoints for attachment setup records and attachment files, each delegating to
 * AttachmentService or UploadService. The list and save actions wrap their service call in a
 * RestApiHandler.ControllerLogic delegate and hand it to GetResponse. The view action returns a
 * disk path through a FileDownload delegate to GetFile. The upload action skips the handler and
 * builds its own response with a try/catch. The service is a per-controller field, and Web API
 * creates a new controller for each request.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;


namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    public class AttachmentController : ApiController
    {
        /// <summary>
        /// Created with the controller, so each request works with its own service instance.
        /// </summary>
        private AttachmentService Service = new AttachmentService();

        #region Dropdown Start

        [Authorize]
        [HttpPost]
        [Route("api/AttachmentSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            RestApiHandler RestApi = new RestApiHandler();
            // The delegate only captures the call; it runs when GetResponse invokes it, so any
            // exception from the service surfaces inside the handler, not in this method.
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var data = Service.GetActiveData();
                return data;
            });
            return RestApi.GetResponse(controllerLogic);
        }
        
        [Authorize]
        [HttpPost]
        [Route("api/AttachmentSetup/GetDataByDesc")]
        public HttpResponseMessage GetDataByDescription()
        {
            RestApiHandler RestApi = new RestApiHandler();
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var data = Service.GetDataByDescription();
                return data;
            });
            return RestApi.GetResponse(controllerLogic);
        }

        /// <summary>
        /// Unlike the two actions above, this one is a GET and returns the service's full data set
        /// rather than only active rows.
        /// </summary>
        [HttpGet]
        [Route("api/AttachmentSetup/GetDataAll")]
        public HttpResponseMessage GetDataAll()
        {
            RestApiHandler RestApi = new RestApiHandler();
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                var data = Service.GetData();
                return data;
            });
            return RestApi.GetResponse(controllerLogic);
        }

        [HttpGet]
        [Route("api/AttachmentSetup/View")]
        public HttpResponseMessage ViewUploadFile(string f)
        {
            RestApiHandler RestApi = new RestApiHandler();
            // The delegate resolves the disk path from the query value f, passed through
            // unchanged, and GetFile serves whatever file that path names.
            var controllerLogic = new RestApiHandler.FileDownload(() =>
            {
                string fullPath =  Services.UploadService.GetOnBoardingAttachmentUploadPath(f);
                
                return fullPath;
            });
            return RestApi.GetFile(controllerLogic);
           
        }

        [HttpPost]
        [Route("api/AttachmentSetup/Save")]
        public HttpResponseMessage Save(Attachment record)
        {
            RestApiHandler RestApi = new RestApiHandler();
            var controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                Service.Save(record);
                var message = "Record Saved Successfully";
                // The check runs after Save returns, so it reads the id as the record then holds
                // it: an id of 0 gives "Record Saved Successfully", and 15 gives "Record Updated
                // Successfully".
                if (record.ATTACHMENT_ID != 0)
                    message = "Record Updated Successfully";
                return message;
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [HttpPost]
        [Route("api/AttachmentSetup/Upload")]
        public HttpResponseMessage UploadFiles()
        {
            // Builds its own response, so a failure becomes a 400 here rather than going through
            // RestApiHandler.
            var response = new HttpResponseMessage();
            try
            {
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    // Thrown inside the try, so an empty upload is caught below and answered as a
                    // 400 carrying this message.
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                foreach (string file in httpRequest.Files)
                {
                    var attachedFile = httpRequest.Files[file];
                    string fullPath = Services.UploadService.GetOnBoardingAttachmentUploadPath(attachedFile.FileName);
                    // Validation runs before SaveAs, so a rejected file is never written. Files
                    // saved earlier in the same loop stay on disk, though the request still fails.
                    WelneLix.CalvoVio.ProjectGlobalValues.ValidateFile(attachedFile);
                    attachedFile.SaveAs(fullPath);
                }
                // Serializing a plain string gives a quoted JSON string, so the body is "Uploaded
                // Successfully" with the quotes included.
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject("Uploaded Successfully"));
                response.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception exp)
            {
                // Every exception is logged and turned into a 400 whose body is the exception
                // message as a JSON string.
                LogHelper.WriteError(exp);
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(exp.Message));
            }
            return response;
        }
        
        #endregion
    }
}
