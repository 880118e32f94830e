/*
 * Holds an application's status and serial number within an organisation, as strings.
 */
namespace FenleRex.WelneLix.Models.RecruitmentApplication
{
    public class RecruitmentModel
    {
        public string ORG_ID { get; set; }
        public string ApplicationStatus { get; set; }
        public string SERIAL_NO { get; set; }

    }
}
