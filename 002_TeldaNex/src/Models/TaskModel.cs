/*
 * Plain property bags for task data with no behaviour of their own. TaskModel carries one task's
 * identifiers, text, dates and flags. TaskRegisterSetupModel carries an organisation, a register,
 * a summary and date parts.
 */
using System;
using System.Web;

namespace TeldaNex.Models
{
    public class TaskModel
    {
        public Int32 ORG_ID { get; set; }
        public Int32 AppId { get; set; }
        public Int32 PROJECT_ID { get; set; }
        /// <summary>
        /// Nullable, so a task can have no stage, parent or group, whereas the Int32 IDs above
        /// default to 0 when unset.
        /// </summary>
        public Nullable<int> TASK_STAGE_ID { get; set; }
        public Int32 TASK_ID { get; set; }
        public Nullable<int> PARENT_TASK_ID { get; set; }
        public Nullable<int> TASK_GROUP_ID { get; set; }
        public String TASK_NAME { get; set; }
        public String TASK_DESC { get; set; }
        public String TASK_PRIORITY { get; set; }
        /// <summary>
        /// Dates are kept as strings, so this class enforces no format or parsing.
        /// </summary>
        public String TASK_START_DATE { get; set; }
        public String TASK_TARGET_DATE { get; set; }
        public String TASK_ACTUAL_END_DATE { get; set; }
        public String TASK_CATEGORY { get; set; }
        public String TASK_STATUS { get; set; }
        public Int32 TASK_ASSIGNEE { get; set; }
        public String TASK_ASSIGNEE_USERNAME { get; set; }
        public String CC_USER { get; set; }
        public String CREATED_BY { get; set; }
        public Boolean IsCompleted { get; set; }
        public String FILE_PATH { get; set; }
        public String TASK_CLOSED_BY { get; set; }
        public Boolean IsActive { get; set; }
        public Boolean IsCallFromProjectSetup { get; set; }
        public Int32 UserId { get; set; }
    }

    public class TaskRegisterSetupModel
    {
        public Int32 orgId { get; set; }
        public Int32 registerId { get; set; }

        public string TASK_SUMMARY { get; set; }
        public string TIME_OUT { get; set; }
        /// <summary>
        /// Day, month and year are separate strings, and nothing here checks that they form a valid
        /// date.
        /// </summary>
        public string TASK_DATE { get; set; }
        public string TASK_MONTH { get; set; }
        public string TASK_YEAR { get; set; }
        public string CURRENT_USER { get; set; }
    }
}
