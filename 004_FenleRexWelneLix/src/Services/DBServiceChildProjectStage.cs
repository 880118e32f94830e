/*
 * Holds two project-stage checks. Both count rows on the caller's command and throw
 * CustomException when the count is above zero. The overridden save and delete hooks have empty
 * bodies, so these checks run only when other code calls them.
 */
namespace FenleRex.WelneLix.Services
{
    using System;
    using System.Linq;
    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Services;
    using FenleRex.DordaTia.Utils;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Data.SqlClient;
    using Oracle.ManagedDataAccess.Client;

    public class DBServiceChildProjectStage : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            
        }
        /// <summary>
        /// Refuses a new stage while the project in this organisation has any stage whose
        /// CLOSE_FLAG is not 'Y'. Rows with a null CLOSE_FLAG are not counted, because a comparison
        /// with NULL is never true in SQL.
        /// </summary>
        public void BeforeSaveOpenStageValidation(SaveDataModel record,OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string projectId = GetColumnValue(record, "PROJECT_ID");
            string CheckOpenStageQuery = "select count(*) from ZP_PROJECT_STAGE_T WHERE PROJECT_ID='"+ SqlLiteral(projectId) + "' AND ORG_ID='"+ SqlLiteral(orgId) + "' and CLOSE_FLAG<>'Y' ";
            int recordCount = 0;
            DataTable dtCheckOpenStages = DB.ExecuteQuery(CheckOpenStageQuery,command);
            // count(*) always returns exactly one row. The DBNull test leaves recordCount at 0 if
            // that value is ever null.
            if (dtCheckOpenStages.Rows[0][0] != DBNull.Value) recordCount = Convert.ToInt32(dtCheckOpenStages.Rows[0][0].ToString());
            if(recordCount > 0)
            {
                throw new CustomException("An open Project Stage is already present. Please close the existing project stage to create a new one.");
            }
        }
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            
        }
        /// <summary>
        /// Refuses to delete a stage while any task of the same project, organisation and
        /// TASK_STAGE_ID has a TASK_STATUS other than 'C'. Tasks whose status is null are not
        /// counted.
        /// </summary>
        public void BeforeDeleteOpenTaskValidation(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string projectId = GetColumnValue(record, "PROJECT_ID");
            string TASK_STAGE_ID = GetColumnValue(record, "TASK_STAGE_ID");
            string CheckOpenTaskQuery = "select count(*) from TASK_MANAGER_T WHERE PROJECT_ID='" + SqlLiteral(projectId) + "' AND ORG_ID='" + SqlLiteral(orgId) + "' and TASK_STATUS<>'C' and task_stage_id='"+ SqlLiteral(TASK_STAGE_ID) + "' ";
            int recordCount = 0;
            DataTable dtCheckOpenTasks = DB.ExecuteQuery(CheckOpenTaskQuery, command);
            if (dtCheckOpenTasks.Rows[0][0] != DBNull.Value) recordCount = Convert.ToInt32(dtCheckOpenTasks.Rows[0][0].ToString());
            if (recordCount > 0)
            {
                throw new CustomException("Project Stage can not be deleted because there are some un-completed tasks for this stage. Please complete all tasks before deleting the project stage.");
            }
        }
        /// <summary>
        /// Escapes quotes the same way as the other services: each ' becomes '' and null becomes
        /// empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
