/*
 * Holds one task update for a project, with org, project, task and update ids, a summary, a
 * description, start and end dates, and a file path.
 */
using System;
using System.Web;

namespace FenleRex.WelneLix.Models.TaskRegister
{
    public class UserProjectModel2
    {
        public int ORG_ID { get; set; }
        public int PROJECT_ID { get; set; }
        public int TASK_ID { get; set; }
        public int TASK_UPDATE_ID { get; set; }
        public string UPDATE_SUMMARY { get; set; }
        public string UPADTE_DESC { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
        public string FILE_PATH { get; set; }
    }
}
