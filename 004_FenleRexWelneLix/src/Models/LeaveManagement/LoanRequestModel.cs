/*
 * A loan request as it moves through approval, with the amount, installment plan, requester and
 * current approver. The constructor creates SupervisorDictionary and LOAN_TYPE_DESC starts empty,
 * so neither is null on a new object. Amounts and counts are integers, and nothing here checks
 * that MONTHLY_INSTALLMENT times LOAN_INSTALLMENTS matches LOAN_AMOUNT.
 */
using System;
using System.Collections.Generic;

namespace FenleRex.WelneLix.Models.LeaveManagement;

public class LoanRequestModel
{
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string LOAN_TYPE_DESC { get; set; } = string.Empty;
    public LoanRequestModel()
    {
        // Created here so entries can be added straight away.
        SupervisorDictionary = new Dictionary<string, int>();
    }
    public string ORG_ID { get; set; }
    public string DURATION { get; set; }
    public string LOAN_REQ_ID { get; set; }
    public string LOAN_REASON { get; set; }
    public string JUSTIFICATION { get; set; }
    public string EMPLOYEE_ID { get; set; }
    public string LOAN_TYPE { get; set; }
    public int TO_EMPLOYEE_ID { get; set; }
    /// <summary>
    /// Integer, so fractional amounts cannot be held.
    /// </summary>
    public int LOAN_AMOUNT { get; set; }
    public int MONTHLY_INSTALLMENT { get; set; }
    public int LOAN_INSTALLMENTS { get; set; }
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
    public string APPROVAL_DATE { get; set; }
    /// <summary>
    /// Like the leave model, each date has a string and a DateTime form that are set separately and
    /// are not kept in step.
    /// </summary>
    public string LOAN_START_DATE { get; set; }
    public DateTime LOAN_START_DATE1 { get; set; }
    public string PAY_BACK_DATE { get; set; }
    public DateTime PAY_BACK_DATE1 { get; set; }
}
