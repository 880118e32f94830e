// Reads workbooks in place of the Windows-only OLE DB Excel provider (Microsoft.Jet.OLEDB / Microsoft.ACE.OLEDB,
// which System.Data.OleDb needs and Mono hasn't): one worksheet into a DataTable as "Select * from [Sheet1$]"
// with HDR=YES gives it, read through ExcelDataReader (.xls and .xlsx).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace FenleRex.DordaTia.Utils
{
    public static class ExcelSheetReader
    {
        /// <summary>
        /// The worksheet's first row names the columns (a blank name becomes F1, F2, ... by position, as
        /// OLE DB names it); every later row is one DataRow, blank cells DBNull, blank rows at the end left
        /// out. A column whose cells all hold one type (double, DateTime, bool, string) gets that type,
        /// any other column is text. The sheet name may carry the "$" and the quotes of the OLE DB query.
        /// </summary>
        public static DataTable ReadSheet(string filePath, string sheetName)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath");
            string wanted = (sheetName ?? "").Trim().Trim('\'').TrimEnd('$').Trim('\'');
            var names = new List<string>();
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    if (string.Equals((reader.Name ?? "").Trim(), wanted, StringComparison.OrdinalIgnoreCase))
                        return ToTable(reader, reader.Name);
                    names.Add(reader.Name);
                } while (reader.NextResult());
            }
            throw new DataException("'" + wanted + "$' is not a valid name: " + Path.GetFileName(filePath)
                + " has the worksheets " + string.Join(", ", names) + ".");
        }

        /// <summary>
        /// As ReadSheet, for callers that hold an OLE DB connection string: the workbook is its Data Source.
        /// </summary>
        public static DataTable ReadSheetFromOleDb(string connString, string sheetName)
        {
            var builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connString ?? "";
            object source;
            if (!builder.TryGetValue("Data Source", out source) || string.IsNullOrEmpty(source as string))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            return ReadSheet((string)source, sheetName);
        }

        private static DataTable ToTable(IExcelDataReader reader, string name)
        {
            var table = new DataTable(name);
            if (!reader.Read()) return table;
            int width = reader.FieldCount;
            var headers = new string[width];
            for (int i = 0; i < width; i++)
            {
                string header = Convert.ToString(reader.GetValue(i)) ?? "";
                string baseName = header.Trim().Length == 0 ? "F" + (i + 1) : header.Trim();
                header = baseName;
                for (int n = 1; headers.Take(i).Contains(header, StringComparer.OrdinalIgnoreCase); n++)
                    header = baseName + n;
                headers[i] = header;
            }

            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[width];
                for (int i = 0; i < width && i < reader.FieldCount; i++)
                {
                    object v = reader.GetValue(i);
                    row[i] = v == null || (v is string && ((string)v).Length == 0) ? DBNull.Value : v;
                }
                rows.Add(row);
            }
            while (rows.Count > 0 && rows[rows.Count - 1].All(v => v == null || v is DBNull))
                rows.RemoveAt(rows.Count - 1);

            for (int i = 0; i < width; i++)
            {
                var types = rows.Select(r => r[i]).Where(v => v != null && !(v is DBNull)).Select(v => v.GetType()).Distinct().ToList();
                table.Columns.Add(headers[i], types.Count == 1 ? types[0] : typeof(string));
            }
            foreach (var row in rows)
            {
                for (int i = 0; i < width; i++)
                {
                    if (row[i] == null) row[i] = DBNull.Value;
                    else if (!(row[i] is DBNull) && table.Columns[i].DataType == typeof(string)) row[i] = Convert.ToString(row[i], CultureInfo.InvariantCulture);
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
