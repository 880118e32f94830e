/*
 * View model of a user's profile: first and last name, role, picture, email, mobile, phone and
 * CNIC numbers as text, plus an integer client id.
 */
namespace FenleRex.WelneLix.Models.NewSecurity
{

    public class UserVM
    {
        public string FirstName { get; set; }
        public string UserRole { get; set; }
        public string LastName { get; set; }
        public string Picture { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string CNICNo { get; set; }
        public string PhoneNo { get; set; }
        public int ClientId { get; set; }
    }
}
