/*
 * Holds one stored greeting email template with its subject, body and an active flag.
 */
namespace FenleRex.WelneLix.Models.HCM
{
    public class BirthdayGreetingModel
    {
        public int OrgId { get; set; }
        public int EmailId { get; set; }
        public string EmailDescription { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public string Active { get; set; }
    }
}
