// Stand-in for LinqToExcel.ExcelQueryFactory of the LinqToExcel library (not served here). The project calls
// new ExcelQueryFactory(path) and Worksheet<T>(sheetName), then enumerates the rows (query syntax "select a",
// foreach); the workbook (.xlsx, .xls, or .csv) is read through ExcelDataReader when the rows are enumerated.
using LinqToExcel.Query;

namespace LinqToExcel
{
    public class ExcelQueryFactory
    {
        public ExcelQueryFactory(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>Path of the workbook.</summary>
        internal string FileName { get; private set; }

        /// <summary>
        /// The rows of a worksheet below its header row, each as a new T whose public writable properties are
        /// set from the columns whose header names them (ignoring case and surrounding spaces). A blank cell
        /// leaves the property at its default (0 for int, null for a nullable or string). Nothing is read
        /// until the rows are enumerated.
        /// </summary>
        public ExcelQueryable<TSheetData> Worksheet<TSheetData>(string worksheetName) where TSheetData : new()
        {
            return new ExcelQueryable<TSheetData>(FileName, worksheetName);
        }
    }
}
