/*
 * Holds user account fields as strings, except the int ClientCode. It has the same shape as
 * UserModel but lacks UserId, UserRole and TERMS_ACCEPTED.
 */
namespace FenleRex.WelneLix.Models.SystemParameters.Security
{
public class UserHelper
{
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
  

    public UserHelper()
    {
        
    }
}
}
