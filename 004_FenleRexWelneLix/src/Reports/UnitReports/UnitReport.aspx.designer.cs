namespace FenleRex.WelneLix.Reports.UnitReports
{
    public partial class UnitReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
