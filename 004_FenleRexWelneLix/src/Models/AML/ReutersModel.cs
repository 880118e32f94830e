/*
 * Outer wrapper whose result holds a ReutersResult with the articles.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class ReutersModel
  {
    public ReutersResult result { get; set; }
  }
}
