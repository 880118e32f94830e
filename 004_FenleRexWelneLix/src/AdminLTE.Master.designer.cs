namespace FenleRex.WelneLix
{
    public partial class AdminLTE
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PostHead;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor SwitchApp;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder TitleContent;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PageContent;

        protected global::System.Web.UI.HtmlControls.HtmlSelect BRANCH_ID;

        protected global::System.Web.UI.WebControls.Button btnCommit;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PreScript;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder PostScript;
    }
}
