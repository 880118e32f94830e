/*
 * Guards the save and update of advice headers. Both hooks look up the fiscal year whose period in
 * GL_PERIOD_SETUP_T contains ADVICE_DATE and reject the record if it differs from FISCAL_YEAR.
 * They then pass the date through AdviceHeaderUtility.GetFreezedPeriodDate and require the period
 * to be open through PeriodSetupService. On insert, the adjusted date is written back and a new
 * ADVICE_NO is assigned. On update, the amount must not be negative and the advice month and year
 * must match those already stored.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Models;

using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAdviceHeader : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {

            // Key values are read once into a model shared by the period checks and the number
            // generator; Convert.ToInt32 throws if ORG_ID or BRANCH_ID is not an integer.
            AdviceHeaderModel Model_ADVICE_HEADER = new AdviceHeaderModel
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                ADVICE_TYPE = GetColumnValue(record, "ADVICE_TYPE"),
                FISCAL_YEAR = GetColumnValue(record, "FISCAL_YEAR")
            };

            String fyear = "";
            String date = GetColumnValue(record, "ADVICE_DATE");
            // Single quotes in the date are doubled so it stays one SQL literal; the period lookup
            // is filtered by organisation only, not by branch.
            String fiscalyear = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE('" + (date ?? "").Replace("'", "''") + "','"+ DateFormats.DD_MM_YYYY+ "')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=" + Model_ADVICE_HEADER.ORG_ID.ToString();
            DataTable dtFiscalYear = DB.ExecuteQuery(fiscalyear, command);
            if (dtFiscalYear.Rows.Count > 0)
            {
                fyear = dtFiscalYear.Rows[0]["FISCAL_YEAR"].ToString();
            }

            // When no period covers the date, fyear stays empty, so a record with a fiscal year
            // set is rejected.
            if (fyear != Model_ADVICE_HEADER.FISCAL_YEAR)
            {

                throw new CustomException("Fiscal Year and Advice date fiscal year are not same");
            }

            string adviceLockDateCheck = AdviceHeaderUtility.GetFreezedPeriodDate(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, GetColumnValue(record, "ADVICE_DATE"), command);
            // The date returned by GetFreezedPeriodDate replaces ADVICE_DATE, so the open-period
            // check and the stored header both use that value.
            SetColumnValue(record, "ADVICE_DATE", adviceLockDateCheck);

            PeriodSetupService.CheckForPeriodOpenFinancials(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, adviceLockDateCheck, command);

            // The number is assigned last, only after every check has passed.
            SetColumnValue(record, "ADVICE_NO", AdviceHeaderUtility.GetNewDocNo(Model_ADVICE_HEADER, command));
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {

            AdviceHeaderModel Model_ADVICE_HEADER = new AdviceHeaderModel
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                ADVICE_TYPE = GetColumnValue(record, "ADVICE_TYPE"),
                FISCAL_YEAR = GetColumnValue(record, "FISCAL_YEAR")
            };

            String fyear = "";
            String date = GetColumnValue(record, "ADVICE_DATE");
            String fiscalyear = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE('" + (date ?? "").Replace("'", "''") + "','"+ DateFormats.DD_MM_YYYY+ "')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=" + Model_ADVICE_HEADER.ORG_ID.ToString();
            DataTable dtFiscalYear = DB.ExecuteQuery(fiscalyear, command);
            if (dtFiscalYear.Rows.Count > 0)
            {
                fyear = dtFiscalYear.Rows[0]["FISCAL_YEAR"].ToString();
            }

            if (fyear != Model_ADVICE_HEADER.FISCAL_YEAR)
            {

                throw new CustomException("Fiscal Year and Advice date fiscal year are not same");
            }

            // float.Parse uses the current culture and throws on a non-numeric amount; zero is
            // allowed.
            if (float.Parse(GetColumnValue(record, "ADVICE_AMOUNT")) < 0)
            {
                throw new CustomException("Advice Amount cannot be negative");
            }

            // Unlike BeforeSave, the returned date is used only for the open-period check and is
            // not written back to ADVICE_DATE.
            string adviceLockDateCheck = AdviceHeaderUtility.GetFreezedPeriodDate(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, GetColumnValue(record, "ADVICE_DATE"), command);

            PeriodSetupService.CheckForPeriodOpenFinancials(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, adviceLockDateCheck, command);

            #region Validate Header And Detail AMOunt
            // Have to check weather advice month and det month is same. only then can we proceed to update!
            string date2 = (GetColumnValue(record, "ADVICE_DATE"));
            // ADVICE_DATE is split on '/' and read as day/month/year, so parts 1 and 2 are the
            // month and the year; a date without two slashes throws IndexOutOfRangeException.
            String[] rec = date2.Split('/');
            string UpdateMonth = rec[1];
            string UpdateYear = rec[2];

            // record.ExtraClause is appended after the table name to select the stored header.
            // TO_CHAR returns a four-digit year and a two-digit month, and the comparison is
            // textual, so the incoming date must use the same widths to match.
            string Q = "SELECT to_char(ADVICE_DATE,'YYYY') V_YEAR, TO_CHAR(ADVICE_DATE,'MM') V_MONTH FROM GL_ADVICE_HEADER_T  " + record.ExtraClause;
            DataTable dt = DB.ExecuteQuery(Q, command);
            if (dt.Rows.Count > 0)
            {
                String montH = dt.Rows[0]["V_MONTH"].ToString();
                String yeaR = dt.Rows[0]["V_YEAR"].ToString();
                // The year is tested before the month, so a change to both reports only the year.
                if (yeaR != UpdateYear)
                    throw new CustomException("Advice Year Must Be Same!");
                else if (montH != UpdateMonth)
                    throw new CustomException("Advice Month Must Be Same!");
            }
            #endregion
        }
    }
}
