/*
 * Treaty lookup codes on top of BaseDTO, all ints under keys p1 to p6; a missing key leaves its
 * code at 0.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
  public class TreatySetupDTO : BaseDTO
  {
    [JsonProperty(PropertyName = "p1")]
    public int TreatyCode { get; set; }

    [JsonProperty(PropertyName = "p2")]
    public int TreatyDetailCode { get; set; }

    [JsonProperty(PropertyName = "p3")]
    public int BenefitCode { get; set; }

    [JsonProperty(PropertyName = "p4")]
    public int RateCode { get; set; }

    [JsonProperty(PropertyName = "p5")]
    public int HDCode { get; set; }

    [JsonProperty(PropertyName = "p6")]
    public int DiscountCode { get; set; }
  }
}
