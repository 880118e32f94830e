/*
 * Holds a unit NAV adjustment process. UnitNAVAdjustmentEntryILModel carries the header with
 * regular and adhoc adjustment amounts and units, status flags, a document header, and an array of
 * per-fund UnitNAVAdjustmentEntryDetailModel rows. ORG_ID, BRANCH_ID and PROCESS_ID identify a
 * process in both classes. The header turns those three keys into a literal WHERE clause, an
 * aliased WHERE clause, or Oracle bind parameters.
 */
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Model for Unit NAV Adjustment Entry Detail Section.
    /// </summary>
    public class UnitNAVAdjustmentEntryDetailModel
    {
        /// <summary>
        /// Each detail row repeats the header's three keys, so its rows can be matched to a process
        /// by those same values.
        /// </summary>
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int PROCESS_ID { get; set; }
        public int FUND_CODE { get; set; }
        public double FUND_NIV { get; set; }
        public double FUND_UNITS { get; set; }
        public int ALLOCATION_TYPE { get; set; }


    }


    /// <summary>
    /// Model for Unit NAV Adjustment Entry.
    /// </summary>
    public class UnitNAVAdjustmentEntryILModel
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int PROCESS_ID { get; set; }
        public double NIV_ADJUSTMENT_AMOUNT_REGULAR { get; set; }
        public double NIV_ADJUSTMENT_AMOUNT_ADHOC { get; set; }
        public double NIV_ADJUSTMENT_UNITS_REGULAR { get; set; }
        public double NIV_ADJUSTMENT_UNITS_ADHOC { get; set; }
        public string PMD_REF_NO { get; set; }
        public string PMD_REF_NO_KEY { get; set; }
        public string REQUEST_DATE { get; set; }
        public string PROCESS_DATE { get; set; }
        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }
        public string CANCEL_FLAG { get; set; }
        public string ADJUSTMENT_TYPE { get; set; }
        public string PROCESS_COMMENTS { get; set; }

        /// <summary>
        /// Both doc and details are null until assigned, because neither has an initialiser.
        /// </summary>
        public DocumentHeaderModelILAS doc { get; set; }
        public UnitNAVAdjustmentEntryDetailModel[] details { get; set; }

        /// <summary>
        /// For ORG_ID 1, BRANCH_ID 2 and PROCESS_ID 3 it yields " where  ORG_ID='1'  and
        /// BRANCH_ID='2'  and PROCESS_ID='3' ", with each integer in quotes. It is rebuilt on every
        /// read.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder sb = new StringBuilder(" where ");
                sb.Append(" ORG_ID='").Append(ORG_ID).Append("' ");
                sb.Append(" and BRANCH_ID='").Append(BRANCH_ID).Append("' ");
                sb.Append(" and PROCESS_ID='").Append(PROCESS_ID).Append("' ");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Each read returns a new array named after the columns. Under positional binding the
        /// order ORG_ID, BRANCH_ID, PROCESS_ID must match the statement's placeholders.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {

                OracleParameter[] parameters = new OracleParameter[] {
                                        new OracleParameter("ORG_ID",ORG_ID),
                                        new OracleParameter("BRANCH_ID",BRANCH_ID),
                                        new OracleParameter("PROCESS_ID",PROCESS_ID),
                                                 };
                return parameters;
            }
        }
        /// <summary>
        /// Prefixes each column with the alias so the clause works in a join. With alias "t" and
        /// keys 1, 2, 3 it gives " where t.ORG_ID='1'  and t.BRANCH_ID='2'  and t.PROCESS_ID='3' ".
        /// A null or empty alias still writes the dot, as in ".ORG_ID".
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            StringBuilder sb = new StringBuilder(" where ");
            sb.Append(alias).Append(".").Append("ORG_ID='").Append(ORG_ID).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(BRANCH_ID).Append("' ");
            sb.Append(" and ").Append(alias).Append(".").Append("PROCESS_ID='").Append(PROCESS_ID).Append("' ");
            return sb.ToString();
        }
    }
}
