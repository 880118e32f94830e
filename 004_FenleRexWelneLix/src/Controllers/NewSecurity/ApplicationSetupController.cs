/*
 * Serves the application setup record and lets authorized users save it and send a test email. It
 * also returns daily log files, accepts logo and other uploads, serves logo images and forwards
 * posted parameters to the dashboard and common-params services. Data actions go through
 * ControllerLogic and RestApi.GetResponse. File actions instead return a path from a FileDownload
 * delegate, which RestApi.GetFile or RestApi.GetImage turns into the response. Upload and logo
 * paths are built under the folder returned by ApplicationSetupService.GetAdminUploadPath.
 */
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.WelneLix.Labels;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Models;
using FenleRex.WelneLix.Services.NewSecurity;
using OfficeOpenXLS = DevExpress.Spreadsheet;
using DevExpress.Web;
using System.Data;
using System.Runtime.Remoting.Messaging;



using FenleRex.WelneLix.Models;

using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;

using System.Security.Principal;
using System.Web.Http.Controllers;
using System.Data.SqlClient;

using static FenleRex.DordaTia.Utils.RestApiHandler;

namespace FenleRex.WelneLix.Controllers.NewSecurity
{
    public class ApplicationSetupController : ApiController
    {
        /// <summary>
        /// Service (ApplicationSetupService) and Services (CommonParamsService) differ by a single
        /// letter. The tab, restriction, menu-option and reserve-word actions use Services.
        /// </summary>
        ApplicationSetupService Service = new ApplicationSetupService();
        CommonParamsService Services = new CommonParamsService();
        RestApiHandler RestApi = new RestApiHandler();

        [HttpGet]
        [Route("api/ApplicationSetup/GetData")]
        public HttpResponseMessage GetData()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                return Service.GetData();
            }); return RestApi.GetResponse(cLogic);
        }


        [Authorize]
        [HttpGet]
        [Route("api/ApplicationSetup/DownloadLogFile")]
        public HttpResponseMessage DownloadLogFile(string date = null)
        {
            FileDownload fDownload = new FileDownload(delegate ()
            {
                // The file name uses the dd-MM-yyyy form. An incoming date is read as dd/MM/yyyy
                // and rewritten with dashes, so an input such as day/month/year with slashes maps
                // to the same day with dashes.
                string datename = DateTime.Now.ToString("dd-MM-yyyy");
                if(!string.IsNullOrEmpty(date))
                    datename = ConversionExtensions.ToDateTime(date, "dd/MM/yyyy").Value.ToString("dd-MM-yyyy");
                // With a log file name N, the result is N_dd-MM-yyyy.txt in the log folder. The
                // error and info variants below insert _error_ or _info_ in place of the single
                // underscore.
                return Path.Combine(PelnoLor.GetLogFileLocation(), PelnoLor.GetLogFileName() + "_" + datename + ".txt");
            }); return RestApi.GetFile(fDownload);
        }

        [Authorize]
        [HttpGet]
        [Route("api/ApplicationSetup/DownloadErrorLogFile")]
        public HttpResponseMessage DownloadErrorLogFile(string date = null)
        {
            FileDownload fDownload = new FileDownload(delegate ()
            {
                string datename = DateTime.Now.ToString("dd-MM-yyyy");
                if (!string.IsNullOrEmpty(date))
                    datename = ConversionExtensions.ToDateTime(date, "dd/MM/yyyy").Value.ToString("dd-MM-yyyy");
                // Same date handling as DownloadLogFile; only the _error_ marker in the name
                // differs.
                return Path.Combine(PelnoLor.GetLogFileLocation(), PelnoLor.GetLogFileName() + "_error_" + datename + ".txt");
            }); return RestApi.GetFile(fDownload);
        }

        [Authorize]
        [HttpGet]
        [Route("api/ApplicationSetup/DownloadInfoLogFile")]
        public HttpResponseMessage DownloadInfoLogFile(string date = null)
        {
            FileDownload fDownload = new FileDownload(delegate ()
            {
                string datename = DateTime.Now.ToString("dd-MM-yyyy");
                if (!string.IsNullOrEmpty(date))
                    datename = ConversionExtensions.ToDateTime(date, "dd/MM/yyyy").Value.ToString("dd-MM-yyyy");
                // Same date handling again, with an _info_ marker in the name.
                return Path.Combine(PelnoLor.GetLogFileLocation(), PelnoLor.GetLogFileName() + "_info_" + datename + ".txt");
            }); return RestApi.GetFile(fDownload);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/Save")]
        public HttpResponseMessage Save(ApplicationSetup record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                Service.Save(record);
                return "Record Saved Successfully";
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/SendTestEmail")]
        public HttpResponseMessage SendTestEmail(ApplicationSetup record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                Service.SendTestEmail(record);
                return "Test Email Successfull";
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/Upload")]
        public HttpResponseMessage UploadFiles()
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                string AdminUploadPath = new ApplicationSetupService().GetAdminUploadPath();

                var httpRequest = HttpContext.Current.Request;
                // A request with no files ends in a CustomException carrying the no_file_selected
                // message, and nothing is written.
                if (httpRequest.Files.Count < 1)
                {
                    throw new CustomException(GeneralMessages.no_file_selected);
                }

                foreach (string file in httpRequest.Files)
                {
                    var postedFile = httpRequest.Files[file];
                    // The upload folder and its Company_Logo subfolder are created on demand.
                    // Repeating the check for each file has no effect once they exist.
                    if (!Directory.Exists(AdminUploadPath))
                        Directory.CreateDirectory(AdminUploadPath);

                    var logoPath = AdminUploadPath + "/Company_Logo";

                    if (!Directory.Exists(logoPath))
                        Directory.CreateDirectory(logoPath);

                    // Path.GetFileName keeps only the last segment of the client-supplied name, so
                    // the file always lands directly in Company_Logo.
                    var filePath = logoPath + "/" + Path.GetFileName(postedFile.FileName);

                    // Validation runs before SaveAs, so a file it rejects by throwing is not
                    // written. Files handled earlier in the loop stay saved.
                    ProjectGlobalValues.ValidateFile(postedFile);

                    postedFile.SaveAs(filePath);
                }
                return "Uploaded Successfully";
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/UploadVideo")]
        public HttpResponseMessage UploadVideo()
        {
           
                ControllerLogic cLogic = new ControllerLogic(delegate ()
                {
                    string AdminUploadPath = new ApplicationSetupService().GetAdminUploadPath();

                    var httpRequest = HttpContext.Current.Request;
                    if (httpRequest.Files.Count < 1)
                    {
                        throw new CustomException(GeneralMessages.no_file_selected);
                    }

                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];

                        // Unlike logo uploads, these files go to the site root resolved by
                        // MapPath, not to the admin upload folder.
                        var filePath = HttpContext.Current.Server.MapPath("~/" + Path.GetFileName(postedFile.FileName));

                        // As in UploadFiles, a file is validated before it is written, and earlier
                        // files in the same request are kept if a later one fails.
                        ProjectGlobalValues.ValidateFile(postedFile);

                        postedFile.SaveAs(filePath);
                    }
                    return "Uploaded Successfully";
                }); return RestApi.GetResponse(cLogic);

          
        }

        [HttpGet]
        [Route("api/ApplicationSetup/CompanyLogo")]
        public HttpResponseMessage PreviewImage()
        {
            var result = new FileDownload(delegate ()
            {
                var dt = Service.GetData();
                var AdminUploadPath = new ApplicationSetupService().GetAdminUploadPath();
                // The logo file name is read from the COMPANY_LOGO column of the first setup row,
                // so GetData must return at least one row. The path is then
                // AdminUploadPath/Company_Logo/ followed by that name, matching where UploadFiles
                // stores logos.
                string filePath = AdminUploadPath + "/Company_Logo/" + dt.Rows[0]["COMPANY_LOGO"].ToString();
                return filePath;

            }); return RestApi.GetImage(result);
        }

        [HttpGet]
        [Route("api/ApplicationSetup/OrganizationLogo")]
        public HttpResponseMessage OrganizationLogo(string OrgId)
        {
            var result = new FileDownload(delegate ()
            {
                var dt = Service.GetData();
                // Whatever GetOrganizationLogo returns for OrgId is used unchanged as the image
                // path.
                var org = new DashboardService().GetOrganizationLogo(OrgId);
                return org;

            }); return RestApi.GetImage(result);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/GetSystemStatus")]
        public HttpResponseMessage GetSystemStatus(CommonParamsDataModelForPost record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                CommonParamsDataModel prm = new CommonParamsDataModel();
                // Only record.o is read and converted to int for OrgId; the other parameter fields
                // keep their defaults.
                prm.OrgId = ConversionExtensions.ToInt32(record.o);
                return new DashboardService().GetSystemStatus(prm);
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/GetTabs")]
        public HttpResponseMessage GetTabs(CommonParamsDataModelForPost record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                CommonParamsDataModel prm = new CommonParamsDataModel();

                prm.AppId = ConversionExtensions.ToInt32(record.a);
                prm.MenuId = ConversionExtensions.ToInt32(record.a);

                return Services.GetTabs(prm);
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/GetRestrictions")]
        public HttpResponseMessage GetRestrictions(CommonParamsDataModelForPost record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                CommonParamsDataModel prm = new CommonParamsDataModel();
                // The application id is taken from record.a; no other field is set before the
                // call.
                prm.AppId = ConversionExtensions.ToInt32(record.a);

                return Services.GetRestrictions(prm);
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/GetMenuOptions")]
        public HttpResponseMessage GetMenuOptions(CommonParamsDataModelForPost record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                CommonParamsDataModel prm = new CommonParamsDataModel();
                prm.AppId = ConversionExtensions.ToInt32(record.a);

                return Services.GetMenuOptions(prm);
            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ApplicationSetup/RefreshReserveWords")]
        public HttpResponseMessage RefreshReserveWords(CommonParamsDataModelForPost record)
        {
            ControllerLogic cLogic = new ControllerLogic(delegate ()
            {
                CommonParamsDataModel prm = new CommonParamsDataModel();
                prm.AppId = ConversionExtensions.ToInt32(record.a);
                // The refresh runs first, and the confirmation text is returned only if it does
                // not throw.
                Services.RefreshReserveWords(prm);
                return "Reserve Words Refreshed Successfully";

            }); return RestApi.GetResponse(cLogic);
        }

        [Authorize]
        [HttpGet]
        [Route("api/ApplicationSetup/UrduJason/Download")]
        public HttpResponseMessage DownloadUrduJason(string p1, string p2)
        {
            FileDownload fDownload = new FileDownload(delegate ()
            {
                // Only p1 affects the location, and the file name is fixed to EmailTemplates.json
                // whatever the request asks for.
                var filepath = ZealMessageUtility.GetGetUrduMessageUploadPath(p1, "EmailTemplates.json");
                return filepath;
            }); return RestApi.GetFile(fDownload);
        }

    }
}
