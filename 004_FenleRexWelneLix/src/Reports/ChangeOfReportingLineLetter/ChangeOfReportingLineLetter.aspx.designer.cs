namespace FenleRex.WelneLix.Reports.ChangeOfReportingLineLetter
{
    public partial class ChangeOfReportingLineLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
