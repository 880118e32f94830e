/*
 * Shift name and id within an org, all held as strings.
 */
namespace FenleRex.WelneLix.Models.AttendanceSetup
{
  public class ShiftModel
  {
    public string ORG_ID { get; set; }

    public string SHIFT_NAME { get; set; }

    public string SHIFT_ID { get; set; }
  }
}
