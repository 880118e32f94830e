namespace FenleRex.WelneLix.Reports.AgingReport
{
    public partial class AgingReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
