namespace FenleRex.WelneLix.Reports.RequirementLetter
{
    public partial class RequirementLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
