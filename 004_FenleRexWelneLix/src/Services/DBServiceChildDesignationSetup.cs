/*
 * Keeps each designation name and level pair unique within an org in AM_DESIGNATION_T. Inserts are
 * checked against every row, while updates pass DESIGNATION_ID so the row being edited is left out
 * of the search. A match throws a CustomException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildDesignationSetup : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            //CHECK WHETHER SAME DESIGNATION OR NOT FOR SAME ORG
            string ORG_ID = this.GetColumnValue(record, "ORG_ID");
            string DESIGNATION_NAME = this.GetColumnValue(record, "DESIGNATION_NAME");
            string DESIGNATION_LEVEL = this.GetColumnValue(record, "DESIGNATION_LEVEL");
            // No DESIGNATION_ID is passed, so any existing row with this name and level rejects
            // the insert.
            CheckRecordToValue(ORG_ID, DESIGNATION_NAME, DESIGNATION_LEVEL, command);

        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            //CHECK WHETHER SAME DESIGNATION OR NOT FOR SAME ORG
            string ORG_ID = this.GetColumnValue(record, "ORG_ID");
            string DESIGNATION_NAME = this.GetColumnValue(record, "DESIGNATION_NAME");
            string DESIGNATION_LEVEL = this.GetColumnValue(record, "DESIGNATION_LEVEL");
            string DESIGNATION_ID = this.GetColumnValue(record, "DESIGNATION_ID");
            // Example: saving designation 5 unchanged finds only itself, which is excluded, so it
            // passes. If designation 7 already has the same name and level, the update throws.
            CheckRecordToValue(ORG_ID, DESIGNATION_NAME, DESIGNATION_LEVEL, command, DESIGNATION_ID);
        }

        /// <summary>
        /// DESIGNATION_ID defaults to null, which makes the check behave as an insert check.
        /// </summary>
        public void CheckRecordToValue(string ORG_ID, string DESIGNATION_NAME, string DESIGNATION_LEVEL, OracleCommand command,string DESIGNATION_ID = null)
        {
            StringBuilder sSql = new StringBuilder("SELECT DESIGNATION_ID,DESIGNATION_NAME,DESIGNATION_LEVEL FROM AM_DESIGNATION_T WHERE ORG_ID = :ORG_ID");
            // The values are compared exactly as stored, and Oracle compares strings
            // case-sensitively by default, so "Manager" and "manager" are different.
            sSql.Append(" AND DESIGNATION_NAME =:DESIGNATION_NAME")
                .Append(" AND DESIGNATION_LEVEL = :DESIGNATION_LEVEL");
            List<OracleParameter> param = new List<OracleParameter> { new OracleParameter("ORG_ID", ORG_ID),
                                                                      new OracleParameter("DESIGNATION_NAME", DESIGNATION_NAME),
                                                                      new OracleParameter("DESIGNATION_LEVEL", DESIGNATION_LEVEL) };

            // An empty DESIGNATION_ID is also treated as an insert, so no row is excluded.
            if (!string.IsNullOrEmpty(DESIGNATION_ID))
            {
                sSql.Append(" AND DESIGNATION_ID <> :DESIGNATION_ID");
                param.Add(new OracleParameter("DESIGNATION_ID", DESIGNATION_ID));
            }

            // The query runs on the caller's command.
            DataTable Dt = DB.ExecuteQuery(sSql.ToString(), param.ToArray(), command);
            if (Dt.Rows.Count > 0)
            {
                
                    throw new FenleRex.DordaTia.Utils.CustomException("Same Designation And Level Already Exits !");
                
            }

        }

    }
}
