/*
 * Org and rule identifiers, both held as strings rather than ints.
 */
namespace FenleRex.WelneLix.Models.AttendanceSetup
{
  public class AttendanceRuleModel
  {
    public string ORG_ID { get; set; }

    public string RULE_ID { get; set; }
  }
}
