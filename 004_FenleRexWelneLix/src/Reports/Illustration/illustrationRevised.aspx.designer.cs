namespace FenleRex.WelneLix.Reports.Illustration
{
    public partial class illustrationRevised
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
