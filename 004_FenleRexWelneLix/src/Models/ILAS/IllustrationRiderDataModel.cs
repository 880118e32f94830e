/*
 * Holds one benefit row of an illustration, whether the main plan or a rider (by MappingType):
 * sum-assured limits, rates, annual and modal contributions, loadings, terms, dates and age
 * limits. Boolean properties decode the stored codes: CalculationType from 1 to 4, DecisionCode
 * against ProjectGlobalValues underwriting constants, and MappingType, EndorsementTag,
 * BenefitTermType and ContributionRateBasis against literal strings. IsValidForLoading combines
 * the decision checks to say whether loadings may apply.
 */
using System;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// The debugger shows RiderCode under the label "BenefitCode".
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("BenefitCode: {RiderCode} RiderRate: {RiderRate} SA: {RiderSA} RiderContributionModal: {RiderContributionModal} RiderContribution: {RiderContribution} TotalContributionModal {TotalContributionModal}")]
    public class IllustrationRiderDataModel
    {
        public Int32 OrgId { get; set; }
        public Int32 BranchId { get; set; }
        public int RiderCode { get; set; }
        public Double RiderSA { get; set; }
        public Double RiderRate { get; set; }
        public Double RiderNetRate { get; set; }
        public Double RiderContribution { get; set; }
        public Double RiderNetContribution { get; set; }
        public Double RiderContributionModal { get; set; }
        public Double RiderNetContributionModal { get; set; }
        public double TotalContributionAnnual { get; set; }
        public double TotalContributionModal { get; set; }
        public double MonthlyAmount { get; set; }

        public double LoadingContribution { get; set; }
        public double LoadingContributionModal { get; set; }
        public int DISPLAY_ORDER { get; set; }
        public Boolean Chargable { get; set; }

        public double MinSA { get; set; }
        public double MinSACap { get; set; }
        public double MaxSA { get; set; }
        public double RemainingSA { get; set; }
        public double MaxSACap { get; set; }


        public double RiderFaceValue { get; set; }
        public double AnnualContribution { get; set; }
        public double ModeContribution { get; set; }
        public double LoadingFactorType { get; set; }
        public double LoadingFactorAmount { get; set; }
        public double WakalaPercent { get; set; }
        public double SAPercent { get; set; }
        public int CalculationType { get; set; }
        public String InputBasis { get; set; }
        public String IncludeTerm { get; set; }

        public String ContributionRateBasis { get; set; }

        public int RiderTerm { get; set; }
        public int PaymentTerm { get; set; }
        public string Remarks { get; set; }

        public string DecisionCode { get; set; }
        public string MappingType { get; set; }
        public string TermWiseTag { get; set; }
        public double TotalAnnualLoadingContribution { get; set; }
        public double TotalModeLoadingContribution { get; set; }
        public int CalculationOrder { get; set; }
        public string IndexationOn { get; set; }

        public String RiderDesc { get; set; }
        public String SAType { get; set; }
        
        public String BenefitTermType { get; set; }
        
        public String EndorsementTag { get; set; }

        public String EffectiveDate { get; set; }
        public String ExpiryDate { get; set; }
        public Int32 MinAge { get; set; }
        public Int32 MaxAge { get; set; }


        /// <summary>
        /// CalculationType values 1 to 4 select SA basis, monthly income, contribution basis and
        /// hospital cash basis. Any other value, including the default 0, makes all four checks
        /// false.
        /// </summary>
        public bool IsCalculationTypeSABasis
        {
            get { return CalculationType == 1; }
        }

        public bool IsCalculationTypeMonthlyIncome
        {
            get { return CalculationType == 2; }
        }
        public bool IsCalculationTypeBasedOnContribution
        {
            get { return CalculationType == 3; }
        }
        public bool IsCalculationTypeHospitalCashBasis
        {
            get { return CalculationType == 4; }
        }

        /// <summary>
        /// DecisionCode is a string and each constant is compared through its ToString() form, so
        /// the stored text must match that form exactly.
        /// </summary>
        public bool IsDecisionStandard
        {
            get { return DecisionCode == ProjectGlobalValues.UNDWT_DECISION_STANDARD.ToString(); }
        }
        public bool IsDecisionSubStandard
        {
            get { return DecisionCode == ProjectGlobalValues.UNDWT_DECISION_SUB_STANDARD.ToString(); }
        }
        public bool IsDecisionDeclined
        {
            get { return DecisionCode == ProjectGlobalValues.UNDWT_DECISION_DECLINED.ToString(); }
        }
        public bool IsDecisionCancelOnRequest
        {
            get { return DecisionCode == ProjectGlobalValues.UNDWT_DECISION_CANCEL_ON_REQUEST.ToString(); }
        }
        
        /// <summary>
        /// True for either a declined decision or a cancel-on-request decision.
        /// </summary>
        public bool IsDecisionDeclinedOrCancelled
        {
            get { return IsDecisionDeclined || IsDecisionCancelOnRequest; }
        }


        /// <summary>
        /// True only for "F". Any other basis, including null, is not a flat amount.
        /// </summary>
        public bool IsContributionRateBasisFlatAmount
        {
            get { return ContributionRateBasis== "F"; }
        }
        public bool IsMainPlan
        {
            get { return MappingType == "B"; }
        }

        public Boolean IsRider
        {
            get { return MappingType == "R"; }
        }

        public Boolean IsDeleted
        {
            get { return EndorsementTag == "D"; }
        }

        /// <summary>
        /// "EMP" means the benefit term equals the main plan term and "LEMP" means it is at most
        /// that term. The two checks never both hold.
        /// </summary>
        public Boolean IsBenefitTermEqualToMainPlanTerm
        {
            get
            {
                return BenefitTermType == "EMP";
            }
        }

        public Boolean IsBenefitTermLessThanOrEqualToMainPlanTerm
        {
            get
            {
                return BenefitTermType == "LEMP";
            }
        }
        /// <summary>
        /// A missing DecisionCode counts as valid, as do standard and sub-standard decisions.
        /// Declined, cancel-on-request or any other code gives false.
        /// </summary>
        public Boolean IsValidForLoading
        {
            get { return String.IsNullOrEmpty(DecisionCode) || IsDecisionSubStandard || IsDecisionStandard; }
        }
    }
}
