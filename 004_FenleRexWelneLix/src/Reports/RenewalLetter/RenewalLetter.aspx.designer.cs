namespace FenleRex.WelneLix.Reports.RenewalLetter
{
    public partial class RenewalLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
