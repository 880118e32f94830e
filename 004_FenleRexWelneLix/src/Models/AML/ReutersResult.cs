/*
 * Middle layer holding the array of ReutersResultArticle entries.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class ReutersResult
  {
    public ReutersResultArticle[] articles { get; set; }
  }
}
