/*
 * Holds one settlement row for the duplicate check, keyed by ORG_ID, BRANCH_ID and PROCESS_ID,
 * together with amounts, reference numbers, the linked documents and product data. The three key
 * fields feed two forms of the same filter: a literal WHERE string (plain or alias-prefixed) and a
 * matching OracleParameter array. The boolean properties read CHARGES_TO and SETT_TYPE. Whatever
 * fills the object sets IsFullSurrenderExists and IsValidDocumentForSettlement.
 */
using System.Linq;
using System.Text;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class DuplicatePMDILDataModel
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        /// <summary>
        /// Builds " where ORG_ID='1'  and BRANCH_ID='2'  and PROCESS_ID='3' " for ORG_ID 1,
        /// BRANCH_ID 2, PROCESS_ID 3. Every value is an int, so no quote escaping is needed.
        /// </summary>
        public string GetWhereCond
        {
            get
            {

                StringBuilder sbCond = new StringBuilder(" where ");
                sbCond.Append(" ORG_ID='").Append(ORG_ID).Append("' ");
                sbCond.Append(" and BRANCH_ID='").Append(BRANCH_ID).Append("' ");
                sbCond.Append(" and PROCESS_ID='").Append(PROCESS_ID).Append("' ");
                return sbCond.ToString();
            }
        }
        /// <summary>
        /// Gives one parameter per key column, in the same order as GetWhereCond, named after the
        /// column and holding the current property value.
        /// </summary>
        public Oracle.ManagedDataAccess.Client.OracleParameter[] GetWhereParams
        {
            get
            {
                Oracle.ManagedDataAccess.Client.OracleParameter[] queryParams = new Oracle.ManagedDataAccess.Client.OracleParameter[] {
                    new Oracle.ManagedDataAccess.Client.OracleParameter("ORG_ID", ORG_ID),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("BRANCH_ID", BRANCH_ID),
                    new Oracle.ManagedDataAccess.Client.OracleParameter("PROCESS_ID", PROCESS_ID)};
                return queryParams;
            }
        }
        /// <summary>
        /// Matches GetWhereCond, but prefixes each column with the alias, for example
        /// "t.ORG_ID='1'" when alias is "t".
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            StringBuilder sbCond = new StringBuilder(" where ");
            sbCond.Append(alias).Append(".").Append("ORG_ID='").Append(ORG_ID).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(BRANCH_ID).Append("' ");
            sbCond.Append(" and ").Append(alias).Append(".").Append("PROCESS_ID='").Append(PROCESS_ID).Append("' ");
            return sbCond.ToString();
        }
        public int PROCESS_ID { get; set; }
        public int SETT_NO { get; set; }
        public int SETT_TYPE { get; set; }
        public int SETT_CATEGORY { get; set; }
        public double SETT_AMOUNT { get; set; }
        public double NET_SETTLEMENT_AMOUNT { get; set; }
        public string PMD_REF_NO { get; set; }
        public string PMD_REF_NO_KEY { get; set; }
        public string REQUEST_DATE { get; set; }
        public string SETT_DATE { get; set; }
        public string PMD_DOC_TYPE { get; set; }
        public double REGULAR_AMOUNT { get; set; }
        public double TOPUP_AMOUNT { get; set; }
        public double PERCENTAGE { get; set; }
        public string CHARGES_TO { get; set; }
        /// <summary>
        /// True only for the exact uppercase "A". A null, empty or any other value is treated as
        /// not chargeable to the agent.
        /// </summary>
        public bool IsChargeableToAgent
        {
            get
            {
                return CHARGES_TO == "A";
            }
        }
        public double SURRENDER_CHARGES { get; set; }
        public GLAS.DimensionDataModel Dimensions { get; set; }
        public DocumentHeaderModelILAS doc { get; set; }
        public DocumentHeaderModelILAS proposal { get; set; }
        public double DocCashValueRegular { get; set; }
        public double DocAvailableUnitsRegular { get; set; }
        public double DocCashValueAdhoc { get; set; }
        public double DocAvailableUnitsAdhoc { get; set; }
        /// <summary>
        /// Compares against the regular partial-surrender settlement-type constant, while
        /// IsPartialSurrenderAdhoc compares against the ad hoc one.
        /// </summary>
        public bool IsPartialSurrender
        {
            get
            {
                return SETT_TYPE == CalvoVio.ProjectGlobalValues.SETTLEMENT_TYPE_REGULAR_PARTIAL_SURRENDER;
            }
        }
        public bool IsPartialSurrenderAdhoc
        {
            get
            {
                return SETT_TYPE == CalvoVio.ProjectGlobalValues.SETTLEMENT_TYPE_ADHOC_PARTIAL_SURRENDER;
            }
        }
        public bool IsFullSurrenderExists { get; set; }
        public GLAS.ProductSetupDataModel ProductInfo { get; set; }
        /// <summary>
        /// Starts as true, so a row stays valid unless some code sets this to false.
        /// </summary>
        public bool IsValidDocumentForSettlement { get; set; } = true;
    }
}
