/*
 * Copies an existing general-ledger voucher into a new one. Before the save, VOUCHER_DATE must
 * fall in the same fiscal year as FISCAL_YEAR, and the date is then replaced by the value from
 * GetFreezedPeriodDate. That period must be open, and the voucher then gets a new number and
 * reference. After the save, the source voucher's detail and sub-ledger rows are copied under the
 * new fiscal year and voucher number. The source comes from record.custom_field1, read as org,
 * branch, voucher type, fiscal year and voucher number in that order.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class DBServiceChildVoucherInquiryCopy : DBService
    {
        #region BeforeSave Event
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {


            // ORG_ID and BRANCH_ID must be numeric text, or Convert.ToInt32 throws.
            VoucherHeaderModel docHeaderModel = new VoucherHeaderModel()
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                VOUCHER_TYPE = GetColumnValue(record, "VOUCHER_TYPE"),
                FISCAL_YEAR = GetColumnValue(record, "FISCAL_YEAR")
            };

            string fy = "";

            string vdate = GetColumnValue(record, "VOUCHER_DATE");
            // Finds the fiscal year whose period contains the voucher date, compared by day; the
            // date is bound as text and parsed with DateFormats.DD_MM_YYYY, so VOUCHER_DATE must
            // be in that form.
            string query1 = "SELECT FISCAL_YEAR FROM GL_PERIOD_SETUP_T where trunc(TO_DATE(:VOUCHER_DATE,'"+DateFormats.DD_MM_YYYY+"')) between trunc(FROM_DATE) and trunc(TO_DATE) and org_id=:ORG_ID";

            OracleParameter[] par = new OracleParameter[]
            {
                new OracleParameter("VOUCHER_DATE", vdate),
                new OracleParameter("ORG_ID", docHeaderModel.ORG_ID)
            };

            DataTable dt = DB.ExecuteQuery(query1, par, command);
            if(dt.Rows.Count>0)
            {
                fy = dt.Rows[0]["FISCAL_YEAR"].ToString();
            }

            // The comparison is exact text equality, and no matching period leaves fy as an empty
            // string.
            if (fy != docHeaderModel.FISCAL_YEAR)
            {
                throw new CustomException("Fiscal Year and Voucher date fiscal year are not same");
            }


            // The fiscal-year check above used the entered date; from here on the date returned by
            // GetFreezedPeriodDate replaces it on the record and the model.
            string freezePeriodDate = AdviceHeaderUtility.GetFreezedPeriodDate(docHeaderModel.ORG_ID, docHeaderModel.BRANCH_ID,
                                GetColumnValue(record, "VOUCHER_DATE"), command);

            SetColumnValue(record, "VOUCHER_DATE", freezePeriodDate);

            // The period check runs on the adjusted date, before any number is assigned.
            PeriodSetupService.CheckForPeriodOpenFinancials(docHeaderModel.ORG_ID, docHeaderModel.BRANCH_ID,
                                freezePeriodDate, command);


            docHeaderModel.VOUCHER_DATE = freezePeriodDate;
            // VOUCHER_DATE is set on the model first, so both the number and the reference are
            // generated with the adjusted date.
            docHeaderModel.VOUCHER_NO = VoucherHeaderUtility.GetNewDocNo(docHeaderModel, command);
            docHeaderModel.VOUCHER_REF_NO = VoucherHeaderUtility.GetRefNo(docHeaderModel, VoucherHeaderUtility.RefNoKey, command);

            SetColumnValue(record, "VOUCHER_NO", docHeaderModel.VOUCHER_NO);
            SetColumnValue(record, "VOUCHER_REF_NO", docHeaderModel.VOUCHER_REF_NO);

            record.Message = "Voucher " + docHeaderModel.VOUCHER_REF_NO + " created Successfully";
        }

        #endregion BeforeSave Event


        #region AfterSave Event

        /// <summary>
        /// Runs after the new voucher header is saved and copies the source voucher's lines onto
        /// it.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string newVoucherRefNo = record.custom_field1;

            // Example: "10,3,X,7,15" gives org 10, branch 3, type X, fiscal year 7 and voucher 15;
            // fewer than five parts makes the index access throw, and a null field makes Split
            // throw.
            string[] arrVoucher = newVoucherRefNo.Split(',');

            // Values placed inside quotes in the SQL have apostrophes doubled.
            string fiscalYear = (GetColumnValue(record, "FISCAL_YEAR") ?? "").Replace("'", "''");
            string voucherNo = (GetColumnValue(record, "VOUCHER_NO") ?? "").Replace("'", "''");
            string voucherType = arrVoucher[2].Replace("'", "''");

            // Every detail row of the source voucher is copied with the same DETAIL_SR_NO. The new
            // FISCAL_YEAR and VOUCHER_NO, the current user as CREATED_BY and the database date as
            // CREATION_DATE are written in; ORG_ID, BRANCH_ID and VOUCHER_TYPE are kept from the
            // source rows.
            string query = "insert into GL_VOUCHER_DETAIL_T(ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO,";
            query += "COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE, DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE,";
            query += " EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE, CREATED_BY, CREATION_DATE, MANUAL_TAG, TAX_DETAIL_CODE, REF_DTL_NO, POLICY_YEAR, POLICY_NO, ENDORSEMENT_NO, CLAIM_NO, BU,";
            query += "LOB, LOCATION, EMPLOYEE, AGENT, OFFSET_COA_CODE, CHANNEL) SELECT ORG_ID, BRANCH_ID, VOUCHER_TYPE, '"+ fiscalYear + "' FISCAL_YEAR, '" + voucherNo + "' VOUCHER_NO, DETAIL_SR_NO,";
            query += "COST_CENTER_CODE, ROW_DESCRIPTION, COA_CODE, DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE, '" + UserGlobals.GetUserName() + "' CREATED_BY, " + DBSyntax.GetSysdateSyntax() + " CREATION_DATE,";
            query += "MANUAL_TAG, TAX_DETAIL_CODE, REF_DTL_NO, POLICY_YEAR, POLICY_NO, ENDORSEMENT_NO, CLAIM_NO, BU,LOB, LOCATION, EMPLOYEE, AGENT, OFFSET_COA_CODE, CHANNEL";
            query += " FROM GL_VOUCHER_DETAIL_T Where ORG_ID = " + arrVoucher[0].ToInt32() + " and BRANCH_ID = " + arrVoucher[1].ToInt32() + " and VOUCHER_TYPE = '" + voucherType + "' and FISCAL_YEAR = " + arrVoucher[3].ToInt32() + " and VOUCHER_NO = " + arrVoucher[4].ToInt32();

            FenleRex.DordaTia.Utils.DB.ExecuteDML(query, command);

            // Sub-ledger rows are copied with the same keys and serial numbers; unlike the detail
            // copy, no CREATED_BY is set.
            string query2 = "insert into GL_SUB_LEDGER_DETAIL_T (ORG_ID, BRANCH_ID, VOUCHER_TYPE, FISCAL_YEAR, VOUCHER_NO, DETAIL_SR_NO, SL_SR_NO, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION,";
            query2 += "DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR, DOCUMENT_REFERENCE, CREATION_DATE)";
            query2 += "SELECT ORG_ID, BRANCH_ID, VOUCHER_TYPE,  '"+ fiscalYear + "' FISCAL_YEAR,  '" + voucherNo + "' VOUCHER_NO, DETAIL_SR_NO,SL_SR_NO, COST_CENTER_CODE, COA_CODE, SL_TYPE, SL_CODE, SL_DESCRIPTION,DEBIT_BASE_CURR, CREDIT_BASE_CURR, CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, CREDIT_FOREIGN_CURR,";
            query2 += " DOCUMENT_REFERENCE, " + DBSyntax.GetSysdateSyntax() + " CREATION_DATE FROM GL_SUB_LEDGER_DETAIL_T";
            query2 += " Where ORG_ID = " + arrVoucher[0].ToInt32() + " and BRANCH_ID = " + arrVoucher[1].ToInt32() + " and VOUCHER_TYPE = '" + voucherType + "' and FISCAL_YEAR = " + arrVoucher[3].ToInt32() + " and VOUCHER_NO = " + arrVoucher[4].ToInt32();

            // Both inserts run through the same command as the header save.
            FenleRex.DordaTia.Utils.DB.ExecuteDML(query2, command);

        }


        #endregion AfterSave Event

    }
}
