/*
 * Builds a payroll register spreadsheet for the given organisation, element set, calendar, period
 * and employee, and returns it as a file download.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.HCM;
using System.IO;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class PayrollRegisterController : ApiController
    {
        private PayrollRegisterService Service = new PayrollRegisterService();
        private RestApiHandler RestApi = new RestApiHandler();
        // Get: File Upload Path
        [Authorize]
        [HttpGet]
        [Route("api/PayrollRegister/ExportToExcel")]
        public HttpResponseMessage DownloadCustomFormData(int OrgId,int ElementSetID,int PayRollCalanderID,int PayPeriodsDatesID,int EmployeeID,string StartDate = null, string EndDate = null)
        {
            var Logic = new RestApiHandler.FileDownload(() =>
            {
                // A GUID in N format (32 hex digits, no hyphens) keeps concurrent exports from
                // writing to the same file.
                var fileName = "PayrollRegister_" + System.Guid.NewGuid().ToString("N") + ".xlsx";
                // MapPath resolves the virtual folder against the site root and needs
                // HttpContext.Current, which is available on the request thread.
                string dataFolder = HttpContext.Current.Server.MapPath("~/PF_Uploads");
                var result = Service.ExportToExcel(OrgId, ElementSetID, PayRollCalanderID, PayPeriodsDatesID, EmployeeID,dataFolder,fileName,StartDate,EndDate);
                // If ExportToExcel returns false, this throws before any path is returned, so
                // GetFile never receives a path for that request.
                if (!result)
                    throw new CustomException(" No data is found against this criteria.");
                var path = Path.Combine(dataFolder, fileName);

                return path;
            });
            return RestApi.GetFile(Logic);
        }
    }
}
