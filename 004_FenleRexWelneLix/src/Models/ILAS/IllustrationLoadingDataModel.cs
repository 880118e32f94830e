/*
 * Holds one underwriting loading for a benefit: its type and code, percentages and EM rates (with
 * RI variants), and contribution figures in annual and modal form. Boolean properties decode
 * LoadingType, DecisionCode, MappingType and EndorsementTag through exact, case-sensitive
 * comparisons with literal codes, so a null field makes every check false.
 */
using System;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationLoadingDataModel
    {
        public string BenefitCode { get; set; }
        public String LoadingType { get; set; }
        public String LoadingCode { get; set; }
        public double LoadingPercent { get; set; }
        public double LoadingPercentRI { get; set; }
        public double LoadingEMRate { get; set; }
        public double LoadingEMRateRI { get; set; }
        public double LoadingPercentTotal { get; set; }
        public double LoadingContribution { get; set; }
        public double LoadingNetContribution { get; set; }
        public double LoadingContributionModal { get; set; }
        public double LoadingNetContributionModal { get; set; }
        /// <summary>
        /// The four type checks test "OC", "RT", "CTRY" and "AL". A LoadingType matching none of
        /// them leaves all four false.
        /// </summary>
        public Boolean IsOccupationalClass
        {
            get
            {
                return LoadingType == "OC";
            }
        }
        public Boolean IsRatingClass
        {
            get
            {
                return LoadingType == "RT";
            }
        }

        public Boolean IsCountryWiseLoading
        {
            get
            {
                return LoadingType == "CTRY";
            }
        }
        public Boolean IsAdditionalLoading
        {
            get
            {
                return LoadingType == "AL";
            }
        }
        public string DecisionCode { get; set; }
        public string MappingType { get; set; }
        public string EndorsementTag { get; set; }


        /// <summary>
        /// These checks use literal strings: "2" for sub-standard, and "3" or "9" for declined or
        /// cancelled.
        /// </summary>
        public Boolean IsDecisionSubStandard
        {
            get { return DecisionCode == "2"; }
        }
        public Boolean IsDecisionDeclinedOrCancelled
        {
            get { return DecisionCode == "3" || DecisionCode == "9"; }
        }
        public Boolean IsDeleted
        {
            get { return EndorsementTag == "D"; }
        }

        /// <summary>
        /// "B" marks the main plan and "R" a rider. Any other MappingType is neither.
        /// </summary>
        public Boolean IsMainPlan
        {
            get { return MappingType == "B"; }
        }

        public Boolean IsRider
        {
            get { return MappingType == "R"; }
        }

        public double LoadingFactorType { get; set; }
        public double LoadingFactorAmount { get; set; }
        public double WakalaPercent { get; set; }

    }
}
