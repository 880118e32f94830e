/*
 * Activates an account from a token in the query string. Page_Load validates the token and fills
 * the username and token fields. btnLogin_Click checks that the two password fields match and
 * calls ActivateUser with the token read back from the form. It then renders a success or danger
 * alert. Button1 becomes visible only after success, and it redirects to the login page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Labels.NewSecurity;
using FenleRex.BelvaVia.Models.NewSecurity;

namespace FenleRex.WelneLix.NewSecurity
{
    public partial class UserActivation : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // This check runs on every request, postbacks included; with no token, or when
            // ValidateToken returns null, the fields stay empty.
            if (Request.QueryString["token"] != null)
            {
                string securityToken = Request.QueryString["token"];
                string validToken = HttpUtility.HtmlDecode(securityToken);
                User u = new UserService().ValidateToken(validToken);
                if (u != null)
                {
                    // The decoded token goes to session and then into the form field, but
                    // btnLogin_Click reads only the field.
                    Session["ACTIVATION_TOKEN"] = validToken;
                    txtSecurityToken.Value = Session["ACTIVATION_TOKEN"].ToString();
                    txtUsername.Value = u.USERNAME;
                }
            }                       
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            UserService service = new UserService();
            string token = txtSecurityToken.Value;
            string username = txtUsername.Value;
            string newPass = txtNewPass.Value;
            string confirmNewPass = txtConfirmNewPass.Value;
            string message = "User Activation Successfull";
            Boolean status = true;
            try
            {
                // This is an ordinal comparison. The mismatch is thrown so it shares the catch
                // path, and two empty entries count as matching.
                if (newPass != confirmNewPass)
                {
                    throw new CustomException(Labels.NewSecurity.UserSetup.passwords_not_match);
                }
                User user = new User();
                user.USERNAME = username;
                user.PASSWORD = confirmNewPass;
                service.ActivateUser(user, token);
            }
            catch (Exception ex)
            {
                // Any failure, including the password mismatch, calls RestoreToken before the
                // message is shown.
                service.RestoreToken(token);
                status = false;
                message = ex.Message.ToString();
                LogHelper.WriteError(ex);
            }
            // The success alert is built first and is replaced whole when status is false.
            string messageHTML = "<div class=\"alert alert-success alert-dismissible\">";
            messageHTML += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
            messageHTML += "<h5><i class=\"icon fas fa-check\"></i> Alert!</h5>";
            messageHTML += message;
            messageHTML += "</div>";
            if (!status)
            {
                messageHTML = "<div class=\"alert alert-danger alert-dismissible\">";
                messageHTML += "<button type = \"button\" class=\"close\" data-dismiss=\"alert\" aria-hidden=\"true\">×</button>";
                messageHTML += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                messageHTML += message;
                messageHTML += "</div>";
                MessageDiv.Visible = true;
                MessageDiv.InnerHtml = messageHTML;
            }
            else
            {
                // Only success hides the form and swaps the submit button for Button1, so the
                // redirect button is the only action left.
                FormDiv.Visible = false;
                MessageDiv.Visible = true;
                MessageDiv.InnerHtml = messageHTML;
                btnLogin.Visible = false;
                Button1.Visible = true;
            }
        }

        /// <summary>
        /// This button is shown only after a successful activation.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Login.aspx");
        }
    }
}
