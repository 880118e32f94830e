/*
 * Objective record for a manager's performance plan dashboard, holding organisation, objective,
 * user, HR, plan and manager ids. The objective status and return reason are text.
 */
namespace FenleRex.WelneLix.Models.PerformancePlanManagerDashboard
{
    public class PerformancePlanManagerDashboardModel
    {
        public int ORG_ID { get; set; }
        public int OBJECTIVE_ID { get; set; }
        public int USER_ID { get; set; }
        public int HR_ID { get; set; }
        public int PLAN_ID { get; set; }
        public int MANAGER_ID { get; set; }
        public string OBJECTIVE_STATUS { get; set; }
        public string RETURN_REASON { get; set; }

    }
}
