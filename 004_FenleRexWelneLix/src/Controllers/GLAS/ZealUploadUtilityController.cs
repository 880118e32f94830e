/*
 * Backs a spreadsheet upload utility. One action returns a named sample file from
 * PF_Uploads/Samples, and the other saves each posted workbook to PF_Uploads/Temp and passes its
 * path, with settings from a JSON form field, to ZealUploadUtilityService.UploadItems. The work
 * runs in delegates that RestApiHandler executes and turns into responses, and GetPathWithin keeps
 * every file name inside its folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using Newtonsoft.Json;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class ZealUploadUtilityController : ApiController
    {
        private ZealUploadUtilityService Service = new ZealUploadUtilityService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/ZealUploadUtility/DownloadSample/{t}")]
        public HttpResponseMessage DownloadSample(string t)
        {
            RestApiHandler.FileDownload Download = delegate ()
            {
                // t comes from the URL segment and names the sample file; GetPathWithin answers
                // 400 for a name that resolves outside Samples.
                return GetPathWithin(HttpContext.Current.Server.MapPath("~/PF_Uploads/Samples"), t);
            };
            return RestApi.GetFile(Download);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ZealUploadUtility/ExcelUpload")]
        public HttpResponseMessage UploadFile()
        {
            RestApiHandler.ControllerLogic service = delegate ()
            {
                var newpath = HttpContext.Current.Server.MapPath("~/PF_Uploads");
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                // The DataObj form field must hold JSON for UploadUtilityDataModel; it is read
                // once and shared by every posted file.
                var dataObj = JsonConvert.DeserializeObject<UploadUtilityDataModel>(httpRequest.Form["DataObj"]);
                // An empty SetupName falls back to "Sheet1".
                if (string.IsNullOrEmpty(dataObj.SetupName))
                    dataObj.SetupName = "Sheet1";
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    var folderExists = Directory.Exists(newpath);
                    if (!folderExists)
                        Directory.CreateDirectory(newpath);
                    newpath += "/Temp";
                    folderExists = Directory.Exists(newpath);
                    if (!folderExists)
                        Directory.CreateDirectory(newpath);
                    // Uploads go to PF_Uploads/Temp under a new unique name that keeps only the
                    // extension of the client's file name.
                    var filePath = GetPathWithin(newpath, Guid.NewGuid().ToString("N") + Path.GetExtension(Path.GetFileName(postedFile.FileName)));
                    // The file is checked by ProjectGlobalValues.ValidateFile before SaveAs writes
                    // it.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filePath);
                    // The shared dataObj gets the new filePath before each UploadItems call, so
                    // every call sees the file that was just saved.
                    dataObj.filePath = filePath;
                    Service.UploadItems(dataObj);
                }
                return "Uploaded Successfully";
            };

            return RestApi.GetResponse(service);
        }

        /// <summary>
        /// Resolves name inside baseFolder and answers 400 Bad Request unless the absolute result
        /// starts with that folder plus a separator, ignoring case. For example, "..\x" is
        /// rejected, and a null name yields the folder itself.
        /// </summary>
        private static string GetPathWithin(string baseFolder, string name)
        {
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(root, name ?? string.Empty));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new HttpResponseException(HttpStatusCode.BadRequest);
            return fullPath;
        }
    }

}
