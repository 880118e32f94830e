/*
 * Manages project tasks in an Oracle schema: it creates, edits, closes, reopens, holds, reassigns
 * and deletes tasks, records task update history, and queries projects, teams, stages and task
 * lists. Each write operation has two overloads. One takes an OracleCommand so that all its steps
 * run on the caller's command. The other runs that overload as the body given to
 * TransactionHandler.ExecuteTransaction. Permission checks compare the logged-in user's USERID
 * from GetLoginUserId with the task's creator or assignee, read back through GetTaskInfo. After a
 * write, the Send*Email methods build a message from an EMAIL_TEMPLATES_T row, fill its
 * angle-bracket placeholders from GetPlaceHolders, and address it to the assignee, the creator, CC
 * users and the project team.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Utils;
using TeldaNex.Models;

namespace TeldaNex.Services
{
    public class UserProjectService
    {
        /// <summary>
        /// SQL fragment from DBSyntax.GetSysdateSyntax, computed once per instance. CloseTask and
        /// ReopenTask splice it into their UPDATE text as a column value instead of binding a
        /// parameter, so the date comes from the SQL expression and not from the application clock.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        /// <summary>
        /// These four fields are TEMPLATE_ID values of the EMAIL_TEMPLATES_T rows that the
        /// task-created, closed, update and reassignment emails read. Changing one makes that email
        /// use a different template row.
        /// </summary>
        private int taskCreatedEmailTemplateId = 6;
        private int taskClosedEmailTemplateId = 7;
        private int taskUpdateEmailTemplateId = 8;
        private int taskReassignmentEmailTemplateId = 9;
        /// <summary>
        /// Application id compared with AppId in CustomQueryForUserProject and GetProjectTaskData.
        /// For this app, both queries apply different team-membership rules to decide which
        /// projects and tasks are visible.
        /// </summary>
        public int ServiceDeskAppId = 30;
        /// <summary>
        /// A TASK_ID of 0 means a new task. Its id is the current maximum for the org and project
        /// plus one, and the row, its CC rows and the notification all use the caller's command;
        /// the new id is returned. Any other TASK_ID updates that row in place, but only when the
        /// logged-in user created it or is its current assignee; otherwise CustomException is
        /// thrown. Start and target dates must be dd/MM/yyyy strings, or DateTime.ParseExact throws
        /// FormatException before anything is written.
        /// </summary>
        public int SaveTask(TaskModel model, OracleCommand command)
        {
            int taskId = -1;
            // Despite its name, this holds the logged-in user's USERID, or 0 when the username has
            // no SM_USERS_T row. The update branch compares it with the creator and with the
            // stored assignee.
            int taskAssigneeId = this.GetLoginUserId();
            StringBuilder query = new StringBuilder("");

            if (model.TASK_ID == 0)
            {
                // GetMaxTaskId returns the existing maximum, not the next value, hence the +1.
                // When the highest TASK_ID in this org and project is 7, the new task gets 8; when
                // there are none, the IsNull fallback gives 0 and the task gets 1.
                taskId = GetMaxTaskId(model) + 1;


                // Each parameter name is a TASK_MANAGER_T column. TASK_DESC has single quotes
                // stripped on insert. CREATED_BY and CREATION_DATE record the current username and
                // the application's current time.
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                    new OracleParameter("TASK_ID",taskId),
                    new OracleParameter("TASK_GROUP_ID",model.TASK_GROUP_ID),
                    new OracleParameter("TASK_NAME",model.TASK_NAME),
                    new OracleParameter("TASK_DESC",model.TASK_DESC.Replace("'","")),
                    new OracleParameter("TASK_START_DATE",DateTime.ParseExact(model.TASK_START_DATE,"dd/MM/yyyy", CultureInfo.InvariantCulture)),
                    new OracleParameter("TASK_TARGET_DATE",DateTime.ParseExact(model.TASK_TARGET_DATE,"dd/MM/yyyy", CultureInfo.InvariantCulture)),
                    new OracleParameter("TASK_CATEGORY",model.TASK_CATEGORY),
                    new OracleParameter("TASK_STATUS",model.TASK_STATUS),
                     new OracleParameter("TASK_ASSIGNEE",model.TASK_ASSIGNEE),
                       new OracleParameter("FILE_PATH",model.FILE_PATH),

                     new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                     new OracleParameter("CREATION_DATE",DateTime.Now),
                     new OracleParameter("TASK_PRIORITY",model.TASK_PRIORITY),
                     new OracleParameter("TASK_STAGE_ID",model.TASK_STAGE_ID),
                     new OracleParameter("PARENT_TASK_ID",model.PARENT_TASK_ID),
                };
                DB.InsertRecord("TASK_MANAGER_T", parameters, command);

                // CC rows need the freshly computed taskId, because model.TASK_ID is still 0 at
                // this point. SaveCC writes nothing when CC_USER is empty or the project type is
                // PR.
                this.SaveCC(model, taskId, command);

                // TASK_ID is copied onto the model before SendEmail because the email fills
                // <task_id> from model.TASK_ID. Left at 0, GetPlaceHolders would not add that
                // token, and the literal <task_id> would stay in the text.
                model.TASK_ID = taskId;
                SendEmail(model, UserGlobals.GetUserName(), command);
            }
            else
            {
                // The stored row is read before the update so that the previous assignee can be
                // compared with the new one, both for the permission rule and for deciding whether
                // to send mail. This read passes a null command, not the caller's.
                TaskModel taskBeforeSave = this.GetTaskInfo(model.TASK_ID, model.ORG_ID, model.PROJECT_ID, null);
                int oldTaskAssignee = taskBeforeSave.TASK_ASSIGNEE;

                // Edit rule: the task may be changed by the user whose USERNAME equals the task's
                // CREATED_BY, or by the assignee as stored before this save.
                if (GetAssignedByUserId(model.ORG_ID, model.PROJECT_ID, model.TASK_ID) == taskAssigneeId || taskAssigneeId == oldTaskAssignee)
                {
                    // The parameters are listed in the same order as their placeholders in the
                    // UPDATE text below; keep the two in step when adding a column.
                    OracleParameter[] parameters = new OracleParameter[]
                    {
                    new OracleParameter("TASK_NAME",model.TASK_NAME),
                    new OracleParameter("TASK_DESC",model.TASK_DESC),
                    new OracleParameter("TASK_GROUP_ID",model.TASK_GROUP_ID),
                    new OracleParameter("TASK_START_DATE",DateTime.ParseExact(model.TASK_START_DATE,"dd/MM/yyyy", CultureInfo.InvariantCulture)),
                    new OracleParameter("TASK_TARGET_DATE",DateTime.ParseExact(model.TASK_TARGET_DATE,"dd/MM/yyyy", CultureInfo.InvariantCulture)),
                    new OracleParameter("TASK_CATEGORY",model.TASK_CATEGORY),
                    new OracleParameter("TASK_ASSIGNEE",model.TASK_ASSIGNEE),
                    new OracleParameter("FILE_PATH",model.FILE_PATH),
                    new OracleParameter("TASK_STAGE_ID",model.TASK_STAGE_ID),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                    new OracleParameter("TASK_PRIORITY",model.TASK_PRIORITY),
                    new OracleParameter("TASK_ID",model.TASK_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    };


                    // TASK_STATUS, PARENT_TASK_ID and the creation columns are not in the SET
                    // list, so an edit never changes a task's status or parent. Status changes go
                    // through CloseTask, ReopenTask and HoldUnHoldTask.
                    query = new StringBuilder("update TASK_MANAGER_T set");
                    query.Append(" TASK_NAME= :TASK_NAME ");
                    query.Append(", TASK_DESC = :TASK_DESC ");
                    query.Append(", TASK_GROUP_ID = :TASK_GROUP_ID ");
                    query.Append(", TASK_START_DATE = :TASK_START_DATE ");
                    query.Append(", TASK_TARGET_DATE = :TASK_TARGET_DATE ");
                    query.Append(", TASK_CATEGORY = :TASK_CATEGORY ");
                    query.Append(", TASK_ASSIGNEE = :TASK_ASSIGNEE ");
                    query.Append(", FILE_PATH = :FILE_PATH ");
                    query.Append(", TASK_STAGE_ID = :TASK_STAGE_ID ");
                    query.Append(", LAST_UPDATED_BY = :LAST_UPDATED_BY ");
                    query.Append(", LAST_UPDATE_DATE = :LAST_UPDATE_DATE ");
                    query.Append(", TASK_PRIORITY = :TASK_PRIORITY ");
                    query.Append(" where TASK_ID = :TASK_ID ");
                    query.Append(" and PROJECT_ID = :PROJECT_ID ");
                    query.Append(" and ORG_ID = :ORG_ID ");


                    DB.ExecuteDML(query.ToString(), parameters, command);

                    // CC users are replaced as a whole: every existing row for the task is
                    // deleted, then the model's CC_USER list is inserted again. An empty CC_USER,
                    // or a PR project, therefore leaves the task with no CC rows.
                    this.DeleteCC(model, command);
                    this.SaveCC(model, model.TASK_ID, command);
                    taskId = model.TASK_ID;

                    // On edit, a notification goes out only when the assignee changed; other edits
                    // send no mail.
                    if (oldTaskAssignee != model.TASK_ASSIGNEE)
                    {
                        SendEmail(model, UserGlobals.GetUserName(), command);
                    }
                }
                else
                {
                    throw new CustomException("You can't update this task");
                }
            }
            return taskId;
        }
        /// <summary>
        /// Runs the command-taking SaveTask as the transaction body; TransactionHandler supplies
        /// the OracleCommand to the lambda. task_id is captured by the lambda and stays -1 if the
        /// body never assigns it.
        /// </summary>
        public int SaveTask(TaskModel model)
        {

            int task_id = -1;

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                task_id = this.SaveTask(model, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
            return task_id;
        }
        /// <summary>
        /// Update history for one task, joined to its task row and its project row on org, project
        /// and task ids. CREATION_DATE comes back as text in the DateFormats.DD_MON_YYYY_DASH
        /// format, and DISTINCT removes repeated rows from the three-way join.
        /// </summary>
        public DataTable GetUpdateHistoryData(UserProjectModel model)
        {
            StringBuilder query = new StringBuilder(" select distinct u.ORG_ID,u.PROJECT_ID,u.FILE_PATH ,u.TASK_ID,u.UPADTE_DESC,u.TASK_UPDATE_ID,u.UPDATE_SUMMARY,t.TASK_NAME,p.PROJECT_NAME,u.CREATED_BY,to_char(u.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')CREATION_DATE");
            query.Append(" from ZP_USER_TASK_UPDATE_T u,TASK_MANAGER_T t,USER_PROJECT_T p");
            query.Append(" where u.ORG_ID=" + model.ORG_ID + " and u.TASK_ID=t.TASK_ID and u.PROJECT_ID=p.PROJECT_ID and u.PROJECT_ID=" + model.PROJECT_ID);
            query.Append(" and u.TASK_ID=" + model.TASK_ID + " and u.ORG_ID=t.ORG_ID AND t.ORG_ID=p.ORG_ID AND p.PROJECT_ID=t.PROJECT_ID AND u.PROJECT_ID = p.PROJECT_ID  and u.TASK_ID = t.TASK_ID");
            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Returns everyone below model.USER_ID in the supervisor tree, not just direct reports.
        /// START WITH picks the rows whose SUPERVISOR_ID is that user, and CONNECT BY follows each
        /// USER_ID down as the next SUPERVISOR_ID. Example: if A supervises B and B supervises C,
        /// starting from A yields B and C.
        /// </summary>
        public DataTable GetSupervisorHierarchyData(UserProjectModel model)
        {

            // USER_INFO is display text of the form 'First Last (username) (email)'. USERID is
            // returned as text through to_char.
            StringBuilder query = new StringBuilder(@" select to_char(u.USERID)USERID,(u.FIRST_NAME||' '||u.LAST_NAME||' ('||u.USERNAME||') ('||u.EMAIL||')')USER_INFO,u.USERNAME");
            // The inline view keeps only hierarchy rows in effect today: the start date is on or
            // before today, and the end date is null or not yet passed, compared as whole days
            // through trunc. Users are also limited to those mapped to model.ORG_ID; the mapping's
            // USERID column holds the USERNAME.
            query.Append(@" from ( select * from ZP_SUPERVISOR_HIERARCHY_T tt where (tt.EFFECTIVE_END_DATE is NULL  or trunc(tt.EFFECTIVE_END_DATE)>=trunc(sysdate)) and trunc(tt.EFFECTIVE_START_DATE)<=trunc(sysdate) ) t, SM_USERS_T u,SM_USER_ORG_MAPPING_T omt");
            query.Append(@" where omt.ORG_ID=" + model.ORG_ID + " AND omt.USERID=u.USERNAME and  t.USER_ID=u.USERID start with t.SUPERVISOR_ID =" + model.USER_ID + " CONNECT BY t.SUPERVISOR_ID =PRIOR t.USER_ID");

            return DB.ExecuteQuery(query.ToString());
        }
        /// <summary>
        /// Returns register entries of the org created by any username in model.UserData. UserData
        /// is a comma-separated list that BindInList turns into bind parameters, so it must not be
        /// null. A TASK_DATE wins over month and year. Otherwise the month and year filters are
        /// each added when present, and with none of the three set, every entry of those users is
        /// returned.
        /// </summary>
        public DataTable GetDailyHistoryData(UserProjectModel model)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("select to_char(T_DATE,'dd/mm/yyyy') T_DATE,to_char(TIME_IN,'HH12:MI:SS AM') TIME_IN,to_char(TIME_OUT,'HH12:MI:SS AM') TIME_OUT,TASK_SUMMARY,CREATED_BY");
            query.Append(" from TASK_REGISTER_MAIN_T");
            query.Append(" WHERE ORG_ID = " + model.ORG_ID + "  AND CREATED_BY IN (" + BindInList(model.UserData, "USER_DATA_", parameters) + ")");
            query.Append(" ");
            if (!String.IsNullOrEmpty(model.TASK_DATE))
            {
                // TASK_DATE is matched as text against T_DATE formatted dd/mm/yyyy, so it needs
                // two-digit day and month with a four-digit year to match.
                query.Append(" and to_char(T_DATE,'dd/mm/yyyy')=:TASK_DATE");
                parameters.Add(new OracleParameter("TASK_DATE", model.TASK_DATE));
            }
            else
            {
                if (!String.IsNullOrEmpty(model.TASK_MONTH))
                {
                    query.Append(" AND extract(month from T_DATE) =:TASK_MONTH");
                    parameters.Add(new OracleParameter("TASK_MONTH", model.TASK_MONTH));
                }
                // The year filter is used only when the value is exactly four characters. A
                // two-character year is ignored, so such a request returns that month across all
                // years.
                if (!String.IsNullOrEmpty(model.TASK_YEAR) && model.TASK_YEAR.Length == 4)
                {
                    query.Append(" AND extract(year from T_DATE) =:TASK_YEAR");
                    parameters.Add(new OracleParameter("TASK_YEAR", model.TASK_YEAR));
                }
            }
            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// Turns a comma-separated list into bind placeholders and adds one OracleParameter per
        /// item. Each item is trimmed and, when wrapped in single quotes, unwrapped with doubled
        /// quotes collapsed. Example: "'x', 'y''z'" binds the values x and y'z and returns
        /// ":USER_DATA_0,:USER_DATA_1". An empty string still yields one parameter with an empty
        /// value.
        /// </summary>
        private string BindInList(string list, string prefix, List<OracleParameter> parameters)
        {
            List<string> names = new List<string>();
            foreach (string item in list.Split(','))
            {
                string value = item.Trim();
                if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                // Placeholder names are the prefix plus names.Count, so they are unique within one
                // call. Calling this twice with the same prefix on one parameter list would repeat
                // names; each caller in this file calls it once.
                string name = prefix + names.Count;
                names.Add(":" + name);
                parameters.Add(new OracleParameter(name, value));
            }
            return string.Join(",", names);
        }
        /// <summary>
        /// Lists tasks of the org where model.SearchedUserId is a CC user, or where a second
        /// condition chosen by SearchAll holds, optionally limited to IP tasks when Open is set.
        /// DISTINCT is needed because the CC join yields one row per CC user of a task. The
        /// category description comes from the generic parameter tables, using the 'TASK CATEGORY'
        /// setup for model.AppId and only active detail rows.
        /// </summary>
        public DataTable GetTasksData(UserProjectModel model)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder query = new StringBuilder(" select distinct p.ORG_ID,p.PROJECT_ID,p.PROJECT_NAME, p.PROJECT_DESC,t.TASK_ID, t.TASK_NAME, t.TASK_DESC, t.TASK_CATEGORY,t.TASK_ASSIGNEE, t.TASK_STATUS,t.CREATED_BY,b.ABBREVIATION,b.DESCRIPTION ,u.username as TASK_ASSIGNEE_DESC");
            query.Append(" from USER_PROJECT_T p left join  TASK_MANAGER_T t on t.ORG_ID = p.ORG_ID ");
            query.Append(" left join ZP_TASK_CC_USER_T cc  on t.ORG_ID=cc.ORG_ID and t.PROJECT_ID=cc.PROJECT_ID AND t.TASK_ID=cc.TASK_ID");
            query.Append(" left join GEN_PARAM_SETUPHD_T a on t.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'TASK CATEGORY' AND  a.APPLICATION_ID = " + model.AppId + "");
            query.Append(" Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and t.TASK_CATEGORY = b.ABBREVIATION  and b.ACTIVE = '1'");
            query.Append(" left join ZP_PROJECT_TEAM_T zt on t.task_assignee=zt.user_id and t.org_id=zt.org_id and t.project_id=zt.project_id ");
            query.Append(" left join SM_USERS_T u on zt.user_id=u.userid ");
            query.Append(" where t.ORG_ID=" + model.ORG_ID);
            // This clause opens a parenthesised OR group that is still open when the line ends.
            // Every branch below closes it, so a new branch must append its own closing
            // parenthesis before any further AND clause.
            query.Append(" and p.PROJECT_ID = t.PROJECT_ID and ((t.ORG_ID=cc.ORG_ID and t.ORG_ID=cc.ORG_ID and t.PROJECT_ID=cc.PROJECT_ID AND t.TASK_ID=cc.TASK_ID and cc.CC_USER_ID=" + model.SearchedUserId + ")");
            if (!model.SearchAll)
            {
                // Without SearchAll, tasks assigned to the searched user also match. When that
                // user differs from model.USER_ID, the result is limited to projects of type PB;
                // because this clause follows the closed group, the limit applies to the CC
                // matches too.
                query.Append(" or t.TASK_ASSIGNEE=" + model.SearchedUserId + ")");
                if (model.SearchedUserId != model.USER_ID)
                {
                    query.Append(" and PROJECT_TYPE='PB'");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(model.UserData))
                {
                    // With SearchAll and a UserData list, tasks assigned to any listed user also
                    // match, and the whole result is limited to PB projects.
                    query.Append(" or t.Task_assignee in (" + BindInList(model.UserData, "USER_DATA_", parameters) + "))");
                    query.Append(" and p.PROJECT_TYPE='PB'");

                }
                else
                {
                    query.Append(" AND t.TASK_ASSIGNEE=NULL)");
                }
            }
            if (model.Open)
            {
                query.Append(" and t.TASK_STATUS='IP' ");
            }
            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// Refuses to close a task while any child task (PARENT_TASK_ID equal to this task) is
        /// still IP; children on hold (H) or closed do not block. It then sets status C, records
        /// TASK_CLOSED_BY, stamps TASK_ACTUAL_END_DATE with the DateNow expression, and mails the
        /// assignee. The email uses the record's TASK_NAME, TASK_DESC, TASK_ASSIGNEE and CREATED_BY
        /// as passed in; they are not reread, so the caller must fill them.
        /// </summary>
        public void CloseTask(TaskModel record, OracleCommand command)
        {
            string sql = new StringBuilder("Select COUNT(*) from TASK_MANAGER_T WHERE PARENT_TASK_ID=").Append(record.TASK_ID).Append(" AND ORG_ID=").Append(record.ORG_ID).Append(" AND PROJECT_ID=").Append(record.PROJECT_ID).Append(" AND TASK_STATUS='IP'").ToString();
            // COUNT(*) returns a single row, so Rows[0][0] is read directly.
            if (Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Please close child tasks first");
            }
            sql = new StringBuilder("update TASK_MANAGER_T set TASK_STATUS='C',TASK_CLOSED_BY=:TASK_CLOSED_BY,TASK_ACTUAL_END_DATE=").Append(DateNow).Append(" where TASK_ID=").Append(record.TASK_ID).Append(" AND PROJECT_ID=").Append(record.PROJECT_ID).Append(" AND ORG_ID=").Append(record.ORG_ID).ToString();
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("TASK_CLOSED_BY",record.TASK_CLOSED_BY),
            };

            DB.ExecuteDML(sql, parameters, command);

            SendClosedTaskEmail(record.TASK_NAME, record.TASK_ASSIGNEE, record.ORG_ID, record.PROJECT_ID, record.TASK_ID, record.TASK_DESC, record.CREATED_BY, command);
        }
        /// <summary>
        /// Transaction wrapper: the child check, the update and the email call all run on the
        /// command that TransactionHandler supplies.
        /// </summary>
        public void CloseTask(TaskModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.CloseTask(record, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Changes the task's assignee, then records a system-generated history row and emails the
        /// new assignee. The creator and task name come from the stored row, not from the record.
        /// The history text takes the form " Task # N re-assigned to &lt;username&gt; " and uses
        /// record.TASK_ASSIGNEE_USERNAME, so that field must be set for a readable entry.
        /// </summary>
        public void ReassignTask(TaskModel record, OracleCommand command)
        {
            TaskModel taskBeforeSave = this.GetTaskInfo(record.TASK_ID, record.ORG_ID, record.PROJECT_ID, null);
            int oldTaskAssignee = taskBeforeSave.TASK_ASSIGNEE;
            string createdByUserName = taskBeforeSave.CREATED_BY;
            string taskName = taskBeforeSave.TASK_NAME;

            string sql1 = new StringBuilder("update TASK_MANAGER_T set TASK_ASSIGNEE='").Append(record.TASK_ASSIGNEE).Append("' where TASK_ID=").Append(record.TASK_ID).Append(" AND PROJECT_ID=").Append(record.PROJECT_ID).Append(" AND ORG_ID=").Append(record.ORG_ID).ToString();
            DB.ExecuteDML(sql1, command);

            UserProjectModel model = new UserProjectModel();
            model.ORG_ID = record.ORG_ID;
            model.PROJECT_ID = record.PROJECT_ID;
            model.TASK_ID = record.TASK_ID;

            string formattedUpdateDescription = " Task # " + record.TASK_ID.ToString() + " re-assigned to " + record.TASK_ASSIGNEE_USERNAME + " ";

            // GetMaxTaskUpdateId already returns the maximum plus 1 (or 1 for a task with no
            // updates), so its value is used as is. GetMaxTaskId, by contrast, returns the bare
            // maximum.
            int taskUpdateId = GetMaxTaskUpdateId(model);


            // IS_SYSTEM_GENERATED 'Y' and RE_ASSIGNEE_ID mark this history row as produced by the
            // reassignment. START_DATE and END_DATE come from the model built just above, on which
            // only the org, project and task ids were set. Single quotes are removed from the
            // summary and the description.
            OracleParameter[] parameters = new OracleParameter[]
            {
                            new OracleParameter("ORG_ID",record.ORG_ID),
                            new OracleParameter("PROJECT_ID",record.PROJECT_ID),
                            new OracleParameter("TASK_ID",record.TASK_ID),
                            new OracleParameter("TASK_UPDATE_ID",taskUpdateId),
                            new OracleParameter("UPDATE_SUMMARY",record.TASK_DESC.Replace("'","")),
                            new OracleParameter("UPADTE_DESC", formattedUpdateDescription.Replace("'","")),
                            new OracleParameter("START_DATE",model.START_DATE),
                            new OracleParameter("END_DATE",model.END_DATE),
                            new OracleParameter("FILE_PATH",record.FILE_PATH),
                            new OracleParameter("IS_SYSTEM_GENERATED","Y"),
                            new OracleParameter("RE_ASSIGNEE_ID", record.TASK_ASSIGNEE),
                            new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                            new OracleParameter("CREATION_DATE",DateTime.Now),
            };

            DB.InsertRecord("ZP_USER_TASK_UPDATE_T", parameters, command);

            this.SendTaskReassignEmail(createdByUserName, record.TASK_ASSIGNEE, model.ORG_ID, model.PROJECT_ID, model.TASK_ID, taskName, record.TASK_DESC, formattedUpdateDescription, command);
        }
        /// <summary>
        /// Transaction wrapper around ReassignTask(record, command).
        /// </summary>
        public void ReassignTask(TaskModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.ReassignTask(record, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Sets TASK_STATUS and TASK_PRIORITY from the record, then logs a system-generated history
        /// row. The record must carry TASK_DESC, which becomes the update summary and cannot be
        /// null because of Replace, and TASK_ASSIGNEE, which is stored as RE_ASSIGNEE_ID.
        /// </summary>
        public void HoldUnHoldTask(TaskModel record, OracleCommand command)
        {
            OracleParameter[] parameters = new OracleParameter[]
                 {
                    new OracleParameter("TASK_STATUS",record.TASK_STATUS),
                    new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("LAST_UPDATE_DATE",DateTime.Now),
                    new OracleParameter("TASK_PRIORITY",record.TASK_PRIORITY),
                    new OracleParameter("TASK_ID",record.TASK_ID),
                    new OracleParameter("PROJECT_ID",record.PROJECT_ID),
                    new OracleParameter("ORG_ID",record.ORG_ID),
                 };

            StringBuilder query = new StringBuilder("update TASK_MANAGER_T set");
            query.Append(" TASK_STATUS= :TASK_STATUS ");
            query.Append(", LAST_UPDATED_BY = :LAST_UPDATED_BY ");
            query.Append(", LAST_UPDATE_DATE = :LAST_UPDATE_DATE ");
            query.Append(", TASK_PRIORITY = :TASK_PRIORITY ");
            query.Append(" where TASK_ID = :TASK_ID ");
            query.Append(" and PROJECT_ID = :PROJECT_ID ");
            query.Append(" and ORG_ID = :ORG_ID ");


            DB.ExecuteDML(query.ToString(), parameters, command);

            UserProjectModel model = new UserProjectModel();
            model.ORG_ID = record.ORG_ID;
            model.PROJECT_ID = record.PROJECT_ID;
            model.TASK_ID = record.TASK_ID;

            string formattedUpdateDescription = "";

            // Status H gives " Task # N set hold by <user> " and IP gives " Task # N set un hold
            // by <user> ". Any other status still updates the task row but logs an empty
            // description.
            if (record.TASK_STATUS == "H")
                formattedUpdateDescription = " Task # " + record.TASK_ID.ToString() + " set hold by " + UserGlobals.GetUserName() + " ";
            else if (record.TASK_STATUS == "IP")
                formattedUpdateDescription = " Task # " + record.TASK_ID.ToString() + " set un hold by " + UserGlobals.GetUserName() + " ";

            int taskUpdateId = GetMaxTaskUpdateId(model);


            parameters = new OracleParameter[]
            {
               new OracleParameter("ORG_ID",record.ORG_ID),
                new OracleParameter("PROJECT_ID",record.PROJECT_ID),
                new OracleParameter("TASK_ID",record.TASK_ID),
                new OracleParameter("TASK_UPDATE_ID",taskUpdateId),
                new OracleParameter("UPDATE_SUMMARY",record.TASK_DESC.Replace("'","")),
                new OracleParameter("UPADTE_DESC", formattedUpdateDescription.Replace("'","")),
                new OracleParameter("START_DATE",model.START_DATE),
                new OracleParameter("END_DATE",model.END_DATE),
                new OracleParameter("FILE_PATH",record.FILE_PATH),
                new OracleParameter("IS_SYSTEM_GENERATED","Y"),
                new OracleParameter("RE_ASSIGNEE_ID", record.TASK_ASSIGNEE),
                new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                new OracleParameter("CREATION_DATE",DateTime.Now),
            };

            DB.InsertRecord("ZP_USER_TASK_UPDATE_T", parameters, command);
        }
        /// <summary>
        /// Transaction wrapper around HoldUnHoldTask(record, command).
        /// </summary>
        public void HoldUnHoldTask(TaskModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.HoldUnHoldTask(record, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Returns the stage mappings of one task that are still open; a null CLOSE_FLAG counts the
        /// same as 'N'.
        /// </summary>
        public DataTable GetActiveTaskStage(string ORG_ID, string PROJECT_ID, string TASK_ID)
        {
            string query = "SELECT TASK_STAGE_ID FROM zp_task_stage_mapping_t WHERE ORG_ID=:ORG_ID AND PROJECT_ID=:PROJECT_ID and TASK_ID=:TASK_ID AND (CLOSE_FLAG IS NULL or CLOSE_FLAG='N')";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",ORG_ID),
                new OracleParameter("PROJECT_ID",PROJECT_ID),
                new OracleParameter("TASK_ID",TASK_ID),
            };
            return DB.ExecuteQuery(query, parameters);

        }
        /// <summary>
        /// Puts a task back to IP and clears TASK_ACTUAL_END_DATE, after checks that depend on
        /// whether the task has a parent. For a child task, the parent's latest stage mapping must
        /// not be closed and the parent itself must not be C. For a task without a parent, its own
        /// latest stage mapping must not be closed. This method reopens no child tasks, writes no
        /// history row and sends no email.
        /// </summary>
        public void ReopenTask(TaskModel record, OracleCommand command)
        {
            string sql = new StringBuilder("select PARENT_TASK_ID FROM TASK_MANAGER_T where ORG_ID=" + record.ORG_ID.ToString() + " and PROJECT_ID=" + record.PROJECT_ID.ToString() + " AND TASK_ID=" + record.TASK_ID.ToString()).ToString();

            string PARENT_TASK_ID = null;
            DataTable dt = DB.ExecuteQuery(sql, command);
            // A null PARENT_TASK_ID comes back as an empty string through DBNull.ToString, which
            // sends the task to the no-parent branch.
            if (dt.Rows.Count > 0)
                PARENT_TASK_ID = dt.Rows[0][0].ToString();
            if (!string.IsNullOrEmpty(PARENT_TASK_ID))
            {
                // The latest mapping is the one with the highest task_stage_id: the rows are
                // sorted descending and only the first is checked.
                sql = "select close_flag from ZP_TASK_STAGE_MAPPING_T where ORG_ID=" + record.ORG_ID.ToString() + " and PROJECT_ID=" + record.PROJECT_ID.ToString() + " and TASK_ID=" + PARENT_TASK_ID + " order by task_stage_id desc";
                dt = DB.ExecuteQuery(sql, command);
                if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString() == "Y")
                    throw new CustomException("The stage is closed");
                sql = "select TASK_STATUS FROM TASK_MANAGER_T WHERE org_id=" + record.ORG_ID.ToString() + " AND PROJECT_ID=" + record.PROJECT_ID.ToString() + " AND TASK_ID=" + PARENT_TASK_ID;
                // Rows[0] assumes the parent row exists; a parent id that matches no row makes
                // this indexer throw.
                if (DB.ExecuteQuery(sql, command).Rows[0][0].ToString() == "C")
                    throw new CustomException("Parent task is closed. Open parent task first.");
            }
            else
            {
                sql = "select close_flag from ZP_TASK_STAGE_MAPPING_T where ORG_ID=" + record.ORG_ID.ToString() + " and PROJECT_ID=" + record.PROJECT_ID.ToString() + " and TASK_ID=" + record.TASK_ID.ToString() + " order by task_stage_id desc";
                dt = DB.ExecuteQuery(sql, command);
                // In this branch a DBNull close flag counts as open.
                if (dt.Rows.Count > 0)
                    if (dt.Rows[0][0] != DBNull.Value && dt.Rows[0][0].ToString() == "Y")
                        throw new CustomException("The stage is closed");
            }
            // LAST_UPDATE_DATE takes the DateNow SQL expression while LAST_UPDATED_BY is bound as
            // the current username.
            sql = "update TASK_MANAGER_T set TASK_STATUS='IP',TASK_ACTUAL_END_DATE = null,LAST_UPDATE_DATE=" + DateNow + ",LAST_UPDATED_BY=:LAST_UPDATED_BY";

            sql = sql + " where TASK_ID=" + record.TASK_ID.ToString() + " AND PROJECT_ID=" + record.PROJECT_ID.ToString() + " AND ORG_ID=" + record.ORG_ID.ToString();

            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("LAST_UPDATED_BY",UserGlobals.GetUserName()),
            };

            DB.ExecuteDML(sql, parameters, command);
        }
        public void ReopenTask(TaskModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.ReopenTask(record, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Inserts one ZP_TASK_CC_USER_T row for task_id per comma-separated id in CC_USER, unless
        /// CC_USER is empty or the project type is PR. A project with no row gives a null type and
        /// still gets CC rows. Each id must parse as an integer: "3,5" inserts CC_USER_ID 3 and 5,
        /// while "3," fails in Convert.ToInt32 on the empty item. CC_USER is expected to be
        /// non-null.
        /// </summary>
        public void SaveCC(TaskModel model, int task_id, OracleCommand command)
        {
            if (model.CC_USER != "" && GetProjectType(model.ORG_ID, model.PROJECT_ID) != "PR")
            {
                string[] split = model.CC_USER.Split(new Char[] { ',' });
                foreach (string s in split)
                {
                    OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                     new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                     new OracleParameter("TASK_ID",task_id),
                     new OracleParameter("CC_USER_ID",Convert.ToInt32(s)),
                     new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                     new OracleParameter("CREATION_DATE",DateTime.Now),
                };
                    DB.InsertRecord("ZP_TASK_CC_USER_T", parameters, command);

                }
            }
        }
        /// <summary>
        /// Id and name of every project in the org, with the org id bound as a parameter.
        /// </summary>
        public DataTable GetProject(string OrgId)
        {
            string query = "select PROJECT_ID,PROJECT_NAME from user_project_t where org_id=:ORG_ID";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
            };
            return DB.ExecuteQuery(query, parameters);
        }
        /// <summary>
        /// Projects of the org on whose team, in ZP_PROJECT_TEAM_T, UserId appears.
        /// </summary>
        public DataTable GetUserProjects(string OrgId, string UserId)
        {
            string query = "SELECT p.PROJECT_ID,p.PROJECT_NAME FROM USER_PROJECT_T p, ZP_PROJECT_TEAM_T t";
            query += " WHERE p.ORG_ID = :ORG_ID AND p.ORG_ID = t.ORG_ID AND p.PROJECT_ID = t.PROJECT_ID AND t.USER_ID =:USER_ID";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("USER_ID",UserId),
            };
            return DB.ExecuteQuery(query, parameters);
        }
        /// <summary>
        /// TASK_NAME is returned as the id, a hyphen and the name, so task 12 named Setup reads
        /// 12-Setup.
        /// </summary>
        public DataTable GetProjectTasks(string OrgId, string ProjectId)
        {
            string query = "SELECT TASK_ID,TASK_ID||'-'||TASK_NAME AS TASK_NAME FROM TASK_MANAGER_T WHERE ORG_ID=:ORG_ID AND PROJECT_ID=:PROJECT_ID";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID",OrgId),
                new OracleParameter("PROJECT_ID",ProjectId),
            };
            return DB.ExecuteQuery(query, parameters);
        }
        /// <summary>
        /// Tasks of a project whose status is not C, with dates as DateFormats.DD_MM_YYYY text and
        /// the assignee's username from a left join; tasks with no matching user get a null
        /// ASSIGNED_TO. A non-empty TaskId narrows the result to that task, and its parameter is
        /// added only in that case.
        /// </summary>
        public DataTable GetTaskDetail(string OrgId, string ProjectId, string TaskId)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("ORG_ID", OrgId));
            parameters.Add(new OracleParameter("PROJECT_ID", ProjectId));
            string Query = @"SELECT A.TASK_ID,A.PROJECT_ID,A.TASK_NAME,A.TASK_DESC,TO_CHAR(A.TASK_START_DATE,'" + DateFormats.DD_MM_YYYY + @"') TASK_START_DATE,TO_CHAR(A.TASK_TARGET_DATE,'" + DateFormats.DD_MM_YYYY + @"')TASK_TARGET_DATE, 
                TO_CHAR(A.TASK_ACTUAL_END_DATE,'" + DateFormats.DD_MM_YYYY + @"')TASK_ACTUAL_END_DATE,A.TASK_CATEGORY ,U.USERNAME ASSIGNED_TO
                FROM TASK_MANAGER_T A
                LEFT JOIN SM_USERS_T U ON (U.USERID=A.TASK_ASSIGNEE)
                WHERE A.ORG_ID=:ORG_ID AND A.PROJECT_ID=:PROJECT_ID AND A.TASK_STATUS!='C'";
            if (!string.IsNullOrEmpty(TaskId))
            {
                Query += " and A.TASK_ID=:TASK_ID";
                parameters.Add(new OracleParameter("TASK_ID", TaskId));
            }
            return DB.ExecuteQuery(Query, parameters.ToArray());
        }
        /// <summary>
        /// Returns the project's PROJECT_TYPE, or null when the project has no row. This file
        /// checks the type against PR and PB.
        /// </summary>
        public string GetProjectType(int ORG_ID, int PROJECT_ID)
        {
            string query = new StringBuilder("select PROJECT_TYPE from USER_PROJECT_T where ORG_ID=").Append(ORG_ID).Append(" and PROJECT_ID=").Append(PROJECT_ID).ToString();
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }
        /// <summary>
        /// Returns the USERID of the user whose USERNAME equals the task's CREATED_BY, or 0 when
        /// the task or the user is not found. SaveTask and DeleteTask compare this value with
        /// GetLoginUserId to decide who may act.
        /// </summary>
        public int GetAssignedByUserId(int ORG_ID, int PROJECT_ID, int TASK_ID)
        {
            string query = new StringBuilder("select u.USERID from TASK_MANAGER_T t,SM_USERS_T u where t.ORG_ID=").Append(ORG_ID).Append(" and t.PROJECT_ID=").Append(PROJECT_ID).Append(" AND t.TASK_ID=").Append(TASK_ID).Append(" and t.CREATED_BY=u.USERNAME").ToString();
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
                return 0;
        }
        /// <summary>
        /// Removes every CC row of the model's task. SaveTask calls this before SaveCC so that an
        /// edit replaces the whole CC list.
        /// </summary>
        public void DeleteCC(TaskModel model, OracleCommand command)
        {
            string sql = new StringBuilder("delete from ZP_TASK_CC_USER_T WHERE ORG_ID=").Append(model.ORG_ID).Append(" AND PROJECT_ID=").Append(model.PROJECT_ID).Append(" AND TASK_ID=").Append(model.TASK_ID).ToString();
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// Uses the same permission rule as editing: the creator or the current assignee may
        /// delete. This method removes only the task row and its CC rows; it does not touch update
        /// history, stage mappings or child tasks.
        /// </summary>
        public void DeleteTask(TaskModel record, OracleCommand command)
        {
            int loginUserId = GetLoginUserId();
            TaskModel taskBeforeSave = this.GetTaskInfo(record.TASK_ID, record.ORG_ID, record.PROJECT_ID, null);
            if (GetAssignedByUserId(record.ORG_ID, record.PROJECT_ID, record.TASK_ID) == loginUserId || loginUserId == taskBeforeSave.TASK_ASSIGNEE)
            {
                string q1 = new StringBuilder("delete from TASK_MANAGER_T where ORG_ID=").Append(record.ORG_ID).Append(" and PROJECT_ID=").Append(record.PROJECT_ID).Append(" and TASK_ID=").Append(record.TASK_ID).ToString();
                int i = DB.ExecuteDML(q1, command);
                this.DeleteCC(record, command);
            }
            else
            {
                throw new CustomException("You can't delete this record");
            }
        }
        /// <summary>
        /// Transaction wrapper around DeleteTask(record, command).
        /// </summary>
        public void DeleteTask(TaskModel record)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                DeleteTask(record, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// When model.TASK_UPDATE_ID is 0, inserts a new history row with the next id from
        /// GetMaxTaskUpdateId. Otherwise it rewrites the summary, description, dates and file path
        /// of that existing update. Only the insert sends the update email, built from the creator,
        /// assignee, name and description passed in. UPDATE_SUMMARY and UPADTE_DESC must be
        /// non-null, because their quotes are stripped with Replace.
        /// </summary>
        public void SaveTaskUpdateFinal(UserProjectModel model, string CreatorName, int TaskAssignee, string TaskDesc, string TaskName, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(")");
            int taskUpdateId = this.GetMaxTaskUpdateId(model);
            if (model.TASK_UPDATE_ID == 0)
            {
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                    new OracleParameter("TASK_ID",model.TASK_ID),
                    new OracleParameter("TASK_UPDATE_ID",taskUpdateId),
                    new OracleParameter("UPDATE_SUMMARY",model.UPDATE_SUMMARY.Replace("'","")),
                    new OracleParameter("UPADTE_DESC", model.UPADTE_DESC.Replace("'","")),
                    new OracleParameter("START_DATE",model.START_DATE),
                    new OracleParameter("END_DATE",model.END_DATE),
                    new OracleParameter("FILE_PATH",model.FILE_PATH),
                    new OracleParameter("IS_SYSTEM_GENERATED","Y"),
                    new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                    new OracleParameter("CREATION_DATE",DateTime.Now),
                };

                DB.InsertRecord("ZP_USER_TASK_UPDATE_T", parameters, command);
            }

            else
            {
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("UPDATE_SUMMARY",model.UPDATE_SUMMARY.Replace("'","")),
                    new OracleParameter("UPADTE_DESC", model.UPADTE_DESC.Replace("'","")),
                    new OracleParameter("START_DATE",model.START_DATE),
                    new OracleParameter("END_DATE",model.END_DATE),
                    new OracleParameter("FILE_PATH",model.FILE_PATH),
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                    new OracleParameter("TASK_ID",model.TASK_ID),
                    new OracleParameter("TASK_UPDATE_ID",model.TASK_UPDATE_ID),
                };
                // On edit, the row is found by all four key columns, and the parameters follow the
                // placeholder order of this text.
                query = new StringBuilder("update ZP_USER_TASK_UPDATE_T set ");
                query.Append(" UPDATE_SUMMARY = :UPDATE_SUMMARY  ");
                query.Append(", UPADTE_DESC = :UPADTE_DESC  ");
                query.Append(", START_DATE = :START_DATE  ");
                query.Append(", END_DATE = :END_DATE  ");
                query.Append(", FILE_PATH = :FILE_PATH  ");
                query.Append(" where ORG_ID=:ORG_ID");
                query.Append(" and PROJECT_ID=:PROJECT_ID");
                query.Append(" and TASK_ID=:TASK_ID");
                query.Append(" and TASK_UPDATE_ID=:TASK_UPDATE_ID");

                int i = DB.ExecuteDML(query.ToString(), parameters, command);
            }
            if (model.TASK_UPDATE_ID == 0)
            {
                this.SendTaskUpdateEmail(CreatorName, TaskAssignee, model.ORG_ID, model.PROJECT_ID, model.TASK_ID, TaskName, TaskDesc, model.UPADTE_DESC, command);
            }
        }
        /// <summary>
        /// Three checks run before an update is written, each throwing CustomException: a true
        /// FileExist flag from the caller, a completed task, and a logged-in user who is not the
        /// assignee. The task is reread on the caller's command, and its creator, assignee,
        /// description and name are passed to SaveTaskUpdateFinal for the email.
        /// </summary>
        public void SaveTaskUpdate(UserProjectModel model, bool FileExist, OracleCommand command)
        {
            int loginUserId = this.GetLoginUserId();
            TaskModel record = this.GetTaskInfo(model.TASK_ID, model.ORG_ID, model.PROJECT_ID, command);

            int taskAssigneeId = record.TASK_ASSIGNEE;
            string taskName = record.TASK_NAME;
            if (FileExist)
            {
                throw new CustomException("File already exist");
            }
            if (record.IsCompleted)
            {
                throw new CustomException("Updates can't be inserted for Completed/Closed tasks .");
            }
            if (loginUserId != taskAssigneeId)
            {
                throw new CustomException("Only task assignee can perform updates.");
            }

            this.SaveTaskUpdateFinal(model, record.CREATED_BY, record.TASK_ASSIGNEE, record.TASK_DESC, taskName, command);


        }
        /// <summary>
        /// Transaction wrapper around SaveTaskUpdate(model, FileExist, command).
        /// </summary>
        public void SaveTaskUpdate(UserProjectModel model, bool FileExist)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.SaveTaskUpdate(model, FileExist, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Deletes one history row, identified by org, project, task and TASK_UPDATE_ID, under the
        /// same rules as adding one: the task must not be completed, and only its assignee may
        /// delete.
        /// </summary>
        public void DeleteTaskUpdate(UserProjectModel model, OracleCommand command)
        {
            int loginUserId = GetLoginUserId();
            TaskModel record = GetTaskInfo(model.TASK_ID, model.ORG_ID, model.PROJECT_ID);
            if (record.IsCompleted)
            {
                throw new CustomException("Updates can't be deleted for a completed/closed task");
            }
            if (loginUserId != record.TASK_ASSIGNEE)
            {
                throw new CustomException("Only task assignee can perform updates deletion.");
            }

            string sql = "delete from ZP_USER_TASK_UPDATE_T";
            sql += " where ORG_ID=" + model.ORG_ID + " and PROJECT_ID=" + model.PROJECT_ID + " and TASK_ID=" + model.TASK_ID + " and TASK_UPDATE_ID=" + model.TASK_UPDATE_ID;

            int i = DB.ExecuteDML(sql, command);
        }
        public void DeleteTaskUpdate(UserProjectModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                this.DeleteTaskUpdate(model, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Returns the next TASK_UPDATE_ID for a task, numbered per org, project and task. The SQL
        /// adds 1 to the maximum, with DBSyntax.IsNull given 0 as the fallback. The first update
        /// therefore gets 1, and after ids 1 to 4 the next is 5. The callers in this file pass no
        /// command.
        /// </summary>
        public int GetMaxTaskUpdateId(UserProjectModel model, OracleCommand command = null)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
                    new OracleParameter("TASK_ID",model.TASK_ID),

            };
            StringBuilder query = new StringBuilder("select ").Append(DBSyntax.IsNull("max(TASK_UPDATE_ID)","0")).Append("+1 from ZP_USER_TASK_UPDATE_T")
                .Append(" where ORG_ID=:ORG_ID and PROJECT_ID=:PROJECT_ID and TASK_ID=:TASK_ID ");


            DataTable dt = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
                return 1;
        }
        /// <summary>
        /// Returns the highest TASK_ID in the org and project, or 0 through the IsNull fallback,
        /// and not the next id; SaveTask adds 1 itself. The return of 1 applies only when no row
        /// comes back at all.
        /// </summary>
        public int GetMaxTaskId(TaskModel model)
        {
            OracleParameter[] parameters = new OracleParameter[]
            {
                    new OracleParameter("ORG_ID",model.ORG_ID),
                    new OracleParameter("PROJECT_ID",model.PROJECT_ID),
            };

            string query = "select " + DBSyntax.IsNull("max(TASK_ID)", "0") + " from TASK_MANAGER_T";

            query += " where ORG_ID=:ORG_ID and PROJECT_ID=:PROJECT_ID ";


            DataTable dt = DB.ExecuteQuery(query.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
                return 1;

        }
        /// <summary>
        /// Maps the username from UserGlobals.GetUserName to its SM_USERS_T USERID, returning 0
        /// when no user matches.
        /// </summary>
        public int GetLoginUserId()
        {
            string userName = UserGlobals.GetUserName();
            string query = "select USERID from SM_USERS_T where USERNAME=:USERNAME";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("USERNAME",userName),
            };

            DataTable dt = DB.ExecuteQuery(query, parameters);
            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
                return 0;
        }
        /// <summary>
        /// Returns the project name, or null when the project has no row. In this file it feeds
        /// only the &lt;project_name&gt; email placeholder.
        /// </summary>
        public string GetProjectName(int orgId, int projectId)
        {
            string query = "select PROJECT_NAME from USER_PROJECT_T where ORG_ID='" + orgId.ToString() + "' and PROJECT_ID='" + projectId.ToString() + "' ";

            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            else
                return null;
        }
        /// <summary>
        /// Reads one task row and copies its id, name, description, assignee, creator and status
        /// into a new TaskModel, setting IsCompleted when the status is C. Dates, CC users, org and
        /// project stay unset. When no row matches, the empty model is returned and no exception is
        /// thrown. A null TASK_ASSIGNEE makes Convert.ToInt32 throw on the empty string.
        /// </summary>
        public TaskModel GetTaskInfo(int TaskId, int orgId, int projectId, OracleCommand command = null)
        {
            TaskModel model = new TaskModel();
            string query = "select * FROM TASK_MANAGER_T "
                        + " WHERE TASK_ID=" + TaskId.ToString()
                        + " and ORG_ID=" + orgId.ToString()
                        + " and PROJECT_ID=" + projectId.ToString();
            DataTable dt = DB.ExecuteQuery(query, command);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                model.TASK_ID = Convert.ToInt32(row["TASK_ID"].ToString());
                model.TASK_NAME = row["TASK_NAME"].ToString();
                model.TASK_DESC = row["TASK_DESC"].ToString();
                model.TASK_ASSIGNEE = Convert.ToInt32(row["TASK_ASSIGNEE"].ToString());
                model.CREATED_BY = row["CREATED_BY"].ToString();
                model.TASK_STATUS = row["TASK_STATUS"].ToString();
                model.IsCompleted = (model.TASK_STATUS == "C");
            }

            return model;

        }
        /// <summary>
        /// Returns the team members' USER_IDs (column 0, which the email methods read) with their
        /// usernames. The left join keeps members that have no SM_USERS_T row, with a null
        /// USERNAME.
        /// </summary>
        public DataTable GetProjectTeam(int orgId, int projectId)
        {
            string query = @"select T.USER_ID,U.USERNAME from ZP_PROJECT_TEAM_T t
              left join sm_users_t u on(t.USER_ID = U.USERID)   WHERE T.ORG_ID=" + orgId.ToString() + @" AND T.PROJECT_ID=" + projectId.ToString() + @" ";

            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }
        /// <summary>
        /// Sends the task-created notification. The main recipient is the assignee. The second
        /// address list starts with the user named by createdBy, adds each CC user when the project
        /// is not PR, and then adds every team member whose email matches neither the assignee's
        /// nor createdBy's. The list is joined with ';'. When the template row is missing, subject
        /// and body stay empty and the send call is still made.
        /// </summary>
        public void SendEmail(TaskModel model, string createdBy, OracleCommand command)
        {
            User userTo = this.GetUserEmailByUserId(model.TASK_ASSIGNEE);
            string to = userTo.EMAIL;

            User userFrom = this.GetUserEmailByUserName(createdBy);
            string from = userFrom.EMAIL;

            string projectName = this.GetProjectName(model.ORG_ID, model.PROJECT_ID);
            string subject = string.Empty;
            string body = string.Empty;

            Dictionary<string, string> placeHoldersDictionary = GetPlaceHolders(userFrom.FullName, userTo.FullName, model.TASK_NAME, model.TASK_DESC, "", projectName, model.TASK_ID);
            DataTable emailTemplate = GetEmailTemplate(this.taskCreatedEmailTemplateId);

            if (emailTemplate.Rows.Count > 0)
            {
                subject = emailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                // The template body is wrapped in a div with inline font styling. Placeholders are
                // replaced in both subject and body, then newlines become <br /> so that
                // plain-text templates render as HTML. Example: the subject 'New task <task_id>:
                // <task_name>' with id 12 and name Setup becomes 'New task 12: Setup'.
                body = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                body += emailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();

                foreach (var item in placeHoldersDictionary)
                {
                    body = body.Replace(item.Key, item.Value);
                    subject = subject.Replace(item.Key, item.Value);
                }

                body = body.Replace("\n", "<br />");
                body += "</div>";
            }

            List<string> toList = new List<string>();
            toList.Add(from);

            if (model.CC_USER != "" && GetProjectType(model.ORG_ID, model.PROJECT_ID) != "PR")
            {
                string[] split = model.CC_USER.Split(new Char[] { ',' });
                foreach (string s in split)
                {
                    User ccUser = this.GetUserEmailByUserId(Convert.ToInt32(s));
                    string ccUserEmail = ccUser.EMAIL;
                    toList.Add(ccUserEmail);
                }
            }

            DataTable dataTable = this.GetProjectTeam(model.ORG_ID, model.PROJECT_ID);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string projectTeamMemeberUserId = row.ItemArray[0].ToString();
                    User projectTeamMemeber = this.GetUserEmailByUserId(Convert.ToInt32(projectTeamMemeberUserId));
                    string projectTeamMemberEmail = projectTeamMemeber.EMAIL;
                    // Team members whose email equals the assignee's or the sender's are skipped,
                    // so those two addresses are not added again from the team.
                    if (!(projectTeamMemberEmail == to || projectTeamMemberEmail == from))
                        toList.Add(projectTeamMemberEmail);
                }
            }


            ZealMessageUtility.SendEmail(to, string.Join(";", toList.ToArray()), subject, body, ZealEmailTypesEnum.ProjectManager, command);
        }

        /// <summary>
        /// Sends the task-closed notification. Unlike SendEmail, it leaves the creator and
        /// update-description placeholders empty and adds no CC users. Recipients are the assignee,
        /// plus createdBy and the other team members.
        /// </summary>
        public void SendClosedTaskEmail(string taskName, int taskAssignee, int orgId, int projectId, int taskId, string taskDesc, string createdBy, OracleCommand command)
        {
            User userTo = this.GetUserEmailByUserId(taskAssignee);
            string to = userTo.EMAIL;

            User userFrom = this.GetUserEmailByUserName(createdBy);
            string from = userFrom.EMAIL;

            string subject = string.Empty;
            string body = string.Empty;
            DataTable emailTemplate = this.GetEmailTemplate(this.taskClosedEmailTemplateId);
            string projectName = this.GetProjectName(orgId, projectId);

            Dictionary<string, string> placeHoldersDictionary = GetPlaceHolders("", userTo.FullName, taskName, taskDesc, "", projectName, taskId);

            if (emailTemplate.Rows.Count > 0)
            {
                subject = emailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                body = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                body += emailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();

                foreach (var item in placeHoldersDictionary)
                {
                    body = body.Replace(item.Key, item.Value);
                    subject = subject.Replace(item.Key, item.Value);
                }

                body = body.Replace("\n", "<br />");
                body += "</div>";
            }

            List<string> toList = new List<string>();
            toList.Add(from);

            DataTable dataTable = this.GetProjectTeam(orgId, projectId);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string projectTeamMemeberUserId = row.ItemArray[0].ToString();
                    User projectTeamMemeber = this.GetUserEmailByUserId(Convert.ToInt32(projectTeamMemeberUserId));
                    string projectTeamMemberEmail = projectTeamMemeber.EMAIL;
                    if (!(projectTeamMemberEmail == to || projectTeamMemberEmail == from))
                        toList.Add(projectTeamMemberEmail);
                }
            }


            ZealMessageUtility.SendEmail(to, string.Join(";", toList.ToArray()), subject, body, ZealEmailTypesEnum.ProjectManager, command);
        }

        /// <summary>
        /// Sends the update notification to the assignee, with the update text in
        /// &lt;task_update_description&gt;. The second list holds the task creator and the team
        /// members other than the creator and the assignee.
        /// </summary>
        public void SendTaskUpdateEmail(string taskCreator, int taskAssignee, int orgId, int projectId, int taskId, string taskName, string taskDesc,
                                            string updateDescription, OracleCommand command)
        {
            User userFrom = this.GetUserEmailByUserName(taskCreator);
            User userTo = this.GetUserEmailByUserId(taskAssignee);
            string from = userFrom.EMAIL;

            string subject = string.Empty;
            string body = string.Empty;
            DataTable emailTemplate = this.GetEmailTemplate(this.taskUpdateEmailTemplateId);
            string projectName = GetProjectName(orgId, projectId);

            Dictionary<string, string> placeHoldersDictionary = this.GetPlaceHolders(userFrom.FullName, userTo.FullName, taskName, taskDesc, updateDescription, projectName, taskId);

            if (emailTemplate.Rows.Count > 0)
            {
                subject = emailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                body = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                body += emailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();

                foreach (var item in placeHoldersDictionary)
                {
                    body = body.Replace(item.Key, item.Value);
                    subject = subject.Replace(item.Key, item.Value);
                }

                body = body.Replace("\n", "<br />");
                body += "</div>";
            }

            List<string> toList = new List<string>();
            toList.Add(from);

            DataTable dataTable = this.GetProjectTeam(orgId, projectId);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string projectTeamMemeberUserId = row.ItemArray[0].ToString();
                    var projectTeamMemeber = this.GetUserEmailByUserId(Convert.ToInt32(projectTeamMemeberUserId));
                    if (projectTeamMemeber.EMAIL != from && projectTeamMemeber.EMAIL != userTo.EMAIL)
                        toList.Add(projectTeamMemeber.EMAIL);
                }
            }
            ZealMessageUtility.SendEmail(userTo.EMAIL, string.Join(";", toList.ToArray()), subject, body, ZealEmailTypesEnum.ProjectManager, command);
        }
        /// <summary>
        /// Uses the same addressing as SendTaskUpdateEmail, sent to the new assignee, and adds a
        /// &lt;reassigned_by&gt; placeholder set to the current username.
        /// </summary>
        public void SendTaskReassignEmail(string taskCreator, int taskAssignee, int orgId, int projectId, int taskId, string taskName, string taskDesc,
                                            string updateDescription, OracleCommand command)
        {
            User userFrom = this.GetUserEmailByUserName(taskCreator);
            User userTo = this.GetUserEmailByUserId(taskAssignee);
            string from = userFrom.EMAIL;

            string subject = string.Empty;
            string body = string.Empty;
            DataTable emailTemplate = this.GetEmailTemplate(this.taskReassignmentEmailTemplateId);
            string projectName = GetProjectName(orgId, projectId);

            Dictionary<string, string> placeHoldersDictionary = this.GetPlaceHolders(userFrom.FullName, userTo.FullName, taskName, taskDesc, updateDescription, projectName, taskId);
            // GetPlaceHolders never adds this key, so Dictionary.Add does not throw on a
            // duplicate.
            placeHoldersDictionary.Add("<reassigned_by>", UserGlobals.GetUserName());

            if (emailTemplate.Rows.Count > 0)
            {
                subject = emailTemplate.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                body = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                body += emailTemplate.Rows[0]["TEMPLATE_BODY"].ToString();

                foreach (var item in placeHoldersDictionary)
                {
                    body = body.Replace(item.Key, item.Value);
                    subject = subject.Replace(item.Key, item.Value);
                }

                body = body.Replace("\n", "<br />");
                body += "</div>";
            }

            List<string> toList = new List<string>();
            toList.Add(from);

            DataTable dataTable = this.GetProjectTeam(orgId, projectId);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string projectTeamMemeberUserId = row.ItemArray[0].ToString();
                    var projectTeamMemeber = this.GetUserEmailByUserId(Convert.ToInt32(projectTeamMemeberUserId));
                    if (projectTeamMemeber.EMAIL != from && projectTeamMemeber.EMAIL != userTo.EMAIL)
                        toList.Add(projectTeamMemeber.EMAIL);
                }
            }
            ZealMessageUtility.SendEmail(userTo.EMAIL, string.Join(";", toList.ToArray()), subject, body, ZealEmailTypesEnum.ProjectManager, command);
        }
        /// <summary>
        /// Returns the EMAIL and 'First Last' for a USERID, or a User with neither set when no row
        /// matches. The id is compared as text, with upper applied to both sides.
        /// </summary>
        public User GetUserEmailByUserId(int userId)
        {
            User model = new User();
            string query = "select * from SM_USERS_T where upper(userid) = upper('" + userId.ToString() + "') ";
            DataTable dataTable = DB.ExecuteQuery(query);
            if (dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];
                model.EMAIL = row["EMAIL"].ToString();
                model.FullName = row["FIRST_NAME"].ToString() + " " + row["LAST_NAME"].ToString();
            }
            return model;
        }
        /// <summary>
        /// Looks a user up by username regardless of case, with upper applied to both sides; the
        /// fields are left unset when no row matches.
        /// </summary>
        public User GetUserEmailByUserName(string userName)
        {
            User model = new User();
            string query = "select * from SM_USERS_T where upper(username) = upper(:USERNAME) ";
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("USERNAME",userName),
            };
            DataTable dataTable = DB.ExecuteQuery(query, parameters);
            if (dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];
                model.EMAIL = row["EMAIL"].ToString();
                model.FullName = row["FIRST_NAME"].ToString() + " " + row["LAST_NAME"].ToString();
            }
            return model;
        }
        /// <summary>
        /// Returns all columns of the template rows for one TEMPLATE_ID. The senders read
        /// TEMPLATE_SUBJECT and TEMPLATE_BODY from the first row only.
        /// </summary>
        public DataTable GetEmailTemplate(int templateId)
        {
            string query = "select * from EMAIL_TEMPLATES_T where TEMPLATE_ID=" + templateId.ToString();
            DataTable dataTable = DB.ExecuteQuery(query);
            return dataTable;
        }
        /// <summary>
        /// Maps template tokens to their values. Every token is always present except
        /// &lt;task_id&gt;, which is added only for a non-zero taskId; with 0, the literal
        /// &lt;task_id&gt; stays in the text. Values are substituted as given, so an empty string
        /// blanks the token out.
        /// </summary>
        public Dictionary<string, string> GetPlaceHolders(string createdByName, string assigneeName, string taskName, string taskDesc,
            string updateDescription, string projectName, int taskId = 0)
        {
            Dictionary<string, string> placeHoldersDictionary = new Dictionary<string, string>();
            placeHoldersDictionary.Add("<task_assignee_user>", assigneeName);
            placeHoldersDictionary.Add("<task_creator_user>", createdByName);
            placeHoldersDictionary.Add("<task_name>", taskName);
            placeHoldersDictionary.Add("<task_desc>", taskDesc);
            placeHoldersDictionary.Add("<task_update_description>", updateDescription);
            placeHoldersDictionary.Add("<project_name>", projectName);
            if (taskId != 0)
                placeHoldersDictionary.Add("<task_id>", taskId.ToString());

            return placeHoldersDictionary;
        }

        #region Project Task Stage Start

        /// <summary>
        /// Closes a project stage inside its own transaction, matched on org, project and
        /// TASK_STAGE_ID. It throws when any task of that stage is not closed. Otherwise it sets
        /// END_DATE to the current-date SQL expression, CLOSE_FLAG to Y and STAGE_CLOSED_BY to the
        /// current username.
        /// </summary>
        public void CloseProjectStage(TaskModel model)
        {


            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (command) =>
            {
                // The check runs first, so the update is never issued while uncompleted tasks
                // remain. Its count query does not use the transaction's command.
                this.ValidateProjectStageClosing(model);

                string query = "update ZP_PROJECT_STAGE_T set END_DATE=" + DBSyntax.GetSysdateSyntax() + ", CLOSE_FLAG='Y', STAGE_CLOSED_BY=:STAGE_CLOSED_BY WHERE ORG_ID='" + model.ORG_ID.ToString() + "' and PROJECT_ID='" + model.PROJECT_ID.ToString() + "' AND TASK_STAGE_ID='" + model.TASK_STAGE_ID.ToString() + "' ";
                OracleParameter[] parameters = new OracleParameter[]
                {
                    new OracleParameter("STAGE_CLOSED_BY",UserGlobals.GetUserName()),
                };

                DB.ExecuteDML(query, parameters, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);

        }
        /// <summary>
        /// Throws CustomException when the stage still has tasks whose status is not C; tasks on
        /// hold (H) count as uncompleted.
        /// </summary>
        public void ValidateProjectStageClosing(TaskModel model)
        {
            int uncompletedTasksCount = GetProjectStageUncompletedTasksCount(model);
            if (uncompletedTasksCount > 0)
            {
                throw new CustomException("Project Stage can not be closed because there are some un-completed tasks for this stage. Please complete all tasks before closing the project stage.");
            }
        }
        /// <summary>
        /// Runs the same count as closing, with a deletion message. This method deletes nothing
        /// itself.
        /// </summary>
        public void ValidateProjectStageDeletion(TaskModel model)
        {
            int uncompletedTasksCount = GetProjectStageUncompletedTasksCount(model);
            if (uncompletedTasksCount > 0)
            {
                throw new CustomException("Project Stage can not be deleted because there are some un-completed tasks for this stage. Please complete all tasks before deleting the project stage.");
            }
        }
        /// <summary>
        /// Counts the tasks of the project and stage whose status is anything but C, so both IP and
        /// H tasks block closing or deleting the stage. COUNT(*) returns one row, which is read
        /// directly.
        /// </summary>
        public int GetProjectStageUncompletedTasksCount(TaskModel model)
        {
            string query = "select count(*) from TASK_MANAGER_T WHERE PROJECT_ID='" + model.PROJECT_ID.ToString() + "' AND ORG_ID='" + model.ORG_ID.ToString() + "' and TASK_STATUS<>'C' and task_stage_id='" + model.TASK_STAGE_ID.ToString() + "' ";

            return Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
        }

        #endregion Project Task Stage End
        /// <summary>
        /// Lists the stages of a project, with descriptions from TASK_STAGE_T that are null when
        /// the left join finds no match. close_flag_desc is 'Yes' only for flag Y, so both null and
        /// N show 'No'. Start and end dates each come back twice, as DateFormats.DD_MM_YYYY text
        /// and as display text, and the end display includes the time of day.
        /// </summary>
        public DataTable CustomQueryForProjectStage(TaskModel model)
        {
            string date = "dd-mon-yyyy hh24:mi:ss";
            string query = "select b.TASK_STAGE_DESCRIPTION, a.CLOSE_FLAG,case a.close_flag when 'Y' then 'Yes' else 'No' end as close_flag_desc, to_char(a.START_DATE,'" + DateFormats.DD_MM_YYYY + "') AS START_DATE, to_char(a.START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') AS START_DATE_DISP,to_char(a.END_DATE,'" + DateFormats.DD_MM_YYYY + "') AS END_DATE, to_char(a.END_DATE,'" + date + "') AS END_DATE_DISP,";
            query += "a.ORG_ID,a.PROJECT_ID,a.TASK_STAGE_ID,a.STAGE_CLOSED_BY ";
            query += " from ZP_PROJECT_STAGE_T a left join TASK_STAGE_T b on a.org_id=b.org_id and a.TASK_STAGE_ID=b.TASK_STAGE_ID where a.org_id='" + model.ORG_ID.ToString() + "' and a.project_id='" + model.PROJECT_ID.ToString() + "' ";

            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Lists the stages mapped to a project that have a matching TASK_STAGE_T row; the inner
        /// join drops those without one.
        /// </summary>
        public DataTable GetMappedProjectStage(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@" SELECT a.TASK_STAGE_ID,b.TASK_STAGE_DESCRIPTION FROM ZP_PROJECT_STAGE_T a");
            sqlQry.Append(@" INNER JOIN TASK_STAGE_T b ON a.ORG_ID = b.ORG_ID AND A.TASK_STAGE_ID = b.TASK_STAGE_ID");
            sqlQry.Append(@" WHERE A.ORG_ID = '" + model.ORG_ID.ToString() + @"' AND A.PROJECT_ID = '" + model.PROJECT_ID.ToString() + @"'");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Despite its name, this returns the child task rows themselves (all columns) whose
        /// PARENT_TASK_ID is model.TASK_ID and whose status is IP, not a count.
        /// </summary>
        public DataTable GetUncompletedTaskCount(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@" select * from task_manager_t where org_id='" + model.ORG_ID.ToString() + @"' and project_id='" + model.PROJECT_ID.ToString() + @"' and parent_task_id='" + model.TASK_ID.ToString() + @"' and task_status='IP' ");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the projects of an org. For any AppId other than ServiceDeskAppId, the inner
        /// join keeps only projects whose team includes UserId; for the service desk app, every
        /// project of the org is returned. AppId must parse as an integer. USER_ID is added before
        /// ORG_ID to match the placeholder order.
        /// </summary>
        public DataTable CustomQueryForUserProject(string OrgId, string UserId, string AppId)
        {
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder query = new StringBuilder("select distinct p.ORG_ID,p.PROJECT_ID,p.PROJECT_NAME,p.PROJECT_DESC,p.PROJECT_CATEGORY,p.PROJECT_TYPE,to_char(p.PROJECT_START_DATE,'" + DateFormats.DD_MM_YYYY + "')PROJECT_START_DATE,to_char(p.PROJECT_END_DATE,'" + DateFormats.DD_MM_YYYY + "')PROJECT_END_DATE,p.CREATED_BY,to_char(p.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')CREATION_DATE FROM USER_PROJECT_T p");
            if (Convert.ToInt32(AppId) != ServiceDeskAppId)
            {
                query.Append(" inner join ZP_PROJECT_TEAM_T u on u.USER_ID=:USER_ID and p.PROJECT_ID=u.PROJECT_ID ");
                parameters.Add(new OracleParameter("USER_ID", UserId));
            }
            query.Append(" where p.ORG_ID =  :ORG_ID");
            parameters.Add(new OracleParameter("ORG_ID", OrgId));

            return DB.ExecuteQuery(query.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// Builds the task grid for one project, with lookups for group, stage, assignee username
        /// and the category, priority and status descriptions. In the service desk app, a user on
        /// the project team sees all tasks; anyone else sees only tasks assigned to model.UserId or
        /// created by the current web identity. IsActive limits the rows to IP, and the highest
        /// task id comes first.
        /// </summary>
        public DataTable GetProjectTaskData(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder();
            DataTable dt = new DataTable();
            List<OracleParameter> parameters = new List<OracleParameter>();
            bool isProjectHiden = false;
            if (model.AppId == ServiceDeskAppId)
            {
                // isProjectHiden becomes true when model.UserId is on the project's team, and a
                // true value removes the assignee-or-creator filter below.
                sqlQry = new StringBuilder(" select * from zp_project_team_t where ORG_ID=").Append(model.ORG_ID).Append(" AND PROJECT_ID='").Append(model.PROJECT_ID).Append("'  AND USER_ID='").Append(model.UserId).Append("'");
                dt = DB.ExecuteQuery(sqlQry.ToString());
                if (dt.Rows.Count > 0)
                    isProjectHiden = true;

            }
            // AGE_SINCE_LAST_UPDATE and AGE_SINCE_INCEPTION are whole days, truncated from the
            // date difference: a task created 10.6 days ago shows 10. For a task with no updates,
            // the last-update columns are null.
            sqlQry = new StringBuilder(@" SELECT u.USERNAME,trunc(sysdate - up.creation_date)AGE_SINCE_LAST_UPDATE,TRUNC(SYSDATE-T.CREATION_DATE) AS AGE_SINCE_INCEPTION,UP.TASK_UPDATE_ID,TO_CHAR(up.creation_date,'DD-MM-YYYY')LAST_UDATE_DATE,t.ORG_ID, t.PROJECT_ID,st.TASK_STAGE_DESCRIPTION,tg.GROUP_NAME, t.TASK_ID,t.PARENT_TASK_ID, t.TASK_NAME, t.TASK_DESC,t.TASK_ASSIGNEE,t.TASK_GROUP_ID,t.TASK_PRIORITY,to_char(t.TASK_START_DATE, '" + DateFormats.DD_MM_YYYY + @"')TASK_START_DATE, ");

            sqlQry.Append(@" to_char(t.TASK_TARGET_DATE, '" + DateFormats.DD_MM_YYYY + @"')TASK_TARGET_DATE, t.FILE_PATH, to_char(t.TASK_ACTUAL_END_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')TASK_ACTUAL_END_DATE, t.TASK_CATEGORY,T.TASK_STAGE_ID, t.TASK_STATUS");

            sqlQry.Append(@",t.CREATED_BY, t.CREATION_DATE, t.LAST_UPDATED_BY, t.LAST_UPDATE_DATE, (b.DESCRIPTION)CATEGORY, (d.DESCRIPTION)PRIORITY, (f.DESCRIPTION)STATUS,t.PARENT_TASK_ID");

            sqlQry.Append(@" FROM TASK_MANAGER_T t");
            sqlQry.Append(@" left join ZP_PROJECT_TASK_GROUP_T tg on t.ORG_ID=tg.ORG_ID AND t.PROJECT_ID=tg.PROJECT_ID AND T.TASK_GROUP_ID=tg.TASK_GROUP_ID");
            sqlQry.Append(@" left join SM_USERS_T u on to_char(u.USERID) = t.TASK_ASSIGNEE");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T a on t.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'TASK CATEGORY' AND  a.APPLICATION_ID = '" + model.AppId.ToString() + @"'");
            sqlQry.Append(@" Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and t.TASK_CATEGORY = b.ABBREVIATION  and b.ACTIVE = '1'");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.ORG_ID   and c.APPLICATION_ID = a.APPLICATION_ID  and c.SETUP_NAME = 'TASK PRIORITY'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T d ON c.ORG_ID = d.ORG_ID and c.APPLICATION_ID = d.APPLICATION_ID AND t.TASK_PRIORITY = d.ABBREVIATION  and c.SETUP_ID = d.SETUP_ID AND  d.ACTIVE = '1'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUPHD_T e ON e.APPLICATION_ID = d.APPLICATION_ID AND e.ORG_ID = t.ORG_ID AND e.SETUP_NAME = 'TASK STATUS'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T f ON e.ORG_ID = f.ORG_ID and e.APPLICATION_ID = f.APPLICATION_ID and e.SETUP_ID = f.SETUP_ID AND t.TASK_STATUS = f.ABBREVIATION and f.ACTIVE = '1'");
            sqlQry.Append(@" left join TASK_STAGE_T st on st.ORG_ID=t.ORG_ID AND  ST.TASK_STAGE_ID=T.TASK_STAGE_ID");
            // The correlated subquery picks the highest task_update_id per task, so the join
            // matches only the latest update and a task with several updates is not repeated.
            sqlQry.Append(@" left join ZP_USER_TASK_UPDATE_T up on (up.org_id=t.org_id and up.PROJECT_ID=T.PROJECT_ID AND UP.TASK_ID=T.TASK_ID and");
            sqlQry.Append(@" up.task_update_id = (select max(SUB.task_update_id) from ZP_USER_TASK_UPDATE_T SUB where SUB.ORG_ID = T.ORG_ID AND SUB.PROJECT_ID = T.PROJECT_ID AND SUB.TASK_ID = T.TASK_ID))");
            sqlQry.Append(@" where t.ORG_ID ='" + model.ORG_ID.ToString() + @"' and t.PROJECT_ID = '" + model.PROJECT_ID.ToString() + @"'");
            if (model.IsActive)
            {
                sqlQry.Append(@" and t.TASK_STATUS='IP'");
            }
            if (model.AppId == ServiceDeskAppId && !isProjectHiden)
            {
                sqlQry.Append(@" and (t.TASK_ASSIGNEE=" + model.UserId.ToString() + " or t.created_by=:CREATED_BY)");
                // The creator match uses HttpContext.Current.User.Identity.Name, so this branch
                // needs a current web request.
                parameters.Add(new OracleParameter("CREATED_BY", System.Web.HttpContext.Current.User.Identity.Name));
            }
            sqlQry.Append(@" order by t.task_id desc");
            return DB.ExecuteQuery(sqlQry.ToString(), parameters.ToArray());
        }
        /// <summary>
        /// Returns all CC rows of one task.
        /// </summary>
        public DataTable GetCCUserData(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"Select * from ZP_TASK_CC_USER_T ");
            sqlQry.Append(@" where ORG_ID = '" + model.ORG_ID.ToString() + @"'  AND PROJECT_ID='" + model.PROJECT_ID.ToString() + @"' AND TASK_ID='" + model.TASK_ID.ToString() + @"' ");

            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns update history rows together with the task name. When IsCallFromProjectSetup is
        /// set, the task filter is dropped and every update in the project is returned. CREATE_DATE
        /// is text that includes the time of day.
        /// </summary>
        public DataTable GetTaskUpdateData(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"Select a.ORG_ID,a.PROJECT_ID ,a.TASK_ID,b.task_name,a.TASK_UPDATE_ID,a.UPDATE_SUMMARY,a.CREATED_BY,a.UPADTE_DESC,to_char(a.CREATION_DATE,'dd-mon-yyyy hh24:mi:ss')CREATE_DATE,a.FILE_PATH,a.IS_SYSTEM_GENERATED,a.RE_ASSIGNEE_ID ");
            sqlQry.Append(@" from ZP_USER_TASK_UPDATE_T a,task_manager_t b ");
            sqlQry.Append(@" where a.ORG_ID = '" + model.ORG_ID.ToString() + @"' AND a.PROJECT_ID='" + model.PROJECT_ID.ToString() + @"' ");

            if (!model.IsCallFromProjectSetup)
            {
                sqlQry.Append(@" AND a.TASK_ID='" + model.TASK_ID.ToString() + @"'  ");
            }
            sqlQry.Append(@" and a.org_id=b.org_id and a.project_id=b.project_id and a.task_id=b.task_id ");

            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the tasks of one project where model.UserId is a CC user or the assignee. A
        /// TASK_STATUS of 'open' selects IP tasks; any other value, null included, selects C tasks,
        /// so tasks on hold appear in neither list. DISTINCT collapses the extra rows from the
        /// one-row-per-CC-user join.
        /// </summary>
        public DataTable GetMyTasksData(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"select distinct t.ORG_ID,P.PROJECT_NAME,t.PROJECT_ID,t.TASK_ID ,t.TASK_NAME,t.TASK_PRIORITY ,t.TASK_DESC,t.CREATED_BY,t.TASK_ASSIGNEE,u.username as TASK_ASSIGNEE_DESC,to_char(t.TASK_START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"')TASK_START_DATE,  ");

            sqlQry.Append(@" to_char(t.TASK_TARGET_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')TASK_TARGET_DATE, t.TASK_CATEGORY,t.PARENT_TASK_ID, t.TASK_STATUS,(b.DESCRIPTION)CATEGORY, (d.DESCRIPTION)PRIORITY, (f.DESCRIPTION)STATUS");

            sqlQry.Append(@" from TASK_MANAGER_T t");
            sqlQry.Append(@" inner join USER_PROJECT_T P ON T.ORG_ID=P.ORG_ID AND T.PROJECT_ID=P.PROJECT_ID");
            sqlQry.Append(@" left join  ZP_TASK_CC_USER_T cc  on t.ORG_ID=cc.ORG_ID and t.PROJECT_ID=cc.PROJECT_ID AND t.TASK_ID=cc.TASK_ID");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T a on t.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'TASK CATEGORY' AND  a.APPLICATION_ID = '" + model.AppId.ToString() + @"'");
            sqlQry.Append(@" Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and t.TASK_CATEGORY = b.ABBREVIATION  and b.ACTIVE = '1'");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.ORG_ID   and c.APPLICATION_ID = a.APPLICATION_ID  and c.SETUP_NAME = 'TASK PRIORITY'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T d ON c.ORG_ID = d.ORG_ID and c.APPLICATION_ID = d.APPLICATION_ID AND t.TASK_PRIORITY = d.ABBREVIATION  and c.SETUP_ID = d.SETUP_ID AND  d.ACTIVE = '1'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUPHD_T e ON e.APPLICATION_ID = d.APPLICATION_ID AND e.ORG_ID = t.ORG_ID AND e.SETUP_NAME = 'TASK STATUS'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T f ON e.ORG_ID = f.ORG_ID and e.APPLICATION_ID = f.APPLICATION_ID and e.SETUP_ID = f.SETUP_ID AND t.TASK_STATUS = f.ABBREVIATION and f.ACTIVE = '1'");
            sqlQry.Append(@" left join ZP_PROJECT_TEAM_T zt on t.task_assignee=zt.user_id and t.org_id=zt.org_id and t.project_id=zt.project_id ");
            sqlQry.Append(@" left join SM_USERS_T u on zt.user_id=u.userid ");

            sqlQry.Append(@" WHERE t.ORG_ID='" + model.ORG_ID.ToString() + @"'");
            sqlQry.Append(@" and (( cc.CC_USER_ID='" + model.UserId.ToString() + @"')");
            sqlQry.Append(@" or t.TASK_ASSIGNEE=" + model.UserId.ToString() + @" )");

            sqlQry.Append(@" and t.PROJECT_ID='" + model.PROJECT_ID.ToString() + @"'");
            if (model.TASK_STATUS == "open")
                sqlQry.Append(@" and t.TASK_STATUS='IP'");
            else
            {
                sqlQry.Append(@" and t.TASK_STATUS in ('C')");
            }
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the tasks of one project created by model.CREATED_BY and assigned to someone
        /// other than model.UserId, so tasks users created for themselves are left out.
        /// </summary>
        public DataTable GetAssignedByMeData(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"select distinct t.ORG_ID,P.PROJECT_NAME,t.PROJECT_ID,t.TASK_ID ,t.TASK_NAME ,t.TASK_DESC,t.CREATED_BY,u.USERNAME,t.TASK_ASSIGNEE ,to_char(t.TASK_START_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"')TASK_START_DATE,");
            sqlQry.Append(@"to_char(t.TASK_TARGET_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')TASK_TARGET_DATE, t.TASK_CATEGORY, t.TASK_STATUS,(b.DESCRIPTION)CATEGORY, (d.DESCRIPTION)PRIORITY, (f.DESCRIPTION)STATUS");

            sqlQry.Append(@" from TASK_MANAGER_T t");
            sqlQry.Append(@" inner join USER_PROJECT_T P ON P.ORG_ID=t.org_id and p.PROJECT_ID=T.PROJECT_ID");
            sqlQry.Append(@" left join ZP_TASK_CC_USER_T cc  on t.ORG_ID=cc.ORG_ID and t.PROJECT_ID=cc.PROJECT_ID AND t.TASK_ID=cc.TASK_ID");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T a on t.ORG_ID = a.ORG_ID and a.SETUP_NAME = 'TASK CATEGORY' AND  a.APPLICATION_ID = '" + model.AppId.ToString() + @"'");
            sqlQry.Append(@" Left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID  and t.TASK_CATEGORY = b.ABBREVIATION  and b.ACTIVE = '1'");
            sqlQry.Append(@" left join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.ORG_ID   and c.APPLICATION_ID = a.APPLICATION_ID  and c.SETUP_NAME = 'TASK PRIORITY'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T d ON c.ORG_ID = d.ORG_ID and c.APPLICATION_ID = d.APPLICATION_ID AND t.TASK_PRIORITY = d.ABBREVIATION  and c.SETUP_ID = d.SETUP_ID AND  d.ACTIVE = '1'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUPHD_T e ON e.APPLICATION_ID = d.APPLICATION_ID AND e.ORG_ID = t.ORG_ID AND e.SETUP_NAME = 'TASK STATUS'");
            sqlQry.Append(@" LEFT JOIN GEN_PARAM_SETUP_DTL_T f ON e.ORG_ID = f.ORG_ID and e.APPLICATION_ID = f.APPLICATION_ID and e.SETUP_ID = f.SETUP_ID AND t.TASK_STATUS = f.ABBREVIATION and f.ACTIVE = '1'");
            sqlQry.Append(@" LEFT JOIN SM_USERS_T u on  to_char(u.USERID) = t.TASK_ASSIGNEE");
            sqlQry.Append(@" WHERE  t.ORG_ID='" + model.ORG_ID.ToString() + @"'");
            sqlQry.Append(@" and  t.CREATED_BY=:CREATED_BY");
            sqlQry.Append(@" and t.PROJECT_ID='" + model.PROJECT_ID.ToString() + @"'");
            sqlQry.Append(@" and t.TASK_ASSIGNEE!='" + model.UserId.ToString() + @"'");
            OracleParameter[] parameters = new OracleParameter[]
            {
                new OracleParameter("CREATED_BY",model.CREATED_BY),
            };
            return DB.ExecuteQuery(sqlQry.ToString(), parameters);
        }
        /// <summary>
        /// Returns USERID as text, together with USERNAME, for model.UserId.
        /// </summary>
        public DataTable GetUserName(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"select to_char(b.USERID) USERID ,USERNAME  from SM_USERS_T b where b.USERID = '" + model.UserId.ToString() + @"'");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the stages of the org whose ACTIVE flag is Y.
        /// </summary>
        public DataTable GetTaskStage(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@" select * from TASK_STAGE_T  where ORG_ID='" + model.ORG_ID.ToString() + @"' and ACTIVE='Y' ");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the active users (active = '1') mapped to the org, with FULLNAME in the form
        /// 'username (First Last)'.
        /// </summary>
        public DataTable GetUsers(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@"select  (u.USERID) , ( u.USERNAME || ' (' || u.FIRST_NAME || ' ' || u.LAST_NAME||')')FULLNAME");
            sqlQry.Append(@" FROM SM_USERS_T u, SM_USER_ORG_MAPPING_T omp where u.active='1' AND u.USERNAME = omp.USERID AND omp.ORG_ID = '" + model.ORG_ID.ToString() + @"'");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        /// <summary>
        /// Returns the active team members of a project with their usernames, joining the team's
        /// USER_ID to the user id converted to text.
        /// </summary>
        public DataTable GetProjectTeeam(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@" select p.USER_ID, u.USERNAME  ");
            sqlQry.Append(@" from ZP_PROJECT_TEAM_T p,SM_USERS_T u ");
            sqlQry.Append(@" where ORG_ID='" + model.ORG_ID.ToString() + @"' and u.ACTIVE='1' and PROJECT_ID ='" + model.PROJECT_ID.ToString() + @"'  and to_char(u.USERID) = p.USER_ID");
            return DB.ExecuteQuery(sqlQry.ToString());
        }
        public DataTable Get(TaskModel model)
        {
            StringBuilder sqlQry = new StringBuilder(@" ");
            sqlQry.Append(@" ");
            sqlQry.Append(@" ");
            return DB.ExecuteQuery(sqlQry.ToString());
        }

    }
}
