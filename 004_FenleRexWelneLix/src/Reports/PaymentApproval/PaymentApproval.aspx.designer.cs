namespace FenleRex.WelneLix.Reports.PaymentApproval
{
    public partial class PaymentApproval
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
