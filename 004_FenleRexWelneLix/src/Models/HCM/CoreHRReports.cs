/*
 * Carries report filters as string ids along with the column headers for the report.
 */
namespace FenleRex.WelneLix.Models.HCM
{
    public class CoreHRReports
    {
        public string OrgId { get; set; }
        public string LoggedUserId { get; set; }
        public string PayrollCalanderId { get; set; }
        public string PayPeriodDatesId { get; set; }
        public string[] ReportHeaders { get; set; }


    }
}
