namespace FenleRex.WelneLix.Reports.AgentTransferLetters
{
    public partial class AgentTransferLetters
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
