namespace FenleRex.WelneLix.Reports.TaskPercentageReport
{
    public partial class TaskPercentage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
