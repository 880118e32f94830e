/*
 * One field of a form, keyed by FORM_ID and FIELD_ID, with display order, sequence, type,
 * mandatory and admin flags. Its effective date range is held as strings.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class CustomFormField
    {
        public int FORM_ID { get; set; }
        public int FIELD_ID { get; set; }
        public int DISPLAY_ORDER { get; set; }
        /// <summary>
        /// Nullable, unlike ATTACHMENT_ID, which defaults to 0 when unset.
        /// </summary>
        public int? VALUE_SET_ID { get; set; }
        public string FIELD_DESC { get; set; }
        public string ACTIVE { get; set; }
        public string FIELD_TYPE { get; set; }
        public int ORDER_SEQUENCE { get; set; }
        public int ATTACHMENT_ID { get; set; }
        public string ADMIN_USE_ONLY { get; set; }
        public string PARENT_TASK { get; set; }
        public string EFFECTIVE_START_DATE { get; set; }
        public string EFFECTIVE_END_DATE { get; set; }
        public string ATTACHMENT_BY_USER { get; set; }
        public string ADMIN_EDITABLE { get; set; }
        public string FIELD_MANDATORY { get; set; }
    }
}
