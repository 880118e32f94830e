namespace FenleRex.WelneLix.Reports.InvestigationSettlementLetter
{
    public partial class InvestigationSettlementLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
