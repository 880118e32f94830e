namespace FenleRex.WelneLix.Models.AgencyManagement
{
  /// <summary>
  /// Reinstates an agent into a channel, model and partner; all ids are nullable ints, audit fields
  /// strings.
  /// </summary>
  public class ReinstateChannelModel
  {
    public int? REINSTATE_ID { get; set; }

    public int? ORG_ID { get; set; }

    public int? AGENT_ID { get; set; }

    public int? CHANNEL_ID { get; set; }

    public int? MODEL_ID { get; set; }

    public int? PARTNER_ID { get; set; }

    public string CREATED_BY { get; set; }

    public string CREATION_DATE { get; set; }
  }
}
