/*
 * Holds one news item: publish date, headline, content, author and source as strings, a negative
 * flag, four list-membership flags kept as named booleans, and an attached AMLProfileDataModel.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class AMLNewsDataModel
  {
    public string PublishDate { get; set; }

    public string Headline { get; set; }

    public string Content { get; set; }

    public string Author { get; set; }

    public bool IsNegative { get; set; }

    public string SourceName { get; set; }

    public string SourceUrl { get; set; }

    public bool IsPEP { get; set; }

    public bool IsUK { get; set; }

    public bool IsUN { get; set; }

    public bool IsNACTA { get; set; }

    public AMLProfileDataModel Profile { get; set; }
  }
}
