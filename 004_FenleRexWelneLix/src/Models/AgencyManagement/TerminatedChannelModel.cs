namespace FenleRex.WelneLix.Models.AgencyManagement
{
  /// <summary>
  /// Channel assignment closed by termination or transfer; carries both TRANSFER_ID and
  /// TERMINATED_ID, either of which may be null.
  /// </summary>
  public class TerminatedChannelModel
  {
    public int? TRANSFER_ID { get; set; }

    public int? TERMINATED_ID { get; set; }

    public int? ORG_ID { get; set; }

    public int? AGENT_ID { get; set; }

    public int? CHANNEL_ID { get; set; }

    public int? MODEL_ID { get; set; }

    public int? PARTNER_ID { get; set; }

    public string CREATED_BY { get; set; }

    public string CREATION_DATE { get; set; }
  }
}
