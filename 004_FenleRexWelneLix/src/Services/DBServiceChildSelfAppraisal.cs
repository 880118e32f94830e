/*
 * On both insert and update of a self-appraisal, first makes sure a row exists in
 * HR_APPRAISAL_STATUS_T. The first time, it creates that row with status 'D' and logs the change
 * in history. It then rebuilds the employee's objective and competency ratings from custom_field1
 * and custom_field2. Existing ratings for the org/user/plan are deleted before the new ones are
 * inserted, so each save fully replaces them. Every item is split at most three ways on '|' into
 * id, rating and comment. All inserts and deletes go through the caller's command.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSelfAppraisal : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = base.GetColumnValue(record, "ORG_ID");
            string USER_ID = base.GetColumnValue(record, "USER_ID");
            string EMPLOYEE_PLAN_ID = base.GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            string action = record.custom_field3;
            // The status row is ensured before the ratings are rewritten.
            SetAppraisalStatus(ORG_ID, EMPLOYEE_PLAN_ID, USER_ID, command);

            SaveObjectivesRatings(record, command);
            SaveCompetencyRatings(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = base.GetColumnValue(record, "ORG_ID");
            string USER_ID = base.GetColumnValue(record, "USER_ID");
            string EMPLOYEE_PLAN_ID = base.GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            string action = record.custom_field3;
            SetAppraisalStatus(ORG_ID, EMPLOYEE_PLAN_ID, USER_ID, command);

            SaveObjectivesRatings(record, command);
            SaveCompetencyRatings(record, command);
        }
        /// <summary>
        /// Replaces the objective ratings. SplitRatings decides how custom_field1 is broken into
        /// items, and each item becomes one HR_OBJECTIVES_APPRAISAL_T row.
        /// </summary>
        public void SaveObjectivesRatings(SaveDataModel record, OracleCommand command)
        {
            string SYSDATE = DBSyntax.GetSysdateSyntax();
            string ORG_ID = base.GetColumnValue(record, "ORG_ID");
            string USER_ID = base.GetColumnValue(record, "USER_ID");
            string EMPLOYEE_PLAN_ID = base.GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            // The delete runs even when custom_field1 is empty, so an empty field leaves the
            // employee with no objective ratings.
            DeleteObjectiveRatings(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, command);
            if (!string.IsNullOrEmpty(record.custom_field1))
            {
                string[] myObjRating = DBServiceChildMultiraterFeedback.SplitRatings(record.custom_field1, StringSplitOptions.None);
                if (myObjRating != null && myObjRating.Length > 0)
                {
                    foreach (string myRating in myObjRating)
                    {
                        // With a limit of 3, "7|4|good|very" splits into "7", "4" and "good|very",
                        // so a comment may contain '|'. An item with fewer than two '|' makes the
                        // indexing below throw IndexOutOfRangeException.
                        var myRatingArr = myRating.Split(new[] { '|' }, 3);
                        var insertSql = "insert into HR_OBJECTIVES_APPRAISAL_T ";

                        insertSql += " (ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,OBJECTIVE_ID,RATING,EMPLOYEE_COMMENT,CREATED_BY,CREATION_DATE) ";
                        insertSql += " values ( ";
                        insertSql += "'" + Quote(ORG_ID) + "'";
                        insertSql += ",'" + Quote(USER_ID) + "'";
                        insertSql += ",'" + Quote(EMPLOYEE_PLAN_ID) + "'";
                        insertSql += ",'" + Quote(myRatingArr[0]) + "'";
                        insertSql += ",'" + Quote(myRatingArr[1]) + "'";
                        insertSql += ",'" + myRatingArr[2].Replace("'", "''") + "'";
                        insertSql += ", '" + UserGlobals.GetUserName() + "'";
                        insertSql += ", " + SYSDATE;
                        insertSql += ")";
                        DB.ExecuteDML(insertSql, command);
                    }
                }
            }
        }

        /// <summary>
        /// Appends a history row whose CODE is one above the current max for the org/user/plan. The
        /// first entry gets 1, because NVL maps an empty max to 0. UPDATE_PERSON_ID is filled with
        /// USER_ID.
        /// </summary>
        public void UpdateAppraisalHistory(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID, string STATUS, OracleCommand command)
        {
            string sql = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_HISTORY_T WHERE ORG_ID='" + Quote(ORG_ID) + "' AND USER_ID='" + Quote(USER_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "'";
            var myCode = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
            sql = "INSERT INTO HR_APPRAISAL_HISTORY_T(ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,UPDATE_PERSON_ID,CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
            sql += "'" + Quote(ORG_ID) + "'";
            sql += ",'" + Quote(USER_ID) + "'";
            sql += ",'" + Quote(EMPLOYEE_PLAN_ID) + "'";
            sql += ",'" + Quote(USER_ID) + "'";
            // The prefix increment stores max+1 rather than the max itself.
            sql += ",'" + ++myCode + "'";
            sql += ",'" + Quote(STATUS) + "'";
            sql += ",'" + UserGlobals.GetUserName() + "'";
            sql += "," + DBSyntax.GetSysdateSyntax() + ")";
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// A MAX(CODE) of 0 means no status row exists yet, so one is inserted with CODE 1 and
        /// STATUS 'D'. Otherwise STATUS is set to the value read back from the same org/user/plan.
        /// Because that subquery is single-row, it needs exactly one matching row.
        /// </summary>
        public void SetAppraisalStatus(string ORG_ID, string EMPLOYEE_PLAN_ID, string USER_ID, OracleCommand command)
        {
            string sql = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_STATUS_T where org_id='" + Quote(ORG_ID) + "' AND USER_ID='" + Quote(USER_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "'";
            var myCode = Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());
            if (myCode == 0)
            {
                sql = "insert into HR_APPRAISAL_STATUS_T(ORG_ID,EMPLOYEE_PLAN_ID,USER_ID,CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
                sql += "'" + Quote(ORG_ID) + "'";
                sql += ",'" + Quote(EMPLOYEE_PLAN_ID) + "'";
                sql += ",'" + Quote(USER_ID) + "'";
                sql += ",'" + ++myCode + "'";
                sql += ",'D'";

                sql += ",'" + UserGlobals.GetUserName() + "'";
                sql += "," + DBSyntax.GetSysdateSyntax() + ")";
                // The history row is written before the status insert, which only runs at the
                // ExecuteDML after the if/else.
                UpdateAppraisalHistory(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, "D", command);
            }
            else
            {
                sql = "update HR_APPRAISAL_STATUS_T set STATUS=(SELECT STATUS FROM HR_APPRAISAL_STATUS_T where org_id='" + Quote(ORG_ID) + "' AND USER_ID='" + Quote(USER_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "') where ORG_ID='" + Quote(ORG_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "' AND USER_ID='" + Quote(USER_ID) + "'";
            }
            DB.ExecuteDML(sql, command);
        }
        /// <summary>
        /// Mirrors SaveObjectivesRatings. It takes items from custom_field2 and writes
        /// HR_COMPETENCY_APPRAISAL_T rows, with the first part of each item stored as
        /// COMPETENCY_LIST_ID.
        /// </summary>
        public void SaveCompetencyRatings(SaveDataModel record, OracleCommand command)
        {
            string SYSDATE = DBSyntax.GetSysdateSyntax();
            string ORG_ID = base.GetColumnValue(record, "ORG_ID");
            string USER_ID = base.GetColumnValue(record, "USER_ID");
            string EMPLOYEE_PLAN_ID = base.GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            DeleteCompetencyRatings(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, command);
            if (!string.IsNullOrEmpty(record.custom_field2))
            {
                string[] myObjRating = DBServiceChildMultiraterFeedback.SplitRatings(record.custom_field2, StringSplitOptions.None);
                if (myObjRating != null && myObjRating.Length > 0)
                {
                    foreach (string myRating in myObjRating)
                    {
                        var myRatingArr = myRating.Split(new[] { '|' }, 3);
                        var insertSql = "insert into HR_COMPETENCY_APPRAISAL_T ";

                        insertSql += " (ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,COMPETENCY_LIST_ID,RATING,EMPLOYEE_COMMENT,CREATED_BY,CREATION_DATE) ";
                        insertSql += " values ( ";
                        insertSql += "'" + Quote(ORG_ID) + "'";
                        insertSql += ",'" + Quote(USER_ID) + "'";
                        insertSql += ",'" + Quote(EMPLOYEE_PLAN_ID) + "'";
                        insertSql += ",'" + Quote(myRatingArr[0]) + "'";
                        insertSql += ",'" + Quote(myRatingArr[1]) + "'";
                        insertSql += ",'" + myRatingArr[2].Replace("'", "''") + "'";
                        insertSql += ", '" + UserGlobals.GetUserName() + "'";
                        insertSql += ", " + SYSDATE;
                        insertSql += ")";
                        DB.ExecuteDML(insertSql, command);
                    }
                }
            }
        }
        /// <summary>
        /// Removes all objective ratings for the org/user/plan, so SaveObjectivesRatings can
        /// reinsert them without duplicates.
        /// </summary>
        public void DeleteObjectiveRatings(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID, OracleCommand command)
        {
            string deleteSql = "delete from HR_OBJECTIVES_APPRAISAL_T where ORG_ID='" + Quote(ORG_ID) + "' AND USER_ID='" + Quote(USER_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "'";
            DB.ExecuteDML(deleteSql, command);
        }
        /// <summary>
        /// Removes all competency ratings for the org/user/plan, ahead of the reinsert in
        /// SaveCompetencyRatings.
        /// </summary>
        public void DeleteCompetencyRatings(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID, OracleCommand command)
        {
            string deleteSql = "delete from HR_COMPETENCY_APPRAISAL_T where ORG_ID='" + Quote(ORG_ID) + "' AND USER_ID='" + Quote(USER_ID) + "' AND EMPLOYEE_PLAN_ID='" + Quote(EMPLOYEE_PLAN_ID) + "'";
            DB.ExecuteDML(deleteSql, command);
        }

        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
