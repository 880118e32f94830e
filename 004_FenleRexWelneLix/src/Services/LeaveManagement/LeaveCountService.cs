/*
 * Reads leave reference data, balances and request history for an organisation from Oracle, and
 * works out how many days of a leave type the signed-in user may take. Every query is built as SQL
 * text with bound OracleParameters and run through DB.ExecuteQuery, which returns a DataTable. The
 * methods that act for the current user first call GetEmployeeId, which maps the login name to an
 * employee through matching email addresses, and then ignore any employee id on the model.
 * GetRemainingCount chains three lookups (employee dates, leave type rules, active policy mapping)
 * and then picks a rule by leave type id, using CalculateMonths for prorating.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.LeaveManagement;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace FenleRex.WelneLix.Services.LeaveManagement
{
    /// <summary>
    /// Keeps no fields, so every method depends only on its arguments, the database and the
    /// signed-in user name.
    /// </summary>
    public class LeaveCountService
    {
        /// <summary>
        /// Returns all columns of every leave type of model.ORG_ID, with NAME listed first; an
        /// organisation with no types yields an empty table rather than an error.
        /// </summary>
        public DataTable GetLeaveTypes(LeaveCountModel model)
        {
            StringBuilder sqlSB = new StringBuilder(" select a.NAME  ,a.* from lm_leavetype_t a ");
            sqlSB.Append("where a.org_id=:ORG_ID ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Only the id and name of each exception type are returned, filtered to model.ORG_ID.
        /// </summary>
        public DataTable GetExceptionTypes(LeaveCountModel model)
        {
            StringBuilder sqlSB = new StringBuilder("select a.EXCP_ID  ,a.EXCEPTION_NAME from Exception_T a ");
            sqlSB.Append(" where a.org_id=:ORG_ID ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns the first column of the first matching row as text; a database NULL gender
        /// becomes an empty string through DBNull.ToString, while no row at all throws
        /// CustomException.
        /// </summary>
        public string GetGenderOfEmployee(string ORG_ID, string EmployeeID)
        {
            // A null or empty id is replaced by "0" so that a value is always bound for
            // EMPLOYEEID.
            if (string.IsNullOrEmpty(EmployeeID)) EmployeeID = "0";
            StringBuilder sqlSB = new StringBuilder("select a.Gender");
            sqlSB.Append("  from Employee a");
            sqlSB.Append(" WHERE a.ORG_ID=:ORG_ID and a.EmployeeID=:EMPLOYEEID");
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("EMPLOYEEID", EmployeeID)
            };
            DataTable tk1 = DB.ExecuteQuery(sqlSB.ToString(), parameters);
            if (tk1.Rows.Count == 0)
                throw new CustomException("Employee Gender Not Saved.");

            return tk1.Rows[0][0].ToString();
        }

        /// <summary>
        /// Finds the employee whose OFFICIALEMAIL equals the email of the sm_users_t row for the
        /// current user name; if several employees match, the first returned row wins, and no match
        /// throws CustomException.
        /// </summary>
        public string GetEmployeeId()
        {
            //get employee id
            StringBuilder sqlSB = new StringBuilder("select e.EMPLOYEEID  ");
            sqlSB.Append(" from employee e ");
            sqlSB.Append(" ,sm_users_t u  ");
            sqlSB.Append(" where u.email=e.OFFICIALEMAIL  ");
            sqlSB.Append(" and u.USERNAME=:USERNAME ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("USERNAME", UserGlobals.GetUserName())
            };
            var empIdTable = DB.ExecuteQuery(query, parameters);
            if (empIdTable.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");
            return empIdTable.Rows[0][0].ToString();
        }

        /// <summary>
        /// For each leave type, pairs the allotted count from lm_leavecount_t with the sum of
        /// approved durations whose start date falls in model.CURRENT_YEAR, which is compared with
        /// TO_CHAR(..., 'yyyy') and so must be four-digit year text.
        /// </summary>
        public DataTable GetLeaveBalance(LeaveCountModel model)
        {
            //get employee id
            var employeeId = GetEmployeeId();
            StringBuilder sqlSB = new StringBuilder("WITH leaves_count  AS (SELECT lr.ABS_TYPE, SUM (lr.DURATION) Availed  ");
            sqlSB.Append(" FROM Leave_Request_t lr  ");
            sqlSB.Append(" WHERE ORG_ID =:ORG_ID1  ");
            sqlSB.Append(" AND lr.EMPLOYEE_ID =:EMPLOYEE_ID1   ");
            sqlSB.Append(" AND TO_CHAR (lr.START_DATE, 'yyyy') = :CURRENT_YEAR1   ");
            // Only requests with APROVAL_STATUS 'APRV' add to Availed; pending or rejected
            // requests are left out, and a type with none shows 0 through NVL.
            sqlSB.Append(" AND lr.APROVAL_STATUS = 'APRV' GROUP BY lr.ABS_TYPE) ");
            sqlSB.Append(" SELECT a.LEAVE_TYPE, vhb.NAME, a.LEAVE_COUNT TotalCount,NVL (lc.Availed, 0) Availed  FROM lm_leavetype_t vhb ");
            sqlSB.Append(" LEFT OUTER JOIN lm_leavecount_t a ON (vhb.org_id = a.org_id AND a.LEAVE_TYPE = vhb.LEAVETYPE_ID) ");
            sqlSB.Append(" LEFT OUTER JOIN leaves_count lc  ON (vhb.LEAVETYPE_ID = lc.ABS_TYPE) ");
            // The WHERE filters columns of the outer-joined lm_leavecount_t, so a leave type
            // appears only when it has a count row for this employee and year.
            sqlSB.Append("  WHERE  ");
            sqlSB.Append(" a.ORG_ID=:ORG_ID2  ");
            sqlSB.Append(" AND a.EMPLOYEE_ID=:EMPLOYEE_ID2  ");
            sqlSB.Append(" AND a.LEAVE_YEAR=:CURRENT_YEAR2 ");
            var query = sqlSB.ToString();
            // The organisation, employee and year each appear in both the CTE and the outer query,
            // so each gets two separately named parameters, one per placeholder.
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID1", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID1", employeeId),
                new OracleParameter("CURRENT_YEAR1", model.CURRENT_YEAR),
                new OracleParameter("ORG_ID2", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID2", employeeId),
                new OracleParameter("CURRENT_YEAR2", model.CURRENT_YEAR)
            };
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns the SUPERVISORNO rows from Assignments for the current user; the table is empty
        /// when no assignment exists and can hold several rows.
        /// </summary>
        public DataTable GetMySupervisorID(LeaveCountModel model)
        {
            //get employee id
            var employeeId = GetEmployeeId();
            StringBuilder sqlSB = new StringBuilder("select SUPERVISORNO from Assignments  ");
            sqlSB.Append("  WHERE ORG_ID=:ORG_ID AND EMPLOYEEID=:EMPLOYEEID ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("EMPLOYEEID", employeeId)
            };
            return DB.ExecuteQuery(query, parameters);
        }
        /// <summary>
        /// Entitlement for model.LEAVETYPE_ID works as follows: type 1 is prorated by the months
        /// elapsed in the current year, types 5 and 6 need a service period since joining when the
        /// type's APPLICABILITY code calls for it, and any other type needs a confirmation date
        /// that has already passed. An unmet rule throws CustomException, and types 5 and 6 with
        /// another APPLICABILITY code return 0.
        /// </summary>
        public double GetRemainingCount(LeaveCountModel model)
        {
            // Initialize remaining count to 0
            double count = 0;

            // Get employee ID
            var employeeId = GetEmployeeId();

            // Execute query to retrieve employee data for validation
            var employeeParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("employeeId", employeeId)
            };
            var employeeQuery = new StringBuilder(" SELECT ");
            // Dates are formatted in the database and parsed back with "dd/MM/yyyy", which assumes
            // DateFormats.DD_MM_YYYY yields that same layout.
            employeeQuery.Append(" to_char(DATEOFJOINING,'").Append(DateFormats.DD_MM_YYYY).Append("') DATEOFJOINING, ");
            employeeQuery.Append(" to_char(CONFIRMATIONDATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CONFIRMATIONDATE ");
            employeeQuery.Append(" FROM employee ");
            employeeQuery.Append(" WHERE ORG_ID = :orgId AND EMPLOYEEID = :employeeId");
            var employeeData = DB.ExecuteQuery(employeeQuery.ToString(), employeeParams);

            // Check if employee data is found
            if (employeeData == null || employeeData.Rows.Count == 0)
            {
                throw new CustomException("Employee data not found.");
            }

            var employeeDataRow = employeeData.Rows[0];
            // The joining date is parsed before the leave type is examined, so it is read for
            // every type, not only the ones that use it.
            var dateOfJoining = employeeDataRow["DATEOFJOINING"].ToString().ToDateTime("dd/MM/yyyy").Value;

            // Execute query to retrieve leave type data for validation
            var leaveTypeParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("leaveTypeId", model.LEAVETYPE_ID)
            };
            var leaveTypeQuery = new StringBuilder(" SELECT APPLICABILITY, FREQUENCY ");
            leaveTypeQuery.Append(" FROM lm_leavetype_t  WHERE ORG_ID = :orgId AND LEAVETYPE_ID = :leaveTypeId ");
            var leaveTypeData = DB.ExecuteQuery(leaveTypeQuery.ToString(), leaveTypeParams);

            // Check if leave type data is found
            if (leaveTypeData == null || leaveTypeData.Rows.Count == 0)
            {
                throw new CustomException("Leave Type data not found.");
            }

            var leaveTypeDataRow = leaveTypeData.Rows[0];

            StringBuilder sqlLeavePolicyMappingSB = new StringBuilder(" SELECT a.POLICY_NAME, a.DESCRIPTION, b.* ");
            sqlLeavePolicyMappingSB.Append(" FROM HCM.LEAVE_POLICY_MAPPING_T b ");
            sqlLeavePolicyMappingSB.Append("  LEFT OUTER JOIN HCM.LEAVE_POLICY a  ");
            sqlLeavePolicyMappingSB.Append("  ON a.LEAVE_POLICY_ID = b.LEAVE_POLICY_ID AND a.ORG_ID = b.ORG_ID  ");
            // a.DATE_TO IS NULL keeps only mappings whose policy is still open; because it tests
            // the outer-joined policy table, mappings with no policy row are dropped too.
            sqlLeavePolicyMappingSB.Append("  WHERE b.ORG_ID = :orgId AND b.LEAVE_TYPE = :leaveTypeId AND a.DATE_TO IS NULL ");

            var leavePolicyMappingParams = new OracleParameter[]
            {
                new OracleParameter("orgId", model.ORG_ID),
                new OracleParameter("leaveTypeId", model.LEAVETYPE_ID)
            };

            var leavePolicyMappingData = DB.ExecuteQuery(sqlLeavePolicyMappingSB.ToString(), leavePolicyMappingParams);

            if (leavePolicyMappingData == null || leavePolicyMappingData.Rows.Count == 0)
            {
                throw new CustomException("Leave Policy/Mapping not found.");
            }

            // Only the first mapping row is used; when several open policies map the same type,
            // the row order decides, as the query has no ORDER BY.
            var leavePolicyMappingDataRow = leavePolicyMappingData.Rows[0];

            // LEAVE_COUNT must be whole-number text; Convert.ToInt32 throws FormatException on a
            // decimal or empty value.
            int leaveCount = Convert.ToInt32(leavePolicyMappingDataRow["LEAVE_COUNT"].ToString());

            if (model.LEAVETYPE_ID == "1")
            {
                // Counting from 1 January, CalculateMonths returns the current month number,
                // because every end day is at least 1. Example: LEAVE_COUNT 14 in March gives
                // months 3, and 14/12*3 = 3.5 is rounded up to 4.
                int months = CalculateMonths(new DateTime(DateTime.Now.Year, 1, 1), DateTime.Now);
                count = Math.Ceiling(((double)leaveCount / 12) * months);
            }
            else if (model.LEAVETYPE_ID == "5")
            {
                DateTime next9months = dateOfJoining.AddMonths(9);
                // The nine-month service check runs only for the ANMDOJ applicability; with any
                // other code, count stays 0.
                if (leaveTypeDataRow["APPLICABILITY"].ToString() == "ANMDOJ")
                {
                    // The check compares against today's date with <, so the leave becomes
                    // available on the exact day nine months after joining.
                    if (DateTime.Today < next9months)
                    {
                        throw new CustomException("Cannot Apply Maternity Leave Request. You have not completed 9 months from the date of joining yet.");
                    }
                    count = leaveCount;
                }
            }
            else if (model.LEAVETYPE_ID == "6")
            {
                DateTime next3Years = dateOfJoining.AddYears(3);
                // The three-year check runs only for the ATYDOJ applicability; the leave is
                // allowed from the third anniversary of joining onward, and with any other code
                // count stays 0.
                if (leaveTypeDataRow["APPLICABILITY"].ToString() == "ATYDOJ")
                {
                    if (DateTime.Today < next3Years)
                    {
                        throw new CustomException("Cannot Apply Hajj Leave Request. You have not completed 3 Years from the date of joining yet.");
                    }
                    count = leaveCount;
                }
            }
            else
            {
                // A NULL CONFIRMATIONDATE reads as an empty string and leads to the throw below
                // rather than to granting the count.
                var CONDATE = employeeDataRow["CONFIRMATIONDATE"].ToString();
                if (!string.IsNullOrEmpty(CONDATE))
                {
                    var confirmationDate = CONDATE.ToDateTime("dd/MM/yyyy").Value;
                    // The test uses <=, so the confirmation day itself still counts as
                    // unconfirmed, and leave is allowed from the next day.
                    if (DateTime.Today <= confirmationDate)
                    {
                        throw new CustomException("Cannot Apply Sick/Casual Leave. You are not a confirmed employee yet.");
                    }
                    else
                    {
                        count = leaveCount;
                    }
                }
                else
                {
                    throw new CustomException("Confirmation Date of Employee not found.");
                }
            }

            return count;
        }

        /// <summary>
        /// Counts calendar months from startDate to endDate and adds the end month only once its
        /// day reaches startDate's day. Example: 15 Jan to 10 Mar gives 3-1 = 2, while 15 Jan to 20
        /// Mar gives 3.
        /// </summary>
        public static int CalculateMonths(DateTime startDate, DateTime endDate)
        {
            int months = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;

            // Count the current month once the start day has been reached
            if (endDate.Day >= startDate.Day)
            {
                months++;
            }

            return months;
        }

        /// <summary>
        /// Counts the current user's requests that are not rejected and that start on
        /// model.START_DATE; that value is compared with the database date formatted by
        /// DateFormats.DD_MM_YYYY, so it must be text in the same layout.
        /// </summary>
        public DataTable GetLeaveApplCount(LeaveRequestModel model)
        {
            //get employee id
            var employeeId = GetEmployeeId();
            StringBuilder sqlSB = new StringBuilder("SELECT Count(a.LEAV_REQ_ID)Count FROM Leave_Request_t a");
            sqlSB.Append("  WHERE a.ORG_ID=:ORG_ID ");
            sqlSB.Append("  AND a.EMPLOYEE_ID=:EMPLOYEE_ID  ");
            sqlSB.Append(" AND to_char(a.START_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') =:START_DATE  ");
            sqlSB.Append(" and a.APROVAL_STATUS != 'REJCT' ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID", employeeId),
                new OracleParameter("START_DATE", model.START_DATE)
            };
            return DB.ExecuteQuery(query, parameters);
        }
        //Card - Begin
        public DataTable GetLeaveBalanceForCard(LeaveCountModel model)
        {
            //get employee id
            var employeeId = GetEmployeeId();
            // Gender is fetched before the SQL is built because the WHERE clause is chosen from
            // it; the lookup throws when the employee row is missing.
            string gender = GetGenderOfEmployee(model.ORG_ID, employeeId);
            StringBuilder sqlSB = new StringBuilder();
            sqlSB.Append("WITH leaves_count AS (SELECT  ");
            sqlSB.Append("lr.ABS_TYPE ");
            sqlSB.Append(", SUM(lr.DURATION) Availed ");
            // ACCUMULATED_LEAVE is summed over the same approved rows, so for type 1 it totals
            // every year.
            sqlSB.Append(", SUM(LR.ACCUMULATED_LEAVE) ACCUMULATED_LEAVE  ");
            sqlSB.Append("FROM Leave_Request_t lr  ");
            sqlSB.Append(" WHERE ORG_ID = :ORG_ID1  ");
            sqlSB.Append(" AND lr.EMPLOYEE_ID = :EMPLOYEE_ID  ");
            //Current year sick and casual leave
            sqlSB.Append("AND ((lr.abs_type != 1 AND TO_CHAR(lr.START_DATE, 'yyyy') = :CURRENT_YEAR)"); //current year leaves
            sqlSB.Append("   OR lr.abs_type = 1)   "); //all accumulated leaves
            sqlSB.Append("AND lr.APROVAL_STATUS = 'APRV' GROUP BY lr.ABS_TYPE) ");
            // A NULL LEAVE_COUNT is shown as 0.
            sqlSB.Append("SELECT a.LEAVE_TYPE, vhb.NAME, to_number(nvl(a.LEAVE_COUNT,0)) LEAVE_COUNT ");
            sqlSB.Append(", NVL(lc.Availed, 0) Availed ");
            sqlSB.Append(", LC.ACCUMULATED_LEAVE ");
            // When the employee has no approved requests of a type, Availed is taken as 0 so the
            // result is the full count.
            sqlSB.Append(", NVL(a.LEAVE_COUNT - NVL(lc.Availed, 0), 0) Accumulated_AL FROM lm_leavetype_t vhb ");
            sqlSB.Append("LEFT OUTER JOIN HCM.LEAVE_POLICY_MAPPING_T a ON (vhb.org_id = a.org_id AND a.LEAVE_TYPE = vhb.LEAVETYPE_ID)  ");
            sqlSB.Append("LEFT OUTER JOIN HCM.LEAVE_POLICY b ON b.LEAVE_POLICY_ID = a.LEAVE_POLICY_ID AND b.ORG_ID = a.ORG_ID  ");
            sqlSB.Append("LEFT OUTER JOIN leaves_count lc ON (vhb.LEAVETYPE_ID = lc.ABS_TYPE) ");
            // When gender is "1", leave type 5 is excluded from the result; any other value,
            // including an empty one, keeps every type.
            if (gender == "1")
                sqlSB.Append("WHERE  a.ORG_ID = :ORG_ID2 AND A.LEAVE_TYPE != 5 AND b.DATE_TO IS NULL ORDER BY a.LEAVE_TYPE ASC ");
            else
                sqlSB.Append("WHERE  a.ORG_ID = :ORG_ID2 AND b.DATE_TO IS NULL ORDER BY a.LEAVE_TYPE ASC ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID1", model.ORG_ID),
                new OracleParameter("EMPLOYEE_ID", employeeId),
                new OracleParameter("CURRENT_YEAR", model.CURRENT_YEAR),
                new OracleParameter("ORG_ID2", model.ORG_ID)
            };
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Lists position name, id and count for model.OrgId.
        /// </summary>
        public DataTable GetPositions(BaseDTO model)
        {
            StringBuilder sqlSB = new StringBuilder("select a.POSITIONNAME, a.POSITIONID,a.POSITIONCOUNT from POSITION a ");
            sqlSB.Append(" where a.org_id=:ORG_ID ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId)
            };
            return DB.ExecuteQuery(query, parameters);
        }
        //Card - End
        public DataTable GetGridData(CommonParamsDataModelForPost model)
        {
            StringBuilder sqlSB = new StringBuilder("select  ");
            sqlSB.Append(" lt.NAME AS LeaveType ");
            sqlSB.Append(" ,a.EMPLOYEENUMBER || '- ' || a.FirstName || ' ' || a.MiddleName || ' ' || a.LastName EMPLOYEE_FULLNAME ");
            sqlSB.Append(" , tk.* from LM_LeaveCount_T tk ");
            sqlSB.Append(" left join Employee a on a.EMPLOYEEID=tk.EMPLOYEE_ID ");
            sqlSB.Append(" left join LM_LEAVETYPE_T lt on lt.LEAVETYPE_ID=tk.LEAVE_TYPE ");
            sqlSB.Append(" where tk.org_id=:ORG_ID  ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.o)
            };
            return DB.ExecuteQuery(query, parameters);
        }

        /// <summary>
        /// Returns the leave count rows of the employee given by model.EmployeeID, unlike the
        /// balance methods, which use the signed-in user.
        /// </summary>
        public DataTable GetLeaveTypeData(CommonParamsDataModel model)
        {
            StringBuilder sqlSB = new StringBuilder("select  lt.NAME AS LeaveType, tk.* from LM_LeaveCount_T tk  ");
            sqlSB.Append(" left join LM_LEAVETYPE_T lt on lt.LEAVETYPE_ID=tk.LEAVE_TYPE ");
            sqlSB.Append(" where tk.EMPLOYEE_ID=:EMPLOYEE_ID AND tk.ORG_ID=:ORG_ID  ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("EMPLOYEE_ID", model.EmployeeID),
                new OracleParameter("ORG_ID", model.OrgId)
            };
            return DB.ExecuteQuery(query, parameters);
        }
        /// <summary>
        /// Returns the request history of model.EmployeeID, newest id first, with START_DATE and
        /// END_DATE also given as text in DateFormats.DD_MM_YYYY and the status description taken
        /// from the 'APPROVAL STATUS' parameter setup.
        /// </summary>
        public DataTable GetLeaveRequestData(CommonParamsDataModel model)
        {
            StringBuilder sqlSB = new StringBuilder(" select  ");
            sqlSB.Append(" ass.SUPERVISORNO  ");
            sqlSB.Append(" ,emp.FirstName||' '||emp.MiddleName||' '|| emp.LastName SUPERVISOR_NAME ");
            sqlSB.Append(" ,lt.Name as AbsenseType  ");
            sqlSB.Append(" , c.DESCRIPTION AS APPROVAL_STATUS_DESC ");
            sqlSB.Append(" , to_char(tk.START_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') as START_DATE ");
            sqlSB.Append(" , to_char(tk.END_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') as END_DATE  ");
            sqlSB.Append(" , tk.* from LEAVE_REQUEST_T tk  ");
            sqlSB.Append(" left join LM_LeaveType_T lt on tk.ABS_TYPE=lt.LEAVETYPE_ID  and tk.ORG_ID=lt.ORG_ID ");
            sqlSB.Append(" left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID  and b.SETUP_NAME='APPROVAL STATUS'  ");
            sqlSB.Append(" left join GEN_PARAM_SETUP_DTL_T c ON  ");
            sqlSB.Append(" b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID and tk.APROVAL_STATUS = c.ABBREVIATION ");
            sqlSB.Append(" LEFT JOIN Assignments ass ON ass.ORG_ID = tk.ORG_ID and ass.EMPLOYEEID = tk.EMPLOYEE_ID ");
            // Each matching Assignments row and each active supervisor row yields its own output
            // row, so a request can appear more than once; with no supervisor, SUPERVISOR_NAME
            // holds only the separating spaces.
            sqlSB.Append(" left join EMPLOYEE_LEVEL_SUPERVISORS_T es on tk.org_id=es.org_id and tk.leav_req_id=es.leave_request_id and tk.employee_id=es.employee_id and es.is_supervisor_active='Y'  ");
            sqlSB.Append(" LEFT JOIN Employee emp ON emp.ORG_ID = es.ORG_ID and emp.EMPLOYEEID = es.SUPERVISOR_ID ");
            sqlSB.Append(" where  ");
            sqlSB.Append(" tk.EMPLOYEE_ID=:EMPLOYEE_ID  ");
            sqlSB.Append(" AND tk.org_id=:ORG_ID   ");
            sqlSB.Append(" order by LEAV_REQ_ID desc ");
            sqlSB.Append("   ");
            var query = sqlSB.ToString();
            var parameters = new OracleParameter[]
            {
                new OracleParameter("EMPLOYEE_ID", model.EmployeeID),
                new OracleParameter("ORG_ID", model.OrgId)
            };
            return DB.ExecuteQuery(query, parameters);
        }
    }
}
