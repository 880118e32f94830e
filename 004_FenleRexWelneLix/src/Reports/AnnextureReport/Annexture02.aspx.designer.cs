namespace FenleRex.WelneLix.Reports.AnnextureReport
{
    public partial class Annexture02
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
