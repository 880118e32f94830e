namespace FenleRex.WelneLix.Reports.uwSheetReport
{
    public partial class uwSheetReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
