namespace FenleRex.WelneLix.Reports.UWReports
{
    public partial class UWReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
