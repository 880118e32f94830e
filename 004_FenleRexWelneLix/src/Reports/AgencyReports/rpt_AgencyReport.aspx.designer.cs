namespace FenleRex.WelneLix.Reports.AgencyReports
{
    public partial class AgencyReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
