/*
 * Extends BaseDTO with document lookup fields; Json.NET maps them to the short keys p1 to p5, so
 * payloads must use those keys, not the property names.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
  public class ReportsGLASDocDTO : BaseDTO
  {
    [JsonProperty(PropertyName = "p1")]
    public int IssueCount { get; set; }

    [JsonProperty(PropertyName = "p2")]
    public string MasterRefNo { get; set; }

    [JsonProperty(PropertyName = "p3")]
    public string EndorsementNo { get; set; }

    [JsonProperty(PropertyName = "p4")]
    public int ClientCode { get; set; }

    [JsonProperty(PropertyName = "p5")]
    public int ItemNo { get; set; }
  }
}
