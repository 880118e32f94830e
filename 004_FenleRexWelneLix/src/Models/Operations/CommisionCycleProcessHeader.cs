/*
 * Batch header for a commission cycle run, holding organisation, branch and batch number and the
 * posting, lock, post and hold flags with their comments. It also holds channel ids as ints and a
 * date range kept as strings. Details holds its detail rows and is null until assigned.
 */
namespace FenleRex.WelneLix.Models.Operations
{
    public class CommisionCycleProcessHeader
    {

        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int BATCH_NO { get; set; }
        public string POSTED_USER_NAME { get; set; }
        public string POST_DATE { get; set; }
        public string LOCK_FLAG { get; set; }
        public string POST_FLAG { get; set; }
        public string HOLD_STATUS { get; set; }
        public string HOLD_COMMENT { get; set; }
        public string RELEASE_COMMENT { get; set; }
        public string BATCH_NAME { get; set; }
        public CommmisionCycleProcessDetailModel[] Details { get; set; }
        public int CHANNEL_ID { get; set; }
        public int CHANNEL_MODEL_ID { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
    }
}
