/*
 * Grants a user a role within one application, all by id.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class UserRoleMapping
    {
        public int USERID { get; set; }
        public int ROLE_ID { get; set; }
        public int APPLICATION_ID { get; set; }
    }
}
