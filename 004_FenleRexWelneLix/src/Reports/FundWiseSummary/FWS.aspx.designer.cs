namespace FenleRex.WelneLix.Reports.FundWiseSummary
{
    public partial class FWS
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
