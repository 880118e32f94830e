// Stand-in for DevExpress: not the vendor's code. A pivot grid that groups its DataSource by the row
// and column fields set on it, sums the data fields and renders the cross-tab as a plain HTML table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.StandIn;

namespace DevExpress.Web.ASPxPivotGrid
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ASPxPivotGrid : WebControl
    {
        readonly PivotGridFieldCollection fields = new PivotGridFieldCollection();
        readonly PivotGridOptionsCustomization optionsCustomization = new PivotGridOptionsCustomization();
        readonly PivotGridClientSideEvents clientSideEvents = new PivotGridClientSideEvents();
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        DataTable boundTable;

        public ASPxPivotGrid() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The fields; kept in view state so a postback finds the layout the first request built.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public PivotGridFieldCollection Fields { get { return fields; } }

        /// <summary>A DataTable, DataView, DataSet or IEnumerable of objects.</summary>
        public object DataSource { get; set; }

        public PivotGridOptionsCustomization OptionsCustomization { get { return optionsCustomization; } }
        public PivotGridClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }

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
            var table = Table;
            return table == null ? new CellGrid() : new PivotEngine(table, fields).Layout();
        }

        /// <summary>The source rows behind a cell, by the column and row indexes of the rendered
        /// cross-tab (the grand total's index follows the last group).</summary>
        public DataTable CreateDrillDownDataSource(int columnIndex, int rowIndex)
        {
            var table = Table;
            if (table == null) return new DataTable();
            var result = table.Clone();
            foreach (var row in new PivotEngine(table, fields).RowsOf(columnIndex, rowIndex)) result.ImportRow(row);
            return result;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (Table == null) return;
            BuildLayout().WriteHtml(writer, "dx-pivotgrid", ClientID + "_MT");
        }

        protected override object SaveViewState()
        {
            var states = new object[fields.Count];
            for (int i = 0; i < states.Length; i++) states[i] = fields[i].SaveState();
            return new object[] { base.SaveViewState(), states };
        }

        protected override void LoadViewState(object savedState)
        {
            var s = savedState as object[];
            if (s == null || s.Length != 2) { base.LoadViewState(savedState); return; }
            base.LoadViewState(s[0]);
            var states = s[1] as object[];
            if (states != null && fields.Count == 0)
                foreach (var st in states) fields.Add(PivotGridField.FromState(st));
        }
    }

    public class PivotGridOptionsCustomization
    {
        public int FilterPopupWindowMinWidth { get; set; }
        public int FilterPopupWindowMinHeight { get; set; }
    }

    /// <summary>Client script names kept for the page; the plain HTML has no client object model.</summary>
    public class PivotGridClientSideEvents
    {
        public string CellClick { get; set; }
        public string Init { get; set; }
        public string EndCallback { get; set; }
    }
}
