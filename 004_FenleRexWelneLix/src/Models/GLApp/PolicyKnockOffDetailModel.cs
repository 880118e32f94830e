/*
 * Holds one policy document row for a knock-off: its identifiers, installment and due date, and
 * the gross, advance, knock-off and received amounts as doubles. PolicyKnockOffHeader.Details
 * holds an array of these, and nothing here checks that the amounts agree.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class PolicyKnockOffDetailModel
    {
        public string DOCUMENT_NO { get; set; }
        public string DOCUMENT_TYPE { get; set; }

        public int ENDORSEMENT_NO { get; set; }
        public string GDH_DOC_REFERENCE_NO { get; set; }

        public string POLICY_NO { get; set; }
        public double GDH_GROSS_PREMIUM { get; set; }
        public double ADVANCE_AMOUNT { get; set; }
        public double KNOCKOFF_AMOUNT { get; set; }
        public double RECEIVED_AMOUNT { get; set; }
        public int ISSUE_COUNT { get; set; }
        public int ITEM_BRANCH_ID { get; set; }
        public int CLIENT_CODE { get; set; }
        public string LAST_UPDATED_BY { get; set; }
        public int INSTALLMENT_NO { set; get; }
        public string DUE_DATE { set; get; }

    }
}
