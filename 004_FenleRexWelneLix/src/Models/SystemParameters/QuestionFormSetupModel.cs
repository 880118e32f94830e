namespace FenleRex.WelneLix.Models.SystemParameters
{
    /// <summary>A row of PF_QUESTION_FORM_SETUP_T.</summary>
    public class QuestionFormSetupModel
    {
        public int FORM_ID { get; set; }
        public string FORM_DESC { get; set; }
        public string ACTIVE { get; set; }
        public string APP_ID { get; set; }
        public string FORM_TYPE { get; set; }
    }

    /// <summary>A row of PF_QUESTION_FORM_MAPPING_T.</summary>
    public class QuestionFormMappingModel
    {
        public int FORM_ID { get; set; }
        public int QUESTION_ID { get; set; }
        public int DISPLAY_ORDER { get; set; }
        public string ATTACHMENT_BY_USER { get; set; }
    }

    /// <summary>The SP_PF_CURRENCY_SETUP_CRUD record; the service only selects, so it carries no fields yet.</summary>
    public class PFCurrency
    {
    }
}
