namespace FenleRex.WelneLix.Reports.TaxCertificateIL
{
    public partial class TaxCertificateIL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
