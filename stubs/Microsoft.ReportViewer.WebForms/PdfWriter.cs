// Part of the stand-in for Microsoft.ReportViewer.WebForms: writes a report plainly as a PDF through PDFsharp
// (the same title, parameters, data source tables and sub-report sections as the HTML), A4, landscape when a
// table has more than six columns, long cells wrapped, header rows repeated on each new page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WebForms
{
    internal sealed class PdfWriter
    {
        /// <summary>
        /// Margins are fixed at 36 points, half an inch, on every side, whereas the library's PDF
        /// rendering takes its margins from the report layout or from the MarginTop, MarginLeft and
        /// similar deviceInfo settings.
        /// </summary>
        private const double Margin = 36;
        private const double Pad = 2;
        private const double IndentStep = 12;
        private const double ImageHeight = 40;

        private readonly PdfDocument doc = new PdfDocument();
        private readonly bool landscape;
        private readonly XFont titleFont, headingFont, cellFont, headFont;
        private XGraphics gfx;
        private double y, pageWidth, pageHeight;

        private PdfWriter(ReportContent report)
        {
            FontResolver.Install();
            // Orientation is chosen from the data here: landscape once any main or sub-report
            // table has more than six columns. The library instead takes page orientation from the
            // report layout's page width and height.
            landscape = report.Tables.Concat(report.Subreports.SelectMany(s => s.Tables)).Any(t => t.Columns.Count > 6);
            titleFont = new XFont(FontResolver.Family, 14, XFontStyleEx.Bold);
            headingFont = new XFont(FontResolver.Family, 10, XFontStyleEx.Bold);
            headFont = new XFont(FontResolver.Family, 8, XFontStyleEx.Bold);
            cellFont = new XFont(FontResolver.Family, 8, XFontStyleEx.Regular);
        }

        public static byte[] Write(ReportContent report)
        {
            return new PdfWriter(report).WriteDocument(report);
        }

        private byte[] WriteDocument(ReportContent report)
        {
            doc.Info.Title = report.Title ?? "";
            NewPage();
            Text(report.Title, titleFont, XBrushes.Black, 0);
            y += 6;

            if (report.Parameters.Count > 0)
            {
                var p = new PlainTable { Name = "Parameters" };
                p.Columns.Add("Parameter");
                p.Columns.Add("Value");
                foreach (KeyValuePair<string, string> kv in report.Parameters) p.Rows.Add(new object[] { kv.Key, kv.Value });
                Table(p, 0);
            }
            foreach (PlainTable t in report.Tables) Table(t, 0);
            foreach (SubreportSection s in report.Subreports)
            {
                Text(s.Label, headingFont, XBrushes.Black, IndentStep);
                if (s.Error != null) Text(s.Error, cellFont, XBrushes.DarkRed, IndentStep);
                foreach (PlainTable t in s.Tables) Table(t, IndentStep);
            }
            foreach (string note in report.Notes) Text(note, cellFont, XBrushes.Black, 0);

            gfx.Dispose();
            using (var ms = new MemoryStream())
            {
                doc.Save(ms, false);
                return ms.ToArray();
            }
        }

        private void NewPage()
        {
            if (gfx != null) gfx.Dispose();
            PdfPage page = doc.AddPage();
            // Every page is A4. The library sizes PDF pages from the layout or from PageWidth and
            // PageHeight in deviceInfo, and this writer never receives deviceInfo.
            page.Size = PageSize.A4;
            page.Orientation = landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            gfx = XGraphics.FromPdfPage(page);
            pageWidth = gfx.PageSize.Width;
            pageHeight = gfx.PageSize.Height;
            y = Margin;
        }

        private double Bottom { get { return pageHeight - Margin; } }

        private double LineHeight(XFont font)
        {
            return font.GetHeight();
        }

        /// <summary>A wrapped paragraph across the page width.</summary>
        private void Text(string text, XFont font, XBrush brush, double indent)
        {
            double lh = LineHeight(font);
            foreach (string line in Wrap(text, font, pageWidth - 2 * Margin - indent))
            {
                if (y + lh > Bottom) NewPage();
                gfx.DrawString(line, font, brush, Margin + indent, y, XStringFormats.TopLeft);
                y += lh;
            }
            y += 2;
        }

        private void Table(PlainTable t, double indent)
        {
            Text(t.Name + " (" + t.Rows.Count + (t.Rows.Count == 1 ? " row)" : " rows)"), headingFont, XBrushes.Black, indent);
            int n = t.Columns.Count;
            if (n == 0) { y += 4; return; }

            double avail = pageWidth - 2 * Margin - indent;
            var widths = new double[n];
            for (int i = 0; i < n; i++)
            {
                double w = gfx.MeasureString(t.Columns[i] ?? "", headFont).Width;
                foreach (object[] row in t.Rows.Take(200))
                {
                    object v = i < row.Length ? row[i] : null;
                    string mime;
                    double cw = PlainTable.ImageBytes(v, out mime) != null ? ImageHeight * 2
                        : LongestLine(PlainTable.CellText(v), cellFont);
                    w = Math.Max(w, Math.Min(cw, 250));
                }
                widths[i] = Math.Max(w + 2 * Pad, 24);
            }
            double total = widths.Sum();
            if (total > avail)
                for (int i = 0; i < n; i++) widths[i] *= avail / total;

            double lh = LineHeight(cellFont);
            int maxLines = Math.Max(1, (int)((Bottom - Margin - 3 * lh) / lh) - 1);

            List<string>[] header = t.Columns.Select((c, i) => Wrap(c, headFont, widths[i] - 2 * Pad)).ToArray();
            double headerHeight = header.Max(l => l.Count) * LineHeight(headFont) + 2 * Pad;
            if (y + headerHeight + lh + 2 * Pad > Bottom) NewPage();
            Row(header.Select(l => (object)l).ToArray(), widths, indent, headerHeight, headFont, true);

            foreach (object[] row in t.Rows)
            {
                var cells = new object[n];
                double height = lh + 2 * Pad;
                for (int i = 0; i < n; i++)
                {
                    object v = i < row.Length ? row[i] : null;
                    string mime;
                    byte[] image = PlainTable.ImageBytes(v, out mime);
                    if (image != null)
                    {
                        cells[i] = image;
                        height = Math.Max(height, ImageHeight + 2 * Pad);
                    }
                    else
                    {
                        List<string> lines = Wrap(PlainTable.CellText(v), cellFont, widths[i] - 2 * Pad);
                        if (lines.Count > maxLines) lines = lines.Take(maxLines).ToList();
                        cells[i] = lines;
                        height = Math.Max(height, lines.Count * lh + 2 * Pad);
                    }
                }
                if (y + height > Bottom)
                {
                    NewPage();
                    Row(header.Select(l => (object)l).ToArray(), widths, indent, headerHeight, headFont, true);
                }
                Row(cells, widths, indent, height, cellFont, false);
            }
            y += 8;
        }

        private void Row(object[] cells, double[] widths, double indent, double height, XFont font, bool isHeader)
        {
            double x = Margin + indent;
            double lh = LineHeight(font);
            for (int i = 0; i < cells.Length; i++)
            {
                if (isHeader) gfx.DrawRectangle(XBrushes.Gainsboro, x, y, widths[i], height);
                gfx.DrawRectangle(XPens.Gray, x, y, widths[i], height);
                var image = cells[i] as byte[];
                if (image != null)
                    DrawImage(image, x + Pad, y + Pad, widths[i] - 2 * Pad, height - 2 * Pad);
                else
                {
                    double ly = y + Pad;
                    foreach (string line in (List<string>)cells[i])
                    {
                        gfx.DrawString(line, font, XBrushes.Black, x + Pad, ly, XStringFormats.TopLeft);
                        ly += lh;
                    }
                }
                x += widths[i];
            }
            y += height;
        }

        private void DrawImage(byte[] bytes, double x, double top, double maxWidth, double maxHeight)
        {
            try
            {
                using (var ms = new MemoryStream(bytes))
                using (XImage img = XImage.FromStream(ms))
                {
                    double scale = Math.Min(maxWidth / img.PointWidth, maxHeight / img.PointHeight);
                    gfx.DrawImage(img, x, top, img.PointWidth * scale, img.PointHeight * scale);
                }
            }
            catch (Exception)
            {
                gfx.DrawString("[image]", cellFont, XBrushes.Black, x, top, XStringFormats.TopLeft);
            }
        }

        private double LongestLine(string text, XFont font)
        {
            double w = 0;
            foreach (string line in (text ?? "").Replace("\r", "").Split('\n'))
                w = Math.Max(w, gfx.MeasureString(line, font).Width);
            return w;
        }

        /// <summary>Splits text into lines no wider than width, breaking inside words that are too long.</summary>
        private List<string> Wrap(string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (string paragraph in (text ?? "").Replace("\r", "").Split('\n'))
            {
                string current = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = current.Length == 0 ? word : current + " " + word;
                    if (gfx.MeasureString(candidate, font).Width <= width)
                    {
                        current = candidate;
                        continue;
                    }
                    if (current.Length > 0) lines.Add(current);
                    current = word;
                    while (current.Length > 1 && gfx.MeasureString(current, font).Width > width)
                    {
                        int fit = 1;
                        while (fit < current.Length && gfx.MeasureString(current.Substring(0, fit + 1), font).Width <= width) fit++;
                        lines.Add(current.Substring(0, fit));
                        current = current.Substring(fit);
                    }
                }
                lines.Add(current);
            }
            return lines;
        }

        /// <summary>
        /// PDFsharp's core build reads font files through a resolver: DejaVu Sans (Debian's fonts-dejavu-core,
        /// which Mono's libgdiplus brings) or Arial under Windows, for every family the writer asks for.
        /// A resolver the host installed first is kept.
        /// </summary>
        private sealed class FontResolver : IFontResolver
        {
            public const string Family = "DejaVu Sans";
            private static readonly object Gate = new object();
            private static string regular, bold;

            public static void Install()
            {
                lock (Gate)
                {
                    if (regular != null) return;
                    regular = Find(new[] { "DejaVuSans.ttf", "arial.ttf", "LiberationSans-Regular.ttf" });
                    bold = Find(new[] { "DejaVuSans-Bold.ttf", "arialbd.ttf", "LiberationSans-Bold.ttf" }) ?? regular;
                    if (regular == null)
                        throw new InvalidOperationException("No font for the PDF: install fonts-dejavu-core (DejaVuSans.ttf).");
                    if (GlobalFontSettings.FontResolver == null)
                        GlobalFontSettings.FontResolver = new FontResolver();
                }
            }

            private static string Find(string[] names)
            {
                var dirs = new List<string> { "/usr/share/fonts", "/usr/local/share/fonts", "/usr/share/fonts/truetype/dejavu" };
                string windir = Environment.GetEnvironmentVariable("WINDIR");
                if (!string.IsNullOrEmpty(windir)) dirs.Insert(0, Path.Combine(windir, "Fonts"));
                foreach (string name in names)
                    foreach (string dir in dirs.Where(Directory.Exists))
                    {
                        string direct = Path.Combine(dir, name);
                        if (File.Exists(direct)) return direct;
                        try
                        {
                            string found = Directory.EnumerateFiles(dir, name, SearchOption.AllDirectories).FirstOrDefault();
                            if (found != null) return found;
                        }
                        catch (Exception) { }
                    }
                return null;
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "StandIn-Bold" : "StandIn-Regular");
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(faceName == "StandIn-Bold" ? bold : regular);
            }
        }
    }
}
