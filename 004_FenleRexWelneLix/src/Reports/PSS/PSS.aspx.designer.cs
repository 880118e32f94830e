namespace FenleRex.WelneLix.Reports.PSS
{
    public partial class PSS
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
