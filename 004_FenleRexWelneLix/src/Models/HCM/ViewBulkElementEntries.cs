/*
 * Holds one row of bulk element entries. Payroll, period, employee and element names sit alongside
 * their integer ids. OverrideValue is a nullable decimal, so an absent value stays distinct from
 * zero. The end date is kept as text, and comments are free text.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.HCM
{
    public class ViewBulkElementEntries
    {
        public string PayrollName { get; set; }
        public string PeriodName { get; set; }
        public string OldEmployeeNo { get; set; }
        public string EmployeeNumber { get; set; }
        public string EmployeeName { get; set; }
        public string ElementName { get; set; }
        public int PayRollCalanderID { get; set; } 
        public int PayPeriodsDatesID { get; set; }
        public int ElementID { get; set; }
        public int EmployeeID { get; set; }
     
        public decimal? OverrideValue { get; set; }
        public string EndDate { get; set; }
        public string Comments { get; set; }
    }
}
