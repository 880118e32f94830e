namespace FenleRex.WelneLix.Reports.UnitAccountStatement
{
    public partial class UnitAccountStatement
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
