namespace FenleRex.WelneLix.Reports.GLAMLRiskAssessmentForm
{
    public partial class GLAMLRiskAssessmentForm
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
