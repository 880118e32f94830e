namespace FenleRex.WelneLix.Models.Claim
{
    /// <summary>
    /// A benefit selected on a claim. It carries the claim's own fields (TotalDays,
    /// MonthlyMaxAmount, CLAIM_YEAR, ...) that the TTD calculation reads, so it extends ClaimModel.
    /// </summary>
    public class BenefitModel : ClaimModel
    {
        public double PERCENTAGE { get; set; }
    }
}
