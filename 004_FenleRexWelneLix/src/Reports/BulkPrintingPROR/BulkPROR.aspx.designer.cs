namespace FenleRex.WelneLix.Reports.BulkPrintingPROR
{
    public partial class BulkPROR
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
