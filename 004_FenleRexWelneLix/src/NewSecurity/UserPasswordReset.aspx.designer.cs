namespace FenleRex.WelneLix.NewSecurity
{
    public partial class UserPasswordReset
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUsername;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtSecurityToken;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtNewPass;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtConfirmNewPass;

        protected global::System.Web.UI.WebControls.Button btnLogin;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LoginDiv;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
