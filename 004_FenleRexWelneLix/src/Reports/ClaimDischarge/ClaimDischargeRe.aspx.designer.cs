namespace FenleRex.WelneLix.Reports.ClaimDischarge
{
    public partial class ClaimDischargeRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
