namespace FenleRex.WelneLix.Reports.UND
{
    public partial class UnderWriting
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
