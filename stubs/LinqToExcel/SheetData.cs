// Part of the stand-in for the LinqToExcel library: reads one worksheet of a workbook (.xlsx or .xls through
// ExcelDataReader's detection, .csv through its CSV reader) into header names and rows of cell values. It
// lives in LinqToExcel.Domain so that the project's "using LinqToExcel.Domain;" lines find that namespace.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace LinqToExcel.Domain
{
    internal sealed class SheetData
    {
        public readonly List<string> Headers = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();

        /// <summary>
        /// The first row of the sheet gives the column names; every later row is kept (a blank row reads
        /// as blanks), except blank rows at the end of the sheet.
        /// </summary>
        public static SheetData Read(string fileName, string worksheetName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            if (!File.Exists(fileName)) throw new FileNotFoundException("Workbook not found.", fileName);

            var names = new List<string>();
            bool csv = string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase);
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = csv ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    // A CSV file is one sheet, whatever name is asked for.
                    if (csv || string.Equals((reader.Name ?? "").Trim(), (worksheetName ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                        return ReadSheet(reader);
                    names.Add(reader.Name);
                } while (reader.NextResult());
            }
            throw new DataException("'" + worksheetName + "' is not a worksheet of " + Path.GetFileName(fileName)
                + "; its worksheets are: " + string.Join(", ", names) + ".");
        }

        private static SheetData ReadSheet(IExcelDataReader reader)
        {
            var sheet = new SheetData();
            if (!reader.Read()) return sheet;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object h = reader.GetValue(i);
                sheet.Headers.Add(h == null ? "" : h.ToString().Trim());
            }
            while (reader.Read())
            {
                var row = new object[sheet.Headers.Count];
                for (int i = 0; i < row.Length && i < reader.FieldCount; i++)
                    row[i] = reader.GetValue(i);
                sheet.Rows.Add(row);
            }
            while (sheet.Rows.Count > 0 && sheet.Rows[sheet.Rows.Count - 1].All(IsBlank))
                sheet.Rows.RemoveAt(sheet.Rows.Count - 1);
            return sheet;
        }

        private static bool IsBlank(object v)
        {
            return v == null || v is DBNull || (v is string && ((string)v).Trim().Length == 0);
        }
    }
}
