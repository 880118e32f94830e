/*
 * Represents one hold or release process row keyed by ORG_ID and PROCESS_ID, with flag properties
 * that read its single-letter status codes. The key can be rendered as literal SQL, as literal SQL
 * with a table alias, or as Oracle bind parameters, all from the same two properties.
 */
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Web;
using FenleRex.DordaTia;
using FenleRex.BelvaVia;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class PolicyHoldReleaseDataModel
    {
        public int ORG_ID { get; set; }
        public int PROCESS_ID { get; set; }
        public string PROCESS_TYPE { get; set; }
        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }
        public string PROCESS_TAG { get; set; }
        public string DOCUMENT_REF_NO { get; set; }
        public string DOCUMENT_REF_KEY { get; set; }
        /// <summary>
        /// These flags are true only for an exact Y; null, empty, N or a lowercase y all read as
        /// false.
        /// </summary>
        public bool IsLocked { get { return this.LOCK_FLAG == "Y"; } }
        public bool IsPosted { get { return this.POST_FLAG == "Y"; } }
        public bool IsProcessed { get { return this.PROCESS_TAG == "Y"; } }

        /// <summary>
        /// A PROCESS_TYPE other than H or D leaves both of these false.
        /// </summary>
        public bool IsProcessTypeHold { get { return this.PROCESS_TYPE == "H"; } }
        public bool IsProcessTypeHoldWithDeUnitization { get { return this.PROCESS_TYPE == "D"; } }

        #region Sub Models

        public DocumentHeaderModelILAS doc { get; set; }
        #endregion Sub Models

        public string GetWhereCond
        {
            get
            {
                // The int keys are wrapped in quotes, so ORG_ID 1 and PROCESS_ID 42 give
                // ORG_ID='1' and PROCESS_ID='42'.
                var oSb = new System.Text.StringBuilder(" where ");
                oSb.Append(" ORG_ID='").Append(this.ORG_ID).Append("' ");
                oSb.Append(" and PROCESS_ID='").Append(this.PROCESS_ID).Append("' ");
                return oSb.ToString();
            }
        }
        public OracleParameter[] GetWhereParams
        {
            get
            {
                var oParams = new OracleParameter[2]{ new OracleParameter("ORG_ID", this.ORG_ID),
                                                                                       new OracleParameter("PROCESS_ID", this.PROCESS_ID)};
                return oParams;
            }
        }
        public string GetWhereCondWithAlias(string alias)
        {
            // The alias is written verbatim before each column, so alias p yields p.ORG_ID and
            // p.PROCESS_ID; it must match an alias in the caller's FROM clause.
            var oSb = new System.Text.StringBuilder(" where ");
            oSb.Append(alias).Append(".").Append("ORG_ID='").Append(this.ORG_ID).Append("' ");
            oSb.Append(" and ").Append(alias).Append(".").Append("PROCESS_ID='").Append(this.PROCESS_ID).Append("' ");
            return oSb.ToString();
        }
    }
}
