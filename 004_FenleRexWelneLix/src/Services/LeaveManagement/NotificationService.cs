/*
 * Drives the approval inbox for leave and loan requests. It lists and opens rows of
 * LM_NOTIFICATIONS_T, and on approve or reject it updates the request, its
 * EMPLOYEE_LEVEL_SUPERVISORS_T tracking rows and, for leave, the attendance table, then writes an
 * informational notification for the requester. Approval walks a sequence-wise hierarchy loaded
 * through LeaveRequestService: the approver's CURRENT_SEQUENCE picks the next hierarchy row, and
 * that row's type (position, employee or supervisor chain) decides who is notified next. When the
 * last step is reached, the request is approved instead. The approve and reject entry points wrap
 * their writes in a TransactionHandler body and pass its OracleCommand to every helper, and new
 * notification ids come from GetMaxInvestigatorId plus one.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Services.MyPerformancePlan;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    /// <summary>
    /// Keeps only the fields below between calls: a date expression, the user name captured at
    /// construction and two helper services. Each public method otherwise builds its own SQL text
    /// and model objects.
    /// </summary>
    public class NotificationService
    {
        /// <summary>
        /// Text from DBSyntax.GetSysdateSyntax, spliced unquoted into every statement that stamps
        /// CREATION_DATE, ACTION_DATE or LAST_UPDATE_DATE.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();
        /// <summary>
        /// Read once by the field initializer when the service is constructed, so every CREATED_BY
        /// and LAST_UPDATED_BY written by this instance carries the user it was created under.
        /// </summary>
        string user = UserGlobals.GetUserName();
        /// <summary>
        /// Used for employee-name lookups that feed notification subjects and EMPLOYEENAME columns.
        /// </summary>
        CommonService commonService = new CommonService();
        /// <summary>
        /// Sends the approval and rejection emails, always on the caller's OracleCommand.
        /// </summary>
        LeaveRequestCommonService leaveRequestCommonService = new LeaveRequestCommonService();

        /// <summary>
        /// Doubles every single quote so the text can sit inside a single-quoted SQL literal, e.g.
        /// O'Brien becomes O''Brien; a null input comes back as null through the null-conditional
        /// call.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Formats the value with the invariant culture before escaping and quoting, so numbers
        /// keep a dot as separator whatever the thread culture: 12.5 gives '12.5' and O'Brien gives
        /// 'O''Brien'.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + EscapeSqlText(Convert.ToString(value, CultureInfo.InvariantCulture)) + "'";
        }

        /// <summary>
        /// Builds the notification grid for one employee, newest first, with approval and
        /// notification status descriptions resolved from the generic parameter tables.
        /// </summary>
        public DataTable GetGridData(Models.CommonParamsDataModelForPost model)
        {
            // NEW_EMP_NAME is a correlated scalar subquery on the sender in the same org; when no
            // employee matches, it yields null rather than dropping the notification.
            string query1 = "select  tk.APP_TYPE,lb.ABS_TYPE,c.DESCRIPTION AS APRVL_STATUS_DESC, to_char(tk.BEGIN_DATE,'" + DateFormats.DD_MM_YYYY + "') as BEGIN_DATE, to_char(tk.END_DATE,'" + DateFormats.DD_MM_YYYY + "') as END_DATE ,gd.DESCRIPTION AS STATUS, (select e.employeenumber ||' - '||e.FIRSTNAME||' '||e.LASTNAME from employee e where e.org_id=tk.org_id and e.employeeid=tk.FROM_EMPLOYEEID) as NEW_EMP_NAME, tk.* from LM_NOTIFICATIONS_T tk  ";
            query1 += "left join LEAVE_REQUEST_T lb on tk.APPLC_ID=lb.LEAV_REQ_ID ";
            // Each status description needs a header row chosen by SETUP_NAME plus a detail row
            // whose ABBREVIATION equals the notification's code. The joins are left joins, so a
            // notification without a matching description still appears, with a null description
            // column.
            query1 += "left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID and b.SETUP_NAME='APPROVAL STATUS' ";
            query1 += "left join GEN_PARAM_SETUP_DTL_T c ON tk.APPROV_STATUS = c.ABBREVIATION ";
            query1 += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            query1 += "left join GEN_PARAM_SETUPHD_T gb on tk.ORG_ID=gb.org_id and gb.setup_name='NOTIFICATION STATUS'  left join GEN_PARAM_SETUP_DTL_T gd on tk.STATUS=gd.ABBREVIATION and gb.org_id=gd.org_id and gb.application_id=gd.application_id and gb.setup_id=gd.setup_id ";
            // model.p1 is bound to both employee parameters: rows of type 'INF' are listed for
            // their FROM_EMPLOYEEID and rows of type 'ACT' for their TO_EMPLOYEEID. Ordering by
            // NOTIFICATION_ID descending puts the id most recently handed out by
            // GetMaxInvestigatorId first.
            query1 += "where tk.org_id=:orgId and ((tk.FROM_EMPLOYEEID=:fromEmployeeId AND tk.NOTF_TYPEID='INF' ) OR (tk.TO_EMPLOYEEID=:toEmployeeId AND  NOTF_TYPEID='ACT'))   order by NOTIFICATION_ID desc ";
            OracleParameter[] gridParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.o),
                new OracleParameter("fromEmployeeId", model.p1),
                new OracleParameter("toEmployeeId", model.p1)
            };

            return DB.ExecuteQuery(query1, gridParams);
        }
        /// <summary>
        /// Returns the tracking rows of one request in hierarchy mode model.APP_TYPE, ordered by
        /// step and then by level. The inner join drops any row whose SUPERVISOR_ID has no employee
        /// record in the same org. Oracle's || treats a null MIDDLENAME as empty, so the name still
        /// builds, with two spaces in the middle.
        /// </summary>
        public DataTable GetSupervisorDetail(NotificationModel model)
        {
            string query = "select a.CURRENT_SEQUENCE,a.SUPERVISOR_ID,e.employeeid,e.FIRSTNAME ||' '|| e.MIDDLENAME || ' '|| e.LASTNAME as SUPERVISOR_NAME,a.is_supervisor_active,a.is_request_approved,a.REMARKS,to_char(A.LAST_UPDATE_DATE, 'dd/mm/yyyy hh24:mi:ss') LAST_UPDATE_DATE from EMPLOYEE_LEVEL_SUPERVISORS_T a \r\n    inner join employee e on a.org_id=e.org_id and a.SUPERVISOR_ID=e.employeeid\r\n            where a.org_id=:orgId and leave_request_id=:leaveRequestId and HIERARCHY_MODE=:appType order by CURRENT_SEQUENCE ,EMP_LEVEL ";
            OracleParameter[] supervisorParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("leaveRequestId", model.APPLC_ID),
                new OracleParameter("appType", model.APP_TYPE)
            };

            return DB.ExecuteQuery(query, supervisorParams);

        }
        /// <summary>
        /// Returns one notification joined with its leave or loan request, the sender's employee
        /// row and formatted dates.
        /// </summary>
        public DataTable GetNotificationDetails(NotificationModel model)
        {
            string query1 = "";
            // Opening an informational notification is what closes it. With NOTF_TYPEID 'INF', the
            // helper skips the request-table updates but still sets the notification to 'CLS' and,
            // for leave, reapplies the leave type's attendance exception code. It is called with a
            // null command and isLastSequence false, so the accumulated-leave block, which needs a
            // non-'INF' row at the last step, never runs here.
            if(model.NOTF_TYPEID == "INF")
            {
                UpdateLeaveAndNotificationStatus(model, null,false);

            }
            // Only the exact text "Loan Request" selects the loan query; every other APP_TYPE is
            // read as a leave request.
            if (model.APP_TYPE == "Loan Request")
            {
                query1 = "select tk.APP_TYPE,lb.LOAN_REASON,cb.DESCRIPTION AS APRVL_STATUS_DESC, lb.REMARKS,lb.*,c.DESCRIPTION AS LOAN_TYPE_DESC,to_char(lb.LOAN_START_DATE,'" + DateFormats.DD_MM_YYYY + "') as START_DATE,to_char(lb.PAY_BACK_DATE,'" + DateFormats.DD_MM_YYYY + "') as END_DATE,to_char(lb.CREATION_DATE, 'dd/mm/yyyy hh24:mi:ss') AS LOAN_APPLY_DATE,to_char(tk.BEGIN_DATE,'dd-mm-yyyy') AS NOT_BEGIN_DATE,to_char(tk.END_DATE,'dd-mm-yyyy') AS NOT_END_DATE,b.*, tk.*,(select fe.firstname ||' '|| fe.middlename ||' '||fe.lastname from employee fe where fe.employeeid=tk.from_employeeid) as FromEmployeeName from LM_NOTIFICATIONS_T tk  ";
                query1 += "left join LOAN_REQUEST_T lb on tk.APPLC_ID=lb.LOAN_REQ_ID ";
                // hb is joined on org alone, so it first matches every setup header of the org,
                // and the WHERE filter on hb.setup_name then keeps only 'LOAN TYPE'. Because that
                // filter sits in WHERE rather than in the join, a notification whose loan row or
                // header is missing returns no row at all instead of a row of nulls.
                query1 += "left join GEN_PARAM_SETUPHD_T hb on hb.ORG_ID=lb.ORG_ID ";
                query1 += "left join GEN_PARAM_SETUP_DTL_T c ON lb.LOAN_TYPE = c.ABBREVIATION ";
                query1 += "and hb.ORG_ID=c.ORG_ID and hb.APPLICATION_ID=c.APPLICATION_ID and hb.SETUP_ID=c.SETUP_ID ";
                query1 += "left join GEN_PARAM_SETUPHD_T ab on tk.ORG_ID=ab.ORG_ID and ab.SETUP_NAME='APPROVAL STATUS' ";
                query1 += "left join GEN_PARAM_SETUP_DTL_T cb ON tk.APPROV_STATUS = cb.ABBREVIATION ";
                query1 += "left join employee b on tk.FROM_EMPLOYEEID=b.EMPLOYEEID ";
                query1 += "where tk.ORG_ID=:orgId and tk.NOTIFICATION_ID=:notificationId and hb.setup_name='LOAN TYPE' ";

            }
            else
            {
                query1 = "select lb.ABS_COMMENTS,cb.DESCRIPTION AS APRVL_STATUS_DESC, lb.REMARKS,lt.Name as LEAVE_TYPE_DESC,lb.*,c.DESCRIPTION AS LEAVE_STATUS_DESC,gd.DESCRIPTION AS ABS_REASON_DESC,to_char(lb.START_DATE,'" + DateFormats.DD_MM_YYYY + "') as LEAVE_START_DATE,to_char(lb.END_DATE,'" + DateFormats.DD_MM_YYYY + "') as LEAVE_END_DATE,to_char(lb.CREATION_DATE, 'dd/mm/yyyy hh24:mi:ss') AS LEAVE_APPLY_DATE,to_char(tk.BEGIN_DATE,'dd-mm-yyyy') AS NOT_BEGIN_DATE,to_char(tk.END_DATE,'dd-mm-yyyy') AS NOT_END_DATE,b.*, tk.*,(select fe.firstname ||' '|| fe.middlename ||' '||fe.lastname from employee fe where fe.employeeid=tk.from_employeeid) as FromEmployeeName from LM_NOTIFICATIONS_T tk  ";
                query1 += "left join LEAVE_REQUEST_T lb on tk.APPLC_ID=lb.LEAV_REQ_ID ";
                query1 += "left join GEN_PARAM_SETUPHD_T hb on hb.ORG_ID=lb.ORG_ID ";
                query1 += "left join GEN_PARAM_SETUP_DTL_T c ON lb.ABS_STATUS = c.ABBREVIATION ";
                query1 += "and hb.ORG_ID=c.ORG_ID and hb.APPLICATION_ID=c.APPLICATION_ID and hb.SETUP_ID=c.SETUP_ID ";
                query1 += "left join GEN_PARAM_SETUPHD_T ab on tk.ORG_ID=ab.ORG_ID and ab.SETUP_NAME='APPROVAL STATUS' ";
                query1 += "left join GEN_PARAM_SETUP_DTL_T cb ON tk.APPROV_STATUS = cb.ABBREVIATION ";
                // hb and gb are both joined on org only and narrowed in WHERE to 'ABSENCE STATUS'
                // and 'ABSENCE REASON'. As in the loan query, a missing leave row or header
                // therefore removes the notification from the result.
                query1 += "left join GEN_PARAM_SETUPHD_T gb on lb.ORG_ID=gb.org_id left join GEN_PARAM_SETUP_DTL_T gd on lb.ABS_REASON=gd.ABBREVIATION and gb.org_id=gd.org_id and gb.application_id=gd.application_id and gb.setup_id=gd.setup_id ";
                query1 += "left join employee b on tk.FROM_EMPLOYEEID=b.EMPLOYEEID ";
                // LEAVE_TYPE_DESC comes from the leave type whose LEAVETYPE_ID equals the
                // request's ABS_TYPE in the same org.
                query1 += "left join LM_LeaveType_T lt on lb.ABS_TYPE=lt.LEAVETYPE_ID  and lb.ORG_ID=lt.ORG_ID ";
                query1 += "where tk.ORG_ID=:orgId and tk.NOTIFICATION_ID=:notificationId and hb.setup_name='ABSENCE STATUS' and gb.setup_name='ABSENCE REASON' ";

            }
            OracleParameter[] detailParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("notificationId", model.NOTIFICATION_ID)
            };
            return DB.ExecuteQuery(query1, detailParams);
        }
        /// <summary>
        /// Returns the highest NOTIFICATION_ID of the org, with DBSyntax.IsNull turning "no rows"
        /// into 0. Every insert in this class uses this value plus one as its new id: a max of 41
        /// yields 42, and an org without notifications starts at 1.
        /// </summary>
        public int GetMaxInvestigatorId(NotificationModel model)
        {
            string query = "select " + DBSyntax.IsNull("max(NOTIFICATION_ID)", "0") + " from LM_NOTIFICATIONS_T";

            query += " where ORG_ID=:orgId ";

            // MAX without GROUP BY always returns exactly one row, so Rows[0][0] exists even for
            // an empty table.
            return Convert.ToInt32(DB.ExecuteQuery(query, new OracleParameter[] { new OracleParameter("orgId", model.ORG_ID) }).Rows[0][0].ToString());
        }


        /// <summary>
        /// Applies one approver's approval to a leave request and routes it onward. It loads the
        /// request's hierarchy, finds the row that follows model.CURRENT_SEQUENCE, and then
        /// approves the request, forwards it to a position holder or named employee, or climbs the
        /// requester's supervisor chain. It ends by handing the outcome to
        /// InsertEmployeeSupervisors.
        /// </summary>
        public void SaveCustomData(NotificationModel model)
        {
            int ToEmployeeID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
            string strERR = string.Empty;
            int max_id = -1;
            string query2 = "";
            string ActionValue = "APPROVED";
            string APROVAL_STATUS = "APRV";
            string fromEmployeeId = model.FROM_EMPLOYEEID;
            LeaveRequestService requestService = new LeaveRequestService();
            max_id = GetMaxInvestigatorId(model) + 1;
            query2 = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
            TransactionHandler handle = new TransactionHandler();
            // Everything from the hierarchy lookup to InsertEmployeeSupervisors runs inside this
            // body, and every helper below is given the OracleCommand it receives.
            var trBody = new TransactionHandler.TransactionBody(command =>
            {
                LeaveRequestService service = new LeaveRequestService();
                // requestModel first serves as the key for the hierarchy lookup (org, requester,
                // request id, leave type). It is later filled with the next recipient, step,
                // status and dates for NotifySupervisor and InsertEmployeeSupervisors.
                LeaveRequestModel requestModel = new LeaveRequestModel();
                requestModel.ORG_ID = model.ORG_ID;
                requestModel.EMPLOYEE_ID =  model.FROM_EMPLOYEEID;
                requestModel.LEAV_REQ_ID = model.APPLC_ID;
                requestModel.ABS_TYPE = model.ABSENCE_TYPE_ID;
                var hie = service.GetSequanceWiseHierarchy(requestModel, command);
                int nextLevel = 0;
                string nextLevelType = string.Empty;
                string nextLevelPosition = string.Empty;
                string nextLevelEmployeeId = string.Empty;
                bool IsLastSequence;

                // With CURRENT_SEQUENCE 0 no next row is searched, so nextLevelType stays empty
                // and only the last-step test below can act.
                if (model.CURRENT_SEQUENCE != 0)
                {
                    if (hie != null && hie.Rows.Count > 0)
                    {
                        // When the hierarchy starts with a supervisor-chain row and the approver
                        // is at step 1, the next level is that first row itself rather than step
                        // 2. The chain handling further down, not a step change, then decides
                        // whether the request moves on.
                        if ((hie.Rows[0]["HIERARCHY_TYPE"].ToString() == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || hie.Rows[0]["HIERARCHY_TYPE"].ToString() == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD) && model.CURRENT_SEQUENCE == 1)
                        {
                            nextLevel = ConversionExtensions.ToInt32(hie.Rows[0]["HIERARCHY_SEQUENCE"].ToString());
                            nextLevelType = hie.Rows[0]["HIERARCHY_TYPE"].ToString();
                            nextLevelPosition = hie.Rows[0]["POSITION"].ToString();
                            nextLevelEmployeeId = hie.Rows[0]["EMPLOYEE_NAME"].ToString();
                        }
                        else
                        {
                            // Otherwise the row whose HIERARCHY_SEQUENCE equals current + 1 is
                            // taken, e.g. at step 2 of steps 1, 2, 3 the row for 3. Rows with a
                            // null sequence are skipped, and when nothing matches, the next-level
                            // fields stay empty.
                            foreach (DataRow row in hie.Rows)
                            {
                                if (row["HIERARCHY_SEQUENCE"] != DBNull.Value)
                                {
                                    if (ConversionExtensions.ToInt32(row["HIERARCHY_SEQUENCE"].ToString()) == model.CURRENT_SEQUENCE + 1)
                                    {
                                        nextLevel = ConversionExtensions.ToInt32(row["HIERARCHY_SEQUENCE"].ToString());
                                        nextLevelType = row["HIERARCHY_TYPE"].ToString();
                                        nextLevelPosition = row["POSITION"].ToString();
                                        // For employee-type steps, EMPLOYEE_NAME carries the next
                                        // approver's employee id; the branches below convert it
                                        // with ToInt32 before using it as a recipient.
                                        nextLevelEmployeeId = row["EMPLOYEE_NAME"].ToString();
                                    }
                                }
                            }
                        }
                        
                    }
                }
                
                // The request is at its final step when the approver's sequence equals that of the
                // last hierarchy row, so the rows are taken as ordered by sequence. Example: rows
                // 1, 2, 3 with CURRENT_SEQUENCE 3 give true, and since no row 4 exists
                // nextLevelType is empty, which sends control into the approval branch.
                IsLastSequence = model.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString());
                // Outright approval needs the last step and a next type that is not a supervisor
                // chain. A chain at the last step goes to its own branch, which approves only once
                // the top of the chain has acted.
                if (IsLastSequence && (nextLevelType != ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL && nextLevelType != ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD))
                {
                    
                    ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_POSITION)
                {
                    // The notification just acted on gets 'FRW' in both STATUS and APPROV_STATUS
                    // before the next recipient is resolved.
                    model.NOTF_STATUS = "FRW";
                    model.APPROV_STATUS = "FRW";
                    UpdateNotification(model, command);
                    var PositionDetails = service.GetEmployeeByPositionId(model.ORG_ID, nextLevelPosition, command);
                    // The position's holder is the EMPLOYEEID of the first row
                    // GetEmployeeByPositionId returns.
                    var employeeId = PositionDetails?.Rows[0]["EMPLOYEEID"]?.ToString();
                    // True when the resolved recipient already holds an 'ACT' notification for
                    // this request.
                    var isNotificationSent = IsNotificationAlreadySent(model.ORG_ID, model.APPLC_ID, employeeId, command);
                    requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(employeeId);
                    requestModel.CURRENT_SEQUENCE = nextLevel;
                    requestModel.EMPLOYEE_ID = fromEmployeeId;
                    requestModel.LEAV_REQ_ID = model.APPLC_ID;
                    requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                    requestModel.ACTION_VALUE = "SUBMIT";
                    requestModel.APROVAL_STATUS = "PA";
                    requestModel.ABSENCE_TYPE_DESC = "";
                    requestModel.START_DATE = model.START_DATE;
                    requestModel.END_DATE = model.END_DATE;
                    // When the recipient was already notified, the step counts as passed: at the
                    // last sequence the request is approved at once, otherwise CURRENT_SEQUENCE
                    // moves one further, e.g. from 2 to 3. NotifySupervisor still runs afterwards
                    // and receives the flag.
                    if (isNotificationSent)
                    {
                        if (requestModel.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString()))
                        {
                            
                            ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                        }
                        else
                        {
                            requestModel.CURRENT_SEQUENCE = requestModel.CURRENT_SEQUENCE + 1;
                        }

                    }
                    service.NotifySupervisor(requestModel, command, isNotificationSent);

                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                {

                    // Same flow as the position branch, except that the recipient id comes
                    // straight from the hierarchy row's EMPLOYEE_NAME column instead of a position
                    // lookup.
                    model.NOTF_STATUS = "FRW";
                    model.APPROV_STATUS = "FRW";
                    UpdateNotification(model, command);
                    requestModel.CURRENT_SEQUENCE = nextLevel;
                    requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(nextLevelEmployeeId);
                    var isNotificationSent = IsNotificationAlreadySent(model.ORG_ID, model.APPLC_ID, nextLevelEmployeeId, command);
                    requestModel.EMPLOYEE_ID = fromEmployeeId;
                    requestModel.LEAV_REQ_ID = model.APPLC_ID;
                    requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                    requestModel.ACTION_VALUE = "SUBMIT";
                    requestModel.APROVAL_STATUS = "PA";
                    requestModel.ABSENCE_TYPE_DESC = "";
                    requestModel.START_DATE = model.START_DATE;
                    requestModel.END_DATE = model.END_DATE;
                    if (isNotificationSent)
                    {
                        if (requestModel.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString()))
                        {

                            ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                        }
                        else
                        {
                            requestModel.CURRENT_SEQUENCE = requestModel.CURRENT_SEQUENCE + 1;
                        }
                    }
                    service.NotifySupervisor(requestModel, command, isNotificationSent);

                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || nextLevelType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
                {
                    // supervisorLevel maps level keys, held as strings, to supervisor employee
                    // ids. The approver's level is the key whose id equals ToEmployeeID, e.g.
                    // {"1":10, "2":20} with approver 20 gives "2". An approver missing from the
                    // map leaves the key null.
                    requestModel.CURRENT_HIERARCHY_TYPE = nextLevelType;
                    var supervisorLevel = service.GetLevelByEmployeeSupervisors(requestModel, command, false);
                    string currentSupervisorLevel = supervisorLevel.Where(c => c.Value == ToEmployeeID).Select(c => c.Key).FirstOrDefault();
                    requestModel.CURRENT_HIERARCHY_LEVEL = ConversionExtensions.ToInt32(currentSupervisorLevel);
                    // levelCondition is true when the map has one entry, whoever approved, or when
                    // no other supervisor sits at a higher level than the approver. With {"1":10,
                    // "2":20}, approver 20 gives true, while approver 10 gives false because 20 is
                    // at level 2.
                    var levelCondition = supervisorLevel.Count == 1 ? true : !supervisorLevel.Any(c => c.Value != ToEmployeeID && ConversionExtensions.ToInt32(c.Key) > ConversionExtensions.ToInt32(currentSupervisorLevel));
                    if (levelCondition)
                    {
                        if (IsLastSequence)
                        {
                            ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                        }
                        else
                        {
                            // The chain is finished but later steps remain, so routing moves to
                            // the hierarchy row after nextLevel, e.g. nextLevel 1 looks for "2".
                            // The comparison goes through Field<string>, which requires
                            // HIERARCHY_SEQUENCE to be a string column in this table.
                            int nextSequence = nextLevel + 1;
                            nextLevelType = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["HIERARCHY_TYPE"].ToString();
                            nextLevelPosition = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["POSITION"].ToString();
                            nextLevelEmployeeId = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["EMPLOYEE_NAME"].ToString();
                            // The position and employee cases repeat the top-level branches with
                            // nextSequence as the step. Any other type in that row leaves all
                            // writing to the InsertEmployeeSupervisors call at the end.
                            if (nextLevelType == ProjectGlobalValues.HIERARCHY_POSITION)
                            {
                                model.NOTF_STATUS = "FRW";
                                model.APPROV_STATUS = "FRW";
                                UpdateNotification(model, command);
                                var PositionDetails = service.GetEmployeeByPositionId(model.ORG_ID, nextLevelPosition, command);
                                var employeeId = PositionDetails?.Rows[0]["EMPLOYEEID"]?.ToString();
                                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(employeeId);
                                requestModel.CURRENT_SEQUENCE = nextSequence;
                                var isNotificationSent = IsNotificationAlreadySent(model.ORG_ID, model.APPLC_ID, employeeId, command);
                                requestModel.EMPLOYEE_ID = fromEmployeeId;
                                requestModel.LEAV_REQ_ID = model.APPLC_ID;
                                requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                                requestModel.ACTION_VALUE = "SUBMIT";
                                requestModel.APROVAL_STATUS = "PA";
                                requestModel.ABSENCE_TYPE_DESC = "";
                                requestModel.START_DATE = model.START_DATE;
                                requestModel.END_DATE = model.END_DATE;
                                if (isNotificationSent)
                                {
                                    if (requestModel.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString()))
                                    {
                                        ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                                    }
                                    else
                                    {
                                        requestModel.CURRENT_SEQUENCE = requestModel.CURRENT_SEQUENCE + 1;
                                    }

                                }

                                service.NotifySupervisor(requestModel, command, isNotificationSent);
                            }
                            else if (nextLevelType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                            {
                                model.NOTF_STATUS = "FRW";
                                model.APPROV_STATUS = "FRW";
                                UpdateNotification(model, command);
                                var isNotificationSent = IsNotificationAlreadySent(model.ORG_ID, model.APPLC_ID, nextLevelEmployeeId, command);
                                requestModel.CURRENT_SEQUENCE = nextSequence;
                                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(nextLevelEmployeeId);
                                requestModel.EMPLOYEE_ID = fromEmployeeId;
                                requestModel.LEAV_REQ_ID = model.APPLC_ID;
                                requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                                requestModel.ACTION_VALUE = "SUBMIT";
                                requestModel.APROVAL_STATUS = "PA";
                                requestModel.ABSENCE_TYPE_DESC = "";
                                requestModel.START_DATE = model.START_DATE;
                                requestModel.END_DATE = model.END_DATE;
                                if (isNotificationSent)
                                {
                                    if (requestModel.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString()))
                                    {

                                        ApproveLeaveRequestAndNotify(model, command, IsLastSequence);
                                    }
                                    else
                                    {
                                        requestModel.CURRENT_SEQUENCE = requestModel.CURRENT_SEQUENCE + 1;
                                    }
                                }
                                service.NotifySupervisor(requestModel, command, isNotificationSent);

                            }
                        }
                    }
                    else 
                    {
                        // The approver is not the top of the chain, so the request goes to the
                        // supervisor one level above, e.g. from level 1 to level 2. A forward
                        // notice naming that supervisor is written for the requester, and
                        // NotifySupervisor gets CURRENT_SEQUENCE 0 and a false flag.
                        model.NOTF_STATUS = "FRW";
                        model.APPROV_STATUS = "FRW";
                        UpdateNotification(model, command);
                        var supervisorId = supervisorLevel.Where(c => ConversionExtensions.ToInt32(c.Key) == ConversionExtensions.ToInt32(currentSupervisorLevel) + 1).Select(c => c.Value).FirstOrDefault();
                        var supervisorName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, supervisorId.ToString());
                        CreateForwardNotification(model, supervisorName, command);
                        requestModel.TO_EMPLOYEE_ID = supervisorId;
                        requestModel.EMPLOYEE_ID = fromEmployeeId;
                        requestModel.LEAV_REQ_ID = model.APPLC_ID;
                        requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                        requestModel.ACTION_VALUE = "SUBMIT";
                        requestModel.APROVAL_STATUS = "PA";
                        requestModel.ABSENCE_TYPE_DESC = "";
                        requestModel.START_DATE = model.START_DATE;
                        requestModel.END_DATE = model.END_DATE;
                        requestModel.CURRENT_SEQUENCE = 0;
                        service.NotifySupervisor(requestModel, command, false);
                        // Set after NotifySupervisor has run, so only InsertEmployeeSupervisors
                        // sees the dictionary.
                        requestModel.SupervisorDictionary = supervisorLevel;
                    }
                }
                // Whatever branch ran, CURRENT_SEQUENCE and CURRENT_HIERARCHY_TYPE are overwritten
                // with the computed next level and its type. Values set in the branches, such as 0
                // or an incremented step, are lost here, while a type reassigned from the
                // following row is kept.
                requestModel.CURRENT_SEQUENCE = nextLevel;
                requestModel.CURRENT_HIERARCHY_TYPE = nextLevelType;
                service.InsertEmployeeSupervisors(requestModel, hie, command, IsLastSequence);

            });
            // The lambda captures model by reference, so the status fields it sets on model remain
            // visible to the caller afterwards.
            handle.ExecuteTransaction(trBody);
            
        }

        /// <summary>
        /// Final approval of a leave request on the caller's command. It first updates the request,
        /// accumulated leave, attendance exceptions and the current notification through
        /// UpdateLeaveAndNotificationStatus. It then inserts an 'INF' row whose FROM_EMPLOYEEID is
        /// the requester, so GetGridData lists it for them, and finally sends the email with
        /// EmailTemplateId 95.
        /// </summary>
        public void ApproveLeaveRequestAndNotify(NotificationModel model, OracleCommand command, bool isLastSequence)
        {
            LeaveRequestService service = new LeaveRequestService();
            string query2 = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID);
            int max_id = GetMaxInvestigatorId(model) + 1;
            string ActionValue = "APPROVED";
            string APROVAL_STATUS = "APRV";

            
            UpdateLeaveAndNotificationStatus(model, command, isLastSequence);
            
            string query5 = "";
            query5 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
            query5 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
            // TO_EMPLOYEEID and EMPLOYEENAME hold the approver and the approver's name, and
            // FROM_EMPLOYEEID holds the requester; ACTION and APPROV_STATUS are the fixed
            // 'APPROVED' and 'APRV'.
            query5 = query5 + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.APPLC_ID) + "," + SqlLiteral(model.TO_EMPLOYEEID) + "," + SqlLiteral(query2) + "," + max_id.ToString() + ",'" + ActionValue + "','" + APROVAL_STATUS + "'," + SqlLiteral(model.FROM_EMPLOYEEID) + " ";
            query5 = query5 + ",'" + user + "'";
            // BEGIN_DATE and END_DATE are parsed with the mask 'dd-mm-yyyy', so model.START_DATE
            // and END_DATE must arrive as day-month-year text with dashes. The new row starts with
            // STATUS 'OP' and type 'INF'.
            query5 = query5 + "," + DateNow + "," + DateNow + ",to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy'),to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy'),'OP','INF'," + SqlLiteral("Your Leave has been approved by " + commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID)) + ", " + SqlLiteral(model.APP_TYPE) + ")";
            DB.ExecuteDML(query5, command);
            LeaveRequestModel requestModel = new LeaveRequestModel();
            requestModel.ORG_ID = model.ORG_ID;
            requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
            requestModel.EMPLOYEE_ID = model.FROM_EMPLOYEEID;
            requestModel.EmailTemplateId = 95;
            requestModel.START_DATE = model.START_DATE;
            requestModel.END_DATE = model.END_DATE;
            requestModel.LEAV_REQ_ID = model.APPLC_ID;
           leaveRequestCommonService.SendEmail(requestModel,command);

        }
        public void PrepareModelForNotifyUser()
        {

        }
        /// <summary>
        /// Writes an 'INF' row telling the requester that their request moved to supervisorName.
        /// TO_EMPLOYEEID and FROM_EMPLOYEEID are both the requester, and ACTION and APPROV_STATUS
        /// are 'SUBMIT' and 'PA', so GetGridData shows it in the requester's grid. The id is
        /// GetMaxInvestigatorId plus one, and the insert uses the caller's command.
        /// </summary>
        public void CreateForwardNotification(NotificationModel model, string supervisorName, OracleCommand command)
        {
            LeaveRequestService service = new LeaveRequestService();
            int max_id = GetMaxInvestigatorId(model) + 1;

            string employeeName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.FROM_EMPLOYEEID);

            string query5 = "";
            query5 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
            query5 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
            query5 = query5 + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.APPLC_ID) + "," + SqlLiteral(model.FROM_EMPLOYEEID) + "," + SqlLiteral(employeeName) + "," + max_id.ToString() + ",'SUBMIT','PA'," + SqlLiteral(model.FROM_EMPLOYEEID) + " ";
            query5 = query5 + ",'" + user + "'";
            query5 = query5 + "," + DateNow + "," + DateNow + ",to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy'),to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy'),'OP','INF'," + SqlLiteral("Your Leave has been forwarded to " + supervisorName) + "," + SqlLiteral(model.APP_TYPE) + " )";
            DB.ExecuteDML(query5, command);

        }
        /// <summary>
        /// Applies approval side effects and then closes the current notification. A "Loan Request"
        /// changes only LOAN_REQUEST_T; any other APP_TYPE may change LEAVE_REQUEST_T, accumulated
        /// leave and attendance. Rows of type 'INF' skip the request update, so for a read notice
        /// this only closes the row and, for leave, reapplies the exception code.
        /// </summary>
        public void UpdateLeaveAndNotificationStatus(NotificationModel model, OracleCommand command, bool isLastSequence)
        {
            string query = string.Empty;
            string query2 = string.Empty;
            if (model.APP_TYPE == "Loan Request")
            {
                if (model.NOTF_TYPEID != "INF")
                {
                    // Loans have no accumulated-leave or attendance step; only the status, the
                    // stamps and optional remarks change.
                    query = "update HCM.LOAN_REQUEST_T set";
                    query += " APROVAL_STATUS='APRV'";
                    query = query + ", LAST_UPDATED_BY='" + user + "'";
                    query = query + ", LAST_UPDATE_DATE=" + DateNow;
                    // REMARKS is written only when new text is given, so an approval without
                    // remarks keeps the stored value.
                    if (!string.IsNullOrEmpty(model.REMARKS))
                    {
                        query = query + ", REMARKS='" + EscapeSqlText(model.REMARKS) + "' ";
                    }
                    query = query + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LOAN_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                    DB.ExecuteDML(query, command);
                }
            }
            else
            {
                if (model.NOTF_TYPEID != "INF")
                {
                    query = "update LEAVE_REQUEST_T set";
                    query += " APROVAL_STATUS='APRV'";
                    query = query + ", LAST_UPDATED_BY='" + user + "'";
                    query = query + ", LAST_UPDATE_DATE=" + DateNow;
                    if (!string.IsNullOrEmpty(model.REMARKS))
                    {
                        query = query + ", REMARKS='" + EscapeSqlText(model.REMARKS) + "' ";
                    }
                    query = query + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAV_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                    DB.ExecuteDML(query, command);

                    // Accumulated leave is computed only for leave type "1" and only at the final
                    // step, so approvals at intermediate steps never change ACCUMULATED_LEAVE.
                    if (model.ABSENCE_TYPE == "1" && isLastSequence)
                    {
                        #region Calculate Accumulated Leave

                        // Finds the mapping of this leave type to a policy whose DATE_TO is null.
                        // With no row it throws CustomException, and nothing after it in this call
                        // runs.
                        query2 = @"
        SELECT a.POLICY_NAME, a.DESCRIPTION, b.* 
        FROM HCM.LEAVE_POLICY_MAPPING_T b
        LEFT OUTER JOIN HCM.LEAVE_POLICY a 
        ON a.LEAVE_POLICY_ID = b.LEAVE_POLICY_ID AND a.ORG_ID = b.ORG_ID 
        WHERE b.ORG_ID = :orgId AND b.LEAVE_TYPE = :leaveTypeId AND a.DATE_TO IS NULL";

                        OracleParameter[] policyParams = new OracleParameter[]
                        {
                        new OracleParameter("orgId", model.ORG_ID),
                        new OracleParameter("leaveTypeId", model.ABSENCE_TYPE)
                        };

                        var policyTable = DB.ExecuteQuery(query2, policyParams);

                        if (policyTable == null || policyTable.Rows.Count == 0)
                        {
                            throw new CustomException("Leave Policy/Mapping not found.");
                        }
                        // When several open policies match, only the first row returned supplies
                        // LEAVE_COUNT.
                        var policyRow = policyTable.Rows[0];

                        int levCount = Convert.ToInt32(policyRow["LEAVE_COUNT"].ToString());


                        int approvedLevCount = 0;
                        int accumulatedLevCount = 0;
                        int currentAccumulatedLeaveCount = 0;
                        // Reads the request only once it is 'APRV'. The status update above ran on
                        // the same command, so the just-approved row qualifies. A null
                        // ACCUMULATED_LEAVE is read as 0 through NVL.
                        query2 = "select DURATION,NVL(ACCUMULATED_LEAVE,0) ACCUMULATED_LEAVE from LEAVE_REQUEST_T";
                        query2 = query2 + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAV_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                        query2 += " AND APROVAL_STATUS='APRV'";
                        DataTable accLevCountTable = DB.ExecuteQuery(query2, command);
                        if (accLevCountTable.Rows.Count > 0)
                        {
                            if (accLevCountTable.Rows[0][0] != DBNull.Value)
                            {

                                approvedLevCount = Convert.ToInt32(DB.ExecuteQuery(query2, command).Rows[0][0].ToString());
                                accumulatedLevCount = Convert.ToInt32(DB.ExecuteQuery(query2, command).Rows[0][1].ToString());
                                // Below 60 already accumulated, the unused remainder of the policy
                                // is added: LEAVE_COUNT 30, DURATION 5 and ACCUMULATED_LEAVE 20
                                // give 20 + 25 = 45. At 60 or more, the stored value is replaced
                                // by the remainder alone, e.g. 70 becomes 25.
                                if (accumulatedLevCount < 60)
                                {
                                    currentAccumulatedLeaveCount = levCount - approvedLevCount;
                                    accumulatedLevCount += currentAccumulatedLeaveCount;
                                }
                                else
                                {
                                    accumulatedLevCount = levCount - approvedLevCount;
                                }

                                // The result goes into ACCUMULATED_LEAVE of this request only,
                                // written as a plain integer.
                                query = "update LEAVE_REQUEST_T set";
                                query = query + " ACCUMULATED_LEAVE= " + accumulatedLevCount + " ";
                                query = query + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAV_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                                DB.ExecuteDML(query, command);
                            }
                        }
                        #endregion
                    }
                }
                // Runs for every non-loan call, 'INF' reads included. If the leave type has a
                // non-null EXCEPTION_CODE, each attendance row of the requester with a truncated
                // WEEK_DATE from START_DATE to END_DATE, both ends inclusive, gets that code and
                // DAY_COUNT 1. Without a code, attendance is left as is.
                string excpCode = string.Empty;
                query2 = "select EXCEPTION_CODE from LM_LEAVETYPE_T";
                query2 = query2 + " where LEAVETYPE_ID=" + SqlLiteral(model.ABSENCE_TYPE) + " ";
                DataTable excpTable = DB.ExecuteQuery(query2, command);
                if (excpTable.Rows.Count > 0)
                {
                    if (excpTable.Rows[0][0] != DBNull.Value)
                    {
                        excpCode = DB.ExecuteQuery(query2, command).Rows[0][0].ToString();
                    }
                }
                if (!string.IsNullOrEmpty(excpCode))
                {
                    query = "update HCM.HR_EMPLOYEE_ATTENDANCE_T set";
                    query = query + " EXCEPTION_CODE=" + SqlLiteral(excpCode);
                    query = query + ", DAY_COUNT =1 ";
                    query = query + " where trunc(WEEK_DATE) >= to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy') and trunc(WEEK_DATE) <= to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy') ";
                    query = query + " and ORG_ID =" + SqlLiteral(model.ORG_ID) + " and EMPLOYEE_ID = " + SqlLiteral(model.FROM_EMPLOYEEID);
                    DB.ExecuteDML(query, command);
                }
            }
            // The notification always ends as 'CLS'; for 'INF' rows UpdateNotification leaves out
            // the 'APRV'.
            model.NOTF_STATUS = "CLS";
            model.APPROV_STATUS = "APRV";
            UpdateNotification(model, command);
        }
        /// <summary>
        /// Counts 'ACT' notifications for the org, request and recipient; any count above zero
        /// returns true. COUNT always yields one row, so Rows[0] exists, and a null toEmployeeId
        /// never equals TO_EMPLOYEEID, so it gives false.
        /// </summary>
        public bool IsNotificationAlreadySent(string orgId, string leaveRequestId, string toEmployeeId, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder($@"select count(NOTIFICATION_ID) FROM LM_NOTIFICATIONS_T ");
            sb.Append($@"where ORG_ID=:orgId AND APPLC_ID=:leaveRequestId AND NOTF_TYPEID='ACT' AND TO_EMPLOYEEID=:toEmployeeId");
            OracleParameter[] sentParams = new OracleParameter[]
            {
                new OracleParameter("orgId", orgId),
                new OracleParameter("leaveRequestId", leaveRequestId),
                new OracleParameter("toEmployeeId", toEmployeeId)
            };
            var rowCount = ConversionExtensions.ToInt32(DB.ExecuteQuery(sb.ToString(), sentParams).Rows[0][0].ToString());
            if (rowCount > 0) return true;
            return false;
        }

        /// <summary>
        /// Sets STATUS to model.NOTF_STATUS and stamps user and date on the notification keyed by
        /// org and NOTIFICATION_ID. APPROV_STATUS is written only when it is non-empty and the row
        /// is not 'INF', so informational rows keep the approval status they were created with.
        /// Callers must set the model's status fields first.
        /// </summary>
        public void UpdateNotification(NotificationModel model, OracleCommand command)
        {
            string query = "update LM_NOTIFICATIONS_T set";
            query = query + " STATUS=" + SqlLiteral(model.NOTF_STATUS);
            if (!string.IsNullOrEmpty(model.APPROV_STATUS) && model.NOTF_TYPEID!= "INF")
                query = query + " ,APPROV_STATUS=" + SqlLiteral(model.APPROV_STATUS);
            query = query + ", LAST_UPDATED_BY='" + user + "'";
            query = query + ", LAST_UPDATE_DATE=" + DateNow;
            query = query + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and NOTIFICATION_ID= " + SqlLiteral(model.NOTIFICATION_ID);
            DB.ExecuteDML(query, command);
        }

        /// <summary>
        /// Closes one notification as 'CLS' in its own transaction. The request is not touched, and
        /// unlike UpdateNotification, APPROV_STATUS never changes.
        /// </summary>
        public void SaveReadOnlyData(NotificationModel model)
        {
            string query3 = "";
            TransactionHandler handle = new TransactionHandler();
            var trBody = new TransactionHandler.TransactionBody(command =>
            {

                query3 = "update LM_NOTIFICATIONS_T set";
                query3 += " STATUS='CLS'";
                query3 = query3 + ", LAST_UPDATED_BY='" + user + "'";
                query3 = query3 + ", LAST_UPDATE_DATE=" + DateNow;
                query3 = query3 + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and NOTIFICATION_ID= " + SqlLiteral(model.NOTIFICATION_ID);
                DB.ExecuteDML(query3, command);
            });
            handle.ExecuteTransaction(trBody);
        }

        /// <summary>
        /// Rejects a leave request and returns the notification count from
        /// MyPerformancePlanServices. The new id and the approver's name are computed before the
        /// transaction. Inside it, the approver's notification is closed as 'REJCT', the request is
        /// set to 'REJCT', an 'INF' notice is written for the requester, the tracking rows are
        /// reset and the email with EmailTemplateId 97 is sent.
        /// </summary>
        public int RejectRequestData(NotificationModel model)
        {
            string query2 = "";
            string strERR = "";
            string query5 = "";
            int seeAction = 0;
            int serial_code = -1;
            string EmployeeName = "";
            string ActionValue = "REJECTED";
            string APROVAL_STATUS = "REJCT";
            int notif_count = 0;
            LeaveRequestService service = new LeaveRequestService();
            MyPerformancePlanServices MyPerformancePlanServices = new MyPerformancePlanServices();
            serial_code = GetMaxInvestigatorId(model) + 1;
            EmployeeName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID);
            TransactionHandler handle = new TransactionHandler();
            var trBody = new TransactionHandler.TransactionBody(command =>
            {
                query2 = "update LEAVE_REQUEST_T set";
                query2 += " APROVAL_STATUS='REJCT'";
                // REMARKS is always overwritten on rejection, whatever model.REMARKS holds, unlike
                // the approval path.
                query2 = query2 + ", REMARKS='" + EscapeSqlText(model.REMARKS) + "' ";
                query2 = query2 + ", LAST_UPDATED_BY='" + user + "'";
                query2 = query2 + ", LAST_UPDATE_DATE=" + DateNow;
                query2 = query2 + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAV_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                // model must carry 'REJCT' and 'CLS' before UpdateNotification reads them. The
                // request update built above runs only after the notification is closed, and
                // before the insert.
                model.APPROV_STATUS = APROVAL_STATUS;
                model.NOTF_STATUS = "CLS";


                UpdateNotification(model, command);




                // Addressed like the approval notice: TO_EMPLOYEEID is the rejecting approver and
                // FROM_EMPLOYEEID the requester, so it lists among the requester's 'INF' rows.
                query5 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
                query5 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
                query5 = query5 + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.APPLC_ID) + "," + SqlLiteral(model.TO_EMPLOYEEID) + "," + SqlLiteral(EmployeeName) + "," + serial_code.ToString() + ",'" + ActionValue + "','" + APROVAL_STATUS + "'," + SqlLiteral(model.FROM_EMPLOYEEID) + " ";
                query5 = query5 + ",'" + user + "'";
                query5 = query5 + "," + DateNow + "," + DateNow + ",to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy'),to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy'),'OP','INF'," + SqlLiteral("Your Leave has been rejected by " + EmployeeName) + ", " + SqlLiteral(model.APP_TYPE) + ")";
                DB.ExecuteDML(query2, command);
                DB.ExecuteDML(query5, command);
                // Clears IS_REQUEST_APPROVED on every 'Leave' tracking row whose CURRENT_SEQUENCE
                // or EMP_LEVEL is higher than that of the rejecting supervisor's own row. Each
                // subquery must return at most one row; with none it yields null, every comparison
                // is unknown and nothing is cleared.
                query2 = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='' WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAVE_REQUEST_ID=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Leave' and (CURRENT_SEQUENCE>(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T where org_id=" + SqlLiteral(model.ORG_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and leave_request_id=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Leave') OR EMP_LEVEL>(select EMP_LEVEL from EMPLOYEE_LEVEL_SUPERVISORS_T where org_id=" + SqlLiteral(model.ORG_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and leave_request_id=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Leave'))";
                DB.ExecuteDML(query2, command);
                // Then marks the rejecting supervisor's own row 'R'. The clear above uses strict >
                // comparisons, so it never touches this row.
                query2 = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='R' WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAVE_REQUEST_ID=" + SqlLiteral(model.APPLC_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and HIERARCHY_MODE='Leave'";
                DB.ExecuteDML(query2, command);
                LeaveRequestModel requestModel = new LeaveRequestModel();
                requestModel.ORG_ID = model.ORG_ID;
                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
                requestModel.EMPLOYEE_ID = model.FROM_EMPLOYEEID;
                requestModel.EmailTemplateId = 97;
                requestModel.START_DATE = model.START_DATE;
                requestModel.END_DATE = model.END_DATE;
                requestModel.LEAV_REQ_ID = model.APPLC_ID;
                leaveRequestCommonService.SendEmail(requestModel, command);

            });
            handle.ExecuteTransaction(trBody);
            // Read after ExecuteTransaction returns, with the org and true as arguments, and
            // handed back to the caller unchanged.
            notif_count = MyPerformancePlanServices.GetNotificationCount(model.ORG_ID, true);
            return notif_count;
        }

        /// <summary>
        /// Loan counterpart of RejectRequestData, with the same order of steps against
        /// HCM.LOAN_REQUEST_T and tracking rows in HIERARCHY_MODE 'Loan'. There, the
        /// LEAVE_REQUEST_ID column is matched against the loan's APPLC_ID.
        /// </summary>
        public int RejectLoanRequest(NotificationModel model)
        {
            string query2 = "";
            string strERR = "";
            string query5 = "";
            int seeAction = 0;
            int serial_code = -1;
            string EmployeeName = "";
            string ActionValue = "REJECTED";
            string APROVAL_STATUS = "REJCT";
            int notif_count = 0;
            LeaveRequestService service = new LeaveRequestService();
            MyPerformancePlanServices MyPerformancePlanServices = new MyPerformancePlanServices();
            serial_code = GetMaxInvestigatorId(model) + 1;
            EmployeeName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID);
            TransactionHandler handle = new TransactionHandler();
            var trBody = new TransactionHandler.TransactionBody(command =>
            {
                query2 = "update HCM.LOAN_REQUEST_T set";
                query2 += " APROVAL_STATUS='REJCT'";
                query2 = query2 + ", REMARKS='" + EscapeSqlText(model.REMARKS) + "' ";
                query2 = query2 + ", LAST_UPDATED_BY='" + user + "'";
                query2 = query2 + ", LAST_UPDATE_DATE=" + DateNow;
                query2 = query2 + " where ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LOAN_REQ_ID= " + SqlLiteral(model.APPLC_ID);
                model.APPROV_STATUS = APROVAL_STATUS;
                model.NOTF_STATUS = "CLS";
                UpdateNotification(model, command);



                query5 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
                query5 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
                query5 = query5 + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.APPLC_ID) + "," + SqlLiteral(model.TO_EMPLOYEEID) + "," + SqlLiteral(EmployeeName) + "," + serial_code.ToString() + ",'" + ActionValue + "','" + APROVAL_STATUS + "'," + SqlLiteral(model.FROM_EMPLOYEEID) + " ";
                query5 = query5 + ",'" + user + "'";
                query5 = query5 + "," + DateNow + "," + DateNow + ",to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy'),to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy'),'OP','INF'," + SqlLiteral("Your Loan Request has been rejected by " + EmployeeName) + ", " + SqlLiteral(model.APP_TYPE) + " )";
                DB.ExecuteDML(query2, command);
                DB.ExecuteDML(query5, command);
                query2 = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='' WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAVE_REQUEST_ID=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Loan' and (CURRENT_SEQUENCE>(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T where org_id=" + SqlLiteral(model.ORG_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and leave_request_id=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Loan') OR EMP_LEVEL>(select EMP_LEVEL from EMPLOYEE_LEVEL_SUPERVISORS_T where org_id=" + SqlLiteral(model.ORG_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and leave_request_id=" + SqlLiteral(model.APPLC_ID) + " and HIERARCHY_MODE='Loan'))";
                DB.ExecuteDML(query2, command);
                // Besides the 'R' mark, the rejecting supervisor's row stores the rejection
                // remarks and the current date.
                query2 = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='R',REMARKS='" + EscapeSqlText(model.REMARKS) + "',LAST_UPDATE_DATE=" + DateNow + " WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " and LEAVE_REQUEST_ID=" + SqlLiteral(model.APPLC_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and HIERARCHY_MODE='Loan'";
                DB.ExecuteDML(query2, command);
                LoanRequestModel requestModel = new LoanRequestModel();
                requestModel.ORG_ID = model.ORG_ID;
                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
                requestModel.EMPLOYEE_ID = model.FROM_EMPLOYEEID;
                requestModel.EmailTemplateId = 97;
                requestModel.LOAN_START_DATE = model.START_DATE;
                requestModel.PAY_BACK_DATE = model.END_DATE;
                requestModel.LOAN_REQ_ID = model.APPLC_ID;
                
            });
            handle.ExecuteTransaction(trBody);
            notif_count = MyPerformancePlanServices.GetNotificationCount(model.ORG_ID, true);
            return notif_count;
        }

        /// <summary>
        /// Loan counterpart of SaveCustomData, built on GetSequanceWiseHierarchyForLoan and
        /// NotifySupervisorOfLoanRequest. It makes no IsNotificationAlreadySent check. Instead of
        /// InsertEmployeeSupervisors, it marks the approver's tracking rows 'Y' itself at the end
        /// of the body.
        /// </summary>
        public void ApproveLoanRequest(NotificationModel model)
        {
            int ToEmployeeID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
            string strERR = string.Empty;
            int max_id = -1;
            string query2 = "";
            string ActionValue = "APPROVED";
            string APROVAL_STATUS = "APRV";
            string fromEmployeeId = model.FROM_EMPLOYEEID;
            LeaveRequestService requestService = new LeaveRequestService();
            max_id = GetMaxInvestigatorId(model) + 1;
            query2 = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
            TransactionHandler handle = new TransactionHandler();
            var trBody = new TransactionHandler.TransactionBody(command =>
            {
                LeaveRequestService service = new LeaveRequestService();
                LoanRequestModel requestModel = new LoanRequestModel();
                requestModel.ORG_ID = model.ORG_ID;
                requestModel.EMPLOYEE_ID = model.FROM_EMPLOYEEID;
                requestModel.LOAN_REQ_ID = model.APPLC_ID;
                // The loan model reuses NotificationModel's leave fields: ABSENCE_TYPE_ID becomes
                // LOAN_TYPE and ABSENCE_TYPE its description.
                requestModel.LOAN_TYPE = model.ABSENCE_TYPE_ID;
                requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                var hie = service.GetSequanceWiseHierarchyForLoan(requestModel, command);
                int nextLevel = 0;
                string nextLevelType = string.Empty;
                string nextLevelPosition = string.Empty;
                string nextLevelEmployeeId = string.Empty;
                bool IsLastSequence;

                // Next-level selection and the last-step test follow the same rules as in
                // SaveCustomData, e.g. steps 1, 2, 3 with CURRENT_SEQUENCE 2 pick step 3.
                if (model.CURRENT_SEQUENCE != 0)
                {
                    if (hie != null && hie.Rows.Count > 0)
                    {
                        if ((hie.Rows[0]["HIERARCHY_TYPE"].ToString() == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || hie.Rows[0]["HIERARCHY_TYPE"].ToString() == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD) && model.CURRENT_SEQUENCE == 1)
                        {
                            nextLevel = ConversionExtensions.ToInt32(hie.Rows[0]["HIERARCHY_SEQUENCE"].ToString());
                            nextLevelType = hie.Rows[0]["HIERARCHY_TYPE"].ToString();
                            nextLevelPosition = hie.Rows[0]["POSITION"].ToString();
                            nextLevelEmployeeId = hie.Rows[0]["EMPLOYEE_NAME"].ToString();
                        }
                        else
                        {
                            foreach (DataRow row in hie.Rows)
                            {
                                if (row["HIERARCHY_SEQUENCE"] != DBNull.Value)
                                {
                                    if (ConversionExtensions.ToInt32(row["HIERARCHY_SEQUENCE"].ToString()) == model.CURRENT_SEQUENCE + 1)
                                    {
                                        nextLevel = ConversionExtensions.ToInt32(row["HIERARCHY_SEQUENCE"].ToString());
                                        nextLevelType = row["HIERARCHY_TYPE"].ToString();
                                        nextLevelPosition = row["POSITION"].ToString();
                                        nextLevelEmployeeId = row["EMPLOYEE_NAME"].ToString();
                                    }
                                }
                            }
                        }

                    }
                }

                IsLastSequence = model.CURRENT_SEQUENCE == ConversionExtensions.ToInt32(hie.Rows[hie.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString());
                if (IsLastSequence && (nextLevelType != ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL && nextLevelType != ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD))
                {

                    ApproveLoanRequestAndNotify(model, command, IsLastSequence);
                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_POSITION)
                {
                    model.NOTF_STATUS = "FRW";
                    model.APPROV_STATUS = "FRW";
                    UpdateNotification(model, command);
                    var PositionDetails = service.GetEmployeeByPositionId(model.ORG_ID, nextLevelPosition, command);
                    // The position holder is the first row's EMPLOYEEID, as in the leave flow.
                    var employeeId = PositionDetails?.Rows[0]["EMPLOYEEID"]?.ToString();
                    requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(employeeId);
                    requestModel.CURRENT_SEQUENCE = nextLevel;
                    requestModel.EMPLOYEE_ID = fromEmployeeId;
                    requestModel.LOAN_REQ_ID = model.APPLC_ID;
                    requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                    requestModel.ACTION_VALUE = "SUBMIT";
                    requestModel.APROVAL_STATUS = "PA";
                    requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                    requestModel.LOAN_START_DATE = model.START_DATE;
                    requestModel.PAY_BACK_DATE = model.END_DATE;
                    service.NotifySupervisorOfLoanRequest(requestModel, command);

                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                {

                    model.NOTF_STATUS = "FRW";
                    model.APPROV_STATUS = "FRW";
                    UpdateNotification(model, command);
                    requestModel.CURRENT_SEQUENCE = nextLevel;
                    requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(nextLevelEmployeeId);
                    requestModel.EMPLOYEE_ID = fromEmployeeId;
                    requestModel.LOAN_REQ_ID = model.APPLC_ID;
                    requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                    requestModel.ACTION_VALUE = "SUBMIT";
                    requestModel.APROVAL_STATUS = "PA";
                    requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                    requestModel.LOAN_START_DATE = model.START_DATE;
                    requestModel.PAY_BACK_DATE = model.END_DATE;
                    service.NotifySupervisorOfLoanRequest(requestModel, command);

                }
                else if (nextLevelType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || nextLevelType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
                {
                    requestModel.CURRENT_HIERARCHY_TYPE = nextLevelType;
                    var supervisorLevel = service.GetLevelByEmployeeSupervisorsforLoan(requestModel, command, false);
                    string currentSupervisorLevel = supervisorLevel.Where(c => c.Value == ToEmployeeID).Select(c => c.Key).FirstOrDefault();
                    requestModel.CURRENT_HIERARCHY_LEVEL = ConversionExtensions.ToInt32(currentSupervisorLevel);
                    // Same top-of-chain test as in the leave flow, applied to the map from
                    // GetLevelByEmployeeSupervisorsforLoan.
                    var levelCondition = supervisorLevel.Count == 1 ? true : !supervisorLevel.Any(c => c.Value != ToEmployeeID && ConversionExtensions.ToInt32(c.Key) > ConversionExtensions.ToInt32(currentSupervisorLevel));
                    if (levelCondition)
                    {
                        if (IsLastSequence)
                        {
                            ApproveLoanRequestAndNotify(model, command, IsLastSequence);
                        }
                        else
                        {
                            int nextSequence = nextLevel + 1;
                            nextLevelType = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["HIERARCHY_TYPE"].ToString();
                            nextLevelPosition = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["POSITION"].ToString();
                            nextLevelEmployeeId = hie.AsEnumerable().Where(c => c.Field<string>("HIERARCHY_SEQUENCE") == nextSequence.ToString()).FirstOrDefault()["EMPLOYEE_NAME"].ToString();
                            if (nextLevelType == ProjectGlobalValues.HIERARCHY_POSITION)
                            {
                                model.NOTF_STATUS = "FRW";
                                model.APPROV_STATUS = "FRW";
                                UpdateNotification(model, command);
                                var PositionDetails = service.GetEmployeeByPositionId(model.ORG_ID, nextLevelPosition, command);
                                var employeeId = PositionDetails?.Rows[0]["EMPLOYEEID"]?.ToString();
                                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(employeeId);
                                requestModel.CURRENT_SEQUENCE = nextSequence;
                                requestModel.EMPLOYEE_ID = fromEmployeeId;
                                requestModel.LOAN_REQ_ID = model.APPLC_ID;
                                requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                                requestModel.ACTION_VALUE = "SUBMIT";
                                requestModel.APROVAL_STATUS = "PA";
                                requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                                requestModel.LOAN_START_DATE = model.START_DATE;
                                requestModel.PAY_BACK_DATE = model.END_DATE;
                                service.NotifySupervisorOfLoanRequest(requestModel, command);
                            }
                            else if (nextLevelType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                            {
                                model.NOTF_STATUS = "FRW";
                                model.APPROV_STATUS = "FRW";
                                UpdateNotification(model, command);
                                requestModel.CURRENT_SEQUENCE = nextSequence;
                                requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(nextLevelEmployeeId);
                                requestModel.EMPLOYEE_ID = fromEmployeeId;
                                requestModel.LOAN_REQ_ID = model.APPLC_ID;
                                requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                                requestModel.ACTION_VALUE = "SUBMIT";
                                requestModel.APROVAL_STATUS = "PA";
                                requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                                requestModel.LOAN_START_DATE = model.START_DATE;
                                requestModel.PAY_BACK_DATE = model.END_DATE;
                                service.NotifySupervisorOfLoanRequest(requestModel, command);
                            }
                            else if (nextLevelType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL)
                            {
                                model.NOTF_STATUS = "FRW";
                                model.APPROV_STATUS = "FRW";
                                UpdateNotification(model, command);
                                var supervisorId = supervisorLevel.Where(c => ConversionExtensions.ToInt32(c.Key) == ConversionExtensions.ToInt32(currentSupervisorLevel) + 1).Select(c => c.Value).FirstOrDefault();
                                var supervisorName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, supervisorId.ToString());
                                CreateForwardNotification(model, supervisorName, command);
                                requestModel.TO_EMPLOYEE_ID = supervisorId;
                                requestModel.CURRENT_SEQUENCE = nextSequence;
                                requestModel.EMPLOYEE_ID = fromEmployeeId;
                                requestModel.LOAN_REQ_ID = model.APPLC_ID;
                                requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                                requestModel.ACTION_VALUE = "SUBMIT";
                                requestModel.APROVAL_STATUS = "PA";
                                requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                                requestModel.LOAN_START_DATE = model.START_DATE;
                                requestModel.PAY_BACK_DATE = model.END_DATE;
                                service.NotifySupervisorOfLoanRequest(requestModel, command);
                                requestModel.SupervisorDictionary = supervisorLevel;
                            }
                            
                        }
                    }
                    else
                    {
                        // The approver is below the top, so the request is forwarded to the next
                        // chain level with CURRENT_SEQUENCE 0, as in the leave flow.
                        model.NOTF_STATUS = "FRW";
                        model.APPROV_STATUS = "FRW";
                        UpdateNotification(model, command);
                        var supervisorId = supervisorLevel.Where(c => ConversionExtensions.ToInt32(c.Key) == ConversionExtensions.ToInt32(currentSupervisorLevel) + 1).Select(c => c.Value).FirstOrDefault();
                        var supervisorName = commonService.GetEmployeeNameByEmpId(model.ORG_ID, supervisorId.ToString());
                        CreateForwardNotification(model, supervisorName, command);
                        requestModel.TO_EMPLOYEE_ID = supervisorId;
                        requestModel.EMPLOYEE_ID = fromEmployeeId;
                        requestModel.LOAN_REQ_ID = model.APPLC_ID;
                        requestModel.EMPLOYEENAME = commonService.GetEmployeeNameByEmpId(model.ORG_ID, fromEmployeeId);
                        requestModel.ACTION_VALUE = "SUBMIT";
                        requestModel.APROVAL_STATUS = "PA";
                        requestModel.LOAN_TYPE_DESC = model.ABSENCE_TYPE;
                        requestModel.LOAN_START_DATE = model.START_DATE;
                        requestModel.PAY_BACK_DATE = model.END_DATE;
                        requestModel.CURRENT_SEQUENCE = 0;
                        service.NotifySupervisorOfLoanRequest(requestModel, command);
                        requestModel.SupervisorDictionary = supervisorLevel;
                    }
                }
                // Step and type are reset to the final next-level values, including a type
                // reassigned from the following row, and that type picks which tracking update
                // runs.
                requestModel.CURRENT_SEQUENCE = nextLevel;
                requestModel.CURRENT_HIERARCHY_TYPE = nextLevelType;
                if (requestModel.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || requestModel.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
                {
                    // In a chain, the approver's rows for this requester and loan become 'Y' when
                    // NVL(EMP_LEVEL,0) < level + 1, so level 2 covers levels 0 to 2 and null
                    // levels count as 0, or when their step is before the approver's own.
                    // Placeholder {7} is the numeric TO_EMPLOYEE_ID, inserted without quotes.
                    string query3 = string.Format("update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y',LAST_UPDATE_DATE={0},REMARKS='{1}' WHERE org_id={2} and SUPERVISOR_ID={3} and employee_id={4} AND LEAVE_REQUEST_ID={5} and (NVL(EMP_LEVEL,0)<{6} or NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID={7} AND ORG_ID={8} AND LEAVE_REQUEST_ID={9} and HIERARCHY_MODE='Loan')) ", DateNow, EscapeSqlText(model.REMARKS), SqlLiteral(model.ORG_ID), SqlLiteral(model.TO_EMPLOYEEID), SqlLiteral(requestModel.EMPLOYEE_ID), SqlLiteral(requestModel.LOAN_REQ_ID), requestModel.CURRENT_HIERARCHY_LEVEL + 1, requestModel.TO_EMPLOYEE_ID, SqlLiteral(requestModel.ORG_ID), SqlLiteral(requestModel.LOAN_REQ_ID));
                    DB.ExecuteDML(query3, command);
                }
                else if (IsLastSequence)
                {
                    // At the final step, every 'Loan' row of this approver for the request is set
                    // 'Y', with no level or step filter.
                    string query3 = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y',LAST_UPDATE_DATE=" + DateNow + ",REMARKS='" + EscapeSqlText(model.REMARKS) + "' WHERE org_id=" + SqlLiteral(model.ORG_ID) + " and SUPERVISOR_ID=" + SqlLiteral(model.TO_EMPLOYEEID) + " and employee_id=" + SqlLiteral(requestModel.EMPLOYEE_ID) + " AND LEAVE_REQUEST_ID=" + SqlLiteral(requestModel.LOAN_REQ_ID) + " and HIERARCHY_MODE='Loan'  ";
                    DB.ExecuteDML(query3, command);
                }
                else
                {
                    // Otherwise only the approver's rows whose step is below the approver's own
                    // current step are marked, e.g. steps 1 and 2 when the approver is at 3; NVL
                    // counts a null step as 0.
                    string query3 = string.Format("update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y',LAST_UPDATE_DATE={0},REMARKS='{1}' WHERE org_id={2} and SUPERVISOR_ID={3} and employee_id={4} AND LEAVE_REQUEST_ID={5} and NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID={6} AND ORG_ID={7} AND LEAVE_REQUEST_ID={8} and HIERARCHY_MODE='Loan' )  ", DateNow, EscapeSqlText(model.REMARKS), SqlLiteral(model.ORG_ID), SqlLiteral(model.TO_EMPLOYEEID), SqlLiteral(requestModel.EMPLOYEE_ID), SqlLiteral(requestModel.LOAN_REQ_ID), requestModel.TO_EMPLOYEE_ID, SqlLiteral(requestModel.ORG_ID), SqlLiteral(requestModel.LOAN_REQ_ID));
                    DB.ExecuteDML(query3, command);
                }

            });
            handle.ExecuteTransaction(trBody);
        }

        /// <summary>
        /// Final approval of a loan on the caller's command. UpdateLeaveAndNotificationStatus sets
        /// LOAN_REQUEST_T to 'APRV' and closes the notification when model.APP_TYPE is "Loan
        /// Request", and then an 'INF' notice naming the approver is inserted for the requester.
        /// </summary>
        public void ApproveLoanRequestAndNotify(NotificationModel model, OracleCommand command, bool isLastSequence)
        {
            LeaveRequestService service = new LeaveRequestService();
            string query2 = commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID);
            int max_id = GetMaxInvestigatorId(model) + 1;
            string ActionValue = "APPROVED";
            string APROVAL_STATUS = "APRV";


            UpdateLeaveAndNotificationStatus(model, command, isLastSequence);

            string query5 = "";
            query5 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
            query5 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
            query5 = query5 + SqlLiteral(model.ORG_ID) + "," + SqlLiteral(model.APPLC_ID) + "," + SqlLiteral(model.TO_EMPLOYEEID) + "," + SqlLiteral(query2) + "," + max_id.ToString() + ",'" + ActionValue + "','" + APROVAL_STATUS + "'," + SqlLiteral(model.FROM_EMPLOYEEID) + " ";
            query5 = query5 + ",'" + user + "'";
            // APP_TYPE is written as the literal 'Loan Request' rather than model.APP_TYPE, so
            // GetNotificationDetails always opens this notice with the loan query.
            query5 = query5 + "," + DateNow + "," + DateNow + ",to_date(" + SqlLiteral(model.START_DATE) + ",'dd-mm-yyyy'),to_date(" + SqlLiteral(model.END_DATE) + ",'dd-mm-yyyy'),'OP','INF'," + SqlLiteral("Your Loan Request has been approved by " + commonService.GetEmployeeNameByEmpId(model.ORG_ID, model.TO_EMPLOYEEID)) + ",'Loan Request')";
            DB.ExecuteDML(query5, command);
            LoanRequestModel requestModel = new LoanRequestModel();
            requestModel.ORG_ID = model.ORG_ID;
            requestModel.TO_EMPLOYEE_ID = ConversionExtensions.ToInt32(model.TO_EMPLOYEEID);
            requestModel.EMPLOYEE_ID = model.FROM_EMPLOYEEID;
            requestModel.LOAN_START_DATE = model.START_DATE;
            requestModel.PAY_BACK_DATE = model.END_DATE;
            requestModel.LOAN_REQ_ID = model.APPLC_ID;

        }
    }
}
