namespace FenleRex.WelneLix.Reports.NonPaymentOfOverdueContribution
{
    public partial class NonPaymentOfOverdueContribution
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
