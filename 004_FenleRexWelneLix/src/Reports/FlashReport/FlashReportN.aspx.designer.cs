namespace FenleRex.WelneLix.Reports.FlashReport
{
    public partial class FlashReportN
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
