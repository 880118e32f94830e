/*
 * Links a user to a task within a project and an organisation using four integer ids.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.TaskRegister
{
    public class CCUserModel2
    {
        public int ORG_ID { get; set; }
        public int PROJECT_ID { get; set; }
        public int TASK_ID { get; set; }
        public int USER_ID { get; set; }

    }
}
