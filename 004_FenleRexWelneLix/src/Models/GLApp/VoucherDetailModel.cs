/*
 * One detail row of a ledger voucher, keyed by the header's five columns plus DETAIL_SR_NO. All
 * key ids here are strings, whereas the header models hold ORG_ID and BRANCH_ID as ints. The row
 * builds its own literal WHERE clause, plain or aliased, with single quotes doubled. It also
 * carries its sub-detail rows, advice subledger data and offset account fields.
 */
using System;
using Microsoft.SqlServer.Server;
using System.Web.UI;
using System.Data.SqlTypes;
using System.Xml.Serialization;
namespace FenleRex.WelneLix.Models.GLApp
{
    public class VoucherDetailModel
    {
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public string FISCAL_YEAR { get; set; }
        public string VOUCHER_NO { get; set; }
        public int DETAIL_SR_NO { get; set; }
        public int SL_SR_NO { get; set; }
        public int REF_DTL_NO { get; set; }
        public int KO_SR_NO { get; set; }
        public string COST_CENTER_CODE { get; set; }
        public string ROW_DESCRIPTION { get; set; }
        public string COA_CODE { get; set; }
        public double DEBIT_BASE_CURR { get; set; }
        public double CREDIT_BASE_CURR { get; set; }
        public string CURRENCY_CODE { get; set; }
        public double EXCHANGE_RATE { get; set; }
        public double DEBIT_FOREIGN_CURR { get; set; }
        public double CREDIT_FOREIGN_CURR { get; set; }
        public string DOCUMENT_REFERENCE { get; set; }
        public double KNOCKOFF_AMOUNT { get; set; }
        public string INSTRUMENT_TYPE { get; set; }
        public string INSTRUMENT_DATE { get; set; }
        public string INSTRUMENT_NUMBER { get; set; }
        public string DRAWN_ON { get; set; }
        public string INSTRUMENT_NARRATION { get; set; }
        public string MANUAL_TAG { get; set; }
        public string TAX_DETAIL_CODE { get; set; }

        public string POLICY_YEAR { get; set; }
        public string POLICY_NO { get; set; }
        public string ENDORSEMENT_NO { get; set; }
        public string CLAIM_NO { get; set; }
        public string BU { get; set; }
        public string LOB { get; set; }
        public string LOCATION { get; set; }
        public string EMPLOYEE { get; set; }
        public string CHANNEL { get; set; }
        public string AGENT { get; set; }

        public string TAX_FLAG { get; set; }
        public string TAX_CODE { get; set; }
        public string TAX_SAVE_TYPE { get; set; }
        public string SL_CODE { get; set; }
        public string SL_TYPE { get; set; }

        public string MATRIX_ID { get; set; }
        public string SUBLEDGER_FLAG { get; set; }
        public string EXCLUDE_TAG { get; set; }
        public string VOUCHER_STATUS { get; set; }
        public string ACTION_COMMENTS { get; set; }

        /// <summary>
        /// Every value, including the int DETAIL_SR_NO, is quoted, for example DETAIL_SR_NO='3'.
        /// FISCAL_YEAR is escaped but not trimmed here, so it may be null and becomes ''.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                string cond = " where ORG_ID='" + EscapeLiteral(this.ORG_ID) + "' ";
                cond += " and BRANCH_ID='" + EscapeLiteral(this.BRANCH_ID) + "' ";
                cond += " and VOUCHER_TYPE='" + EscapeLiteral(this.VOUCHER_TYPE) + "' ";
                cond += " and FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR) + "' ";
                cond += " and VOUCHER_NO='" + EscapeLiteral(this.VOUCHER_NO) + "' ";
                cond += " and DETAIL_SR_NO='" + this.DETAIL_SR_NO.ToString() + "' ";
                return cond;
            }
        }

        /// <summary>
        /// Doubles single quotes inside a literal value; for example, A'B becomes A''B. A null
        /// value stays null and appends as empty.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Dots are stripped from the alias, so "d." and "d" both give "d.ORG_ID". Unlike
        /// GetWhereCond, this version trims FISCAL_YEAR, so it must be non-null. A padded year such
        /// as "24 " matches here as '24' but as '24 ' in the plain version.
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            alias = alias.Replace(".", "");
            string cond = " where " + alias + ".ORG_ID='" + EscapeLiteral(this.ORG_ID) + "' ";
            cond += " and " + alias + ".BRANCH_ID='" + EscapeLiteral(this.BRANCH_ID) + "' ";
            cond += " and " + alias + ".VOUCHER_TYPE='" + EscapeLiteral(this.VOUCHER_TYPE) + "' ";
            cond += " and " + alias + ".FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR.Trim()) + "' ";
            cond += " and " + alias + ".VOUCHER_NO='" + EscapeLiteral(this.VOUCHER_NO) + "' ";
            cond += " and " + alias + ".DETAIL_SR_NO='" + this.DETAIL_SR_NO.ToString() + "' ";
            return cond;
        }

        public VoucherSubDetailModel[] SubDetails { get; set; }
        public AdviceSubledgerDataModel AdviceInfo { get; set; }

        public string OFFSET_SL_TYPE { get; set; }
        public string OFFSET_SL_CODE { get; set; }
        public string OFFSET_COA_CODE { get; set; }
    }
}
