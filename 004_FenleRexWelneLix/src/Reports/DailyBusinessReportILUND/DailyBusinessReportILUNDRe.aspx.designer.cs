namespace FenleRex.WelneLix.Reports.DailyBusinessReportILUND
{
    public partial class DailyBusinessReportILUNDRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
