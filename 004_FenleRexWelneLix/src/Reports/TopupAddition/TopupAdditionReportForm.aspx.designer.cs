namespace FenleRex.WelneLix.Reports.TopupAddition
{
    public partial class TopupAdditionRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
