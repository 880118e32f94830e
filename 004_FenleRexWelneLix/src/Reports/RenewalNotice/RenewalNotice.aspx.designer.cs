namespace FenleRex.WelneLix.Reports.RenewalNotice
{
    public partial class RenewalNotice
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
