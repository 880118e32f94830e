namespace FenleRex.WelneLix.Reports.BillDetailStatement
{
    public partial class GroupLifeBillSupport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
