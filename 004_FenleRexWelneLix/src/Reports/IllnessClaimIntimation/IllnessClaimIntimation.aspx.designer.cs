namespace FenleRex.WelneLix.Reports.IllnessClaimIntimation
{
    public partial class IllnessClaimIntimation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
