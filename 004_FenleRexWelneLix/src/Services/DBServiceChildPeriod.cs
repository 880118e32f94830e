/*
 * Enforces period rules on GL_PERIOD_SETUP_T before a save or update, keyed by ORG_ID and
 * BRANCH_ID. A frozen period needs a FREEZE_DATE inside its FROM_DATE to TO_DATE range and must be
 * the only frozen period in the branch. An open period may have at most one other open period in
 * its fiscal year. On update, setting STATUS to C or N is refused while GL_VOUCHER_HEADER_T or
 * GL_ADVICE_HEADER_T holds a document in the period's date range with status D or V. All queries
 * run through the caller's OracleCommand, and each failure throws CustomException.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Utils;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPeriod: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled for the quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// The record's own PERIOND_NUMBER is left out, so this counts other open periods in the
        /// same fiscal year, org and branch. With two others already open the count is 2 and it
        /// throws; with one other it is 1 and passes.
        /// </summary>
        public void CheckOpenPeriods(SaveDataModel record, OracleCommand command)
        {
            string query = "select count(*) COUNTER  from GL_PERIOD_SETUP_T  ";
            query += " where Status = 'O'  ";
            query += " and FISCAL_YEAR= '" + SqlValue(record, "FISCAL_YEAR") + "'   ";
            query += " and ORG_ID ='" + SqlValue(record, "ORG_ID") + "'  ";
            query += " AND BRANCH_ID ='" + SqlValue(record, "BRANCH_ID") + "'";
            query += " AND PERIOND_NUMBER <>'" + SqlValue(record, "PERIOND_NUMBER") + "'";

            DataTable dataTable = DB.ExecuteQuery(query, command);
            // The count is read through the COUNTER alias given in the select.
            if (int.Parse(dataTable.Rows[0]["COUNTER"].ToString()) >= 2)
            {
                throw new CustomException("Only two periods can be opened in same fiscal year");

            }
        }
        /// <summary>
        /// With UpdateMode true, the row with the record's own PERIOND_NUMBER and FISCAL_YEAR is
        /// left out, so re-saving an already frozen period does not clash with itself. In save
        /// mode, every frozen row in the branch counts, across all fiscal years.
        /// </summary>
        public void CheckFreezePeriods(SaveDataModel record, OracleCommand command, bool UpdateMode)
        {
            string query = "select *  from GL_PERIOD_SETUP_T  ";
            query += " where FREEZE_TAG = 'Y'  ";
            query += " and ORG_ID ='" + SqlValue(record, "ORG_ID") + "'  ";
            query += " AND BRANCH_ID ='" + SqlValue(record, "BRANCH_ID") + "'";
            if (UpdateMode)
                query += " and NOT (PERIOND_NUMBER = '" + SqlValue(record, "PERIOND_NUMBER") + "' AND FISCAL_YEAR = '" + SqlValue(record, "FISCAL_YEAR") + "')";


            DataTable dataTable = DB.ExecuteQuery(query, command);
            if (dataTable.Rows.Count > 0)
            {
                // Only the first returned row is named in the message, even when several frozen
                // rows are found.
                throw new CustomException("Only 1 period can be freezed in same branch, check Period No. " + dataTable.Rows[0]["PERIOND_NUMBER"].ToString() + " and year " + dataTable.Rows[0]["FISCAL_YEAR"].ToString());

            }
        }
        /// <summary>
        /// Both record dates are parsed with DateFormats.DD_MM_YYYY and voucher_date is truncated
        /// to the day, so vouchers dated on FROM_DATE or TO_DATE fall inside the inclusive range.
        /// Returns true once any row has VOUCHER_STATUS D or V.
        /// </summary>
        public bool UnPostedVouchersExists(SaveDataModel record, OracleCommand command)
        {
            string query = "SELECT voucher_No, VOUCHER_STATUS FROM GL_VOUCHER_HEADER_T  ";
            query += " where   ";
            query += " trunc(voucher_date) between to_DATE('" + SqlValue(record, "FROM_DATE") + "','" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + SqlValue(record, "TO_DATE") + "','" + DateFormats.DD_MM_YYYY + "')  ";
            query += " And ORG_ID ='" + SqlValue(record, "ORG_ID") + "'  ";
            query += " AND BRANCH_ID = '" + SqlValue(record, "BRANCH_ID") + "'";

            DataTable dataTable = DB.ExecuteQuery(query, command);
            int counter = 0;
            foreach (DataRow dr in dataTable.Rows)
            {
                if (dr["VOUCHER_STATUS"].ToString() == "D" || dr["VOUCHER_STATUS"].ToString() == "V")
                {
                    counter++;
                }
            }
            return counter > 0;

        }
        /// <summary>
        /// Same rule as UnPostedVouchersExists, applied to advices by ADVICE_DATE and
        /// ADVICE_STATUS.
        /// </summary>
        public bool UnPostedAdviceExists(SaveDataModel record, OracleCommand command)
        {
            string query = "SELECT ADVICE_NO, ADVICE_STATUS FROM GL_ADVICE_HEADER_T   ";
            query += " where   ";
            query += " trunc(advice_date) between to_date('" + SqlValue(record, "FROM_DATE") + "','" + DateFormats.DD_MM_YYYY + "') and TO_DATE('" + SqlValue(record, "TO_DATE") + "','" + DateFormats.DD_MM_YYYY + "')   ";
            query += " And ORG_ID ='" + SqlValue(record, "ORG_ID") + "'   ";
            query += " AND BRANCH_ID = '" + SqlValue(record, "BRANCH_ID") + "'";

            DataTable dataTable = DB.ExecuteQuery(query, command);
            int counter = 0;
            foreach (DataRow dr in dataTable.Rows)
            {
                if (dr["ADVICE_STATUS"].ToString() == "D" || dr["ADVICE_STATUS"].ToString() == "V")
                {
                    counter++;
                }
            }
            return counter > 0;

        }
        /// <summary>
        /// The STATUS comparisons exclude each other, so at most one of the open, closed and
        /// pending branches runs. The freeze check comes first and can run together with any of
        /// them.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            bool IsFreeze = ((string)GetColumnValue(record, "FREEZE_TAG")) == "Y";
            bool IsClosed = ((string)GetColumnValue(record, "STATUS")) == "C";
            bool IsOpen = ((string)GetColumnValue(record, "STATUS")) == "O";
            bool IsPending = ((string)GetColumnValue(record, "STATUS")) == "N";
            string FreezeDate = GetColumnValue(record, "FREEZE_DATE").ToString();

            if (IsFreeze)
            {
                if (String.IsNullOrEmpty(FreezeDate))
                {
                    throw new CustomException("Freeze Date Cannot Be Empty");
                }
                DateTime FreezeDt = FreezeDate.ToDateTime("dd/MM/yyyy").Value;
                // Dates are parsed as dd/MM/yyyy. The range test is inclusive: a freeze date equal
                // to FROM_DATE or TO_DATE passes, and one day outside either end throws.
                DateTime ToDate = ((string)GetColumnValue(record, "TO_DATE")).ToDateTime("dd/MM/yyyy").Value;
                DateTime FromDate = ((string)GetColumnValue(record, "FROM_DATE")).ToDateTime("dd/MM/yyyy").Value;

                if (FreezeDt < FromDate || FreezeDt > ToDate)
                {
                    throw new CustomException("Freeze Date must in Between From and To Date");
                }
                // Runs after the date test, so an out-of-range date is reported before a clash
                // with another frozen period.
                CheckFreezePeriods(record, command, true);
            }
            if (IsOpen)
                CheckOpenPeriods(record, command);
            if (IsClosed)
            {
                // Closing and reverting to N use the same voucher and advice test and differ only
                // in their messages.
                bool UnPostedVouchers = UnPostedVouchersExists(record, command);
                bool UnPostedAdvice = UnPostedAdviceExists(record, command);
                if (UnPostedVouchers || UnPostedAdvice)
                    throw new CustomException("Period Cannot be closed because unposted vouchers/advices found");

            }
            if (IsPending)
            {
                bool UnPostedVouchers = UnPostedVouchersExists(record, command);
                bool UnPostedAdvice = UnPostedAdviceExists(record, command);
                if (UnPostedVouchers || UnPostedAdvice)
                    throw new CustomException("Period cannot be reverted  to Not Start because vouchers exist in the period");

            }
        }
        /// <summary>
        /// Runs the same freeze and open checks as BeforeUpdate, with CheckFreezePeriods in save
        /// mode and without the closed and pending document checks.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            bool IsOpen = ((string)GetColumnValue(record, "STATUS")) == "O";
            bool IsFreeze = ((string)GetColumnValue(record, "FREEZE_TAG")) == "Y";

            string FreezeDate = GetColumnValue(record, "FREEZE_DATE").ToString();

            if (IsFreeze)
            {
                if (String.IsNullOrEmpty(FreezeDate))
                {
                    throw new CustomException("Freeze Date Cannot Be Empty");
                }
                DateTime FreezeDt = FreezeDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime ToDate = ((string)GetColumnValue(record, "TO_DATE")).ToDateTime("dd/MM/yyyy").Value;
                DateTime FromDate = ((string)GetColumnValue(record, "FROM_DATE")).ToDateTime("dd/MM/yyyy").Value;

                if (FreezeDt < FromDate || FreezeDt > ToDate)
                {
                    throw new CustomException("Freeze Date must in Between From and To Date");
                }
                CheckFreezePeriods(record, command, false);
            }

            if (IsOpen)
                CheckOpenPeriods(record, command);
           
        }
    }
}
