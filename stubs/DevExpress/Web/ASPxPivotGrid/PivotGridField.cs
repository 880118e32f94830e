// Stand-in for DevExpress: not the vendor's code. A pivot field: which source column it reads, the
// area it sits in, how its data cells are summed and shown. Written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using DevExpress.Data.PivotGrid;
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;

namespace DevExpress.Web.ASPxPivotGrid
{
    /// <summary>
    /// A pivot field holds its source column name, area, order within the area, summary type and
    /// two formats; FieldName and DataBinding stay in step, since setting either one replaces or
    /// resets the other. SaveState packs the settings into a fixed-order array of thirteen entries,
    /// the last being the custom totals' summary types as an int array, and FromState reads them
    /// back by the same positions, so the two must change together. In PivotGridFieldCollection,
    /// InArea yields the visible, named fields of one area ordered by AreaIndex, with a negative
    /// index sorting last and ties kept in the order added; the string indexer returns the first
    /// field whose FieldName, ID or Name matches.
    /// </summary>
    public class PivotGridField
    {
        string fieldName;
        DataSourceColumnBinding binding;

        public PivotGridField() { Area = PivotArea.FilterArea; AreaIndex = -1; SummaryType = PivotSummaryType.Sum; Visible = true; }

        public PivotGridField(string fieldName, PivotArea area) : this() { FieldName = fieldName; Area = area; }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public PivotArea Area { get; set; }
        /// <summary>Order within the area; -1 keeps the order the fields were added in.</summary>
        public int AreaIndex { get; set; }
        public bool Visible { get; set; }
        public PivotSummaryType SummaryType { get; set; }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; binding = null; }
        }

        /// <summary>The source column the field reads; follows FieldName.</summary>
        public DataSourceColumnBinding DataBinding
        {
            get { return binding ?? (binding = new DataSourceColumnBinding(fieldName)); }
            set { binding = value; fieldName = value == null ? null : value.ColumnName; }
        }

        readonly FormatInfo cellFormat = new FormatInfo();
        readonly FormatInfo valueFormat = new FormatInfo();
        /// <summary>Format of the field's summary cells (data area).</summary>
        public FormatInfo CellFormat { get { return cellFormat; } }
        /// <summary>Format of the field's values as row or column headers.</summary>
        public FormatInfo ValueFormat { get { return valueFormat; } }

        readonly PivotGridCustomTotalCollection customTotals = new PivotGridCustomTotalCollection();
        /// <summary>Kept for the callers; the stand-in shows one grand total per data field.</summary>
        public PivotGridCustomTotalCollection CustomTotals { get { return customTotals; } }

        readonly PivotHeaderStyle headerStyle = new PivotHeaderStyle();
        public PivotHeaderStyle HeaderStyle { get { return headerStyle; } }

        internal string DisplayCaption { get { return string.IsNullOrEmpty(Caption) ? fieldName : Caption; } }

        internal object SaveState()
        {
            var totals = new int[customTotals.Count];
            for (int i = 0; i < totals.Length; i++) totals[i] = (int)customTotals[i].SummaryType;
            return new object[]
            {
                ID, Name, Caption, fieldName, (int)Area, AreaIndex, Visible, (int)SummaryType,
                (int)cellFormat.FormatType, cellFormat.FormatString, (int)valueFormat.FormatType, valueFormat.FormatString, totals
            };
        }

        internal static PivotGridField FromState(object state)
        {
            var s = (object[])state;
            var f = new PivotGridField
            {
                ID = (string)s[0], Name = (string)s[1], Caption = (string)s[2], FieldName = (string)s[3],
                Area = (PivotArea)(int)s[4], AreaIndex = (int)s[5], Visible = (bool)s[6], SummaryType = (PivotSummaryType)(int)s[7]
            };
            f.cellFormat.FormatType = (FormatType)(int)s[8];
            f.cellFormat.FormatString = (string)s[9];
            f.valueFormat.FormatType = (FormatType)(int)s[10];
            f.valueFormat.FormatString = (string)s[11];
            foreach (int t in (int[])s[12]) f.customTotals.Add(new PivotGridCustomTotal { SummaryType = (PivotSummaryType)t });
            return f;
        }
    }

    /// <summary>Binds a field to a column of the data source by name.</summary>
    public class DataSourceColumnBinding
    {
        public DataSourceColumnBinding() { }
        public DataSourceColumnBinding(string columnName) { ColumnName = columnName; }
        public string ColumnName { get; set; }
    }

    public class PivotGridCustomTotal
    {
        public PivotSummaryType SummaryType { get; set; }
    }

    public class PivotGridCustomTotalCollection : List<PivotGridCustomTotal> { }

    public class PivotHeaderStyle : Style
    {
        readonly Style hoverStyle = new Style();
        public Style HoverStyle { get { return hoverStyle; } }
    }

    public class PivotGridFieldCollection : CollectionBase, IEnumerable<PivotGridField>
    {
        public PivotGridField this[int index] { get { return (PivotGridField)List[index]; } }

        public PivotGridField this[string fieldNameOrId]
        {
            get
            {
                foreach (PivotGridField f in List)
                    if (f.FieldName == fieldNameOrId || f.ID == fieldNameOrId || f.Name == fieldNameOrId) return f;
                return null;
            }
        }

        public PivotGridField Add(PivotGridField field) { List.Add(field); return field; }

        public PivotGridField Add(string fieldName, PivotArea area) { return Add(new PivotGridField(fieldName, area)); }

        public void Remove(PivotGridField field) { List.Remove(field); }

        public bool Contains(PivotGridField field) { return List.Contains(field); }

        public new IEnumerator<PivotGridField> GetEnumerator()
        {
            foreach (PivotGridField f in List) yield return f;
        }

        internal IEnumerable<PivotGridField> InArea(PivotArea area)
        {
            var list = new List<KeyValuePair<int, PivotGridField>>();
            int order = 0;
            foreach (PivotGridField f in List)
            {
                if (f.Visible && f.Area == area && !string.IsNullOrEmpty(f.FieldName))
                    list.Add(new KeyValuePair<int, PivotGridField>(order, f));
                order++;
            }
            list.Sort((a, b) =>
            {
                int ia = a.Value.AreaIndex < 0 ? int.MaxValue : a.Value.AreaIndex;
                int ib = b.Value.AreaIndex < 0 ? int.MaxValue : b.Value.AreaIndex;
                return ia != ib ? ia.CompareTo(ib) : a.Key.CompareTo(b.Key);
            });
            foreach (var kv in list) yield return kv.Value;
        }
    }
}
