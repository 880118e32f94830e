/*
 * Product setup for a main product code, holding limits, fees, age and calculation bases,
 * contribution margins and several "Y" tags. Read-only flags interpret the numeric type codes and
 * tags. Some members are virtual, so a subclass can replace them and change what the dependent
 * flags report.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class ProductSetupDataModel
    {
        public int MAIN_PRODUCT_CODE { get; set; }
        public double MAX_PARTIAL_SURRENDER { get; set; }
        public double MIN_RESIDUAL_VALUE { get; set; }
        public double TOPUP_ALLOCATION { get; set; }
        public string COST_CENTER_CODE { get; set; }
        public string AGE_BASIS { get; set; }
        public string CALCULATION_AGE_TYPE { get; set; }
        public string TABARRU_CALC_TYPE { get; set; }
        public string BID_OFFER_PRICE_SAME { get; set; }
        public string TERM_CONT_ROUNDING_TYPE { get; set; }
        /// <summary>
        /// Virtual: a derived class may compute this instead of storing it.
        /// </summary>
        public virtual double OFFER_SPREAD_RATE { get; set; }
        public string DESCRIPTION { get; set; }
        public int TREATY_DETAIL_CODE { get; set; }
        public int ANF_MONTHS_AFTER_COMM { get; set; }
        public int ANF_VALID_MONTHS { get; set; }
        public int LAPSE_REINSTATE_YEARS { get; set; }
        public int NON_PAYMENT_STATUS { get; set; }
        public int LAPSE_CHARGES_MONTHS { get; set; }
        public int MAX_MATURITY_AGE { get; set; }
        public int MIN_CONTRIBUTION { get; set; }
        public int MIN_CONTRIBUTION_ADHOC { get; set; }
        public int MAX_CONTRIBUTION_ADHOC { get; set; }
        public int SURRENDER_PROCESSING_FEE { get; set; }
        public int DUPLICATE_PMD_CHARGES { get; set; }
        public int DUPLICATE_BUNDLE { get; set; }
        public int BUNDLE_AT_ISSUE { get; set; }
        public int PRODUCT_TYPE_IL { get; set; }
        /// <summary>
        /// Virtual, and read by the three IsContributionType flags, so an override changes their
        /// results. For example, a value of 2 makes only IsContributionTypeRegular true, while 0 or
        /// 4 makes all three false.
        /// </summary>
        public virtual int CONTRIBUTION_TYPE_IL { get; set; }
        public virtual int LAST_AGE_INDEX { get; set; }
        public virtual double CONT_MARGIN { get; set; }
        public virtual double EXPECTED_CLAIM { get; set; }
        public virtual double INVESTMENT_INCOME { get; set; }
        public virtual double WAQALA_FEE { get; set; }
        public string INPUT_BASIS { get; set; }
        public double DISCOUNTING_FACTOR { get; set; }
        public string PAY_TERM { get; set; }
        public string ALLOW_REVERSE_CALC { get; set; }
        public virtual string AUTO_CALCULATION_TAG { get; set; }
        public string AUTO_UNDERWRITING_TAG { get; set; }
        public string NEED_ANALYSIS_REQD { get; set; }
        public string ACTIVE { get; set; }
        public string ILLUSTRATION_DETAILS_BASES { get; set; }
        /// <summary>
        /// Tag flags need the exact uppercase "Y"; null gives false.
        /// </summary>
        public bool IsActive { get { return ACTIVE == "Y"; } }
        /// <summary>
        /// IsTermBased and IsProductTermBased make the same test, PRODUCT_TYPE_IL == 2. The int
        /// defaults to 0, so both are false until the field is set.
        /// </summary>
        public bool IsTermBased { get { return PRODUCT_TYPE_IL == 2; } }
        /// <summary>
        /// True only when INPUT_BASIS is exactly "F"; any other value or null gives false.
        /// </summary>
        public bool IsProductFaceValueBased { get { return INPUT_BASIS == "F"; } }
        public bool IsContributionTypeSingle { get { return CONTRIBUTION_TYPE_IL == 1; } }
        public bool IsContributionTypeRegular { get { return CONTRIBUTION_TYPE_IL == 2; } }
        public bool IsContributionTypeTopUp { get { return CONTRIBUTION_TYPE_IL == 3; } }
        public bool IsProductTermBased { get { return PRODUCT_TYPE_IL == 2; } }
        public bool IsBidOfferPriceSame { get { return BID_OFFER_PRICE_SAME == "Y"; } }
        public bool IsReverseCalculationEnabled { get { return ALLOW_REVERSE_CALC == "Y"; } }
    }
}
