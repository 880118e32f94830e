/*
 * Adds one sub-ledger type to BaseDTO, serialized under key p1.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
  public class SubLedgerAccountDTO : BaseDTO
  {
    [JsonProperty(PropertyName = "p1")]
    public string SubledgerType { get; set; }
  }
}
