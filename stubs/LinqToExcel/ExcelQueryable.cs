// Stand-in for LinqToExcel.Query.ExcelQueryable<T> of the LinqToExcel library: the rows of one worksheet as
// objects of T, read when enumerated. LINQ to Objects (System.Linq) runs the callers' query over it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using LinqToExcel.Domain;

namespace LinqToExcel.Query
{
    /// <summary>
    /// Only IEnumerable&lt;T&gt; is implemented here, unlike LinqToExcel's ExcelQueryable&lt;T&gt;,
    /// which is an IQueryable&lt;T&gt;, so a cast to IQueryable&lt;T&gt; fails on this stub and
    /// every operator runs in memory over the whole sheet.
    /// </summary>
    public class ExcelQueryable<T> : IEnumerable<T> where T : new()
    {
        private readonly string fileName;
        private readonly string worksheetName;

        internal ExcelQueryable(string fileName, string worksheetName)
        {
            this.fileName = fileName;
            this.worksheetName = worksheetName;
        }

        public IEnumerator<T> GetEnumerator()
        {
            SheetData sheet = SheetData.Read(fileName, worksheetName);
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0).ToArray();

            // Column index for each property named by a header.
            var map = new List<KeyValuePair<PropertyInfo, int>>();
            foreach (PropertyInfo p in properties)
            {
                int index = sheet.Headers.FindIndex(h => string.Equals(h, p.Name, StringComparison.OrdinalIgnoreCase));
                if (index >= 0) map.Add(new KeyValuePair<PropertyInfo, int>(p, index));
            }

            for (int r = 0; r < sheet.Rows.Count; r++)
            {
                object[] row = sheet.Rows[r];
                var item = new T();
                foreach (KeyValuePair<PropertyInfo, int> m in map)
                {
                    object cell = m.Value < row.Length ? row[m.Value] : null;
                    object value;
                    try
                    {
                        value = Convert(cell, m.Key.PropertyType);
                    }
                    catch (Exception ex)
                    {
                        // Row numbers as the sheet shows them: the header is row 1.
                        throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                            "Worksheet '{0}', row {1}, column '{2}': '{3}' cannot be read as {4}.",
                            worksheetName, r + 2, sheet.Headers[m.Value], cell, m.Key.PropertyType.Name), ex);
                    }
                    m.Key.SetValue(item, value, null);
                }
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static object Convert(object cell, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            bool blank = cell == null || cell is DBNull || (cell is string && ((string)cell).Trim().Length == 0);

            if (target == typeof(string))
            {
                if (cell == null || cell is DBNull) return null;
                var formattable = cell as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : cell.ToString();
            }
            if (blank)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(cell))
                return cell;
            if (target == typeof(DateTime))
            {
                if (cell is double) return DateTime.FromOADate((double)cell);
                return DateTime.Parse(cell.ToString().Trim(), CultureInfo.CurrentCulture);
            }
            if (target.IsEnum)
                return cell is string ? Enum.Parse(target, ((string)cell).Trim(), true) : Enum.ToObject(target, cell);
            if (target == typeof(bool) && cell is string)
            {
                string s = ((string)cell).Trim();
                if (s == "1") return true;
                if (s == "0") return false;
                return bool.Parse(s);
            }
            if (target == typeof(Guid))
                return new Guid(cell.ToString().Trim());
            if (cell is string)
                return System.Convert.ChangeType(((string)cell).Trim(), target, CultureInfo.CurrentCulture);
            return System.Convert.ChangeType(cell, target, CultureInfo.CurrentCulture);
        }
    }
}
