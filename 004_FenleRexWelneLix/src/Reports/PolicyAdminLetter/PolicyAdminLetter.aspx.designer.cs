namespace FenleRex.WelneLix.Reports.PolicyAdminLetter
{
    public partial class PolicyAdminLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
