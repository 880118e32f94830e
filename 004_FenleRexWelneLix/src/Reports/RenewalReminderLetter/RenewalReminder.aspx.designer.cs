namespace FenleRex.WelneLix.Reports.RenewalReminderLetter
{
    public partial class RenewalReminder
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
