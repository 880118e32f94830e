/*
 * Identifies a voucher line by type, fiscal year, number, reference and detail serial, all strings
 * under keys p1 to p5.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
  public class VoucherHeaderDTO : BaseDTO
  {
    [JsonProperty(PropertyName = "p1")]
    public string VoucherType { get; set; }

    [JsonProperty(PropertyName = "p2")]
    public string FiscalYear { get; set; }

    [JsonProperty(PropertyName = "p3")]
    public string VoucherNo { get; set; }

    [JsonProperty(PropertyName = "p4")]
    public string VoucherRefNo { get; set; }

    [JsonProperty(PropertyName = "p5")]
    public string DETAIL_SR_NO { get; set; }
  }
}
