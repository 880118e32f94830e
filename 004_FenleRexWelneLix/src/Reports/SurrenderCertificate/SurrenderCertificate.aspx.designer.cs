namespace FenleRex.WelneLix.Reports.SurrenderCertificate
{
    public partial class SurrenderCertificate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
