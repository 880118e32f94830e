namespace FenleRex.WelneLix.Reports.UnitAllocationLetter
{
    public partial class UnitAllocationLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
