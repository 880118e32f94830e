namespace FenleRex.WelneLix.Reports.CheckListPreIssuance
{
    public partial class CheckList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
