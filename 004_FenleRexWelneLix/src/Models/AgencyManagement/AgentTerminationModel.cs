namespace FenleRex.WelneLix.Models.AgencyManagement
{
  /// <summary>
  /// Termination header. Every id is nullable, so an unset value is null rather than 0.
  /// </summary>
  public class AgentTerminationModel
  {
    public int? TERMINATED_ID { get; set; }

    public int? ORG_ID { get; set; }

    public string TERMINATED_DATE { get; set; }

    public int? TERMINATION_REASON { get; set; }

    public string TERMINATION_TYPE { get; set; }
  }
}
