/*
 * Holds the keys and filters for an illustration document. These cover organisation, branch, class
 * and product codes, the illustration and application ids, document and reference numbers,
 * channel, model, agent and partner ids, and a text date range. IsFromIllustrationPage marks
 * requests that come from the illustration page itself.
 */
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class IllustrationDataModel
    {
      

        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }
        public int ISSUE_COUNT { get; set; }
        public string DOCUMENT_NO { get; set; }
        public int DOCUMENT_YEAR { get; set; }
        public int B_CLASS_CODE { get; set; }
        public int MAIN_PRODUCT_CODE { get; set; }
        public int SUB_PRODUCT_CODE { get; set; }
        public int SUB_CLASS_CODE { get; set; }
        public int ILLUSTRATION_ID { get; set; }
        public int APPLICATION_ID { get; set; }
        public string CNICNO { get; set; }
        public string DOC_REFERENCE_NO { get; set; }
        public string NAME1 { get; set; }
       
        
        /// <summary>
        /// Channel, model, agent, partner and the date range read as search criteria rather than
        /// document columns; FromDate and ToDate are kept as text.
        /// </summary>
        public int ChannelId { get; set; }
        public int ModelId { get; set; }

        public string AgentId { get; set; }
        public string PartnerId { get; set; }
        public string PartnerBranchId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string DOCUMENT_TYPE { get; set; }
        public string TAKAFUL_TYPE { get; set; }
        public string RECORD_TYPE { get; set; }
        public int ENDORSEMENT_NO { get; set; }
        public int CLIENT_CODE { get; set; }
        public string DOC_REFERENCE_KEY { get; set; }
        public string ILLUSTRATION_REF_NO { get; set; }
        public string ILLUSTRATION_REF_NO_KEY { get; set; }

        /// <summary>
        /// Defaults to false, so only callers that set it explicitly are treated as coming from the
        /// illustration page.
        /// </summary>
        public bool IsFromIllustrationPage { get; set; } = false;
    }

}
