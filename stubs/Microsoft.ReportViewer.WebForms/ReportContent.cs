// Part of the stand-in for Microsoft.ReportViewer.WebForms: what a plainly shown report holds (title,
// parameters, data sources as tables, sub-report sections), read from what the page handed over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Microsoft.Reporting.WebForms
{
    internal sealed class ReportContent
    {
        public string Title;
        public readonly List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>();
        public readonly List<PlainTable> Tables = new List<PlainTable>();
        public readonly List<SubreportSection> Subreports = new List<SubreportSection>();
        public readonly List<string> Notes = new List<string>();
    }

    internal sealed class SubreportSection
    {
        public string Label;
        public string Error;
        public readonly List<PlainTable> Tables = new List<PlainTable>();
    }

    /// <summary>A data source read into columns and rows of cell values.</summary>
    internal sealed class PlainTable
    {
        public string Name;
        public readonly List<string> Columns = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();

        public static PlainTable From(string name, object value)
        {
            var t = new PlainTable { Name = name ?? "" };
            if (value == null || value is DBNull) return t;

            var dataSet = value as DataSet;
            if (dataSet != null)
                value = dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;

            var table = value as DataTable;
            if (table != null)
            {
                foreach (DataColumn c in table.Columns) t.Columns.Add(c.ColumnName);
                foreach (DataRow r in table.Rows)
                    if (r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached)
                        t.Rows.Add(r.ItemArray);
                return t;
            }

            var view = value as DataView;
            if (view != null)
            {
                foreach (DataColumn c in view.Table.Columns) t.Columns.Add(c.ColumnName);
                foreach (DataRowView r in view) t.Rows.Add(r.Row.ItemArray);
                return t;
            }

            var source = value as IListSource;
            if (source != null && !(value is IEnumerable))
                value = source.GetList();

            if (value is string || !(value is IEnumerable))
            {
                FromObjects(t, new[] { value }, value.GetType());
                return t;
            }

            var items = ((IEnumerable)value).Cast<object>().ToList();
            FromObjects(t, items, ElementType(value.GetType()));
            return t;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            Type generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return generic != null ? generic.GetGenericArguments()[0] : typeof(object);
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || type == typeof(byte[]);
        }

        private static void FromObjects(PlainTable t, IList<object> items, Type elementType)
        {
            object first = items.FirstOrDefault(i => i != null);
            Type type = first != null && (elementType == typeof(object) || elementType.IsInterface) ? first.GetType() : elementType;

            if (type == typeof(object) && first == null) return;

            if (IsScalar(type))
            {
                t.Columns.Add("Value");
                foreach (object item in items) t.Rows.Add(new[] { item });
                return;
            }

            if (first is IDictionary<string, object>)
            {
                foreach (var item in items.OfType<IDictionary<string, object>>())
                    foreach (string k in item.Keys)
                        if (!t.Columns.Contains(k)) t.Columns.Add(k);
                foreach (object item in items)
                {
                    var d = item as IDictionary<string, object>;
                    t.Rows.Add(t.Columns.Select(c => d != null && d.ContainsKey(c) ? d[c] : null).ToArray());
                }
                return;
            }

            PropertyDescriptor[] props = TypeDescriptor.GetProperties(type).Cast<PropertyDescriptor>().ToArray();
            foreach (PropertyDescriptor p in props) t.Columns.Add(p.Name);
            foreach (object item in items)
            {
                var cells = new object[props.Length];
                if (item != null)
                    for (int i = 0; i < props.Length; i++)
                    {
                        try { cells[i] = props[i].GetValue(item); }
                        catch (Exception ex) { cells[i] = "#Error: " + ex.Message; }
                    }
                t.Rows.Add(cells);
            }
        }

        /// <summary>A cell as text for a table (images are shown apart, see ImageBytes).</summary>
        public static string CellText(object value)
        {
            if (value == null || value is DBNull) return "";
            // Dates always come out as dd-MMM-yyyy in the invariant culture, with HH:mm:ss added
            // only when the time is not midnight. This ignores whatever Format the report layout
            // gives the text box, which ReportViewer would apply. For example, 5 March 2021 at
            // 00:00 gives "05-Mar-2021".
            if (value is DateTime)
            {
                var d = (DateTime)value;
                return d.TimeOfDay == TimeSpan.Zero
                    ? d.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture)
                    : d.ToString("dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var bytes = value as byte[];
            if (bytes != null) return "[" + bytes.Length + " bytes]";
            var f = value as IFormattable;
            if (f != null) return f.ToString(null, CultureInfo.CurrentCulture);
            return value.ToString();
        }

        /// <summary>A field value as the string a sub-report parameter receives.</summary>
        public static string ParameterText(object value)
        {
            if (value == null || value is DBNull) return null;
            var f = value as IFormattable;
            if (f != null) return f.ToString(null, CultureInfo.CurrentCulture);
            return value.ToString();
        }

        /// <summary>The bytes of a PNG, JPEG, GIF or BMP image cell, else null.</summary>
        public static byte[] ImageBytes(object value, out string mimeType)
        {
            mimeType = null;
            var b = value as byte[];
            if (b == null || b.Length < 4) return null;
            if (b[0] == 0x89 && b[1] == 0x50 && b[2] == 0x4E && b[3] == 0x47) mimeType = "image/png";
            else if (b[0] == 0xFF && b[1] == 0xD8) mimeType = "image/jpeg";
            else if (b[0] == 0x47 && b[1] == 0x49 && b[2] == 0x46) mimeType = "image/gif";
            else if (b[0] == 0x42 && b[1] == 0x4D) mimeType = "image/bmp";
            return mimeType == null ? null : b;
        }
    }
}
