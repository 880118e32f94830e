namespace FenleRex.WelneLix.Reports.ListofCMContributionWise
{
    public partial class ListofCMContributionWise
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
