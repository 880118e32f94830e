namespace FenleRex.WelneLix.Reports.PromotionLetter
{
    public partial class PromotionLetterRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
