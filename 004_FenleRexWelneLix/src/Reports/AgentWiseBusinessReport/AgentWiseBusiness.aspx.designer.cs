namespace FenleRex.WelneLix.Reports.AgentWiseBusinessReport
{
    public partial class AgentWiseBusiness
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
