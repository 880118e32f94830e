/*
 * Builds ASPxGridView columns and group summaries from a DataTable whose column names encode a
 * caption, a sum flag and a display order. It also keeps one DataTable in MemoryCache under a
 * fixed key. LoadGridData runs InitializeGridView and then binds the table. On first load,
 * SetPivotGridField parses each column name through GetPivotAreaByAlias and records the result in
 * SummaryItems. SetGridSummary then reads SummaryItems, so it has to run after SetPivotGridField.
 */
using DevExpress.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.FintechAnalysis.Models;

namespace FenleRex.WelneLix.FintechAnalysis.Helper
{
    public class GridHelper
    {
        /// <summary>
        /// Instance state shared between SetPivotGridField and SetGridSummary; it is never cleared,
        /// so a reused helper accumulates entries from earlier tables.
        /// </summary>
        List<DataModel> SummaryItems = new List<DataModel>();
        public void InitializeGridView(DataTable DtRecords, ASPxGridView InitAspxGrid, bool PostLoad,DevExpress.Data.SummaryItemType itemType)
        {  // Initialize the ASPxGridView
            // With PostLoad true, no columns or summaries are added and LoadGridData only rebinds
            // the data.
            if (!PostLoad)
            {
                SetPivotGridField(DtRecords, InitAspxGrid);
                SetGridSummary(InitAspxGrid, itemType);
            }
        }
        public void LoadGridData(GridConfigModel config)
        { // This method loads the specified grid with data based on the provided configuration
            InitializeGridView(config.SourceDataTable, config.GridViewName, config.IsLoad, config.GroupSummaryType);
            // GridViewName holds the grid control itself, not a name.
            config.GridViewName.DataSource = config.SourceDataTable;
            config.GridViewName.DataBind();
        }
        /// <summary>
        /// Always stores under "DtRecTable", the key RemoveDataTableCache clears and callers must
        /// pass to GetDataTableFromCache. The entry expires two hours after the call regardless of
        /// use.
        /// </summary>
        public void AddDataTableCache(DataTable dataTable)
        {//Cache the Data in MemoryCache 
            System.Runtime.Caching.MemoryCache Cache = System.Runtime.Caching.MemoryCache.Default;
            System.Runtime.Caching.CacheItemPolicy Policy = new System.Runtime.Caching.CacheItemPolicy()
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddHours(2)
            };
            // Set replaces an entry that already exists, so a second call within two hours
            // stores the newer table.
            Cache.Set("DtRecTable", dataTable, Policy);
        }
        public DataTable GetDataTableFromCache(string key)
        { //Get the Data From Cache
            System.Runtime.Caching.MemoryCache Cache = System.Runtime.Caching.MemoryCache.Default;
            // MemoryCache.Get returns null for a missing or expired key, so callers get null back
            // rather than an exception.
            return (DataTable)Cache.Get(key);
        }
        public void RemoveDataTableCache()
        { // Remove the Cache
            System.Runtime.Caching.MemoryCache Cache = System.Runtime.Caching.MemoryCache.Default;
            Cache.Remove("DtRecTable");
        }
        public List<DataModel> GetDtColumnDetails(DataTable DtResponse)
        { //Get Column Information from DataTable 
            List<GridHelper.DataModel> dataModels = new List<GridHelper.DataModel>();
            foreach (DataColumn col in DtResponse.Columns)
            {
                var columnName = col.ColumnName;
                var dataType = col.DataType;
                dataModels.Add(new GridHelper.DataModel() { ColumnName = columnName, DataType = dataType });
            }
            return dataModels;
        }
        public void SetPivotGridField(DataTable DtResponse, ASPxGridView InitAspxGrid)
        { // Initialize GridView 
            var dataModels = GetDtColumnDetails(DtResponse);
            foreach (var col in dataModels)
            {
                // Every parsed column is recorded for SetGridSummary, whether or not it gets a
                // grid column.
                var model = GetPivotAreaByAlias(col.ColumnName);
                SummaryItems.Add(model);
                if (!string.IsNullOrEmpty(model.ColumnFilterName))
                {
                    TypeCode type = Type.GetTypeCode(col.DataType);
                    // Both branches add the same text column, captioned with the parsed name and
                    // placed at the parsed visible index.
                    switch (type)
                    {
                        case TypeCode.DateTime:
                            var gridTxtCol = new GridViewDataTextColumn();
                            gridTxtCol.Caption = model.ColumnFilterName;
                            gridTxtCol.FieldName = col.ColumnName;
                            gridTxtCol.VisibleIndex = model.VisibleIndex;
                            InitAspxGrid.Columns.Add(gridTxtCol);
                            break;
                        default:
                            var gridCol = new GridViewDataTextColumn();
                            gridCol.Caption = model.ColumnFilterName;
                            gridCol.FieldName = col.ColumnName;
                            gridCol.VisibleIndex = model.VisibleIndex;
                            InitAspxGrid.Columns.Add(gridCol);
                            break;
                    }
                }
            }
        }
        public DataModel GetPivotAreaByAlias(string ColumnName)
        {//Set Pivot Field Attributes
            // The second-to-last part is the visible index and the part before it is the summary
            // code. For example, "Net_Amount_S_2_X" splits into five parts, so totallength is 3:
            // alias[2] "S" sets the sum flag and alias[3] gives VisibleIndex 2. Names with fewer
            // than three parts give a negative index and throw, and a non-numeric index part makes
            // Convert.ToInt32 throw.
            var alias = ColumnName.Split('_');
            DataModel dataModel = new DataModel();
            dataModel.ColumnName = ColumnName;
            int totallength = alias.Length - 2;
            var area = alias[totallength - 1];
            if (area == "S")
            {
                dataModel.IsSumSummary = true;
            }
            dataModel.VisibleIndex = Convert.ToInt32(alias[totallength]);
            dataModel.ColumnFilterName = RemoveCharacters(ColumnName);
            return dataModel;
        }

        public static String RemoveCharacters(string input)
        { // Get Pivot Grid Field Alias Name by removing certain characters
            StringBuilder s = new StringBuilder();
            string[] values = input.Split('_');
            // Keeps every part except the last two, each followed by a space, so
            // "Net_Amount_S_2_X" becomes "Net Amount S " with a trailing space.
            for (int i = 0; i < values.Length - 2; i++)
            {
                var value = values[i];
                s.Append(value);
                s.Append(" ");
            }
            return s.ToString();
        }
        public void SetGridSummary(ASPxGridView InitAspxGrid, DevExpress.Data.SummaryItemType item)
        {
            // This first item has no FieldName and uses the caller's summary type. A Sum item is
            // then added for each column flagged with S.
            ASPxSummaryItem gridSummary = new ASPxSummaryItem();
            gridSummary.SummaryType = item;
            InitAspxGrid.GroupSummary.Add(gridSummary);
            if (SummaryItems.Count > 0)
            {
                foreach (var col in SummaryItems)
                {
                    if (col.IsSumSummary)
                    {
                        ASPxSummaryItem gridSummaryItem = new ASPxSummaryItem();
                        gridSummaryItem.FieldName = col.ColumnName;
                        gridSummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                        InitAspxGrid.GroupSummary.Add(gridSummaryItem);
                    }
                }
            }
        }
        /// <summary>
        /// Carries the attributes parsed from one column name between GetPivotAreaByAlias,
        /// SetPivotGridField and SetGridSummary.
        /// </summary>
        public class DataModel
        { //Grid Attribute To & From
            public string ColumnName { get; set; }
            public Type DataType { get; set; }
            public int VisibleIndex { get; set; }
            public string ColumnFilterName { get; set; }
            public bool IsSumSummary { get; set; } = false;
        }
    }
}
