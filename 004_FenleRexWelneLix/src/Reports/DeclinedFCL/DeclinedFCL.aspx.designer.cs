namespace FenleRex.WelneLix.Reports.DeclinedFCL
{
    public partial class DeclinedFCL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
