/*
 * Header models for two ledger document tables, GL_ADVICE_HEADER_T and GL_VOUCHER_HEADER_T, built
 * on TakafulDocDataModel. Each overrides the table name, the document-number field, the
 * document-type field and DocNoKey. BRANCH_ID and ORG_ID forward to the base BranchId and OrgId,
 * so both names read and write one value. Each model builds a filter on five key columns (org,
 * branch, type, fiscal year, number) as a literal WHERE clause with single quotes doubled and as
 * an OracleParameter array. The advice model also offers a bind-variable WHERE text that pairs
 * with its parameter array.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Server;
using System.Web.UI;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class AdviceHeaderModel : TakafulDocDataModel
    {
        public string REVERSE_ADVICE_TYPE { get; set; }

        public string ADVICE_TYPE { get; set; }
        /// <summary>
        /// Both names share one stored value: setting BRANCH_ID changes base.BranchId, and the
        /// reverse is also true.
        /// </summary>
        public int BRANCH_ID { get { return base.BranchId; } set { base.BranchId = value; } }
        public int ORG_ID { get { return base.OrgId; } set { base.OrgId = value; } }
        public string FISCAL_YEAR { get; set; }
        public string ADVICE_NO { get; set; }
        public string ADVICE_DATE { get; set; }

        public double ADVICE_AMOUNT { get; set; }
        public string ADVICE_DESCRIPTION { get; set; }
        public string ADIVCE_STATUS { get; set; }
        public string VOUCHER_REF_NO { get; set; }
        public string DOC_REF_NO { get; set; }
        public string ACTION_TYPE { get; set; }
        public string ACTION { get; set; }
        public string ACTION_COMMENTS { get; set; }
        public string COST_CENTER_CODE { get; set; }

        public double DEBIT_BASE_CURR { get; set; }
        public double CREDIT_BASE_CURR { get; set; }

        public double DEBIT_FOREIGN_CURR { get; set; }
        public double CREDIT_FOREIGN_CURR { get; set; }
       
        public string CURRENCY_CODE { get; set; }
        public string MATRIX_ID { get; set; }
        public string CREATED_BY { get; set; }
        public string VERIFIED_BY { get; set; }
        public string EXCLUDE_TAG { get; set; }
        /// <summary>
        /// The comparison is ordinal and case-sensitive. Only "A" counts as approved and only "D"
        /// as rejected; null, "a" or any other code makes both properties false.
        /// </summary>
        public bool IsApproved { get { return this.ADIVCE_STATUS == "A" ? true : false; } }
        public bool IsRejected { get { return this.ADIVCE_STATUS == "D" ? true : false; } }

        public double TotalDebitAmount { get; set; }
        public double TotalCreditAmount { get; set; }

        public bool AdviceDetailFound { get; set; }

        /// <summary>
        /// The key comes from AdviceHeaderUtility rather than a literal, so this model and that
        /// utility always agree on it.
        /// </summary>
        public override string DocNoKey
        {
            get{ return AdviceHeaderUtility.DocNoKey;}
        }
        public override string DocNoFieldName
        {
            get { return "ADVICE_NO"; }
        }
        public override string TableName
        {
            get { return "GL_ADVICE_HEADER_T"; }
        }
        public override string DocTypeFieldName
        {
            get { return "ADVICE_TYPE"; }
        }

        /// <summary>
        /// Builds a literal filter in which the numeric ids are quoted as well. Example: ORG_ID 1,
        /// BRANCH_ID 2, ADVICE_TYPE "JV", FISCAL_YEAR "24", ADVICE_NO "A'7" gives " where
        /// ORG_ID='1'  and BRANCH_ID='2'  and ADVICE_TYPE='JV'  and FISCAL_YEAR='24'  and
        /// ADVICE_NO='A''7' ". A null string field appends nothing, which produces =''.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder sb = new StringBuilder(" where ORG_ID='");
                sb.Append(ORG_ID).Append("' ");
                sb.Append(" and BRANCH_ID='").Append(BRANCH_ID).Append("' ");
                sb.Append(" and ADVICE_TYPE='").Append(EscapeLiteral(ADVICE_TYPE)).Append("' ");
                sb.Append(" and FISCAL_YEAR='").Append(EscapeLiteral(FISCAL_YEAR)).Append("' ");
                sb.Append(" and ADVICE_NO='").Append(EscapeLiteral(ADVICE_NO)).Append("' ");               
                return sb.ToString();
            }
        }

        /// <summary>
        /// Doubles each single quote so a value cannot end the SQL string literal early; for
        /// example, O'Neil becomes O''Neil. A null input is returned unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Every column is prefixed with the alias and a dot. The alias is inserted as given and is
        /// not escaped, so it must be a plain table alias, for example "h".
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            StringBuilder sb = new StringBuilder(" where ");
            sb.Append(alias).Append(".").Append(" ORG_ID='").Append(ORG_ID).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID ='").Append(BRANCH_ID).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("ADVICE_TYPE='").Append(EscapeLiteral(ADVICE_TYPE)).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("FISCAL_YEAR='").Append(EscapeLiteral(FISCAL_YEAR)).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("ADVICE_NO='").Append(EscapeLiteral(ADVICE_NO)).Append("' ");
            return sb.ToString();
        }
        /// <summary>
        /// The placeholder names here match the parameter names in GetWhereParams, so run this text
        /// with that array. The order also matters: ODP.NET binds by position unless BindByName is
        /// set.
        /// </summary>
        public string GetWhereCondParams
        {
            get
            {
                string cond = " where ORG_ID=:ORG_ID ";
                cond += " and BRANCH_ID=:BRANCH_ID ";
                cond += " and ADVICE_TYPE=:ADVICE_TYPE ";
                cond += " and FISCAL_YEAR=:FISCAL_YEAR ";
                cond += " and ADVICE_NO=:ADVICE_NO ";               
                return cond;
            }
        }
        /// <summary>
        /// A new array is built on every read. Its order (org, branch, type, year, number) matches
        /// the placeholder order in GetWhereCondParams, which is required when parameters bind by
        /// position.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                OracleParameter[] parameterArray = new OracleParameter[] {
                             new OracleParameter("ORG_ID", ORG_ID),
                             new OracleParameter("BRANCH_ID",BRANCH_ID),
                             new OracleParameter("ADVICE_TYPE",ADVICE_TYPE),
                             new OracleParameter("FISCAL_YEAR", FISCAL_YEAR),
                             new OracleParameter("ADVICE_NO",ADVICE_NO)
                };
                return parameterArray;
            }
        }
        
        public AdviceDetailModel[] Details { get; set; }

        public string REVERSE_VOUCHER_TYPE { get; set; }
        public string VOUCHER_DATE { get; set; }
        public string REVERSAL_REF_VCH_NO { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public string COMMISSION_BATCH_NUMBER { get; set; }
    }

    public class VoucherHeaderModel : TakafulDocDataModel
    {
        public string REVERSE_VOUCHER_TYPE { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public int BRANCH_ID { get { return base.BranchId; } set { base.BranchId = value; } }
        public int ORG_ID { get { return base.OrgId; } set { base.OrgId = value; } } 
        public string FISCAL_YEAR { get; set; }
        public string VOUCHER_REF_NO { get; set; }
        public string VOUCHER_NO { get; set; }
        public string EXCLUDE_TAG { get; set; }
        public string VOUCHER_DATE { get; set; }

        public double VOUCHER_AMOUNT { get; set; }
        public string VOUCHER_DESCRIPTION { get; set; }
        public string VOUCHER_STATUS { get; set; }
        public string MATRIX_ID { get; set; }
        public string DOC_REF_NO { get; set; }
        public string REVERSAL_REF_VCH_NO { get; set; }
        public string ACTION_TYPE { get; set; }
        public string ACTION { get; set; }
        public string ACTION_COMMENTS { get; set; }
        public string COST_CENTER_CODE { get; set; }

        public double DEBIT_BASE_CURR { get; set; }
        public double CREDIT_BASE_CURR { get; set; }

        public double DEBIT_FOREIGN_CURR { get; set; }
        public double CREDIT_FOREIGN_CURR { get; set; }

        public string CURRENCY_CODE { get; set; }
        public string MANUAL_TAG { get; set; }
        public bool ReverseVoucher { get; set; }

        public string VERIFIED_BY { get; set; }
        public string CREATED_BY { get; set; }

        public override string DocNoKey
        {
            get { return VoucherHeaderUtility.DocNoKey; }
        }
        public override string DocNoFieldName
        {
            get { return "VOUCHER_NO"; }
        }
        public override string TableName
        {
            get { return "GL_VOUCHER_HEADER_T"; }
        }
        public override string DocTypeFieldName
        {
            get { return "VOUCHER_TYPE"; }
        }
        /// <summary>
        /// The two flags are not exact opposites. "N" means auto, null, empty or "Y" means manual,
        /// and any other code sets neither flag.
        /// </summary>
        public bool IsAutoVoucher { get { return this.MANUAL_TAG == "N"; } }
        public bool IsManualVoucher { get { return (string.IsNullOrEmpty(this.MANUAL_TAG) || this.MANUAL_TAG == "Y"); } }

        /// <summary>
        /// FISCAL_YEAR is trimmed before it is escaped, so it must be non-null or this getter
        /// throws. The other string fields may be null and become ''.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                string cond = " where ORG_ID='" + this.ORG_ID.ToString() + "' ";
                cond += " and BRANCH_ID='" + this.BRANCH_ID.ToString() + "' ";
                cond += " and VOUCHER_TYPE='" + EscapeLiteral(this.VOUCHER_TYPE) + "' ";
                cond += " and FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR.Trim()) + "' ";
                cond += " and VOUCHER_NO='" + EscapeLiteral(this.VOUCHER_NO) + "' ";
               
                return cond;
            }
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Dots are stripped from the alias, so "v" and "v." both produce "v.ORG_ID". As in
        /// GetWhereCond, FISCAL_YEAR is trimmed and must be non-null.
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            alias = alias.Replace(".", "");
            string cond = " where " + alias + ".ORG_ID='" + this.ORG_ID.ToString() + "' ";
            cond += " and " + alias + ".BRANCH_ID='" + this.BRANCH_ID.ToString() + "' ";
            cond += " and " + alias + ".VOUCHER_TYPE='" + EscapeLiteral(this.VOUCHER_TYPE) + "' ";
            cond += " and " + alias + ".FISCAL_YEAR='" + EscapeLiteral(this.FISCAL_YEAR.Trim()) + "' ";
            cond += " and " + alias + ".VOUCHER_NO='" + EscapeLiteral(this.VOUCHER_NO) + "' ";
            return cond;
        }
        /// <summary>
        /// These values are not trimmed or escaped; the provider passes them as bind values.
        /// FISCAL_YEAR is therefore sent as stored, including any padding that GetWhereCond would
        /// trim away.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                OracleParameter[] parameterArray = new OracleParameter[] {
                             new OracleParameter("ORG_ID", ORG_ID),
                             new OracleParameter("BRANCH_ID",BRANCH_ID),
                             new OracleParameter("VOUCHER_TYPE",VOUCHER_TYPE),
                             new OracleParameter("FISCAL_YEAR",FISCAL_YEAR),
                             new OracleParameter("VOUCHER_NO",VOUCHER_NO)
                };
                return parameterArray;
            }
        }
        public VoucherDetailModel[] Details { get; set; }
    }
}
