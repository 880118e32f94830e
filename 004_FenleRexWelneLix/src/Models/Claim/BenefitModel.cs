namespace FenleRex.WelneLix.Models.Claim
{
    /// <summary>
    /// A benefit selected on a claim. It carries the claim's own fields (TotalDays,
    /// MonthlyMaxAmount, CLAIM_YEAR, ...) that the TTD calculation reads, so it extends ClaimModel.
    /// </summary>
    public class BenefitModel : ClaimModel
    {
        public double PERCENTAGE { get; set; }
        public double MonthlyMaxAmount { get; set; }
        /// <summary>
        /// "M" when the benefit's amount was entered by hand (INITIAL_CLAIM_AMOUNT is then used as is).
        /// </summary>
        public string MANUAL_TAG { get; set; }
        /// <summary>
        /// The amount claimed for this benefit; NaN (the default) when none was given, so the sum
        /// insured is used instead.
        /// </summary>
        public double INITIAL_CLAIM_AMOUNT { get; set; } = double.NaN;
        public string SCHEME_LIST { get; set; }
        /// <summary>
        /// Requested amount for the benefit; null when none was entered.
        /// </summary>
        public double? ClaimAmount { get; set; }
        public double ApprovedAmount { get; set; }
    }
}
