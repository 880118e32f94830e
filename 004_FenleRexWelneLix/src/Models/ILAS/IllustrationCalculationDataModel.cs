/*
 * Gathers the inputs for an illustration contribution calculation: document keys, the insured's
 * age, gender and smoker tag, the plan and rider terms, sums covered, contribution amounts,
 * indexation, loading factors and the Wakala percentage. The Loadings and Riders arrays attach the
 * per-benefit loading and rider rows. The model has no logic, so the calculation that reads it
 * decides which fields matter.
 */
using System;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationCalculationDataModel
    {
        public int OrgId { get; set; }
        public int BranchId { get; set; }
        public int Age { get; set; }
        public int EntryAge { get; set; }
        public int MainProductCode { get; set; }
        public int SubProductCode { get; set; }
        public int IssueCount { get; set; }
        public string DocNo { get; set; }
        public string SmokerTag { get; set; }
        public string ReferenceKey { get; set; }
        public int DocYear { get; set; }
        /// <summary>
        /// Defaults to false, so only callers that set it mark the input as coming from PMD
        /// underwriting.
        /// </summary>
        public Boolean FromPMDUnderwriting { get; set; } = false;
        public int ApplicationId { get; set; }
        public int PolicyTerm { get; set; }
        public int RiderCode { get; set; }
        public int PolicyYear { get; set; }

        public int RiderTerm { get; set; }
        public string DecisionCode { get; set; }
        public string Gender { get; set; }
        public string RefNo { get; set; }
        public string RiderDesc { get; set; }
        public string IssueDate { get; set; }
        public double MainPlanSA { get; set; }
        public double RiderSA { get; set; }
        public double LoadingFactorType { get; set; }
        public double LoadingFactorAmount { get; set; }
        public double WakalaPercent { get; set; }
        public double BasicContributionModal { get; set; }
        public double BasicContributionAnnual { get; set; }
        public double MinContribution { get; set; }
        public double SumCoveredIndexation { get; set; }
        public double ContributionIndexation { get; set; }
        /// <summary>
        /// Stored as a double even though it is named as a code.
        /// </summary>
        public double OccupationCode { get; set; }

        public string IndexationOn { get; set; }
        //IL Doc Info
        public double TargetValue { get; set; }
        public double PaymentTerm { get; set; }
        public string PaymentMode { get; set; }
        public string FromIllustration { get; set; }
        public double BidOffer { get; set; }
        public string ILDocReferenceKey { get; set; }
        /// <summary>
        /// Stays null unless assigned, so readers of these arrays must handle null as well as
        /// empty.
        /// </summary>
        public IllustrationLoadingDataModel[] Loadings { get; set; }
        public IllustrationRiderDataModel[] Riders { get; set; }
        
    }
}
