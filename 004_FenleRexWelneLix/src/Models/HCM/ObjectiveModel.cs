/*
 * Holds one objective in an employee plan. Weightage, dates and completion percentage are stored
 * as strings, so any numeric or date checks are left to whoever reads or fills them.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.HCM
{
    public class ObjectiveModel
    {
        public int ORG_ID { get; set; }
        public int OBJECTIVE_ID { get; set; }
        public int EMPLOYEE_PLAN_ID { get; set; }
        public int USER_ID { get; set; }
        public string NAME { get; set; }
        public string CATEGORY { get; set; }
        public string PRIORITY { get; set; }
        public string KPI { get; set; }
        public string DETAILS { get; set; }
        public string WEIGHTAGE{ get; set; }
        public string START_DATE { get; set; }
        public string TARGET_COMPLETION_DATE { get; set; }
        public string COMPLETION_PERCENTAGE { get; set; }




    }
}
