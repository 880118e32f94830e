/*
 * Holds a provisional receipt header with instrument, bank, subledger and status fields and its
 * detail rows. It offers two ways to select the header: where clause text, and a matching set of
 * Oracle parameters over ORG_ID, BRANCH_ID, RECEIPT_NO, PR_MONTH and PR_YEAR in the same order.
 * BRANCH_ID, ORG_ID and APPLICATION_ID alias the base class's BranchId, OrgId and AppId.
 */
using Oracle.ManagedDataAccess.Client;
using System.Text;
namespace FenleRex.WelneLix.Models.GLApp
{
    public class ProvisionalReceiptHeaderModel : TakafulDocDataModel
    {
        public int BRANCH_ID { get => BranchId; set => BranchId = value; }
        public int ORG_ID { get => OrgId; set => OrgId = value; }
        public int APPLICATION_ID { get => AppId; set => AppId = value; }
        public int RECEIPT_NO { get; set; }
        public string PR_YEAR { get; set; }
        public string PR_MONTH { get; set; }
        /// <summary>
        /// RECEIPT_NO_ is a separate string with no link to the int RECEIPT_NO; setting one leaves
        /// the other unchanged.
        /// </summary>
        public string RECEIPT_NO_ { get; set; }

        public string RECEIPT_DOC_NO { get; set; }
        public string CLEARENCE_DATE { get; set; }
        public string KNOCKOFF_DATE { get; set; }
        public string PR_REF_NO { get; set; }
        public string VOUCHER_TYPE { get; set; }
        public string STATUS { get; set; }
        public string REASON { get; set; }
        public string COMMENTS { get; set; }
        public string POLICY_HOLDER_CODE { get; set; }
        public string POLICY_HOLDER_NAME { get; set; }

        public string BANK_CODE { get; set; }
        public string BRANCH_CODE { get; set; }
        public string SL_CODE { get; set; }
        public string SL_TYPE { get; set; }
        public string INSTRUMENT_TYPE { get; set; }
        public string INSTRUMENT_NUMBER { get; set; }
        public string INSTRUMENT_DATE { get; set; }
        public string DRAWN_ON { get; set; }
        public double INSTRUMENT_AMOUNT { get; set; }
        public string CLEAR_TAG { get; set; }
        public string BANK_ACCOUNT_CODE { get; set; }
        public string GetWhereCond
        {
            get
            {
                var Cond = new StringBuilder(" where ");
                // The int fields are written inside quotes without escaping, since an int's text
                // has no quote; ORG_ID 4 gives ORG_ID= '4'.
                Cond.Append(" ORG_ID= '" + this.ORG_ID + "' ");
                Cond.Append(" and BRANCH_ID= '" + this.BRANCH_ID + "' ");
                Cond.Append(" and RECEIPT_NO= '" + this.RECEIPT_NO + "' ");
                // Only the string fields pass through EscapeLiteral: a PR_MONTH of M'1 becomes
                // 'M''1', and a null month becomes ''.
                Cond.Append(" and PR_MONTH= '" + EscapeLiteral(this.PR_MONTH) + "' ");
                Cond.Append(" and PR_YEAR= '" + EscapeLiteral(this.PR_YEAR) + "' ");
                return Cond.ToString();
            }
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        public OracleParameter[] GetWhereParams
        {
            get
            {
                // Parameter values keep their own types, so the three ints are passed as numbers
                // rather than as the quoted text GetWhereCond writes.
                OracleParameter[] WhereParams = { new OracleParameter("ORG_ID", ORG_ID),
                                                  new OracleParameter("BRANCH_ID", BRANCH_ID),
                                                  new OracleParameter("RECEIPT_NO", RECEIPT_NO),
                                                  new OracleParameter("PR_MONTH", PR_MONTH),
                                                  new OracleParameter("PR_YEAR", PR_YEAR)};
                return WhereParams;
            }
        }

        /// <summary>
        /// RECEIPT_NO serves as both the number key and the number field name, with
        /// PROVISIONAL_RECEIPT_HEADER_T as the table and an empty document type field.
        /// </summary>
        public override string DocNoKey => "RECEIPT_NO";

        public override string DocNoFieldName => "RECEIPT_NO";

        public override string TableName => "PROVISIONAL_RECEIPT_HEADER_T";

        public override string DocTypeFieldName => "";

        public ProvisionalReceiptDetailModel[] Details { get; set; }
    }
}
