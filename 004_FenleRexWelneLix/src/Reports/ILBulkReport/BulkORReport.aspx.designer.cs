namespace FenleRex.WelneLix.Reports.ILBulkReport
{
    public partial class BulkORReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
