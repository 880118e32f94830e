namespace FenleRex.WelneLix.AgencyManagment.Report.AMReportParameter
{
    public partial class AMReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
