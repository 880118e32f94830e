/*
 * Describes one page of results: the page number and size, the page and record totals, and the
 * rows as an untyped object.
 */
namespace FenleRex.DordaTia.Models
{
    public class PagedData
    {
        public int PageNo { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int TotalRecords { get; set; }

        public object Data { get; set; }
    }
}
