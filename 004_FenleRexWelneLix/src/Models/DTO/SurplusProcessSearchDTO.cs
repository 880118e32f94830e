/*
 * Adds search and process parameters to BaseDTO, mapped by Json.NET to keys p1 through p7; dates
 * are strings, so they keep whatever format the sender used.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.DTO
{
  public class SurplusProcessSearchDTO : BaseDTO
  {
    [JsonProperty(PropertyName = "p1")]
    public string AsAtDate { get; set; }

    [JsonProperty(PropertyName = "p2")]
    public string PaymentMode { get; set; }

    [JsonProperty(PropertyName = "p3")]
    public double TotalAmount { get; set; }

    [JsonProperty(PropertyName = "p4")]
    public int ProcessId { get; set; }

    /// <summary>
    /// Has no JsonProperty, so Json.NET uses the name IsEditMode as its key; it is the only member
    /// of this class outside the p-numbered keys.
    /// </summary>
    public bool IsEditMode { get; set; }

    [JsonProperty(PropertyName = "p5")]
    public string FromDate { get; set; }

    [JsonProperty(PropertyName = "p6")]
    public string ToDate { get; set; }

    [JsonProperty(PropertyName = "p7")]
    public string ProcessDate { get; set; }
  }
}
