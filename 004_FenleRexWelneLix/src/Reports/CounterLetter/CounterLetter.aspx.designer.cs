namespace FenleRex.WelneLix.Reports.CounterLetter
{
    public partial class CounterLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
