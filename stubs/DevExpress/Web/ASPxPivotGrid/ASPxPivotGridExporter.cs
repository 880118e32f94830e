// Stand-in for DevExpress: not the vendor's code. Exports the cross-tab of the pivot grid named by
// ASPxPivotGridID: .xlsx through EPPlus, and plain PDF, RTF, text, HTML and MHT of the same cells.
using System;
using System.IO;
using System.Text;
using System.Web.UI;
using DevExpress.StandIn;
using DevExpress.XtraPrinting;

namespace DevExpress.Web.ASPxPivotGrid
{
    public class ASPxPivotGridExporter : Control
    {
        /// <summary>The ID of the ASPxPivotGrid to export (looked up on the page).</summary>
        public string ASPxPivotGridID
        {
            get { return (string)ViewState["ASPxPivotGridID"]; }
            set { ViewState["ASPxPivotGridID"] = value; }
        }

        protected override void Render(HtmlTextWriter writer) { }

        ASPxPivotGrid PivotGrid
        {
            get
            {
                var grid = ControlSearch.FindById(this, ASPxPivotGridID) as ASPxPivotGrid;
                if (grid == null) throw new InvalidOperationException("ASPxPivotGridExporter: no ASPxPivotGrid with ID '" + ASPxPivotGridID + "'.");
                return grid;
            }
        }

        public void ExportToXlsx(Stream stream) { ExportToXlsx(stream, new XlsxExportOptionsEx()); }

        public void ExportToXlsx(Stream stream, XlsxExportOptions options)
        {
            var data = Xlsx(options);
            stream.Write(data, 0, data.Length);
        }

        public void ExportXlsxToResponse(string fileName) { ExportXlsxToResponse(fileName, new XlsxExportOptionsEx()); }

        public void ExportXlsxToResponse(string fileName, XlsxExportOptions options)
        {
            ResponseFile.Send(Xlsx(options), ResponseFile.Xlsx, fileName, ".xlsx", true);
        }

        public void WriteXlsxToResponse(string fileName) { ExportXlsxToResponse(fileName); }

        public void WriteXlsxToResponse(string fileName, XlsxExportOptions options) { ExportXlsxToResponse(fileName, options); }

        public void ExportPdfToResponse(string fileName)
        {
            ResponseFile.Send(PivotGrid.BuildLayout().ToPdf(null), "application/pdf", fileName, ".pdf", true);
        }

        public void ExportRtfToResponse(string fileName)
        {
            ResponseFile.Send(Encoding.ASCII.GetBytes(PivotGrid.BuildLayout().ToRtf()), "application/rtf", fileName, ".rtf", true);
        }

        public void ExportTextToResponse(string fileName)
        {
            ResponseFile.Send(Encoding.UTF8.GetBytes(PivotGrid.BuildLayout().ToText()), "text/plain", fileName, ".txt", true);
        }

        public void ExportHtmlToResponse(string fileName, string htmlCharSet, string htmlTitle, bool removeSecondarySymbols)
        {
            // htmlCharSet and removeSecondarySymbols are ignored, and the page is always written
            // as UTF-8. DevExpress writes the HTML in the character set that is passed.
            ResponseFile.Send(Encoding.UTF8.GetBytes(PivotGrid.BuildLayout().ToHtmlDocument(htmlTitle, "utf-8")), "text/html", fileName, ".html", true);
        }

        public void ExportMhtToResponse(string fileName, string htmlCharSet, string htmlTitle, bool removeSecondarySymbols)
        {
            // As with HTML export, the given character set and removeSecondarySymbols are ignored,
            // and the document always declares UTF-8.
            ResponseFile.Send(Encoding.ASCII.GetBytes(PivotGrid.BuildLayout().ToMht(htmlTitle, "utf-8")), "message/rfc822", fileName, ".mht", true);
        }

        byte[] Xlsx(XlsxExportOptions options)
        {
            options = options ?? new XlsxExportOptionsEx();
            var ex = options as XlsxExportOptionsEx;
            return PivotGrid.BuildLayout().ToXlsx(
                options.SheetName ?? "PivotGrid",
                options.TextExportMode == TextExportMode.Text,
                ex != null && ex.AllowFixedColumnHeaderPanel == DevExpress.Utils.DefaultBoolean.True,
                ex != null && ex.RawDataMode);
        }
    }
}
