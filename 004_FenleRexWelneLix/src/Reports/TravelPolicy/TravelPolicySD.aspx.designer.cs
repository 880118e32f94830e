namespace FenleRex.WelneLix.Reports.TravelPolicy
{
    public partial class TravelPolicySD
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
