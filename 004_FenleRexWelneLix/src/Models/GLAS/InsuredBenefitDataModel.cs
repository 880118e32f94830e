/*
 * Pairs a benefit code with the underwriting loading rate applied to it.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class InsuredBenefitDataModel
    {
        public int BENEFIT_CODE { get; set; }
        public double UW_LOADING_RATE { get; set; }
    }
}
