namespace FenleRex.WelneLix.Reports.SurrenderCertificateIL
{
    public partial class SurrenderCertificateIL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
