/*
 * One employee's attendance exception for a week date, with exception code and free-text remarks;
 * ids are strings.
 */
namespace FenleRex.WelneLix.Models.AttendanceSetup
{
  public class HRViewModel
  {
    public string ORG_ID { get; set; }

    public string EMP_ID { get; set; }

    public string WEEK_DATE { get; set; }

    public string EXCEPTION_CODE { get; set; }

    public string REMARKS { get; set; }
  }
}
