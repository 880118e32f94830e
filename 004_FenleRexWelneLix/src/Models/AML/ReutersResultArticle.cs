/*
 * One article with title, description and publish time, all strings.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class ReutersResultArticle
  {
    public string title { get; set; }

    public string description { get; set; }

    public string published_time { get; set; }
  }
}
