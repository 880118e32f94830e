namespace FenleRex.WelneLix.Reports.TaskCountReport
{
    public partial class Task_Count
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
