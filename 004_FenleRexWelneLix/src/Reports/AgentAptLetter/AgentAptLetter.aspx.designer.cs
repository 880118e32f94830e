namespace FenleRex.WelneLix.Reports.AgentAptLetter
{
    public partial class AgentAptLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
