namespace FenleRex.WelneLix.Reports.Illustration1
{
    public partial class Illustration1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
