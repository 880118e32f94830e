namespace FenleRex.WelneLix.Reports.IllnessRequrimentLetter
{
    public partial class IllnessRequrimentLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
