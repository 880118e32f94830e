/*
 * Row linking a termination to one document: branch, product and takaful keys, document type,
 * number, year, issue count and endorsement, the TERMINATION_ID, the receiving agent and audit
 * fields.
 */
namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class AgentTerminationDocDetailGLModel
  {
    public int ORG_ID { get; set; }

    public int BRANCH_ID { get; set; }

    public int PRODUCT_CODE { get; set; }

    public int SUB_PRODUCT_CODE { get; set; }

    public string TAKAFUL_TYPE { get; set; }

    public string DOCUMENT_TYPE { get; set; }

    public string DOCUMENT_NO { get; set; }

    public string RECORD_TYPE { get; set; }

    /// <summary>
    /// Document year, issue count and the numbers are strings, so leading zeros survive but numeric
    /// comparison or ordering needs parsing first.
    /// </summary>
    public string DOCUMENT_YEAR { get; set; }

    public string ISSUE_COUNT { get; set; }

    public string ENDORSEMENT_NO { get; set; }

    public string GDH_DOC_REFERENCE_NO { get; set; }

    public string MASTER_REF_NO { get; set; }

    public int APPLICATION_ID { get; set; }

    public int PPS_PARTY_CODE { get; set; }

    public int TERMINATION_ID { get; set; }

    /// <summary>
    /// A plain int, so an unset receiving agent reads as 0 rather than null.
    /// </summary>
    public int TRANSFER_TO_AGENT { get; set; }

    public int PARTNER_BRANCH_ID { get; set; }

    public string CREATED_BY { get; set; }

    public string CREATION_DATE { get; set; }
  }
}
