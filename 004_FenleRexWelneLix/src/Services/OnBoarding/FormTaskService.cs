/*
 * Keeps the task-to-form mapping and each form task's attachments, reading and writing HCM tables
 * through SQL text run by DB.ExecuteQuery and DB.ExecuteDML. Saves go through SaveMapping. It
 * first loads missing attachment ids from the stored rows. It then updates the mapping row in
 * place, or deletes it and inserts it again. Last, it rewrites the attachment rows. Which of the
 * two paths runs depends on the employee forms tasks table, not on the mapping table. Reads return
 * DataTables with both effective dates as DD_MM_YYYY text, the same pattern the writes parse.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class FormTaskService
    {


        /// <summary>
        /// Name written to CREATED_BY or LAST_UPDATED_BY. It is fetched from UserGlobals on every
        /// call rather than cached.
        /// </summary>
        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and concatenating null adds no text, so a null field
        /// is written as ''.
        /// </summary>
        private static String SqlText(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Saves the records one by one in array order. An exception on one record ends the loop,
        /// so the records after it are not saved.
        /// </summary>
        public void Save(FenleRex.WelneLix.Models.OnBoarding.FormTask[] records)
        {
           foreach (FenleRex.WelneLix.Models.OnBoarding.FormTask record in records)
            {
                SaveMapping(record);
            }
        }

        // Save Attachments
        public void SaveAttachment(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {
             // Takes the same path as Save for a single record. Attachment rows change only when
             // ATTACHMENT_ID, after SaveMapping's fallback, holds at least one id.
             SaveMapping(record);
        }

        // Insert, Update Task To Form
        public void SaveMapping(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {
            // Get Attachment Ids From Task 
            if (record.ATTACHMENT_ID == null || record.ATTACHMENT_ID.Length == 0) record.ATTACHMENT_ID = GetTaskAttachments(record.FORM_ID,record.TASK_ID);

            // If any employee form already holds this FORM_ID/TASK_ID pair, the mapping row is
            // updated in place. Otherwise it is replaced.
            if (IsTaskExistsinEmployeeSavedform(record))
            {
                //Allow to update in Same Form Because At a Time Only One Form of particular type is Assigned to an employee

                
                UpdateFormTask(record);
            }
            else
            {
                // Delete repeats the lookup that just came back empty, so its guard does not throw
                // here. Delete also clears the stored attachment rows. They survive only because
                // the fallback above already copied their ids into the record, which is why that
                // step must run before this one.
                Delete(record);
                InsertFormTask(record);
            }

            // Runs after either branch. With an empty list, InsertAttachments writes nothing, so
            // whatever attachment rows exist are left as they are.
            InsertAttachments(record);
        }

        /// <summary>
        /// True when HCM.EMPLOYEE_FORMS_TASKS_T has at least one row for the pair, meaning some
        /// employee's saved form uses the task. The constant 'y' is selected only so the rows can
        /// be counted.
        /// </summary>
        public bool IsTaskExistsinEmployeeSavedform(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {

            String query = " select 'y' from HCM.EMPLOYEE_FORMS_TASKS_T where FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "'";
            DataTable dt = DordaTia.Utils.DB.ExecuteQuery(query);
            return (dt.Rows.Count > 0);
        }


        // Insert Attachments To Particular Form Task
        public void InsertAttachments(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {
            // A null or empty list skips both the delete and the inserts, so this method never
            // clears every attachment of a task.
            if (record.ATTACHMENT_ID != null && record.ATTACHMENT_ID.Length != 0)
            {
                // First Delete Attachments of the task
                String query = "delete from HCM.FORM_TASK_ATTACHMENTS_T where FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
                // The existing set is replaced: old rows go first, then one insert per array
                // element, e.g. [3, 5] leaves exactly two rows.
                DB.ExecuteDML(query);

                // For each Selected Attachement, Insert Into Database
                for (int i = 0; i < record.ATTACHMENT_ID.Length; i++)
                {
                    query = "insert into HCM.FORM_TASK_ATTACHMENTS_T (FORM_ID,TASK_ID,ATTACHMENT_ID) values ";
                    query += "('" + record.FORM_ID.ToString() + "', '" + record.TASK_ID.ToString() + "', '" + record.ATTACHMENT_ID[i].ToString() + "')";
                    DB.ExecuteDML(query);
                }
            }
        }

        /// <summary>
        /// Builds a single insert into HCM.FORM_TASK_MAPPING_T. CREATED_BY gets the login user and
        /// CREATION_DATE gets the current-date expression from DBSyntax.
        /// </summary>
        public void InsertFormTask(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {

            // This holds SQL text, not a value, so it is spliced into the statement without
            // quotes.
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            String effstartdate = null;
            // A null or whitespace-only date becomes SQL null. Any other text is wrapped in
            // to_date with the DD_MM_YYYY pattern and must match that pattern for the statement to
            // run.
            if (record.EFFECTIVE_START_DATE != null && record.EFFECTIVE_START_DATE.Trim().Length > 0)
                effstartdate = "to_date('" + SqlText(record.EFFECTIVE_START_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";

            String effenddate = null;
            if (record.EFFECTIVE_END_DATE != null && record.EFFECTIVE_END_DATE.Trim().Length > 0)
                effenddate = "to_date('" + SqlText(record.EFFECTIVE_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";


            query = "insert into HCM.FORM_TASK_MAPPING_T (FORM_ID,TASK_ID,TASK_TYPE,VALUE_SET_ID,ORDER_SEQUENCE,ADMIN_USE_ONLY,EFFECTIVE_START_DATE,EFFECTIVE_END_DATE,CREATED_BY,CREATION_DATE,TASK_DURATION,TASK_SCORE,PARENT_TASK,ATTACHMENT_BY_USER,ADMIN_EDITABLE,TASK_URL,TASK_MANDATORY,USERID_PERFORMER,CUSTOM_FORM_ID) ";

            // VALUE_SET_ID is written as bare null when it has no value. All other numbers and
            // strings are written as quoted literals.
            query += " values ('" + record.FORM_ID.ToString() + "','" + record.TASK_ID.ToString() + "','" + SqlText(record.TASK_TYPE) +
                        "'," + (record.VALUE_SET_ID.HasValue ? record.VALUE_SET_ID.ToString() : "null")
                            + "," + record.ORDER_SEQUENCE.ToString() + ",'" + SqlText(record.ADMIN_USE_ONLY) + "'," + (effstartdate != null ? effstartdate : "null") + "," + (effenddate != null ? effenddate : "null") + ",'" + GetLoginUser() + "'," + sysdate + ",'" + record.TASK_DURATION.ToString()
                            + "','" + record.TASK_SCORE.ToString() + "','" + SqlText(record.PARENT_TASK) + "','" + SqlText(record.ATTACHMENT_BY_USER) + "','" + SqlText(record.ADMIN_EDITABLE) + "','" + SqlText(record.TASK_URL)
                            + "','" + SqlText(record.TASK_MANDATORY) + "','" + SqlText(record.USERID_PERFORMER.ToString())
                            + "','" + record.CUSTOM_FORM_ID.ToString()
                            + "') ";

            DB.ExecuteDML(query);
        }


        /// <summary>
        /// Overwrites every editable column of the row matching FORM_ID and TASK_ID and stamps
        /// LAST_UPDATED_BY and LAST_UPDATE_DATE. CREATED_BY and CREATION_DATE stay as they were.
        /// The dates are handled the same way as in InsertFormTask.
        /// </summary>
        public void UpdateFormTask(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            String effstartdate = null;
            if (record.EFFECTIVE_START_DATE != null && record.EFFECTIVE_START_DATE.Trim().Length > 0)
                effstartdate = "to_date('" + SqlText(record.EFFECTIVE_START_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";

            String effenddate = null;
            if (record.EFFECTIVE_END_DATE != null && record.EFFECTIVE_END_DATE.Trim().Length > 0)
                effenddate = "to_date('" + SqlText(record.EFFECTIVE_END_DATE) + "', '" + DateFormats.DD_MM_YYYY + "')";


            query = "update HCM.FORM_TASK_MAPPING_T set ";
            query += " TASK_TYPE='" + SqlText(record.TASK_TYPE) + "' ";
            query += " ,VALUE_SET_ID=" + (record.VALUE_SET_ID.HasValue ? record.VALUE_SET_ID.ToString() : "null");
            query += " ,ORDER_SEQUENCE='" + record.ORDER_SEQUENCE.ToString() + "'";
            query += " ,ADMIN_USE_ONLY='" + SqlText(record.ADMIN_USE_ONLY) + "'";
            query += " ,EFFECTIVE_START_DATE=" + (effstartdate != null ? effstartdate : "null");
            query += " ,EFFECTIVE_END_DATE=" + (effenddate != null ? effenddate : "null");
            query += " ,LAST_UPDATED_BY='" + GetLoginUser() + "'";
            query += " ,LAST_UPDATE_DATE=" + sysdate;
            query += " ,TASK_DURATION='" + record.TASK_DURATION.ToString() + "'";
            query += " ,TASK_SCORE='" + record.TASK_SCORE.ToString() + "'";
            query += " ,PARENT_TASK='" + SqlText(record.PARENT_TASK) + "'";
            query += " ,ATTACHMENT_BY_USER='" + SqlText(record.ATTACHMENT_BY_USER) + "'";
            query += " ,ADMIN_EDITABLE='" + SqlText(record.ADMIN_EDITABLE) + "'";
            query += " ,TASK_URL='" + SqlText(record.TASK_URL) + "'";
            query += " ,TASK_MANDATORY='" + SqlText(record.TASK_MANDATORY) + "' ";
            query += " ,USERID_PERFORMER='" + SqlText(record.USERID_PERFORMER.ToString()) + "' ";
            query += " ,CUSTOM_FORM_ID='" + record.CUSTOM_FORM_ID.ToString() + "' ";
            // The key columns appear only in this filter, so this method cannot move a mapping to
            // another form or task id.
            query += " where FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
            DB.ExecuteDML(query);

        }


        /// <summary>
        /// Removes one pair's attachment rows and then its mapping row. It throws CustomException
        /// if an employee form already uses the task. The message tells the user to set an end date
        /// instead, and GetData already hides rows whose end date has passed.
        /// </summary>
        public void Delete(FenleRex.WelneLix.Models.OnBoarding.FormTask record)
        {
            // If Used in Employee Form, Stop Delete
            if (IsTaskExistsinEmployeeSavedform(record))
            {
                throw new CustomException("Unable To Delete Task, Task Used in Employee Forms, Please Enter End Date to Disable Task for Future Forms");
            }



            // Attachment rows for the pair are deleted before the mapping row.
            String query = "delete from HCM.FORM_TASK_ATTACHMENTS_T where FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
            DB.ExecuteDML(query);

            query = "delete from HCM.FORM_TASK_MAPPING_T where FORM_ID='" + record.FORM_ID.ToString() + "' and TASK_ID='" + record.TASK_ID.ToString() + "' ";
            DB.ExecuteDML(query);



        }

        /// <summary>
        /// Clears every attachment row and then every mapping row of the form, in the same order as
        /// Delete, with no guard. It therefore also removes tasks that Delete would refuse.
        /// </summary>
        public void DeleteAll(int FormId)
        {
            // No Validation of in employee Forms

            String query = "delete from HCM.FORM_TASK_ATTACHMENTS_T where FORM_ID='" + FormId.ToString() + "' ";
            DB.ExecuteDML(query);

            query = "delete from HCM.FORM_TASK_MAPPING_T where FORM_ID='" + FormId.ToString() + "' ";
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// A TaskId of 0 means every task of the form, because the two-argument overload adds the
        /// TASK_ID filter only for non-zero ids.
        /// </summary>
        public DataTable GetData(int FormId)
        {
            return GetData(FormId, 0);
        }

        /// <summary>
        /// Returns only rows still in effect: the end date is null or later than CURRENT_DATE, so a
        /// row whose end date has passed is left out. Rows are sorted by ORDER_SEQUENCE.
        /// </summary>
        public DataTable GetData(int FormId, int TaskId)
        {
            String query = "select FORM_ID,TASK_ID,TASK_TYPE,VALUE_SET_ID,ORDER_SEQUENCE,ATTACHMENT_ID,ADMIN_USE_ONLY,to_char(EFFECTIVE_START_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_START_DATE,to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_END_DATE,ADMIN_EDITABLE,TASK_URL ";
            query += " ,PARENT_TASK,TASK_DURATION,TASK_SCORE,ATTACHMENT_BY_USER,TASK_MANDATORY,USERID_PERFORMER,CUSTOM_FORM_ID";
            query += " from HCM.FORM_TASK_MAPPING_T ";
            query += " where FORM_ID='" + FormId.ToString() + "' ";

            if (TaskId != 0) query += " and TASK_ID='" + TaskId.ToString() + "' ";

            query += " and ((EFFECTIVE_END_DATE is null ) or EFFECTIVE_END_DATE > CURRENT_DATE)";
            query += " order by ORDER_SEQUENCE ";

            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Raw link rows for one task, sorted by ATTACHMENT_ID. GetTaskAttachments turns them into
        /// the id array that SaveMapping falls back to.
        /// </summary>
        public DataTable GetAttachments(int FormId, int TaskId)
        {
            String query = "select * from HCM.FORM_TASK_ATTACHMENTS_T where FORM_ID='" + FormId.ToString() + "' and TASK_ID='" + TaskId.ToString() + "' order by ATTACHMENT_ID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Joins the form's task links to HCM.ATTACHMENTS_T to add text, video URL and description.
        /// Because it is an inner join, a link with no matching attachment row is left out.
        /// </summary>
        public DataTable GetAttachments(int FormId)
        {
            String query = "select ";
            query += " a.FORM_ID,a.TASK_ID,a.ATTACHMENT_ID,b.ATTACHMENT_TEXT, b.ATTACHMENT_VIDEO_URL,b.ATTACHMENT_DESC ";
            query += " from HCM.FORM_TASK_ATTACHMENTS_T a, HCM.ATTACHMENTS_T b where a.ATTACHMENT_ID = b.ATTACHMENT_ID ";
            query += " and a.FORM_ID='" + FormId.ToString() + "' order by a.FORM_ID, a.TASK_ID, a.ATTACHMENT_ID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Works like GetAttachments(int) but reads HCM.FORM_FIELD_ATTACHMENTS_T, so rows are keyed
        /// and sorted by FIELD_ID instead of TASK_ID.
        /// </summary>
        public DataTable GetAttachmentsCustomForm(int FormId)
        {
            String query = "select ";
            query += " a.FORM_ID,a.FIELD_ID,a.ATTACHMENT_ID,b.ATTACHMENT_TEXT, b.ATTACHMENT_VIDEO_URL,b.ATTACHMENT_DESC ";
            query += " from HCM.FORM_FIELD_ATTACHMENTS_T a, HCM.ATTACHMENTS_T b where a.ATTACHMENT_ID = b.ATTACHMENT_ID ";
            query += " and a.FORM_ID='" + FormId.ToString() + "' order by a.FORM_ID, a.FIELD_ID, a.ATTACHMENT_ID";
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Returns an empty array, never null, when the task has no attachments. Each id is parsed
        /// from its text form, so a DBNull cell gives empty text and Convert.ToInt32 throws
        /// FormatException.
        /// </summary>
        public int[] GetTaskAttachments(Int32 FormId, Int32 TaskId)
        {
            DataTable dt = GetAttachments(FormId, TaskId);

            Int32[] Attachments = new Int32[dt.Rows.Count];
            for (Int32 i = 0; i < dt.Rows.Count; i++)
            {
                Attachments[i] = Convert.ToInt32(dt.Rows[i]["ATTACHMENT_ID"].ToString());
            }

            return Attachments;
        }

    }

}
