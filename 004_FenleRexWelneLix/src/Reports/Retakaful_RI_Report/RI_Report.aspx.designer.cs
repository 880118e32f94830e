namespace FenleRex.WelneLix.Reports.Retakaful_RI_Report
{
    public partial class RI_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
