/*
 * A plain holder for contribution results: annual and modal basic contribution with Before
 * counterparts, the contribution rate, policy fee rate and amount, and a discounting factor.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ProductContributionRateDataModel
    {
        public double BasicContributionAnnualBefore { get; set; }
        public double BasicContributionModalBefore { get; set; }
        public double BasicContributionAnnual { get; set; }
        public double BasicContributionModal { get; set; }
        public double ContributionRate { get; set; }
        public double PolicyFeeRate { get; set; }
        public double PolicyFeeAmount { get; set; }
        public double DiscountingFactor { get; set; }
    }
}
