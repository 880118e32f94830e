using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Model for Unit NAV Adjustment Fund NIV section.
    /// </summary>
    public class UnitNAVAdjustmentDataModel
    {

        /// <summary>
        /// One fund's NIV value for the adjustment screen.
        /// </summary>
        public int FUND_CODE { get; set; }
        public double FUND_NIV { get; set; }
    }
}
