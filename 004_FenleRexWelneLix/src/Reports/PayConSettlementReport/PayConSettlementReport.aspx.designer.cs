namespace FenleRex.WelneLix.Reports.PayConSettlementReport
{
    public partial class PayConSettlementReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
