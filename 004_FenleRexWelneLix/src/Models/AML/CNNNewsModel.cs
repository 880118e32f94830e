/*
 * Wraps a message string and an array of NewsResult items.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class CNNNewsModel
  {
    public string message { get; set; }

    public NewsResult[] result { get; set; }
  }
}
