/*
 * Handles insured-person spreadsheets and alteration records for a document. Two GET actions
 * return sample Excel templates from a fixed application folder through RestApiHandler.GetFile.
 * The alteration actions pair the posted column names with their values before calling the
 * service. DeleteBulkItem saves each uploaded workbook under a GUID name in a temporary folder and
 * reads its "Sheet1" through an OLE DB connection string chosen by file extension. It then loads
 * the document header and hands the header and the rows to InsuredItemsUploadService for bulk
 * deletion.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Controllers.GLAS
{
    public class InsuredItemsUploadController : ApiController
    {
        InsuredItemsUploadService Service = new InsuredItemsUploadService();
        RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/DocumentEntry/UploadItems/DownloadSample")]
        public HttpResponseMessage DownloadSample()
        {

            // The delegate only supplies the physical path, mapped from the application-relative
            // template location. GetFile produces the download response.
            RestApiHandler.FileDownload FileDownload = new RestApiHandler.FileDownload(() =>
            {
                return HttpContext.Current.Server.MapPath(@"~/PF_Uploads/Samples/Insured_person_Template.xlsx");

            });
            return RestApi.GetFile(FileDownload);
        }

        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/AddToAlteration")]
        public HttpResponseMessage AddToAlteration(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // COLS and VALS are paired by position: COLS ["NAME","AGE"] with VALS ["Ali","30"]
                // gives {NAME:"Ali", AGE:"30"}. A repeated column name makes Dictionary.Add throw,
                // and fewer values than columns throws on the index. Extra values are ignored.
                Dictionary<string, string> kys = new Dictionary<string, string>();
                int cc = 0;
                foreach (string k in record.COLS)
                {
                    kys.Add(k, record.VALS[cc]);
                    cc++;
                }
                record.keys = kys;
                Service.AddToAlteration(record);
                return "Person Added Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }
        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/AddToAlterationAndDelete")]

        public HttpResponseMessage AddToAlterationAndDelete(PostingDataModel record)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                // Builds the same position-paired key map as AddToAlteration before calling the
                // delete variant of the service.
                Dictionary<string, string> kys = new Dictionary<string, string>();
                int cc = 0;
                foreach (string k in record.COLS)

                {
                    kys.Add(k, record.VALS[cc]);
                    cc++;
                }

                record.keys = kys;
                Service.AddToAlterationAndDelete(record);
                return "Person Deleted Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [Authorize]
        [HttpPost]
        [Route("api/DocumentEntry/{Org}/{BranchId}/{RefNo}/{AppId}/DeleteBulkItem")]
        public HttpResponseMessage DeleteBulkItem(int Org, int BranchId, string RefNo,int AppId,bool IsSelfDelete=true)
        {
            RestApiHandler.ControllerLogic controllerLogic = new RestApiHandler.ControllerLogic(() =>
            {
                string FilePath = HttpContext.Current.Server.MapPath(@"~/PF_Uploads");
                var request = System.Web.HttpContext.Current.Request;

                // Rejects the request before touching the disk when no file was posted.
                if (request.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }
                foreach (string file in request.Files)
                {
                    var postedFile = request.Files[file];
                    // Creates the upload folders on demand, so the first upload works on a fresh
                    // deployment.
                    bool exists = System.IO.Directory.Exists(FilePath);
                    if (!exists) System.IO.Directory.CreateDirectory(FilePath);
                    FilePath = FilePath + "/Temp";
                    exists = System.IO.Directory.Exists(FilePath);
                    if (!exists) System.IO.Directory.CreateDirectory(FilePath);
                    // The saved name is a new 32-hex-digit GUID ("N" format, no hyphens) plus the
                    // original extension, so "staff.xlsx" becomes something like "<guid>.xlsx".
                    // This keeps uploads with the same name from overwriting each other.
                    // ValidateFile runs before SaveAs.
                    string dstpath = FilePath + "/" + System.Guid.NewGuid().ToString("N") + Path.GetExtension(Path.GetFileName(postedFile.FileName));
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(dstpath);

                    string Extension = Path.GetExtension(dstpath);
                    string conString = string.Empty;
                    // The extension test is case-sensitive: ".XLSX" matches neither branch and
                    // leaves conString empty. For ".xls" and ".xlsx", the configured template has
                    // its {0} placeholder replaced by the saved file's path.
                    if (Extension == ".xls")
                    {
                        conString = ConfigurationManager.ConnectionStrings["Excel03ConString"].ConnectionString;
                        conString = string.Format(conString, dstpath);
                    }
                    if (Extension == ".xlsx")
                    {
                        conString = ConfigurationManager.ConnectionStrings["Excel07ConString"].ConnectionString;
                        conString = string.Format(conString, dstpath);
                    }
                    string Sheet1 = "Sheet1";
                    // Only the worksheet named "Sheet1" is read. Rows on other sheets are never
                    // seen.
                    DataTable theReader = ExcelSheetReader.ReadSheetFromOleDb(conString, Sheet1);
                    // The document header is looked up by org, branch and reference number, and it
                    // is passed together with the sheet rows and AppId.
                    DocumentHeaderModel ob = Service.GetDocObj(Org,BranchId,RefNo);
                    Service.DeleteBulkItems(ob, theReader, false, AppId,IsSelfDelete);



                }

                // This text is returned only after every posted file has been read and processed.
                return "Uploadded Successfully";
            });
            return RestApi.GetResponse(controllerLogic);
        }


        [HttpGet]
        [Route("api/DocumentEntry/UploadItems/DownloadGHSample")]
        public HttpResponseMessage DownloadGHSample()
        {

            // Same mechanism as DownloadSample, but points at the GH template file.
            RestApiHandler.FileDownload FileDownload = new RestApiHandler.FileDownload(() =>
            {
                return HttpContext.Current.Server.MapPath(@"~/PF_Uploads/Samples/GH_Insured_person_Template.xlsx");

            });
            return RestApi.GetFile(FileDownload);
        }

    }
}
