/*
 * Renames one column from OldName to NewName for the named report; ReportQueryModel holds a list
 * of these.
 */
namespace FenleRex.WelneLix.Models.Reports
{
    public class ReportExcelDataModel
    {
        public string OldName { get; set; }
        public string NewName { get; set; }
        public string ReportName { get; set; }
      
    }
}
