namespace FenleRex.WelneLix.Reports.TravelPolicyInvoiceReport
{
    public partial class TravelPolicyInvoice
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
