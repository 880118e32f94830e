namespace FenleRex.WelneLix.Reports.ILStatementofUnitAllocation
{
    public partial class ILStatementofUnitAllocation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
