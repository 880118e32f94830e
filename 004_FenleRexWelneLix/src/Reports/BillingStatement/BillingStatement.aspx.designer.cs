namespace FenleRex.WelneLix.Reports.BillingStatement
{
    public partial class BillingStatement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
