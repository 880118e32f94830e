namespace FenleRex.WelneLix.Reports.RenewalDeductionTopup
{
    public partial class RenewalDeductionTopup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
