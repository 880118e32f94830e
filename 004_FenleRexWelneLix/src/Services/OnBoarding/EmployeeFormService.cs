/*
 * Keeps an employee's onboarding form answers in the HCM tables. Each employee form has a header
 * row in EMPLOYEE_FORMS_T, one row per task in EMPLOYEE_FORMS_TASKS_T, field rows for custom
 * sub-forms in EMPLOYEE_FORMS_TASKS_FORMS_T, and attachment rows for both tasks and sub-form
 * fields. Save paths build each SQL statement as a string and check for existing rows before
 * choosing insert or update, and they create the header before any task rows. Submitting and
 * returning a form run inside a TransactionHandler delegate and write a history row through bound
 * Oracle parameters. The list, report and export methods read the same tables back, turning
 * value-set ids into their descriptions where needed.
 */
#region NameSpaces 

using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Data;

using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.WelneLix.Models.OnBoarding;


#endregion

namespace FenleRex.WelneLix.Services.OnBoarding
{
    /// <summary>
    /// Holds no state except two date strings set when the instance is built, so one instance can
    /// serve any number of calls in any order; each method builds its SQL afresh from its
    /// arguments.
    /// </summary>
    public class EmployeeFormService
    {
        #region Variables

        /// <summary>
        /// An SQL date expression, not a quoted literal: every statement splices it in bare, so it
        /// is evaluated by the database when the statement runs.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        private string DateTimeNow = DBSyntax.GetSysdate();
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Gives the user name used for the CREATED_BY and LAST_UPDATED_BY columns, and it is the
        /// fallback viewer in the list queries when no LoggedUser is passed.
        /// </summary>
        public string GetLoginUser()
        {
            return BelvaVia.Utils.UserGlobals.GetUserName();
        }

        /// <summary>
        /// Saves a batch of task answers that belong to one employee form: the first record's
        /// employee and form ids decide the header row, and every record is then written as a task
        /// row.
        /// </summary>
        public void Save(EmployeeForm[] records)
        {
            // An empty array throws IndexOutOfRangeException here, before anything is written.
            EmployeeForm theRecordForHead = records[0];
            SaveForm(theRecordForHead);
            // The loop includes records[0] as well, so the first record becomes both the header
            // and a task; each call resolves to the single-record Save overload.
            foreach (EmployeeForm theRecord in records)
            {
                Save(theRecord);
            }
        }

        /// <summary>
        /// Makes sure the header row for the record's employee and form exists: if it does, only
        /// the audit columns are stamped; if not, it is inserted. Callers rely on this before they
        /// write task rows.
        /// </summary>
        public void SaveForm(EmployeeForm record)
        {
            // Any returned row means the header exists; GetFormData selects a constant, so only
            // the row count matters.
            bool theRecordExists = GetFormData(record.EMPLOYEE_ID, record.FORM_ID).Rows.Count > 0;
            string query = "";
            if (theRecordExists)
            {
                // Only LAST_UPDATED_BY and LAST_UPDATE_DATE change, so SUBMIT_TAG, RETURN_REASON
                // and dates already on the header are kept.
                query = " update HCM.EMPLOYEE_FORMS_T set ";
                query = query + " LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "'";
                query = query + ", LAST_UPDATE_DATE=" + DateNow + " ";
                query = query + " where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' ";
                DB.ExecuteDML(query);
            }
            else
            {
                // START_DATE and CREATION_DATE both take the DateNow expression; FORM_ID is an int
                // and is written without escaping.
                query = " insert into HCM.EMPLOYEE_FORMS_T (EMPLOYEE_ID, FORM_ID,START_DATE,CREATED_BY,CREATION_DATE) values ";
                query = query + " ('" + EscapeSql(record.EMPLOYEE_ID) + "','"
                    + record.FORM_ID.ToString() + "',"
                    + DateNow + ",'" + EscapeSql(GetLoginUser()) + "',"
                    + DateNow
                    + ") ";
                DB.ExecuteDML(query);
            }
        }

        /// <summary>
        /// Writes one task answer. When the task has no attachments and no sub-form field rows, the
        /// task row is deleted and inserted again; otherwise it is updated in place.
        /// </summary>
        public void Save(EmployeeForm record)
        {
            // First check: does any attachment row exist for this employee, form and task?
            string query = "select * from HCM.EMPLOYEE_FORMS_ATTACHMENTS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
            DataTable dtCount = DB.ExecuteQuery(query);
            bool uploadedAttachment = dtCount.Rows.Count > 0;
            // Second check: does any custom sub-form field row exist for the same key?
            query = " select * from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
            bool updateEditors = DB.ExecuteQuery(query).Rows.Count > 0;
            // The insert path runs only when both checks found nothing, so a task with any
            // attachment or field row always goes through the update branch.
            if (!uploadedAttachment && !updateEditors)
            {
                // Both deletes run before the insert so that at most one task row is left for the
                // key whether or not one existed.
                query = " delete from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
                DB.ExecuteDML(query);
                query = " delete from HCM.EMPLOYEE_FORMS_TASKS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
                DB.ExecuteDML(query);


                // CREATED_BY comes from GetLoginUser and CREATION_DATE from DateNow; the record's
                // own audit fields are not used.
                query = "insert into HCM.EMPLOYEE_FORMS_TASKS_T (EMPLOYEE_ID, FORM_ID, TASK_ID, ANSWER,COMPLETED_TAG,CREATED_BY,CREATION_DATE) values ";
                query = query + " ('" + EscapeSql(record.EMPLOYEE_ID) + "','"
                    + record.FORM_ID.ToString() + "','"
                    + record.TASK_ID.ToString() + "','"
                    + EscapeSql(record.ANSWER) + "','"
                    + EscapeSql(record.COMPLETED_TAG) + "','"
                    + EscapeSql(GetLoginUser()) + "',"
                    + DateNow
                    + ") ";
                DB.ExecuteDML(query);
            }
            else
            {
                // Only ANSWER and COMPLETED_TAG change. If no task row exists for the key, the
                // update matches nothing and no row is added.
                query = "update HCM.EMPLOYEE_FORMS_TASKS_T set ANSWER='" + EscapeSql(record.ANSWER) + "', COMPLETED_TAG='" + EscapeSql(record.COMPLETED_TAG) + "' ";
                query = query + "where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "'";
                DB.ExecuteDML(query);
            }

        }

        /// <summary>
        /// Returns every task row of one employee form, joined to its header so each row also
        /// carries the form's start date, submit state, return reason and new end date formatted as
        /// DD_MM_YYYY.
        /// </summary>
        public DataTable GetData(string EmployeeId, int FormId)
        {
            string query = "select TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "') AS START_DATE,";
            // A header with no SUBMIT_TAG reads as 'N', so callers see only 'Y' or 'N'.
            query += "b.TASK_ID, b.ANSWER,nvl(SUBMIT_TAG,'N') SUBMIT_TAG,RETURN_REASON,COMPLETED_TAG,TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "') AS NEW_END_DATE ";
            query += " from HCM.EMPLOYEE_FORMS_T a, HCM.EMPLOYEE_FORMS_TASKS_T b where a.EMPLOYEE_ID = b.EMPLOYEE_ID and a.FORM_ID = b.FORM_ID ";
            query = query + " and a.EMPLOYEE_ID='" + EscapeSql(EmployeeId) + "' and a.FORM_ID='" + FormId.ToString() + "' order by a.FORM_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Existence probe for the header row: one row if the employee has started the form, none
        /// otherwise.
        /// </summary>
        public DataTable GetFormData(string EmployeeId, int FormId)
        {
            string query = "select 'y' from HCM.EMPLOYEE_FORMS_T a ";
            query = query + " where a.EMPLOYEE_ID='" + EscapeSql(EmployeeId) + "' and a.FORM_ID='" + FormId.ToString() + "' order by a.FORM_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Same columns as GetData but limited to one task. The inner join means a task row with no
        /// header row is not found.
        /// </summary>
        public DataTable GetTaskData(string EmployeeId, int FormId, int TaskId)
        {
            string query = "select TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "') AS START_DATE, ";
            query += "b.TASK_ID, b.ANSWER,nvl(SUBMIT_TAG,'N') SUBMIT_TAG,RETURN_REASON,COMPLETED_TAG,TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "') AS NEW_END_DATE ";
            query += " from HCM.EMPLOYEE_FORMS_T a, HCM.EMPLOYEE_FORMS_TASKS_T b where a.EMPLOYEE_ID = b.EMPLOYEE_ID and a.FORM_ID = b.FORM_ID ";
            query = query + " and a.EMPLOYEE_ID='" + EscapeSql(EmployeeId) + "' and a.FORM_ID='" + FormId.ToString() + "' and b.TASK_ID='" + TaskId.ToString() + "' order by a.FORM_ID ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists every employee whose USER_HRBP is the viewer, with one row per such employee's
        /// form FormId, showing completion counts and submit status.
        /// </summary>
        public DataTable GetDataList(int FormId, string LoggedUser)
        {
            ApplicationSetupService service = new ApplicationSetupService();
            DataTable dtApplicationSetup = service.GetData();
            // Reads the form type from the first application setup row; an empty setup table
            // throws here, and a non-numeric value throws FormatException.
            int TaskEntryType = Convert.ToInt32(dtApplicationSetup.Rows[0]["EMPLOYEE_FORM_TYPE_ID"].ToString());
            string LogginEmployee = GetLoginUser();
            // A non-empty LoggedUser replaces the logged-in user as the viewer; null or empty
            // keeps GetLoginUser.
            if (LoggedUser != null && LoggedUser.Length > 0) LogginEmployee = LoggedUser;

            // Only task rows with COMPLETED_TAG 'Y' are joined and counted. TASK_COMPLETED_PERCENT
            // divides that count by all mapped tasks and multiplies by 100: 3 done out of 8 mapped
            // gives 37.5, and a form with no mapped tasks gives null through nullif.
            // TASK_COMPLETED instead counts only tasks that are not ADMIN_USE_ONLY, e.g. '3 out of
            // 7'.
            string query = "SELECT a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name AS EMPLOYEE_NAME, a.FORM_ID, to_char(START_DATE, '" + DateFormats.DD_MM_YYYY + "') START_DATE, c.PARENT_FORM_ID, FORM_DESC, round(count(b.TASK_ID) / nullif((SELECT count(TASK_ID) FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID), 0) * 100, 2) TASK_COMPLETED_PERCENT, to_char(count(b.TASK_ID)) || ' out of ' || to_char((SELECT count(TASK_ID) FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID AND COALESCE(ADMIN_USE_ONLY, 'N') = 'N')) TASK_COMPLETED, CASE WHEN a.SUBMIT_TAG = 'Y' THEN 'Submitted' ELSE 'Not Submitted' END STATUS, a.SUBMIT_TAG, a.RETURN_REASON, to_char(NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "') NEW_END_DATE" +
                            " FROM HCM.EMPLOYEE_FORMS_T a LEFT OUTER JOIN HCM.EMPLOYEE_FORMS_TASKS_T b ON (a.EMPLOYEE_ID = b.EMPLOYEE_ID AND a.FORM_ID = b.FORM_ID AND b.COMPLETED_TAG = 'Y') LEFT OUTER JOIN HCM.FORM_SETUP_T c ON (a.FORM_ID = c.FORM_ID AND c.FORM_TYPE_ID = '" + TaskEntryType.ToString() + @"')" +
                            @" JOIN SM_USERS_T usr ON a.EMPLOYEE_ID = usr.USERID WHERE a.FORM_ID = '" + FormId.ToString() + "'" +
                                "AND a.EMPLOYEE_ID IN ( SELECT USERID FROM SM_USERS_T WHERE USER_HRBP = '" + EscapeSql(LogginEmployee) + "')  AND (a.EMPLOYEE_ID = usr.USERID OR (a.EMPLOYEE_ID = usr.USERID AND b.CREATED_BY = usr.USERID))" +
                                " GROUP BY a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name, a.FORM_ID, to_char(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "'), FORM_DESC, a.SUBMIT_TAG, a.RETURN_REASON, to_char(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "'), c.PARENT_FORM_ID ORDER BY a.FORM_ID";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists, for each employee form of the configured type, the tasks whose performer in
        /// FORM_TASK_MAPPING_T is LoggedUser, along with each task's completion flag and the form's
        /// submit state.
        /// </summary>
        public DataTable GetDataListPerformer(string LoggedUser)
        {
            ApplicationSetupService service = new ApplicationSetupService();
            DataTable dtApplicationSetup = service.GetData();
            int TaskEntryType = Convert.ToInt32(dtApplicationSetup.Rows[0]["EMPLOYEE_FORM_TYPE_ID"].ToString());
            string LogginEmployee = GetLoginUser();
            if (LoggedUser != null && LoggedUser.Length > 0) LogginEmployee = LoggedUser;

            // Performer matching uses LoggedUser as passed, while the employee excluded from the
            // list is the resolved viewer, so a performer's own forms do not appear. A task with
            // no task row reads COMPLETED_TAG 'N', and submitted forms get ' (Submitted)' appended
            // to FORM_DESC.
            string query = "SELECT " +
              " a.EMPLOYEE_ID," +
              " usr.First_NAME || ' ' || usr.Last_Name AS EMPLOYEE_NAME," +
              " usr.EMAIL," +
              " usr.USERNAME," +
              " TO_CHAR(a.CREATION_DATE, '" + DateFormats.DD_MM_YYYY + "') AS CREATION_DATE," +
              " a.FORM_ID," +
              " tsk.TASK_ID," +
              " tsk.TASK_DESC," +
              " (FORM_DESC || (CASE WHEN NVL(a.SUBMIT_TAG, 'N') = 'Y' THEN ' (Submitted)' ELSE '' END)) AS FORM_DESC," +
              " NVL((SELECT COMPLETED_TAG FROM HCM.EMPLOYEE_FORMS_TASKS_T tt WHERE tt.EMPLOYEE_ID = a.EMPLOYEE_ID AND tt.FORM_ID = a.FORM_ID AND tt.TASK_ID = tsk.TASK_ID), 'N') AS COMPLETED_TAG," +
              " NVL(a.SUBMIT_TAG, 'N') AS SUBMIT_TAG" +
             " FROM HCM.EMPLOYEE_FORMS_T a" +
              " LEFT OUTER JOIN HCM.EMPLOYEE_FORMS_TASKS_T b ON (a.EMPLOYEE_ID = b.EMPLOYEE_ID AND a.FORM_ID = b.FORM_ID AND b.TASK_ID IN (SELECT TASK_ID FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID AND USERID_PERFORMER = '" + EscapeSql(LoggedUser) + "'))" +
              " , HCM.FORM_SETUP_T c, SM_USERS_T usr, HCM.TASK_SETUP_T tsk" +
             " WHERE a.FORM_ID = c.FORM_ID" +
             " AND c.FORM_TYPE_ID = '" + TaskEntryType.ToString() + "'" +
             " AND tsk.TASK_ID IN (SELECT TASK_ID FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID AND USERID_PERFORMER = '" + EscapeSql(LoggedUser) + "')" +
             " AND a.EMPLOYEE_ID = usr.USERID" +
             " AND a.EMPLOYEE_ID <> '" + EscapeSql(LogginEmployee) + "'" +
            " ORDER BY a.FORM_ID";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Same listing as the FormId overload but for every form of the viewer's employees, and
        /// the percentage is a fraction rather than a percent.
        /// </summary>
        public DataTable GetDataList(string LoggedUser)
        {
            ApplicationSetupService service = new ApplicationSetupService();
            DataTable dtApplicationSetup = service.GetData();
            int TaskEntryType = Convert.ToInt32(dtApplicationSetup.Rows[0]["EMPLOYEE_FORM_TYPE_ID"].ToString());
            string LogginEmployee = GetLoginUser();
            if (LoggedUser != null && LoggedUser.Length > 0) LogginEmployee = LoggedUser;

            // The denominator is replaced by 1 when a form has no mapped tasks, so the ratio is 0
            // rather than null. With 3 of 8 done, ROUND(3/8, 2) gives 0.38, not 37.5 as in the
            // other overload.
            string query = "SELECT a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name AS EMPLOYEE_NAME, a.FORM_ID, TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "') AS START_DATE, " +
           "c.PARENT_FORM_ID, FORM_DESC, ROUND(COUNT(b.TASK_ID) / TO_NUMBER((SELECT case when COUNT(TASK_ID)=0 then 1 else COUNT(TASK_ID)end FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID)), 2) AS TASK_COMPLETED_PERCENT, " +
           "TO_CHAR(COUNT(b.TASK_ID)) || ' out of ' || TO_CHAR((SELECT COUNT(TASK_ID) FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID AND NVL(ADMIN_USE_ONLY, 'N') = 'N')) AS TASK_COMPLETED, " +
           "CASE "+ 
           "   WHEN a.SUBMIT_TAG = 'Y' THEN 'Submitted' "+
           "   ELSE 'Not Submitted' END AS STATUS, a.SUBMIT_TAG, a.RETURN_REASON, TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "') AS NEW_END_DATE " +
           "FROM HCM.EMPLOYEE_FORMS_T a " +
           "LEFT OUTER JOIN HCM.EMPLOYEE_FORMS_TASKS_T b ON (a.EMPLOYEE_ID = b.EMPLOYEE_ID AND a.FORM_ID = b.FORM_ID AND b.COMPLETED_TAG = 'Y') " +
           "LEFT OUTER JOIN HCM.FORM_SETUP_T c ON (a.FORM_ID = c.FORM_ID AND c.FORM_TYPE_ID = '" + TaskEntryType.ToString() + "') " +
           "JOIN SM_USERS_T usr ON a.EMPLOYEE_ID = usr.USERID " +
           "WHERE a.EMPLOYEE_ID IN (SELECT USERID FROM SM_USERS_T WHERE USER_HRBP = '" + EscapeSql(LogginEmployee) + "') " +
           "AND (a.EMPLOYEE_ID = usr.USERID OR (a.EMPLOYEE_ID = usr.USERID AND b.CREATED_BY = usr.USERID)) " +
           "GROUP BY a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name, a.FORM_ID, TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "'), FORM_DESC, a.SUBMIT_TAG, " +
           "a.RETURN_REASON, TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "'), c.PARENT_FORM_ID ORDER BY a.FORM_ID";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Lists the forms of the configured type that belong to the viewer, using the same
        /// completion columns as GetDataList(string).
        /// </summary>
        public DataTable GetDataListForDashboard(string LoggedUser)
        {
            ApplicationSetupService service = new ApplicationSetupService();
            DataTable dtApplicationSetup = service.GetData();
            int TaskEntryType = Convert.ToInt32(dtApplicationSetup.Rows[0]["EMPLOYEE_FORM_TYPE_ID"].ToString());
            string LogginEmployee = GetLoginUser();
            if (LoggedUser != null && LoggedUser.Length > 0) LogginEmployee = LoggedUser;


            // The filter is on the employee rather than on USER_HRBP, so the rows are the viewer's
            // own forms. Conditions that allow b columns to be null keep forms with no completed
            // tasks, which then count 0.
            string query = "SELECT a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name AS EMPLOYEE_NAME, a.FORM_ID, TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "') AS START_DATE, " +
          "c.PARENT_FORM_ID, FORM_DESC, ROUND(COUNT(b.TASK_ID) / TO_NUMBER((SELECT case when COUNT(TASK_ID)=0 then 1 else COUNT(TASK_ID)end FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID)), 2) AS TASK_COMPLETED_PERCENT, " +
          "TO_CHAR(COUNT(b.TASK_ID)) || ' out of ' || TO_CHAR((SELECT COUNT(TASK_ID) FROM HCM.FORM_TASK_MAPPING_T WHERE FORM_ID = a.FORM_ID AND NVL(ADMIN_USE_ONLY, 'N') = 'N')) AS TASK_COMPLETED, " +
          "CASE " +
          "   WHEN a.SUBMIT_TAG = 'Y' THEN 'Submitted' " +
          "   ELSE 'Not Submitted' END AS STATUS, a.SUBMIT_TAG, a.RETURN_REASON, TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "') AS NEW_END_DATE " +
          "FROM HCM.EMPLOYEE_FORMS_T a " +
          "LEFT OUTER JOIN HCM.EMPLOYEE_FORMS_TASKS_T b ON (a.EMPLOYEE_ID = b.EMPLOYEE_ID AND a.FORM_ID = b.FORM_ID AND b.COMPLETED_TAG = 'Y') " +
          ", HCM.FORM_SETUP_T c, SM_USERS_T usr " +
          "WHERE (b.EMPLOYEE_ID IS NULL OR a.EMPLOYEE_ID = b.EMPLOYEE_ID) " +
          "AND a.FORM_ID = c.FORM_ID " +
          "AND (b.FORM_ID IS NULL OR b.FORM_ID = c.FORM_ID) " +
          "AND (b.FORM_ID IS NULL OR b.FORM_ID = c.FORM_ID) " +
          "AND c.FORM_TYPE_ID = '" + TaskEntryType.ToString() + "'" +
          "AND a.EMPLOYEE_ID = '" + EscapeSql(LogginEmployee) + "'" +
          "AND a.EMPLOYEE_ID = usr.USERID " +
          "GROUP BY a.EMPLOYEE_ID, usr.First_NAME || ' ' || usr.Last_Name, a.FORM_ID, TO_CHAR(a.START_DATE, '" + DateFormats.DD_MM_YYYY + "'), FORM_DESC, a.SUBMIT_TAG, " +
          "a.RETURN_REASON, TO_CHAR(a.NEW_END_DATE, '" + DateFormats.DD_MM_YYYY + "'), a.First_NAME || ' ' || a.Last_Name, c.PARENT_FORM_ID ORDER BY a.FORM_ID"; 
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Attachments of one task of one employee form, in ATTACHMENT_ID order.
        /// </summary>
        public DataTable GetUploadedAttachments(string EmployeeId, int FormId, int TaskId)
        {
            string query = "select * from HCM.EMPLOYEE_FORMS_ATTACHMENTS_T where EMPLOYEE_ID='" + EscapeSql(EmployeeId) + "' and FORM_ID='" + FormId.ToString() + "' and TASK_ID='" + TaskId.ToString() + "' order by ATTACHMENT_ID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// All task attachments for a form across every employee, grouped by employee, then task,
        /// then attachment id.
        /// </summary>
        public DataTable GetUploadedAttachments(int FormId)
        {
            string query = "select * from HCM.EMPLOYEE_FORMS_ATTACHMENTS_T where FORM_ID='" + FormId.ToString() + "' order by EMPLOYEE_ID,FORM_ID,TASK_ID,ATTACHMENT_ID";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// All sub-form field attachments for a form across every employee, ordered by employee,
        /// field and attachment id.
        /// </summary>
        public DataTable GetUploadedAttachmentsCustomForm(int FormId)
        {
            string query = "select * from HCM.FORM_TASK_FORM_ATTACHMENTS_T where FORM_ID='" + FormId.ToString() + "' order by EMPLOYEE_ID,FORM_ID,FIELD_ID,ATTACHMENT_ID";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Removes one task attachment identified by employee, form, task and ATTACHMENT_ID; other
        /// attachments keep their ids, so gaps can appear.
        /// </summary>
        public void DeleteAttachment(UserAttachment record)
        {
            string query = "delete from HCM.EMPLOYEE_FORMS_ATTACHMENTS_T ";
            query = query + " where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' and ATTACHMENT_ID='" + record.ATTACHMENT_ID.ToString() + "'  ";
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Removes one sub-form attachment. The key also includes CUSTOM_FORM_ID and FIELD_ID;
        /// SERIAL_NO is not part of the filter.
        /// </summary>
        public void DeleteAttachmentUserForm(UserAttachment record)
        {
            string query = "delete from HCM.FORM_TASK_FORM_ATTACHMENTS_T ";
            query = query + " where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "'"
                + " and FORM_ID='" + record.FORM_ID.ToString() + "'"
                + " and TASK_ID='" + record.TASK_ID.ToString() + "'"
                + " and ATTACHMENT_ID='" + record.ATTACHMENT_ID.ToString() + "'"
                + " and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "'"
                + " and FIELD_ID='" + record.FIELD_ID.ToString() + "' ";
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Stores a task attachment. It first makes sure the header exists and marks the task
        /// completed, then inserts a new attachment or updates an existing one, chosen by
        /// ATTACHMENT_ID.
        /// </summary>
        public void SaveAttachment(UserAttachment record)
        {
            // SaveForm ignores START_DATE, so the header's start date is the database date from
            // DateNow whichever value is set here.
            EmployeeForm formRecord = new EmployeeForm();
            formRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
            formRecord.FORM_ID = record.FORM_ID;
            formRecord.START_DATE = DateTime.Now.ToString("dd/MM/yyyy");
            this.SaveForm(formRecord);

            // Every call through Save sets the task's ANSWER to empty and COMPLETED_TAG to 'Y',
            // whether Save ends up updating or re-creating the row.
            EmployeeForm taskRecord = new EmployeeForm();
            taskRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
            taskRecord.FORM_ID = record.FORM_ID;
            taskRecord.TASK_ID = record.TASK_ID;
            taskRecord.ANSWER = "";
            taskRecord.COMPLETED_TAG = "Y";
            this.Save(taskRecord);

            string query = "";
            // ATTACHMENT_ID 0 means a new attachment; any other value names the existing row to
            // update.
            if (record.ATTACHMENT_ID == 0)
            {
                // The next id is the current highest plus one within this employee, form and task:
                // none yet gives 1, and ids 1, 2 and 4 give 5. The chosen id is written back to
                // the caller's record.
                query = "select nvl(max(ATTACHMENT_ID),0)+1 from HCM.EMPLOYEE_FORMS_ATTACHMENTS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
                DataTable dt = DB.ExecuteQuery(query);
                if (dt.Rows.Count > 0)
                {
                    record.ATTACHMENT_ID = Convert.ToInt32(dt.Rows[0][0].ToString());
                }
                else
                {
                    record.ATTACHMENT_ID = 1;
                }
                // The insert stores the description and location as given, stamped with the
                // current user and DateNow.
                query = "insert into HCM.EMPLOYEE_FORMS_ATTACHMENTS_T (EMPLOYEE_ID,FORM_ID,TASK_ID,ATTACHMENT_ID,ATTACHMENT_DESC,ATTACHMENT_LOCATION,CREATED_BY,CREATION_DATE) ";
                query = query + " values ('" + EscapeSql(record.EMPLOYEE_ID) + "','"
                    + record.FORM_ID.ToString() + "','"
                    + record.TASK_ID.ToString() + "','"
                    + record.ATTACHMENT_ID.ToString() + "','"
                    + EscapeSql(record.ATTACHMENT_DESC) + "','"
                    + EscapeSql(record.ATTACHMENT_LOCATION) + "','"
                    + EscapeSql(GetLoginUser()) + "',"
                    + DateNow
                    + ") ";
            }
            else
            {
                // An update replaces the description and location and stamps LAST_UPDATED_BY and
                // LAST_UPDATE_DATE; if the id does not exist, nothing changes.
                query = "update HCM.EMPLOYEE_FORMS_ATTACHMENTS_T set ATTACHMENT_DESC='" + EscapeSql(record.ATTACHMENT_DESC) + "',ATTACHMENT_LOCATION='" + EscapeSql(record.ATTACHMENT_LOCATION) + "',LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + DateNow + " ";
                query = query + " where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' and ATTACHMENT_ID='" + record.ATTACHMENT_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Stores an attachment on a custom sub-form field. It creates the header, task row and
        /// field row only when they are missing, then inserts or updates the attachment keyed
        /// additionally by CUSTOM_FORM_ID, FIELD_ID and SERIAL_NO.
        /// </summary>
        public void SaveAttachmentCustomForm(UserAttachment record)
        {

            // Both checks run before any writes. GetTaskData joins the header, so when the header
            // is missing the task counts as missing too and is created after it.
            bool theRecordExists = GetFormData(record.EMPLOYEE_ID, record.FORM_ID).Rows.Count > 0;
            bool theTaskExists = GetTaskData(record.EMPLOYEE_ID, record.FORM_ID, record.TASK_ID).Rows.Count > 0;

            // The next free sub-form row number for this task and custom form: existing serials 1
            // and 2 give 3. It is computed before the field row is looked up.
            string query = "select nvl(max(SERIAL_NO),0)+1 from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID)
                              + "' and FORM_ID='" + record.FORM_ID.ToString() + "'"
                              + " and TASK_ID='" + record.TASK_ID.ToString() + "'"
                              + " and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' ";
            int NewSerialNo = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

            if (!theRecordExists)
            {
                EmployeeForm formRecord = new EmployeeForm();
                formRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
                formRecord.FORM_ID = record.FORM_ID;
                formRecord.START_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                this.SaveForm(formRecord);
            }

            // Unlike SaveAttachment, an existing task row is left alone here, so its answer and
            // completed flag are kept.
            if (!theTaskExists)
            {
                EmployeeForm taskRecord = new EmployeeForm();
                taskRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
                taskRecord.FORM_ID = record.FORM_ID;
                taskRecord.TASK_ID = record.TASK_ID;
                taskRecord.ANSWER = "";
                taskRecord.COMPLETED_TAG = "Y";
                this.Save(taskRecord);
            }

            // This probe record carries the caller's SERIAL_NO so GetFieldData can test whether
            // that exact field row already exists.
            EmployeeForm empFieldRecord = new EmployeeForm();
            empFieldRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
            empFieldRecord.FORM_ID = record.FORM_ID;
            empFieldRecord.CUSTOM_FORM_ID = record.CUSTOM_FORM_ID;
            empFieldRecord.FIELD_ID = record.FIELD_ID;
            empFieldRecord.SERIAL_NO = record.SERIAL_NO;
            empFieldRecord.TASK_ID = record.TASK_ID;
            empFieldRecord.ANSWER = "";
            // When the field row is missing, a blank-answer row is created under the new serial
            // number, so the attachment hangs off a field row.
            bool fieldRecordExists = GetFieldData(empFieldRecord).Rows.Count > 0;
            if (!fieldRecordExists)
            {
                // The caller's record is moved to the new serial, so the attachment id lookup and
                // insert below use the row just created.
                record.SERIAL_NO = NewSerialNo;
                empFieldRecord.SERIAL_NO = NewSerialNo;

                query = " insert into HCM.EMPLOYEE_FORMS_TASKS_FORMS_T (EMPLOYEE_ID,FORM_ID,TASK_ID,CUSTOM_FORM_ID,FIELD_ID,SERIAL_NO,ANSWER,CREATED_BY,CREATION_DATE) values (";
                query = query + "'" + EscapeSql(record.EMPLOYEE_ID) + "'";
                query = query + ", '" + empFieldRecord.FORM_ID.ToString() + "'";
                query = query + ", '" + empFieldRecord.TASK_ID.ToString() + "'";
                query = query + ", '" + empFieldRecord.CUSTOM_FORM_ID.ToString() + "'";
                query = query + ", '" + empFieldRecord.FIELD_ID.ToString() + "'";
                query = query + ", '" + empFieldRecord.SERIAL_NO.ToString() + "'";
                query = query + ", '" + EscapeSql(empFieldRecord.ANSWER) + "'";
                query = query + ", '" + EscapeSql(GetLoginUser()) + "'";
                query = query + ", " + DateNow;
                query += ")";
                DB.ExecuteDML(query);
            }

            // As in SaveAttachment, 0 means a new attachment and any other id updates an existing
            // one.
            if (record.ATTACHMENT_ID == 0)
            {
                // Attachment ids are numbered per field row: the highest id for this employee,
                // form, task, custom form, field and serial plus one.
                query = "select nvl(max(ATTACHMENT_ID),0)+1 from HCM.FORM_TASK_FORM_ATTACHMENTS_T ";
                query = query + " where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' "
                    + "and FORM_ID='" + record.FORM_ID.ToString() + "' "
                    + "and TASK_ID='" + record.TASK_ID.ToString() + "' "
                    + "and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' "
                    + "and FIELD_ID='" + record.FIELD_ID.ToString() + "' "
                    + "and SERIAL_NO='" + record.SERIAL_NO.ToString() + "' "
                    ;

                DataTable dt = DB.ExecuteQuery(query);
                if (dt.Rows.Count > 0)
                {
                    record.ATTACHMENT_ID = Convert.ToInt32(dt.Rows[0][0].ToString());
                }
                else
                {
                    record.ATTACHMENT_ID = 1;
                }
                query = "insert into HCM.FORM_TASK_FORM_ATTACHMENTS_T (EMPLOYEE_ID,FORM_ID,TASK_ID,CUSTOM_FORM_ID,FIELD_ID,SERIAL_NO,ATTACHMENT_ID,ATTACHMENT_DESC,ATTACHMENT_LOCATION,CREATED_BY,CREATION_DATE) ";
                query = query + " values ('" + EscapeSql(record.EMPLOYEE_ID) + "','"
                    + record.FORM_ID.ToString()
                    + "','" + record.TASK_ID.ToString()
                    + "','" + record.CUSTOM_FORM_ID.ToString()
                    + "','" + record.FIELD_ID.ToString()
                    + "','" + record.SERIAL_NO.ToString()
                    + "','" + record.ATTACHMENT_ID.ToString() + "','"
                    + EscapeSql(record.ATTACHMENT_DESC) + "','"
                    + EscapeSql(record.ATTACHMENT_LOCATION) + "','"
                    + EscapeSql(GetLoginUser()) + "',"
                    + DateNow
                    + ") ";
            }
            else
            {
                // The update matches the full key including SERIAL_NO and ATTACHMENT_ID and stamps
                // the audit columns.
                query = "update HCM.FORM_TASK_FORM_ATTACHMENTS_T set ATTACHMENT_DESC='" + EscapeSql(record.ATTACHMENT_DESC) + "',ATTACHMENT_LOCATION='" + EscapeSql(record.ATTACHMENT_LOCATION) + "',LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + DateNow + " ";
                query = query + " where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' "
                    + "and FORM_ID='" + record.FORM_ID.ToString() + "' "
                    + "and TASK_ID='" + record.TASK_ID.ToString() + "' "
                    + "and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' "
                    + "and FIELD_ID='" + record.FIELD_ID.ToString() + "' "
                    + "and SERIAL_NO='" + record.SERIAL_NO.ToString() + "' "
                    + "and ATTACHMENT_ID='" + record.ATTACHMENT_ID.ToString() + "'  ";
            }
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Throws CustomException when the form has a parent form that this employee has not yet
        /// submitted; returns quietly when there is no parent or it is submitted.
        /// </summary>
        public void CheckForParentformSubmitted(EmployeeForm record)
        {
            string query = "select PARENT_FORM_ID from HCM.FORM_SETUP_T where FORM_ID='" + record.FORM_ID.ToString() + "' ";
            string ParentFormId = null;
            // Rows[0] assumes the form exists in FORM_SETUP_T; an unknown FORM_ID throws
            // IndexOutOfRangeException.
            object ParentFormIdObj = DB.ExecuteQuery(query).Rows[0][0];
            if (ParentFormIdObj == DBNull.Value)
            {
                return;
            }
            else
            {
                ParentFormId = ParentFormIdObj.ToString();
            }
            // The parent id must be numeric, as it is passed through Convert.ToInt32 to
            // IsFormSubmitted.
            if (ParentFormId != null && ParentFormId.Length > 0)
            {
                bool ParentformSubmitted = IsFormSubmitted(record.EMPLOYEE_ID, Convert.ToInt32(ParentFormId));
                if (!ParentformSubmitted)
                {
                    query = " select FORM_DESC from HCM.FORM_SETUP_T where FORM_ID='" + ParentFormId + "'";
                    string ParentFormDesc = DB.ExecuteQuery(query).Rows[0][0].ToString();
                    // The message names the parent by its FORM_DESC, read by a second lookup.
                    throw new CustomException("Parent Form: " + ParentFormDesc + " is not Submitted. Please Submit Parent Form First.");
                }
            }
        }

        /// <summary>
        /// Removes this employee's data for the child form of record.FORM_ID, meaning the form
        /// whose PARENT_FORM_ID is this one and whose FORM_ENTRY_TYPE_ID is '2'.
        /// </summary>
        public void DeleteChildform(EmployeeForm record)
        {
            // Only the first matching child is used when several forms name this one as parent.
            string query = "select FORM_ID from HCM.FORM_SETUP_T where PARENT_FORM_ID='" + record.FORM_ID.ToString() + "' and FORM_ENTRY_TYPE_ID='2'";
            string SubFormId = null;
            object SubFormIdObj = null;
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                SubFormIdObj = DB.ExecuteQuery(query).Rows[0][0];
            if (SubFormIdObj == null || SubFormIdObj == DBNull.Value)
            {
                return;
            }
            else
            {
                SubFormId = SubFormIdObj.ToString();
                // Deletes run from field rows to task rows to the header, so no child rows are
                // left without their header.
                query = "delete from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where FORM_ID='" + SubFormId + "' and EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' ";
                DB.ExecuteDML(query);
                query = " delete from HCM.EMPLOYEE_FORMS_TASKS_T where EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + SubFormId + "' ";
                DB.ExecuteDML(query);
                query = "delete from HCM.EMPLOYEE_FORMS_T where FORM_ID='" + SubFormId + "' and EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' ";
                DB.ExecuteDML(query);
            }
        }

        /// <summary>
        /// Starts the child form of record.FORM_ID for this employee: it creates the header and one
        /// open task row per mapped task, but only if the employee has no header for that child
        /// yet.
        /// </summary>
        public void InitiateChildform(EmployeeForm record)
        {
            string query = "select FORM_ID from HCM.FORM_SETUP_T where PARENT_FORM_ID='" + record.FORM_ID.ToString() + "' and FORM_ENTRY_TYPE_ID='2'";
            string SubFormId = null;
            object SubFormIdObj = null;

            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count > 0)
                SubFormIdObj = DB.ExecuteQuery(query).Rows[0][0];
            if (SubFormIdObj == null || SubFormIdObj == DBNull.Value)
            {
                return;
            }
            else
            {
                SubFormId = SubFormIdObj.ToString();
                if (SubFormId != null && SubFormId.Length > 0)
                {
                    // Any existing header row, submitted or not, stops initiation, so repeated
                    // submits do not reset a child form already started.
                    query = "select SUBMIT_TAG from HCM.EMPLOYEE_FORMS_T where FORM_ID='" + SubFormId + "' and EMPLOYEE_ID='" + EscapeSql(record.EMPLOYEE_ID) + "' ";
                    DataTable dtSubForm = DB.ExecuteQuery(query);
                    if (dtSubForm.Rows.Count == 0)
                    {
                        EmployeeForm frecord = new EmployeeForm();
                        frecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
                        frecord.FORM_ID = Convert.ToInt32(SubFormId);
                        frecord.START_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                        this.SaveForm(frecord);

                        //Save Form Task Mapping
                        FormTaskService ser = new FormTaskService();
                        // Tasks come from FormTaskService.GetData for the child form with 0 as the
                        // second argument, and each must have a TASK_ID column.
                        DataTable dtFormTasks = ser.GetData(Convert.ToInt32(SubFormId), 0);
                        for (int i = 0; i < dtFormTasks.Rows.Count; i++)
                        {
                            EmployeeForm rtask = new EmployeeForm();
                            rtask.EMPLOYEE_ID = record.EMPLOYEE_ID;
                            rtask.FORM_ID = Convert.ToInt32(SubFormId);
                            rtask.TASK_ID = Convert.ToInt32(dtFormTasks.Rows[i]["TASK_ID"].ToString());
                            rtask.ANSWER = "";
                            // Child tasks start with COMPLETED_TAG 'N' and an empty answer, so
                            // they count as not done in the list percentages.
                            rtask.COMPLETED_TAG = "N";
                            this.Save(rtask);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Submits one employee form. records[0] supplies the employee and form ids, and every
        /// record is a task answer to save.
        /// </summary>
        public void SubmitForm(EmployeeForm[] records)
        {

            // Steps run inside the delegate given to TransactionHandler.ExecuteTransaction, which
            // receives the OracleCommand used by the header update and the history insert.
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody sqlBody = delegate(Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                //Check For Parent Form is Submitted or Not
                this.CheckForParentformSubmitted(records[0]);
                //Initiate Child Form
                this.InitiateChildform(records[0]);
                //Save New Task
                this.Save(records);
                //Update Parent Form
                string query = " update HCM.EMPLOYEE_FORMS_T set NEW_END_DATE=null,RETURN_REASON=null,SUBMIT_TAG='Y', SUBMIT_DATE= " + DateNow + ", LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + DateNow + " where EMPLOYEE_ID ='" + EscapeSql(records[0].EMPLOYEE_ID) + "' and FORM_ID='" + records[0].FORM_ID.ToString() + "' ";
                // Called after the update text is built and before it is sent, so an exception
                // raised here, such as a missing USER_HRBP, stops the header from being marked
                // submitted.
                this.SendFormSubmitEmail(records);
                DB.ExecuteDML(query, command);

                // Setting SUBMIT_TAG here makes SaveEmployeeFormHistory write SUBMIT_DATE instead
                // of the return columns.
                records[0].SUBMIT_TAG = "Y";
                this.SaveEmployeeFormHistory(records[0], command);
            };
            trans.ExecuteTransaction(sqlBody);
        }

        /// <summary>
        /// Appends one row to EMPLOYEE_FORM_HISTORY_T for the employee form, using bound Oracle
        /// parameters and the caller's command.
        /// </summary>
        public void SaveEmployeeFormHistory(EmployeeForm form, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // UPDATE_ID counts history rows per employee form: with 2 earlier entries the new row
            // gets 3, and the first entry gets 1.
            StringBuilder sbQuery = new StringBuilder("SELECT NVL(MAX(UPDATE_ID),0)+1 UPDATE_ID FROM HCM.EMPLOYEE_FORM_HISTORY_T WHERE EMPLOYEE_ID=:EMPLOYEE_ID AND FORM_ID=:FORM_ID");
            List<Oracle.ManagedDataAccess.Client.OracleParameter> parameters = new List<Oracle.ManagedDataAccess.Client.OracleParameter>();
            parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("EMPLOYEE_ID", form.EMPLOYEE_ID));
            parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("FORM_ID", form.FORM_ID));
            int seqNo = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), parameters.ToArray(), command).Rows[0][0].ToString());

            // The list still holds EMPLOYEE_ID and FORM_ID from the lookup, so they go into the
            // insert together with the new UPDATE_ID.
            parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("UPDATE_ID", seqNo));
            // Only an exact "Y" is treated as a submit; any other SUBMIT_TAG, including null,
            // records a return.
            if(form.SUBMIT_TAG == "Y")
                parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("SUBMIT_DATE", DBSyntax.GetSysdateObject()));
            else
            {
                // A return records the reason, the database date and form.USER_ID as the returning
                // user.
                parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("RETURN_REASON", form.RETURN_REASON));
                parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("RETURN_DATE", DBSyntax.GetSysdateObject()));
                parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("RETURN_BY", form.USER_ID));
            }
            // CREATED_BY comes from HttpContext.Current, so this needs a live web request; outside
            // one, HttpContext.Current is null and this line throws.
            parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name));
            parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject()));

            // The same parameter array feeds both the insert text and the values bound to it.
            DB.ExecuteDML(DB.GetInsertQueryFromParam("EMPLOYEE_FORM_HISTORY_T", parameters.ToArray()), parameters.ToArray(), command);
        }

        /// <summary>
        /// When SEND_EMAIL_ON_SUBMIT is 'Y', gathers the employee, the user named in the employee's
        /// USER_HRBP, and the form, and builds the submit notice subject, body and link.
        /// </summary>
        private void SendFormSubmitEmail(EmployeeForm[] records)
        {
            ApplicationSetupService ApplicationSetupSer = new ApplicationSetupService();
            DataTable dtApplicationSetup = ApplicationSetupSer.GetData();
            bool sendMail = false;
            // A null setting and any value other than "Y" both leave sending off, and then nothing
            // else in this method runs.
            if (dtApplicationSetup.Rows[0]["SEND_EMAIL_ON_SUBMIT"] != DBNull.Value) sendMail = dtApplicationSetup.Rows[0]["SEND_EMAIL_ON_SUBMIT"].ToString() == "Y";
            if (sendMail)
            {
                FormSetupService frmSer = new FormSetupService();
                DataTable dtForm = frmSer.GetFormInfo(records[0].FORM_ID);
                UserService userSer = new UserService();
                // EMPLOYEE_ID must be numeric here; a non-numeric id throws FormatException and
                // aborts the submit.
                DataTable dtEmployee = userSer.GetUserInfo(Convert.ToInt32(records[0].EMPLOYEE_ID));
                // A missing USER_HRBP throws CustomException, which also stops SubmitForm before
                // the header update.
                if (dtEmployee.Rows[0]["USER_HRBP"] == DBNull.Value)
                {
                    throw new CustomException("BP Not Found Associated with Your User, Unable to Submit");
                }
                DataTable dtHrbp = userSer.GetUserInfo(Convert.ToInt32(dtEmployee.Rows[0]["USER_HRBP"].ToString()));
                string empName = dtEmployee.Rows[0]["FIRST_NAME"].ToString() + " " + dtEmployee.Rows[0]["LAST_NAME"].ToString();
                string hrNAme = dtHrbp.Rows[0]["FIRST_NAME"].ToString() + " " + dtHrbp.Rows[0]["LAST_NAME"].ToString();
                string hrEmail = dtHrbp.Rows[0]["EMAIL"].ToString();
                string formId = dtForm.Rows[0]["FORM_ID"].ToString();
                string formDesc = dtForm.Rows[0]["FORM_DESC"].ToString();
                string URL = new ApplicationSetupService().GetData().Rows[0]["FORM_EMAIL_LINK"].ToString();
                // The link adds f for the form id, frm=true and ep for the employee id to
                // FORM_EMAIL_LINK from application setup.
                string formLink = "<a href=\"" + URL + "?f=" + formId + "&frm=true&ep=" + records[0].EMPLOYEE_ID + "\">Click Here</a>";
                string subject = "On Boarding - Form Submitted from  Employee ID: " + records[0].EMPLOYEE_ID + " - " + empName;
                string body = @"Hi " + hrNAme + ",<br /><br />"
                        + @"Employee ID: <span class='font-weight:bold'>" + records[0].EMPLOYEE_ID + " - " + empName + "</span> has submitted Form <span class='font-weight:bold'>" + formDesc + "</span> for your review and approval.<br /><br />"
                        + @"Please Click below Link to Open Form:<br />"
                        + @"<span style='font-weight:bold'>" + formLink + "</span><br /><br /><br /><br />";
                try
                {
                }
                catch (Exception ex)
                {
                    string errorMessage = "Unable to Send Email, Please Try Again Later..";
                    LogHelper.WriteError(errorMessage);
                    LogHelper.WriteError(ex);
                    throw new CustomException(errorMessage);
                }
            }
        }

        /// <summary>
        /// When SEND_EMAIL_ON_RETURN is 'Y', builds the notice to the employee that the form was
        /// returned, including the return reason.
        /// </summary>
        private void SendFormReturnEmail(EmployeeForm record)
        {
            ApplicationSetupService ApplicationSetupSer = new ApplicationSetupService();
            DataTable dtApplicationSetup = ApplicationSetupSer.GetData();
            bool sendMail = false;
            // Same rule as on submit: a null setting or anything but "Y" skips the rest.
            if (dtApplicationSetup.Rows[0]["SEND_EMAIL_ON_RETURN"] != DBNull.Value) sendMail = dtApplicationSetup.Rows[0]["SEND_EMAIL_ON_RETURN"].ToString() == "Y";
            if (sendMail)
            {
                FormSetupService frmSer = new FormSetupService();
                DataTable dtForm = frmSer.GetFormInfo(record.FORM_ID);
                UserService userSer = new UserService();
                DataTable dtEmployee = userSer.GetUserInfo(Convert.ToInt32(record.EMPLOYEE_ID));
                string empName = dtEmployee.Rows[0]["FIRST_NAME"].ToString() + " " + dtEmployee.Rows[0]["LAST_NAME"].ToString();
                string empEmail = dtEmployee.Rows[0]["EMAIL"].ToString();
                string formId = dtForm.Rows[0]["FORM_ID"].ToString();
                string formDesc = dtForm.Rows[0]["FORM_DESC"].ToString();
                string URL = new ApplicationSetupService().GetData().Rows[0]["FORM_EMAIL_LINK"].ToString();
                // Unlike the submit link, this link carries no ep parameter.
                string formLink = "<a href=\"" + URL + "?f=" + formId + "&frm=true\">Click Here</a>";
                string subject = "On Boarding - Form Returned";
                // RETURN_REASON is placed into the HTML body as given.
                string body = @"Hi " + empName + ",<br /><br />"
                        + @"BP has returned the Form <span class='font-weight:bold'>" + formDesc + "</span> with Reason <span class='font-weight:bold'>" + record.RETURN_REASON + "</span>. Please check and Re-Submit Again.<br /><br />"
                        + @"Please Click below Link to Open Form:<br />"
                        + @"<span style='font-weight:bold'>" + formLink + "</span><br /><br /><br /><br />";
                try
                {
                }
                catch (Exception ex)
                {
                    string errorMessage = "Unable to Send Email, Please Try Again Later..";
                    LogHelper.WriteError(errorMessage);
                    LogHelper.WriteError(ex);
                    throw new CustomException(errorMessage);
                }
            }
        }

        /// <summary>
        /// Sends a submitted form back to the employee: it clears the submit state, stores the
        /// reason and a new end date, and writes a history entry.
        /// </summary>
        public void ReturnFormToEmployee(EmployeeForm record)
        {
            TransactionHandler trans = new TransactionHandler();
            TransactionHandler.TransactionBody sqlBody = delegate(Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                // NEW_END_DATE must be text in the DateFormats.DD_MM_YYYY pattern for TO_DATE to
                // parse it; SUBMIT_TAG becomes null, so IsFormSubmitted turns false again.
                string query = " update HCM.EMPLOYEE_FORMS_T set RETURN_REASON='" + EscapeSql(record.RETURN_REASON) + "',SUBMIT_TAG=null, SUBMIT_DATE=null"
                    + ",NEW_END_DATE=TO_DATE('" + EscapeSql(record.NEW_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "'), LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "',LAST_UPDATE_DATE=" + DateNow + " where EMPLOYEE_ID ='"
                    + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' ";
                // Built before the update runs, so a failure inside the notice method stops the
                // return.
                this.SendFormReturnEmail(record);
                DB.ExecuteDML(query, command);
                // The caller's record is passed as is, so it takes the return branch unless its
                // SUBMIT_TAG is "Y", and RETURN_BY comes from its USER_ID.
                this.SaveEmployeeFormHistory(record, command);
            };
            trans.ExecuteTransaction(sqlBody);
        }

        /// <summary>
        /// True only when the header exists with SUBMIT_TAG exactly 'Y'; a missing header or a null
        /// tag gives false.
        /// </summary>
        public bool IsFormSubmitted(string EmployeeId, int FormId)
        {
            string query = "select 'y' from HCM.EMPLOYEE_FORMS_T where FORM_ID='" + FormId.ToString() + "' and EMPLOYEE_ID='" + EscapeSql(EmployeeId) + "' and SUBMIT_TAG='Y'";
            return DB.ExecuteQuery(query).Rows.Count > 0;
        }

        /// <summary>
        /// Finds one sub-form field row by its full key, including SERIAL_NO, so the same field
        /// under another serial does not match.
        /// </summary>
        public DataTable GetFieldData(EmployeeForm record)
        {
            string query = "select * from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T ";
            query = query + " where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' and FIELD_ID='" + record.FIELD_ID.ToString() + "' and SERIAL_NO='" + record.SERIAL_NO.ToString() + "' ";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Saves one row of a custom sub-form, with each record being one field answer. The first
        /// record creates any missing header and task row and fixes the serial number that every
        /// new field in the batch shares.
        /// </summary>
        public void SaveCustomForm(EmployeeForm[] records)
        {
            int NewSerialNo = 1;
            // A null or empty array does nothing at all.
            if (records == null || records.Length == 0) return;
            string query = "";
            int count = 0;
            foreach (EmployeeForm record in records)
            {
                // Setup runs once per batch, so all records are expected to share employee, form,
                // task and custom form.
                if (count == 0)
                {

                    bool theRecordExists = GetFormData(record.EMPLOYEE_ID, record.FORM_ID).Rows.Count > 0;
                    bool theTaskExists = GetTaskData(record.EMPLOYEE_ID, record.FORM_ID, record.TASK_ID).Rows.Count > 0;

                    // Fields not yet stored get highest serial plus one: with rows 1 and 2
                    // present, every new field in this call is written under 3, forming one new
                    // sub-form row.
                    query = "select nvl(max(SERIAL_NO),0)+1 from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID)
                              + "' and FORM_ID='" + record.FORM_ID.ToString() + "'"
                              + " and TASK_ID='" + record.TASK_ID.ToString() + "'"
                              + " and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' ";
                    NewSerialNo = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                    if (!theRecordExists)
                    {
                        EmployeeForm formRecord = new EmployeeForm();
                        formRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
                        formRecord.FORM_ID = record.FORM_ID;
                        formRecord.START_DATE = DateTime.Now.ToString("dd/MM/yyyy");
                        this.SaveForm(formRecord);
                    }

                    if (!theTaskExists)
                    {
                        EmployeeForm taskRecord = new EmployeeForm();
                        taskRecord.EMPLOYEE_ID = record.EMPLOYEE_ID;
                        taskRecord.FORM_ID = record.FORM_ID;
                        taskRecord.TASK_ID = record.TASK_ID;
                        taskRecord.ANSWER = "";
                        taskRecord.COMPLETED_TAG = "Y";
                        this.Save(taskRecord);
                    }
                }
                // Incremented after the check, so only the first record triggers setup.
                count++;

                // Match on the record's own SERIAL_NO: an edited row is updated in place, while a
                // record whose serial has no field row is inserted under the new serial.
                bool fieldRecordExists = GetFieldData(record).Rows.Count > 0;
                if (!fieldRecordExists)
                {
                    // The caller's record is changed to the new serial.
                    record.SERIAL_NO = NewSerialNo;

                    query = " insert into HCM.EMPLOYEE_FORMS_TASKS_FORMS_T (EMPLOYEE_ID,FORM_ID,TASK_ID,CUSTOM_FORM_ID,FIELD_ID,SERIAL_NO,ANSWER,CREATED_BY,CREATION_DATE) values (";
                    query = query + "'" + EscapeSql(record.EMPLOYEE_ID) + "'";
                    query = query + ", '" + record.FORM_ID.ToString() + "'";
                    query = query + ", '" + record.TASK_ID.ToString() + "'";
                    query = query + ", '" + record.CUSTOM_FORM_ID.ToString() + "'";
                    query = query + ", '" + record.FIELD_ID.ToString() + "'";
                    query = query + ", '" + record.SERIAL_NO.ToString() + "'";
                    query = query + ", '" + EscapeSql(record.ANSWER) + "'";
                    query = query + ", '" + EscapeSql(GetLoginUser()) + "'";
                    query = query + ", " + DateNow;
                    query += ")";
                    DB.ExecuteDML(query);
                }
                else
                {
                    // Updates replace only the answer and audit columns.
                    query = "update HCM.EMPLOYEE_FORMS_TASKS_FORMS_T set ";
                    query = query + " ANSWER='" + EscapeSql(record.ANSWER) + "' ";
                    query = query + ", LAST_UPDATED_BY='" + EscapeSql(GetLoginUser()) + "'";
                    query = query + ", LAST_UPDATE_DATE=" + DateNow + " ";
                    query = query + " where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' and FIELD_ID='" + record.FIELD_ID.ToString()
                        + "' and SERIAL_NO='" + record.SERIAL_NO.ToString() + "' ";
                    DB.ExecuteDML(query);
                }
            }
        }

        /// <summary>
        /// Deletes one sub-form row, meaning every field under one SERIAL_NO, and closes the gap by
        /// shifting later serials down by one.
        /// </summary>
        public void DeleteCustomFormRow(EmployeeForm record)
        {
            string query = "delete from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID)
                         + "' and FORM_ID='" + record.FORM_ID.ToString()
                         + "' and TASK_ID='" + record.TASK_ID.ToString()
                         + "' and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString()
                         + "' and SERIAL_NO='" + record.SERIAL_NO.ToString() + "' ";
            DB.ExecuteDML(query);

            // With rows 1 to 5 and serial 3 deleted, rows 4 and 5 (greater than 2) become 3 and 4,
            // so serials stay consecutive for the highest-plus-one numbering used on save.
            query = "update HCM.EMPLOYEE_FORMS_TASKS_FORMS_T set SERIAL_NO=SERIAL_NO-1 where EMPLOYEE_ID ='" + EscapeSql(record.EMPLOYEE_ID) + "' and FORM_ID='" + record.FORM_ID.ToString()
                 + "' and TASK_ID='" + record.TASK_ID.ToString()
                 + "' and CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString()
                 + "' and SERIAL_NO > '" + (record.SERIAL_NO - 1).ToString() + "' ";
            DB.ExecuteDML(query);

        }

        /// <summary>
        /// Returns the id of the first form whose PARENT_FORM_ID is FormId and whose
        /// FORM_ENTRY_TYPE_ID is '2', or null when there is none.
        /// </summary>
        public string GetChildform(int FormId)
        {
            string query = "select FORM_ID from HCM.FORM_SETUP_T where PARENT_FORM_ID='" + FormId.ToString() + "' and FORM_ENTRY_TYPE_ID='2'";
            string SubFormId = null;
            object SubFormIdObj = null;

            DataTable dt = DB.ExecuteQuery(query);
            // A matching row with a null FORM_ID also gives null.
            if (dt.Rows.Count > 0)
                SubFormIdObj = DB.ExecuteQuery(query).Rows[0][0];
            if (SubFormIdObj == null || SubFormIdObj == DBNull.Value)
            {
                return SubFormId;
            }
            else
            {
                SubFormId = SubFormIdObj.ToString();
                return SubFormId;
            }
        }

        /// <summary>
        /// Returns the employee's field rows of one custom form on one task. When the form has a
        /// parent form, it adds the same custom form's rows from the parent, marked PARENT_FIELD
        /// 'Y'.
        /// </summary>
        public DataTable GetCustomFormData(int EmployeeId, int FormId, int TaskId, int CustomFormId)
        {
            string ParentFormId = null;
            FormSetupService frmSer = new FormSetupService();
            DataTable dtForm = frmSer.GetFormInfo(FormId);
            // dtForm.Rows[0] assumes FormId exists in form setup; a missing form throws.
            if (dtForm.Rows[0]["PARENT_FORM_ID"] != DBNull.Value) ParentFormId = dtForm.Rows[0]["PARENT_FORM_ID"].ToString();

            string query = "select ";
            // FIELD_TYPE is read from the field mapping, and a null type is reported as 6;
            // PARENT_FIELD is null for this form's own rows.
            query += "a.EMPLOYEE_ID, a.FORM_ID, a.TASK_ID, a.CUSTOM_FORM_ID, a.FIELD_ID, a.SERIAL_NO, a.ANSWER, nvl(b.FIELD_TYPE ,6) FIELD_TYPE, null PARENT_FIELD";
            query += " from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b";
            query = query + " where a.EMPLOYEE_ID ='" + EmployeeId.ToString() + "' and a.FORM_ID='" + FormId.ToString() + "' and a.TASK_ID='" + TaskId.ToString() + "' and a.CUSTOM_FORM_ID='" + CustomFormId.ToString() + "' ";
            query += " and a.CUSTOM_FORM_ID = b.FORM_ID and a.FIELD_ID = b.FIELD_ID ";
            // The parent part is not limited by TaskId, so parent rows from any task that used
            // this custom form are included.
            if (!string.IsNullOrEmpty(ParentFormId))
            {
                query += "union ";
                query += "select a.EMPLOYEE_ID, a.FORM_ID, a.TASK_ID, a.CUSTOM_FORM_ID, a.FIELD_ID, a.SERIAL_NO, a.ANSWER, nvl(b.FIELD_TYPE ,6) FIELD_TYPE, 'Y' PARENT_FIELD";
                query += " from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b";
                query = query + " where a.EMPLOYEE_ID ='" + EmployeeId.ToString() + "' and a.FORM_ID='" + ParentFormId + "' and a.CUSTOM_FORM_ID='" + CustomFormId.ToString() + "' ";
                query += " and a.CUSTOM_FORM_ID = b.FORM_ID and a.FIELD_ID = b.FIELD_ID ";
            }

            // The sort applies to the whole union, so parent and own rows with the same serial sit
            // next to each other.
            query += " order by SERIAL_NO ";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Loads all value-set entries into a dictionary keyed "VALUE_SET_ID-VALUE_ID", e.g. set 4
        /// value 2 gives key "4-2", with VALUE_DESC as the value.
        /// </summary>
        public Dictionary<string, string> GetValueSetInfo()
        {
            string query = "select * from HCM.VALUE_SET_VALUES_T order by VALUE_SET_ID, VALUE_ID ";
            DataTable dt = DB.ExecuteQuery(query);
            Dictionary<string, string> valueSetValues = new Dictionary<string, string>();
            foreach (DataRow dr in dt.Rows)
            {
                string valueSetId = dr["VALUE_SET_ID"].ToString();
                string valueId = dr["VALUE_ID"].ToString();
                string valueDesc = dr["VALUE_DESC"].ToString();
                string key = valueSetId + "-" + valueId;
                // Dictionary.Add throws ArgumentException if the same set and value pair appears
                // twice.
                valueSetValues.Add(key, valueDesc);

            }
            return valueSetValues;
        }

        /// <summary>
        /// Lists the task and sub-form attachments of one employee form, using bound parameters,
        /// with task and field descriptions for display.
        /// </summary>
        public DataTable GetEmployeeFormAttachments(string EmployeeId, string FormId)
        {
            StringBuilder query = new StringBuilder("select B.TASK_DESC,ATTACH.ATTACHMENT_DESC,ATTACH.ATTACHMENT_LOCATION, SA_FIELDS.FIELD_DESC AS SUB_FORM_FIELD_DESC,SA.ATTACHMENT_DESC AS SUB_FORM_ATTACH_DESC");
            query.Append(",SA.ATTACHMENT_LOCATION AS SUB_FORM_ATTACHMENT_LOCATION, A.*,SA.CUSTOM_FORM_ID,SA.FIELD_ID,SA.SERIAL_NO,SA.ATTACHMENT_ID ");
            query.Append(" from HCM.EMPLOYEE_FORMS_TASKS_T A  ");
            query.Append(" LEFT JOIN HCM.FORM_SETUP_T F ON (A.FORM_ID=F.FORM_ID ) ");
            query.Append(" LEFT JOIN HCM.FORM_TASK_MAPPING_T TM ON (A.FORM_ID=TM.FORM_ID AND A.TASK_ID=TM.TASK_ID ) ");
            query.Append(" LEFT JOIN HCM.TASK_SETUP_T B ON (A.TASK_ID=B.TASK_ID) ");
            // Task attachments and sub-form attachments are joined side by side, so a task with 2
            // of one and 3 of the other yields 6 rows.
            query.Append(" LEFT JOIN HCM.EMPLOYEE_FORMS_ATTACHMENTS_T ATTACH ON (A.EMPLOYEE_ID=ATTACH.EMPLOYEE_ID AND A.FORM_ID=ATTACH.FORM_ID AND A.TASK_ID=ATTACH.TASK_ID ) ");
            //Sub Form Attachments
            query.Append(" LEFT JOIN HCM.FORM_TASK_FORM_ATTACHMENTS_T SA ON (A.EMPLOYEE_ID=SA.EMPLOYEE_ID AND A.FORM_ID=SA.FORM_ID AND ");
            query.Append(" A.TASK_ID=SA.TASK_ID AND TM.CUSTOM_FORM_ID=SA.CUSTOM_FORM_ID)");
            query.Append(" LEFT JOIN HCM.CUSTOM_FORMS_FIELDS_T  SA_FIELDS ON (SA.FIELD_ID=SA_FIELDS.FIELD_ID) ");
            // Only rows carrying a task attachment location or a sub-form attachment description
            // are kept, which drops tasks with no attachments.
            query.Append(" WHERE A.EMPLOYEE_ID=:EMPLOYEE_ID AND A.FORM_ID=:FORM_ID AND (ATTACH.ATTACHMENT_LOCATION IS NOT NULL OR SA.ATTACHMENT_DESC IS NOT NULL)");
            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] { new Oracle.ManagedDataAccess.Client.OracleParameter("EMPLOYEE_ID", EmployeeId), new Oracle.ManagedDataAccess.Client.OracleParameter("FORM_ID", FormId) };
            return DB.ExecuteQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Returns the employee's task answers for a form with form, user, task and attachment
        /// details, and replaces value-set answers with their descriptions.
        /// </summary>
        public DataTable GetEmployeeSubmittedForm(string EmployeeId, string FormId)
        {

            // COMPLETED_TAG comes back as 'Yes' or 'No'; any value other than 'Y', including null,
            // reads 'No'.
            StringBuilder query = new StringBuilder("select F.FORM_DESC,U.USERNAME,TM.VALUE_SET_ID,B.TASK_DESC,ATTACH.ATTACHMENT_DESC,ATTACH.ATTACHMENT_LOCATION,A.ANSWER, CASE WHEN A.COMPLETED_TAG='Y' THEN 'Yes' else 'No' end as completed_tag");
            query.Append(" from HCM.EMPLOYEE_FORMS_TASKS_T A  ");
            query.Append(" LEFT JOIN HCM.FORM_SETUP_T F ON (A.FORM_ID=F.FORM_ID )");
            query.Append(" LEFT JOIN SM_USERS_T U ON(A.EMPLOYEE_ID=U.USERID)");
            query.Append(" LEFT JOIN HCM.FORM_TASK_MAPPING_T TM ON (A.FORM_ID=TM.FORM_ID AND A.TASK_ID=TM.TASK_ID )");
            query.Append(" LEFT JOIN HCM.TASK_SETUP_T B ON (A.TASK_ID=B.TASK_ID)");
            query.Append(" LEFT JOIN HCM.EMPLOYEE_FORMS_ATTACHMENTS_T ATTACH ON (A.EMPLOYEE_ID=ATTACH.EMPLOYEE_ID AND A.FORM_ID=ATTACH.FORM_ID AND A.TASK_ID=ATTACH.TASK_ID )");
            query.Append(" WHERE A.EMPLOYEE_ID=:EMPLOYEE_ID AND A.FORM_ID=:FORM_ID");
            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] { new Oracle.ManagedDataAccess.Client.OracleParameter("EMPLOYEE_ID", EmployeeId), new Oracle.ManagedDataAccess.Client.OracleParameter("FORM_ID", FormId) };

            DataTable dtData = DB.ExecuteQuery(query.ToString(), parameters);
            foreach (DataRow row in dtData.Rows)
            {
                // Only tasks mapped to a value set have their ANSWER translated; free-text answers
                // stay as stored.
                if (row["VALUE_SET_ID"] != DBNull.Value)
                {
                    string ANSWER = "";
                    // A null answer or the literal text "undefined" becomes an empty answer.
                    if (row["ANSWER"] != DBNull.Value && row["ANSWER"].ToString() != "undefined")
                    {
                        // Multi-select answers are comma-separated ids. Each id is looked up on
                        // its own and the results are joined with commas, so an id without a
                        // description leaves an empty slot, e.g. "3,9" can become "Yes,".
                        string[] Answers = row["ANSWER"].ToString().Split(',');
                        foreach (string Answer in Answers)
                        {
                            if (ANSWER != "") ANSWER += ",";
                            ANSWER += GetValueSetValue(row["VALUE_SET_ID"].ToString(), Answer);
                        }
                    }
                    // The DataTable is changed in memory only; stored answers are not touched.
                    row["ANSWER"] = ANSWER;
                }
            }

            return dtData;
        }

        /// <summary>
        /// Like GetEmployeeSubmittedForm but for tasks backed by a custom sub-form, giving one row
        /// per stored field answer with the field description as QUESTION when present.
        /// </summary>
        public DataTable GEtEmployeeSubmittedSubForm(string EmployeeId, string FormId)
        {
            StringBuilder query = new StringBuilder("select B.TASK_DESC,SUB_FORM.FIELD_ID ,SUB_FORM.TASK_ID,fmm.value_set_id,SUB_FORM.SERIAL_NO,SUB_FORM.CUSTOM_FORM_ID,FIELDS.FIELD_DESC,CF.FORM_TYPE,");
            query.Append(" SUB_FORM.ANSWER,NVL(FIELDS.FIELD_DESC,B.TASK_DESC) AS QUESTION, A.* ");
            query.Append(" from HCM.EMPLOYEE_FORMS_TASKS_T A  LEFT JOIN HCM.FORM_SETUP_T F ON (A.FORM_ID=F.FORM_ID )");
            //FORM TASK MAPPING FORM ID-TASK  ID
            query.Append(" LEFT JOIN HCM.FORM_TASK_MAPPING_T TM ON (A.FORM_ID=TM.FORM_ID AND A.TASK_ID=TM.TASK_ID )");
            query.Append(" LEFT JOIN HCM.TASK_SETUP_T B ON (A.TASK_ID=B.TASK_ID) ");
            query.Append(" LEFT JOIN HCM.EMPLOYEE_FORMS_TASKS_FORMS_T SUB_FORM ON (A.EMPLOYEE_ID=SUB_FORM.EMPLOYEE_ID AND A.FORM_ID=SUB_FORM.FORM_ID AND ");
            query.Append(" A.TASK_ID=SUB_FORM.TASK_ID AND TM.CUSTOM_FORM_ID=SUB_FORM.CUSTOM_FORM_ID ) ");
            query.Append(" LEFT JOIN HCM.CUSTOM_FORMS_FIELDS_T FIELDS ON (SUB_FORM.FIELD_ID=FIELDS.FIELD_ID) ");
            query.Append(" LEFT JOIN HCM.CUSTOM_FORMS_SETUP_T CF ON (TM.CUSTOM_FORM_ID=CF.FORM_ID)");
            query.Append(" LEFT JOIN HCM.CUSTOM_FORM_FIELDS_MAPPING_T FMM ON (CF.FORM_ID=FMM.FORM_ID AND FIELDS.FIELD_ID=FMM.FIELD_ID)");
            query.Append(" WHERE A.EMPLOYEE_ID=:EMPLOYEE_ID AND A.FORM_ID=:FORM_ID");
            // Requiring a non-zero CUSTOM_FORM_ID in WHERE also drops tasks with no mapping row,
            // even though the mapping is a LEFT JOIN.
            query.Append(" and TM.CUSTOM_FORM_ID!=0");
            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] { new Oracle.ManagedDataAccess.Client.OracleParameter("EMPLOYEE_ID", EmployeeId), new Oracle.ManagedDataAccess.Client.OracleParameter("FORM_ID", FormId) };

            DataTable dtData = DB.ExecuteQuery(query.ToString(), parameters);

            // Value-set translation is the same as in GetEmployeeSubmittedForm, driven by the
            // field mapping's VALUE_SET_ID.
            foreach (DataRow row in dtData.Rows)
            {
                if (row["VALUE_SET_ID"] != DBNull.Value)
                {
                    string ANSWER = "";
                    if (row["ANSWER"] != DBNull.Value && row["ANSWER"].ToString() != "undefined")
                    {
                        string[] Answers = row["ANSWER"].ToString().Split(',');
                        foreach (string Answer in Answers)
                        {
                            if (ANSWER != "") ANSWER += ",";
                            ANSWER += GetValueSetValue(row["VALUE_SET_ID"].ToString(), Answer);
                        }
                    }
                    row["ANSWER"] = ANSWER;
                }
            }

            return dtData;
        }

        /// <summary>
        /// Looks up one value's description in PF_VALUESET_VALUES_T, a different table from the one
        /// GetValueSetInfo loads.
        /// </summary>
        public string GetValueSetValue(string VALUESET_ID, string VALUE_ID)
        {
            // DBSyntax.NVL supplies the database's null-replacement function name.
            StringBuilder sbQuery = new StringBuilder("SELECT ").Append(DBSyntax.NVL).Append("(VALUE_DESC,'') FROM PF_VALUESET_VALUES_T WHERE VALUESET_ID=:VALUESET_ID AND VALUE_ID=:VALUE_ID");
            Oracle.ManagedDataAccess.Client.OracleParameter[] parameters = new Oracle.ManagedDataAccess.Client.OracleParameter[] { new Oracle.ManagedDataAccess.Client.OracleParameter("VALUESET_ID", VALUESET_ID), new Oracle.ManagedDataAccess.Client.OracleParameter("VALUE_ID", VALUE_ID) };
            DataTable dtValue = DB.ExecuteQuery(sbQuery.ToString(), parameters);
            // A missing row and a null description both return an empty string.
            if (dtValue.Rows.Count == 0 || dtValue.Rows[0][0] == DBNull.Value) return "";
            return dtValue.Rows[0][0].ToString();
        }

        /// <summary>
        /// Builds one table per custom-form task of FormId for one employee, with columns named by
        /// field descriptions and one row per sub-form serial number, and collects them in
        /// dictExcelData keyed by task description.
        /// </summary>
        public void DownloadCustomFormData(int EmployeeId, int FormId, string FilePath, string FileName)
        {
            string query = "select a.TASK_ID, a.TASK_DESC, b.CUSTOM_FORM_ID ";
            query += " from HCM.TASK_SETUP_T a, HCM.FORM_TASK_MAPPING_T b where a.TASK_ID = b.TASK_ID ";
            // Only tasks mapped to a custom form take part.
            query = query + " and b.FORM_ID='" + FormId.ToString() + "' and b.CUSTOM_FORM_ID<>0 ";
            DataTable dtTasks = DB.ExecuteQuery(query);
            Dictionary<string, string> valueSetWithKeyAndValues = GetValueSetInfo();
            Dictionary<string, DataTable> dictExcelData = new Dictionary<string, DataTable>();
            foreach (DataRow dr in dtTasks.Rows)
            {
                string taskId = dr["TASK_ID"].ToString(), customFormId = dr["CUSTOM_FORM_ID"].ToString(), taskDesc = dr["TASK_DESC"].ToString();
                // Keys are FIELD_ID, or "FIELD_ID-VALUE_SET_ID" for value-set fields. A
                // SortedDictionary orders them as strings, so columns follow that order, e.g. "10"
                // before "9".
                SortedDictionary<string, string> dictFieldDescs = new SortedDictionary<string, string>();
                // Answers grouped by SERIAL_NO, then by FIELD_ID, so each serial becomes one
                // output row in ascending serial order.
                SortedDictionary<int, SortedDictionary<string, string>> dictRows = new SortedDictionary<int, SortedDictionary<string, string>>();

                query = "select a.FIELD_ID, a.FIELD_DESC, b.FIELD_TYPE, b.VALUE_SET_ID ";
                query += " , vset.VALUE_SET_DESC, b.ADMIN_USE_ONLY,b.FIELD_MANDATORY ";
                query += " from HCM.CUSTOM_FORMS_FIELDS_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b   ";
                query += " left outer join HCM.VALUE_SETS_T vset on (vset.VALUE_SET_ID = b.VALUE_SET_ID)    ";
                query = query + " where a.FIELD_ID = b.FIELD_ID and b.FORM_ID= '" + customFormId + "' ";
                query += " order by ORDER_SEQUENCE ";
                DataTable dtFormData = DB.ExecuteQuery(query);
                foreach (DataRow dr1 in dtFormData.Rows)
                {
                    string fieldId = dr1["FIELD_ID"].ToString();
                    // A VALUE_SET_ID of 0 or null counts as no value set.
                    if (dr1["VALUE_SET_ID"] != DBNull.Value && dr1["VALUE_SET_ID"].ToString() != "0") fieldId = fieldId + "-" + dr1["VALUE_SET_ID"].ToString();
                    dictFieldDescs.Add(fieldId, dr1["FIELD_DESC"].ToString());
                }

                query = "select ";
                query += "a.EMPLOYEE_ID, a.FORM_ID, a.TASK_ID, a.CUSTOM_FORM_ID, a.FIELD_ID, a.SERIAL_NO, a.ANSWER, nvl(b.FIELD_TYPE ,6) FIELD_TYPE, null PARENT_FIELD";
                query += " from HCM.EMPLOYEE_FORMS_TASKS_FORMS_T a, HCM.CUSTOM_FORM_FIELDS_MAPPING_T b";
                query = query + " where a.EMPLOYEE_ID ='" + EmployeeId.ToString() + "' and a.FORM_ID='" + FormId.ToString() + "' and a.TASK_ID='" + taskId + "' and a.CUSTOM_FORM_ID='" + customFormId + "' ";
                query += " and a.CUSTOM_FORM_ID = b.FORM_ID and a.FIELD_ID = b.FIELD_ID ";
                DataTable dtFormRows = DB.ExecuteQuery(query);
                foreach (DataRow dr1 in dtFormRows.Rows)
                {
                    int slNo = Convert.ToInt32(dr1["SERIAL_NO"].ToString());
                    SortedDictionary<string, string> parent = new SortedDictionary<string, string>();
                    if (dictRows.ContainsKey(slNo)) parent = dictRows[slNo];
                    // A second answer for the same field under one serial throws ArgumentException
                    // from Add.
                    parent.Add(dr1["FIELD_ID"].ToString(), dr1["ANSWER"].ToString());
                    dictRows.Remove(slNo);
                    dictRows.Add(slNo, parent);
                }

                DataTable dtExcelData = new DataTable();
                // Columns are named by FIELD_DESC, so two fields with the same description make
                // Columns.Add throw.
                foreach (string fieldPKey in dictFieldDescs.Keys)
                {
                    string fieldDesc = dictFieldDescs[fieldPKey];
                    dtExcelData.Columns.Add(fieldDesc);
                }

                foreach (int slno in dictRows.Keys)
                {
                    DataRow r = dtExcelData.NewRow();
                    SortedDictionary<string, string> parent = dictRows[slno];
                    foreach (string fieldPKey in dictFieldDescs.Keys)
                    {
                        // The part before the dash is the field id used to find the answer in this
                        // serial's group.
                        string formFieldId = fieldPKey.Split('-')[0];
                        string fieldDesc = dictFieldDescs[fieldPKey];
                        // Plain fields copy the stored answer text unchanged.
                        if (parent.ContainsKey(formFieldId) && !fieldPKey.Contains("-")) r[fieldDesc] = parent[formFieldId];
                        else if (parent.ContainsKey(formFieldId) && fieldPKey.Contains("-"))
                        {
                            // Value-set fields look up each comma-separated id as "setId-valueId":
                            // with set 4 and answer "1,3", keys "4-1" and "4-3" are tried.
                            string valuesetId = fieldPKey.Split('-')[1];
                            string valueDescs = "";
                            foreach (string valueId in parent[formFieldId].Split(','))
                            {
                                string key = valuesetId + "-" + valueId;
                                string valueDesc;
                                // Ids with no description are skipped rather than left blank,
                                // unlike GetEmployeeSubmittedForm.
                                if (valueSetWithKeyAndValues.TryGetValue(key, out valueDesc))
                                    valueDescs += (valueDescs != "" ? "," : "") + valueDesc;
                            }
                            r[fieldDesc] = valueDescs;
                        }
                        else r[fieldDesc] = "";
                    }
                    dtExcelData.Rows.Add(r);
                }

                // Task descriptions must be unique within the form, because Dictionary.Add throws
                // on a repeated key.
                dictExcelData.Add(taskDesc, dtExcelData);
            }
        }
    }
}
