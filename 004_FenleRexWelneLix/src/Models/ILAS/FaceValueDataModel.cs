/*
 * Carries a sum covered, its ratio, the total term contribution and free-text remarks.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class FaceValueDataModel
    {
        public double SumCovered { get; set; }
        public double SumCoveredRatio { get; set; }
        public double TotalTermContribution { get; set; }
        public string Remarks { get; set; }
    }
}
