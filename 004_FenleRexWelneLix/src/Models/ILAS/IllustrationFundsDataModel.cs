/*
 * Describes one fund in an illustration. For share, unit count and cash value it carries current,
 * old, new and difference values, alongside the bid price and the fund's risk profile.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationFundsDataModel
    {
        public int SerialNo { get; set; }
        public int FundCode { get; set; }
        public string FundDesc { get; set; }
        public double FundShare { get; set; }
        public double FundShareNew { get; set; }
        public double FundShareOld { get; set; }
        public double FundShareDiff { get; set; }
        public double NoOfUnits { get; set; }
        public double NoOfUnitsOld { get; set; }
        public double NoOfUnitsNew { get; set; }
        public double NoOfUnitsDiff { get; set; }
        public double CashValue { get; set; }
        public double CashValueNew { get; set; }
        public double CashValueDiff { get; set; }
        public double BidPrice { get; set; }
        public string RiskProfile { get; set; }
    }
}
