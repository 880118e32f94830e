namespace FenleRex.WelneLix.Reports.ClaimProcessingSheetTTD
{
  public partial class ClaimProcessingSheetTTD
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
  }
}
