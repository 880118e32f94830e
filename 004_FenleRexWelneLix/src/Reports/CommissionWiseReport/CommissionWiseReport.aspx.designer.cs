namespace FenleRex.WelneLix.Reports.CommissionWiseReport
{
    public partial class CommissionWiseReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
