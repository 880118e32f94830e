namespace FenleRex.WelneLix.Reports.ClaimRegister
{
    public partial class ClaimRegisterRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
