/*
 * Flat record holding reference and account numbers, partner branch, region and area, contribution
 * amounts, dates and payment details. Amounts and counts are nullable numbers, while every date is
 * kept as text, so no date parsing happens here.
 */
namespace FenleRex.WelneLix.Models.MonxMont
{
    public class MonxMontDataModel
    {
        public string MASTER_REF_NO { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null rather than reading as 0. Callers must handle
        /// null before doing arithmetic.
        /// </summary>
        public double? SUM_COVERED { get; set; }
        public double? BASIC_CONTRIBUTION { get; set; }
        public double? NO_OF_POLICIES { get; set; }
        public double? TOTAL_CONTRIBUTION { get; set; }
        public int? SERIAL_NO { get; set; }
        public int? VERSION_NO { get; set; }
        public int? ORG_ID { get; set; }
        public int? PARTNER_ID { get; set; }
        public string FROM_DATE { get; set; }
        public string TO_DATE { get; set; }
        public int? ROW_COUNT { get; set; }
        public string ISSUE_DATE { get; set; }
        public string CURRENCY_CODE { get; set; }
        public string CUSTOMER_ACC_NO { get; set; }
        public string PARTNER_ACC_NO { get; set; }
        public string TEXT_SEPERATOR { get; set; }
        public string POLICY_TERM { get; set; }
        public string PARTNER_BRANCH_NAME { get; set; }
        public string GROUP_NAME { get; set; }
        public string PARTNER_REGION_NAME { get; set; }
        public string PARTNER_AREA_NAME { get; set; }
        /// <summary>
        /// The installment count is text here, unlike NO_OF_POLICIES, which is a nullable double.
        /// </summary>
        public string NO_OF_INSTALLMENT { get; set; }
        public string MIN_DUE_DATE { get; set; }
        public string OWNER_NAME { get; set; }
        public string BRANCH_MANUAL_CODE { get; set; }
        public string DUE_PREMIUM { get; set; }
        public string PRODUCT_CODE { get; set; }
        public string PMD_TYPE { get; set; }
        public string CONTRIBUTION_TYPE { get; set; }
        public string PAYMENT_MODE { get; set; }
    }
}
