namespace FenleRex.WelneLix.Reports.SubmittedBusiness
{
    public partial class SubmittedBusinessRe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
