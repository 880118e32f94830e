/*
 * Filter values for picking document entries by organisation, application, type, holder, branch,
 * product and date range.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class DocumentEntryDataModel
    {
        public int OrgId { get; set; }
        public int AppId { get; set; }
        public string InsuType { get; set; }
        public string DocType { get; set; }
        public string RecordType { get; set; }
        public string PolicyHolder { get; set; }
        public string MasterRef { get; set; }
        public int BranchId { get; set; }
        public int MainProductCode { get; set; }
        public int DaysToExpire { get; set; }

        /// <summary>
        /// The range bounds are strings, so their format is left to whoever fills and reads them.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }
}
