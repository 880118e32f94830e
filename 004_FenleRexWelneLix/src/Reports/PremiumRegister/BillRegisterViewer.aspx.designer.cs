namespace FenleRex.WelneLix.Reports.PremiumRegister
{
    public partial class BillRegisterViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
