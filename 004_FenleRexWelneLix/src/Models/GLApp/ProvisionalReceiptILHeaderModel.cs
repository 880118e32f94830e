/*
 * Header model for provisional receipts stored in IL_PR_HEADER_T and keyed by org, branch,
 * application, receipt number, month and year. The literal WHERE clause leaves numbers unquoted
 * and quotes text month or year values, so the comparison type follows the content. The two
 * parameter arrays differ only in APPLICATION_ID, which appears in GetWhereILParams and not in
 * GetWhereParams. ProvisionalReceiptInquiryModel is a separate flat row with no key or table
 * logic.
 */
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class ProvisionalReceiptILHeaderModel : TakafulDocDataModel
    {
        public int BRANCH_ID { get { return base.BranchId; } set { base.BranchId = value; } }
        public int ORG_ID { get { return base.OrgId; } set { base.OrgId = value; } }
        /// <summary>
        /// APPLICATION_ID forwards to base.AppId, just as BRANCH_ID and ORG_ID forward to their
        /// base fields.
        /// </summary>
        public int APPLICATION_ID { get { return base.AppId; } set { base.AppId = value; } }

        public int RECEIPT_NO { get; set; }
        public string RECEIPT_DOC_NO { get; set; }
        public string PR_YEAR { get; set; }
        public string PR_MONTH { get; set; }
        public string RECEIPT_NO_ { get; set; }
        public string CLEARENCE_DATE { get; set; }
        public string KNOCKOFF_DATE { get; set; }
        public string PR_REF_NO { get; set; }
        public string PR_NO { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public string STATUS { get; set; }
        public string REASON { get; set; }
        public string COMMENTS { get; set; }

        public string POLICY_HOLDER_CODE { get; set; }
        public string POLICY_HOLDER_NAME { get; set; }
        public string BANK_CODE { get; set; }
        public string BRANCH_CODE { get; set; }
        public string BANK_ACCOUNT_CODE { get; set; }
        public string SL_CODE { get; set; }
        public string SL_TYPE { get; set; }
        public string INSTRUMENT_TYPE { get; set; }
        public string INSTRUMENT_NUMBER { get; set; }
        public string INSTRUMENT_DATE { get; set; }
        public string DRAWN_ON { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }

        /// <summary>
        /// Example: ORG_ID 1, BRANCH_ID 2, APPLICATION_ID 3, RECEIPT_NO 10, PR_MONTH "07", PR_YEAR
        /// "24" gives " where  ORG_ID=1  and BRANCH_ID=2  and APPLICATION_ID=3  and RECEIPT_NO=10
        /// and PR_MONTH=07  and PR_YEAR=24". Unlike the other conditions, the last one has no
        /// trailing space.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder sb = new StringBuilder(" where ");
                sb.Append(" ORG_ID=").Append(ORG_ID).Append(" ");
                sb.Append(" and BRANCH_ID=").Append(BRANCH_ID).Append(" ");
                sb.Append(" and APPLICATION_ID=").Append(APPLICATION_ID).Append(" ");

                sb.Append(" and RECEIPT_NO=").Append(RECEIPT_NO).Append(" ");
                sb.Append(" and PR_MONTH=").Append(NumberOrLiteral(PR_MONTH)).Append(" ");
                sb.Append(" and PR_YEAR=").Append(NumberOrLiteral(PR_YEAR));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Digit-only text is returned bare, so "07" stays 07. Anything else is quoted with its
        /// quotes doubled: "Jul" becomes 'Jul' and "A'1" becomes 'A''1'. Only '0' to '9' count as
        /// digits, so "-1" and " 7" are quoted. An empty string passes the All test and returns
        /// empty, leaving nothing after "=". A null value is returned as null and appends nothing.
        /// </summary>
        private static string NumberOrLiteral(string value)
        {
            if (value == null || value.All(c => c >= '0' && c <= '9'))
                return value;
            return "'" + value.Replace("'", "''") + "'";
        }

        public OracleParameter[] GetWhereParams
        {
            get
            {
                OracleParameter[] parameterArray = new OracleParameter[]
                {
                             new OracleParameter("ORG_ID", ORG_ID),
                             new OracleParameter("BRANCH_ID", BRANCH_ID),

                             new OracleParameter("RECEIPT_NO",RECEIPT_NO),
                             new OracleParameter("PR_MONTH",PR_MONTH),
                             new OracleParameter("PR_YEAR",PR_YEAR)
                };
                return parameterArray;
            }
        }

        /// <summary>
        /// The same key as GetWhereParams with APPLICATION_ID added third; use it when the
        /// statement filters on the application as well.
        /// </summary>
        public OracleParameter[] GetWhereILParams
        {
            get
            {
                OracleParameter[] parameterArray = new OracleParameter[]
                {
                             new OracleParameter("ORG_ID", ORG_ID),
                             new OracleParameter("BRANCH_ID", BRANCH_ID),
                             new OracleParameter("APPLICATION_ID",APPLICATION_ID),
                             new OracleParameter("RECEIPT_NO",RECEIPT_NO),
                             new OracleParameter("PR_MONTH",PR_MONTH),
                             new OracleParameter("PR_YEAR",PR_YEAR)
                };
                return parameterArray;
            }
        }

        public double INSTRUMENT_AMOUNT { get; set; }

        public override string DocNoKey { get { return "IL_RECEIPT_NO"; } }
        public override string DocNoFieldName { get { return "RECEIPT_NO"; } }
        public override string TableName { get { return "IL_PR_HEADER_T"; } }
        /// <summary>
        /// This document has no type column, so the field name is empty.
        /// </summary>
        public override string DocTypeFieldName { get { return ""; } }
        public ProvisionalReceiptDetailModel[] Details { get; set; }

    }

    public class ProvisionalReceiptInquiryModel
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int RECEIPT_NO { get; set; }
        public string DOCUMENT_TYPE { get; set; }
        public string GDH_DOC_REFERENCE_NO { get; set; }
        public int RECEIVED_AMOUNT { get; set; }
    }
}
