namespace FenleRex.WelneLix.Reports.ClaimProcessingSheet
{
    public partial class ClaimProcessingReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
