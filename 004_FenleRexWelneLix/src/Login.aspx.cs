/*
 * Handles the sign-in form. It checks the login-attempt lock, validates the user through
 * UserService and records either success or a failed attempt. It then sets up the session, the
 * AuthToken cookie and an OWIN sign-in cookie before redirecting. Any exception along the way is
 * logged and shown as an encoded alert inside MessageDiv instead.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Web;
using FenleRex.BelvaVia.Models.NewSecurity;
using FenleRex.BelvaVia.Services.NewSecurity;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// These field names must match the control IDs in the page markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputText txtUsername;

        protected System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;

        protected System.Web.UI.WebControls.Button btnLogin;

        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                UserService service = new UserService();
                // Runs before ValidateUser, so any exception it raises stops the attempt before
                // the password is checked.
                service.CheckForInvalidLoginMaxAttempts(txtUsername.Value);
                User user;
                try
                {
                    user = service.ValidateUser(new User { USERNAME = txtUsername.Value, PASSWORD = txtPassword.Value });
                }
                catch (CustomException ex) when (ex.Message == Labels.NewSecurity.UserSetup.invalid_credentials)
                {
                    // A wrong password counts towards the lock that CheckForInvalidLoginMaxAttempts applies.
                    service.UpdateUserLoginAttempt(txtUsername.Value);
                    // The filter matches on message text, so other failures are not counted as
                    // attempts; rethrowing lets the outer handler show the message.
                    throw;
                }
                // Reached only after a valid login. The attempt counter is cleared and the last
                // login recorded under the stored USERNAME, not the typed text.
                service.ClearUserLoginAttempt(user.USERNAME);
                service.UpdateLastLogin(user.USERNAME);
                // A fresh random GUID for each login ties this session to the cookie set below.
                string authToken = Guid.NewGuid().ToString();
                service.SetSessionValuesOnLogin(authToken, user, Session);

                // UserGlobals.IsValidLoggedUser: Session["AuthToken"] must equal the AuthToken cookie, and
                // Session["sid"] the ASP.NET_SessionId cookie.
                Session["sid"] = Session.SessionID;
                Response.Cookies.Add(new HttpCookie("AuthToken", authToken) { HttpOnly = true });

                // [Authorize] Web API calls from the pages ride on the OWIN sign-in cookie; SolletixPublicApiHandler
                // compares its AuthToken and sid claims with the cookies.
                var claims = new List<Claim>
                {
                    new Claim(ClaimTypes.Name, user.USERNAME),
                    new Claim("AuthToken", ZealEncryption.Encrypt(authToken)),
                    new Claim("sid", ZealEncryption.Encrypt(Session.SessionID)),
                };
                // The claim values are encrypted with ZealEncryption, while the AuthToken cookie
                // holds the token unencrypted.
                Context.GetOwinContext().Authentication.SignIn(new ClaimsIdentity(claims, "Cookies"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                string messageHTML = "<div class=\"alert alert-danger alert-dismissible\">";
                messageHTML += "<h5><i class=\"icon fas fa-ban\"></i> Alert!</h5>";
                // The message is HTML-encoded before it goes into InnerHtml, so its text is not
                // read as markup.
                messageHTML += HttpUtility.HtmlEncode(ex.Message);
                messageHTML += "</div>";
                MessageDiv.Visible = true;
                MessageDiv.InnerHtml = messageHTML;
                return;
            }
            // The return in the catch skips this on error; passing false keeps the response from
            // ending at once.
            Response.Redirect("~/AppSelection.aspx", false);
        }
    }
}
