/*
 * Reinstatement record whose id and reason are nullable ints, so unset means null, not zero.
 */
namespace FenleRex.WelneLix.Models.AgencyManagement
{
  public class AgencyReinstateModel
  {
    public int? REINSTATE_ID { get; set; }

    public string REINSTATE_DATE { get; set; }

    public int? REINSTATE_REASON { get; set; }
  }
}
