namespace FenleRex.WelneLix.Reports.CommissionDetail
{
    public partial class Commission_Detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
