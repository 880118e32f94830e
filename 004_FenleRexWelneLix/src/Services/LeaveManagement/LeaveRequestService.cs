/*
 * Stores and routes leave and loan requests in an Oracle database. It lists requests, resolves the
 * signed-in user's employee record, lets an admin mark leave directly, and submits leave or loan
 * requests into an approval chain. Submission runs its eligibility checks first, outside any
 * transaction. Then, in one TransactionHandler body on a shared command, it sets the request to
 * PA, notifies the requester, reads the configured LM_HIERARCHY_T steps, walks the Assignments
 * supervisor tree, writes EMPLOYEE_LEVEL_SUPERVISORS_T rows and notifies the first approver. The
 * request model is mutated along the way and carries CURRENT_HIERARCHY_TYPE, SupervisorDictionary,
 * TO_EMPLOYEE_ID and CURRENT_SEQUENCE from one step to the next, so call order matters. New ids
 * are computed as the org's MAX plus one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    public class LeaveRequestService
    {
        /// <summary>
        /// SQL text for the database's current date, read once when the service is built and
        /// concatenated into INSERT and UPDATE text as CREATION_DATE and LAST_UPDATE_DATE values
        /// rather than bound as a parameter.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        private string DateTimeNow = DBSyntax.GetSysdate();
        /// <summary>
        /// Read once at construction, so every statement this instance issues records the same user
        /// as CREATED_BY or LAST_UPDATED_BY and filters sm_users_t by that USERNAME.
        /// </summary>
        private string user = UserGlobals.GetUserName();
        private CommonService commonService = new CommonService();
        /// <summary>
        /// Used by NotifySupervisor to send the approver email on the same command as the
        /// surrounding transaction.
        /// </summary>
        private LeaveRequestCommonService leaveRequestCommonService = new LeaveRequestCommonService();

        /// <summary>
        /// Returns every leave request of the org with its absence-type description. The
        /// description comes from the generic parameter setup rows whose ABBREVIATION equals the
        /// request's ABS_TYPE. Because the SETUP_NAME='ABSENCE TYPE' test sits in the WHERE clause,
        /// only requests whose org has such a setup header are returned.
        /// </summary>
        public System.Data.DataTable GetGridData(CommonParamsDataModelForPost model)
        {
            // START_DATE and END_DATE are emitted as DD_MM_YYYY text ahead of tk.*, which still
            // carries the raw date columns as well.
            string sql = @"select  c.DESCRIPTION AS ABSENCE_TYPE_DESC, to_char(tk.START_DATE,'" + DateFormats.DD_MM_YYYY + "') as START_DATE, to_char(tk.END_DATE,'" + DateFormats.DD_MM_YYYY + @"') as END_DATE , tk.* from LEAVE_REQUEST_T tk  ";
            sql +=  @"left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID ";
            sql +=  @"left join GEN_PARAM_SETUP_DTL_T c ON tk.ABS_TYPE = c.ABBREVIATION ";
            sql +=  @"and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            sql += @"where tk.org_id=:ORG_ID and b.SETUP_NAME='ABSENCE TYPE'  ";
            // The only bind is :ORG_ID, taken from model.o.
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.o)
            };
            return DB.ExecuteQuery(sql, queryParams);
        }

        /// <summary>
        /// Pairs an org id with this instance's user for the queries that join employee to
        /// sm_users_t by email and filter on USERNAME.
        /// </summary>
        private OracleParameter[] GetOrgUserParameters(string orgId)
        {
            return new OracleParameter[]
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("USERNAME", user)
            };
        }

        /// <summary>
        /// Runs one statement in a TransactionHandler of its own. Each call opens a new one, so
        /// MarkLeave's inserts and its update are separate units and a later failure does not undo
        /// an earlier statement.
        /// </summary>
        private static void ExecuteDML(string sql, OracleParameter[] parameters)
        {
            TransactionHandler tran = new TransactionHandler();
            tran.ExecuteTransaction(new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {
                ExecuteDML(sql, parameters, command);
            }));
        }

        /// <summary>
        /// Runs one statement on a caller's command so that it joins the caller's transaction.
        /// Binding by name is needed because parameter arrays are not in placeholder order, and
        /// some statements use one name twice: the requester notification uses :EMPLOYEE_ID for
        /// both TO_EMPLOYEEID and FROM_EMPLOYEEID with a single parameter.
        /// </summary>
        private static void ExecuteDML(string sql, OracleParameter[] parameters, OracleCommand command)
        {
            // Remembers the caller's binding mode so the shared command can be handed back
            // unchanged.
            bool bindByName = command.BindByName;
            // The command is shared across a whole transaction, so parameters left by the previous
            // statement must be removed first.
            command.Parameters.Clear();
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            command.BindByName = true;
            command.Parameters.AddRange(parameters);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                // Runs even when ExecuteNonQuery throws, so the next query on this command never
                // sees stale parameters or a changed binding mode.
                command.Parameters.Clear();
                command.BindByName = bindByName;
            }
        }

        /// <summary>
        /// The three keys of an EMPLOYEE_LEVEL_SUPERVISORS_T request. The LEAVE_REQUEST_ID name
        /// also carries loan request ids, with HIERARCHY_MODE telling the two apart.
        /// </summary>
        private static OracleParameter[] GetRequestParameters(object orgId, object employeeId, object requestId)
        {
            return new OracleParameter[]
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("EMPLOYEE_ID", employeeId),
                new OracleParameter("LEAVE_REQUEST_ID", requestId)
            };
        }

        /// <summary>
        /// Binds for one supervisor-row insert. CREATED_BY comes from this instance's user, and the
        /// insert reuses :CREATED_BY for LAST_UPDATED_BY, which works only because ExecuteDML binds
        /// by name.
        /// </summary>
        private OracleParameter[] GetSupervisorParameters(object orgId, object employeeId, object requestId, object supervisorId, object empLevel, string isSupervisorActive, int sequence)
        {
            return new OracleParameter[]
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("EMPLOYEE_ID", employeeId),
                new OracleParameter("LEAVE_REQUEST_ID", requestId),
                new OracleParameter("SUPERVISOR_ID", supervisorId),
                new OracleParameter("EMP_LEVEL", empLevel),
                new OracleParameter("CREATED_BY", user),
                new OracleParameter("IS_SUPERVISOR_ACTIVE", isSupervisorActive),
                new OracleParameter("CURRENT_SEQUENCE", sequence)
            };
        }

        /// <summary>
        /// Finds the signed-in user's employee row by matching sm_users_t.email to
        /// employee.OFFICIALEMAIL within the org. It throws CustomException when nothing matches,
        /// and otherwise runs the same query a second time and returns that result.
        /// </summary>
        public  DataTable GetEmployeeId(string orgId)
        {
            string sql = @"select e.*,e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and e.org_id=:ORG_ID and u.USERNAME=:USERNAME ";

            DataTable usderEmail = DB.ExecuteQuery(sql, GetOrgUserParameters(orgId));
            if (usderEmail.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");

            return DB.ExecuteQuery(sql, GetOrgUserParameters(orgId));
        }
        /// <summary>
        /// Builds "first middle last" for the signed-in user, or returns an empty string when no
        /// employee matches. Null name parts read back as DBNull, whose ToString is empty, so a
        /// missing middle name gives a double space: "Ann", "", "Lee" becomes "Ann  Lee".
        /// </summary>
        public  string GetEmployeeFullName(string orgId)
        {
            string firstName = string.Empty;
            string middleName = string.Empty;
            string lastName = string.Empty;
            string employeeFullName = string.Empty;

            string sql = @"select " + DBSyntax.NVL + "(e.FIRSTNAME,'') AS FIRST_NAME_NEW," + DBSyntax.NVL + "(e.MIDDLENAME,'') AS MIDDLE_NAME_NEW," + DBSyntax.NVL + "(e.LASTNAME,'') AS LAST_NAME_NEW,e.EMPLOYEENUMBER from employee e ,sm_users_t u where u.email=e.OFFICIALEMAIL and e.ORG_ID=:ORG_ID and u.USERNAME=:USERNAME ";
            DataTable usderEmail = DB.ExecuteQuery(sql, GetOrgUserParameters(orgId));

            // This second execution is the table the name is read from.
            DataTable employeeFullNameDataTable = DB.ExecuteQuery(sql, GetOrgUserParameters(orgId));

            if (employeeFullNameDataTable.Rows.Count > 0)
            {

                // Columns are read by position and follow the select list order; EMPLOYEENUMBER in
                // the fourth column is not used.
                firstName = employeeFullNameDataTable.Rows[0][0].ToString();
                middleName = employeeFullNameDataTable.Rows[0][1].ToString();
                lastName = employeeFullNameDataTable.Rows[0][2].ToString();
                employeeFullName = firstName + " " + middleName + " " + lastName;
            }

            return employeeFullName;
        }

        /// <summary>
        /// Admin path that records leave without any approval chain or notification. It inserts a
        /// LEAVE_MARKING_T row and a LEAVE_REQUEST_T row that is already APRV with ABS_STATUS 'C'.
        /// When the leave type has an exception code, it also stamps the attendance rows in the
        /// date range. Each step commits through its own ExecuteDML transaction.
        /// </summary>
        public void MarkLeave(LeaveRequestModel model)
        {
            string HRsql = string.Empty;
            string sql = string.Empty;
            string sql1 = string.Empty;
            string sql2 = string.Empty;
            string sql3 = string.Empty;
            string insertLeaveMarking = string.Empty;

            // Next id per org. If the org's highest LEAVE_MARKING_ID is 41 the new row gets 42;
            // with no rows, NVL turns the null MAX into 0 and the id is 1.
            insertLeaveMarking = " select  nvl(MAX(LEAVE_MARKING_ID),0)+1 LEAVE_MARKING_ID ";
            insertLeaveMarking += " from HCM.LEAVE_MARKING_T ";
            insertLeaveMarking += "where ORG_ID=:ORG_ID";

            System.Data.DataTable dtLeaveReqId1 = DB.ExecuteQuery(insertLeaveMarking, new OracleParameter[] { new OracleParameter("ORG_ID", model.ORG_ID) });
            // Rows[0] is always present because an aggregate query without GROUP BY returns
            // exactly one row.
            System.Data.DataRow rw1 = dtLeaveReqId1.Rows[0];
            HRsql = "insert into HCM.LEAVE_MARKING_T(ORG_ID,LEAVE_MARKING_ID,EMPLOYEE_ID,START_DATE,END_DATE,DURATION,ABS_TYPE,CREATED_BY,CREATION_DATE) VALUES";
            // START_DATE and END_DATE are bound as text and parsed with 'dd-mm-yyyy', so the model
            // must hold day-month-year strings.
            HRsql += "(:ORG_ID,:LEAVE_MARKING_ID,:EMPLOYEE_ID,to_date(:START_DATE,'dd-mm-yyyy') ,to_date(:END_DATE,'dd-mm-yyyy'),:DURATION,:ABS_TYPE,:CREATED_BY," + this.DateNow + ")";
            ExecuteDML(HRsql, new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("LEAVE_MARKING_ID", rw1["LEAVE_MARKING_ID"]),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                new OracleParameter("START_DATE", model.START_DATE),
                new OracleParameter("END_DATE", model.END_DATE),
                new OracleParameter("DURATION", model.DURATION),
                new OracleParameter("ABS_TYPE", model.ABS_TYPE),
                new OracleParameter("CREATED_BY", this.user)
            });


            // Same MAX-plus-one rule, this time for LEAV_REQ_ID in LEAVE_REQUEST_T.
            sql = " select  nvl(MAX(LEAV_REQ_ID),0)+1 LEAV_REQ_ID ";
            sql += " from LEAVE_REQUEST_T ";
            sql += "where ORG_ID=:ORG_ID";

            System.Data.DataTable dtLeaveReqId = DB.ExecuteQuery(sql, new OracleParameter[] { new OracleParameter("ORG_ID", model.ORG_ID) });
            System.Data.DataRow rw = dtLeaveReqId.Rows[0];

            sql1 = "insert into LEAVE_REQUEST_T(ORG_ID,LEAV_REQ_ID,ABS_STATUS,ABS_TYPE,ABS_COMMENTS,START_DATE,END_DATE,DURATION,APROVAL_STATUS,CREATED_BY,CREATION_DATE,EMPLOYEE_ID) VALUES";
            // Fixed values mark the row as created by an admin: ABS_STATUS 'C', the comment text,
            // and APROVAL_STATUS 'APRV'.
            sql1 += "(:ORG_ID,:LEAV_REQ_ID,'C',:ABS_TYPE,'Leave Mark By Admin',to_date(:START_DATE,'dd-mm-yyyy') ,to_date(:END_DATE,'dd-mm-yyyy'),:DURATION,'APRV',:CREATED_BY," + this.DateNow + ",:EMPLOYEE_ID)";
            ExecuteDML(sql1, new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("LEAV_REQ_ID", rw["LEAV_REQ_ID"]),
                new OracleParameter("ABS_TYPE", model.ABS_TYPE),
                new OracleParameter("START_DATE", model.START_DATE),
                new OracleParameter("END_DATE", model.END_DATE),
                new OracleParameter("DURATION", model.DURATION),
                new OracleParameter("CREATED_BY", this.user),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID)
            });

            string exceptionCode = string.Empty;
            // The lookup keys on LEAVETYPE_ID alone. Only the first row's EXCEPTION_CODE is used,
            // and a missing row or a null value leaves attendance untouched.
            sql2 = "select EXCEPTION_CODE from LM_LEAVETYPE_T";
            sql2 +=  " where LEAVETYPE_ID=:LEAVETYPE_ID ";

            DataTable dataTable2 = DB.ExecuteQuery(sql2, new OracleParameter[] { new OracleParameter("LEAVETYPE_ID", model.ABS_TYPE) });
            if (dataTable2.Rows.Count > 0)
            {
                if (dataTable2.Rows[0][0] != System.DBNull.Value)
                {
                    exceptionCode = dataTable2.Rows[0][0].ToString();
                }
            }


            if (!string.IsNullOrEmpty(exceptionCode))
            {
                sql3 = "update HCM.HR_EMPLOYEE_ATTENDANCE_T set";
                sql3 += " EXCEPTION_CODE=:EXCEPTION_CODE";

                // Every attendance row in range gets DAY_COUNT 1 along with the exception code.
                sql3 += ", DAY_COUNT =1 ";

                // trunc drops the time of day, so the range is inclusive by calendar day: a start
                // of the 3rd and an end of the 5th update the rows for the 3rd, 4th and 5th.
                sql3 += " where trunc(WEEK_DATE) >= to_date(:START_DATE,'DD-MM-YYYY') and trunc(WEEK_DATE) <= to_date(:END_DATE,'DD-MM-YYYY') ";
                sql3 += " and ORG_ID =:ORG_ID and EMPLOYEE_ID = :EMPLOYEE_ID";
                 

                ExecuteDML(sql3, new OracleParameter[]
                {
                    new OracleParameter("EXCEPTION_CODE", exceptionCode),
                    new OracleParameter("START_DATE", model.START_DATE),
                    new OracleParameter("END_DATE", model.END_DATE),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID)
                });

            }

        }

        /// <summary>
        /// Submits an existing leave request, identified by model.LEAV_REQ_ID, for approval. It
        /// only updates that row's status and never inserts it. Before any write it requires a
        /// joining date at least one year old, no PA or APRV request of ABS_TYPE '1' starting this
        /// calendar year, and a clean CheckConsecutiveLeave. These checks run on every call,
        /// whatever model.ABS_TYPE is. The writes then happen in one transaction.
        /// </summary>
        public void SaveCustomData(LeaveRequestModel model)
        {

            string strEmpData = @"
        SELECT 
    to_char(DATEOFJOINING,'" + DateFormats.DD_MM_YYYY + "') DATEOFJOINING, " + @"
    to_char(CONFIRMATIONDATE,'" + DateFormats.DD_MM_YYYY + "') CONFIRMATIONDATE" + @"
        FROM employee 
        WHERE ORG_ID = :orgId AND EMPLOYEEID = :employeeId";

            OracleParameter[] queryParams =
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("employeeId", model.EMPLOYEE_ID)
            };
            DataTable dt = DB.ExecuteQuery(strEmpData, queryParams);

            // A missing employee row stops the submission before anything is written.
            if (dt == null || dt.Rows.Count == 0)
            {
                throw new CustomException("Employee DateOfJoining/ConfimationDate not found.");
            }

            // Counts this employee's PA or APRV requests of ABS_TYPE '1' whose START_DATE falls in
            // the year bound below.
            string queryLeaveDate = @"
        SELECT *
        FROM LEAVE_REQUEST_T  
        WHERE ORG_ID = :orgId AND ABS_TYPE = '1' and EMPLOYEE_ID= :employeeId and to_char(START_DATE,'" + DateFormats.YYYY + "')= :leaveYear and (APROVAL_STATUS= 'APRV' OR APROVAL_STATUS='PA') ";

            // leaveYear comes from the application server's clock, not the database's.
            OracleParameter[] leaveParams =
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("employeeId", model.EMPLOYEE_ID),
                new OracleParameter("leaveYear", DateTime.Now.Year.ToString())
            };
            DataTable checkLeave = DB.ExecuteQuery(queryLeaveDate, leaveParams);



            DataRow r1 = dt.Rows[0];
            // The parse pattern must agree with the text DateFormats.DD_MM_YYYY produces in the
            // query above; calling .Value on an empty parse result throws
            // InvalidOperationException.
            DateTime dateOfJoining = r1["DATEOFJOINING"].ToString().ToDateTime("dd/MM/yyyy").Value;
            // AddYears keeps the day of the month, clamping when it does not exist: someone who
            // joined on 29 February reaches the threshold on 28 February of the following year.
            DateTime OneYearFromJoiningDate = dateOfJoining.AddYears(1);
            if (DateTime.Today < OneYearFromJoiningDate)
            {
                throw new CustomException("Cannot Apply Annual Leave Request. You have not completed 1 year from the date of joining yet.");
            }

            if (checkLeave.Rows.Count > 0)
            {
                throw new CustomException("You have already applied Annual Leave.");
            }

            // Can throw CustomException, which still stops the submission before the transaction
            // starts.
            CheckConsecutiveLeave(model);
            List<int> list1 = new List<int>();

            int ToEmployeeID = 0;
            string sql1 = "";


            string sql2 = "";

            int serial_code = -1;
            int serial_code2 = -1;
            string ActionValue = "SUBMIT";
            string approvalStatus = "PA";

            
            // Read before the transaction and used in both notification subjects and the email.
            model.EMPLOYEENAME = GetEmployeeFullName(model.ORG_ID);

            TransactionHandler tran = new TransactionHandler();

            // Everything in this body shares one command, and the order matters. The supervisor
            // chain must be known before the requester notice is written, and
            // CURRENT_HIERARCHY_TYPE must be on the model before GetLevelByEmployeeSupervisors
            // reads it.
            var transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                // Read without the transaction's command. Example: an org max of 100 gives the
                // requester notice id 101. NotifySupervisor later re-reads on the command, sees
                // 101, and uses 101+2=103.
                serial_code = GetMaxInvestigatorId(model, null) + 1;
                serial_code2= serial_code + 1;
                // Kept for its check: it throws when the employee has no Assignments row or
                // SUPERVISORNO is null. The approver actually used comes from the supervisor
                // dictionary.
                ToEmployeeID = GetToEmployeeId(model);


                // Steps come back ordered by HIERARCHY_SEQUENCE, so the first row is the first
                // approval step. An empty table leaves the hierarchy type empty.
                DataTable sequence = GetSequanceWiseHierarchy(model, command);
                string hierarchyType = sequence.Rows.Count>0? sequence.Rows[0]["HIERARCHY_TYPE"].ToString() : string.Empty;
                model.CURRENT_HIERARCHY_TYPE = hierarchyType;
                // With CURRENT_HIERARCHY_TYPE already set, this call picks either the walk up to
                // the first HOD or the level-limited walk. It throws when no supervisor row is
                // found at all.
                model.SupervisorDictionary = GetLevelByEmployeeSupervisors(model,command);
                model.APROVAL_STATUS = approvalStatus;
                model.ACTION_VALUE = ActionValue;

                // Returning the left element keeps the first pair enumerated, which is the lowest
                // LEVEL added. On an empty dictionary, Aggregate throws InvalidOperationException.
                var pair = model.SupervisorDictionary.Aggregate((l,r) => { return l; });
                model.TO_EMPLOYEE_ID = pair.Value;

                // Information notice to the requester: both TO_EMPLOYEEID and FROM_EMPLOYEEID bind
                // :EMPLOYEE_ID, STATUS is 'OP' and NOTF_TYPEID is 'INF'.
                sql1 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
                sql1 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
                sql1 += ":ORG_ID,:APPLC_ID,:EMPLOYEE_ID,:EMPLOYEENAME,:NOTIFICATION_ID,:ACTION_VALUE,:APPROV_STATUS,:EMPLOYEE_ID ";
                sql1 += ",:CREATED_BY";
                sql1 +=  "," + this.DateNow + "," + this.DateNow + ",to_date(:START_DATE,'" + DateFormats.DD_MM_YYYY + "'),to_date(:END_DATE,'" + DateFormats.DD_MM_YYYY + "'),'OP','INF',:SUBJECT ,'Leave Request')";
                OracleParameter[] notificationParams =
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("APPLC_ID", model.LEAV_REQ_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("EMPLOYEENAME", model.EMPLOYEENAME),
                    new OracleParameter("NOTIFICATION_ID", serial_code),
                    new OracleParameter("ACTION_VALUE", ActionValue),
                    new OracleParameter("APPROV_STATUS", approvalStatus),
                    new OracleParameter("CREATED_BY", this.user),
                    new OracleParameter("START_DATE", model.START_DATE),
                    new OracleParameter("END_DATE", model.END_DATE),
                    new OracleParameter("SUBJECT", "Your " + model.ABSENCE_TYPE_DESC + " Leave has been submitted.")
                };


                // Moves the existing request to PA; no row is inserted here.
                sql2 = "update LEAVE_REQUEST_T set";
                sql2 += " APROVAL_STATUS=:APROVAL_STATUS";
                sql2 += ", LAST_UPDATED_BY=:LAST_UPDATED_BY";
                sql2 += ", LAST_UPDATE_DATE=" + this.DateNow;
                sql2 += " where ORG_ID=:ORG_ID and LEAV_REQ_ID= :LEAV_REQ_ID";
                OracleParameter[] updateParams =
                {
                    new OracleParameter("APROVAL_STATUS", approvalStatus),
                    new OracleParameter("LAST_UPDATED_BY", this.user),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("LEAV_REQ_ID", model.LEAV_REQ_ID)
                };

                ExecuteDML(sql2, updateParams, command);
                ExecuteDML(sql1, notificationParams, command);

                // Only when hierarchy steps are configured is the supervisor chain stored and an
                // approver notified. Otherwise the request stays PA with just the requester's
                // notice.
                if(sequence != null & sequence.Rows.Count > 0)
                {
                    // The first step's sequence number is stored on the request by
                    // NotifySupervisor.
                    model.CURRENT_SEQUENCE = sequence.Rows[0]["HIERARCHY_SEQUENCE"].ToString().ToInt32();
                    string position = sequence.Rows[0]["POSITION"].ToString();

                    // For supervisor-level steps the approver stays the first dictionary entry
                    // chosen above.
                    if (hierarchyType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL)
                    {
                    }
                    else if(hierarchyType == ProjectGlobalValues.HIERARCHY_POSITION)
                    {
                       // For position steps the approver is the employee on the first open
                       // assignment (dateto null) for that position.
                       string id = GetEmployeeByPositionId(model.ORG_ID, position, command)?.Rows[0]["EMPLOYEEID"]?.ToString();
                        model.TO_EMPLOYEE_ID = id.ToInt32();
                    }
                    else if(hierarchyType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                    {
                        // EMPLOYEE_NAME is read as an employee id and converted to an integer.
                        string employeeId = sequence.Rows[0]["EMPLOYEE_NAME"].ToString();
                        model.TO_EMPLOYEE_ID = employeeId.ToInt32();
                    }

                    // Both calls receive the transaction's command, so their writes belong to the
                    // same transaction as the status update above.
                    InsertEmployeeSupervisors(model, sequence, command);
                    NotifySupervisor(model, command);
                }
            });

            tran.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Sends an approval notice (STATUS 'OP', NOTF_TYPEID 'ACT') to model.TO_EMPLOYEE_ID,
        /// stores CURRENT_SEQUENCE on the request, and emails through leaveRequestCommonService.
        /// When isNotificationAlreadySent is true, the notice and the email are skipped but the
        /// sequence is still stored.
        /// </summary>
        public void NotifySupervisor(LeaveRequestModel model, OracleCommand command, bool isNotificationAlreadySent = false)
        {
            int serial_code = -1;
            int serial_code2 = -1;
            string sql = string.Empty;

            // Read on the caller's command, so a notice inserted earlier in the same transaction
            // is counted. The new row then takes that max plus two: a max of 101 gives 103.
            serial_code = GetMaxInvestigatorId(model, command) + 1;
            serial_code2 = serial_code + 1;
            sql = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
            sql +=  ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES";
            sql += "(:ORG_ID,:APPLC_ID,:TO_EMPLOYEE_ID,:EMPLOYEENAME,:NOTIFICATION_ID,:ACTION_VALUE,:APPROV_STATUS,:EMPLOYEE_ID ";
            sql += ",:CREATED_BY";
            sql +=  "," + this.DateNow + "," + this.DateNow + ",to_date(:START_DATE,'" + DateFormats.DD_MM_YYYY + "'),to_date(:END_DATE,'" + DateFormats.DD_MM_YYYY + "'),'OP','ACT',:SUBJECT, 'Leave Request')";
            OracleParameter[] notificationParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("APPLC_ID", model.LEAV_REQ_ID),
                new OracleParameter("TO_EMPLOYEE_ID", model.TO_EMPLOYEE_ID),
                new OracleParameter("EMPLOYEENAME", model.EMPLOYEENAME),
                new OracleParameter("NOTIFICATION_ID", serial_code2),
                new OracleParameter("ACTION_VALUE", model.ACTION_VALUE),
                new OracleParameter("APPROV_STATUS", model.APROVAL_STATUS),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                new OracleParameter("CREATED_BY", this.user),
                new OracleParameter("START_DATE", model.START_DATE),
                new OracleParameter("END_DATE", model.END_DATE),
                new OracleParameter("SUBJECT", model.ABSENCE_TYPE_DESC + " Leave from " + model.EMPLOYEENAME)
            };

            if(!isNotificationAlreadySent)
                ExecuteDML(sql, notificationParams, command);

            // A zero sequence, meaning none was taken from a hierarchy step, leaves the request's
            // CURRENT_SEQUENCE column unchanged.
            if(model.CURRENT_SEQUENCE != 0)
            {
                sql = "update LEAVE_REQUEST_T set CURRENT_SEQUENCE=:CURRENT_SEQUENCE where ORG_ID=:ORG_ID and LEAV_REQ_ID=:LEAV_REQ_ID";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("CURRENT_SEQUENCE", model.CURRENT_SEQUENCE),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("LEAV_REQ_ID", model.LEAV_REQ_ID)
                }, command);
            }
            // Assigned even when sending is skipped, so the model always leaves with this template
            // id.
            model.EmailTemplateId = 96; //leave request submitted
            if(!isNotificationAlreadySent)
                leaveRequestCommonService.SendEmail(model, command);

        }

        /// <summary>
        /// Configured approval steps for the request's leave type, taken from LM_HIERARCHY_T rows
        /// with HIERARCHY_MODE 'Leave_Hierarchy' in ascending HIERARCHY_SEQUENCE order. The table
        /// is empty when none are configured.
        /// </summary>
        public DataTable GetSequanceWiseHierarchy(LeaveRequestModel model, OracleCommand command)
        {
            string sql = "select * from LM_HIERARCHY_T where ORG_ID=:ORG_ID AND LEAVE_TYPE=:LEAVE_TYPE and HIERARCHY_MODE=:HIERARCHY_MODE order by HIERARCHY_SEQUENCE";
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("LEAVE_TYPE", model.ABS_TYPE),
                new OracleParameter("HIERARCHY_MODE", "Leave_Hierarchy"),
            };

            DataTable dt = DB.ExecuteQuery(sql, queryParams, command);

            return dt;
        }

        /// <summary>
        /// Employees currently holding a position, meaning Assignments rows with no dateto. Several
        /// rows can come back; callers use the first.
        /// </summary>
        public DataTable GetEmployeeByPositionId(string orgId, string positionId, OracleCommand command)
        {
            string sql = "select * from Assignments where org_id=:ORG_ID and dateto is null and positionId =:POSITION_ID ";
             
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("POSITION_ID", positionId),
            };

            DataTable dt = DB.ExecuteQuery(sql, queryParams, command);

            return dt;
        }

        /// <summary>
        /// Rebuilds the approver rows of one leave request. It deletes the existing 'Leave' rows,
        /// inserts one row per distinct approver across all hierarchy steps, and then sets
        /// IS_REQUEST_APPROVED='Y' on the rows already passed. Only model.TO_EMPLOYEE_ID is marked
        /// active. With isFromLastSequence, every row is marked approved unless the first step is
        /// supervisor-based.
        /// </summary>
        public void InsertEmployeeSupervisors(LeaveRequestModel model, DataTable sequence, OracleCommand command, bool isFromLastSequence = false)
        {
            string sql = "delete from HCM.EMPLOYEE_LEVEL_SUPERVISORS_T WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Leave' ";
            ExecuteDML(sql, GetRequestParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LEAV_REQ_ID), command);

            // Ids already written for this request. An approver who appears in several steps keeps
            // only the row from the earliest step.
            List<string> SupervisorsList = new List<string>();

            if (sequence?.Rows.Count > 0)
            {
                foreach (DataRow row in sequence.Rows)
                {
                    int seq = row["HIERARCHY_SEQUENCE"].ToString().ToInt32();
                    string hierarchyType = row["HIERARCHY_TYPE"].ToString();
                    bool isLastRecord = sequence.Rows[sequence.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString().ToInt32() == seq;

                    if (hierarchyType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || hierarchyType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
                    {
                        bool isHierarchyTypeHOD = hierarchyType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD;
                        // A dictionary already on the model is reused as-is, even when this step's
                        // HOD flag would fetch a different chain; it is fetched only when empty.
                        model.SupervisorDictionary = model.SupervisorDictionary.Count == 0 ? GetLevelByEmployeeSupervisors(model, command, isHierarchyTypeHOD) : model.SupervisorDictionary;
                        if (model.SupervisorDictionary.Any())
                        {
                            foreach (var item in model.SupervisorDictionary)
                            {
                                // Only the current approver's row is active; all rows start with
                                // IS_REQUEST_APPROVED 'N'.
                                string isSupervisorActive = item.Value == model.TO_EMPLOYEE_ID ? "Y" : "N";
                                if (!SupervisorsList.Contains(item.Value.ToString()))
                                {
                                    sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                                    sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY," + DateNow + ",:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Leave')";

                                    // EMP_LEVEL is the dictionary key (the CONNECT BY level as
                                    // text) and SUPERVISOR_ID is the value; every row of this step
                                    // carries the same sequence number.
                                    ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LEAV_REQ_ID, item.Value, item.Key, isSupervisorActive, seq), command);
                                    SupervisorsList.Add(item.Value.ToString());
                                }
                            }
                        }
                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_POSITION)
                    {
                        string position = row["POSITION"].ToString();
                        DataTable empDT = GetEmployeeByPositionId(model.ORG_ID, position, command);
                        // Throws, and so abandons the whole transaction, when no one holds the
                        // position.
                        if (empDT.Rows.Count == 0)
                            throw new CustomException("No employee found for position in sequence hierarchy.");

                        // Runs the position query again and takes its first row's EMPLOYEEID.
                        string id = GetEmployeeByPositionId(model.ORG_ID, position, command)?.Rows[0]["EMPLOYEEID"]?.ToString();
                        // Compared as text, so the ids must format identically.
                        string isSupervisorActive = id == model.TO_EMPLOYEE_ID.ToString() ? "Y" : "N";
                        if (!SupervisorsList.Contains(id))
                        {
                            sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                            sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY," + DateNow + ",:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Leave')";
                            
                            // Position and employee steps store EMP_LEVEL 0. The supervisor-level
                            // update below excludes those rows through NVL(EMP_LEVEL,0)<>0.
                            ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LEAV_REQ_ID, id, 0, isSupervisorActive, seq), command);
                            SupervisorsList.Add(id);
                        }
                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                    {
                        string employeeId = row["EMPLOYEE_NAME"].ToString();

                        string isSupervisorActive = employeeId == model.TO_EMPLOYEE_ID.ToString() ? "Y" : "N";
                        if (!SupervisorsList.Contains(employeeId))
                        {
                            sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                            sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY," + DateNow + ",:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Leave')";
                            ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LEAV_REQ_ID, employeeId, 0, isSupervisorActive, seq), command);
                            SupervisorsList.Add(employeeId);
                        }
                    }
                }
            }

            // The branch depends on the first step's type stored on the model, not on each row.
            // Rows with a nonzero level below CURRENT_HIERARCHY_LEVEL+1, or with a sequence before
            // the current approver's row, are marked approved. For example, a level of 2 binds 3,
            // so rows at levels 1 and 2 are marked.
            if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
            {
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and NVL(EMP_LEVEL,0)<>0 and (NVL(EMP_LEVEL,0)<:EMP_LEVEL or NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID=:SUPERVISOR_ID AND ORG_ID=:ORG_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Leave' )) ";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LEAV_REQ_ID),
                    new OracleParameter("EMP_LEVEL", model.CURRENT_HIERARCHY_LEVEL + 1),
                    new OracleParameter("SUPERVISOR_ID", model.TO_EMPLOYEE_ID)
                }, command);
            }
            else if (isFromLastSequence)
            {
                // Marks every 'Leave' row of the request approved.
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Leave' ";
                ExecuteDML(sql, GetRequestParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LEAV_REQ_ID), command);
            }
            else
            {
                // Marks the rows whose sequence comes before the current approver's row. If the
                // approver has no row, the subquery yields NULL, the comparison is never true, and
                // nothing changes.
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID=:SUPERVISOR_ID AND ORG_ID=:ORG_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Leave') ";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LEAV_REQ_ID),
                    new OracleParameter("SUPERVISOR_ID", model.TO_EMPLOYEE_ID)
                }, command);
            }
        }

        /// <summary>
        /// Loan version of InsertEmployeeSupervisors using HIERARCHY_MODE 'Loan', with LOAN_REQ_ID
        /// bound as LEAVE_REQUEST_ID. Unlike the leave version it does not skip repeats, so an
        /// approver listed in several steps gets a row for each. It also writes '' for
        /// LAST_UPDATE_DATE, which Oracle stores as NULL.
        /// </summary>
        public void InsertEmployeeSupervisorsforLoan(LoanRequestModel model, DataTable sequence, OracleCommand command, bool isFromLastSequence = false)
        {
            string sql = "delete from HCM.EMPLOYEE_LEVEL_SUPERVISORS_T WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan' ";
            ExecuteDML(sql, GetRequestParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LOAN_REQ_ID), command);

            if (sequence?.Rows.Count > 0)
            {
                foreach (DataRow row in sequence.Rows)
                {
                    int seq = row["HIERARCHY_SEQUENCE"].ToString().ToInt32();
                    string hierarchyType = row["HIERARCHY_TYPE"].ToString();
                    bool isLastRecord = sequence.Rows[sequence.Rows.Count - 1]["HIERARCHY_SEQUENCE"].ToString().ToInt32() == seq;

                    if (hierarchyType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || hierarchyType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
                    {
                        bool isHierarchyTypeHOD = hierarchyType == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD;
                        // Same rule as the leave version: an existing dictionary is reused and is
                        // fetched only when empty.
                        model.SupervisorDictionary = model.SupervisorDictionary.Count == 0 ? GetLevelByEmployeeSupervisorsforLoan(model, command, isHierarchyTypeHOD) : model.SupervisorDictionary;
                        if (model.SupervisorDictionary.Any())
                        {
                            foreach (var item in model.SupervisorDictionary)
                            {
                                string isSupervisorActive = item.Value == model.TO_EMPLOYEE_ID ? "Y" : "N";
                                {
                                    sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                                    sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY,'',:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Loan')";
                                    ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LOAN_REQ_ID, item.Value, item.Key, isSupervisorActive, seq), command);
                                }
                            }
                        }
                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_POSITION)
                    {
                        string position = row["POSITION"].ToString();
                        // Throws when no one holds the position, which aborts the loan
                        // transaction.
                        DataTable empDT = GetEmployeeByPositionId(model.ORG_ID, position, command);
                        if (empDT.Rows.Count == 0)
                            throw new CustomException("No employee found for position in sequence hierarchy.");

                        // Takes the first open assignment's EMPLOYEEID from a second run of the
                        // same query.
                        string id = GetEmployeeByPositionId(model.ORG_ID, position, command)?.Rows[0]["EMPLOYEEID"]?.ToString();
                        string isSupervisorActive = id == model.TO_EMPLOYEE_ID.ToString() ? "Y" : "N";
                        sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                        sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY,'',:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Loan')";
                        // Position steps store EMP_LEVEL 0, so the supervisor-level update below
                        // leaves them alone.
                        ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LOAN_REQ_ID, id, 0, isSupervisorActive, seq), command);

                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                    {
                        // EMPLOYEE_NAME is read as an employee id.
                        string employeeId = row["EMPLOYEE_NAME"].ToString();

                        string isSupervisorActive = employeeId == model.TO_EMPLOYEE_ID.ToString() ? "Y" : "N";
                        sql = "insert into HCM.EMPLOYEE_LEVEL_SUPERVISORS_T(ORG_ID,EMPLOYEE_ID,LEAVE_REQUEST_ID,SUPERVISOR_ID,EMP_LEVEL,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,IS_SUPERVISOR_ACTIVE,IS_REQUEST_APPROVED,HIERARCHY_TYPE,CURRENT_SEQUENCE,HIERARCHY_MODE) VALUES";
                        sql += "(:ORG_ID,:EMPLOYEE_ID,:LEAVE_REQUEST_ID,:SUPERVISOR_ID,:EMP_LEVEL,:CREATED_BY," + DateNow + ",:CREATED_BY,'',:IS_SUPERVISOR_ACTIVE,'N','',:CURRENT_SEQUENCE,'Loan')";
                        ExecuteDML(sql, GetSupervisorParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LOAN_REQ_ID, employeeId, 0, isSupervisorActive, seq), command);
                    }
                }
            }

            // Same approval marking as for leave, restricted to 'Loan' rows and keyed on
            // LOAN_REQ_ID.
            if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL || model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD)
            {
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and NVL(EMP_LEVEL,0)<>0 and (NVL(EMP_LEVEL,0)<:EMP_LEVEL or NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID=:SUPERVISOR_ID AND ORG_ID=:ORG_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan')) ";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LOAN_REQ_ID),
                    new OracleParameter("EMP_LEVEL", model.CURRENT_HIERARCHY_LEVEL + 1),
                    new OracleParameter("SUPERVISOR_ID", model.TO_EMPLOYEE_ID)
                }, command);
            }
            else if (isFromLastSequence)
            {
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan'  ";
                ExecuteDML(sql, GetRequestParameters(model.ORG_ID, model.EMPLOYEE_ID, model.LOAN_REQ_ID), command);
            }
            else
            {
                sql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_REQUEST_APPROVED='Y' WHERE org_id=:ORG_ID and employee_id=:EMPLOYEE_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and NVL(CURRENT_SEQUENCE,0)<(select CURRENT_SEQUENCE from EMPLOYEE_LEVEL_SUPERVISORS_T WHERE SUPERVISOR_ID=:SUPERVISOR_ID AND ORG_ID=:ORG_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan' )  ";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LOAN_REQ_ID),
                    new OracleParameter("SUPERVISOR_ID", model.TO_EMPLOYEE_ID)
                }, command);
            }
        }
        /// <summary>
        /// Blocks back-to-back leave. LM_LEAVETYPE_T.CONSECUTIVE for the requested type holds a
        /// comma-separated list of leave type ids. If any request of a listed type in SAV, APRV or
        /// PA status ends on the day before this request starts, it throws CustomException. A
        /// CONSECUTIVE of 0, or no leave-type row, means no check.
        /// </summary>
        public void CheckConsecutiveLeave(LeaveRequestModel model)
        {
            string sql2 = "";
            string ABS_TYPE = model.ABS_TYPE;
            string ORG_ID = model.ORG_ID;
            string EMPLOYEE_ID = model.EMPLOYEE_ID;
            string START_DATE = model.START_DATE;
            CultureInfo enUS = new CultureInfo("en-US");
            // START_DATE must be dd/MM/yyyy text; .Value throws InvalidOperationException when the
            // parse yields nothing.
            DateTime date = START_DATE.ToDateTime("dd/MM/yyyy").Value;
            // The day before the start, as text. A start on the 1st of a month looks for requests
            // ending on the last day of the previous month.
            string oneDayBeforeDate = date.AddDays(-1).ToString("dd/MM/yyyy");

            sql2 = " select  nvl(CONSECUTIVE,0) CONSECUTIVE ";
            sql2 += " from LM_LEAVETYPE_T ";
            sql2 +=  "where ORG_ID=:ORG_ID and LEAVETYPE_ID=:LEAVETYPE_ID";

            OracleParameter[] leaveTypeParams =
            {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("LEAVETYPE_ID", ABS_TYPE)
            };
            System.Data.DataTable dtsql2 = DB.ExecuteQuery(sql2, leaveTypeParams);
            System.Data.DataRow rw = dtsql2.Rows.Count > 0 ? dtsql2.Rows[0] : null;

            if (dtsql2.Rows.Count > 0 && rw["CONSECUTIVE"].ToString() != "0")
            {
                string allLeaveTypes = rw["CONSECUTIVE"].ToString();
                // Entries are used exactly as split, with no trimming. For example, "2,5" checks
                // types "2" and "5".
                string[] eachLeaveType = allLeaveTypes.Split(',');
                for (int i = 0; i < eachLeaveType.Length; i++)
                {


                string sql3 = " select * ";
                sql3 += " from LEAVE_REQUEST_T ";
                // Compares the TO_CHAR of END_DATE with the text built above, so
                // DateFormats.DD_MM_YYYY must produce the same dd/MM/yyyy shape.
                sql3 +=  "where ORG_ID=:ORG_ID and EMPLOYEE_ID=:EMPLOYEE_ID and ABS_TYPE=:ABS_TYPE and  TO_CHAR(END_DATE,'" + DateFormats.DD_MM_YYYY + "')=:END_DATE and (APROVAL_STATUS='SAV' OR APROVAL_STATUS='APRV' OR APROVAL_STATUS='PA')";

                OracleParameter[] leaveParams =
                {
                    new OracleParameter("ORG_ID", ORG_ID),
                    new OracleParameter("EMPLOYEE_ID", EMPLOYEE_ID),
                    new OracleParameter("ABS_TYPE", eachLeaveType[i]),
                    new OracleParameter("END_DATE", oneDayBeforeDate)
                };

                // One query per listed type; the first match throws.
                System.Data.DataTable dtsql3 = DB.ExecuteQuery(sql3, leaveParams);
                if (dtsql3.Rows.Count > 0 )
                {
                    throw new CustomException("You Cannot Apply These Types Of Leave Together,Please Contact Admin.");
                }
                }
            }




        }

        /// <summary>
        /// Highest NOTIFICATION_ID for the org, or 0 when there is none. Callers add their own
        /// offset. Passing a command makes the read see rows written earlier in that transaction.
        /// </summary>
        public int GetMaxInvestigatorId(LeaveRequestModel model, OracleCommand command = null)
        {
            string sql = "select " + DBSyntax.IsNull("max(NOTIFICATION_ID)", "0") + " from LM_NOTIFICATIONS_T";
            sql += " where ORG_ID=:ORG_ID ";

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            DataTable dataTable2 = command == null ? DB.ExecuteQuery(sql, queryParams) : DB.ExecuteQuery(sql, queryParams, command);

            // The value is converted through its text form.
            int selectedId = Convert.ToInt32(dataTable2.Rows[0][0].ToString());
            return selectedId;
        }

        /// <summary>
        /// Same read as GetMaxInvestigatorId; the loan model supplies only ORG_ID.
        /// </summary>
        public int GetMaxInvestigatorIdForLoan(LoanRequestModel model, OracleCommand command = null)
        {
            string sql = "select " + DBSyntax.IsNull("max(NOTIFICATION_ID)", "0") + " from LM_NOTIFICATIONS_T";
            sql += " where ORG_ID=:ORG_ID ";

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            DataTable dataTable2 = command == null ? DB.ExecuteQuery(sql, queryParams) : DB.ExecuteQuery(sql, queryParams, command);

            int selectedId = Convert.ToInt32(dataTable2.Rows[0][0].ToString());
            return selectedId;
        }

        /// <summary>
        /// Returns the SUPERVISORNO of the first Assignments row for the employee; the query has no
        /// ORDER BY. It throws CustomException when there is no row or when that value is null.
        /// </summary>
        public int GetToEmployeeId(LeaveRequestModel model)
        {
            string sql = "select SUPERVISORNO from Assignments tk";
            sql +=" where ORG_ID=:ORG_ID and tk.EMPLOYEEID=:EMPLOYEE_ID ";

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID)
            };
            DataTable dt = DB.ExecuteQuery(sql, queryParams);

            if (dt.Rows.Count == 0)
                throw new CustomException("Can not submit leave request. No supervisor found.");

            if (dt.Rows[0][0] != DBNull.Value)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
            {
                throw new CustomException("Can not submit leave request. No supervisor found.");
            }
        }

        /// <summary>
        /// H_LEVEL for the leave type of the stored request, or 0 when there is none. The subquery
        /// reads LEAVE_REQUEST_T, so the request row must already exist; only the first matching
        /// hierarchy row is used.
        /// </summary>
        public int GetHierarchyLevel(LeaveRequestModel model, OracleCommand command)
        {
            int hierarchyLevel = 0;
            string sql = "select nvl(H_LEVEL,0) from LM_HIERARCHY_T where org_id=:ORG_ID and LEAVE_TYPE=(SELECT ABS_TYPE from LEAVE_REQUEST_T WHERE ORG_ID=:REQ_ORG_ID AND LEAV_REQ_ID=:LEAV_REQ_ID)";
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("REQ_ORG_ID", model.ORG_ID),
                new OracleParameter("LEAV_REQ_ID", model.LEAV_REQ_ID)
            };
            DataTable dt = DB.ExecuteQuery(sql, queryParams, command);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    hierarchyLevel = dt.Rows[0][0].ToString().ToInt32();
            }

            return hierarchyLevel;
        }

        /// <summary>
        /// Walks the supervisor tree upward from the employee's own assignment. Level 1 is the
        /// direct supervisor, level 2 that person's supervisor, and so on, and NOCYCLE stops at
        /// loops. The result maps the level as text to the supervisor's id, without the employee
        /// themself. If the employee has two assignments, two rows share level 1, and
        /// Dictionary.Add throws ArgumentException on the repeated key.
        /// </summary>
        public Dictionary<string,int> GetLevelByEmployeeSupervisors(LeaveRequestModel model, OracleCommand command, bool isHierarchyTypeHOD =false)
        {
            int hierarchyLevel =  GetHierarchyLevel(model, command);
          

            StringBuilder query = new StringBuilder("SELECT level,U.EMPLOYEEID,U.FIRSTNAME,U.LASTNAME FROM ");
            query.Append("(SELECT * FROM Assignments) T, EMPLOYEE U WHERE T.SUPERVISORNO=U.EMPLOYEEID ");
            // The org filter applies only to the starting row; higher levels follow SUPERVISORNO
            // links whatever their org.
            query.Append("START WITH T.EMPLOYEEID=:EMPLOYEE_ID AND T.ORG_ID= :ORG_ID");
            query.Append(" CONNECT BY NOCYCLE PRIOR T.SUPERVISORNO=T.EMPLOYEEID ");

            
                // For the HOD walk every level is fetched and cut later at the first HOD.
                // Otherwise LEVEL<=n joins the CONNECT BY condition, and start rows are returned
                // regardless, so a level of 0 or 1 still yields the direct supervisor.
                if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD || isHierarchyTypeHOD)
                    query.Append(" ORDER BY LEVEL");
                else
                    query.Append(string.Format(" AND LEVEL<={0} ORDER BY LEVEL", hierarchyLevel));

            OracleParameter[] queryParams =
            {
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            DataTable dt = DB.ExecuteQuery(query.ToString(), queryParams, command);

            // Throws CustomException when the employee has no assignment with a supervisor.
            if (dt.Rows.Count == 0)
                throw new CustomException("No supervisor found.");

            Dictionary<string, int> dict = new Dictionary<string, int>();

                if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD || isHierarchyTypeHOD)
                {
                    dict = GetSupervisorIdFromEmployeeIDs(dt, model.ORG_ID, command);
                }
                else
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Rows with a null employee id are skipped in the level-limited case only.
                        if (row[1] != DBNull.Value)
                        {
                            dict.Add(row[0].ToString(), row[1].ToString().ToInt32());
                        }
                    }
                }

                // Drops the employee's own id, which can appear when they are listed as their own
                // supervisor or sit in a loop.
                if (dict.Any())
                    dict = dict.Where(c => c.Value != model.EMPLOYEE_ID.ToInt32()).ToDictionary(c=>c.Key,c=>c.Value);

            return dict;
        }

        /// <summary>
        /// Copies rows in LEVEL order until it has added the first HOD, inclusive. If no one in the
        /// chain is an HOD, every row is kept. An empty table gives an empty dictionary.
        /// </summary>
        public Dictionary<string, int> GetSupervisorIdFromEmployeeIDs(DataTable employeeDataTable, string orgId, OracleCommand command)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();

            if (employeeDataTable.Rows.Count == 0)
                return dict;
            else
            {
                foreach (DataRow row in employeeDataTable.Rows)
                {
                    dict.Add(row[0].ToString(), row[1].ToString().ToInt32());
                    // Checked after adding, so the HOD is part of the chain.
                    if (IsHOD(orgId, row[1].ToString(), command))
                    {
                        break;
                    }
                }
                return dict;
            }
        }

        /// <summary>
        /// True when any assignment of the employee is on a position flagged HOD='1'. The filter on
        /// p.HOD makes the left join behave as an inner join.
        /// </summary>
        public bool IsHOD(string orgId, string employeeId, OracleCommand command)
        {
            StringBuilder query = new StringBuilder(@"select * from Assignments a left join POSITION p on a.org_id=p.org_id and a.organizationid=p.organizationid and a.positionid=p.positionId ");
            query.Append(" where a.org_id=:ORG_ID and a.employeeid=:EMPLOYEE_ID and p.HOD='1' ");

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", orgId),
                new OracleParameter("EMPLOYEE_ID", employeeId)
            };
            return DB.ExecuteQuery(query.ToString(), queryParams, command).Rows.Count > 0 ;
        }

        /// <summary>
        /// Submits an existing loan request, keyed by LOAN_REQ_ID, for approval. It first refuses
        /// when the employee's latest loan is PA or APRV and its PAY_BACK_DATE has not passed.
        /// Then, in one transaction, it follows the same steps as SaveCustomData using the loan
        /// hierarchy, the loan dates and NotifySupervisorOfLoanRequest.
        /// </summary>
        public void SubmitLoanRequestData(LoanRequestModel model)
        {
            string sqlempcheck = " select  to_char(PAY_BACK_DATE,'dd/MM/yyyy') PAY_BACK_DATE,APROVAL_STATUS ";
            sqlempcheck += " from HCM.LOAN_REQUEST_T ";
            sqlempcheck += " where ORG_ID=:ORG_ID and EMPLOYEE_ID=:EMPLOYEE_ID ";
            // Only the newest request, the one with the highest LOAN_REQ_ID, is checked.
            sqlempcheck +=" ORDER  BY LOAN_REQ_ID DESC  ";

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID)
            };
            DataTable dt2 = DB.ExecuteQuery(sqlempcheck, queryParams);

            DataRow rw2 = dt2.Rows.Count > 0 ? dt2.Rows[0] : null;

            if(dt2.Rows.Count>0 && (rw2["APROVAL_STATUS"].ToString()=="PA" || rw2["APROVAL_STATUS"].ToString()=="APRV"))
            {

                string todaysDate = rw2["PAY_BACK_DATE"].ToString();
                DateTime payBackDate = todaysDate.ToDateTime("dd/MM/yyyy").Value;
                // Inclusive: a pay-back date of today still blocks, and the day after it is
                // allowed.
                if (DateTime.Today <= payBackDate)
                {
                    throw new CustomException("Cannot Apply Another Loan Request before the end of all Installment of previous Loan Request.");
                }
            }

            List<int> list1 = new List<int>();

            int ToEmployeeID = 0;
            string sql1 = "";


            string sql2 = "";

            int serial_code = -1;
            int serial_code2 = -1;
            string ActionValue = "SUBMIT";
            string approvalStatus = "PA";


            model.EMPLOYEENAME = GetEmployeeFullName(model.ORG_ID);

            TransactionHandler tran = new TransactionHandler();

            var transactionBody = new TransactionHandler.TransactionBody(delegate (OracleCommand command)
            {

                // Read without the transaction's command; an org max of 100 gives the requester
                // notice 101 and the approver notice 103.
                serial_code = GetMaxInvestigatorIdForLoan(model,null) + 1;
                serial_code2 = serial_code + 1;
                // Kept for its check: it throws when there is no supervisor. The approver used
                // comes from the dictionary.
                ToEmployeeID = GetToEmployeeIdForLoan(model);

                DataTable sequence = GetSequanceWiseHierarchyForLoan(model, command);
                string hierarchyType = sequence.Rows.Count>0 ? sequence.Rows[0]["HIERARCHY_TYPE"].ToString() : string.Empty;
                model.CURRENT_HIERARCHY_TYPE = hierarchyType;
                // No HOD flag is passed, so the walk type follows the CURRENT_HIERARCHY_TYPE set
                // just above.
                model.SupervisorDictionary = GetLevelByEmployeeSupervisorsforLoan(model, command);
                model.APROVAL_STATUS = approvalStatus;
                model.ACTION_VALUE = ActionValue;

                // Keeps the first pair enumerated. An empty dictionary makes Aggregate throw
                // InvalidOperationException.
                var pair = model.SupervisorDictionary.Aggregate((l, r) => { return l; });
                model.TO_EMPLOYEE_ID = pair.Value;


                sql1 = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
                sql1 += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES(";
                sql1 += ":ORG_ID,:APPLC_ID,:EMPLOYEE_ID,:EMPLOYEENAME,:NOTIFICATION_ID,:ACTION_VALUE,:APPROV_STATUS,:EMPLOYEE_ID ";
                sql1 += ",:CREATED_BY";
                // Same requester notice as for leave, with APP_TYPE 'Loan Request' and the loan
                // start and pay-back dates.
                sql1 += "," + this.DateNow + "," + this.DateNow + ",to_date(:START_DATE,'" + DateFormats.DD_MM_YYYY + "'),to_date(:END_DATE,'" + DateFormats.DD_MM_YYYY + "'),'OP','INF',:SUBJECT,'Loan Request')";
                OracleParameter[] notificationParams =
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("APPLC_ID", model.LOAN_REQ_ID),
                    new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                    new OracleParameter("EMPLOYEENAME", model.EMPLOYEENAME),
                    new OracleParameter("NOTIFICATION_ID", serial_code),
                    new OracleParameter("ACTION_VALUE", ActionValue),
                    new OracleParameter("APPROV_STATUS", approvalStatus),
                    new OracleParameter("CREATED_BY", this.user),
                    new OracleParameter("START_DATE", model.LOAN_START_DATE),
                    new OracleParameter("END_DATE", model.PAY_BACK_DATE),
                    new OracleParameter("SUBJECT", "Your " + model.LOAN_TYPE_DESC + " Request has been submitted.")
                };
               

                sql2 = "update hcm.LOAN_REQUEST_T set";
                sql2 += " APROVAL_STATUS=:APROVAL_STATUS";
                // REMARKS is reset to a single space each time the loan is submitted.
                sql2 += ", REMARKS=' ' ";
                sql2 += ", LAST_UPDATED_BY=:LAST_UPDATED_BY";
                sql2 += ", LAST_UPDATE_DATE=" + this.DateNow;
               sql2 += " where ORG_ID=:ORG_ID and LOAN_REQ_ID= :LOAN_REQ_ID";
                OracleParameter[] updateParams =
                {
                    new OracleParameter("APROVAL_STATUS", approvalStatus),
                    new OracleParameter("LAST_UPDATED_BY", this.user),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("LOAN_REQ_ID", model.LOAN_REQ_ID)
                };

                ExecuteDML(sql2, updateParams, command);
                ExecuteDML(sql1, notificationParams, command);

                // Without configured loan steps, the request stays PA with only the requester's
                // notice.
                if (sequence != null & sequence.Rows.Count > 0)
                {
                    model.CURRENT_SEQUENCE = sequence.Rows[0]["HIERARCHY_SEQUENCE"].ToString().ToInt32();
                    string position = sequence.Rows[0]["POSITION"].ToString();

                    if (hierarchyType == ProjectGlobalValues.HIERARCHY_SUPERVISOR_LEVEL)
                    {
                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_POSITION)
                    {
                        // For position steps the approver is the first open holder of the
                        // position.
                        string id = GetEmployeeByPositionId(model.ORG_ID, position, command)?.Rows[0]["EMPLOYEEID"]?.ToString();
                        model.TO_EMPLOYEE_ID = id.ToInt32();
                    }
                    else if (hierarchyType == ProjectGlobalValues.HIERARCHY_EMPLOYEE)
                    {
                        string employeeId = sequence.Rows[0]["EMPLOYEE_NAME"].ToString();
                        model.TO_EMPLOYEE_ID = employeeId.ToInt32();
                    }

                    // Both run on the transaction's command.
                    InsertEmployeeSupervisorsforLoan(model, sequence, command);
                    NotifySupervisorOfLoanRequest(model, command);
                }

            });

            tran.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Inserts the 'ACT' notice to the approver on the caller's command. When a sequence is
        /// set, it also moves the active flag to the approver and stores CURRENT_SEQUENCE on the
        /// loan request. Unlike the leave version it has no skip flag and sends no email.
        /// </summary>
        public void NotifySupervisorOfLoanRequest(LoanRequestModel model, OracleCommand command)
        {
            int serial_code = -1;
            int serial_code2 = -1;
            string sql = string.Empty, strsql = string.Empty;

            // Counts the requester notice already inserted on this command; the new notice takes
            // that max plus two.
            serial_code = GetMaxInvestigatorIdForLoan(model, command) + 1;
            serial_code2 = serial_code + 1;

            sql = "insert into LM_NOTIFICATIONS_T (ORG_ID,APPLC_ID,TO_EMPLOYEEID,EMPLOYEENAME,NOTIFICATION_ID,ACTION,APPROV_STATUS,FROM_EMPLOYEEID";
            sql += ",CREATED_BY,CREATION_DATE,ACTION_DATE,BEGIN_DATE,END_DATE,STATUS,NOTF_TYPEID,SUBJECT,APP_TYPE) VALUES";
            sql += "(:ORG_ID,:APPLC_ID,:TO_EMPLOYEE_ID,:EMPLOYEENAME,:NOTIFICATION_ID,:ACTION_VALUE,:APPROV_STATUS,:EMPLOYEE_ID ";
            sql += ",:CREATED_BY";
            sql += "," + this.DateNow + "," + this.DateNow + ",to_date(:START_DATE,'" + DateFormats.DD_MM_YYYY + "'),to_date(:END_DATE,'" + DateFormats.DD_MM_YYYY + "'),'OP','ACT',:SUBJECT,'Loan Request')";

            ExecuteDML(sql, new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("APPLC_ID", model.LOAN_REQ_ID),
                new OracleParameter("TO_EMPLOYEE_ID", model.TO_EMPLOYEE_ID),
                new OracleParameter("EMPLOYEENAME", model.EMPLOYEENAME),
                new OracleParameter("NOTIFICATION_ID", serial_code2),
                new OracleParameter("ACTION_VALUE", model.ACTION_VALUE),
                new OracleParameter("APPROV_STATUS", model.APROVAL_STATUS),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                new OracleParameter("CREATED_BY", this.user),
                new OracleParameter("START_DATE", model.LOAN_START_DATE),
                new OracleParameter("END_DATE", model.PAY_BACK_DATE),
                new OracleParameter("SUBJECT", model.LOAN_TYPE_DESC + " Request from " + model.EMPLOYEENAME)
            }, command);


            if (model.CURRENT_SEQUENCE != 0)
            {
                // Clears the active flag on every 'Loan' row of the request. This must run before
                // the next update, or more than one row could stay active.
                strsql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_SUPERVISOR_ACTIVE='N' WHERE org_id=:ORG_ID  AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan' ";
                ExecuteDML(strsql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LOAN_REQ_ID)
                }, command);

                // Sets the current approver's rows active again.
                strsql = "update HCM.EMPLOYEE_LEVEL_SUPERVISORS_T set IS_SUPERVISOR_ACTIVE='Y' WHERE org_id=:ORG_ID and SUPERVISOR_ID=:SUPERVISOR_ID AND LEAVE_REQUEST_ID=:LEAVE_REQUEST_ID and HIERARCHY_MODE='Loan' ";
                ExecuteDML(strsql, new OracleParameter[]
                {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("SUPERVISOR_ID", model.TO_EMPLOYEE_ID),
                    new OracleParameter("LEAVE_REQUEST_ID", model.LOAN_REQ_ID)
                }, command);


                sql = "update hcm.LOAN_REQUEST_T  set CURRENT_SEQUENCE=:CURRENT_SEQUENCE where ORG_ID=:ORG_ID and LOAN_REQ_ID=:LOAN_REQ_ID";
                ExecuteDML(sql, new OracleParameter[]
                {
                    new OracleParameter("CURRENT_SEQUENCE", model.CURRENT_SEQUENCE),
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("LOAN_REQ_ID", model.LOAN_REQ_ID)
                }, command);
            }
        }
        /// <summary>
        /// Loan steps are configured under LEAVE_TYPE 'Loan' with HIERARCHY_MODE 'Loan_Hierarchy',
        /// ordered by sequence.
        /// </summary>
        public DataTable GetSequanceWiseHierarchyForLoan(LoanRequestModel model, OracleCommand command)
        {
            string sql = "select * from LM_HIERARCHY_T where ORG_ID=:ORG_ID AND LEAVE_TYPE=:LEAVE_TYPE and HIERARCHY_MODE=:HIERARCHY_MODE order by HIERARCHY_SEQUENCE";
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("LEAVE_TYPE", "Loan"),
                new OracleParameter("HIERARCHY_MODE", "Loan_Hierarchy"),
            };

            DataTable dt = DB.ExecuteQuery(sql, queryParams, command);

            return dt;
        }
        /// <summary>
        /// Same supervisor check as GetToEmployeeId, with loan wording in the exceptions.
        /// </summary>
        public int GetToEmployeeIdForLoan(LoanRequestModel model)
        {
            string sql = "select SUPERVISORNO from Assignments tk";
            sql += " where ORG_ID=:ORG_ID and tk.EMPLOYEEID=:EMPLOYEE_ID ";

            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID)
            };
            DataTable dt = DB.ExecuteQuery(sql, queryParams);

            if (dt.Rows.Count == 0)
                throw new CustomException("Can not submit loan request. No supervisor found.");

            if (dt.Rows[0][0] != DBNull.Value)
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            else
            {
                throw new CustomException("Can not submit loan request. No supervisor found.");
            }
        }

        /// <summary>
        /// Reads H_LEVEL from the first 'Loan' hierarchy row with HIERARCHY_TYPE 'SL' and does not
        /// depend on the request. It returns 0 when there is no row or the value is null.
        /// </summary>
        public int GetHierarchyLevelForLoan(LoanRequestModel model, OracleCommand command)
        {
            int hierarchyLevel = 0;
            string sql = "select nvl(H_LEVEL,0) from LM_HIERARCHY_T where org_id=:ORG_ID and LEAVE_TYPE='Loan' and HIERARCHY_TYPE='SL' ";
            OracleParameter[] queryParams =
            {
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            DataTable dt = DB.ExecuteQuery(sql, queryParams, command);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0] != DBNull.Value)
                    hierarchyLevel = dt.Rows[0][0].ToString().ToInt32();
            }

            return hierarchyLevel;
        }

        /// <summary>
        /// Loan version of GetLevelByEmployeeSupervisors. Level-limited walks also get rownum=1 in
        /// the CONNECT BY condition. Results map the level as text to the supervisor id, with the
        /// employee removed.
        /// </summary>
        public Dictionary<string,int> GetLevelByEmployeeSupervisorsforLoan(LoanRequestModel model, OracleCommand command, bool isHierarchyTypeHOD = false)
        {
            int hierarchyLevel = GetHierarchyLevelForLoan(model, command);
           

            StringBuilder query = new StringBuilder("SELECT level,U.EMPLOYEEID,U.FIRSTNAME,U.LASTNAME FROM ");
            query.Append("(SELECT * FROM Assignments) T, EMPLOYEE U WHERE T.SUPERVISORNO=U.EMPLOYEEID ");
            query.Append("START WITH T.EMPLOYEEID=:EMPLOYEE_ID AND T.ORG_ID= :ORG_ID");
            query.Append(" CONNECT BY NOCYCLE PRIOR T.SUPERVISORNO=T.EMPLOYEEID ");
            

            // The HOD walk fetches every level; otherwise LEVEL<=n and rownum=1 are added to the
            // CONNECT BY condition.
            if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD || isHierarchyTypeHOD)
                query.Append(" ORDER BY LEVEL");
            else
                 query.Append(string.Format(" AND LEVEL<={0} AND rownum=1 ORDER BY LEVEL", hierarchyLevel));

            OracleParameter[] queryParams =
            {
                new OracleParameter("EMPLOYEE_ID", model.EMPLOYEE_ID),
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            DataTable dt = DB.ExecuteQuery(query.ToString(), queryParams, command);

            // Throws CustomException when no supervisor row is found.
            if (dt.Rows.Count == 0)
                throw new CustomException("No supervisor found.");

            Dictionary<string, int> dict = new Dictionary<string, int>();

            if (model.CURRENT_HIERARCHY_TYPE == ProjectGlobalValues.HIERARCHY_UPTO_SUPERVISOR_HOD || isHierarchyTypeHOD)
            {
                dict = GetSupervisorIdFromEmployeeIDs(dt, model.ORG_ID, command);
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row[1] != DBNull.Value)
                    {
                        dict.Add(row[0].ToString(), row[1].ToString().ToInt32());
                    }
                }
            }

            // Removes the employee's own id from the chain before it is returned.
            if (dict.Any())
                dict = dict.Where(c => c.Value != model.EMPLOYEE_ID.ToInt32()).ToDictionary(c => c.Key, c => c.Value);

            return dict;
        }

    }
}
