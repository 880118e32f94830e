namespace FenleRex.WelneLix.Reports.BulkPrintingGL
{
    public partial class BulkPrintGL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
