namespace FenleRex.WelneLix.Reports.TaskDataExtractReport
{
    public partial class TaskDataExtract
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
