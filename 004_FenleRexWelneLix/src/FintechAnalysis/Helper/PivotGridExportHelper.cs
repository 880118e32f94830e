/*
 * Writes a pivot grid export to the HTTP response in a format chosen by SelectedOption: 0 PDF, 1
 * XLSX as displayed, 2 MHT, 3 RTF, 4 plain text, 5 HTML, and 6 data-aware XLSX. Any other value
 * falls through the switch and exports nothing.
 */
using DevExpress.Export;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPrinting;

namespace FenleRex.WelneLix.FintechAnalysis.Helper
{
    public class PivotGridExportHelper
    {
        public void ExportPivotGrid(string FilName, int SelectedOption, ASPxPivotGridExporter GridExporter)
        {
            switch (SelectedOption)
            {
                case 0:
                    GridExporter.ExportPdfToResponse(FilName);
                    break;
                case 1:
                    // WYSIWYG keeps the layout as it appears on screen.
                    var exportBehav = new XlsxExportOptionsEx() { ExportType = ExportType.WYSIWYG };
                    GridExporter.ExportXlsxToResponse(FilName, exportBehav);
                    break;
                case 2:
                    // MHT and HTML are written in UTF-8 with a fixed page title string.
                    GridExporter.ExportMhtToResponse(FilName, "utf-8", "ASPxPivotGrid Printing Sample", true);
                    break;
                case 3:
                    GridExporter.ExportRtfToResponse(FilName);
                    break;
                case 4:
                    GridExporter.ExportTextToResponse(FilName);
                    break;
                case 5:
                    GridExporter.ExportHtmlToResponse(FilName, "utf-8", "ASPxPivotGrid Printing Sample", true);
                    break;
                case 6:
                    // Data-aware export with grouping, fixed columns and the fixed header panel
                    // allowed, text exported as text, and RawDataMode on.
                    var options = new XlsxExportOptionsEx()
                    {
                        ExportType = ExportType.DataAware,
                        AllowGrouping = DevExpress.Utils.DefaultBoolean.True,
                        TextExportMode = TextExportMode.Text,
                        AllowFixedColumns = DevExpress.Utils.DefaultBoolean.True,
                        AllowFixedColumnHeaderPanel = DevExpress.Utils.DefaultBoolean.True,
                        RawDataMode = true
                    };
                    GridExporter.ExportXlsxToResponse(FilName, options);
                    break;
            }
        }
    }
}
