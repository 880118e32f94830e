/*
 * Wrapper holding the data array of SalamGateWayResult entries.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class SalamGateWayModel
  {
    public SalamGateWayResult[] data { get; set; }
  }
}
