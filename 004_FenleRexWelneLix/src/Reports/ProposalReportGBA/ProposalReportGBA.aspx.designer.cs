namespace FenleRex.WelneLix.Reports.ProposalReportGBA
{
    public partial class ProposalReportGBA
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
