/*
 * One instalment of a document, holding its dates, posting and waiver tags and the amounts split
 * for that instalment. Two read-only flags turn the tags into booleans.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class DocInstallmentDataModel
    {
        public int SERIAL_NO { get; set; }
        /// <summary>
        /// Dates are kept as strings, and no format is enforced here.
        /// </summary>
        public string DUE_DATE { get; set; }
        public string PERIOD_END_DATE { get; set; }
        public string POSTING_TAG { get; set; }
        public string WAIVED_TAG { get; set; }
        /// <summary>
        /// Both flags need the exact tag "Y"; null, "y" or "N" gives false, and neither flag can be
        /// set directly.
        /// </summary>
        public bool IsPosted { get { return POSTING_TAG == "Y"; } }
        public bool IsWaived { get { return WAIVED_TAG == "Y"; } }
        public double INSTALLMENT_DAYS { get; set; }
        public int INSTALLMENT_YEAR { get; set; }
        public int ALTERATION_YEAR { get; set; }
        public double GROSS_CONTRIBUTION { get; set; }
        public double COMMISSION_AMOUNT { get; set; }
        public double SUM_COVERED { get; set; }
        public double WAKALA_AMOUNT { get; set; }
        public double QUOTA_SHARE_CONTRIBUTION { get; set; }
        public double OSF { get; set; }
        public double PTF { get; set; }
        public double DISCOUNT { get; set; }
        public double DISCOUNT_WITH_NO_WAKALA { get; set; }
        public double GROSS_AFTER_DISCOUNT { get; set; }
        public double RECEIVED_AMOUNT { get; set; }
        public double RIDER_CONTRIBUTION_MODAL { get; set; }
        public double TOTAL_CONTRIBUTION_MODAL { get; set; }
    }
}
