/*
 * One news item: type, body, headline, contributor names and last-modified date, all text.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class NewsResult
  {
    public string type { get; set; }

    public string body { get; set; }

    public string lastModifiedDate { get; set; }

    public string headline { get; set; }

    public string[] contributors { get; set; }
  }
}
