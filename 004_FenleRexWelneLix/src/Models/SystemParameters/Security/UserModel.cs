/*
 * Holds one user's account fields, including id, role and contact details. All are strings except
 * the int ClientCode.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.SystemParameters.Security {
    public class UserModel
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserType { get; set; }
        public string ManagerId { get; set; }
        public string ContactNo { get; set; }
        public int ClientCode { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public string CountryCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserRole { get; set; }

        /// <summary>
        /// Kept as a string rather than a bool, so its accepted and not-accepted values are
        /// whatever text the data source stores.
        /// </summary>
        public string TERMS_ACCEPTED { get; set; }
    }
}
