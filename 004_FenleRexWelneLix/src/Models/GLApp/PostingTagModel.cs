/*
 * Carries the keys that identify one posted document row and turns them into a SQL WHERE clause.
 * GetWhereCond joins every key with "and" as an equality test against a quoted literal. Each
 * string key passes through Quote first.
 */
using System;
using System.Web;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class PostingTagModel
    {
        public int COMMISION_CYCLE_ID { get; set; }
        public string POSTED_DATE { get; set; }
        public string ORG_ID { get; set; }
        public string BRANCH_ID { get; set; }
        public string PRODUCT_CODE { get; set; }
        public string SUB_PRODUCT_CODE { get; set; }
        public string TAKAFUL_TYPE { get; set; }
        public string DOCUMENT_TYPE { get; set; }
        public string DOCUMENT_NO { get; set; }
        public string RECORD_TYPE { get; set; }
        public string DOCUMENT_YEAR { get; set; }
        public string ISSUE_COUNT { get; set; }
        public string APPLICATION_ID { get; set; }
        public string ENDORSEMENT_NO { get; set; }
        /// <summary>
        /// The clause begins with a space and "where", so it can be appended straight after a table
        /// name. A null key gives ORG_ID='' because Quote returns null and C# concatenates null as
        /// an empty string.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                string strWhere = " where ORG_ID='" + Quote(ORG_ID) + "' ";
                strWhere = strWhere + " and BRANCH_ID='" + Quote(BRANCH_ID) + "' ";
                strWhere = strWhere + " and PRODUCT_CODE='" + Quote(PRODUCT_CODE) + "' ";
                strWhere = strWhere + " and SUB_PRODUCT_CODE='" + Quote(SUB_PRODUCT_CODE) + "' ";
                strWhere = strWhere + " and TAKAFUL_TYPE='" + Quote(TAKAFUL_TYPE) + "' ";
                strWhere = strWhere + " and DOCUMENT_TYPE='" + Quote(DOCUMENT_TYPE) + "' ";
                strWhere = strWhere + " and DOCUMENT_NO='" + Quote(DOCUMENT_NO) + "' ";
                strWhere = strWhere + " and RECORD_TYPE='" + Quote(RECORD_TYPE) + "' ";
                strWhere = strWhere + " and DOCUMENT_YEAR='" + Quote(DOCUMENT_YEAR) + "' ";
                strWhere = strWhere + " and ISSUE_COUNT='" + Quote(ISSUE_COUNT) + "' ";
                strWhere = strWhere + " and ENDORSEMENT_NO='" + Quote(ENDORSEMENT_NO) + "' ";
                strWhere = strWhere + " and APPLICATION_ID='" + Quote(APPLICATION_ID) + "' ";
                // The integer cycle id is also written inside quotes, so 15 becomes
                // COMMISION_CYCLE_ID='15' and every condition has the same quoted form.
                strWhere = strWhere + " and COMMISION_CYCLE_ID='" + COMMISION_CYCLE_ID.ToString() + "' ";
                return strWhere;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside its literal, so A'B becomes A''B;
        /// null passes through unchanged.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
