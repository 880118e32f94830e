/*
 * Carries report filter values from the screen to report code. Every member is text except
 * NoOfYears, so OrgId, AppId, dates and batch numbers arrive as strings and need parsing before
 * use. PARTNER and Partner are two separate properties because C# names are case-sensitive, so
 * setting one leaves the other untouched.
 */
using System.Threading.Tasks;

namespace FenleRex.WelneLix.Models.Reports
{
    public class ReportParamDataModel
    {
        public string DepartmentName { get; set; }
        public string DepartmentCode { get; set; }
        public string TurnAroundTime { get; set; }
        public string ChannelName { get; set; }
        public string TaskStatus { get; set; }
        public string Status { get; set; }
        public string SettlementType { get; set; }
        public string Payment { get; set; }
        public string DateFrom { get; set; }
        public string Agency { get; set; }
        public string Agent { get; set; }
        public string ToDate { get; set; }
        public string Membership { get; set; }
        public string policies { get; set; }
        public string Participant { get; set; }
        public string ASSIGNED_TO { get; set; }
        public string ASSIGNED_BY { get; set; }
        public string REGION { get; set; }
        public string PARTNER { get; set; }
        public string Partner { get; set; }
        public string PartnerName { get; set; }
        public string GROUP { get; set; }
        public string ReportDropdownValue { get; set; }
        public string ExludeLocked {get;set;}
        public string BatchNo { get; set; }
        /// <summary>
        /// A string here, unlike the int OrgId used by other models.
        /// </summary>
        public string OrgId { get; set; }
        public string AppId { get; set; }
        public string FromPolicy { get; set; }
        public string ToPolicy { get; set; }
        public string FiscalYear { get; set; }
        /// <summary>
        /// An int, so it defaults to 0 when no value is supplied.
        /// </summary>
        public int NoOfYears { get; set; }
    }
}
