/*
 * Multi-rater feedback record linking an organisation, employee plan, user, assignment and
 * multirater by int ids, with a status string.
 */
namespace FenleRex.WelneLix.Models.PerformancePlanManagerDashboard
{
    public class MultiraterFeedbackModel
    {
        public int ORG_ID { get; set; }
        public int EMPLOYEE_PLAN_ID { get; set; }
        public int USER_ID { get; set; }
        public int ASSIGN_ID { get; set; }
        public int MULTIRATOR_ID { get; set; }
        public string MULTIRATE_STATUS { get; set; }

    }
}
