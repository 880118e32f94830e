/*
 * Holds one top-up request and builds the filter that locates it by ORG_ID, BRANCH_ID and
 * TOP_UP_ID. The filter comes either as literal SQL text from GetWhereCond or as Oracle bind
 * parameters from GetWhereParams. All keys and dates are strings, so no conversion or validation
 * happens here.
 */
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Text;
using System.Transactions;
using FenleRex.DordaTia;
using FenleRex.BelvaVia;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ILTopUpRequestModel
    {
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string TOP_UP_ID { get; set; }
        public string TOPUP_DOC_NO { get; set; }
        public string TOPUP_DOC_NO_KEY { get; set; }
        public string APPLICATION_ID { get; set; }
        public string TRANSFER_DATE { get; set; }
        public string REQUEST_DATE { get; set; }
        public double TOPUP_AMOUNT { get; set; }
        public string SUBMIT_FLAG { get; set; }
        public string POST_DATE { get; set; }

        /// <summary>
        /// FromDate and ToDate take no part in either key helper.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }

        #region SubModels

        public DocumentHeaderModelILAS doc { get; set; }

        #endregion SubModels
        public string GetWhereCond
        {
            get
            {
                // With ORG_ID 1, BRANCH_ID 2 and TOP_UP_ID 7, this yields where ORG_ID='1' and
                // BRANCH_ID='2' and TOP_UP_ID='7', with extra spaces around each part; each value
                // passes through QuoteLiteral first.
                var oSb = new System.Text.StringBuilder(" where ");
                oSb.Append(" ORG_ID=").Append(QuoteLiteral(this.ORG_ID)).Append(" ");
                oSb.Append(" and BRANCH_ID=").Append(QuoteLiteral(this.BRANCH_ID)).Append(" ");
                oSb.Append(" and TOP_UP_ID=").Append(QuoteLiteral(this.TOP_UP_ID)).Append(" ");
                return oSb.ToString();
            }
        }
        /// <summary>
        /// A null key becomes an empty quoted string, so a missing key filters on '' rather than
        /// throwing.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
        public OracleParameter[] GetWhereParams
        {
            get
            {

                var oParams = new OracleParameter[3]{ new OracleParameter("ORG_ID", this.ORG_ID),
                                                                                       new OracleParameter("BRANCH_ID", this.BRANCH_ID),
                                                                                       new OracleParameter("TOP_UP_ID", this.TOP_UP_ID) };
                return oParams;
            }
        }
    }
}
