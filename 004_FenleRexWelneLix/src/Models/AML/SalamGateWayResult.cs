/*
 * One listing entry with title, link, date and a search-title field, all strings.
 */
namespace FenleRex.WelneLix.Models.AML
{
  public class SalamGateWayResult
  {
    public string title { get; set; }

    public string link { get; set; }

    public string date { get; set; }

    public string pillar_title_search { get; set; }
  }
}
