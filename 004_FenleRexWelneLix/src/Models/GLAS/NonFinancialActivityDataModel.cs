/*
 * Three tags describe a non-financial activity: whether it is financial, whether underwriting is
 * required, and whether the IL must be revised.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class NonFinancialActivityDataModel
    {
        public string FINANCIAL_TAG { get; set; }

        public string UNDWT_REQUIRED_TAG { get; set; }

        public string REVISE_IL_TAG { get; set; }
    }
}
