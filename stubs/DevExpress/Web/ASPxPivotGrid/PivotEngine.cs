// Stand-in for DevExpress: not the vendor's code. Groups a table by the pivot's row and column
// fields, sums its data fields per cell, and lays the result out as a cross-tab of cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data.PivotGrid;
using DevExpress.StandIn;
using DevExpress.XtraPivotGrid;

namespace DevExpress.Web.ASPxPivotGrid
{
    internal sealed class PivotEngine
    {
        public readonly List<PivotGridField> RowFields, ColumnFields, DataFields;
        public readonly List<object[]> RowKeys = new List<object[]>();
        public readonly List<object[]> ColumnKeys = new List<object[]>();
        readonly DataTable table;
        readonly Dictionary<object[], List<DataRow>> byRow, byColumn;
        readonly Dictionary<object[], List<DataRow>> byCell;

        public PivotEngine(DataTable table, PivotGridFieldCollection fields)
        {
            this.table = table;
            RowFields = Usable(fields.InArea(PivotArea.RowArea));
            ColumnFields = Usable(fields.InArea(PivotArea.ColumnArea));
            DataFields = Usable(fields.InArea(PivotArea.DataArea));
            var cmp = new KeyComparer();
            byRow = new Dictionary<object[], List<DataRow>>(cmp);
            byColumn = new Dictionary<object[], List<DataRow>>(cmp);
            byCell = new Dictionary<object[], List<DataRow>>(cmp);
            foreach (DataRow row in table.Rows)
            {
                var rk = KeyOf(row, RowFields);
                var ck = KeyOf(row, ColumnFields);
                Add(byRow, rk, row);
                Add(byColumn, ck, row);
                Add(byCell, rk.Concat(new object[] { "\u0001" }).Concat(ck).ToArray(), row);
            }
            RowKeys.AddRange(byRow.Keys);
            ColumnKeys.AddRange(byColumn.Keys);
            RowKeys.Sort(CompareKeys);
            ColumnKeys.Sort(CompareKeys);
            // With no fields in an area there is one group: all rows.
            if (RowFields.Count == 0 && RowKeys.Count == 0) RowKeys.Add(new object[0]);
            if (ColumnFields.Count == 0 && ColumnKeys.Count == 0) ColumnKeys.Add(new object[0]);
        }

        List<PivotGridField> Usable(IEnumerable<PivotGridField> fields)
        {
            return fields.Where(f => table.Columns.Contains(f.FieldName)).ToList();
        }

        /// <summary>Index of the grand total column (or row); equals the key count when the area has fields.</summary>
        public bool HasColumnTotal { get { return ColumnFields.Count > 0; } }
        public bool HasRowTotal { get { return RowFields.Count > 0; } }

        static void Add(Dictionary<object[], List<DataRow>> map, object[] key, DataRow row)
        {
            List<DataRow> list;
            if (!map.TryGetValue(key, out list)) map[key] = list = new List<DataRow>();
            list.Add(row);
        }

        static object[] KeyOf(DataRow row, List<PivotGridField> fields)
        {
            var key = new object[fields.Count];
            for (int i = 0; i < key.Length; i++)
            {
                var v = row[fields[i].FieldName];
                key[i] = v is DBNull ? null : v;
            }
            return key;
        }

        /// <summary>Source rows behind a cell; an index of -1 or the total's index means all groups on that axis.</summary>
        public List<DataRow> RowsOf(int columnIndex, int rowIndex)
        {
            bool allColumns = columnIndex < 0 || columnIndex >= ColumnKeys.Count || ColumnFields.Count == 0;
            bool allRows = rowIndex < 0 || rowIndex >= RowKeys.Count || RowFields.Count == 0;
            if (columnIndex > ColumnKeys.Count && ColumnFields.Count > 0) return new List<DataRow>();
            if (rowIndex > RowKeys.Count && RowFields.Count > 0) return new List<DataRow>();
            List<DataRow> rows;
            if (allColumns && allRows) return table.Rows.Cast<DataRow>().ToList();
            if (allColumns) return byRow.TryGetValue(RowKeys[rowIndex], out rows) ? rows : new List<DataRow>();
            if (allRows) return byColumn.TryGetValue(ColumnKeys[columnIndex], out rows) ? rows : new List<DataRow>();
            var key = RowKeys[rowIndex].Concat(new object[] { "\u0001" }).Concat(ColumnKeys[columnIndex]).ToArray();
            return byCell.TryGetValue(key, out rows) ? rows : new List<DataRow>();
        }

        public static object Summarize(IList<DataRow> rows, PivotGridField field)
        {
            if (field.SummaryType == PivotSummaryType.Count) return rows.Count;
            var numbers = new List<decimal>();
            foreach (var row in rows)
            {
                var n = TableSource.ToNumber(row[field.FieldName]);
                if (n.HasValue) numbers.Add(n.Value);
            }
            if (numbers.Count == 0) return null;
            switch (field.SummaryType)
            {
                case PivotSummaryType.Min: return numbers.Min();
                case PivotSummaryType.Max: return numbers.Max();
                case PivotSummaryType.Average: return numbers.Sum() / numbers.Count;
                case PivotSummaryType.StdDev:
                case PivotSummaryType.StdDevp:
                case PivotSummaryType.Var:
                case PivotSummaryType.Varp:
                    bool population = field.SummaryType == PivotSummaryType.StdDevp || field.SummaryType == PivotSummaryType.Varp;
                    int div = population ? numbers.Count : numbers.Count - 1;
                    if (div <= 0) return null;
                    double mean = (double)numbers.Average();
                    double variance = numbers.Sum(x => ((double)x - mean) * ((double)x - mean)) / div;
                    bool std = field.SummaryType == PivotSummaryType.StdDev || field.SummaryType == PivotSummaryType.StdDevp;
                    return (decimal)(std ? Math.Sqrt(variance) : variance);
                default: return numbers.Sum();
            }
        }

        /// <summary>The cross-tab: column-field header rows, a caption row, one row per row group and a grand total row.</summary>
        public CellGrid Layout()
        {
            var grid = new CellGrid();
            int lead = Math.Max(1, RowFields.Count);
            int per = Math.Max(1, DataFields.Count);
            int colGroups = ColumnKeys.Count + (HasColumnTotal ? 1 : 0);
            int width = lead + colGroups * per;

            // One header row per column field.
            for (int level = 0; level < ColumnFields.Count; level++)
            {
                var cells = new GridCell[width];
                for (int i = 0; i < lead; i++) cells[i] = Header(string.Empty);
                cells[lead - 1].Text = ColumnFields[level].DisplayCaption;
                int pos = lead;
                foreach (var key in ColumnKeys)
                {
                    cells[pos] = Header(TableSource.Format(key[level], ColumnFields[level].ValueFormat.Effective));
                    cells[pos].ColSpan = per;
                    pos += per;
                }
                cells[pos] = Header(level == 0 ? "Grand Total" : string.Empty);
                cells[pos].ColSpan = per;
                grid.Rows.Add(cells);
            }

            // Caption row: row field captions, then the data field captions under each column group.
            var caption = new GridCell[width];
            for (int i = 0; i < lead; i++)
                caption[i] = Header(i < RowFields.Count ? RowFields[i].DisplayCaption : string.Empty);
            for (int g = 0, pos = lead; g < colGroups; g++)
                for (int d = 0; d < per; d++, pos++)
                    caption[pos] = Header(DataFields.Count == 0 ? string.Empty : DataFields[d].DisplayCaption);
            grid.Rows.Add(caption);
            grid.HeaderRowCount = grid.Rows.Count;

            int rowGroups = RowKeys.Count + (HasRowTotal ? 1 : 0);
            for (int r = 0; r < rowGroups; r++)
            {
                var cells = new GridCell[width];
                bool total = HasRowTotal ? r == RowKeys.Count : true;
                if (HasRowTotal && r < RowKeys.Count)
                    for (int i = 0; i < RowFields.Count; i++)
                        cells[i] = Header(TableSource.Format(RowKeys[r][i], RowFields[i].ValueFormat.Effective));
                else
                {
                    cells[0] = Header("Grand Total");
                    cells[0].ColSpan = lead;
                    cells[0].CssClass = "dx-grand-total";
                }
                int pos = lead;
                for (int c = 0; c < colGroups; c++)
                {
                    var rows = RowsOf(c, r);
                    for (int d = 0; d < per; d++, pos++)
                    {
                        var cell = new GridCell { ColumnIndex = c, RowIndex = r };
                        if (DataFields.Count > 0)
                        {
                            var field = DataFields[d];
                            cell.Value = Summarize(rows, field);
                            cell.FormatString = field.SummaryType == PivotSummaryType.Count ? "#,##0" : field.CellFormat.Effective;
                            cell.Text = TableSource.Format(cell.Value, cell.FormatString);
                        }
                        if (total || (HasColumnTotal && c == ColumnKeys.Count)) cell.CssClass = "dx-total";
                        cells[pos] = cell;
                    }
                }
                grid.Rows.Add(cells);
            }
            return grid;
        }

        static GridCell Header(string text) { return new GridCell { Text = text ?? string.Empty, IsHeader = true }; }

        static int CompareKeys(object[] a, object[] b)
        {
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
            {
                int c = CompareValues(a[i], b[i]);
                if (c != 0) return c;
            }
            return a.Length.CompareTo(b.Length);
        }

        static int CompareValues(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            var na = TableSource.ToNumber(a);
            var nb = TableSource.ToNumber(b);
            if (na.HasValue && nb.HasValue) return na.Value.CompareTo(nb.Value);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }

        sealed class KeyComparer : IEqualityComparer<object[]>
        {
            public bool Equals(object[] x, object[] y)
            {
                if (x.Length != y.Length) return false;
                for (int i = 0; i < x.Length; i++)
                    if (!object.Equals(x[i], y[i])) return false;
                return true;
            }

            public int GetHashCode(object[] key)
            {
                int h = 17;
                foreach (var v in key) h = h * 31 + (v == null ? 0 : v.GetHashCode());
                return h;
            }
        }
    }
}
