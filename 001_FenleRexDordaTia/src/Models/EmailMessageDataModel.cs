/*
 * Holds one outgoing email record: the body and subject, the sender and recipients, and its status
 * and reference. It also carries the group, category and event codes, the template id, the hold
 * and other-language tags and the organisation. The effective date, the day-end date, the
 * attachment path and the report settings come last. All three date fields are plain strings, so
 * whatever fills them fixes their format.
 */
using FenleRex.DordaTia.Utils;

namespace FenleRex.DordaTia.Models
{
    public class EmailMessageDataModel
    {
        public int MESSAGE_ID { get; set; }
        public string BODY { get; set; }
        public string SUBJECT { get; set; }
        public string FROMEMAIL { get; set; }
        public string TOEMAIL { get; set; }
        public string REASON { get; set; }
        public string EMAIL_CC { get; set; }
        public string EMAIL_BCC { get; set; }
        public string REF_NO { get; set; }
        public int STATUS_ID { get; set; }
        /// <summary>
        /// Typed as ZealEmailTypesEnum, so a stored integer converts straight to a type. An integer
        /// outside 1 to 14 still converts, but to an unnamed value.
        /// </summary>
        public ZealEmailTypesEnum EMAIL_TYPE_ID { get; set; }
        public int GROUP_CODE { get; set; }
        public int CATEGORY_CODE { get; set; }
        public int EVENT_CODE { get; set; }
        public int TEMPLATE_ID { get; set; }
        public string HOLD_TAG { get; set; }
        public string OTHER_LANG_TAG { get; set; }
        public int ORG_ID { get; set; }
        public string EFFECTIVE_DATE { get; set; }
        public string ATTACHMENT_PATH { get; set; }
        public string RPT_GENERATED_TAG { get; set; }
        public string RPT_PARAMETERS { get; set; }
        public string DAY_END_DATE { get; set; }
    }
}
