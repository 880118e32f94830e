/*
 * Holds a surplus process header keyed by ORG_ID and PROCESS_ID, with its total, its as-at date,
 * and an array of detail lines. Each detail line links a serial number and surplus amount to a
 * document header. The key is available as quoted literal SQL or as Oracle bind parameters, both
 * built from the same two string properties.
 */
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Text;
using FenleRex.DordaTia;
using FenleRex.BelvaVia;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class SurplusProcessDataModel
    {
        public string ORG_ID { get; set; }
        public string PROCESS_ID { get; set; }
        public string AS_AT_DATE { get; set; }
        /// <summary>
        /// TOTAL_AMOUNT is set on its own; nothing here sums the Details amounts into it.
        /// </summary>
        public double TOTAL_AMOUNT { get; set; }

        #region SubModels
        public SurplusProcessDetailDataModel[] Details { get; set; }
        #endregion SubModels

        public string GetWhereCond
        {
            get
            {
                var oSb = new System.Text.StringBuilder(" where ");
                oSb.Append(" ORG_ID=").Append(QuoteLiteral(this.ORG_ID)).Append(" ");
                oSb.Append(" and PROCESS_ID=").Append(QuoteLiteral(this.PROCESS_ID)).Append(" ");
                return oSb.ToString();
            }
        }
        /// <summary>
        /// A null key becomes '' and an embedded quote is doubled, so O'B becomes 'O''B'.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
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
    }

    public class SurplusProcessDetailDataModel
    {
        public int SERIAL_NO { get; set; }
        public double SURPLUS_AMOUNT { get; set; }

        #region Sub Models
        public DocumentHeaderModelILAS doc { get; set; }
        #endregion Sub Models
    }
}
