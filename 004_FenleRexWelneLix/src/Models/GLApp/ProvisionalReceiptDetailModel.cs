/*
 * Holds one document row of a provisional receipt, carrying the organisation, branch, receipt
 * number, year and month fields that the header's where clause uses. Regular and ad hoc advance
 * and received amounts are kept as separate doubles, and nothing here adds them together.
 */
namespace FenleRex.WelneLix.Models.GLApp
{
    public class ProvisionalReceiptDetailModel
    {
        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int APPLICATION_ID { get; set; }

        public string PR_YEAR { get; set; }

        public string PR_MONTH { get; set; }
        public string DOCUMENT_NO { get; set; }
        public string DOCUMENT_TYPE { get; set; }

        public int ENDORSEMENT_NO { get; set; }
        public string GDH_DOC_REFERENCE_NO { get; set; }

        public string GDH_DOC_REF_NO_KEY { get; set; }
        public string MASTER_REF_NO { get; set; }

        public double GDH_GROSS_PREMIUM { get; set; }
        public double ADVANCE_AMOUNT { get; set; }

        public double ADVANCE_AMOUNT_ADHOC { get; set; }

        public double RECEIVED_AMOUNT { get; set; }
        public double RECEIVED_AMOUNT_ADHOC { get; set; }
        public int ISSUE_COUNT { get; set; }
        public int RECEIPT_NO { get; set; }
        public string DUE_DATE { set; get; }

    }
}
