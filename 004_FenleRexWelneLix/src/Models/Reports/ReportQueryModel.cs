using System.Collections.Generic;
using System.Data;

namespace FenleRex.WelneLix.Models.Reports
{
    /// <summary>
    /// Query, data and Excel column mapping for one report.
    /// </summary>
    public class ReportQueryModel
    {
        public string query { get; set; }
        public string ReportPath { get; set; }
        public DataTable data { get; set; }
        public DataTable ExcelData { get; set; }
        public List<ReportExcelDataModel> ExcelColumns { get; set; }
        public string Atrribute1 { get; set; }
    }
}
