/*
 * Defines one role of an application, with its description, start and end dates as strings, and a
 * string active flag.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class RoleSetup
    {
        public int ROLE_ID { get; set; }
        public string ROLE_DESC { get; set; }
        public int APPLICATION_ID { get; set; }
        public string ROLE_START_DATE { get; set; }
        public string ROLE_END_DATE { get; set; }
        public string ACTIVE { get; set; }
    }

}
