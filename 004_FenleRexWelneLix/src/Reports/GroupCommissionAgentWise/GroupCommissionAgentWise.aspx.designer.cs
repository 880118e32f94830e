namespace FenleRex.WelneLix.Reports.GroupCommissionAgentWise
{

    public partial class GroupCommissionAgentWise
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
