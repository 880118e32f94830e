/*
 * Exports a tax register workbook for an organisation, payroll calendar, pay period and employee.
 * The service writes the file into the site's PF_Uploads folder under a unique name and reports
 * whether any data was found. The file's path is then returned to RestApiHandler.GetFile for
 * download.
 */
using System.Web;
using System.Net.Http;
using System.Web.Http;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.HCM;
using System.IO;

namespace FenleRex.WelneLix.Controllers.HCM
{
    public class TaxRegisterController : ApiController
    {
        private TaxRegisterService Service = new TaxRegisterService();

        private RestApiHandler RestApi = new RestApiHandler();

        [Authorize]
        [HttpGet]
        [Route("api/TaxRegister/ExportTaxRegister")]
        public HttpResponseMessage DownloadCustomFormData(int OrgId, int PayRollCalanderID, int PayPeriodsDatesID, int EmployeeID)
        {
            RestApiHandler.FileDownload fd = () =>
            {
                string FileName = "TaxRegister_" + System.Guid.NewGuid().ToString("N") + ".xlsx";
                // This folder is mapped here and handed to the service. Unlike the salary
                // increment export, it is not created in this action.
                string PhysicalPath = HttpContext.Current.Server.MapPath("~/PF_Uploads");

                bool recordExist = Service.ExportTaxRegister(OrgId, PayRollCalanderID, PayPeriodsDatesID, EmployeeID, PhysicalPath, FileName);
                // A false result from the service throws a CustomException, so no file path ever
                // reaches GetFile when there is no data.
                if (!recordExist) throw new CustomException(" No data is found against this criteria.");

                string FilePath = Path.Combine(PhysicalPath, FileName);
                return FilePath;

            };

            return RestApi.GetFile(fd);
        }
    }

    
}
