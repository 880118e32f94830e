/*
 * Keeps a question's child rows in step with the question row. Its answers in
 * LMS_QUESTION_BANK_ANSWER_T are removed before the question is deleted. Its course links in
 * LMS_QUESTION_BANK_COURSE_MAP_T are rebuilt from the record's custom_field1, both before an
 * update and after an insert.
 */
using System;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using Microsoft.AspNet.Identity;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using System.Linq;
using System.Text;



using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildQuestionBank : DBService
    {
        /// <summary>
        /// Removes every answer for the question, matched on ORG_ID and QUESTION_ID, before the
        /// question row itself is deleted.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("delete from LMS_QUESTION_BANK_ANSWER_T WHERE ORG_ID=:ORG_ID AND QUESTION_ID=:QUESTION_ID");
            OracleParameter[] param = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("QUESTION_ID", GetColumnValue(record, "QUESTION_ID"))
            };
            DB.ExecuteDML(query.ToString(), param, command);
        }

        /// <summary>
        /// The mapping is rebuilt here, before the question row is updated, using the keys already
        /// on the record.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            SaveQuestionCourseMapping(record, command);
        }

        /// <summary>
        /// For a new question, the mapping is written after the question row is inserted.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveQuestionCourseMapping(record, command);
            
        }
        /// <summary>
        /// Replaces the course mapping wholesale. All existing rows for the question are deleted,
        /// then one row is inserted per comma-separated course id, so the list in custom_field1
        /// becomes the full set.
        /// </summary>
        public void SaveQuestionCourseMapping(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string QUESTION_ID = GetColumnValue(record, "QUESTION_ID");
            string selCourseIds = record.custom_field1;

            OracleParameter[] param_del = {new OracleParameter("ORG_ID", ORG_ID)
            ,new OracleParameter("QUESTION_ID", QUESTION_ID)
            };
            DB.DeleteRecord("LMS_QUESTION_BANK_COURSE_MAP_T", param_del, command);

            // An empty or missing custom_field1 leaves the question with no course rows.
            // Duplicate ids in the list are inserted twice.
            string[] selCourseIdsArray = (selCourseIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string selCourseId in selCourseIdsArray)
            {
                // CREATED_BY reads HttpContext.Current, so this needs a live HTTP request. Each
                // row's CREATION_DATE comes from DBSyntax.GetSysdateObject.
                OracleParameter[] param = {new OracleParameter("ORG_ID", ORG_ID)
            ,new OracleParameter("QUESTION_ID", QUESTION_ID)
            ,new OracleParameter("COURSE_ID", selCourseId)
            ,new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name)
            ,new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject())
            };
                DB.ExecuteDML(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_COURSE_MAP_T", param),param, command);
            }
        }
    }
}
