namespace FenleRex.WelneLix.Reports.PolicyActivationReports
{
    public partial class PolicyActivationReportGL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
