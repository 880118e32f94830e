// Stand-in for DevExpress: not the vendor's code. Shows the first sheet of the opened .xlsx
// workbook (read through EPPlus) as a read-only HTML table.
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using OfficeOpenXml;

namespace DevExpress.Web.ASPxSpreadsheet
{
    public class ASPxSpreadsheet : WebControl
    {
        readonly SpreadsheetDocumentSelectorSettings settingsDocumentSelector = new SpreadsheetDocumentSelectorSettings();

        public ASPxSpreadsheet() : base(HtmlTextWriterTag.Div) { }

        /// <summary>Folder for working files (kept; the stand-in writes none itself).</summary>
        public string WorkDirectory
        {
            get { return (string)ViewState["WorkDirectory"]; }
            set { ViewState["WorkDirectory"] = value; }
        }

        public SpreadsheetDocumentSelectorSettings SettingsDocumentSelector { get { return settingsDocumentSelector; } }

        /// <summary>
        /// ReadOnly is never read in this stub, so the sheet always renders as a static table,
        /// unlike the DevExpress spreadsheet, which lets users edit cells when ReadOnly is false.
        /// </summary>
        public bool ReadOnly { get; set; } = true;

        /// <summary>Path of the open document; kept across postbacks.</summary>
        public string DocumentPath
        {
            get { return (string)ViewState["DocumentPath"]; }
            private set { ViewState["DocumentPath"] = value; }
        }

        /// <summary>Opens an .xlsx file; it is read when the control renders.</summary>
        public void Open(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("Spreadsheet document not found.", path);
            DocumentPath = path;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var path = DocumentPath;
            if (string.IsNullOrEmpty(path)) return;
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                if (package.Workbook.Worksheets.Count == 0) return;
                var sheet = package.Workbook.Worksheets[1];
                writer.Write("<div class=\"dx-spreadsheet-tab\">");
                writer.WriteEncodedText(sheet.Name);
                writer.Write("</div>");
                writer.Write("<table class=\"dx-spreadsheet\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\" style=\"border-collapse:collapse\">");
                if (sheet.Dimension != null)
                {
                    int lastRow = sheet.Dimension.End.Row, lastCol = sheet.Dimension.End.Column;
                    writer.Write("<tr><th></th>");
                    for (int c = 1; c <= lastCol; c++)
                    {
                        double width = sheet.Column(c).Width;
                        writer.Write("<th" + (width > 0 ? " style=\"min-width:" + (int)(width * 7) + "px\"" : "") + ">");
                        writer.Write(ExcelCellBase.GetAddressCol(c));
                        writer.Write("</th>");
                    }
                    writer.Write("</tr>");
                    for (int r = 1; r <= lastRow; r++)
                    {
                        writer.Write("<tr><th>" + r + "</th>");
                        for (int c = 1; c <= lastCol; c++)
                        {
                            var cell = sheet.Cells[r, c];
                            var style = string.Empty;
                            if (cell.Style.Font.Bold) style += "font-weight:bold;";
                            if (cell.Style.Font.Size > 11.5f) style += "font-size:" + Math.Round(cell.Style.Font.Size) + "pt;";
                            writer.Write(style.Length > 0 ? "<td style=\"" + style + "\">" : "<td>");
                            writer.Write(HttpUtility.HtmlEncode(cell.Text ?? string.Empty));
                            writer.Write("</td>");
                        }
                        writer.Write("</tr>");
                    }
                }
                writer.Write("</table>");
            }
        }
    }

    public class SpreadsheetDocumentSelectorSettings
    {
        readonly FileManagerSettingsUpload uploadSettings = new FileManagerSettingsUpload();
        public FileManagerSettingsUpload UploadSettings { get { return uploadSettings; } }
    }
}

namespace DevExpress.Web.ASPxSpreadsheet.Internal
{
    /// <summary>Present so the namespace the pages import exists; holds nothing the pages call.</summary>
    public static class SpreadsheetStandIn { }
}
