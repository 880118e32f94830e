namespace FenleRex.WelneLix.Reports.CommissionSummary
{
    public partial class CommissionSummary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
