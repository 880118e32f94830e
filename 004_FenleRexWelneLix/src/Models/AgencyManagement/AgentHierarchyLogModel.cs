/*
 * Records an agent moving from one supervisor to another within an org, partner, channel and
 * model, tagged with a process type string.
 */
namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class AgentHierarchyLogModel
  {
    public int ORG_ID { get; set; }

    public int PARTNER_ID { get; set; }

    public int CHANNEL_ID { get; set; }

    public int MODEL_ID { get; set; }

    public int RECORD_ID { get; set; }

    public int AGENT_ID { get; set; }

    public int PREVIOUS_SUPERVISOR_ID { get; set; }

    public int NEW_SUPERVISOR_ID { get; set; }

    public string PROCESS_TYPE { get; set; }
  }
}
