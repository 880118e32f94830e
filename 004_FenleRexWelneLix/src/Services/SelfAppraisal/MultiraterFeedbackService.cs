/*
 * Runs string-built SQL against the HR plan, objective, competency and multirater tables for
 * multirater feedback, and returns raw DataTables or scalar strings. GetEmployeeId maps the
 * logged-in user to an employee by matching the user's email to the employee's official email.
 * GetssignedMultirators lists that employee's open assignments and packs each assignment's keys
 * into one comma-joined CODE string. Those keys then drive the objective, competency, rating-scale
 * and saved-rating lookups and UpdateStatus. Every text value goes through SqlText and every
 * numeric value through SqlNumber before being spliced into the SQL.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;

namespace FenleRex.WelneLix.Services.SelfAppraisal
{
    public class MultiraterFeedbackService
    {
        /// <summary>
        /// SQL expression for the current database time, written unquoted into UPDATE statements.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();
        public string GetEmployeeId()
        {
            string strEmployee = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + SqlText(UserGlobals.GetUserName()) + "' ";
            DataTable dtEmployee = DB.ExecuteQuery(strEmployee);
            // With several matching employees, no error is raised and the first row returned is
            // used.
            if(dtEmployee.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");
            return dtEmployee.Rows[0][0].ToString();
        }

        public string GetPlanWeightageType(string ORG_ID, string PLAN_ID) {
            string strQuery = " select WEIGHTAGE_TYPE FROM HR_PLAN_SETUP_T WHERE ORG_ID="+ SqlNumber(ORG_ID) + " AND PLAN_SETUP_ID=" + SqlNumber(PLAN_ID);
            // If the plan row does not exist, Rows[0] throws instead of returning an empty string.
            return DB.ExecuteQuery(strQuery).Rows[0][0].ToString();
        }

        public DataTable GetssignedMultirators(string ORG_ID, string EMPLOYEE_ID)
        {
            // CODE packs ASSIGN_ID, USER_ID and EMPLOYEE_PLAN_ID with commas, e.g. assignment 5,
            // employee 120, plan 9 gives "5,120,9".
            string strQuery = "SELECT (A.ASSIGN_ID||','||A.USER_ID||','||A.EMPLOYEE_PLAN_ID)CODE,(E.EMPLOYEEID||'.'||E.FIRSTNAME||' '||E.LASTNAME||'------'||P.PLAN_NAME)DESCRIPTION FROM HR_MULTIRATOR_ASSIGN_T A";
            strQuery += " LEFT JOIN HR_PLAN_SETUP_T P ON A.ORG_ID=P.ORG_ID AND A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID ";
            strQuery += " LEFT JOIN EMPLOYEE E ON A.USER_ID=E.EMPLOYEEID AND A.ORG_ID=E.ORG_ID";
            // Keeps assignments where the given employee is the rater, today falls inside the
            // plan's multirating window, and the status is 'P' or unset. Assignments with no
            // matching plan drop out, because their window columns are null and fail both date
            // tests.
            strQuery += @" WHERE A.MULTIRATOR_ID="+ SqlNumber(EMPLOYEE_ID) + @" and p.MULTIRATE_FROM_DATE<=sysdate and p.MULTIRATE_TO_DATE>=sysdate AND A.ORG_ID="+ SqlNumber(ORG_ID) + @" AND (A.MULTIRATE_STATUS='P' OR A.MULTIRATE_STATUS IS NULL)";
            return DB.ExecuteQuery(strQuery);
        }

        public void  UpdateStatus(MultiraterFeedbackModel model)
        {
            string strQuery = "update HR_MULTIRATOR_ASSIGN_T set";
            strQuery += " MULTIRATE_STATUS='" + SqlText(Convert.ToString(model.MULTIRATE_STATUS)) + "'";
            strQuery += ",LAST_UPDATED_BY ='" + SqlText(UserGlobals.GetUserName()) + "'";
            strQuery += ",LAST_UPDATE_DATE=" + DateNow;
            // The target row is identified by all five key columns together, so a mismatch in any
            // of them updates nothing.
            strQuery += " WHERE ORG_ID=" + model.ORG_ID.ToString()+ " AND EMPLOYEE_PLAN_ID=" + model.EMPLOYEE_PLAN_ID.ToString();
            strQuery += " AND ASSIGN_ID=" + model.ASSIGN_ID.ToString() + " AND USER_ID=" + model.USER_ID.ToString()+ " and MULTIRATOR_ID="+ model.MULTIRATOR_ID.ToString();
            DB.ExecuteDML(strQuery);
        }

        public DataTable GetObjectivesData(string ORG_ID, string PLAN_ID, string USER_ID, string APP_ID)
        {
            string strQuery = " select distinct  ";
            strQuery += "    o.ORG_ID,  ";
            strQuery += "    o.EMPLOYEE_PLAN_ID,  ";
            strQuery += "    o.OBJECTIVE_ID,  ";
            strQuery += "    o.NAME,  ";
            strQuery += "    o.DETAILS,  ";
            strQuery += "    o.CATEGORY,  ";
            strQuery += "    f.DESCRIPTION as CATEGORY_NAME,  ";
            strQuery += "    o.WEIGHTAGE,o.COMPLETION_PERCENTAGE,o.REMARKS, ";
            // COMMENTS and Action are empty placeholder columns for the caller to fill.
            strQuery += "    '' as COMMENTS, ";
            strQuery += "    '' as Action ";
            // CATEGORY_NAME comes from the 'OBJECTIVE CATEGORY' parameter setup of the given
            // application, matched on abbreviation. An objective with no matching category still
            // appears, with a null CATEGORY_NAME.
            strQuery += "    from HR_EMPLOYEE_PLAN_OBJECTIVES_T o left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = O.org_id   AND a.APPLICATION_ID='" + SqlText(APP_ID) + "' and a.SETUP_NAME='OBJECTIVE CATEGORY' LEFT JOIN GEN_PARAM_SETUP_DTL_T f ON a.ORG_ID= f.ORG_ID and  a.SETUP_ID=f.SETUP_ID AND a.APPLICATION_ID=f.APPLICATION_ID and  o.CATEGORY = f.ABBREVIATION";
            strQuery += "    left join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID and p.ORG_ID=o.ORG_ID";
            strQuery += "    where o.ORG_ID="+SqlNumber(ORG_ID);
            strQuery += "    and o.EMPLOYEE_PLAN_ID ="+SqlNumber(PLAN_ID);
            strQuery += " AND O.USER_ID="+ SqlNumber(USER_ID);
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetSavedObjectivesRating(string ORG_ID,string USER_ID,string EMPLOYEE_PLAN_ID, string MULTIRATOR_ID)
        {
            // The inner joins drop any saved rating whose plan or overall-scale detail row is
            // missing. SCALE_LEVEL comes from the plan's overall rating scale.
            string strQuery = "select DISTINCT A.OBJECTIVE_ID,A.MULTIRATOR_RATING ,A.MULTIRATOR_COMMENT,R.SCALE_LEVEL from HR_OBJECTIVE_MULTIRATOR_T A " +
                " INNER JOIN HR_PLAN_SETUP_T P ON A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID AND A.ORG_ID=P.ORG_ID " +
                "INNER JOIN HR_RATING_SCALE_DETAILS_T R ON R.ORG_ID=P.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.MULTIRATOR_RATING " +
            "WHERE A.ORG_ID=" + SqlNumber(ORG_ID) +" AND A.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND A.USER_ID=" + SqlNumber(USER_ID) + " AND A.MULTIRATOR_ID=" + SqlNumber(MULTIRATOR_ID);
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetSavedCompetencyRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID, string MULTIRATOR_ID)
        {
            // Same shape as the objective lookup, but it reads competency ratings. SCALE_LEVEL is
            // likewise resolved through the plan's overall rating scale.
            string strQuery = "SELECT A.COMPETENCY_LIST_ID,A.MULTIRATOR_COMMENT,A.MULTIRATOR_RATING,R.SCALE_LEVEL FROM HR_COMPETENCY_MULTIRATOR_T A" +
            " INNER JOIN HR_PLAN_SETUP_T P ON A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID AND A.ORG_ID=P.ORG_ID" +
            " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON R.ORG_ID=P.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.MULTIRATOR_RATING" +
            " WHERE A.ORG_ID=" + SqlNumber(ORG_ID) + " AND A.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND A.USER_ID=" + SqlNumber(USER_ID)+" AND A.MULTIRATOR_ID="+ SqlNumber(MULTIRATOR_ID);
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetCompetencyData(string ORG_ID, string PLAN_ID)
        {
            string strQuery = " select distinct ";
            strQuery += " t.ORG_ID,  ";
            strQuery += " t.COMPETENCY_LIST_ID, ";
            strQuery += " t.COMPETENCY_LIST_NAME, ";
            strQuery += " t.COMPETENCY_LIST_DESCRIPTION, ";
            // RATING_LOV and DESCRIPTION are empty placeholder columns for the caller to fill.
            strQuery += " '' as RATING_LOV, ";
            strQuery += " '' as DESCRIPTION ";
            strQuery += " from HR_PLAN_SETUP_T P ";
            strQuery += " inner join HR_COMPETENCY_LIST_T t on P.COMPETENCY_TEMPLATE_ID=T.COMPETENCY_ID AND P.ORG_ID=T.ORG_ID";
            strQuery += " where P.ORG_ID = " +  SqlNumber(ORG_ID) + " AND P.PLAN_SETUP_ID=" + SqlNumber(PLAN_ID);
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetObjectiveRatingScale(string ORG_ID, string PLAN_ID)
        {
            string strQuery = "SELECT R.DETAILS_ID,R.NAME,R.DESCRIPTION FROM HR_PLAN_SETUP_T P ";
            strQuery += " left join HR_RATING_SCALE_DETAILS_T R ON P.ORG_ID=R.ORG_ID AND P.OVERALL_RATTING_SCALE=R.RATING_ID";
            // Because of the left join, a plan without a matching scale returns one row of nulls
            // rather than no rows.
            strQuery += " WHERE P.ORG_ID=" + SqlNumber(ORG_ID) + " AND P.PLAN_SETUP_ID=" + SqlNumber(PLAN_ID) + " ORDER BY R.DISPLAY_ORDER ASC";
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetPlanMultiratingType(string ORG_ID, string PLAN_ID)
        {
            string strQuery = "SELECT COMPETENCY_MULTIRATOR,OBJECTIVE_MULTIRATOR FROM HR_PLAN_SETUP_T where ORG_ID="+ SqlNumber(ORG_ID) + " AND PLAN_SETUP_ID=" + SqlNumber(PLAN_ID);
            return DB.ExecuteQuery(strQuery);
        }

        public DataTable GetCompetencyRatingScale(string ORG_ID, string PLAN_ID)
        {
            string strQuery = "SELECT R.DETAILS_ID,R.NAME,R.DESCRIPTION FROM HR_PLAN_SETUP_T P";
            strQuery += " LEFT JOIN HR_COMPETENCY_TEMPLATE_T CT ON CT.ORG_ID=P.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=CT.COMPETENCY_ID";
            // The scale is taken from the plan's competency template rather than the plan's
            // overall scale. Missing links yield null columns.
            strQuery += " left join HR_RATING_SCALE_DETAILS_T R ON P.ORG_ID=R.ORG_ID AND R.RATING_ID=CT.COMPETENCY_RATING_SCALE";
            strQuery += " WHERE P.ORG_ID=" + SqlNumber(ORG_ID) + " AND P.PLAN_SETUP_ID=" + SqlNumber(PLAN_ID) + " order by r.display_order asc";
            return DB.ExecuteQuery(strQuery);
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil. Null is returned as null, so the concatenation adds nothing.
            return value == null ? value : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            decimal number;
            // Returns the trimmed text when it parses as an invariant-culture decimal, e.g. " 42 "
            // gives 42. Anything else gives NULL, and a comparison such as ORG_ID=NULL matches no
            // rows.
            if (value != null && decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                return value.Trim();
            return "NULL";
        }
    }
}
