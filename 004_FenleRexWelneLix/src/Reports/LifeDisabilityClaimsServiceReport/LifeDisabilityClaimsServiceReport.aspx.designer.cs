namespace FenleRex.WelneLix.Reports.LifeDisabilityClaimsServiceReport
{
    public partial class LifeDisabilityClaimsServiceReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
