namespace FenleRex.WelneLix.Reports.PremiumRegisterIL
{
    public partial class PremiumRegisterIL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
