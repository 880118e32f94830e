/*
 * One SMS record: the message text, the mobile number, its status and retry count, the reason and
 * the reference. It also holds the group, category and event codes, the template, the hold and
 * other-language tags, the organisation, the effective date and the attachment path. It shares
 * those code, tag and date fields with the email record but has no sender, subject or CC.
 */
namespace FenleRex.DordaTia.Models
{
    public class SMSMessageDataModel
    {
        public int MESSAGE_ID { get; set; }
        public string MESSAGE_TEXT { get; set; }
        public string MOBILE_NO { get; set; }
        public int STATUS_ID { get; set; }
        public int RETRY_COUNT { get; set; }
        public string REASON { get; set; }
        public string REF_NO { get; set; }
        public int GROUP_CODE { get; set; }
        public int CATEGORY_CODE { get; set; }
        public int EVENT_CODE { get; set; }
        public int TEMPLATE_ID { get; set; }
        public string HOLD_TAG { get; set; }
        public string OTHER_LANG_TAG { get; set; }
        public int ORG_ID { get; set; }
        public string EFFECTIVE_DATE { get; set; }
        public string ATTACHMENT_PATH { get; set; }
    }
}
