// Stand-in for DevExpress: not the vendor's code. A workbook over EPPlus with the members the
// project's code calls: first worksheet, ranges by A1 address, cell values, column widths, named
// styles, and saving to .xlsx.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace DevExpress.Spreadsheet
{
    public class Workbook : IDisposable
    {
        readonly ExcelPackage package;
        readonly WorksheetCollection worksheets;
        readonly StyleCollection styles = new StyleCollection();

        /// <summary>A new workbook with one empty sheet, "Sheet1".</summary>
        public Workbook()
        {
            package = new ExcelPackage();
            package.Workbook.Worksheets.Add("Sheet1");
            worksheets = new WorksheetCollection(this);
        }

        internal ExcelPackage Package { get { return package; } }

        public WorksheetCollection Worksheets { get { return worksheets; } }
        public StyleCollection Styles { get { return styles; } }

        /// <summary>Loads an .xlsx file in place of the current content.</summary>
        public bool LoadDocument(string fileName)
        {
            // The file is always read as an .xlsx package, whatever its extension, and the method
            // either returns true or throws. DevExpress chooses the format from the extension, so
            // a file that loads there, such as .xls or .csv, fails here.
            using (var stream = File.OpenRead(fileName)) package.Load(stream);
            return true;
        }

        /// <summary>Saves as .xlsx (the only format the stand-in writes).</summary>
        public void SaveDocument(string fileName)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(fileName, package.GetAsByteArray());
        }

        public void SaveDocument(Stream stream)
        {
            var data = package.GetAsByteArray();
            stream.Write(data, 0, data.Length);
        }

        public void Dispose() { package.Dispose(); }
    }

    public class WorksheetCollection
    {
        readonly Workbook workbook;
        internal WorksheetCollection(Workbook workbook) { this.workbook = workbook; }

        public int Count { get { return workbook.Package.Workbook.Worksheets.Count; } }

        public Worksheet this[int index]
        {
            get { return new Worksheet(workbook, workbook.Package.Workbook.Worksheets[index + 1]); }
        }

        public Worksheet this[string name]
        {
            get
            {
                var ws = workbook.Package.Workbook.Worksheets[name];
                return ws == null ? null : new Worksheet(workbook, ws);
            }
        }

        public Worksheet Add(string name)
        {
            return new Worksheet(workbook, workbook.Package.Workbook.Worksheets.Add(name));
        }
    }

    public class Worksheet
    {
        readonly ExcelWorksheet sheet;
        readonly RangeAccessor range;

        internal Worksheet(Workbook workbook, ExcelWorksheet sheet)
        {
            Workbook = workbook;
            this.sheet = sheet;
            range = new RangeAccessor(sheet);
        }

        public Workbook Workbook { get; private set; }
        public string Name { get { return sheet.Name; } set { sheet.Name = value; } }

        /// <summary>Range["A1:Z1"] gives the cells of an A1-style address.</summary>
        public RangeAccessor Range { get { return range; } }

        public Cell this[int rowIndex, int columnIndex] { get { return new Cell(sheet.Cells[rowIndex + 1, columnIndex + 1]); } }
    }

    public class RangeAccessor
    {
        readonly ExcelWorksheet sheet;
        internal RangeAccessor(ExcelWorksheet sheet) { this.sheet = sheet; }
        public CellRange this[string reference] { get { return new CellRange(sheet, sheet.Cells[reference]); } }
    }

    public class CellRange
    {
        readonly ExcelWorksheet sheet;
        readonly ExcelRange range;

        internal CellRange(ExcelWorksheet sheet, ExcelRange range)
        {
            this.sheet = sheet;
            this.range = range;
        }

        int Rows { get { return range.End.Row - range.Start.Row + 1; } }
        int Columns { get { return range.End.Column - range.Start.Column + 1; } }

        /// <summary>The index-th cell of the range, row by row.</summary>
        public Cell this[int index]
        {
            get
            {
                if (index < 0 || index >= Rows * Columns) throw new ArgumentOutOfRangeException("index");
                return new Cell(sheet.Cells[range.Start.Row + index / Columns, range.Start.Column + index % Columns]);
            }
        }

        public Cell this[int rowOffset, int columnOffset]
        {
            get { return new Cell(sheet.Cells[range.Start.Row + rowOffset, range.Start.Column + columnOffset]); }
        }

        /// <summary>Sets every cell of the range to one value.</summary>
        public object Value { set { range.Value = value; } }

        /// <summary>Width of the range's columns, in characters.</summary>
        public double ColumnWidthInCharacters
        {
            get { return sheet.Column(range.Start.Column).Width; }
            set { for (int c = range.Start.Column; c <= range.End.Column; c++) sheet.Column(c).Width = value; }
        }

        /// <summary>Applies a named style's font and border to every cell of the range.</summary>
        public SpreadsheetStyle Style
        {
            // Only bold, font size and a bottom border are set on the cells, and nothing already
            // set on them (fill, number format, alignment or an earlier bold) is cleared. In
            // DevExpress the cells take the whole named style.
            set { if (value != null) value.ApplyTo(range); }
        }
    }

    public class Cell
    {
        readonly ExcelRange cell;
        internal Cell(ExcelRange cell) { this.cell = cell; }

        public object Value
        {
            get { return cell.Value; }
            set { cell.Value = value; }
        }

        public string DisplayText { get { return cell.Text; } }
    }

    /// <summary>A named cell style (bold, size, bottom border); the built-in names give heading looks.</summary>
    public class SpreadsheetStyle
    {
        public string Name { get; internal set; }
        public bool Bold { get; set; }
        public float FontSize { get; set; }
        public bool BottomBorder { get; set; }

        internal void ApplyTo(ExcelRange range)
        {
            if (Bold) range.Style.Font.Bold = true;
            if (FontSize > 0) range.Style.Font.Size = FontSize;
            if (BottomBorder)
            {
                range.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                range.Style.Border.Bottom.Color.SetColor(Color.FromArgb(0x44, 0x72, 0xC4));
            }
        }
    }

    public class StyleCollection
    {
        readonly Dictionary<string, SpreadsheetStyle> styles = new Dictionary<string, SpreadsheetStyle>(StringComparer.OrdinalIgnoreCase);

        public SpreadsheetStyle this[string name]
        {
            get
            {
                SpreadsheetStyle s;
                if (!styles.TryGetValue(name, out s)) styles[name] = s = Named(name);
                return s;
            }
        }

        static SpreadsheetStyle Named(string name)
        {
            var s = new SpreadsheetStyle { Name = name };
            switch ((name ?? string.Empty).ToLowerInvariant())
            {
                case "title": s.Bold = true; s.FontSize = 18; break;
                case "heading 1": s.Bold = true; s.FontSize = 15; s.BottomBorder = true; break;
                case "heading 2": s.Bold = true; s.FontSize = 13; s.BottomBorder = true; break;
                case "heading 3": s.Bold = true; s.FontSize = 11; s.BottomBorder = true; break;
                case "heading 4": s.Bold = true; break;
                case "total": s.Bold = true; s.BottomBorder = true; break;
            }
            return s;
        }
    }
}
