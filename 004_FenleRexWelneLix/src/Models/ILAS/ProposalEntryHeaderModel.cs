/*
 * Carries the key fields that identify a proposal entry header: organisation and branch, product
 * codes, document number and year, and application, issue, client and info ids. Every field is a
 * string, even the numeric-looking ones.
 */
using System.Web;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ProposalEntryHeaderModel
    {
        public string ORG_ID {get; set;}
        public string BRANCH_ID { get; set; }
        public string MAIN_PRODUCT_CODE { get; set; }
        public string SUB_PRODUCT_CODE { get; set; }
        public string DOCUMENT_NO { get; set; }
        public string DOCUMENT_YEAR { get; set; }
        public string APPLICATION_ID { get; set; }
        public string ISSUE_COUNT { get; set; }
        public string NA_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        public string INFO_ID { get; set; }
    }
}
