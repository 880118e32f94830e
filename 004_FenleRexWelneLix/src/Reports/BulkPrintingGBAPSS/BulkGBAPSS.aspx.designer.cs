namespace FenleRex.WelneLix.Reports.BulkPrintingGBAPSS
{
    public partial class BulkGBAPSS
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
