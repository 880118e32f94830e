namespace FenleRex.WelneLix.Reports.ApplicationFormVELMEBEX
{
    public partial class ApplicationFormVELMEBEX
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
