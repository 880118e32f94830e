/*
 * Holds a referral's id and application status within an organisation, as strings.
 */
namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class ReferralModel
    {
        public string ORG_ID { get; set; }
        public string ApplicationStatus { get; set; }
        public string REFER_ID { get; set; }

    }
}
