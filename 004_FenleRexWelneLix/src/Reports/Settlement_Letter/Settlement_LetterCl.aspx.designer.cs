namespace FenleRex.WelneLix.Reports.Settlement_Letter
{
    public partial class Settlement_LetterCl
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
