/*
 * Links an interview id to its interviewer within an organisation, all as strings.
 */
namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class InterviewModel
    {
        public string ORG_ID { get; set; }
        public string INTERVIEWER { get; set; }
        public string INTERVIEW_ID { get; set; }

    }
}
