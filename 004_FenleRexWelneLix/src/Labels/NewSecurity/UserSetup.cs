/*
 * Fixed English messages for the user setup and sign-in screens, exposed as static read-only
 * properties. Login matches invalid_credentials by its exact text, so changing this text changes
 * that match as well.
 */
namespace FenleRex.WelneLix.Labels.NewSecurity
{
    /// <summary>
    /// Messages of the user setup and sign-in screens.
    /// </summary>
    public class UserSetup
    {
        public static string username_not_found { get { return "Please enter the User Name."; } }
        public static string pwd_not_found { get { return "Please enter the Password."; } }
        public static string invalid_credentials { get { return "Invalid User Name or Password."; } }
        public static string unable_to_send_act_email { get { return "Unable to send the activation email."; } }
        public static string passwords_not_match { get { return "The passwords do not match."; } }
    }
}
