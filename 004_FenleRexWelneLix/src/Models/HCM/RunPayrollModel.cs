/*
 * Groups the organisation, payroll calendar, period and element set ids that select a payroll run.
 */
namespace FenleRex.WelneLix.Models.HCM
{
   public class RunPayrollModel
    {
        public int OrgId { get; set; }
        public int PayrollCalanderID { get; set; }
        public int PaytimePeriodID { get; set; }
        public int ElementSetID { get; set; }
      
    }
}
