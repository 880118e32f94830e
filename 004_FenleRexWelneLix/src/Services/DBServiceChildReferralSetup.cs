/*
 * After a referral record is saved, copies the person's name, email, CNIC, father's name and
 * mobile into a new CANDIDATE row for the same ORG_ID, with CANDIDATE_SOURCE set to 'R'.
 * BeforeSave only writes a console line. AfterSave first works out the next candidate number for
 * the organization and then inserts through the caller's command. Quote doubles single quotes so
 * each value fits inside its SQL literal.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildReferralSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            Console.WriteLine("Calling Before save");
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string FIRST_NAME = base.GetColumnValue(record, "FIRST_NAME");
            string MIDDLE_NAME = base.GetColumnValue(record, "MIDDLE_NAME");
            string LAST_NAME = base.GetColumnValue(record, "LAST_NAME");
            string EMAIL = base.GetColumnValue(record, "EMAIL");
            string CNIC = base.GetColumnValue(record, "CNIC");
            string FATHER_NAME = base.GetColumnValue(record, "FATHER_NAME");
            string MOBILE = base.GetColumnValue(record, "MOBILE");
            string orgId = GetColumnValue(record, "ORG_ID");

            //autogenerate CANDIDATE_ID
            string s = @"select " + DBSyntax.IsNull("max(CANDIDATE_ID)", "0") + "+1 FROM CANDIDATE WHERE ORG_ID='" + Quote(orgId) + "'";//here +1 is the increment, ie ,by how many we want to increment by.
            // The aggregate returns exactly one row. If the highest CANDIDATE_ID for the org is
            // 41, the result is 42. An org with no candidates gets 0+1 = 1.
            Int32 CANDIDATE_ID = Convert.ToInt32(DB.ExecuteQuery(s).Rows[0][0].ToString());

            string sql = "insert into CANDIDATE(ORG_ID,CANDIDATE_ID,FIRSTNAME,MIDDLE_NAME,LAST_NAME,PERSNL_EMAIL,CNIC,FATHER_NAME,PERSNL_CELL,CANDIDATE_SOURCE,CREATED_BY,CREATION_DATE)";
            sql += "values('" + Quote(orgId) + "','" + CANDIDATE_ID.ToString() + "','" + Quote(FIRST_NAME) + "','" + Quote(MIDDLE_NAME) + "','" + Quote(LAST_NAME) + "','" + Quote(EMAIL) + "','" + Quote(CNIC) + "','" + Quote(FATHER_NAME) + "','" + Quote(MOBILE) + "','R',";
            // CREATED_BY comes from the base user name, and CREATION_DATE uses the database's
            // sysdate syntax.
            sql += "'" + base.GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")";
            DB.ExecuteDML(sql, command);
        }

        private static string Quote(string value)
        {
            // A null value stays null, and C# concatenation turns it into '' in the SQL. For
            // example, "O'Neil" becomes "O''Neil".
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
