/*
 * Property bag mixing search options, task identifiers and a task update's summary, description,
 * dates and file path, with no behaviour of its own.
 */
using System;
using System.Web;

namespace TeldaNex.Models
{
    public class UserProjectModel
    {
        public Int32 ORG_ID { get; set; }
        /// <summary>
        /// A string here, while TaskModel's AppId is Int32.
        /// </summary>
        public string AppId { get; set; }
       
        public string SearchedUserId { get; set; }
        public Boolean SearchAll { get; set; }
        public Boolean Open { get; set; }
        public string TASK_YEAR { get; set; }
        public string TASK_MONTH { get; set; }
        public string TASK_DATE { get; set; }
        public string UserData { get; set; }

        public int PROJECT_ID { get; set; }
        public int TASK_ID { get; set; }
        public int TASK_STAGE_ID { get; set; }
        public string USER_ID { get; set; }
        
        public Int32 TASK_UPDATE_ID { get; set; }
        public String UPDATE_SUMMARY { get; set; }
        public String UPADTE_DESC { get; set; }
        /// <summary>
        /// Unlike TaskModel's string dates, these are DateTime values, which default to
        /// DateTime.MinValue when left unset.
        /// </summary>
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }

        public String FILE_PATH { get; set; }
    }
}
