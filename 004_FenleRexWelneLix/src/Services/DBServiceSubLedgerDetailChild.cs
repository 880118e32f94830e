/*
 * Handles effective-dated detail rows of a sub-ledger in GL_SUBLEDGER_ACC_DETAIL_T. Before an
 * insert, BeforeSave builds a where clause for the record's ORG_ID, SL_TYPE and SL_CODE and passes
 * it to EffectiveDateService.UpdateEndDateonPreviousRecord, together with SL_SR_NO as the ordering
 * column and the table name. PreviousEffectiveDate reads the end date of the latest other row as
 * text.
 */
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceSubLedgerDetailChild : DBService
    {

        /// <summary>
        /// Picks the row with the highest SL_SR_NO among rows of the same sub-ledger whose
        /// EFFECTIVE_START_DATE differs from the record's, and returns its end date formatted with
        /// DateFormats.DD_MON_YYYY_DASH. It returns an empty string when no such row exists or its
        /// end date is null.
        /// </summary>
        public string PreviousEffectiveDate(int Sr_num, SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("SL_TYPE", GetColumnValue(record, "SL_TYPE")), new OracleParameter("SL_CODE", GetColumnValue(record, "SL_CODE")), new OracleParameter("EFFECTIVE_START_DATE", GetColumnValue(record, "EFFECTIVE_START_DATE")) };

            string sql = "select to_char(EFFECTIVE_END_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_END_DATE   from GL_SUBLEDGER_ACC_DETAIL_T  ";
            sql += " Where  ";
            sql += " ORG_ID =:ORG_ID";
            sql += " AND SL_TYPE= :SL_TYPE  ";
            sql += " AND SL_CODE= :SL_CODE  ";
            sql += " AND EFFECTIVE_START_DATE<> :EFFECTIVE_START_DATE order by SL_SR_NO desc ";
            DataTable dt = DB.ExecuteQuery(sql, parameters, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["EFFECTIVE_END_DATE"].ToString() == "")
                { return ""; }
                else
                {
                    return dt.Rows[0][0].ToString();
                }
            }
            else
                return "";
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            int maxsr_num = record.MaxValue;
            // Values are inlined as quoted literals through ToSqlLiteral because the clause is
            // passed on as plain text, with no bind parameters attached.
            string whereParam = " where ORG_ID=" + ToSqlLiteral(GetColumnValue(record, "ORG_ID")) + " and SL_TYPE=" + ToSqlLiteral(GetColumnValue(record, "SL_TYPE")) + " and SL_CODE =" + ToSqlLiteral(GetColumnValue(record, "SL_CODE")) + " ";
            string ceilcolumn = "SL_SR_NO";
            string tableName = "GL_SUBLEDGER_ACC_DETAIL_T";

            EffectiveDateService des = new EffectiveDateService();
            des.UpdateEndDateonPreviousRecord(whereParam, ceilcolumn, tableName, record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
        }

        private static string ToSqlLiteral(string value)
        {
            // Null becomes an empty literal, and each single quote is doubled so the value stays
            // inside one literal: AB'C becomes 'AB''C'.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }
    }
}
