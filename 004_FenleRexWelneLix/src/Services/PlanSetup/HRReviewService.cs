/*
 * Serves the HR side of performance-plan review. Read methods build SQL strings by concatenation
 * and return each result as a DataTable from DB.ExecuteQuery; they cover appraisal comments,
 * multirater headers, active employees, manager comment history, employee plans with status
 * descriptions, open plans and employee feedback. Write methods pass a delegate to
 * TransactionHandler.ExecuteTransaction, and every statement in that delegate runs on the
 * OracleCommand it is given. UpdateObjectiveStatus uses that command to write a history row and
 * then the status through HRUtilityService. Numeric inputs go through SqlNumber, which throws
 * ArgumentException if any comma-separated part fails to parse, and text goes through SqlText,
 * which doubles single quotes.
 */
using Microsoft.AspNet.Identity;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;

namespace FenleRex.WelneLix.Services.PlanSetup
{
    public class HRReviewService
    {
        /// <summary>
        /// Holds the SQL expression DBSyntax gives for the current date. It is spliced into
        /// statements unquoted, so the database evaluates it rather than storing it as a string
        /// literal.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();
        /// <summary>
        /// Shared by UpdateObjectiveStatus, which hands it the transaction's command so its
        /// statements run on that same command.
        /// </summary>
        HRUtilityService service = new HRUtilityService();
        public string GetTime()
        {
            // Uses the web server's local clock, not the database's. There is no format provider,
            // so the abbreviated month name follows the current thread culture; the time uses a
            // 24-hour clock.
            string defDate = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
            return defDate;
        }

        public string GetLoginUserId()
        {
           // Reads the ID from the identity of the current HTTP request, so this only works while
           // a request is being handled; HttpContext.Current is null outside one.
           return  System.Web.HttpContext.Current.User.Identity.GetUserId();
        }

        /// <summary>
        /// Updates one objective's status directly on HR_PERFORMANCE_OBJECTIVES_T, without writing
        /// a history row as UpdateObjectiveStatus does.
        /// </summary>
        public void UpdateStatus(PerformancePlanManagerDashboardModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                string insertQuery = string.Empty;
                // The update is built only for a non-zero OBJECTIVE_ID. The WHERE clause restricts
                // it to rows that match all three of org, plan and objective.
                if (model.OBJECTIVE_ID != 0)
                {
                    insertQuery = "update HR_PERFORMANCE_OBJECTIVES_T set ";
                    insertQuery += " OBJECTIVE_STATUS='" + SqlText(model.OBJECTIVE_STATUS) + "' ";
                    insertQuery += ", LAST_UPDATED_BY='" + SqlText(UserGlobals.GetUserName()) + "'";
                    // DateNow is appended without quotes, so LAST_UPDATE_DATE takes the database's
                    // own current time.
                    insertQuery += ", LAST_UPDATE_DATE=" + DateNow;

                    insertQuery += " where ORG_ID=" + SqlNumber(model.ORG_ID);
                    insertQuery += " and PLAN_ID=" + SqlNumber(model.PLAN_ID);
                    insertQuery += " and OBJECTIVE_ID=" + SqlNumber(model.OBJECTIVE_ID);

                }
                int insertRes = DB.ExecuteDML(insertQuery, command);
            };
            transaction.ExecuteTransaction(transactionBody);
        }

        public DataTable GetCommentsVals(string ORG_ID, string USER_ID, string PLAN_ID)
        {
            // The left join keeps the employee's header row even when no manager header exists
            // yet; MANAGER_COMMENT and MANAGER_OVERALL_RATING are then null.
            string selectquery = "SELECT A.EMPLOYEE_COMMENT,B.MANAGER_COMMENT,A.EMPLOYEE_OVERALL_RATING,B.MANAGER_OVERALL_RATING   from HR_PLAN_APPRAISAL_HEADER_T A";
            selectquery += " LEFT JOIN HR_MANAGER_APPRAISAL_HEADER_T B ON A.ORG_ID=B.ORG_ID AND A.EMPLOYEE_PLAN_ID=B.EMPLOYEE_PLAN_ID AND A.USER_ID=B.USER_ID";

            selectquery += " WHERE A.ORG_ID=" + SqlNumber(ORG_ID) + " and A.USER_ID=" + SqlNumber(USER_ID) + " and A.EMPLOYEE_PLAN_ID=" + SqlNumber(PLAN_ID);

            return DB.ExecuteQuery(selectquery);
        }

        public DataTable GetMultiratorHeader(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            // In Oracle a null operand in || acts as empty text, so a rater with no EMPLOYEE row
            // gets a MULTIRATOR_NAME of a single space.
            string selectquery = "SELECT A.OVERALL_COMMENT,R.NAME,A.OVERALL_RATING,(E.FIRSTNAME||' '||E.LASTNAME)MULTIRATOR_NAME,A.MULTIRATOR_ID FROM HR_MULTIRATOR_HEADER_T A ";
            // The two inner joins drop any header whose OVERALL_RATING has no DETAILS_ID under the
            // plan's OVERALL_RATTING_SCALE. R.NAME is the label of that rating.
            selectquery += " LEFT OUTER JOIN EMPLOYEE E ON A.ORG_ID=E.ORG_ID AND A.MULTIRATOR_ID=E.EMPLOYEEID inner join HR_PLAN_SETUP_T P ON P.ORG_ID=A.ORG_ID AND P.PLAN_SETUP_ID=A.EMPLOYEE_PLAN_ID  INNER JOIN HR_RATING_SCALE_DETAILS_T R ON A.ORG_ID=R.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.OVERALL_RATING   ";
            selectquery += " WHERE A.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND A.ORG_ID=" + SqlNumber(ORG_ID) + " AND A.USER_ID=" + SqlNumber(USER_ID);
            return DB.ExecuteQuery(selectquery);
        }

        /// <summary>
        /// Runs the history insert first and then the status update on the same transaction
        /// command. The history row records ROLE "HR", and GetEmployeePlans filters on that role.
        /// </summary>
        public void UpdateObjectiveStatus(PerformancePlanManagerDashboardModel model)
        {
            TransactionHandler transaction = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                service.UpdateObjectiveHistory(model, "HR", command);
                service.UpdateObjectiveStatus(model, command);           

            };
            transaction.ExecuteTransaction(transactionBody);
        }

        public DataTable GetEmployeeSubordinates(string OrgId)
        {
            // Builds a display name of the form "id.first middle last" and keeps only employees
            // whose employeestatus equals '6065'.
            string selquery = "  select (e.EMPLOYEEID||'.'||e.firstname||' '||e.MIDDLENAME||' '||e.lastname)fullname,e.employeeid from  employee e where  e.ORG_ID=" + SqlNumber(OrgId) + " and e.employeestatus='6065' order by e.employeeid asc";
            DataTable data = DB.ExecuteQuery(selquery);
            return data;
        }

        public DataTable GetManagerComments(string OrgId, string ObjectiveId, string PlanId,string UserId)
        {
            // The \r\n inside the literal is only whitespace to SQL. CREATION_DATE comes back as
            // text in the DateFormats.DD_MM_YYYY pattern.
            string selquery = "select OBJECTIVE_ID,EMPLOYEE_PLAN_ID,ORG_ID,USER_ID,COMMENT_ID,MANAGER_COMMENT,CREATED_BY,TO_CHAR(CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')CREATION_DATE from  HR_PLAN_OBJ_COMMENT_HISTORY_T\r\n            where ORG_ID=" + SqlNumber(OrgId)+ " AND OBJECTIVE_ID=" + SqlNumber(ObjectiveId)+ " and EMPLOYEE_PLAN_ID=" + SqlNumber(PlanId) + " AND USER_ID=" + SqlNumber(UserId);
            return DB.ExecuteQuery(selquery);
        }

        /// <summary>
        /// EMPLOYEE_ID and plan_id may each be a comma-separated list, for example "101,102",
        /// because they go into IN(...) after SqlNumber checks every part. DEPARTMENT is optional.
        /// </summary>
        public DataTable GetEmployeePlans(string ORG_ID, string APP_ID, string EMPLOYEE_ID,string plan_id,string DEPARTMENT)
        {

            string selquery = "select P.OBJECTIVE_MULTIRATOR,AEF.FEEDBACK_STATUS,AEF.FEEDBACK_COMMENT,p.COMPETENCY_MULTIRATOR, H.CREATED_BY APPROVED_BY,P.MULTIRATOR,TO_CHAR(P.MULTIRATE_FROM_DATE,'YYYY-MM-DD')MULTIRATE_FROM_DATE,TO_CHAR(P.MULTIRATE_TO_DATE,'YYYY-MM-DD')MULTIRATE_TO_DATE,TO_CHAR(H.CREATION_DATE,'" + DateFormats.DD_MM_YYYY + "')APPROVED_DATE,gb.DESCRIPTION STATUS_VAL,b.DESCRIPTION SUBMISSION,O.SUBMISSION_STATUS,P.OBJECTIVE_PERCENTAGE,P.ORG_ID,P.PLAN_SETUP_ID,P.PLAN_NAME,P.PLAN_YEAR,P.COMPETENCY_PERCENTAGE , SUM(O.WEIGHTAGE)WEIGHTAGE,MB.DESCRIPTION MANAGER_STATUS,O.USER_ID,O.CREATED_BY SUBMITTED_BY,(E.FIRSTNAME||' '||E.MIDDLENAME||' '||E.LASTNAME)USER_NAME";
            selquery += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T O";
            // Joins the history row with the highest CODE for this employee, plan and current
            // status, counting only rows with USER_ROLE 'HR'; it supplies APPROVED_BY and
            // APPROVED_DATE. With no such row NVL yields 0, and the join then matches only a row
            // with CODE 0.
            selquery += " LEFT JOIN HR_EMPLOYEE_PLAN_OBJ_HISTORY_T H ON O.USER_ID = H.EMPLOYEEID AND O.EMPLOYEE_PLAN_ID = H.EMPLOYEE_PLAN_ID AND O.SUBMISSION_STATUS = H.STATUS AND H.CODE = (SELECT " + DBSyntax.NVL + "(MAX(CODE), 0) FROM HR_EMPLOYEE_PLAN_OBJ_HISTORY_T WHERE EMPLOYEEID = O.USER_ID AND EMPLOYEE_PLAN_ID = O.EMPLOYEE_PLAN_ID AND STATUS = O.SUBMISSION_STATUS AND USER_ROLE='HR' )";
            selquery += " LEFT JOIN HR_OBJ_MANAGER_REVIEW_T MR ON O.ORG_ID=MR.ORG_ID AND O.USER_ID=MR.USER_ID AND O.EMPLOYEE_PLAN_ID=MR.EMPLOYEE_PLAN_ID";
            selquery += " left join EMPLOYEE E ON O.USER_ID=E.EMPLOYEEID AND O.ORG_ID=E.ORG_ID";
            selquery += " LEFT JOIN ASSIGNMENTS ASS ON ASS.ORG_ID=E.ORG_ID AND ASS.EMPLOYEEID=E.EMPLOYEEID ";
            selquery += " INNER JOIN HR_PLAN_SETUP_T P ON O.ORG_ID = P.ORG_ID AND O.EMPLOYEE_PLAN_ID = P.PLAN_SETUP_ID";
            // The a/b pair turns O.SUBMISSION_STATUS into the SUBMISSION description. Here APP_ID
            // is quoted as text, while the ga and ma joins insert it as a checked number.
            selquery += " left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = O.org_id   AND a.APPLICATION_ID = '" + SqlText(APP_ID) + "' and a.SETUP_NAME = 'SUBMISSION STATUS'";
            selquery += " left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = O.SUBMISSION_STATUS";
            selquery += " left outer join HR_APPRAISAL_STATUS_T app ON app.ORG_ID=o.ORG_ID AND app.EMPLOYEE_PLAN_ID=o.EMPLOYEE_PLAN_ID AND APP.USER_ID=O.USER_ID";
            // The ga/gb pair turns app.STATUS into STATUS_VAL, and the ma/mb pair below turns
            // mr.STATUS into MANAGER_STATUS. All three pairs look up the same 'SUBMISSION STATUS'
            // setup.
            selquery += " left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = o.org_id   AND ga.APPLICATION_ID=" + SqlNumber(APP_ID) + " and ga.SETUP_NAME='SUBMISSION STATUS' ";
            selquery += " left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and  ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS";
            selquery += " left outer join GEN_PARAM_SETUPHD_T ma on ma.ORG_ID = o.org_id   AND ma.APPLICATION_ID=" + SqlNumber(APP_ID) + " and ma.SETUP_NAME='SUBMISSION STATUS' ";
            selquery += " left outer join GEN_PARAM_SETUP_DTL_T mb on ma.ORG_ID= mb.ORG_ID and  ma.SETUP_ID=mb.SETUP_ID AND ma.APPLICATION_ID=mb.APPLICATION_ID and mb.ABBREVIATION=mr.STATUS";
            selquery += " left outer join HR_APPR_EMPLOYEE_FEEDBACK_T AEF ON AEF.ORG_ID=O.ORG_ID AND AEF.USER_ID=O.USER_ID AND AEF.EMPLOYEE_PLAN_ID=O.EMPLOYEE_PLAN_ID";
            // Because MR.STATUS='A' is tested in WHERE, only plans with a manager review row in
            // status 'A' are returned, even though MR is left-joined.
            selquery += " WHERE P.ORG_ID = " + SqlNumber(ORG_ID) + " AND MR.STATUS='A' AND O.USER_ID in( " + SqlNumber(EMPLOYEE_ID) + ") and O.EMPLOYEE_PLAN_ID IN(" + SqlNumber(plan_id) + ")";
            // The department test also sits in WHERE, so when it is applied, employees with no
            // matching ASSIGNMENTS row are excluded.
            if (!string.IsNullOrEmpty(DEPARTMENT))
                selquery += " AND ASS.ORGANIZATIONID=" + SqlNumber(DEPARTMENT);

            
            // Every selected column that is not aggregated is grouped, so SUM(O.WEIGHTAGE) adds up
            // objective weightage within each distinct combination of plan, employee, status and
            // feedback values.
            selquery += " GROUP BY(p.MULTIRATOR,AEF.FEEDBACK_STATUS,AEF.FEEDBACK_COMMENT,p.MULTIRATE_FROM_DATE,P.OBJECTIVE_MULTIRATOR,p.COMPETENCY_MULTIRATOR,p.MULTIRATE_TO_DATE,H.CREATED_BY,H.CREATION_DATE,P.OBJECTIVE_PERCENTAGE,gb.DESCRIPTION, P.ORG_ID, P.PLAN_SETUP_ID,E.FIRSTNAME,E.MIDDLENAME,E.LASTNAME ,O.USER_ID, P.PLAN_NAME, P.PLAN_YEAR, P.COMPETENCY_PERCENTAGE,MB.DESCRIPTION ,O.SUBMISSION_STATUS, B.DESCRIPTION, O.CREATED_BY)";
            return DB.ExecuteQuery(selquery);

          

        }

        public DataTable GetPlanIds(string ORG_ID)
        {


            // DISTINCT returns each plan once among those with PLAN_STATUS 'O' in the
            // organisation.
            string selquery = " SELECT DISTINCT P.PLAN_SETUP_ID,P.PLAN_NAME FROM HR_PLAN_SETUP_T P WHERE  P.ORG_ID =" + SqlNumber(ORG_ID) + " and P.PLAN_STATUS='O'";



            return DB.ExecuteQuery(selquery);
        }
        public DataTable GetEmployeeFeedback(string ORG_ID, string USER_ID, string PLAN_ID)
        {
            // Maps FEEDBACK_STATUS 'S' to "Submitted" and 'P' to "Pending"; any other value,
            // including null, becomes an empty string.
            string selquery = "select FEEDBACK_COMMENT,CASE FEEDBACK_STATUS WHEN 'S' THEN 'Submitted' WHEN 'P' THEN 'Pending' ELSE '' END as FEEDBACK_STATUS from HR_APPR_EMPLOYEE_FEEDBACK_T WHERE ORG_ID=" + SqlNumber(ORG_ID) + " AND USER_ID=" + SqlNumber(USER_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlNumber(PLAN_ID);
            return DB.ExecuteQuery(selquery);
        }

        private static string SqlText(object value)
        {
            // Doubling each single quote lets the value sit inside a '...' SQL literal, for
            // example it's becomes it''s. Convert.ToString turns a null object into an empty
            // string.
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Returns the input text unchanged once every comma-separated part parses as a decimal, so
        /// the caller can use it in "=" or in IN(...).
        /// </summary>
        private static string SqlNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            // Each part is checked on its own: "10, 20" passes because surrounding whitespace is
            // allowed, "12,abc" throws at "abc", and a null or empty value throws because "" does
            // not parse.
            foreach (string part in text.Split(','))
            {
                decimal number;
                // Accepts a sign and a decimal point under the invariant culture, but no thousands
                // separators and no exponent.
                if (!decimal.TryParse(part, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                    throw new ArgumentException("Expected a numeric value or a comma-separated list of numeric values.");
            }
            return text;
        }
    }
}
