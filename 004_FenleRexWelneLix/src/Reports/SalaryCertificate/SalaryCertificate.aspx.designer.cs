namespace FenleRex.WelneLix.Reports.SalaryCertificate
{
    public partial class SalaryCertificate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
