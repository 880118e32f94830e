/*
 * A leave request as it moves through approval, with the requester, the current approver and the
 * position in the approval hierarchy. The constructor creates SupervisorDictionary and
 * ABSENCE_TYPE_DESC starts empty, so neither is null on a new object; other strings start null.
 */
using System;
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.LeaveManagement;

public class LeaveRequestModel
{
    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    public string ABSENCE_TYPE_DESC { get; set; } = string.Empty;
    public LeaveRequestModel()
    {
        // Created here so callers can add entries at once; it becomes null only if set to null
        // later.
        SupervisorDictionary = new Dictionary<string, int>();
    }
    public string ORG_ID { get; set; }
    public string DURATION { get; set; }
    public string LEAV_REQ_ID { get; set; }
    public string ABS_REASON { get; set; }
    public string EMPLOYEE_ID { get; set; }
    public string ABS_TYPE { get; set; }
    /// <summary>
    /// Integer, unlike the string EMPLOYEE_ID, so the two ids need converting before comparison.
    /// </summary>
    public int TO_EMPLOYEE_ID { get; set; }
    public string ACTION_VALUE { get; set; }
    public string EMPLOYEENAME { get; set; }
    public string SubOrdinateName { get; set; }
    public string SupervisorName { get; set; }
    public string SUBJECT { get; set; }
    public string ACTION { get; set; }
    public string STATUS { get; set; }
    public int CURRENT_SEQUENCE { get; set; }
    public string CURRENT_HIERARCHY_TYPE { get; set; }
    public int CURRENT_HIERARCHY_LEVEL { get; set; }
    public string APROVAL_STATUS { get; set; }
    public Dictionary<string, int> SupervisorDictionary { get; set; }
    public DateTime ACTIONDATE { get; set; }
    public DateTime BEGINDATE { get; set; }
    public DateTime ENDDATE { get; set; }
    public int EmailTemplateId { get; set; }
    /// <summary>
    /// Each date is held twice, as a string and as a DateTime, and setting one does not update the
    /// other.
    /// </summary>
    public string START_DATE { get; set; }
    public DateTime START_DATE1 { get; set; }
    public string END_DATE { get; set; }
    public DateTime END_DATE1 { get; set; }
}
