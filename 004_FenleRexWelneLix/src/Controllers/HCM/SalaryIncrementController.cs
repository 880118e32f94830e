/*
 * Handles bulk salary increments through Excel. The export action has the service write a uniquely
 * named workbook into the site's Uploads folder, and its path is returned to
 * RestApiHandler.GetFile for download. The upload action handles its own response instead of using
 * RestApiHandler. It saves each posted file under the configured HCM upload path's Temp folder,
 * reads Sheet1 into a DataTable, and passes the table and saved path to
 * SalaryIncrementService.UploadExcel. Any exception is logged and returned as a 400 with its
 * message.
 */
using System;
using System.Linq;
using System.Web;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Models.DTO;
using Newtonsoft.Json;
using System.IO;
using FenleRex.WelneLix.Labels;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class SalaryIncrementController : ApiController
    {
        private SalaryIncrementService Service = new SalaryIncrementService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/SalaryIncrement/ExportToExcel")]
        public HttpResponseMessage DownloadCustomFormData(int OrgId, int AppId, int PayRollCalanderID)
        {
            RestApiHandler.FileDownload fd = () =>
            {
                // Format N gives 32 hex digits without hyphens, so concurrent exports write to
                // distinct file names.
                string FileName = "IncrementSalary_" + Guid.NewGuid().ToString("N") + ".xlsx";
                // The folder is created if missing before the service is asked to write into it.
                string PhysicalPath = HttpContext.Current.Server.MapPath("~/Uploads");
                if (!Directory.Exists(PhysicalPath))
                    Directory.CreateDirectory(PhysicalPath);

                Service.ExportToExcel(OrgId, AppId, PayRollCalanderID, PhysicalPath, FileName);
                string FilePath = Path.Combine(PhysicalPath, FileName);
                // The returned path must match where ExportToExcel wrote the file, because GetFile
                // serves from this path.
                return FilePath;
            };

            return RestApi.GetFile(fd);
        }

        [Authorize]
        [HttpPost]
        [Route("api/SalaryIncrement/UploadExcel")]
        public HttpResponseMessage UploadBulkUsers(int OrgId, int AppId)
        {
            HttpResponseMessage result = new HttpResponseMessage();

            try
            {
                #region "Read File"
                // The upload root comes from the cached reserve word HCM_UPLOAD_PATH rather than
                // from MapPath. Files therefore land under whatever path that setting holds.
                string relativePath = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");

                var httpRequest = HttpContext.Current.Request;
                // An empty request fails with a CustomException. The catch below turns it into a
                // 400 carrying the no-file message.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                // HttpFileCollection enumerates form keys, so each key is used to fetch its posted
                // file.
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];

                    // Both the root and its Temp subfolder are created on demand, in that order,
                    // because CreateDirectory for Temp relies on the root path.
                    var rootPath = relativePath;
                    bool isExists = Directory.Exists(rootPath);
                    if (!isExists)
                        Directory.CreateDirectory(rootPath);
                    rootPath = rootPath + "/Temp";
                    isExists = Directory.Exists(rootPath);
                    if (!isExists)
                        Directory.CreateDirectory(rootPath);
                    var fileSavePath = rootPath + "/" + Path.GetFileName(postedFile.FileName);

                    // Validation runs before SaveAs, so a file it rejects by throwing is never
                    // written to disk.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(fileSavePath);

                    #endregion

                    #region "Convert Excel To Datatable"
                    string sheet1 = "Sheet1";
                    DataTable dt = ExcelSheetReader.ReadSheet(fileSavePath, sheet1);
                    #endregion
                    // Each file is imported as soon as it is read. If a later file throws, files
                    // already imported stay imported, and the remaining files are skipped.
                    Service.UploadExcel(OrgId, AppId, dt, fileSavePath);
                }
                result.Content = new StringContent(JsonConvert.SerializeObject("Assign Bulk Elements Processed Successfully"));
                result.StatusCode = HttpStatusCode.OK;
            } //End Try
            catch (Exception ex)
            {
                // Both the message and the full exception text, including the stack trace, are
                // logged. The client receives only the message.
                LogHelper.WriteError(ex.Message + "\n" + ex.ToString());
                result.StatusCode = HttpStatusCode.BadRequest;
                result.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }
            return result;
        }

    }
}
