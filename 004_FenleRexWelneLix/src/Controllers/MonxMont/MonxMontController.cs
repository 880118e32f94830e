/*
 * Handles the MonxMont text-file exchange. DownloadTxtFile writes the service's lines for an
 * organisation, partner and date range into a file under ~/Uploads/MonxMont and hands that path to
 * RestApiHandler.GetFile. UploadFile saves posted files under ~/PF_Uploads/Temp and passes the
 * saved path and form values to UploadMont. The remaining POST actions copy o and p1 from the
 * common parameter model into ints for header, history and partner lookups. FormatDate turns the
 * client's dd/MM/yyyy dates into the dd-MMM-yyyy text the download model carries.
 */
using FenleRex.DordaTia.Utils;
using System;
using FenleRex.WelneLix.Labels;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.MonxMont;
using FenleRex.WelneLix.Services.MonxMont;
using FenleRex.WelneLix.CalvoVio;
using System.Linq.Expressions;

namespace FenleRex.WelneLix.Controllers.MonxMont
{
    public class MonxMontController : ApiController
    {
        private MonxMontService Service = new MonxMontService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/ILAS/MonxMont/DownloadTxtFile")]
        public HttpResponseMessage DownloadTxtFile(string OrgId, string PartnerId, string FromDate, string ToDate)
        {
            // This delegate returns a file path rather than data, and GetFile receives that path
            // only after the file has been written.
            RestApiHandler.FileDownload filelogic = delegate ()
            {
                MonxMontDataModel Parameters = new MonxMontDataModel();

                // OrgId and PartnerId arrive as query strings, and Convert.ToInt32 gives 0 for
                // null and throws on non-numeric text. A date that fails to parse becomes null in
                // the model rather than raising an error.
                Parameters.ORG_ID = Convert.ToInt32(OrgId);
                Parameters.FROM_DATE = FormatDate(FromDate);
                Parameters.TO_DATE = FormatDate(ToDate);
                Parameters.PARTNER_ID = Convert.ToInt32(PartnerId);

                // The service builds the name from the partner and organisation, so repeated
                // downloads for the same pair write to the same path.
                string fileName = Service.GetMontFileName(PartnerId, OrgId);
                string filePath = HttpContext.Current.Server.MapPath("~/Uploads/MonxMont");
                string filePathWithFileName = Path.Combine(filePath, fileName);

                // Check if the directory exists and create if it doesn't
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                // Check if the file already exists and delete it
                if (File.Exists(filePathWithFileName))
                {
                    // The writer below opens in append mode, so without this delete a second
                    // download would add its lines after the first download's content.
                    File.Delete(filePathWithFileName);
                }

                // After the delete above this condition always holds, so the lines are fetched and
                // written on every call.
                if (!File.Exists(filePathWithFileName))
                {
                    List<string> lines = Service.GetPrdData(Parameters);// Get the list of strings

                    // Write each string as a new line in the file
                    foreach (string line in lines)
                    {
                        // The file is opened, appended to and closed once per line. WriteLine ends
                        // every line with the writer's newline, including the last one.
                        using (StreamWriter writer = new StreamWriter(Path.Combine(filePath, fileName), true))
                        {
                            writer.WriteLine(line);
                        }
                    }
                }
                return filePathWithFileName;
            };
            return RestApi.GetFile(filelogic);
        }

        [Authorize]
        [HttpPost]
        [System.Web.Http.Route("api/ILAS/MonxMont/UploadMont")]
        public HttpResponseMessage UploadFile()
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                // Uploads go to the site's PF_Uploads folder, mapped to a physical path, rather
                // than to the HCM_UPLOAD_PATH reserve word used by the question upload.
                var filePath = HttpContext.Current.Server.MapPath("~/PF_Uploads");
                HttpRequest request = HttpContext.Current.Request;
                UploadUtilityDataModel Parameters = new UploadUtilityDataModel();

                if (request.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                foreach (string file in request.Files)
                {
                    try
                    {
                        var postedFile = request.Files[file];
                        bool exists = Directory.Exists(filePath);

                        if (!exists)
                            Directory.CreateDirectory(filePath);

                        filePath += "/Temp";

                        exists = Directory.Exists(filePath);

                        if (!exists)
                            Directory.CreateDirectory(filePath);

                        // Unlike the question upload, this keeps the client's own file name, so a
                        // later upload with the same name gets the same path.
                        var filecomplete = filePath + "/" + Path.GetFileName(postedFile.FileName);

                        ProjectGlobalValues.ValidateFile(postedFile);
                        postedFile.SaveAs(filecomplete);
                        // When several files are posted, Parameters keeps only the path of the
                        // last file saved.
                        Parameters.filePath = filecomplete;
                    }
                    catch (Exception e)
                    {
                        // Any failure while validating or saving is logged in full and then
                        // replaced by a generic message, so the client sees none of the detail,
                        // including a rejection from ValidateFile.
                        LogHelper.WriteError(e);
                        throw new CustomException("Server error occured");
                    }
                }
                // The form fields are read only when PartnerId is present. Once it is, OrgId,
                // ApplicationId and BranchId must be sent too, because each is dereferenced with
                // ToString. BranchId ends up in ExtraUploadValues.
                if (HttpContext.Current.Request.Form["PartnerId"] != null)
                {
                    Parameters.PartnerId = HttpContext.Current.Request.Form["PartnerId"].ToString();
                    Parameters.OrgId = HttpContext.Current.Request.Form["OrgId"].ToString();
                    Parameters.ApplicationId = HttpContext.Current.Request.Form["ApplicationId"].ToString();
                    Parameters.ExtraUploadValues = HttpContext.Current.Request.Form["BranchId"].ToString();
                }
                return Service.UploadMont(Parameters);
            };
            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [System.Web.Http.Route("api/ILAS/MonxMont/GetMontHeaderRecords")]
        public HttpResponseMessage GetMontHeaderRecords(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                CommonParamsDataModel param = new CommonParamsDataModel();
                // For both header and history lookups, o is the organisation and p1 the partner.
                param.OrgId = Convert.ToInt32(record.o);
                param.PartnerId = Convert.ToInt32(record.p1);

                var result = Service.GetMontHeaders(param);
                return result;
            };
            return RestApi.GetResponse(logic);
        }
        [Authorize]
        [HttpPost]
        [System.Web.Http.Route("api/ILAS/MonxMont/GetMontHistoryRecord")]
        public HttpResponseMessage GetMontHistoryRecord(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                CommonParamsDataModel param = new CommonParamsDataModel();
                param.OrgId = Convert.ToInt32(record.o);
                param.PartnerId = Convert.ToInt32(record.p1);

                var result = Service.GetMontHistoryRecord(param);
                return result;
            };
            return RestApi.GetResponse(logic);
        }

        /// <summary>
        /// Parses strictly with the invariant culture, and DateTimeStyles.None rejects surrounding
        /// whitespace. 05/03/yyyy becomes 05-Mar-yyyy, while a null or an impossible day such as
        /// 31/02 returns null. The output takes its month abbreviation from the current culture.
        /// </summary>
        public string FormatDate(string dateString)
        {
            if (DateTime.TryParseExact(dateString, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime parsedDate))
            {
                string formattedDate = parsedDate.ToString("dd-MMM-yyyy");
                return formattedDate;
            }
            else
            {
                return null;
            }
        }

        [Authorize]
        [HttpPost]
        [System.Web.Http.Route("api/ILAS/MonxMont/LoadPartners")]
        public HttpResponseMessage LoadPartners(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic logic = delegate ()
            {
                CommonParamsDataModel param = new CommonParamsDataModel();
                // Listing partners needs only the organisation.
                param.OrgId = Convert.ToInt32(record.o);

                var result = Service.LoadPartners(param);
                return result;
            };
            return RestApi.GetResponse(logic);
        }
    }
}
