/*
 * Holds a policy knock-off header with subledger and holder fields, a TOTAL_AMOUNT and its detail
 * rows; TOTAL_AMOUNT is stored, not summed from Details.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class PolicyKnockOffHeader
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int KNOCKOFF_NO { get; set; }
        public string POLICY { get; set; }
        public string KNOCKOFF_DATE { get; set; }
        public string SL_TYPE { get; set; }
        public string SL_CODE { get; set; }
        public string POLICY_HOLDER_NAME { get; set; }
        public double TOTAL_AMOUNT { get; set; }
        public PolicyKnockOffDetailModel[] Details { get; set; }
    }
}
