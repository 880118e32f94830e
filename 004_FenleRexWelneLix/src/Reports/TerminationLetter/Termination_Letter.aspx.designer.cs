namespace FenleRex.WelneLix.Reports.TerminationLetter
{
    public partial class Termination_Letter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
