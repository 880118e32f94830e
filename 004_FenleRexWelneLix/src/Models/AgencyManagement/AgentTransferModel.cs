/*
 * Transfer header with nullable id, reason and org, plus document, process, installment and
 * allocation fields identifying items moved to TRANSFER_TO_AGENT.
 */
namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class AgentTransferModel
  {
    public int? TRANSFER_ID { get; set; }

    public string TRANSFER_DATE { get; set; }

    public int? TRANSFER_REASON { get; set; }

    public string TRANSFER_TYPE { get; set; }

    public int? ORG_ID { get; set; }

    /// <summary>
    /// DOC_REF_NO and DOC_REFERENCE_NO are separate properties; setting one leaves the other
    /// untouched.
    /// </summary>
    public string DOC_REF_NO { get; set; }

    public string DOC_REFERENCE_NO { get; set; }

    public int PROCESS_ID { get; set; }

    public string DOC_TYPE { get; set; }

    public int INSTALLMENT_NO { get; set; }

    public int ALLOCATION_ID { get; set; }

    public int TRANSFER_TO_AGENT { get; set; }

    public string DOC_NUMBER { get; set; }
  }
}
