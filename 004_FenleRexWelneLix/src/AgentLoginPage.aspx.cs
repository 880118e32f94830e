/*
 * Code-behind for an ASP.NET Web Forms page whose markup controls bind to these protected fields;
 * the only handler with behaviour sends the browser to agent registration.
 */
using System;

namespace FenleRex.WelneLix
{
    public partial class AgentLoginPage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlInputText Text1;

        protected System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;

        protected System.Web.UI.WebControls.Button btnLogin;

        protected System.Web.UI.WebControls.Button Button1;

        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void loginAgent(object sender, EventArgs e)
        {
        }

        protected void RedirectRegistration(object sender, EventArgs e)
        {
            // With a single argument, Response.Redirect ends the current response after sending
            // the redirect.
            Response.Redirect("/WelneLix/RegisterAgent.aspx");
        }
    }
}
