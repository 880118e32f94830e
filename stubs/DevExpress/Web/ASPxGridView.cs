// Stand-in for DevExpress: not the vendor's code. A grid that lists its DataSource as a plain HTML
// table (its Columns when set, otherwise every column of the data), and an exporter to .xlsx.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.StandIn;
using DevExpress.XtraPrinting;

namespace DevExpress.Web
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ASPxGridView : WebControl
    {
        readonly GridViewColumnCollection columns = new GridViewColumnCollection();
        readonly ASPxSummaryItemCollection groupSummary = new ASPxSummaryItemCollection();
        readonly ASPxSummaryItemCollection totalSummary = new ASPxSummaryItemCollection();
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        DataTable boundTable;

        public ASPxGridView() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get { return columns; } }

        /// <summary>Kept for the callers; the plain table shows no grouping.</summary>
        public ASPxSummaryItemCollection GroupSummary { get { return groupSummary; } }
        /// <summary>
        /// Items added here are never read by this stub, so no total row is rendered or exported.
        /// DevExpress shows them in the grid footer when the footer is turned on.
        /// </summary>
        public ASPxSummaryItemCollection TotalSummary { get { return totalSummary; } }

        public object DataSource { get; set; }
        public string KeyFieldName { get; set; }
        public int PageIndex { get; set; }
        /// <summary>
        /// Entries are only stored here and are never written to the page. DevExpress sends them to
        /// the client-side grid object.
        /// </summary>
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }

        /// <summary>True during a callback of this grid; the plain stand-in makes no callbacks.</summary>
        public bool IsCallback { get { return Page != null && Page.IsCallback; } }

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;

        protected virtual void OnCustomCallback(ASPxGridViewCustomCallbackEventArgs e)
        {
            var handler = CustomCallback;
            if (handler != null) handler(this, e);
        }

        /// <summary>Runs the CustomCallback handlers with the given parameter text.</summary>
        public void PerformCallback(string parameters)
        {
            OnCustomCallback(new ASPxGridViewCustomCallbackEventArgs(parameters));
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            boundTable = TableSource.ToTable(DataSource);
        }

        DataTable Table
        {
            get
            {
                if (boundTable == null && DataSource != null) boundTable = TableSource.ToTable(DataSource);
                return boundTable;
            }
        }

        internal CellGrid BuildLayout()
        {
            var grid = new CellGrid();
            var table = Table;
            if (table == null) return grid;
            var shown = new List<KeyValuePair<string, string>>(); // field name, caption
            foreach (var col in columns.Shown())
                if (table.Columns.Contains(col.FieldName)) shown.Add(new KeyValuePair<string, string>(col.FieldName, string.IsNullOrEmpty(col.Caption) ? col.FieldName : col.Caption));
            if (columns.Count == 0)
                foreach (DataColumn dc in table.Columns) shown.Add(new KeyValuePair<string, string>(dc.ColumnName, dc.ColumnName));
            grid.Rows.Add(shown.Select(s => new GridCell { Text = s.Value, IsHeader = true }).ToArray());
            grid.HeaderRowCount = 1;
            // Every row of the data is listed in one table, and PageIndex is never applied.
            // DevExpress shows the rows a page at a time, ten per page by default, and adds a
            // pager.
            foreach (DataRow row in table.Rows)
                grid.Rows.Add(shown.Select(s =>
                {
                    var v = row[s.Key];
                    return new GridCell { Value = v is DBNull ? null : v, Text = TableSource.Format(v, null) };
                }).ToArray());
            return grid;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Table == null) return;
            var layout = BuildLayout();
            layout.WriteHtml(writer, "dx-gridview", ClientID + "_DXMainTable");
            if (layout.Rows.Count <= layout.HeaderRowCount) writer.Write("<div class=\"dx-empty\">No data to display</div>");
        }

        protected override object SaveViewState()
        {
            var cols = columns.Cast<GridViewColumn>().Select(c => c.SaveState()).ToArray();
            return new object[] { base.SaveViewState(), cols, PageIndex };
        }

        protected override void LoadViewState(object savedState)
        {
            var s = savedState as object[];
            if (s == null || s.Length != 3) { base.LoadViewState(savedState); return; }
            base.LoadViewState(s[0]);
            if (columns.Count == 0)
                foreach (var st in (object[])s[1]) columns.Add(GridViewColumn.FromState(st));
            PageIndex = (int)s[2];
        }
    }

    public abstract class GridViewColumn
    {
        int? visibleIndex;

        public string Caption { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;

        /// <summary>Order of the column; a negative value hides it, unset keeps the order added.</summary>
        public int VisibleIndex
        {
            get { return visibleIndex ?? -1; }
            set { visibleIndex = value; }
        }

        internal bool IsShown { get { return Visible && (!visibleIndex.HasValue || visibleIndex.Value >= 0); } }
        internal int SortIndex { get { return visibleIndex ?? int.MaxValue; } }
        internal virtual string Field { get { return null; } }

        internal object SaveState() { return new object[] { GetType().FullName, Caption, Name, Visible, visibleIndex, Field }; }

        internal static GridViewColumn FromState(object state)
        {
            var s = (object[])state;
            var col = new GridViewDataTextColumn { FieldName = (string)s[5] };
            col.Caption = (string)s[1];
            col.Name = (string)s[2];
            col.Visible = (bool)s[3];
            col.visibleIndex = (int?)s[4];
            return col;
        }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }
        internal override string Field { get { return FieldName; } }
    }

    public class GridViewDataTextColumn : GridViewDataColumn { }

    public class GridViewColumnCollection : CollectionBase
    {
        public GridViewColumn this[int index] { get { return (GridViewColumn)List[index]; } }

        public GridViewColumn Add(GridViewColumn column) { List.Add(column); return column; }

        public void Remove(GridViewColumn column) { List.Remove(column); }

        internal IEnumerable<GridViewDataColumn> Shown()
        {
            return List.Cast<GridViewColumn>()
                .Select((c, i) => new { c, i })
                .Where(x => x.c.IsShown && x.c is GridViewDataColumn)
                .OrderBy(x => x.c.SortIndex).ThenBy(x => x.i)
                .Select(x => (GridViewDataColumn)x.c);
        }
    }

    public class ASPxSummaryItem
    {
        public string FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
        public string ShowInGroupFooterColumn { get; set; }
    }

    public class ASPxSummaryItemCollection : List<ASPxSummaryItem> { }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    /// <summary>Writes the grid named by GridViewID as .xlsx through EPPlus.</summary>
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID
        {
            get { return (string)ViewState["GridViewID"]; }
            set { ViewState["GridViewID"] = value; }
        }

        public string FileName
        {
            get { return (string)ViewState["FileName"]; }
            set { ViewState["FileName"] = value; }
        }

        protected override void Render(HtmlTextWriter writer) { }

        ASPxGridView Grid
        {
            get
            {
                var grid = ControlSearch.FindById(this, GridViewID) as ASPxGridView;
                if (grid == null) throw new InvalidOperationException("ASPxGridViewExporter: no ASPxGridView with ID '" + GridViewID + "'.");
                return grid;
            }
        }

        public void ExportToXlsx(Stream stream) { ExportToXlsx(stream, new XlsxExportOptionsEx()); }

        public void ExportToXlsx(Stream stream, XlsxExportOptions options)
        {
            var data = Xlsx(options);
            stream.Write(data, 0, data.Length);
        }

        public void WriteXlsxToResponse() { WriteXlsxToResponse(FileName ?? ID ?? "GridView"); }

        public void WriteXlsxToResponse(string fileName) { WriteXlsxToResponse(fileName, new XlsxExportOptionsEx()); }

        public void WriteXlsxToResponse(string fileName, XlsxExportOptions options)
        {
            ResponseFile.Send(Xlsx(options), ResponseFile.Xlsx, fileName, ".xlsx", true);
        }

        byte[] Xlsx(XlsxExportOptions options)
        {
            options = options ?? new XlsxExportOptionsEx();
            var ex = options as XlsxExportOptionsEx;
            return Grid.BuildLayout().ToXlsx(options.SheetName ?? "Sheet1", options.TextExportMode == TextExportMode.Text,
                ex != null && ex.AllowFixedColumnHeaderPanel == DevExpress.Utils.DefaultBoolean.True, ex != null && ex.RawDataMode);
        }
    }
}
