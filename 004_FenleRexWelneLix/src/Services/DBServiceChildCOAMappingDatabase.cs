/*
 * Blocks deleting a chart-of-accounts mapping row while any row in financial_statement_stage2
 * still carries the same COA_CODE and MAPPING_KEY, raising a CustomException that stops the
 * delete.
 */
using System;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services {
    public class DBServiceChildCOAMappingDatabase : DBService {

        public override void BeforeDelete(SaveDataModel record, OracleCommand command) {
            string qry = "select * from financial_statement_stage2 ";
            qry = qry + " where COA_CODE='" + EscapeSqlValue(GetColumnValue(record, "COA_CODE")) + "' ";
            qry = qry + " and MAPPING_KEY='" + EscapeSqlValue(GetColumnValue(record, "MAPPING_KEY")) + "' ";
            DataTable dt = DB.ExecuteQuery(qry, command);
            if (dt.Rows.Count > 0) {
                throw new CustomException("Record Exists in Stage2. Unable to Delete This Record. ");
            }
        }

        /// <summary>
        /// Doubles each single quote, so a value such as a'b becomes a''b and stays inside its
        /// quoted literal; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
