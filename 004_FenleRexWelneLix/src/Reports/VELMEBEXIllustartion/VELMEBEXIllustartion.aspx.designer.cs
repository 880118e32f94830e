namespace FenleRex.WelneLix.Reports.VELMEBEXIllustartion
{
    public partial class VELMEBEXIllustartion
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
