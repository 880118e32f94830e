/*
 * Produces unit reports in two ways: a GET builds an Excel workbook chosen by a short code and
 * returns it as a file download, and a POST returns client periodic screening data for a date
 * range. Both pass the work to UnitReportService through RestApiHandler. Routes are spelled out in
 * full because the class has no route prefix.
 */
using System.Net.Http;
using System.Web.Http;
using static FenleRex.DordaTia.Utils.RestApiHandler;
using FenleRex.WelneLix.Models;
using System.Web;
using FenleRex.DordaTia.Utils;
using System.IO;
using FenleRex.WelneLix.Scripts.UnitReport;

namespace FenleRex.WelneLix.Controllers.UnitReport
{
    public class UnitReportController : ApiController
    {
        private UnitReportService Service = new UnitReportService();
        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/ClosingUnit/ExportToExcel")]
        public HttpResponseMessage ExportToExcel(string o, string p1, string p2 = null)
        {
            // The delegate runs inside GetFile, which downloads the path it returns; each report
            // code writes its workbook under a fixed name into a per-request folder in PF_Uploads before that.
            RestApiHandler.FileDownload File = () =>
            {
                string Iname = "";
                // Format "N" gives 32 hex digits without hyphens, so every request writes into its
                // own new folder and concurrent exports with the same workbook name do not
                // overwrite each other.
                string Fpath = Path.Combine(HttpContext.Current.Server.MapPath("~/PF_Uploads"), System.Guid.NewGuid().ToString("N"));
                // The folder has to exist before the service writes the workbook into it.
                Directory.CreateDirectory(Fpath);

                if (o == "CU")
                {
                    Iname = "ClosingUnit.xlsx";
                    Service.ClosingUnit(p1, Fpath, Iname);
                }
                else if(o == "CUP")
                {
                    Iname = "ClosingUnitPolicy.xlsx";
                    Service.ClosingUnitPolicy(p1, Fpath, Iname);
                }
                else if (o == "UI")
                {
                    Iname = "UnitIssuance.xlsx";
                    // For the issuance and screening reports, p2 goes before p1; the closing
                    // reports take only p1.
                    Service.UnitIssuance(p2, p1, Fpath, Iname);
                }
                else if (o == "UIP")
                {
                    Iname = "UnitIssuancePolicy.xlsx";
                    Service.UnitIssuancePolicy(p2, p1, Fpath, Iname);
                }
                else if (o == "ILCPS")
                {
                    Iname = "ClientPeriodicScreening.xlsx";
                    Service.ClientPeriodicScreening(p2, p1, Fpath, Iname);
                }
                // For an unrecognised code, Iname stays empty and Path.Combine returns the folder
                // path itself.
                string filePath = Path.Combine(Fpath, Iname);

                return filePath;
            };

            return RestApi.GetFile(File);
        }

        [Authorize]
        [HttpPost]
        [Route("api/ClosingUnit/GetClientPeriodicScreeningData")]
        public HttpResponseMessage GetClientPeriodicScreeningData(CommonParamsDataModelForPost record)
        {
            RestApiHandler.ControllerLogic Funct = () =>
            {
                CommonParamsDataModel om = new CommonParamsDataModel();
                // Only p6 and p7 are used from the record, as the from and to dates.
                om.DateFrom = record.p6;
                om.DateTo = record.p7;


                return Service.GetClientPeriodicScreeningData(om.DateFrom, om.DateTo);
            };
            return RestApi.GetResponse(Funct);
        }
    }
}
