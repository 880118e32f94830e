/*
 * Pairs a query string with a DataTable; both start null.
 */
using System.Web;
using System.Data;

namespace FenleRex.WelneLix.Models.GLApp
{
    public class GLReportDataModel
    {
       public string query { set; get; }
       public DataTable data { set; get; }
    }
}
