/*
 * Builds ASPxPivotGrid fields and a drill-down grid from a DataTable whose column names carry
 * underscore-separated codes, and wires a popup that lists the rows behind a clicked pivot cell.
 * GetPivotAreaByAlias reads those codes. SetPivotGridField uses them to create pivot fields, and
 * SetDrillDownGridFields uses them to pick drill-down columns. InitialiseDropDrill sets the
 * client-side script hooks and binds the drill-down grid at most once per helper instance, through
 * the bounded flag.
 */
using DevExpress.Utils;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.XtraPivotGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.FintechAnalysis.Models;

namespace FenleRex.WelneLix.FintechAnalysis.Helper
{
    public class PivotGridHelper
    {
        public void PivotCustomSummary(DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid PivotGridControl)
        { // Set CustomTotal
            // Only fields already in the grid get the Count total, so this has to run after
            // SetPivotGridField; calling it twice adds a second Count total to each field.
            foreach (PivotGridField field in PivotGridControl.Fields)
            {
                var totalCount = new PivotGridCustomTotal();
                totalCount.SummaryType = DevExpress.Data.PivotGrid.PivotSummaryType.Count;
                PivotGridCustomTotal totalCount1 = totalCount;

                field.CustomTotals.Add(totalCount1);
            }
        }
        /// <summary>
        /// Per helper instance. Once BindGridView has bound the grid, later calls on the same
        /// instance return without rebinding.
        /// </summary>
        private bool bounded; // For Popup Creation
        public void InitialiseDropDrill(string columnIndexValue, string rowIndexValue, ASPxPivotGrid PivotGrid, DevExpress.Web.ASPxPopupControl PopupControl, DevExpress.Web.ASPxGridView GridViewControl, string CellJsString, string PopupCellString)
        { //Initialize the DropDownPivot 
            // Binding needs both cell indexes and a popup already marked to show. Otherwise only
            // the script hooks below are set.
            if (!string.IsNullOrEmpty(columnIndexValue) && !string.IsNullOrEmpty(rowIndexValue) && PopupControl.ShowOnPageLoad) // If the popup is set to show on page load and the column and row index values are not empty
                BindGridView(columnIndexValue, rowIndexValue, GridViewControl, PivotGrid); // Bind the grid view to the specified column and row index values
            PivotGrid.ClientSideEvents.CellClick = CellJsString; // Set the JavaScript string to handle cell click events in the pivot grid
            PopupControl.ClientSideEvents.Closing = PopupCellString; // Set the JavaScript string to handle popup closing events
            if (GridViewControl.IsCallback && !string.IsNullOrEmpty(columnIndexValue) && !string.IsNullOrEmpty(rowIndexValue)) // If the grid view is in a callback and the column and row index values are not empty
                GridViewControl.JSProperties.Add("cpShowDrillDownWindow", false); // Set a JavaScript property to hide the drill-down window
        }
        protected void BindGridView(string columnIndex, string rowIndex, DevExpress.Web.ASPxGridView GridViewControl, DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid PivotGridControl)
        { // This method binds the grid view control to a data source generated from the specified column and row indices in the pivot grid control. 
            if (bounded)
                return;
            bounded = true;
            // int.Parse throws on empty or non-numeric index text. The drill-down source holds the
            // underlying rows of the cell at that column and row index.
            GridViewControl.DataSource = PivotGridControl.CreateDrillDownDataSource(int.Parse(columnIndex), int.Parse(rowIndex));
            GridViewControl.DataBind();
        }
        public void SetPivotGridField(DataTable DtResponse, DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid PivotGridControl)
        { //Initialize the PivotGrid 
            var dataModels = GetDtColumnDetails(DtResponse);
            foreach (var item in dataModels)
            {
                // The control ID and name are "field" followed by the column name, so a column
                // "Region_R" gets "fieldRegion_R".
                var field = "field" + item.ColumnName;

                var model = GetPivotAreaByAlias(item.ColumnName);
                // An empty caption means the name ended in an N or H code; such columns get no
                // pivot field.
                if (!string.IsNullOrEmpty(model.FilterColumnName))
                {
                    var pivotField = new DevExpress.Web.ASPxPivotGrid.PivotGridField()
                    {
                        Area = model.AssignedPivotArea,
                        Caption = model.FilterColumnName,
                        FieldName = item.ColumnName,
                        ID = field,
                        Name = field
                    };

                    TypeCode type = Type.GetTypeCode(item.DataType);
                    // Decimal and Int16 cells show two decimals with group separators, for example
                    // 1234.5 as "1,234.50". String values get a Custom value format with no format
                    // string. Other types, such as Int32 or Double, keep the default formats.
                    switch (type)
                    {
                        case TypeCode.Decimal:
                            pivotField.ValueFormat.FormatType = FormatType.Numeric;
                            pivotField.CellFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                            pivotField.CellFormat.FormatString = "#,##0.00";
                            break;
                        case TypeCode.String:
                            pivotField.ValueFormat.FormatType = FormatType.Custom;
                            break;
                        case TypeCode.DateTime:
                            pivotField.ValueFormat.FormatType = FormatType.DateTime;
                            break;
                        case TypeCode.Int16:
                            pivotField.ValueFormat.FormatType = FormatType.Numeric;
                            pivotField.CellFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                            pivotField.CellFormat.FormatString = "#,##0.00";
                            break;
                    }
                    PivotGridControl.Fields.Add(pivotField);
                }
            }
        }
        public List<DataModel> GetDtColumnDetails(DataTable DtResponse)
        { // Get PivotGrid Field Column Details
            List<DataModel> dataModels = new List<DataModel>();
            foreach (DataColumn col in DtResponse.Columns)
            {
                var columnName = col.ColumnName;
                var dataType = col.DataType;
                // MaxLength is -1 for columns with no length limit, such as non-string columns.
                var lenght = col.MaxLength;
                dataModels.Add(new DataModel() { ColumnName = columnName, DataType = dataType, Length = lenght });
            }
            return dataModels;
        }
        public DataModel GetPivotAreaByAlias(string ColumnName)
        { //Initialize  PivotGrid Field Attributes
            var alias = ColumnName.Split('_');
            DataModel dataModel = new DataModel();
            int totallength = 0;
            // Only the last part decides, because each pass overwrites both values. A trailing
            // "DD" marks a drill-down column and moves the area code one part left. For example,
            // "Branch_Name_R_DD" gives totallength 2, area code "R" and the drill-down flag set.
            // "Branch_DD_R" leaves the flag false.
            foreach (var item in alias)
            {
                if (item == "DD")
                {
                    totallength = alias.Length - 2;
                    dataModel.IsDropDrillField = true;
                }
                else
                {
                    totallength = alias.Length - 1;
                    dataModel.IsDropDrillField = false;
                }
            }
            // R, D, F and C map to the row, data, filter and column areas; any other code leaves
            // AssignedPivotArea at its default value.
            if (alias[totallength] == "R")
            {
                dataModel.AssignedPivotArea = PivotArea.RowArea;
            }
            if (alias[totallength] == "D")
            {
                dataModel.AssignedPivotArea = PivotArea.DataArea;
            }
            if (alias[totallength] == "F")
            {
                dataModel.AssignedPivotArea = PivotArea.FilterArea;
            }
            if (alias[totallength] == "C")
            {
                dataModel.AssignedPivotArea = PivotArea.ColumnArea;
            }
            if (alias[totallength] == "N" || alias[totallength] == "H")
            {
                // N and H leave the caption empty, which is what makes SetPivotGridField skip the
                // column. SetDrillDownGridFields checks only the drill-down flag, so
                // "Account_No_H_DD" still becomes a drill-down column, with an empty caption.
                dataModel.FilterColumnName = string.Empty;
            }
            else
            {
                dataModel.FilterColumnName = RemoveCharacters(ColumnName);
            }
            return dataModel;
        }
        public static String RemoveCharacters(string input)
        { // Get PivotGrid Alias Name by removing certain characters
            StringBuilder s = new StringBuilder();
            string[] values = input.Split('_');
            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                // Drops every part equal to R, N, D, H, F or DD wherever it appears, and keeps C.
                // So "Loan_Amount_D" becomes "Loan Amount " and "Region_C" becomes "Region C ",
                // each with a trailing space.
                if (value != "R" && value != "N" && value != "D" && value != "H" && value != "F" && value != "N" && value != "DD")
                {
                    s.Append(value);
                    s.Append(" ");
                }
            }
            return s.ToString();
        }
        public void SetDrillDownGridFields(DataTable DtResponse, DevExpress.Web.ASPxGridView GridViewControl)
        { //Add Drill Down GridViewField
            var dataModels = GetDtColumnDetails(DtResponse);
            foreach (var col in dataModels)
            {
                var model = GetPivotAreaByAlias(col.ColumnName);
                // Only columns whose name ends in DD become text columns in the drill-down grid,
                // in DataTable column order.
                if (model.IsDropDrillField)
                {
                    var gridCol = new DevExpress.Web.GridViewDataTextColumn();
                    gridCol.Caption = model.FilterColumnName;
                    gridCol.FieldName = col.ColumnName;
                    GridViewControl.Columns.Add(gridCol);
                }
            }
        }
        /// <summary>
        /// Carries one column's type, length and parsed pivot attributes between the parsing and
        /// field-building methods.
        /// </summary>
        public class DataModel
        { //To & From PivotField Attributes
            public string ColumnName { get; set; }
            public Type DataType { get; set; }
            public int Length { get; set; }
            public string FilterColumnName { get; set; }
            public PivotArea AssignedPivotArea { get; set; }
            public bool IsDropDrillField { get; set; } = false;
        }
    }
}
