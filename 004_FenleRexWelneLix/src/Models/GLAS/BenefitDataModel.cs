/*
 * Flat record of one benefit's rating and treaty settings, covering age and sum-insured bands,
 * rates, loadings, discounts and reinsurance limits, with no behaviour of its own.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class BenefitDataModel
    {
        public int BENEFIT_CODE { get; set; }
        public string BENEFIT_DESC { get; set; }
        public string SUM_INSURED_BASIS { get; set; }
        /// <summary>
        /// Nothing ties AGE_FROM to AGE_TO or SA_FROM to SA_TO, so a reversed band is stored
        /// exactly as given.
        /// </summary>
        public int AGE_FROM { get; set; }
        public int AGE_TO { get; set; }
        public double SALARY_FACTOR { get; set; }
        public double FLAT_AMOUNT { get; set; }
        public double PERCENT_OF_BASIC { get; set; }
        public double SA_FROM { get; set; }
        public double SA_TO { get; set; }
        public string TREATY_TYPE { get; set; }
        public string TREATY_REQ_BASED_ON { get; set; }
        public string TREATY_UNDWT_BASIS { get; set; }
        public string TREATY_AGE_BASIS { get; set; }
        public string TREATY_DETAIL_CODE { get; set; }
        public string CALCULATION_BASIS { get; set; }
        public string CALCULATION_AGE_TYPE { get; set; }
        public double QUOTA_SHARE { get; set; }
        public double FREE_COVER_LIMIT { get; set; }
        public double NET_RATE { get; set; }
        public double GROSS_RATE { get; set; }
        public double LOADING_PERCENT { get; set; }
        /// <summary>
        /// IsBasic and IsRider are separate settable flags, so both can be true or both false at
        /// once.
        /// </summary>
        public bool IsBasic { get; set; }
        public bool IsRider { get; set; }
        public string Benefit_Type { get; set; }
        public double COMPANY_RETENTION { get; set; }
        public double QUOTA_SHARE_LIMIT { get; set; }
        public double TREATY_LIMIT { get; set; }
        public double Volume_Discount { get; set; }
        public double ClassWiseLoading { get; set; }
        public double ClaimLoading { get; set; }
        public double ClaimDiscount { get; set; }
        public string NetRounding { get; set; }
        public string TermWiseTag { get; set; }      
    }
}
