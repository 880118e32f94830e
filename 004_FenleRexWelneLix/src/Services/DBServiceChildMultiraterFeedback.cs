/*
 * Stores a multirater's ratings of an employee's objectives and competencies when the feedback
 * record is inserted or updated. Each save method first checks that the four key columns are
 * numbers and deletes this rater's existing rows for the plan. It then inserts one row per item
 * from custom_field1 for objectives or custom_field2 for competencies. SplitRatings unpacks those
 * fields, and DBServiceChildManagerAppraisal also uses it.
 */
using System;
using System.Globalization;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMultiraterFeedback : DBService
    {
        public override void BeforeSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            SaveObjectiveRatings(record, command);
            SaveCompetencyRatings(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            SaveObjectiveRatings(record, command);
            SaveCompetencyRatings(record, command);
        }

        /// <summary>
        /// This is set once when the service is constructed, so every insert made by one instance
        /// shares the same date expression.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();

        /// <summary>
        /// Returns the input unchanged once it parses as a decimal in the invariant culture, so
        /// callers can put it into SQL without quotes. NumberStyles.Float also accepts a sign, a
        /// decimal point, an exponent and surrounding spaces, so "12" and "1e3" pass. "12;" and
        /// null throw ArgumentException.
        /// </summary>
        private static string SqlNumber(String value)
        {
            decimal parsed;
            if (!Decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                throw new ArgumentException("Expected a numeric value.");
            return value;
        }

        /// <summary>
        /// Items are id|rating|comment, separated by '/'. A part without its own three fields is the
        /// rest of the previous comment, which held a '/'; with RemoveEmptyEntries, empty parts (a
        /// trailing '/') are dropped. The self, manager and multirater appraisals all split this way.
        /// </summary>
        internal static String[] SplitRatings(String value, StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries)
        {
            var items = new System.Collections.Generic.List<String>();
            foreach (String part in value.Split(new[] { '/' }, options))
            {
                // "1|3|ok/ but late/2|4|fine" splits into "1|3|ok", " but late" and "2|4|fine".
                // The middle part has one field, so it joins the previous item, giving "1|3|ok/
                // but late" and "2|4|fine". A first part is always kept, whatever its field count.
                if (items.Count > 0 && part.Split('|').Length < 3)
                    items[items.Count - 1] += "/" + part;
                else
                    items.Add(part);
            }
            return items.ToArray();
        }

        public void SaveObjectiveRatings(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            String ORG_ID = SqlNumber(GetColumnValue(record, "ORG_ID"));
            String EMPLOYEE_PLAN_ID = SqlNumber(GetColumnValue(record, "EMPLOYEE_PLAN_ID"));
            String USER_ID = SqlNumber(GetColumnValue(record, "USER_ID"));
            String MULTIRATOR_ID = SqlNumber(GetColumnValue(record, "MULTIRATOR_ID"));

            // All four keys have passed SqlNumber, which is why they are concatenated unquoted.
            String _Del = "DELETE FROM HR_OBJECTIVE_MULTIRATOR_T WHERE ORG_ID="+ ORG_ID + " AND EMPLOYEE_PLAN_ID="+ EMPLOYEE_PLAN_ID + " AND USER_ID=" + USER_ID + " AND MULTIRATOR_ID=" + MULTIRATOR_ID;
            DB.ExecuteDML(_Del, command);

            // The delete above has already run, so an empty field leaves this rater with no
            // objective rows for the plan.
            if (!String.IsNullOrEmpty(record.custom_field1))
            {
                String[] objarr = SplitRatings(record.custom_field1);
                if (objarr != null && objarr.Length > 0)
                {
                    foreach (String item in objarr)
                    {
                        // The limit of 3 keeps any '|' in the comment as part of rating[2].
                        String[] rating = item.Split(new[] { '|' }, 3);

                        String query = "INSERT INTO HR_OBJECTIVE_MULTIRATOR_T(ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,OBJECTIVE_ID,MULTIRATOR_ID,MULTIRATOR_COMMENT,MULTIRATOR_RATING,CREATED_BY,CREATION_DATE)" + 
                        "VALUES( "    ;
                        query += ORG_ID;
                        query += "," + USER_ID;
                        query += "," + EMPLOYEE_PLAN_ID;
                        // A non-numeric id or rating throws here, after the delete and any earlier
                        // inserts have already run on the command.
                        query += "," + SqlNumber(rating[0]);
                        query += "," + MULTIRATOR_ID;
                        // This column list puts the comment before the rating, so rating[2] is
                        // written before rating[1].
                        query += ",'" + rating[2].Replace("'", "''") + "'";
                        query += "," + SqlNumber(rating[1]);
                        query += ", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                        query += ", " + DateNow + "";
                        query += ")";

                        DB.ExecuteDML(query, command);
                    }

                }
            }
        }
        public void SaveCompetencyRatings(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            // Works like SaveObjectiveRatings, with the competency table and custom_field2.
            String ORG_ID = SqlNumber(GetColumnValue(record, "ORG_ID"));
            String EMPLOYEE_PLAN_ID = SqlNumber(GetColumnValue(record, "EMPLOYEE_PLAN_ID"));
            String USER_ID = SqlNumber(GetColumnValue(record, "USER_ID"));
            String MULTIRATOR_ID = SqlNumber(GetColumnValue(record, "MULTIRATOR_ID"));


            String _Del = "DELETE FROM HR_COMPETENCY_MULTIRATOR_T WHERE ORG_ID="+ ORG_ID + " AND EMPLOYEE_PLAN_ID="+ EMPLOYEE_PLAN_ID + " AND USER_ID=" + USER_ID + " AND MULTIRATOR_ID=" + MULTIRATOR_ID;
            DB.ExecuteDML(_Del, command);

            if (!String.IsNullOrEmpty(record.custom_field2))
            {
                String[] objarr = SplitRatings(record.custom_field2);
                if (objarr != null && objarr.Length > 0)
                {
                    foreach (String item in objarr)
                    {
                        // The split is the same as for objectives, and rating[0] goes to
                        // COMPETENCY_LIST_ID.
                        String[] rating = item.Split(new[] { '|' }, 3);

                        String query = "insert into HR_COMPETENCY_MULTIRATOR_T ";
                        query += " (ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,COMPETENCY_LIST_ID,MULTIRATOR_ID,MULTIRATOR_COMMENT,MULTIRATOR_RATING,CREATED_BY,CREATION_DATE) ";
                        query += " values ( ";
                        query += ORG_ID;
                        query += "," + USER_ID;
                        query += "," + EMPLOYEE_PLAN_ID;
                        query += "," + SqlNumber(rating[0]);
                        query += "," + MULTIRATOR_ID;
                        query += ",'" + rating[2].Replace("'", "''") + "'";
                        query += "," + SqlNumber(rating[1]);
                        query += ", '" + FenleRex.BelvaVia.Utils.UserGlobals.GetUserName() + "'";
                        query += ", " + DateNow + "";
                        query += ")";

                        DB.ExecuteDML(query, command);
                    }
                }
            }
        }
    }
}
