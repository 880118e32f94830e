namespace FenleRex.WelneLix.Reports.IL_PeriodicScreening
{
    public partial class IL_PeriodicScreeningReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
