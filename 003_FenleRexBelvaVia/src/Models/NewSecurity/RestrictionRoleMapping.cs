/*
 * Assigns an integer value for one restriction to a role within an application.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class RestrictionRoleMapping
    {
        public int APPLICATION_ID { get; set; }
        public int ROLE_ID { get; set; }
        public int RESTRICTION_ID { get; set; }
        public int RESTRICTION_VALUE { get; set; }
    }
}
