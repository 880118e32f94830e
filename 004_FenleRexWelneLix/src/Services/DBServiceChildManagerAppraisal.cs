/*
 * Stores a manager's appraisal of an employee's plan each time the appraisal record is inserted or
 * updated. Objectives and competencies go to two separate tables. Each save method first deletes
 * every row for the org, user, plan and manager. It then inserts one row per item from a packed
 * field: custom_field1 for objectives and custom_field2 for competencies. Items are unpacked with
 * DBServiceChildMultiraterFeedback.SplitRatings into id|rating|comment, and every statement runs
 * on the caller's command. Because of the delete, each save replaces the whole set, so items
 * dropped from the field are gone and resent items are not stored twice.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildManagerAppraisal : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            SaveManagerObjectivesRatings(record, command);
            SaveManagerCompetencyRatings(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            SaveManagerObjectivesRatings(record, command);
            SaveManagerCompetencyRatings(record, command);
        }
        public void SaveManagerObjectivesRatings(SaveDataModel record,Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // This text is appended unquoted as the CREATION_DATE value, so it has to be an SQL
            // expression rather than a quoted literal.
            String current_Time = DBSyntax.GetSysdateSyntax();

            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String USER_ID = GetColumnValue(record, "USER_ID");
            String EMPLOYEE_PLAN_ID = GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            String MANAGER_ID = GetColumnValue(record, "MANAGER_ID");

            // The delete runs even when custom_field1 is empty, so an empty field clears all of
            // this manager's objective ratings for the plan.
            DeleteManagerObjRatings(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, MANAGER_ID, command);
            if (!String.IsNullOrEmpty(record.custom_field1))
            {
                String[] objarr = DBServiceChildMultiraterFeedback.SplitRatings(record.custom_field1);
                if (objarr != null && objarr.Length > 0)
                {
                    foreach (String item in objarr)
                    {
                        // The limit of 3 keeps any '|' inside the comment, so "7|4|good|clear"
                        // gives ["7","4","good|clear"]. A first item with fewer than two '|' makes
                        // rating[2] throw.
                        String[] rating = item.Split(new[] { '|' }, 3);

                        String query = "insert into HR_OBJ_MANAGER_APPRAISAL_T ";
                        query += " (ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,OBJECTIVE_ID,MANAGER_ID,MANAGER_RATING,MANAGER_COMMENT,CREATED_BY,CREATION_DATE) ";
                        query += " values ( ";
                        query += SqlLiteral(ORG_ID);
                        query += "," + SqlLiteral(USER_ID);
                        query += "," + SqlLiteral(EMPLOYEE_PLAN_ID);
                        query += "," + SqlLiteral(rating[0]);
                        query += "," + SqlLiteral(MANAGER_ID);
                        query += "," + SqlLiteral(rating[1]);
                        // The comment's single quotes are doubled, so it's fine becomes 'it''s
                        // fine'.
                        query += ",'" + rating[2].Replace("'", "''") + "'";
                        // CREATED_BY takes whatever UserGlobals.GetUserName returns.
                        query += ", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                        query += ", " + current_Time + "";
                        query += ")";

                        DB.ExecuteDML(query, command);
                    }
                }
            }
        }
        public void SaveManagerCompetencyRatings(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String current_Time = DBSyntax.GetSysdateSyntax();
            String ORG_ID = GetColumnValue(record, "ORG_ID");
            String USER_ID = GetColumnValue(record, "USER_ID");
            String EMPLOYEE_PLAN_ID = GetColumnValue(record, "EMPLOYEE_PLAN_ID");
            String MANAGER_ID = GetColumnValue(record, "MANAGER_ID");

            // As with objectives, the delete runs whether or not custom_field2 has items.
            DeleteManagerComRatings(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, MANAGER_ID, command);
            if (!String.IsNullOrEmpty(record.custom_field2))
            {
                String[] objarr = DBServiceChildMultiraterFeedback.SplitRatings(record.custom_field2);
                if (objarr != null && objarr.Length > 0)
                {
                    foreach (String item in objarr)
                    {
                        // The split is the same as for objectives: id, then rating, then a comment
                        // that may itself contain '|'.
                        String[] rating = item.Split(new[] { '|' }, 3);

                        String query = "insert into HR_COMP_MANAGER_APPRAISAL_T ";
                        query += " (ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,MANAGER_ID,COMPETENCY_LIST_ID,MANAGER_RATING,MANAGER_COMMENT,CREATED_BY,CREATION_DATE) ";
                        query += " values ( ";
                        query += SqlLiteral(ORG_ID);
                        query += "," + SqlLiteral(USER_ID);
                        query += "," + SqlLiteral(EMPLOYEE_PLAN_ID);
                        query += "," + SqlLiteral(MANAGER_ID);
                        // In this column list MANAGER_ID comes before COMPETENCY_LIST_ID, so
                        // rating[0] is the fifth value here, not the fourth.
                        query += "," + SqlLiteral(rating[0]);
                        query += "," + SqlLiteral(rating[1]);
                        query += ",'" + rating[2].Replace("'", "''") + "'";
                        query += ", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                        query += ", " + current_Time + "";
                        query += ")";

                        DB.ExecuteDML(query, command);
                    }
                }
            }
        }
        /// <summary>
        /// Removes all objective rows for this manager on this employee plan. It runs before each
        /// batch of inserts.
        /// </summary>
        public void DeleteManagerObjRatings(String ORG_ID,String USER_ID,String EMPLOYEE_PLAN_ID,String MANAGER_ID,Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String Query = "delete from HR_OBJ_MANAGER_APPRAISAL_T\t where ORG_ID=" + SqlLiteral(ORG_ID) + " AND USER_ID=" + SqlLiteral(USER_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlLiteral(EMPLOYEE_PLAN_ID) + " AND MANAGER_ID=" + SqlLiteral(MANAGER_ID) + "";

            DB.ExecuteDML(Query, command);
        }
        /// <summary>
        /// Does the same as DeleteManagerObjRatings, for the competency table.
        /// </summary>
        public void DeleteManagerComRatings(String ORG_ID, String USER_ID, String EMPLOYEE_PLAN_ID, String MANAGER_ID, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String Query = "delete from HR_COMP_MANAGER_APPRAISAL_T where ORG_ID=" + SqlLiteral(ORG_ID) + " AND USER_ID=" + SqlLiteral(USER_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlLiteral(EMPLOYEE_PLAN_ID) + " AND MANAGER_ID=" + SqlLiteral(MANAGER_ID) + "";

            DB.ExecuteDML(Query, command);
        }
        /// <summary>
        /// Wraps SqlText.Literal's output in single quotes. Every key and id value in this class
        /// passes through it.
        /// </summary>
        private static String SqlLiteral(String value)
        {
            return "'" + SqlText.Literal(value) + "'";
        }
    }
}
