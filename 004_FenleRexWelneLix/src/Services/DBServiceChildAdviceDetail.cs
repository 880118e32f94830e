/*
 * Save and update hooks for advice detail rows. Before an insert or update, the shared header
 * utility steps run, and then the detail amounts are checked against the header's ADVICE_AMOUNT.
 * An insert that names an offset account must also carry an SL type and an SL account. After an
 * insert with an offset account, a mirror sub-ledger row is written with debit and credit swapped,
 * numbered one past the highest serial for the same advice. Every query is passed the caller's
 * OracleCommand, so the lookups and the insert run through that command.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLApp;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAdviceDetail:DBService
    {
        /// <summary>
        /// The header utility steps run first, then the amount check, then the offset checks, so an
        /// amount overrun is reported before a missing SL type or account.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
            AdviceHeaderUtility.ValidateCOADimensions(record, command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
            ValidateHeaderAndDetailAmount(record, command);

            // When an offset COA code is given, SL type and SL code become required, because
            // AfterSave copies them into SL_TYPE and SL_CODE of the sub-ledger row.
            if (GetColumnValue(record, "OFFSET_COA_CODE") != "")
            {
                if (GetColumnValue(record, "OFFSET_SL_TYPE") == "")
                {
                    throw new CustomException("Please Select SL Type");
                }

                if (GetColumnValue(record, "OFFSET_SL_CODE") == "")
                {
                    throw new CustomException("Please Select SL Account");
                }
            }
        }
        #region Validate Header And Detail Amount
        /// <summary>
        /// Used on update, and it checks only this row: its credit plus debit against the header
        /// amount, with no other detail rows counted. Example: header 1000 and this row crediting
        /// 1200 gives 1200 &gt; 1000, so it throws; 1000 exactly passes.
        /// </summary>
        public static void ValidateHeaderAndDetailAmountOnUpdate(SaveDataModel record, OracleCommand command)
        {
            double actualAmount;
            // The method is static, so a throwaway DBService instance supplies GetParameters and
            // GetColumnValue.
            DBService s = new DBService();
            //This Query gives us Advice Header Amount
            string Q = "select ADVICE_AMOUNT from GL_ADVICE_HEADER_T ";
            Q += "WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND ADVICE_TYPE = :ADVICE_TYPE AND ADVICE_NO = :ADVICE_NO AND FISCAL_YEAR = :FISCAL_YEAR";
            DataTable dt1 = DB.ExecuteQuery(Q, s.GetParameters(record, "ORG_ID", "BRANCH_ID", "ADVICE_TYPE", "ADVICE_NO", "FISCAL_YEAR"), command);
            // If no header row matches the five key columns, no comparison is made and the update
            // proceeds.
            if (dt1.Rows.Count > 0)
            {
                actualAmount = Convert.ToDouble(dt1.Rows[0][0]);
                double currentrecordamount = Convert.ToDouble(s.GetColumnValue(record, "CREDIT_BASE_CURR")) + Convert.ToDouble(s.GetColumnValue(record, "DEBIT_BASE_CURR"));
                if (currentrecordamount > actualAmount)
                {
                    throw new CustomException("Total Advice Detail Amount(" + currentrecordamount + ") is greater than Advice Header Amount(" + actualAmount + ")");
                }
            }
        }
        /// <summary>
        /// Used on insert: the new row's amount is added to the total of the detail rows already
        /// stored for the same advice key, and the result must not exceed the header amount.
        /// </summary>
        public static void ValidateHeaderAndDetailAmount(SaveDataModel record, OracleCommand command)
        {
            double actualAmount;
            DBService s = new DBService();
            //This Query gives us Advice Header Amount
            string Q = "select ADVICE_AMOUNT from GL_ADVICE_HEADER_T ";
            Q += "WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND ADVICE_TYPE = :ADVICE_TYPE AND ADVICE_NO = :ADVICE_NO AND FISCAL_YEAR = :FISCAL_YEAR";
            DataTable dt1 = DB.ExecuteQuery(Q, s.GetParameters(record, "ORG_ID", "BRANCH_ID", "ADVICE_TYPE", "ADVICE_NO", "FISCAL_YEAR"), command);
            if (dt1.Rows.Count > 0)
            {
                //This Query gives us detail Amounts of previously entered records
                string Q2 = "select " + DBSyntax.NVL + "(sum(DEBIT_BASE_CURR+CREDIT_BASE_CURR),0) AS Total from GL_ADVICE_DETAIL_T ";
                Q2 += "WHERE ORG_ID=:ORG_ID AND BRANCH_ID=:BRANCH_ID AND ADVICE_TYPE = :ADVICE_TYPE AND ADVICE_NO = :ADVICE_NO AND FISCAL_YEAR = :FISCAL_YEAR";
                DataTable dt2 = DB.ExecuteQuery(Q2, s.GetParameters(record, "ORG_ID", "BRANCH_ID", "ADVICE_TYPE", "ADVICE_NO", "FISCAL_YEAR"), command);
                // NVL turns the sum over zero detail rows into 0, and an aggregate without GROUP
                // BY yields one row, so the first detail of an advice is checked against the
                // header alone.
                if (dt2.Rows.Count > 0)
                {
                    //previously entered records amount
                    double d2 = Convert.ToDouble(dt2.Rows[0][0]);
                    //This query gives the actual advice amount
                    actualAmount = Convert.ToDouble(dt1.Rows[0][0]);
                    double currentrecordamount = Convert.ToDouble(s.GetColumnValue(record, "CREDIT_BASE_CURR")) + Convert.ToDouble(s.GetColumnValue(record, "DEBIT_BASE_CURR"));

                    // Example: header 1000, stored details 700, new row debit 400 and credit 0
                    // gives 1100 > 1000, so it throws. A new row of 300 gives exactly 1000 and is
                    // accepted.
                    double finalAmt = d2 + currentrecordamount;
                    if (finalAmt > actualAmount)
                    {
                        throw new CustomException("Total Advice Detail Amount(" + finalAmt + ") is greater than Advice Header Amount(" + actualAmount + ")");
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Unlike BeforeSave, no offset SL checks run here, and the amount check uses the
        /// single-row variant.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
            AdviceHeaderUtility.ValidateCOADimensions(record, command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
            ValidateHeaderAndDetailAmountOnUpdate(record, command);
        }


        /// <summary>
        /// Runs only after an insert and only when an offset account is set; update has no matching
        /// step here, so editing a detail leaves its sub-ledger row unchanged.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            if (GetColumnValue(record, "OFFSET_COA_CODE") != "")
            {

                // The next serial is the highest SL_SR_NO for this advice plus one. With no rows,
                // NVL gives 0+1 = 1. With serials 1 and 2 stored, it gives 3.
                string sql = " select " + DBSyntax.NVL + "(max(SL_SR_NO),0)+1 from GL_ADVICE_SUB_LEDGER_T ";
                sql += " where    ORG_ID =:ORG_ID AND BRANCH_ID=:BRANCH_ID and  ADVICE_TYPE=:ADVICE_TYPE";
                sql += " and  FISCAL_YEAR=:FISCAL_YEAR and ADVICE_NO =:ADVICE_NO";
                sql += " ";

                DataTable dt = DB.ExecuteQuery(sql, GetParameters(record, "ORG_ID", "BRANCH_ID", "ADVICE_TYPE", "FISCAL_YEAR", "ADVICE_NO"), command);

                // Row 0 always exists because the aggregate returns one row even when nothing
                // matches.
                int max = Convert.ToInt32(dt.Rows[0][0].ToString());

                // The column list, the placeholder list and the parameter array below are kept in
                // the same order. ODP.NET binds by position unless BindByName is set, so a
                // reordering in one list alone would put values into the wrong columns.
                string insert_SL = "insert into GL_ADVICE_SUB_LEDGER_T (";

                insert_SL += "ORG_ID";
                insert_SL += ",SL_SR_NO";
                insert_SL += ", BRANCH_ID";
                insert_SL += ", ADVICE_TYPE";
                insert_SL += ", FISCAL_YEAR";
                insert_SL += ", ADVICE_NO";
                insert_SL += ", COST_CENTER_CODE";
                insert_SL += ", COA_CODE";
                insert_SL += ", DEBIT_BASE_CURR";
                insert_SL += ", CREDIT_BASE_CURR";
                insert_SL += ", CURRENCY_CODE";
                insert_SL += ", EXCHANGE_RATE";
                insert_SL += ", DEBIT_FOREIGN_CURR";
                insert_SL += ", CREDIT_FOREIGN_CURR";
                insert_SL += ", LEDGER_DESCRIPTION";
                insert_SL += ", SL_DESCRIPTION";
                insert_SL += ", POLICY_YEAR";
                insert_SL += ", POLICY_NO";
                insert_SL += ", ENDORSEMENT_NO";
                insert_SL += ", CLAIM_NO";
                insert_SL += ", BU";
                insert_SL += ", LOB";
                insert_SL += ", LOCATION";
                insert_SL += ", EMPLOYEE";
                insert_SL += ", AGENT";
                insert_SL += ", CHANNEL";

                insert_SL = insert_SL + ", SL_TYPE";
                insert_SL = insert_SL + ", SL_CODE";
                insert_SL += ") values (";

                insert_SL = insert_SL + " :ORG_ID";
                insert_SL = insert_SL + ", :SL_SR_NO";
                insert_SL = insert_SL + ", :BRANCH_ID";
                insert_SL = insert_SL + ", :ADVICE_TYPE";
                insert_SL = insert_SL + ", :FISCAL_YEAR";
                insert_SL = insert_SL + ", :ADVICE_NO";
                insert_SL = insert_SL + ", :COST_CENTER_CODE";
                insert_SL = insert_SL + ", :COA_CODE";
                insert_SL = insert_SL + ", :DEBIT_BASE_CURR";
                insert_SL = insert_SL + ", :CREDIT_BASE_CURR";
                insert_SL = insert_SL + ", :CURRENCY_CODE";
                insert_SL = insert_SL + ", :EXCHANGE_RATE";
                insert_SL = insert_SL + ", :DEBIT_FOREIGN_CURR";
                insert_SL = insert_SL + ", :CREDIT_FOREIGN_CURR";
                insert_SL = insert_SL + ", :LEDGER_DESCRIPTION";
                insert_SL = insert_SL + ", :SL_DESCRIPTION";
                insert_SL = insert_SL + ", :POLICY_YEAR";
                insert_SL = insert_SL + ", :POLICY_NO";
                insert_SL = insert_SL + ", :ENDORSEMENT_NO";
                insert_SL = insert_SL + ", :CLAIM_NO";
                insert_SL = insert_SL + ", :BU";
                insert_SL = insert_SL + ", :LOB";
                insert_SL = insert_SL + ", :LOCATION";
                insert_SL = insert_SL + ", :EMPLOYEE";
                insert_SL = insert_SL + ", :AGENT";
                insert_SL = insert_SL + ", :CHANNEL";
                insert_SL = insert_SL + ", :SL_TYPE";
                insert_SL = insert_SL + ", :SL_CODE";
                insert_SL += ") ";

                // COA_CODE takes the offset account, and debit and credit are swapped in both
                // currencies, so the sub-ledger row balances the detail line. Example: detail
                // debit 500 base gives sub-ledger credit 500 base. ROW_DESCRIPTION fills both
                // description columns, and SL_SR_NO is the serial computed above.
                OracleParameter[] parameters = {
                    new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
                    new OracleParameter("SL_SR_NO", max),
                    new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID")),
                    new OracleParameter("ADVICE_TYPE", GetColumnValue(record, "ADVICE_TYPE")),
                    new OracleParameter("FISCAL_YEAR", GetColumnValue(record, "FISCAL_YEAR")),
                    new OracleParameter("ADVICE_NO", GetColumnValue(record, "ADVICE_NO")),
                    new OracleParameter("COST_CENTER_CODE", GetColumnValue(record, "COST_CENTER_CODE")),
                    new OracleParameter("COA_CODE", GetColumnValue(record, "OFFSET_COA_CODE")),
                    new OracleParameter("DEBIT_BASE_CURR", GetColumnValue(record, "CREDIT_BASE_CURR")),
                    new OracleParameter("CREDIT_BASE_CURR", GetColumnValue(record, "DEBIT_BASE_CURR")),
                    new OracleParameter("CURRENCY_CODE", GetColumnValue(record, "CURRENCY_CODE")),
                    new OracleParameter("EXCHANGE_RATE", GetColumnValue(record, "EXCHANGE_RATE")),
                    new OracleParameter("DEBIT_FOREIGN_CURR", GetColumnValue(record, "CREDIT_FOREIGN_CURR")),
                    new OracleParameter("CREDIT_FOREIGN_CURR", GetColumnValue(record, "DEBIT_FOREIGN_CURR")),
                    new OracleParameter("LEDGER_DESCRIPTION", GetColumnValue(record, "ROW_DESCRIPTION")),
                    new OracleParameter("SL_DESCRIPTION", GetColumnValue(record, "ROW_DESCRIPTION")),
                    new OracleParameter("POLICY_YEAR", GetColumnValue(record, "POLICY_YEAR")),
                    new OracleParameter("POLICY_NO", GetColumnValue(record, "POLICY_NO")),
                    new OracleParameter("ENDORSEMENT_NO", GetColumnValue(record, "ENDORSEMENT_NO")),
                    new OracleParameter("CLAIM_NO", GetColumnValue(record, "CLAIM_NO")),
                    new OracleParameter("BU", GetColumnValue(record, "BU")),
                    new OracleParameter("LOB", GetColumnValue(record, "LOB")),
                    new OracleParameter("LOCATION", GetColumnValue(record, "LOCATION")),
                    new OracleParameter("EMPLOYEE", GetColumnValue(record, "EMPLOYEE")),
                    new OracleParameter("AGENT", GetColumnValue(record, "AGENT")),
                    new OracleParameter("CHANNEL", GetColumnValue(record, "CHANNEL")),
                    new OracleParameter("SL_TYPE", GetColumnValue(record, "OFFSET_SL_TYPE")),
                    new OracleParameter("SL_CODE", GetColumnValue(record, "OFFSET_SL_CODE"))
                };
                // The insert goes through the same command that was passed to the hook.
                DB.ExecuteDML(insert_SL, parameters, command);
            }
        }
    }
}
