/*
 * Holiday name and id within an org, all held as strings.
 */
namespace FenleRex.WelneLix.Models.AttendanceSetup
{
  public class HolidayModel
  {
    public string ORG_ID { get; set; }

    public string HOLIDAY_NAME { get; set; }

    public string HOLD_ID { get; set; }
  }
}
