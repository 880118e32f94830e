/*
 * A leave count record for one leave type and year; every value, the duration included, is a
 * string.
 */
namespace FenleRex.WelneLix.Models.LeaveManagement;

public class LeaveCountModel
{
    public string ORG_ID { get; set; }
    public string LEAVECOUNT_ID { get; set; }
    public string LEAVETYPE_ID { get; set; }
    public string DURATION { get; set; }
    public string CURRENT_YEAR { get; set; }
    public string LoggedEmployeeID { get; set; }
}
