/*
 * Form definition with duration, display order, optional type and parent form ids, and prompt
 * text. FormGroups carries its group links as FormGroupMapping entries and is null until assigned.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class FormSetup
    {
        public int FORM_ID { get; set; }
        public string FORM_DESC { get; set; }
        public int DURATION_DAYS { get; set; }
        public int DISPLAY_ORDER { get; set; }
        public int? FORM_TYPE_ID { get; set; }
        public string FORM_ENTRY_TYPE_ID { get; set; }
        public int? PARENT_FORM_ID { get; set; }
        public string ACTIVE { get; set; }
        public string FORM_PROMPT { get; set; }
        public FormGroupMapping[] FormGroups { get; set; }
    }
}
