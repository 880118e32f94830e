namespace FenleRex.WelneLix.Reports.DoctorSupoort
{
    public partial class DoctorSupport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
