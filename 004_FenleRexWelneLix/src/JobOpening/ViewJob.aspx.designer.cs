namespace FenleRex.WelneLix.JobOpening
{
    public partial class ViewJob
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl successMessage;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile File1;
    }
}
