/*
 * Gathers what is shown for one selected illustration: the participant's identity, plan and term
 * settings, contribution and cover figures, channel and agent details, and nested rider, fund and
 * FAP lists plus rate and detail tables. It has no behaviour; values pass in and out through its
 * properties only.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationSelectedInfoDataModel
    {
        public string ReferenceNo { get; set; }
        /// <summary>
        /// IssueCount and Age are strings here, while the terms and money figures are doubles, so
        /// callers convert as needed.
        /// </summary>
        public string IssueCount { get; set; }
        public string CNICNo { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string DateofBirth { get; set; }
        public string Age { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public string MainPlan { get; set; }
        public string ParticipantName { get; set; }
        public string CalculationTypeDesc { get; set; }
        public double MembershipTerm { get; set; }
        public double PayingTerm { get; set; }
        public string ModeOfPayment { get; set; }
        public string TaxStatus { get; set; }
        public double ModalContribution { get; set; }
        public double CoverMultiple { get; set; }
        public double FaceValue { get; set; }
        public double FaceValueIndexation { get; set; }
        public double ContributionIndexation { get; set; }
        public double AnnualBasicContribution { get; set; }
        public double BasicContributionModal { get; set; }
        public double TotalContributionModal { get; set; }
        public string Channel { get; set; }
        public string Partner { get; set; }
        public string PartnerBranch { get; set; }
        public string Model { get; set; }
        public string Agent { get; set; }
        public string TaxStatusFilerNonFiler { get; set; }
        public string ExpectedCommencementDate { get; set; }
        /// <summary>
        /// RefNo and RefNoKey sit beside ReferenceNo as separate properties, and nothing in the
        /// class keeps them in step.
        /// </summary>
        public string RefNo { get; set; }
        public string RefNoKey { get; set; }
        public int SubProductCode { get; set; }

        /// <summary>
        /// These two start as empty strings, so reading them before assignment gives an empty
        /// string rather than null.
        /// </summary>
        public string SuiteAnalysisTabAllowed { get; set; } = "";
        public string SuiteAnalysisTabShowScore { get; set; } = "";

        public IllustrationRiderDataModel[] RidersDetails { get; set; }
        public IllustrationRiderDataModel[] RidersDetailsIllustration { get; set; }
        public IllustrationFundsDataModel[] FundsDetails { get; set; }
        public IllustrationFAPDataModel[] FAPDetails { get; set; }
        /// <summary>
        /// The DataTable properties have no fixed schema here; their columns are whatever the code
        /// that fills them creates.
        /// </summary>
        public System.Data.DataTable GrowthRates { get; set; }
        public System.Data.DataTable InflationRates { get; set; }
        public System.Data.DataTable IllustrationInflationData { get; set; }
        public System.Data.DataTable IllustrationDetail { get; set; }

    }
}
