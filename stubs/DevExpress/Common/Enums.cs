// Stand-in for DevExpress: not the vendor's code. The small option types and enums the project's
// code names, written from its callers.
using System;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>How a field's values or cells are shown: a .NET format string, used when FormatType isn't None.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        internal string Effective
        {
            get
            {
                if (FormatType == FormatType.None) return null;
                if (!string.IsNullOrEmpty(FormatString)) return FormatString;
                return FormatType == FormatType.Numeric ? "#,##0.##" : FormatType == FormatType.DateTime ? "d" : null;
            }
        }
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Data.PivotGrid
{
    public enum PivotSummaryType { Count, Sum, Min, Max, Average, StdDev, StdDevp, Var, Varp, Custom }
}

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
}

namespace DevExpress.Export
{
    /// <summary>WYSIWYG and DataAware both write the pivot's cross-tab in this stand-in.</summary>
    public enum ExportType { Default, DataAware, WYSIWYG }
}

namespace DevExpress.XtraPrinting
{
    public enum TextExportMode { Value, Text }

    public class XlsxExportOptions
    {
        /// <summary>Text writes the shown text in every cell; Value writes numbers as numbers.</summary>
        public TextExportMode TextExportMode { get; set; }
        public string SheetName { get; set; }
    }

    public class XlsxExportOptionsEx : XlsxExportOptions
    {
        public XlsxExportOptionsEx()
        {
            AllowGrouping = AllowFixedColumns = AllowFixedColumnHeaderPanel = DevExpress.Utils.DefaultBoolean.Default;
        }

        public DevExpress.Export.ExportType ExportType { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowGrouping { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowFixedColumns { get; set; }
        /// <summary>True freezes the header rows in the sheet.</summary>
        public DevExpress.Utils.DefaultBoolean AllowFixedColumnHeaderPanel { get; set; }
        /// <summary>True writes the sheet with no borders, fills or bold headers.</summary>
        public bool RawDataMode { get; set; }
    }
}
