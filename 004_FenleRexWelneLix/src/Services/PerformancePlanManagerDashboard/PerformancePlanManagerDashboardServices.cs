/*
 * Backs a manager's dashboard for performance plans. It lists the signed-in manager's subordinates
 * and their plans, reads appraisal headers and multi-rater results, and records status changes on
 * objectives and appraisals. The signed-in user is mapped to an employee by matching the login
 * username's email to the employee's official email. Subordinates are those whose assignment names
 * that employee as supervisor. Each write method builds its statements inside a TransactionHandler
 * body, so history rows and status rows go through the same OracleCommand, with the user taken
 * from UserGlobals for the audit columns.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.PlanSetup;
using Oracle.ManagedDataAccess.Client;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;

namespace FenleRex.WelneLix.Services.PerformancePlanManagerDashboard
{
    public class PerformancePlanManagerDashboardServices
    {
        /// <summary>
        /// Shared helper; UpdateObjectiveStatus calls its objective history and objective status
        /// methods.
        /// </summary>
        HRUtilityService service = new HRUtilityService();
        /// <summary>
        /// Holds SQL text for the current date rather than a value, and is appended unquoted into
        /// the UPDATE statements below.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();

        /// <summary>
        /// Doubles single quotes so a string can sit inside a '...' literal; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// The local DateNow hides the field of the same name. This method therefore returns the
        /// web server's clock formatted as day, abbreviated month, year and 24-hour time, not the
        /// SQL text held by the field.
        /// </summary>
        public string GetTime()
        {
           string DateNow =  DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
            return DateNow;
        }
        public string GetLoginUserId()
        {
            // Reads the user id of the current request's identity through the ASP.NET Identity
            // extension, so it needs an active HttpContext.
            return System.Web.HttpContext.Current.User.Identity.GetUserId();
        }
        public void UpdateStatus(PerformancePlanManagerDashboardModel model)
        {
            TransactionHandler tHandler = new TransactionHandler();

            TransactionHandler.TransactionBody dtls = delegate (OracleCommand command)
            {

                string q = string.Empty;
                if (model.OBJECTIVE_ID != 0)
                {
                    q = "update HR_PERFORMANCE_OBJECTIVES_T set ";
                    q += " OBJECTIVE_STATUS='" + EscapeSql(model.OBJECTIVE_STATUS) + "' ";

                    q += ", LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "'";
                    q += ", LAST_UPDATE_DATE=" + DateNow;
                    q += " where ORG_ID=" + model.ORG_ID;
                    q += " and PLAN_ID=" + model.PLAN_ID;
                    q += " and OBJECTIVE_ID=" + model.OBJECTIVE_ID;
                }
                int opInt = DB.ExecuteDML(q, command);
            };

            tHandler.ExecuteTransaction(dtls);

           
        }
        public void UpdateAppraisalStatus(PerformancePlanManagerDashboardModel model)
        {
            TransactionHandler tHandler = new TransactionHandler();

            TransactionHandler.TransactionBody dtls = delegate (OracleCommand command)
            {

                string q = "UPDATE HR_APPRAISAL_STATUS_T set  ";
                q += "  STATUS='" + EscapeSql(model.OBJECTIVE_STATUS) + "' ";
                // REASON is written only when the status is "R"; for any other status the stored
                // reason is left unchanged.
                if(model.OBJECTIVE_STATUS == "R") q += "  ,REASON='" + EscapeSql(model.RETURN_REASON) + "' ";

                q += ", LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "'";
                q += ", LAST_UPDATE_DATE=" + DateNow;
                q += " where ORG_ID=" + model.ORG_ID;
                q += " and EMPLOYEE_PLAN_ID=" + model.PLAN_ID;
                q += " and USER_ID=" + model.USER_ID;

                // The history row is written through the same command as the status update, and it
                // is written before that update runs.
                UpdateAppraisalHistory(model.ORG_ID, model.USER_ID, model.MANAGER_ID, model.PLAN_ID, model.OBJECTIVE_STATUS, model.RETURN_REASON, command);
                int opInt = DB.ExecuteDML(q, command);
            };

            tHandler.ExecuteTransaction(dtls);


        }
        /// <summary>
        /// Appends a history row whose CODE is one above the highest CODE stored for this
        /// organisation, user and plan. For example, existing codes 1 to 3 give 4, and a lookup
        /// result of 0 gives 1. MANAGER_ID is stored in UPDATE_PERSON_ID, and the caller's command
        /// carries both the read and the insert.
        /// </summary>
        public void UpdateAppraisalHistory(int ORG_ID , int USER_ID , int MANAGER_ID , int EMPLOYEE_PLAN_ID, string STATUS, string RETURN_REASON, OracleCommand command)
        {
            string q = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_HISTORY_T WHERE ORG_ID=" + ORG_ID + " AND USER_ID=" + USER_ID + " AND EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID;
            int code = Convert.ToInt32(DB.ExecuteQuery(q, command).Rows[0][0].ToString());

            q = "INSERT INTO HR_APPRAISAL_HISTORY_T(ORG_ID,USER_ID,UPDATE_PERSON_ID,EMPLOYEE_PLAN_ID,CODE,STATUS,RETURN_REASON,CREATED_BY,CREATION_DATE) VALUES(";
            q += "'" + ORG_ID + "'";
            q += ",'" + USER_ID + "'";
            q += ",'" + MANAGER_ID + "'";
            q += ",'" + EMPLOYEE_PLAN_ID + "'";
            // The pre-increment means the value written is the looked-up maximum plus one.
            q += ",'" + ++code + "'";
            q += ",'" + EscapeSql(STATUS) + "'";
            q += ",'" + EscapeSql(RETURN_REASON) + "'";
            q += ",'" + UserGlobals.GetUserName() + "'";
            q += "," + DBSyntax.GetSysdateSyntax() + ")";

            DB.ExecuteDML(q, command);
        }
        public void UpdateObjectiveStatus(PerformancePlanManagerDashboardModel model)
        {
            TransactionHandler tHandler = new TransactionHandler();

            TransactionHandler.TransactionBody dtls = delegate (OracleCommand command)
            {
                // History is recorded first with the MANAGER role. The objective's own status
                // changes only when the manager returns it with status "R".
                service.UpdateObjectiveHistory(model, "MANAGER", command);

                if (model.OBJECTIVE_STATUS == "R")
                    service.UpdateObjectiveStatus(model, command);

                // Update to HR_OBJ_MANAGER_REVIEW_T
                string q = " SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_OBJ_MANAGER_REVIEW_T WHERE ORG_ID=" + model.ORG_ID + " AND USER_ID=" + model.USER_ID + " AND EMPLOYEE_PLAN_ID=" + model.PLAN_ID + " and MANAGER_ID=" + model.MANAGER_ID;
                // A code of 0 means no review row exists yet for this manager, employee and plan,
                // so a row with CODE 1 is inserted. Otherwise the existing row gets a new STATUS
                // and audit columns, while its RETURN_REASON and CODE stay as they were.
                int code = Convert.ToInt32(DB.ExecuteQuery(q, command).Rows[0][0].ToString());
                if (code == 0)
                {
                    code++;

                    q = "INSERT INTO HR_OBJ_MANAGER_REVIEW_T(ORG_ID,USER_ID,EMPLOYEE_PLAN_ID,MANAGER_ID,CODE,STATUS,RETURN_REASON,CREATED_BY,CREATION_DATE) VALUES(";
                    q += "'" + model.ORG_ID + "'";
                    q += ",'" + model.USER_ID + "'";
                    q += ",'" + model.PLAN_ID + "'";
                    q += ",'" + model.MANAGER_ID + "'";
                    q += ",'" + code + "'";
                    q += ",'" + EscapeSql(model.OBJECTIVE_STATUS) + "'";
                    q += ",'" + EscapeSql(model.RETURN_REASON) + "'";
                    q += ",'" + UserGlobals.GetUserName() + "'";
                    q += "," + DBSyntax.GetSysdateSyntax() + ")";
                }
                else
                {
                    q = "update HR_OBJ_MANAGER_REVIEW_T set STATUS='" + EscapeSql(model.OBJECTIVE_STATUS) + "'";
                    q += " ,LAST_UPDATED_BY ='" + UserGlobals.GetUserName() + "'";
                    q += " ,LAST_UPDATE_DATE =" + DBSyntax.GetSysdateSyntax();
                    q += " WHERE ORG_ID=" + model.ORG_ID + " AND USER_ID=" + model.USER_ID + " AND EMPLOYEE_PLAN_ID=" + model.PLAN_ID + " and MANAGER_ID=" + model.MANAGER_ID;
                }

                DB.ExecuteDML(q, command);
            };

            tHandler.ExecuteTransaction(dtls);
        }
        /// <summary>
        /// Returns the employee's appraisal header together with the plan name, competency
        /// template, overall rating scale, and current appraisal status and reason. Only statuses
        /// S, A and R are included, so an appraisal in any other status yields no rows.
        /// </summary>
        public DataTable GetAppraisalHeader(string ORG_ID, string USER_ID , string PLAN_ID)
        {
            string q = "SELECT A.COMMENT_ID,A.EMPLOYEE_COMMENT,A.EMPLOYEE_OVERALL_RATING,P.COMPETENCY_TEMPLATE_ID,B.STATUS,B.REASON,P.PLAN_NAME,P.OVERALL_RATTING_SCALE FROM HR_PLAN_APPRAISAL_HEADER_T A " +
                " INNER JOIN HR_PLAN_SETUP_T P ON A.ORG_ID=P.ORG_ID AND A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID" +
                " INNER JOIN HR_APPRAISAL_STATUS_T B ON A.ORG_ID=B.ORG_ID AND A.USER_ID=B.USER_ID AND A.EMPLOYEE_PLAN_ID=B.EMPLOYEE_PLAN_ID" +
                " WHERE A.EMPLOYEE_PLAN_ID='" + EscapeSql(PLAN_ID) + "' AND A.USER_ID='" + EscapeSql(USER_ID) + "' AND A.ORG_ID='" + EscapeSql(ORG_ID) + "' AND B.STATUS IN('S','A','R')";

            return DB.ExecuteQuery(q);
        }
        /// <summary>
        /// Lists raters assigned to this employee and plan whose MULTIRATE_STATUS is 'R'. The LEFT
        /// JOIN keeps a rater even when no employee row matches; FULLNAME then holds only the
        /// separating space.
        /// </summary>
        public DataTable GetMultirators(string OrgId , string USER_ID , string PLAN_ID)
        {
            string q = "select A.MULTIRATOR_ID,(E.FIRSTNAME||' '||E.LASTNAME)FULLNAME  from HR_MULTIRATOR_ASSIGN_T A";
            q += " LEFT JOIN EMPLOYEE E ON A.ORG_ID = E.ORG_ID AND A.MULTIRATOR_ID = E.EMPLOYEEID";
            q += " where A.org_id = '" + EscapeSql(OrgId) + "' and A.EMPLOYEE_PLAN_ID = '" + EscapeSql(PLAN_ID) + "' AND A.USER_ID = '" + EscapeSql(USER_ID) + "' AND A.MULTIRATE_STATUS = 'R'";
            return DB.ExecuteQuery(q);
        }
        /// <summary>
        /// Reads the overall comment and rating that one rater gave for this employee and plan.
        /// </summary>
        public DataTable GetMultiraterHeader(string OrgId, string USER_ID, string PLAN_ID, string MULTIRATER_ID)
        {
            string q = "SELECT OVERALL_COMMENT,OVERALL_RATING FROM HR_MULTIRATOR_HEADER_T";
            q += " where ORG_ID= '" + EscapeSql(OrgId) + "' and EMPLOYEE_PLAN_ID = '" + EscapeSql(PLAN_ID) + "' AND USER_ID = '" + EscapeSql(USER_ID) + "' AND MULTIRATOR_ID ='" + EscapeSql(MULTIRATER_ID) + "'";
            return DB.ExecuteQuery(q);
        }
        /// <summary>
        /// Subordinates are assignments whose supervisorno equals the signed-in user's employee id.
        /// The fullname column is the id, a dot, then first, middle and last names. An empty result
        /// raises CustomException, so callers never receive an empty table, and GetPlans reads
        /// column 1, the employeeid.
        /// </summary>
        public DataTable GetEmployeeSubordinates(string OrgId)
        {
            string employeeId = GetEmployeeId();
            string q = "  select (e.EMPLOYEEID||'.'||e.firstname||' '||e.MIDDLENAME||' '||e.lastname)fullname,e.employeeid from assignments a join  employee e on a.EMPLOYEEID=e.EMPLOYEEID and A.ORG_ID=E.ORG_ID" +
                        " where a.supervisorno=" + employeeId+" and a.ORG_ID='" + EscapeSql(OrgId) + "'";

            DataTable dt = DB.ExecuteQuery(q);
            if (dt.Rows.Count == 0)
                throw new CustomException("Employee has no subordinates");

            return dt;
        }
        public string GetEmployeeId()
        {
            // Links the login username to sm_users_t, then that user's email to an employee's
            // OFFICIALEMAIL. The first matching employee id is returned, and no match raises
            // CustomException.
            string query = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + UserGlobals.GetUserName() + "' ";
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");
            return dt.Rows[0][0].ToString();
        }
        public DataTable GetPlans(string ORG_ID)
        {
            // Joins the subordinate ids with commas for an IN clause; for example, rows 101 and
            // 102 give "101,102". The list is never empty here because GetEmployeeSubordinates
            // throws when there are none.
            DataTable dtEmp = GetEmployeeSubordinates(ORG_ID);
            string strEmpId = string.Empty;
            foreach (DataRow row in dtEmp.Rows)
            {
                // A comma goes before every id except the first.
                if (!string.IsNullOrEmpty(strEmpId)) strEmpId += ",";
                strEmpId += row[1]?.ToString();
            }

            // DISTINCT leaves one row per plan even when several subordinates are mapped to it.
            string query = "SELECT DISTINCT M.PLAN_SETUP_ID,P.PLAN_NAME FROM HR_PLAN_MAPPING_ENTRIES_T M INNER JOIN HR_PLAN_SETUP_T P ON M.PLAN_SETUP_ID = P.PLAN_SETUP_ID AND M.ORG_ID = P.ORG_ID WHERE M.EMPLOYEEID IN(" + strEmpId + ") AND M.ORG_ID ='" + EscapeSql(ORG_ID) + "'";
            return DB.ExecuteQuery(query);
        }
    }
}
