/*
 * Keeps a rule group's detail rows in step with the list submitted with it. After the group row is
 * saved, every GLAS_RULE_GROUPSDTL_T row for its org, transaction type and group code is deleted.
 * Then one row is inserted per entry in MappingValues1, so the stored details end up matching the
 * list exactly.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.BelvaVia.Utils;
using System;
using System.Dynamic;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAutomationEngineAttribute : DBService
    {

        /// <summary>
        /// The delete runs before the inserts and on the same command, so details that are no
        /// longer listed disappear and kept ones are recreated with a fresh creation date.
        /// </summary>
        public void SaveGroupDetail(SaveDataModel record, OracleCommand command)
        {
            
            // SQL text for the database's current date, spliced into each insert rather than
            // evaluated here.
            string DateNow = DBSyntax.GetSysdateSyntax();

            string query = "delete from GLAS_RULE_GROUPSDTL_T where ";
            query = query + " ORG_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + " ";
            query = query + " and  TRANSACTION_TYPE=" + SqlText(base.GetColumnValue(record, "TRANSACTION_TYPE")) + " ";
            query = query + " and  GROUP_CODE=" + SqlText(base.GetColumnValue(record, "GROUP_CODE")) + " ";
            DB.ExecuteDML(query, command);

            var ACCOUNT_CODE = record.MappingValues1;
            // A null or empty list still leaves the delete in effect, so the group ends with no
            // detail rows.
            if (ACCOUNT_CODE != null && ACCOUNT_CODE.Length != 0)
            {
                for (int i = 0; i < ACCOUNT_CODE.Length; i++)
                {

                    query = "insert into GLAS_RULE_GROUPSDTL_T (";
                    query += "ORG_ID";
                    query += ",TRANSACTION_TYPE";
                    query += ",GROUP_CODE";
                    query += ",GROUP_DETAIL_CODE";
                    query += ",CREATION_DATE";
                    query += ",CREATED_BY";
                    query += ") values (";
                    query = query + SqlText(base.GetColumnValue(record, "ORG_ID"));
                    query = query + ", " + SqlText(base.GetColumnValue(record, "TRANSACTION_TYPE"));
                    query = query + ", " + SqlText(base.GetColumnValue(record, "GROUP_CODE"));
                    // Each array entry becomes one GROUP_DETAIL_CODE; repeated entries are not
                    // filtered out before inserting.
                    query = query + ", " + SqlText(ACCOUNT_CODE[i]);
                    query = query + ", " + DateNow;
                    query = query + ", '" + UserGlobals.GetUserName() + "'";
                    query += ")";

                    DB.ExecuteDML(query, command);
                }
            }

        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveGroupDetail(record, command);
        }

        /// <summary>
        /// Quotes a value for SQL text, doubling inner single quotes and treating null as an empty
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
      
    }
}
