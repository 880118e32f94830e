/*
 * Holds a checklist header, with its key, type and the reference it belongs to, plus an array of
 * question rows carrying an answer and remarks. OrgId defaults to 0, and Questions stays null
 * until assigned.
 */
namespace FenleRex.WelneLix.Models.RiskManagement
{
    public class ChecklistDataModel
    {
        public int OrgId { get; set; } = 0;
        public string ChecklistKey { get; set; }
        public string ChecklistType { get; set; }
        public string ReferenceKey { get; set; }
        public ChecklistQuestionDataModel[] Questions { get; set; }
    }
    public class ChecklistQuestionDataModel
    {
        public string ITEM_NO { get; set; }
        public string QUESTION_ID { get; set; }
        public string ANSWER { get; set; }
        public string REMARKS { get; set; }
    }
}
