/*
 * Creates a new advice header as a copy of an existing advice, then duplicates that advice's
 * detail and sub-ledger rows under the new number. BeforeSave applies the same fiscal-year,
 * freeze-date and open-period checks as the header service and assigns ADVICE_NO. AfterSave reads
 * the source advice key from custom_field1 and runs two INSERT ... SELECT statements that copy
 * every detail and sub-ledger row of the source. Only the fiscal year and advice number are
 * replaced, so AfterSave depends on BeforeSave having set ADVICE_NO.
 */
using System;
using System.Web;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLApp;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAdviceInquiryCopy:DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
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
            // Quotes in the date are doubled before it enters the period lookup, which is filtered
            // by organisation only.
            String fiscalyear = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE('" + (date ?? "").Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=" + Model_ADVICE_HEADER.ORG_ID.ToString();
            DataTable dtFiscalYear = DB.ExecuteQuery(fiscalyear, command);
            if (dtFiscalYear.Rows.Count > 0)
            {
                fyear = dtFiscalYear.Rows[0]["FISCAL_YEAR"].ToString();
            }

            // A date outside every period leaves fyear empty and fails this comparison.
            if (fyear != Model_ADVICE_HEADER.FISCAL_YEAR)
            {

                throw new CustomException("Fiscal Year and Advice date fiscal year are not same");
            }

            string adviceLockDateCheck = AdviceHeaderUtility.GetFreezedPeriodDate(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, GetColumnValue(record, "ADVICE_DATE"), command);
            // The freeze-adjusted date replaces ADVICE_DATE before the open-period check and
            // before the header row is written.
            SetColumnValue(record, "ADVICE_DATE", adviceLockDateCheck);

            PeriodSetupService.CheckForPeriodOpenFinancials(Model_ADVICE_HEADER.ORG_ID, Model_ADVICE_HEADER.BRANCH_ID, adviceLockDateCheck, command);

            // The new ADVICE_NO assigned here is the number AfterSave stamps on the copied detail
            // and sub-ledger rows.
            SetColumnValue(record, "ADVICE_NO", AdviceHeaderUtility.GetNewDocNo(Model_ADVICE_HEADER, command));
        }


        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            #region Record Detail Records

            // custom_field1 holds the source advice key as comma-separated ORG_ID, BRANCH_ID,
            // ADVICE_TYPE, FISCAL_YEAR and ADVICE_NO, in that order. Fewer than five parts throws
            // IndexOutOfRangeException, and a non-integer in any numeric position makes
            // Convert.ToInt64 throw.
            string ChildKeyString = record.custom_field1;
            string[] Array_ChildKey_Split = ChildKeyString.Split(',');

            string detail = "insert into GL_ADVICE_DETAIL_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, DETAIL_SR_NO,";
            detail += "COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE, DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE,";
            detail += " EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE, CREATED_BY, CREATION_DATE,";
            detail += "POLICY_YEAR, POLICY_NO, ENDORSEMENT_NO, CLAIM_NO, BU,";
            detail += "LOB, LOCATION, EMPLOYEE, AGENT, OFFSET_COA_CODE, CHANNEL) ";

            // Only FISCAL_YEAR and ADVICE_NO come from the new header; ORG_ID, BRANCH_ID,
            // ADVICE_TYPE and DETAIL_SR_NO are carried over from the source rows, so serial
            // numbers keep their original values.
            detail = detail + "SELECT ORG_ID, BRANCH_ID, ADVICE_TYPE, '" + GetColumnValue(record, "FISCAL_YEAR") + "' FISCAL_YEAR, '" + GetColumnValue(record, "ADVICE_NO") + "' ADVICE_NO, DETAIL_SR_NO,";
            // CREATED_BY is set to the current user and CREATION_DATE to the database's current
            // date, replacing the source values.
            detail = detail + "COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE, DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE, '" + UserGlobals.GetUserName() + "' CREATED_BY, " + DBSyntax.GetSysdateSyntax() + " CREATION_DATE,";
            detail += "POLICY_YEAR, POLICY_NO, ENDORSEMENT_NO, CLAIM_NO, BU,";
            detail += "LOB, LOCATION, EMPLOYEE, AGENT, OFFSET_COA_CODE, CHANNEL";
            // Numeric key parts are converted to Int64 before entering the SQL, and the advice
            // type has its quotes doubled; a source advice with no detail rows inserts nothing and
            // raises no error.
            detail = detail + " FROM GL_ADVICE_DETAIL_T Where ORG_ID = " + Convert.ToInt64(Array_ChildKey_Split[0]) + " and BRANCH_ID = " + Convert.ToInt64(Array_ChildKey_Split[1]) + " and ADVICE_TYPE = '" + Array_ChildKey_Split[2].Replace("'", "''") + "' and FISCAL_YEAR = " + Convert.ToInt64(Array_ChildKey_Split[3]) + " and ADVICE_NO = " + Convert.ToInt64(Array_ChildKey_Split[4]);

            DB.ExecuteDML(detail, command);
            #endregion

            #region Record SUB LEDGER
            // Sub-ledger rows are copied the same way and keep their SL_SR_NO; unlike the detail
            // copy, no CREATED_BY is set, while CREATION_DATE is the current date.
            string ledger = "insert into GL_ADVICE_SUB_LEDGER_T (ORG_ID, BRANCH_ID, ADVICE_TYPE, FISCAL_YEAR, ADVICE_NO, SL_SR_NO, ";
            ledger += " COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, LEDGER_DESCRIPTION,";
            ledger += "DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR,";
            ledger += " DOCUMENT_REFERENCE, CREATION_DATE,POLICY_YEAR,POLICY_NO,ENDORSEMENT_NO,CLAIM_NO,BU,";
            ledger += "LOB, LOCATION, EMPLOYEE, AGENT,CHANNEL)";
            ledger = ledger + " SELECT ORG_ID, BRANCH_ID, ADVICE_TYPE";
            ledger = ledger + ",  '" + GetColumnValue(record, "FISCAL_YEAR") + "' FISCAL_YEAR";
            ledger = ledger + ",  '" + GetColumnValue(record, "ADVICE_NO") + "' ADVICE_NO, ";
            ledger = ledger + " SL_SR_NO, COST_CENTER_CODE";
            ledger = ledger + ", COA_CODE, SL_TYPE, SL_CODE, LEDGER_DESCRIPTION";
            ledger = ledger + ",DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR,";
            ledger = ledger + " DOCUMENT_REFERENCE, " + DBSyntax.GetSysdateSyntax() + " CREATION_DATE,";
            ledger += "POLICY_YEAR, POLICY_NO, ENDORSEMENT_NO, CLAIM_NO, BU,";
            ledger += "LOB, LOCATION, EMPLOYEE, AGENT, CHANNEL";
            ledger = ledger + " FROM GL_ADVICE_SUB_LEDGER_T";
            // The filter repeats the source key used by the detail copy, so both tables are copied
            // from the same advice.
            ledger = ledger + " Where ORG_ID = " + Convert.ToInt64(Array_ChildKey_Split[0]) + " and BRANCH_ID = " + Convert.ToInt64(Array_ChildKey_Split[1]) + " and ADVICE_TYPE = '" + Array_ChildKey_Split[2].Replace("'", "''") + "' and FISCAL_YEAR = " + Convert.ToInt64(Array_ChildKey_Split[3]) + " and ADVICE_NO = " + Convert.ToInt64(Array_ChildKey_Split[4]);

            DB.ExecuteDML(ledger, command);
            #endregion
        }

    }
}
