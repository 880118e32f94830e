/*
 * Exposes HTTP endpoints that save, delete, list, upload and serve images attached to messages.
 * Record work goes to one shared MessageImageService, while file work reads the upload root from
 * the HCM_UPLOAD_PATH reserve word and keeps each message's files in a Messages_{id} subfolder
 * under it. Every file path built from a client-supplied name goes through GetPathInFolder before
 * use. Every action except PreviewImage wraps its work in try/catch, logs failures and replies 400
 * with the exception message serialized as JSON.
 */
using System;
using FenleRex.WelneLix.CalvoVio;
using System.Web.Http;
using FenleRex.WelneLix.Models.OnBoarding;
using FenleRex.WelneLix.Services.OnBoarding;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using System.Net.Http.Headers;
using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data;
using System.Web;

namespace FenleRex.WelneLix.Controllers.OnBoarding
{
    /// <summary>Form</summary>
    public class MessageImageController : ApiController
    {
        /// <summary>
        /// One service instance per controller instance, used by all the record-level actions
        /// below.
        /// </summary>
        private MessageImageService Service = new MessageImageService();

        /// <summary>Message Setup SaveImage</summary>
        [HttpPost]
        [Authorize]
        [Route("api/MessageSetup/SaveImage")]
        public HttpResponseMessage SaveImage([FromBody] MessageImage[] record)
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                // The whole array goes to the service in one call, and any exception it throws
                // becomes the 400 reply in the catch.
                Service.Save(record);


                string result = "Records Saved Successfully";
                // The text is JSON-serialized, so the body is a quoted JSON string rather than
                // plain text.
                message.Content = new StringContent(JsonConvert.SerializeObject(result));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the caller; the full exception is kept in the log.
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }

        /// <summary>Message Setup Delete Image</summary>
        [HttpPost]
        [Authorize]
        [Route("api/MessageSetup/DeleteImage")]
        public HttpResponseMessage DeleteImage([FromBody] MessageImage record)
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                Service.Delete(record);


                string result = "Record Deleted Successfully";
                message.Content = new StringContent(JsonConvert.SerializeObject(result));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }

        /// <summary>Message Setup UploadFiles</summary>
        [HttpPost]
        [Authorize]
        [Route("api/MessageSetup/{MessageId}/Upload")]
        public HttpResponseMessage UploadFiles( int MessageId)
        {
            string _hcmPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                var _httpRequest = HttpContext.Current.Request;

                // A request with no file part fails with the no_file_selected label, which the
                // catch turns into a 400.
                if (_httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                // Enumerating Files yields form field keys, and each key is used to fetch its
                // posted file.
                foreach (string key in _httpRequest.Files)
                {
                    var _file = _httpRequest.Files[key];
                    string _path = _hcmPath;
                    // The root and the per-message folder are created on demand, so the first
                    // upload for message 7 creates the root if absent and then root/Messages_7.
                    if (!Directory.Exists(_path))
                        Directory.CreateDirectory(_path);
                    _path = _hcmPath + "/Messages_" + MessageId.ToString();
                    if (!Directory.Exists(_path))
                        Directory.CreateDirectory(_path);
                    // The client's file name is resolved inside the message folder, and a name
                    // such as ../other.png throws here before anything is written.
                    _path = GetPathInFolder(_hcmPath + "/Messages_" + MessageId.ToString(), _file.FileName);
                    // Validation runs after the path check and before SaveAs, so a rejected file
                    // is not written, but files already saved for earlier keys in the same request
                    // remain.
                    ProjectGlobalValues.ValidateFile(_file);
                    _file.SaveAs(_path);
                }

                message.Content = new StringContent(JsonConvert.SerializeObject("Uploaded Successfully"));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }

        /// <summary>Message Setup Get Images</summary>
        [HttpGet]
        [Route("api/MessageSetup/{MessageId}/GetImages")]
        public HttpResponseMessage GetImages(int MessageId)
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                // Json.NET serializes a DataTable as an array of row objects, one object per row.
                DataTable dt = Service.GetData(MessageId);


                message.Content = new StringContent(JsonConvert.SerializeObject(dt));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }
        /// <summary>Message Setup Get Images All</summary>
        [HttpGet]
        [Route("api/MessageSetup/GetImagesAll")]
        public HttpResponseMessage GetImagesAll()
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                // The parameterless GetData overload is used here, and its rows are serialized the
                // same way as in GetImages.
                DataTable dt = Service.GetData();


                message.Content = new StringContent(JsonConvert.SerializeObject(dt));
                message.StatusCode = HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }
        /// <summary>Message Setup View UploadFile</summary>
        [HttpGet]
        [Authorize]
        [Route("api/MessageSetup/{MessageId}/View")]
        public HttpResponseMessage ViewUploadFile(int MessageId , String f)
        {
            HttpResponseMessage message = new HttpResponseMessage();
            try
            {
                string _hcmPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
                // f is a simple parameter not in the route, so Web API binds it from the query
                // string, and it is then confined to the message folder.
                string filePath = GetPathInFolder(_hcmPath + "/Messages_" + MessageId.ToString(), f);
                // FileShare.ReadWrite lets the file be opened while another handle has it open for
                // writing.
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The status code is never set on success, so it stays at the HttpResponseMessage
                // default of 200.
                message.Content = new StreamContent(fs);
                message.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                message.Content.Headers.ContentDisposition.FileName = Path.GetFileName(filePath);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // The length comes from the open stream, so it matches the bytes StreamContent
                // will send.
                message.Content.Headers.ContentLength = fs.Length;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                message.StatusCode = HttpStatusCode.BadRequest;
                message.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return message;
        }


        /// <summary>Message Setup Preview Image</summary>
        [HttpGet]
        [Route("api/MessageSetup/{MessageId}/{ImageId}/Preview")]
        public HttpResponseMessage PreviewImage(int MessageId , int ImageId )
        {

            MessageImage img =  new MessageImage();
            img.MESSAGE_ID = MessageId;
            img.IMAGE_ID = ImageId;
            // If no row matches the message and image ids, IMAGE_LOCATION is not filled from the
            // table.
            DataTable dtImg = Service.GetData(MessageId, ImageId);
            if (dtImg.Rows.Count > 0)
                img.IMAGE_LOCATION = dtImg.Rows[0]["IMAGE_LOCATION"].ToString();

            string _hcmPath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");
            string filePath = GetPathInFolder(_hcmPath + "/Messages_" + MessageId.ToString(), img.IMAGE_LOCATION);
            LogHelper.WriteToLog("Viewing Image: " + filePath, false);

            var result = new HttpResponseMessage(HttpStatusCode.OK);
            result.Content = new StreamContent(new FileStream(filePath, FileMode.Open, FileAccess.Read));
            // The content type is always image/png, whatever the stored file's format.
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            return result;
        }

        /// <summary>
        /// Combines folder and fileName, normalizes the result and returns it only if it still lies
        /// under folder; otherwise it throws ArgumentException.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            // The trailing separator keeps one folder from matching a sibling with a longer name:
            // the base for Messages_1 ends in Messages_1 plus a separator, so a path under
            // Messages_10 fails the prefix test.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(folder + "/" + fileName);
            // The comparison ignores case, so a path that differs from the base only in letter
            // case still passes.
            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid file name.");
            return fullPath;
        }

    }
}
