/*
 * Carries a job opening's id and status within an organisation, all as strings.
 */
namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class JobOpeningModel
    {
        public string ORG_ID { get; set; }
        public string JOB_OPENING_STATUS { get; set; }
        public string JOB_OPENING_ID { get; set; }

    }
}
