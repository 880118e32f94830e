namespace FenleRex.WelneLix.Reports.UWDecisionLetter
{
    public partial class UWDecisionLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
