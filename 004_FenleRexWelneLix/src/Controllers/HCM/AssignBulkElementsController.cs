/*
 * Offers two authorized endpoints for assigning elements in bulk through spreadsheets. The export
 * endpoint has AssignBulkElementsService write an .xlsx for an organization, element, payroll
 * calendar and pay period, then hands the file's path to RestApiHandler.GetFile. The upload
 * endpoint saves each posted workbook under the folder named by the HCM_UPLOAD_PATH reserve word
 * and passes the rows read from its Sheet1 to the same service. The controller only chooses the
 * folders and file names; the service does the writing and the processing.
 */
using System.Net.Http;
using System.Web.Http;

using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Web;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Net;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class AssignBulkElementsController : ApiController
    {
        AssignBulkElementsService Service = new AssignBulkElementsService();
        RestApiHandler RestApi = new RestApiHandler();

        // GET: ExportToExcel
        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/AssignBulkElements/ExportToExcel")]
        public HttpResponseMessage DownloadCustomFormData(int OrgId, int ElementID, int PayRollCalanderID, int PayPeriodsDatesID)
        {
            RestApiHandler.FileDownload handle = () =>
            {
                // A new GUID in the name keeps concurrent exports from writing to the same file in
                // the shared ~/Uploads folder.
                string fileName = "BulkElementAssignment_" + Guid.NewGuid().ToString("N") + ".xlsx";
                string file = HttpContext.Current.Server.MapPath("~/Uploads");
                if (!System.IO.Directory.Exists(file))
                    System.IO.Directory.CreateDirectory(file);

                // The service gets the folder and the name separately, and the returned path is
                // built from the same two values, so GetFile is pointed at exactly what the
                // service wrote.
                Service.ExportToExcel(OrgId, ElementID, PayRollCalanderID, PayPeriodsDatesID, file, fileName);

                string path = System.IO.Path.Combine(file, fileName);
                return path;
            };

            return RestApi.GetFile(handle);
        }

        // POST: UploadExcel
        [Authorize]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/AssignBulkElements/UploadExcel")]
        public HttpResponseMessage UploadBulkUsers(int OrgId)
        {
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {

                // Uploads go under a configured reserve-word folder rather than the site-relative
                // folder the export uses; it and its Temp subfolder are created on demand.
                string path = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");

                var httpRequest = HttpContext.Current.Request;

                // An empty upload is raised as an exception, so the catch below turns it into a
                // 400 with the no_file_selected label as its message.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }

                // Files are validated, saved and processed one at a time. If a later file fails,
                // the earlier ones have already been passed to the service even though the
                // response is a 400.
                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];

                    bool exists = System.IO.Directory.Exists(path);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(path);

                    //create new path in uploads
                    string tempPath = path + "/" + "Temp";
                    exists = System.IO.Directory.Exists(tempPath);
                    if (!exists)
                        System.IO.Directory.CreateDirectory(tempPath);

                    // Only the extension of the client's file name is kept and the rest is a fresh
                    // GUID, so "data.xlsx" becomes Temp/ followed by 32 hex characters and
                    // ".xlsx".
                    var filePath = tempPath + "/" + Guid.NewGuid().ToString("N") + Path.GetExtension(Path.GetFileName(postedFile.FileName));

                    // Validation runs before SaveAs, so if it throws, nothing is written and the
                    // catch reports the error.
                    ProjectGlobalValues.ValidateFile(postedFile); //Mandatory

                    postedFile.SaveAs(filePath);

                    // Only the sheet named Sheet1 is requested from ExcelSheetReader.
                    string sheetNameOnly = "Sheet1";

                    Service.UploadExcel(OrgId, ExcelSheetReader.ReadSheet(filePath, sheetNameOnly), filePath);
                }

                // The message is JSON-serialized, so clients receive it as a quoted JSON string.
                response.Content = new StringContent(JsonConvert.SerializeObject("Assign Bulk Elements Processed Successfully"));
                response.StatusCode = HttpStatusCode.OK;

            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);

                // Every failure, including the no-file case, is logged and returned as a 400 whose
                // body is the exception message serialized as JSON.
                response.StatusCode = HttpStatusCode.BadRequest;
                response.Content = new StringContent(JsonConvert.SerializeObject(ex.Message));
            }

            return response;
        }
    }
}
