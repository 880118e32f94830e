namespace FenleRex.WelneLix.Reports.AnnextureReport
{
    public partial class Annexture04
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
