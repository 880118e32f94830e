/*
 * Provides the bank setup bulk-upload endpoints: one serves a fixed sample workbook, the other
 * stores each posted file under PF_Uploads/Temp and picks an Excel connection string from its
 * extension. Both actions put their work in delegates that RestApiHandler runs and turns into the
 * HTTP response, so exceptions raised inside reach that handler. GetPathWithin keeps every saved
 * file inside its target folder.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Labels;
using System.Configuration;
using System.Data.OleDb;
using System.IO;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class BankSetupUploadExcelController : ApiController
    {
        private InsuredItemsUploadService Service = new InsuredItemsUploadService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/BankSetup/UploadItems/DownloadSample")]
        public HttpResponseMessage DownloadSample()
        {
            // The delegate only yields the physical path of the sample; RestApiHandler.GetFile
            // builds the download from it.
            RestApiHandler.FileDownload Download = delegate ()
            {
                return HttpContext.Current.Server.MapPath("~/PF_Uploads/Samples/BankSetup.xlsx");
            };
            return RestApi.GetFile(Download);
        }


        [Authorize]
        [HttpPost]
        [Route("api/BankSetup/BankSetupExcelUpload")]
        public HttpResponseMessage UploadBulkUsers()
        {
            // Runs inside RestApi.GetResponse, so the CustomException for an empty request is
            // turned into a reply by that handler.
            RestApiHandler.ControllerLogic service = delegate ()
            {
                var newpath = HttpContext.Current.Server.MapPath("~/PF_Uploads");
                var httpRequest = HttpContext.Current.Request;
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    // PF_Uploads and its Temp subfolder are created on demand before the file is
                    // saved.
                    var folderExists = Directory.Exists(newpath);
                    if (!folderExists)
                        Directory.CreateDirectory(newpath);
                    newpath += "/Temp";
                    folderExists = Directory.Exists(newpath);
                    if (!folderExists)
                        Directory.CreateDirectory(newpath);
                    // Path.GetFileName drops any folder part the client sent, and GetPathWithin
                    // then rejects a name that still resolves outside Temp.
                    var filePath = GetPathWithin(newpath, Path.GetFileName(postedFile.FileName));
                    postedFile.SaveAs(filePath);
                    var extType = Path.GetExtension(filePath);
                    var connString = string.Empty;
                    // Only the extension picks the configured template: ".xls" uses
                    // Excel03ConString and ".xlsx" uses Excel07ConString. Any other extension
                    // leaves connString empty, and because the comparison is case-sensitive
                    // ".XLSX" falls into that case.
                    if (extType == ".xls")
                    {
                        connString = ConfigurationManager.ConnectionStrings["Excel03ConString"].ConnectionString;
                        // string.Format fills the template's placeholder with the saved file's
                        // full path.
                        connString = string.Format(connString, filePath);
                    }
                    else if (extType == ".xlsx")
                    {
                        connString = ConfigurationManager.ConnectionStrings["Excel07ConString"].ConnectionString;
                        connString = string.Format(connString, filePath);
                    }
                }
                return "Uploadded Successfully";
            };
            return RestApi.GetResponse(service);
        }

        /// <summary>
        /// Makes baseFolder absolute with exactly one trailing separator, combines it with name and
        /// resolves ".." segments, then answers 400 Bad Request unless the result still starts with
        /// that root (ignoring case). With base C:\app\Temp, the name "..\x.xlsx" resolves to
        /// C:\app\x.xlsx and is rejected. The trailing separator also stops a sibling such as
        /// C:\app\Temp2 from matching. A null name becomes empty and yields the root itself.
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
