/*
 * Accepts uploaded question-bank workbooks and hands their two sheets to
 * UploadBulkQuestionService. Both actions follow one path. They check that at least one file was
 * posted and make sure the upload folder and its Temp subfolder exist. They validate each file and
 * save it under a new random name that keeps only its extension, then build an OLE DB connection
 * string from that extension. Finally they read the "Question List" and "Answer List" sheets and
 * pass both tables on. The two actions differ only in the final service call, where
 * UploadBulkCourseQuestion also passes CourseId and QuizId.
 */
using System.Net.Http;
using System.Data.OleDb;
using System.Data;
using System.Web.Http;
using System.Web;
using Newtonsoft.Json;
using System.Xml;
using System;
using FenleRex.DordaTia.Utils;
using System.IO;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.WelneLix.Services.LMS;

namespace FenleRex.WelneLix.Controllers.LMS
{
    public class UploadBulkQuestionController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request, so this handler and the service below
        /// belong to a single request.
        /// </summary>
        RestApiHandler RestApi = new RestApiHandler();
        UploadBulkQuestionService Service = new UploadBulkQuestionService();

        [Authorize]
        [HttpPost]
        [Route("api/BulkQuestion/UploadQuestionBank")]
        public HttpResponseMessage UploadQuestionBank(int OrgId, string Append)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // The root upload folder comes from the cached reserve word HCM_UPLOAD_PATH, not
                // from the web application's own folder.
                string filePath1 = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");

                HttpRequest request = HttpContext.Current.Request;
                // With no posted file the request fails with the no-file-selected message before
                // any folder is created.
                if (request.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }

                foreach (string file in request.Files)
                {
                    var postedFile = request.Files[file];
                    bool exists = Directory.Exists(filePath1);

                    if (!exists)
                        Directory.CreateDirectory(filePath1);

                    filePath1 += "/Temp";

                    exists = Directory.Exists(filePath1);

                    if (!exists)
                        Directory.CreateDirectory(filePath1);

                    // A GUID in "N" form (32 hex digits, no hyphens) replaces the client's file
                    // name, so two uploads named the same never share a path. Only the extension,
                    // e.g. .xlsx, is kept, because it picks the OLE DB provider below.
                    var filecomplete = filePath1 + "/" + Guid.NewGuid().ToString("N") + Path.GetExtension(Path.GetFileName(postedFile.FileName));

                    // Validation runs before SaveAs, so a file that ValidateFile rejects by
                    // throwing is never written to disk.
                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filecomplete);

                    var cn = new System.Data.Common.DbConnectionStringBuilder(); // the workbook's OLE DB connection string, read by ExcelSheetReader
                    {
                        DataTable dtMaster = new DataTable();
                        DataTable dtPF_Ut = new DataTable();
                        string path = filecomplete;
                        string Extn = System.IO.Path.GetExtension(path);
                        // The comparison is exact and case-sensitive. Only lowercase .xls selects
                        // the Jet provider with Excel 8.0, and only lowercase .xlsx selects the
                        // ACE provider with Excel 12.0 Xml. HDR=YES makes each sheet's first row
                        // the column names.
                        if (Extn == ".xls")
                            cn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties='Excel 8.0;HDR=YES;'";
                        if (Extn == ".xlsx")
                            cn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties='Excel 12.0 Xml;HDR=YES;'";

                        // Both sheets are read from the same saved file, by these exact sheet
                        // names, before the upload call receives either table.
                        dtMaster = Service.GetData("Question List", cn.ConnectionString);
                        dtPF_Ut = Service.GetData("Answer List", cn.ConnectionString);
                        // Append is passed through unchanged, so how it treats existing questions
                        // is decided inside the service.
                        Service.UploadExcel(OrgId, dtMaster, dtPF_Ut, Append);
                    }
                }
                // The success text is returned only after every posted file has gone through the
                // loop; an exception from any file ends the loop there.
                return "Uploaded Successfully";

            };
            return RestApi.GetResponse(logic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/BulkQuestion/UploadBulkCourseQuestion")]
        public HttpResponseMessage UploadBulkCourseQuestion(int OrgId, int CourseId, int QuizId, string Append)
        {
            // This is the same flow as UploadQuestionBank. CourseId and QuizId are not used until
            // the final service call.
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                string filePath1 = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");

                HttpRequest request = HttpContext.Current.Request;
                if (request.Files.Count < 1)
                {
                    throw new CustomException(Labels.GeneralMessages.no_file_selected);
                }

                foreach (string file in request.Files)
                {
                    var postedFile = request.Files[file];
                    bool exists = Directory.Exists(filePath1);

                    if (!exists)
                        Directory.CreateDirectory(filePath1);

                    filePath1 += "/Temp";

                    exists = Directory.Exists(filePath1);

                    if (!exists)
                        Directory.CreateDirectory(filePath1);

                    var filecomplete = filePath1 + "/" + Guid.NewGuid().ToString("N") + Path.GetExtension(Path.GetFileName(postedFile.FileName));

                    ProjectGlobalValues.ValidateFile(postedFile);
                    postedFile.SaveAs(filecomplete);

                    var cn = new System.Data.Common.DbConnectionStringBuilder(); // the workbook's OLE DB connection string, read by ExcelSheetReader
                    {
                        DataTable dtMaster = new DataTable();
                        DataTable dtPF_Ut = new DataTable();
                        string path = filecomplete;
                        string Extn = System.IO.Path.GetExtension(path);
                        if (Extn == ".xls")
                            cn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties='Excel 8.0;HDR=YES;'";
                        if (Extn == ".xlsx")
                            cn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties='Excel 12.0 Xml;HDR=YES;'";

                        dtMaster = Service.GetData("Question List", cn.ConnectionString);
                        dtPF_Ut = Service.GetData("Answer List", cn.ConnectionString);
                        // The two tables are passed along with the organisation, course, quiz and
                        // Append values in one call.
                        Service.UploadBulkCourseQuestion(OrgId, CourseId, QuizId, dtMaster, dtPF_Ut, Append);
                    }
                }
                return "Uploaded Successfully";

            };
            return RestApi.GetResponse(logic);
        }
    }
}
