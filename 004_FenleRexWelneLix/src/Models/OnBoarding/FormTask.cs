/*
 * Task placed on a form, keyed by FORM_ID and TASK_ID, with order, duration, score, URL, admin and
 * mandatory flags. It also holds effective dates as strings and the performing user's id.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class FormTask
    {
        public int FORM_ID { get; set; }
        public int TASK_ID { get; set; }
        public int? VALUE_SET_ID { get; set; }
        public int ORDER_SEQUENCE { get; set; }
        public string TASK_TYPE { get; set; }
        /// <summary>
        /// An array here, so one task can list several attachments. It is null unless assigned.
        /// </summary>
        public int[] ATTACHMENT_ID { get; set; }
        public int TASK_DURATION { get; set; }
        public double TASK_SCORE { get; set; }
        public string ADMIN_USE_ONLY { get; set; }
        public string PARENT_TASK { get; set; }
        public string EFFECTIVE_START_DATE { get; set; }
        public string EFFECTIVE_END_DATE { get; set; }
        public string ATTACHMENT_BY_USER { get; set; }
        public string ADMIN_EDITABLE { get; set; }
        public string TASK_URL { get; set; }
        public string TASK_MANDATORY { get; set; }
        public int CUSTOM_FORM_ID { get; set; }
        public int USERID_PERFORMER { get; set; }
    }
}
