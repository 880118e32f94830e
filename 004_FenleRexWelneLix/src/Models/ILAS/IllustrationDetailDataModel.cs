/*
 * Holds figures for one IllustrationId and PolicyYear: effective age, contributions, allocation,
 * mortality rate, sum assured, admin charges and sum at risk. Header links back to the owning
 * illustration.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationDetailDataModel
    {
        public IllustrationHeaderDataModel Header { get; set; }
        public int IllustrationId { get; set; }
        public int EffectiveAge { get; set; }
        public int PolicyYear { get; set; }
        public double BasicContribution { get; set; }
        public double InvestedContribution { get; set; }
        public double AllocationPercentage { get; set; }
        public double AllocationContribution { get; set; }
        public double MortalityRate1 { get; set; }
        public double SumAssured { get; set; }
        public double AdminCharges { get; set; }
        public double SumAssuredAtRisk1 { get; set; }
    }
}
