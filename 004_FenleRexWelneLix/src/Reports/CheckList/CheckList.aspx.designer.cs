namespace FenleRex.WelneLix.Reports.CheckList
{
    public partial class CheckList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
