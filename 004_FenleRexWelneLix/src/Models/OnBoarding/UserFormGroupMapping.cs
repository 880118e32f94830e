/*
 * Assigns a user to a form group by their ids.
 */
namespace FenleRex.WelneLix.Models.OnBoarding
{
    public class UserFormGroupMapping
    {
        public int USERID { get; set; }
        public int GROUP_ID { get; set; }
    }
}
