namespace FenleRex.WelneLix.Reports.RenewalEndorsementLetter
{
    public partial class RenewalEndorsementLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
