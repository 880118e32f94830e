namespace FenleRex.WelneLix.Reports.DemotionLetter
{
    public partial class DemotionLetterRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
