namespace FenleRex.WelneLix.Reports.ClaimsInvestigationRegister
{
    public partial class ClaimsInvestigationRegisterRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
