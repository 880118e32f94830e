/*
 * Links a user to a role within an application, with the role's start and end dates held as
 * strings.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class ApplicationUserMapping
    {
        public int APPLICATION_ID { get; set; }
        public int USERID { get; set; }
        public int ROLE_ID { get; set; }
        public string ROLE_START_DATE { get; set; }
        public string ROLE_END_DATE { get; set; }
    }
}
