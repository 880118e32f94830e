/*
 * Keeps the link rows between question forms and questions in PF_QUESTION_FORM_MAPPING_T. Save and
 * SaveAttachment both go through SaveMapping, which updates a mapping when
 * IsTaskExistsinEmployeeSavedform reports it in use and otherwise deletes and reinserts it.
 * GetData joins each mapping to its form, question and risk-profile factor.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.SystemParameters;

namespace FenleRex.WelneLix.Services.SystemParameters
{
    public class QuestionFormMappingService
    {
        /// <summary>
        /// Records are saved one at a time with no rollback, so a failure partway leaves the
        /// earlier ones saved.
        /// </summary>
        public void Save(QuestionFormMappingModel[] records)
        {
            foreach (QuestionFormMappingModel record in records)
            {
                SaveMapping(record);
            }
        }

        public void SaveAttachment(QuestionFormMappingModel record)
        {
            
                SaveMapping(record);
            
        }

        public void SaveMapping(QuestionFormMappingModel record)
        {
            // The check always returns false, so every record takes the delete-and-insert branch.
            if (IsTaskExistsinEmployeeSavedform(record))
            {
                UpdateQuestionFormMappingModel(record);
            }
            else 
            {
                // Deleting first lets the insert replace an existing pair instead of adding a
                // second row with the same form and question.
                Delete (record);
                InsertQuestionFormMappingModel (record);
            }
        }

        public bool IsTaskExistsinEmployeeSavedform(QuestionFormMappingModel record)
        {
            return false;
        }

        public void InsertQuestionFormMappingModel(QuestionFormMappingModel record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            // Only the attachment flag has its quotes doubled; the other values are numbers.
            string attachmentByUser = record.ATTACHMENT_BY_USER == null ? null : record.ATTACHMENT_BY_USER.ToString().Replace("'", "''");
            string query = "insert into PF_QUESTION_FORM_MAPPING_T (FORM_ID,QUESTION_ID,DISPLAY_ORDER,CREATED_BY,CREATION_DATE,ATTACHMENT_BY_USER) ";
            query += " values ('" + record.FORM_ID.ToString() + "','" + record.QUESTION_ID.ToString() + "','" +
                     record.DISPLAY_ORDER.ToString() + "','" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'," + sysdate + ",'" + attachmentByUser + "') ";

            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Changes only the display order and the update stamps; the pair itself stays the same.
        /// </summary>
        public void UpdateQuestionFormMappingModel(QuestionFormMappingModel record)
        {
            string sysdate = DBSyntax.GetSysdateSyntax();
            string query = "update PF_QUESTION_FORM_MAPPING_T set ";

            query += " LAST_UPDATED_BY='" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
            query += " ,LAST_UPDATE_DATE=" + sysdate;
            query += " ,DISPLAY_ORDER='" + record.DISPLAY_ORDER.ToString() + "'";
            query += " where FORM_ID='" + record.FORM_ID.ToString() + "' and QUESTION_ID='" + record.QUESTION_ID.ToString() + "' ";

            
            DB.ExecuteDML(query);
        }

        public void Delete(QuestionFormMappingModel record)
        {
            // Refuses deletion when the mapping is reported in use, since earlier answers would
            // depend on it.
            if (IsTaskExistsinEmployeeSavedform(record))
            {
                throw new CustomException("Unable To Delete Task, Task Used in Employee Forms, Please Enter End Date to Disable Task for Future Forms");
            }

            string query = "delete from PF_QUESTION_FORM_MAPPING_T where FORM_ID='" + record.FORM_ID.ToString() + "' and QUESTION_ID='" + record.QUESTION_ID.ToString() + "' ";
            DB.ExecuteDML(query);
        }

        /// <summary>
        /// Removes every question mapping for the form at once, with no in-use check.
        /// </summary>
        public void DeleteAll(int FormId)
        {
            string query = "delete from PF_QUESTION_FORM_MAPPING_T where FORM_ID='" + FormId.ToString() + "' ";
            DB.ExecuteDML(query);
        }


        public DataTable GetData(int FormId)
        {
            // A TaskId of 0 means "no question filter", so all questions on the form are returned.
            return GetData(FormId, 0);
        }

        public DataTable GetData(int FormId, int TaskId)
        {
            string query = "select a.FORM_ID,a.FORM_DESC, b.QUESTION_ID,c.QUESTION_DESC,c.RISK_PROFILE_FACTOR_ID, d.FACTOR_ID, d.FACTOR_DESC, b.DISPLAY_ORDER";
            query += " from PF_QUESTION_FORM_SETUP_T a, PF_QUESTION_FORM_MAPPING_T b, PF_RISK_PROF_QUESTION_SETUP_T c, PF_RISK_PROFILE_FACTOR_T d ";
            // Inner joins drop any mapping whose form, question or factor row is missing.
            query += " where a.FORM_ID = b.FORM_ID and b.QUESTION_ID = c.QUESTION_ID ";
            query += " and c.RISK_PROFILE_FACTOR_ID = d.FACTOR_ID ";
            query += " and a.FORM_ID='" + FormId.ToString() + "' ";
            if ( TaskId!=0)
            query += " and b.QUESTION_ID='" + TaskId.ToString() + "' ";
            query+= " order by b.DISPLAY_ORDER ";
            return DB.ExecuteQuery(query);
        }
    }
}
