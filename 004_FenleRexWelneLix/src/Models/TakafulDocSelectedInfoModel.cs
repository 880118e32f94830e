/*
 * Data holder for the selected takaful document's details. It holds reference numbers, decision
 * and status codes with descriptions, and suspense amounts, contributions, cash values, units,
 * terms and payment totals. Decisions and statuses come in parallel sets with PMD and underwriting
 * variants, and decisions also have a system variant. Only TotalContributionModal is computed;
 * every other member is a plain settable value.
 */
using System.Web;

namespace FenleRex.WelneLix.Models
{
    public class TakafulDocSelectedInfoModel
    {

        public string RefNo { get; set; }
        public string DocumentTypeCode { get; set; }

        /// <summary>
        /// Decision and status codes are ints, so a code that was never set reads as 0, not null.
        /// </summary>
        public int DecisionCode { get; set; }
        public int DecisionCodeUnderwriting { get; set; }
        public int DecisionCodeSystem { get; set; }
        public string DecisionDesc { get; set; }
        public string DecisionDescPMD { get; set; }
        public int DecisionCodePMD { get; set; }
        public string DecisionDescSystem { get; set; }
        public string DecisionDescUnderwriting { get; set; }

        public string StatusCSSClass { get; set; }
        public string StatusCSSClassPMD { get; set; }
        public string StatusCSSClassUnderwriting { get; set; }
        public string DecisionReason { get; set; }

        public int GracePeriodDays { get; set; }

        public int StatusCode { get; set; }
        public int StatusCodePMD { get; set; }
        public int StatusCodeUnderwriting { get; set; }
        public string StatusDesc { get; set; }
        public string StatusDescPMD { get; set; }
        public string StatusDescUnderwriting { get; set; }
        public string StatusDate { get; set; }
        public string StatusDatePMD { get; set; }

        public double SuspenseAmountRegularProposal { get; set; }
        public double SuspenseAmountRegularPolicy { get; set; }
        public double SuspenseAmountTopUpProposal { get; set; }
        public double SuspenseAmountTopUpPolicy { get; set; }

        public string PaymentMode { get; set; }
        public string PaymentModeDesc { get; set; }

        public string CNICNo { get; set; }
        public string Name { get; set; }
        public string IllustrationRefNo { get; set; }
        public string ProposalRefNo { get; set; }
        public string DocTypeDesc { get; set; }
        public string SubProductDesc { get; set; }
        /// <summary>
        /// StatusReportPath, AssigneeName and LastDayEndDate start as empty strings rather than
        /// null, so they can be read without null checks; the other strings default to null.
        /// </summary>
        public string StatusReportPath { get; set; } = "";
        public string AssigneeName { get; set; } = "";

        public string CommDate { get; set; }
        public string LastDayEndDate { get; set; } = "";
        public double BasicContributionModal { get; set; }
        public double RiderContributionModal { get; set; }
        public double MainPlanLoading { get; set; }
        public double RiderLoading { get; set; }

        /// <summary>
        /// Sums the four modal parts on each read. For example, basic 1000, rider 200, rider
        /// loading 50 and main plan loading 100 give 1350. Nothing is stored, so setting the parts
        /// is enough to change the total.
        /// </summary>
        public double TotalContributionModal => BasicContributionModal + RiderContributionModal + RiderLoading + MainPlanLoading;
        public double CashValueRegular { get; set; }
        public double CashValueAdhoc { get; set; }

        /// <summary>
        /// Both indices start at 0.00, which is the same as the default for a double.
        /// </summary>
        public double SumCoveredIndex { get; set; } = 0.00;
        public double ContributionIndex { get; set; } = 0.00;


        public double TotalUnitsAvailableRegular { get; set; }
        public double TotalUnitsAvailableAdhoc { get; set; }

        public int PolicyTerm { get; set; }
        public int PaymentTerm { get; set; }
        public int CurrentMemberAge { get; set; }
        public double FirstYearTopUp { get; set; }

        public double TotalPaidContribution { get; set; }
        public double TotalPaidContributionRegular { get; set; }
        public double TotalPaidContributionAdhoc { get; set; }

        public double TotalLapsedAmountRegular { get; set; }
        public double TotalLapsedAmountAdhoc { get; set; }
        public double TotalLapsedChargesAmount { get; set; }
        public int TotalScore { get; set; }
        public string SuitabilityAnalysisResult { get; set; }

        public string PolicyHoldFlag { get; set; }

    }
}
