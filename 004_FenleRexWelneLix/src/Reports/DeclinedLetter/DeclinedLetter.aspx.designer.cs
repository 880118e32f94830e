namespace FenleRex.WelneLix.Reports.DeclinedLetter
{
    public partial class DeclinedLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
