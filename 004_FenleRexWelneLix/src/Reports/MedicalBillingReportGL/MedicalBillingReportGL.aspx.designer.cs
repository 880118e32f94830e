namespace FenleRex.WelneLix.Reports.MedicalBillingReportGL
{
    public partial class MedicalBillingReportGL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
