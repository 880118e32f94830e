using System.Data;

namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// One page of rows for a server-side paged grid: the grid's draw counter, the total and
    /// filtered record counts, and the page rows.
    /// </summary>
    public class DataTablePaged
    {
        public int draw { get; set; }
        public int recordsTotal { get; set; }
        public int recordsFiltered { get; set; }
        public DataTable data { get; set; }
    }
}
