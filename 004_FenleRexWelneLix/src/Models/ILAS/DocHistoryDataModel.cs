/*
 * Plain data holder for one document history entry: its type, description, decision and status
 * codes, process, status date and header.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class DocHistoryDataModel
    {
        public int HistoryType { get; set; }
        public string description { get; set; }
        public int DecisionCode { get; set; }
        public int StatusCode { get; set; }
        public int ProcessId { get; set; }
        public string StatusDate { get; set; }
        public DocumentHeaderModelILAS doc { get; set; }
    }
}
