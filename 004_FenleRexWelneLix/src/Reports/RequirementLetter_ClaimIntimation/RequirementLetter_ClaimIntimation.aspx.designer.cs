namespace FenleRex.WelneLix.Reports.RequirementLetter_ClaimIntimation
{
    public partial class RequirementLetter_ClaimIntimation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
