namespace FenleRex.WelneLix.Reports.OccupationalAcceptance
{
    public partial class AcceptanceLetter
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
