namespace FenleRex.WelneLix.Reports.Recruitement
{
    public partial class CandidateReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
