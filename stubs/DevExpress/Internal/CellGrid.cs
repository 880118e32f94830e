// Stand-in for DevExpress: not the vendor's code. A rectangular grid of cells (what a pivot or grid
// shows) and the plain writers that turn it into HTML, .xlsx (EPPlus), text, RTF, MHT and PDF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace DevExpress.StandIn
{
    internal sealed class GridCell
    {
        public string Text = string.Empty;
        /// <summary>The raw value (a number for data cells); null for header text.</summary>
        public object Value;
        public bool IsHeader;
        public int ColSpan = 1;
        /// <summary>.NET format string for the value, used as the xlsx number format too.</summary>
        public string FormatString;
        /// <summary>Pivot cell indexes for drill-down (-1 when not a data cell).</summary>
        public int ColumnIndex = -1, RowIndex = -1;
        public string CssClass;
    }

    internal sealed class CellGrid
    {
        public readonly List<GridCell[]> Rows = new List<GridCell[]>();
        public int HeaderRowCount;
        public int Width { get { return Rows.Count == 0 ? 0 : Rows.Max(r => r.Length); } }

        // ---------- HTML ----------
        public void WriteHtml(TextWriter w, string cssClass, string id)
        {
            w.Write("<table");
            if (!string.IsNullOrEmpty(id)) w.Write(" id=\"" + HttpUtility.HtmlAttributeEncode(id) + "\"");
            w.Write(" class=\"" + HttpUtility.HtmlAttributeEncode(cssClass ?? "dx-standin") + "\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\" style=\"border-collapse:collapse\">");
            for (int r = 0; r < Rows.Count; r++)
            {
                if (r == 0 && HeaderRowCount > 0) w.Write("<thead>");
                if (r == HeaderRowCount) w.Write("<tbody>");
                w.Write("<tr>");
                foreach (var c in Rows[r])
                {
                    if (c == null) continue;
                    string tag = c.IsHeader ? "th" : "td";
                    w.Write("<" + tag);
                    if (c.ColSpan > 1) w.Write(" colspan=\"" + c.ColSpan + "\"");
                    if (!string.IsNullOrEmpty(c.CssClass)) w.Write(" class=\"" + c.CssClass + "\"");
                    if (c.ColumnIndex >= 0 && c.RowIndex >= 0)
                        w.Write(" data-column-index=\"" + c.ColumnIndex + "\" data-row-index=\"" + c.RowIndex + "\"");
                    if (!c.IsHeader && c.Value != null && TableSource.ToNumber(c.Value).HasValue && !(c.Value is string))
                        w.Write(" style=\"text-align:right\"");
                    w.Write(">");
                    w.Write(HttpUtility.HtmlEncode(c.Text ?? string.Empty));
                    w.Write("</" + tag + ">");
                }
                w.Write("</tr>");
                if (r == HeaderRowCount - 1) w.Write("</thead>");
            }
            if (Rows.Count > HeaderRowCount) w.Write("</tbody>");
            w.Write("</table>");
        }

        public string ToHtmlDocument(string title, string encoding)
        {
            var sb = new StringBuilder();
            using (var w = new StringWriter(sb))
            {
                w.Write("<!DOCTYPE html><html><head><meta charset=\"" + HttpUtility.HtmlAttributeEncode(encoding ?? "utf-8") + "\"><title>");
                w.Write(HttpUtility.HtmlEncode(title ?? string.Empty));
                w.Write("</title></head><body>");
                WriteHtml(w, "dx-standin", null);
                w.Write("</body></html>");
            }
            return sb.ToString();
        }

        // ---------- XLSX (EPPlus) ----------
        public byte[] ToXlsx(string sheetName, bool valuesAsText, bool freezeHeader, bool plain)
        {
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add(string.IsNullOrEmpty(sheetName) ? "Sheet" : sheetName);
                for (int r = 0; r < Rows.Count; r++)
                {
                    int col = 1;
                    foreach (var c in Rows[r])
                    {
                        if (c == null) { col++; continue; }
                        if (c.Value == null && string.IsNullOrEmpty(c.Text) && !c.IsHeader) { col++; continue; }
                        var cell = ws.Cells[r + 1, col];
                        decimal? number = c.IsHeader || valuesAsText ? null : TableSource.ToNumber(c.Value);
                        if (number.HasValue && !(c.Value is string))
                        {
                            cell.Value = c.Value is decimal ? (object)(double)number.Value : c.Value;
                            string fmt = ToExcelFormat(c.FormatString);
                            if (fmt != null) cell.Style.Numberformat.Format = fmt;
                        }
                        else if (!c.IsHeader && !valuesAsText && c.Value is DateTime)
                        {
                            cell.Value = c.Value;
                            cell.Style.Numberformat.Format = "dd-mmm-yyyy";
                        }
                        else cell.Value = c.Text;
                        if (c.IsHeader && !plain) cell.Style.Font.Bold = true;
                        if (c.ColSpan > 1) ws.Cells[r + 1, col, r + 1, col + c.ColSpan - 1].Merge = true;
                        col++;
                    }
                }
                if (!plain && Rows.Count > 0 && Width > 0)
                {
                    var all = ws.Cells[1, 1, Rows.Count, Width];
                    all.Style.Border.Top.Style = all.Style.Border.Bottom.Style =
                        all.Style.Border.Left.Style = all.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    if (HeaderRowCount > 0)
                    {
                        var head = ws.Cells[1, 1, HeaderRowCount, Width];
                        head.Style.Fill.PatternType = ExcelFillStyle.Solid;
                        head.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.FromArgb(0xDD, 0xE4, 0xEE));
                    }
                }
                if (freezeHeader && HeaderRowCount > 0) ws.View.FreezePanes(HeaderRowCount + 1, 1);
                if (ws.Dimension != null)
                    for (int c = 1; c <= Width; c++) ws.Column(c).Width = ColumnWidth(c - 1);
                return package.GetAsByteArray();
            }
        }

        double ColumnWidth(int index)
        {
            int max = 8;
            foreach (var row in Rows)
                if (index < row.Length && row[index] != null && row[index].ColSpan == 1)
                    max = Math.Max(max, (row[index].Text ?? string.Empty).Length + 2);
            return Math.Min(max, 60);
        }

        static string ToExcelFormat(string netFormat)
        {
            if (string.IsNullOrEmpty(netFormat)) return null;
            if (netFormat.Contains("{")) return null;
            if (netFormat.Length <= 3 && char.IsLetter(netFormat[0]))
            {
                int digits;
                int.TryParse(netFormat.Substring(1), out digits);
                switch (char.ToUpperInvariant(netFormat[0]))
                {
                    case 'N': return digits > 0 ? "#,##0." + new string('0', digits) : (netFormat.Length == 1 ? "#,##0.00" : "#,##0");
                    case 'F': return digits > 0 ? "0." + new string('0', digits) : (netFormat.Length == 1 ? "0.00" : "0");
                    case 'P': return "0%";
                    case 'C': return "#,##0.00";
                    default: return null;
                }
            }
            return netFormat;
        }

        // ---------- text ----------
        public string ToText()
        {
            var sb = new StringBuilder();
            foreach (var row in Rows)
            {
                var parts = new List<string>();
                foreach (var c in row)
                    parts.Add(c == null ? string.Empty : (c.Text ?? string.Empty).Replace('\t', ' ').Replace("\r", " ").Replace("\n", " "));
                sb.Append(string.Join("\t", parts)).Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>Lines with fixed-width columns, for the RTF and PDF writers.</summary>
        public List<string> ToFixedWidthLines()
        {
            int width = Width;
            var widths = new int[width];
            foreach (var row in Rows)
                for (int i = 0; i < row.Length; i++)
                    if (row[i] != null && row[i].ColSpan == 1)
                        widths[i] = Math.Min(40, Math.Max(widths[i], (row[i].Text ?? string.Empty).Length));
            var lines = new List<string>();
            foreach (var row in Rows)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < row.Length; i++)
                {
                    var c = row[i];
                    if (c == null) continue;
                    int w = 0;
                    for (int k = i; k < i + c.ColSpan && k < width; k++) w += widths[k] + (k > i ? 2 : 0);
                    string text = c.Text ?? string.Empty;
                    if (text.Length > w) text = text.Substring(0, w);
                    bool right = !c.IsHeader && TableSource.ToNumber(c.Value).HasValue && !(c.Value is string);
                    sb.Append(right ? text.PadLeft(w) : text.PadRight(w)).Append("  ");
                }
                lines.Add(sb.ToString().TrimEnd());
            }
            return lines;
        }

        // ---------- RTF ----------
        public string ToRtf()
        {
            // This stub writes the grid as fixed-width Courier text lines separated by \par, with
            // no RTF table, borders or cell formatting. The DevExpress RTF export, by contrast,
            // writes the grid as a formatted table.
            var sb = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fmodern Courier New;}}\\paperw16838\\paperh11906\\landscape\\f0\\fs16\r\n");
            foreach (var line in ToFixedWidthLines())
            {
                foreach (char ch in line)
                {
                    if (ch == '\\' || ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                    else if (ch > 127) sb.Append("\\u").Append((int)(short)ch).Append('?');
                    else sb.Append(ch);
                }
                sb.Append("\\par\r\n");
            }
            sb.Append("}");
            return sb.ToString();
        }

        // ---------- MHT ----------
        public string ToMht(string title, string encoding)
        {
            string boundary = "----=_StandIn_" + Guid.NewGuid().ToString("N");
            string html = ToHtmlDocument(title, encoding);
            var sb = new StringBuilder();
            sb.Append("MIME-Version: 1.0\r\n");
            sb.Append("Content-Type: multipart/related; boundary=\"" + boundary + "\"; type=\"text/html\"\r\n\r\n");
            sb.Append("--" + boundary + "\r\n");
            sb.Append("Content-Type: text/html; charset=\"" + (encoding ?? "utf-8") + "\"\r\n");
            sb.Append("Content-Transfer-Encoding: base64\r\n");
            sb.Append("Content-Location: file:///index.html\r\n\r\n");
            sb.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(html), Base64FormattingOptions.InsertLineBreaks));
            sb.Append("\r\n--" + boundary + "--\r\n");
            return sb.ToString();
        }

        // ---------- PDF (text only, Courier, landscape A4) ----------
        public byte[] ToPdf(string title)
        {
            // This stub produces a text-only PDF of monospaced lines and drops the grid's borders,
            // fills and fonts. The DevExpress PDF export, by contrast, draws the grid with its
            // appearance.
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(title)) { lines.Add(title); lines.Add(string.Empty); }
            lines.AddRange(ToFixedWidthLines());
            return SimplePdf.Write(lines);
        }
    }

    /// <summary>A minimal PDF writer: monospaced text lines over as many pages as needed.</summary>
    internal static class SimplePdf
    {
        const float PageW = 842, PageH = 595, Margin = 28;

        public static byte[] Write(IList<string> lines)
        {
            int maxLen = Math.Max(1, lines.Count == 0 ? 1 : lines.Max(l => l.Length));
            // Courier glyphs are 0.6 em wide: choose a size that fits the longest line, 4 to 9 pt.
            float size = Math.Max(4f, Math.Min(9f, (PageW - 2 * Margin) / (0.6f * maxLen)));
            float leading = size * 1.2f;
            int perPage = Math.Max(1, (int)((PageH - 2 * Margin) / leading));
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(1, lines.Count); i += perPage)
                pages.Add(lines.Skip(i).Take(perPage).ToList());

            var objects = new List<string>();
            // 1 catalog, 2 pages, 3 font, then for each page: page object and content stream.
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            var kids = new StringBuilder();
            for (int p = 0; p < pages.Count; p++) kids.Append((4 + 2 * p) + " 0 R ");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            var inv = CultureInfo.InvariantCulture;
            foreach (var page in pages)
            {
                var content = new StringBuilder();
                content.Append("BT /F1 " + size.ToString("0.##", inv) + " Tf " + leading.ToString("0.##", inv) + " TL ");
                content.Append(Margin.ToString(inv) + " " + (PageH - Margin - size).ToString("0.##", inv) + " Td\n");
                foreach (var line in page) content.Append("(" + Escape(line) + ") '\n");
                content.Append("ET");
                int contentObj = objects.Count + 2;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + PageW + " " + PageH + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + contentObj + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            using (var ms = new MemoryStream())
            {
                var offsets = new List<long>();
                WriteText(ms, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(ms.Position);
                    WriteText(ms, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = ms.Position;
                var sb = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var o in offsets) sb.Append(o.ToString("0000000000") + " 00000 n \n");
                sb.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                WriteText(ms, sb.ToString());
                return ms.ToArray();
            }
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        static void WriteText(Stream s, string text)
        {
            var bytes = Latin1.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }

        static string Escape(string line)
        {
            var sb = new StringBuilder();
            foreach (char ch in line)
            {
                if (ch == '\\' || ch == '(' || ch == ')') sb.Append('\\').Append(ch);
                else if (ch < 32 || ch > 255) sb.Append('?');
                else sb.Append(ch);
            }
            return sb.ToString();
        }
    }

    /// <summary>Sends a file to the current HTTP response and ends it.</summary>
    internal static class ResponseFile
    {
        public static void Send(byte[] data, string contentType, string fileName, string extension, bool saveAsFile)
        {
            var context = HttpContext.Current;
            if (context == null) throw new InvalidOperationException("There is no current HTTP response to write the export to.");
            if (string.IsNullOrEmpty(fileName)) fileName = "export";
            if (!fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) fileName += extension;
            var response = context.Response;
            response.Clear();
            response.ContentType = contentType;
            response.AddHeader("Content-Disposition", (saveAsFile ? "attachment" : "inline") + "; filename=\"" + fileName.Replace("\"", "") + "\"");
            response.AddHeader("Content-Length", data.Length.ToString(CultureInfo.InvariantCulture));
            response.BinaryWrite(data);
            response.Flush();
            response.End();
        }

        public const string Xlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
    }
}
