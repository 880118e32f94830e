namespace FenleRex.WelneLix.Reports.TerminationLetter
{
    public partial class TerminationLetterClient
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
