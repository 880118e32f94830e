namespace FenleRex.WelneLix.Reports.ModeOfContribution
{
    public partial class ModeOfContributionRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
