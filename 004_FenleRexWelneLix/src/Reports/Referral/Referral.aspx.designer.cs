namespace FenleRex.WelneLix.Reports.Referral
{
    public partial class Referral
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
