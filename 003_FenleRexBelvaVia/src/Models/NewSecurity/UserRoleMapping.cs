/*
 * Links a user id to a role id within one application.
 */
namespace FenleRex.BelvaVia.Models.NewSecurity
{
    public class UserRoleMapping
    {
        public int USERID { get; set; }
        public int ROLE_ID { get; set; }
        public int APPLICATION_ID { get; set; }
    }
}
