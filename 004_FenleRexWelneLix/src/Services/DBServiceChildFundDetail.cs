/*
 * Keeps IL_FUND_PRICE_HISTORY_T to one entry per organisation, fund and transaction date. The same
 * ValidateTransactionDate check runs before both insert and update, and throws CustomException
 * naming the clashing date.
 */
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Services.CyveNo;
using System;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using System.Text;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildFundDetail : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateTransactionDate(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateTransactionDate(record, command);
        }

        /// <summary>
        /// The stored date is rendered with TO_CHAR in the shared day-month-year format and
        /// compared as text. This means the record's TRANSACTION_DATE must use that same format,
        /// and the stored time of day plays no part. SERIAL_NO != :SERIAL_NO excludes the row being
        /// edited, so an update that keeps its date passes.
        /// </summary>
        public void ValidateTransactionDate(SaveDataModel record, OracleCommand command)
        {
            string ORG_ID = GetColumnValue(record, "ORG_ID");
            string FUND_CODE = GetColumnValue(record, "FUND_CODE");
            string TRANSACTION_DATE = GetColumnValue(record, "TRANSACTION_DATE");
            string SERIAL_NO = GetColumnValue(record, "SERIAL_NO");

            var SQL = new StringBuilder($"select count(*) from IL_FUND_PRICE_HISTORY_T WHERE ORG_ID=:ORG_ID AND FUND_CODE=:FUND_CODE" +
                $"\r\n             AND TO_CHAR(TRANSACTION_DATE,'{DateFormats.DD_MM_YYYY}')=:TRANSACTION_DATE and SERIAL_NO!=:SERIAL_NO");
            OracleParameter[] parameters = new OracleParameter[4]
                {
                    new OracleParameter("ORG_ID", ORG_ID),
                    new OracleParameter("FUND_CODE", FUND_CODE),
                    new OracleParameter("TRANSACTION_DATE", TRANSACTION_DATE),
                    new OracleParameter("SERIAL_NO", SERIAL_NO)
                };
            // The single count cell is parsed, and any value above zero means another entry
            // already holds that date.
            if (Convert.ToInt32(DB.ExecuteQuery(SQL.ToString(), parameters, command).Rows[0][0].ToString()) > 0)
                throw new CustomException($"Transaction Date '{TRANSACTION_DATE}' Already added");
        }

    }
}
