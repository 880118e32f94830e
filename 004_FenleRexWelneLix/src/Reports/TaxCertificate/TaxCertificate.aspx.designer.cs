namespace FenleRex.WelneLix.Reports.TaxCertificate
{
    public partial class TaxCertificate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
