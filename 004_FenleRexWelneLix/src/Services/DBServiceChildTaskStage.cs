/*
 * Lets a task hold at most one open stage in ZP_TASK_STAGE_MAPPING_T and keeps TASK_MANAGER_T
 * pointing at the latest stage. Before a stage is saved, any stage for the same org, project and
 * task that is not closed blocks it. After the save, the new TASK_STAGE_ID is written onto the
 * task's row. Both steps use the command the hooks receive.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTaskStage : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            CopyStageIdToParentTask(record, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateOpenTask(record, command);
        }

        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// A stage counts as open when close_flag is null or 'N'; any other value counts as closed.
        /// The check runs before the insert, so it sees only stages that already exist.
        /// </summary>
        public void ValidateOpenTask(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string projectId = GetColumnValue(record, "PROJECT_ID");
            string taskID = GetColumnValue(record, "TASK_ID");


            var qryString = "select count(*) from ZP_TASK_STAGE_MAPPING_T where org_id='" + SqlValue(orgId) + "' and PROJECT_ID='" + SqlValue(projectId) + "' and TASK_ID='" + SqlValue(taskID) + "' and (close_flag is null or close_flag='N')  ";

            if ((DB.ExecuteQuery(qryString, command).Rows[0][0].ToString().ToInt32() > 0))
            {
                throw new CustomException("Please close the existing task stage. A new stage can only be created when all the stages are closed.");
            }
        }

        /// <summary>
        /// Overwrites task_stage_id on the matching task row, so the task always refers to the most
        /// recently saved stage.
        /// </summary>
        public void CopyStageIdToParentTask(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string projectId = GetColumnValue(record, "PROJECT_ID");
            string taskID = GetColumnValue(record, "TASK_ID");
            string taskStageId = GetColumnValue(record, "TASK_STAGE_ID");

            var updateQuery = "update TASK_MANAGER_T set task_stage_id='" + SqlValue(taskStageId) + "' where org_id='" + SqlValue(orgId) + "' and project_id='" + SqlValue(projectId) + "' and task_id='" + SqlValue(taskID) + "' ";

            DB.ExecuteDML(updateQuery, command);
        }
    }
}
