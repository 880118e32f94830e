/*
 * A notification passed between employees about an application, with its type, status, approval
 * state and dates. All values but CURRENT_SEQUENCE are strings, including ids and dates, so no
 * format or link to another record is checked.
 */
namespace FenleRex.WelneLix.Models.LeaveManagement;

public class NotificationModel
{
    public string ORG_ID { get; set; }
    public string NOTIFICATION_ID { get; set; }
    public string NOTF_TYPEID { get; set; }
    public string APP_TYPE { get; set; }
    public string NOTF_STATUS { get; set; }
    public string APPROV_STATUS { get; set; }
    public string APPLC_ID { get; set; }
    public string ABSENCE_TYPE_ID { get; set; }
    public string FROM_EMPLOYEEID { get; set; }
    public string ABSENCE_TYPE { get; set; }
    public string TO_EMPLOYEEID { get; set; }
    public string LOGGED_USER { get; set; }
    public string REMARKS { get; set; }
    public string START_DATE { get; set; }
    public string END_DATE { get; set; }
    /// <summary>
    /// The only integer field; it defaults to 0 until assigned.
    /// </summary>
    public int CURRENT_SEQUENCE { get; set; }
}
