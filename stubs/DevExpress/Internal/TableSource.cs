// Stand-in for DevExpress: not the vendor's code. Reads whatever a page binds (DataTable, DataView,
// DataSet, IEnumerable of objects) into a DataTable that the stand-in controls render and export.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace DevExpress.StandIn
{
    internal static class TableSource
    {
        public static DataTable ToTable(object source)
        {
            if (source == null) return null;
            var table = source as DataTable;
            if (table != null) return table;
            var view = source as DataView;
            if (view != null) return view.ToTable();
            var set = source as DataSet;
            if (set != null) return set.Tables.Count > 0 ? set.Tables[0] : null;
            var listSource = source as IListSource;
            if (listSource != null) return ToTable(listSource.GetList());
            var items = source as IEnumerable;
            if (items == null || source is string)
                throw new ArgumentException("DataSource must be a DataTable, DataView, DataSet or IEnumerable.");

            var result = new DataTable();
            PropertyDescriptorCollection props = null;
            foreach (var item in items)
            {
                if (item == null) continue;
                var rowView = item as DataRowView;
                if (rowView != null)
                {
                    if (result.Columns.Count == 0) result = rowView.Row.Table.Clone();
                    result.ImportRow(rowView.Row);
                    continue;
                }
                if (props == null)
                {
                    props = TypeDescriptor.GetProperties(item);
                    foreach (PropertyDescriptor p in props)
                        result.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
                }
                var row = result.NewRow();
                foreach (PropertyDescriptor p in props)
                    row[p.Name] = p.GetValue(item) ?? DBNull.Value;
                result.Rows.Add(row);
            }
            return result;
        }

        /// <summary>A number from a numeric value or numeric text; null when it is neither.</summary>
        public static decimal? ToNumber(object value)
        {
            if (value == null || value is DBNull) return null;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Decimal:
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case TypeCode.Single: case TypeCode.Double:
                    double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    if (double.IsNaN(d) || double.IsInfinity(d)) return null;
                    return (decimal)d;
                case TypeCode.String:
                    decimal parsed;
                    if (decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.InvariantCulture, out parsed)) return parsed;
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>Text for a value, through a .NET format string when one is given.</summary>
        public static string Format(object value, string formatString)
        {
            if (value == null || value is DBNull) return string.Empty;
            if (!string.IsNullOrEmpty(formatString))
            {
                var formattable = value as IFormattable;
                if (formattable != null)
                {
                    try
                    {
                        return formatString.Contains("{")
                            ? string.Format(CultureInfo.CurrentCulture, formatString, value)
                            : formattable.ToString(formatString, CultureInfo.CurrentCulture);
                    }
                    catch (FormatException) { }
                }
            }
            if (value is DateTime)
            {
                var dt = (DateTime)value;
                return dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("d", CultureInfo.CurrentCulture) : dt.ToString(CultureInfo.CurrentCulture);
            }
            if (value is decimal || value is double || value is float)
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("#,##0.##", CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
