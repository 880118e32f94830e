namespace FenleRex.WelneLix.FintechAnalysis.SpreadsheetViewers
{
    public partial class ILSpreadSheetViewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxSpreadsheet.ASPxSpreadsheet ILSpreadsheet;
    }
}
