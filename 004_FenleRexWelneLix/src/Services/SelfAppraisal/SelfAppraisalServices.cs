/*
 * Reads and writes employee self-appraisal data in Oracle by building SQL text and passing it to
 * DB.ExecuteQuery or DB.ExecuteDML. Numeric string inputs are first normalised through SqlNumber,
 * and free-text values are quote-doubled through EscapeSql before being spliced between quotes.
 * Objective updates call ValidateWeightageSum first, which caps total weightage either per
 * category or at 100. Submission runs inside a TransactionHandler, so the status and history
 * writes share one OracleCommand and commit or fail together. The current-date expression in
 * DateNow is reused for date windows and creation dates.
 */
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.HCM;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Web.UI.WebControls;
using FenleRex.DordaTia;

namespace FenleRex.WelneLix.Services.SelfAppraisal
{
    public class SelfAppraisalServices
    {

        /// <summary>
        /// Taken from DBSyntax.GetSysdateSyntax once per instance and inserted into statements
        /// without quotes, so whatever it returns becomes part of the SQL text itself.
        /// </summary>
        private string DateNow = DBSyntax.GetSysdateSyntax();

        /// <summary>
        /// Converts the value to text and doubles every single quote, so O'Brien becomes O''Brien
        /// and fits between the single quotes that callers place around it.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Accepts only text that parses as a 64-bit integer under invariant culture, allowing
        /// surrounding whitespace and a leading sign, and returns its canonical form: ' 042 '
        /// becomes '42' and '-7' stays '-7'. Inputs such as '4.2', '12a', null or out-of-range
        /// numbers throw CustomException.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                throw new CustomException("Invalid numeric value: " + value);
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lists plan templates mapped to the signed-in employee in the given org whose appraisal
        /// window contains the current date. The employee id comes from GetEmployeeId, so an
        /// unmatched user email surfaces here as its CustomException.
        /// </summary>
        public DataTable GetPlanTemplates(string org_id)
        {
            org_id = SqlNumber(org_id);
            string query = "select distinct A.PLAN_SETUP_ID CODE,(b.PLAN_NAME) DESCRIPTION from HR_PLAN_MAPPING_ENTRIES_T a";
            query += " INNER JOIN HR_PLAN_SETUP_T b on a.ORG_ID=b.ORG_ID AND a.PLAN_SETUP_ID=b.PLAN_SETUP_ID";
            // Both window bounds are inclusive, so a plan whose start or end date equals the
            // current date is still listed.
            query +=" where EMPLOYEEID=" + GetEmployeeId() + " AND a.ORG_ID=" + org_id + " AND TO_DATE(" + DateNow + ")>=TO_DATE(B.APPRAISAL_START_DATE) AND TO_DATE(" + DateNow + ")<=TO_DATE(B.APPRAISAL_END_DATE) ";
            return DB.ExecuteQuery(query);
        }


        /// <summary>
        /// Returns the employee's own saved objective ratings for one plan with each rating's scale
        /// name and level. Ratings are looked up within the plan's overall rating scale, so a
        /// rating whose detail row belongs to another scale is dropped by the inner join.
        /// </summary>
        public DataTable GetSavedObjectivesRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);

            string query = "select DISTINCT A.OBJECTIVE_ID,A.RATING,R.NAME,A.EMPLOYEE_COMMENT,R.SCALE_LEVEL from HR_OBJECTIVES_APPRAISAL_T A"
                + " INNER JOIN HR_PLAN_SETUP_T P ON A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID AND A.ORG_ID=P.ORG_ID"
                + " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON R.ORG_ID=P.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.RATING"
                + " WHERE A.ORG_ID=" + ORG_ID + " AND A.EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID + " AND A.USER_ID=" + USER_ID;
            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Validation runs first, so a weightage that breaks the plan's cap throws and nothing is
        /// written. Both dates are converted with DateFormats.DD_MM_YYYY, so the model's date
        /// strings must follow that format.
        /// </summary>
        public void UpdateObjective(ObjectiveModel model)
        {
            ValidateWeightageSum(model);
            string objSql = "UPDATE HR_EMPLOYEE_PLAN_OBJECTIVES_T "
                + "SET NAME='" + EscapeSql(model.NAME) + "'"
                + " ,CATEGORY='" + EscapeSql(model.CATEGORY) + "'"
                + ",WEIGHTAGE='" + EscapeSql(model.WEIGHTAGE) + "'"
                + ",PRIORITY='" + EscapeSql(model.PRIORITY) + "'"
                + ",TARGET_COMPLETION_DATE=to_date('" + EscapeSql(model.TARGET_COMPLETION_DATE) + "','" +DateFormats.DD_MM_YYYY +"')"
                + ",DETAILS='" + EscapeSql(model.DETAILS) + "'"
                + ",KPI='" + EscapeSql(model.KPI) + "'"
                + ",COMPLETION_PERCENTAGE='" + EscapeSql(model.COMPLETION_PERCENTAGE) + "'"
                + ",START_DATE=to_date('" + EscapeSql(model.START_DATE) + "','" + DateFormats.DD_MM_YYYY + "')"
                + " WHERE ORG_ID =" + model.ORG_ID.ToString()
                + " AND USER_ID=" + model.USER_ID.ToString()
                + " AND EMPLOYEE_PLAN_ID =" + model.EMPLOYEE_PLAN_ID.ToString()
                + " AND OBJECTIVE_ID =" + model.OBJECTIVE_ID.ToString();
            DB.ExecuteDML(objSql);
        }

        /// <summary>
        /// Checks that the new weightage plus the weightage of the employee's other objectives in
        /// the plan stays within the plan's limit. The plan row must exist, since Rows[0] is read
        /// without a count check. Weightage type 'C' uses a per-category cap; any other type caps
        /// the total at 100. Excluding the objective's own id keeps its stored weightage out of the
        /// sum, so re-saving an objective never counts it twice.
        /// </summary>
        public void ValidateWeightageSum(ObjectiveModel model)
        {
            int newSumWeightage, sumWeightage;
            string sql = "select WEIGHTAGE_TYPE from hr_plan_setup_t WHERE ORG_ID= " + model.ORG_ID.ToString() + " AND PLAN_SETUP_ID=" + model.EMPLOYEE_PLAN_ID.ToString();
            DataTable dt = DB.ExecuteQuery(sql);

            if (dt.Rows[0][0].ToString() == "C")
            {
                string category = model.CATEGORY;
                // Without a category nothing is checked, so a category-type plan accepts any
                // weightage for an uncategorised objective.
                if (!string.IsNullOrEmpty(category))
                {
                    sql = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0) FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID=" + model.ORG_ID.ToString()
                        + " AND EMPLOYEE_PLAN_ID=" + model.EMPLOYEE_PLAN_ID.ToString() + " AND USER_ID=" + model.USER_ID.ToString() + " AND OBJECTIVE_ID!=" + model.OBJECTIVE_ID.ToString()
                        + " and category='" + EscapeSql(category) + "'";
                    // NVL with 0 turns an empty sum into 0, so the first objective of a category
                    // is compared on its own weightage.
                    newSumWeightage = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                    sumWeightage = Convert.ToInt32(model.WEIGHTAGE);
                    sql = "SELECT OBJECTIVE_VALUE FROM HR_PLAN_OBJETIVE_MAPPING_T where org_id=" + model.ORG_ID.ToString() + " and plan_setup_id=" + model.EMPLOYEE_PLAN_ID.ToString()
                          + " and OBJECIVE_TYPE='" + EscapeSql(category) + "'";
                    // The cap is the OBJECTIVE_VALUE mapped to this category for the plan; its row
                    // must exist, as Rows[0] is read directly.
                    int value = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());

                    // Example: other objectives in the category total 30 and the cap is 50; a new
                    // weightage of 25 gives 55 and throws, while 20 gives exactly 50 and passes
                    // because the test is strictly greater.
                    if ((newSumWeightage + sumWeightage) > value)
                    {
                        throw new CustomException("Sum Weightage can't be greater than " + value);
                    }
                }

            }
            else
            {
                sql = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0) FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID=" + model.ORG_ID.ToString()
                    + " AND EMPLOYEE_PLAN_ID=" + model.EMPLOYEE_PLAN_ID.ToString() + " AND USER_ID=" + model.USER_ID.ToString() + " AND OBJECTIVE_ID!=" + model.OBJECTIVE_ID.ToString();
                newSumWeightage = Convert.ToInt32(DB.ExecuteQuery(sql).Rows[0][0].ToString());
                sumWeightage = Convert.ToInt32(model.WEIGHTAGE);

                // Example: other objectives total 60; a weightage of 40 reaches 100 and passes,
                // while 41 reaches 101 and throws.
                if ((newSumWeightage + sumWeightage) > 100)
                {
                    throw new CustomException("Sum Weightage can't be greater than 100");
                }
            }
            
            
        }

        /// <summary>
        /// Marks the employee's appraisal for the plan as submitted ('S'). The lookup and every
        /// write go through the transaction's command, so they commit or roll back together.
        /// </summary>
        public void SubmitAppraisal(string ORG_ID, string EMPLOYEE_PLAN_ID, string USER_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);
            USER_ID = SqlNumber(USER_ID);
            TransactionHandler zth = new TransactionHandler();
            TransactionHandler.TransactionBody doIt = delegate (OracleCommand command)
            {
                string sql = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_STATUS_T where org_id=" + ORG_ID + " AND USER_ID=" + USER_ID + " AND EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID;
                // A result of 0 means no status row exists yet for this org, user and plan, which
                // marks a first submission.
                int maxID = Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());

                // A first submission inserts a status row with CODE 1 and writes no history. A
                // later submission appends a history entry and then updates the existing status,
                // both in the same transaction.
                if (maxID == 0)
                {
                    sql = "insert into HR_APPRAISAL_STATUS_T(ORG_ID,EMPLOYEE_PLAN_ID,USER_ID ,CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
                    sql += ORG_ID;
                    sql += ",'"+ EMPLOYEE_PLAN_ID +"'";
                    sql += ",'" + USER_ID + "'";
                    sql += ",'" + (++maxID) + "'";
                    sql += ",'S'";
                    sql += ",'" + EscapeSql(UserGlobals.GetUserName()) + "'";
                    sql += "," + DateNow + ")";
                }
                else
                {
                    sql = "update HR_APPRAISAL_STATUS_T set STATUS='S' where ORG_ID=" + ORG_ID + " AND EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID + " AND USER_ID=" + USER_ID;
                    UpdateAppraisalHistory(ORG_ID, USER_ID, EMPLOYEE_PLAN_ID, "S", command);
                }
                DB.ExecuteDML(sql, command);
            };
            zth.ExecuteTransaction(doIt);

        }

        /// <summary>
        /// Appends a history row numbered one past the highest CODE already stored for that org,
        /// user and plan: with codes 1 and 2 present it writes 3, and with none it writes 1. The
        /// user id is also stored as UPDATE_PERSON_ID. The caller's transaction command must be
        /// passed so the read and the insert join that transaction.
        /// </summary>
        public void UpdateAppraisalHistory(string ORG_ID,string USER_ID, string EMPLOYEE_PLAN_ID,string STATUS, OracleCommand command)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);
            string sql = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_HISTORY_T WHERE ORG_ID=" + ORG_ID + " AND USER_ID=" + USER_ID + " AND EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID;
            int maxID = Convert.ToInt32(DB.ExecuteQuery(sql, command).Rows[0][0].ToString());

            sql = "INSERT INTO HR_APPRAISAL_HISTORY_T(ORG_ID,USER_ID,UPDATE_PERSON_ID,EMPLOYEE_PLAN_ID,CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
            sql += "'" + ORG_ID + "'";
            sql += ",'" + USER_ID + "'";
            sql += ",'" + USER_ID + "'";
            sql += ",'" + EMPLOYEE_PLAN_ID + "'";
            sql += ",'" + (++maxID) + "'";
            sql += ",'" + EscapeSql(STATUS) + "'";
            sql += ",'" + EscapeSql(UserGlobals.GetUserName()) + "'";
            sql += "," + DateNow + ")";
            DB.ExecuteDML(sql, command);

        }

        /// <summary>
        /// Returns the employee's saved competency ratings for one plan. The inner joins require
        /// the plan and its competency template to exist, and the rating detail is matched only by
        /// detail id and org, not by scale.
        /// </summary>
        public DataTable GetSavedCompetencyRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);

            string query = "select CA.COMPETENCY_LIST_ID,CA.RATING,CA.EMPLOYEE_COMMENT,R.SCALE_LEVEL,R.NAME from HR_COMPETENCY_APPRAISAL_T CA"
                + " INNER JOIN HR_PLAN_SETUP_T P ON CA.ORG_ID=P.ORG_ID AND CA.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID"
                + " INNER JOIN HR_COMPETENCY_TEMPLATE_T C ON CA.ORG_ID=C.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=C.COMPETENCY_ID"
                + " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON CA.RATING=R.DETAILS_ID AND CA.ORG_ID=R.ORG_ID"
                + "  WHERE CA.ORG_ID=" + ORG_ID + " AND CA.EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID + " AND CA.USER_ID=" + USER_ID;
            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Lists one employee's history for a plan with a serial number ordered by CODE, the names
        /// of the employee and of the updater, the return reason and a DD_MM_YYYY creation date.
        /// </summary>
        public DataTable GetAppraisalHistory(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID,string APP_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);
            APP_ID = SqlNumber(APP_ID);
            
                string query = "select ROW_NUMBER() OVER(ORDER BY A.CODE ASC) AS SERIAL_NUMBER,A.USER_ID,A.UPDATE_PERSON_ID,(E1.FIRSTNAME||' '||E1.MIDDLENAME||''||E1.LASTNAME)FULLNAME,D.DESCRIPTION STATUS,";
                query += " (E2.FIRSTNAME||' '||E2.MIDDLENAME||''||E2.LASTNAME)MANAGER_FULLNAME,A.RETURN_REASON,TO_CHAR(A.CREATION_DATE,'"+DateFormats.DD_MM_YYYY +"')CREATION_DATE";
                query += " from HR_APPRAISAL_HISTORY_T A";
                query += " LEFT JOIN EMPLOYEE E1 ON A.ORG_ID=E1.ORG_ID AND A.USER_ID=E1.EMPLOYEEID";
                query += " LEFT JOIN EMPLOYEE E2 ON A.ORG_ID=E2.ORG_ID AND A.UPDATE_PERSON_ID=E2.EMPLOYEEID";
                // Status text comes from the 'SUBMISSION STATUS' lookup of the given application.
                // These joins are outer, so history rows without a matching employee or lookup
                // still appear, with null columns.
                query += " left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.org_id \r\n  AND c.APPLICATION_ID=" + APP_ID + " and C.SETUP_NAME='SUBMISSION STATUS'";
                query += " LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID and  A.STATUS = D.ABBREVIATION";
                query += " WHERE A.ORG_ID=" + ORG_ID + " AND A.USER_ID=" + USER_ID + " AND A.EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID;
                return DB.ExecuteQuery(query);
            
        }

        /// <summary>
        /// Finds the employee whose official email equals the email of the signed-in user's
        /// account. No match throws CustomException; if several rows match, the first one returned
        /// is used.
        /// </summary>
        public string GetEmployeeId()
        {
            string sql = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='"+ EscapeSql(UserGlobals.GetUserName())+"' ";
            DataTable validateEmailDT = DB.ExecuteQuery(sql);
            if (validateEmailDT.Rows.Count == 0) throw new CustomException("User email does not match with employee email");
            return validateEmailDT.Rows[0][0].ToString();
        }

        /// <summary>
        /// Returns the details of one rating scale in the org, ordered by display order, with the
        /// detail id exposed as CODE.
        /// </summary>
        public DataTable GetRatingScales(int id, string org_id)

        {

            string query = "select distinct ";
            query += " DETAILS_ID as CODE,DISPLAY_ORDER,";
            query += " NAME, DESCRIPTION,SCALE_LEVEL";

            query += " from HR_RATING_SCALE_DETAILS_T";
            query += " where RATING_ID = " + id.ToString() + " and org_id=" + SqlNumber(org_id) + " order by display_order asc";
            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Returns code and description pairs from the active 'PLAN STATUS' lookup with no org or
        /// application filter; distinct removes repeated pairs.
        /// </summary>
        public DataTable GetPlanStatus()
        {

            string query = "select distinct ";
            query += " c.ABBREVIATION CODE,";
            query += " c.DESCRIPTION";

            query += " from GEN_PARAM_SETUPHD_T p";
            query += " inner join GEN_PARAM_SETUP_DTL_T c on p.SETUP_ID = c.SETUP_ID";
            query += " where p.SETUP_NAME = 'PLAN STATUS' AND p.ACTIVE ='1' AND c.ACTIVE ='1' ";

            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Totals weightage and completion percentage over every objective row in the org given by
        /// o. An org with no objectives still yields one row, holding nulls.
        /// </summary>
        public DataTable CountCellValues(string o)

        {

            string query = "select ";
            query += " SUM(WEIGHTAGE) as Weightage,";

            query += " SUM(COMPLETION_PERCENTAGE) as Percentage";


            query += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T where org_id=" + SqlNumber(o);



            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Returns, as text, one more than the highest maxColumn value in tableName, with
        /// DBSyntax.IsNull supplying 0 when there is no maximum. whereCondition is appended exactly
        /// as given, so it must hold a complete clause, WHERE keyword included.
        /// </summary>
        public string GetMaxNumber(string tableName, string maxColumn, string whereCondition)

        {

            string query = "select " + DBSyntax.IsNull("max(" + maxColumn + ")", "0") + "+1 from " + tableName + " " + whereCondition;

            DataTable dt = DB.ExecuteQuery(query);

            string maxID = dt.Rows[0][0].ToString();


            return maxID;


        }

        /// <summary>
        /// Builds one summary for an employee's plan: objective weightage and completion totals,
        /// plan dates and settings, submission and plan status texts, and the manager comment and
        /// overall rating with its scale name. The query starts from the objectives table, so an
        /// employee with no objectives in the plan gets no rows.
        /// </summary>
        public DataTable CountTableValuesViaID(int id,string org_id,string app_id,string user_id)

        {

            string query = "select ";
            query += " SUM(o.WEIGHTAGE) as Weightage,to_char(p.APPRAISAL_END_DATE,'dd-MM-yyyy')APPRAISAL_END_DATE ,";

            query += " SUM(o.COMPLETION_PERCENTAGE) as Percentage,ma.MANAGER_COMMENT,ma.MANAGER_OVERALL_RATING, ";
            query += " TO_CHAR( p.START_DATE, 'DD/MM/YYYY' ) as StartDate,app.STATUS,gb.DESCRIPTION STATUS_VAL, ";
            query += " TO_CHAR(p.END_DATE, 'DD/MM/YYYY' ) as EndDate, ";
            query += " TO_CHAR(p.OBJECTIVE_SETTING_END_DATE, 'DD/MM/YYYY' ) as ObjSetEndDate, ";

            query += " d.DESCRIPTION, TO_CHAR(P.APPRAISAL_START_DATE,'"+DateFormats.DD_MM_YYYY+"')APPRAISAL_START_DATE,";
            query += " p.COMPETENCY_TEMPLATE_ID as COMPETENCYID,P.COMPETENCY_PERCENTAGE,P.OBJECTIVE_PERCENTAGE,";
            query += " p.OVERALL_RATTING_SCALE as SCALEID,p.WEIGHTAGE_TYPE,p.PLAN_NAME,rs.NAME SCALE_DESCRIPTION";
            
            // The 'SUBMISSION STATUS' lookup is joined twice: a/b matches each objective's
            // SUBMISSION_STATUS, and ga/gb resolves the appraisal status row's STATUS into
            // STATUS_VAL. The plan-status header c takes its org and application from a, so when a
            // finds no header, the plan status description is null too.
            query += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T o \r\n  left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = o.org_id \r\n  AND a.APPLICATION_ID=" + SqlNumber(app_id) + " and a.SETUP_NAME='SUBMISSION STATUS'";
            query += " \r\n  left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=o.SUBMISSION_STATUS";
            query += " inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID \r\n " +
                " left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.org_id \r\n  " +
                "AND c.APPLICATION_ID=a.APPLICATION_ID and C.SETUP_NAME='PLAN STATUS' \r\n" +
                " LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID "
                + "and  p.PLAN_STATUS = D.ABBREVIATION "
                + " \r\n  left outer join HR_APPRAISAL_STATUS_T app ON app.ORG_ID=o.ORG_ID AND app.EMPLOYEE_PLAN_ID=o.EMPLOYEE_PLAN_ID AND APP.USER_ID=O.USER_ID " +
                " \r\n  left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = o.org_id \r\n  AND ga.APPLICATION_ID=" + SqlNumber(app_id) + " and ga.SETUP_NAME='SUBMISSION STATUS' " +
                "   \r\n  left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and  ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS" +
                " left outer join HR_MANAGER_APPRAISAL_HEADER_T ma on ma.org_id=o.org_id and ma.employee_plan_id=o.employee_plan_id and ma.user_id=o.user_id" +
                " left outer join HR_RATING_SCALE_DETAILS_T rs on rs.org_id=ma.org_id and rs.DETAILS_ID=ma.MANAGER_OVERALL_RATING ";
            query += " where o.EMPLOYEE_PLAN_ID='" + id.ToString() + "' and o.org_id=" + SqlNumber(org_id) + " and o.USER_ID=" + SqlNumber(user_id);
            // Every non-aggregated column in the select list must also appear here, or Oracle
            // rejects the query.
            query += " GROUP BY ";
            query +=" app.STATUS,p.START_DATE, P.APPRAISAL_START_DATE,P.APPRAISAL_END_DATE,";
            query += " p.END_DATE,ma.MANAGER_OVERALL_RATING,P.COMPETENCY_PERCENTAGE,P.OBJECTIVE_PERCENTAGE, ";
            query += " p.OBJECTIVE_SETTING_END_DATE, ";
            query += " D.DESCRIPTION, ";
            query += " p.COMPETENCY_TEMPLATE_ID, ";
            query += " p.OVERALL_RATTING_SCALE,gb.DESCRIPTION,ma.MANAGER_COMMENT,p.WEIGHTAGE_TYPE,p.PLAN_NAME,rs.NAME ";





            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Same shape as GetSavedObjectivesRating, but reads the manager's ratings and comments,
        /// again matched within the plan's overall rating scale.
        /// </summary>
        public DataTable GetSavedManagerObjectivesRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);

            string query = " select DISTINCT A.OBJECTIVE_ID,A.MANAGER_RATING,R.NAME,A.MANAGER_COMMENT,R.SCALE_LEVEL from HR_OBJ_MANAGER_APPRAISAL_T A"
                + "  INNER JOIN HR_PLAN_SETUP_T P ON A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID AND A.ORG_ID=P.ORG_ID "
                + " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON R.ORG_ID=P.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.MANAGER_RATING "
                + " WHERE A.ORG_ID=" + ORG_ID + " AND A.EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID + " AND A.USER_ID=" + USER_ID;
            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Manager counterpart of GetSavedCompetencyRating; rating details are again matched only
        /// by detail id and org.
        /// </summary>
        public DataTable GetSavedManagerCompetencyRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            ORG_ID = SqlNumber(ORG_ID);
            USER_ID = SqlNumber(USER_ID);
            EMPLOYEE_PLAN_ID = SqlNumber(EMPLOYEE_PLAN_ID);

            string query = "select CA.COMPETENCY_LIST_ID,CA.MANAGER_RATING,CA.MANAGER_COMMENT,R.SCALE_LEVEL,R.NAME from HR_COMP_MANAGER_APPRAISAL_T CA "
                + "  INNER JOIN HR_PLAN_SETUP_T P ON CA.ORG_ID=P.ORG_ID AND CA.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID  "
                + "  INNER JOIN HR_COMPETENCY_TEMPLATE_T C ON CA.ORG_ID=C.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=C.COMPETENCY_ID"
                + " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON CA.MANAGER_RATING=R.DETAILS_ID AND CA.ORG_ID=R.ORG_ID"
                + " WHERE CA.ORG_ID=" + ORG_ID + " AND CA.EMPLOYEE_PLAN_ID=" + EMPLOYEE_PLAN_ID + " AND CA.USER_ID=" + USER_ID;
            return DB.ExecuteQuery(query);

        }


        /// <summary>
        /// Returns one objective of an employee's plan with its category and priority descriptions
        /// and DD/MM/YYYY dates. The priority join is inner, so an objective whose PRIORITY has no
        /// detail row is not returned, while the outer category join may leave CATEGORY_NAME null.
        /// COMMENTS and Action are constant columns that carry no table data.
        /// </summary>
        public DataTable GetObjectivesViaID(int id, string org_id, string EMPLOYEE_PLAN_ID,string USER_ID)

        {



            string query = " select distinct  ";



            query += "    o.ORG_ID,  p.WEIGHTAGE_TYPE,  ";

            query += "    o.EMPLOYEE_PLAN_ID,  ";

            query += "    o.OBJECTIVE_ID,  ";

            query += "    o.NAME,  ";

            query += "    o.DETAILS,  ";

            query += "    o.KPI,  ";

            query += "    o.CATEGORY,  ";

            query += "    b.DESCRIPTION as CATEGORY_NAME,  ";



            query += "    o.PRIORITY,  ";

            query += "    pd.DESCRIPTION as PRIORITY_NAME,  ";





            query += "    o.WEIGHTAGE, ";

            query += "    o.COMPLETION_PERCENTAGE, ";

            query += "    TO_CHAR( o.START_DATE, 'DD/MM/YYYY' ) as START_DATE, ";

            query += "    TO_CHAR( o.TARGET_COMPLETION_DATE, 'DD/MM/YYYY' ) as TARGET_COMPLETION_DATE, ";



            query += "    '' as COMMENTS, ";

            query += "    '' as Action ";



            query += "    from HR_EMPLOYEE_PLAN_OBJECTIVES_T o";

            query += "    inner join GEN_PARAM_SETUP_DTL_T pd on o.PRIORITY = pd.CODE";
            query += "    inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID AND P.ORG_ID=O.ORG_ID "
                + "left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = p.org_id \r\n  AND a.APPLICATION_ID = p.APPLICATION_ID and a.SETUP_NAME = 'OBJECTIVE CATEGORY' "
                + " LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and O.category = b.ABBREVIATION";

            query += "    where o.OBJECTIVE_ID=" + id.ToString() + " and o.ORG_ID=" + SqlNumber(org_id) + "  AND O.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND O.USER_ID="+SqlNumber(USER_ID);
          

            return DB.ExecuteQuery(query);

        }

        /// <summary>
        /// Returns the details of the rating scale attached to one competency template in the org,
        /// ordered by display order, with the detail id as CODE.
        /// </summary>
        public DataTable GetCompetencyRatingScales(int competency_id, string org_id)

        {

            string query = "select R.DETAILS_ID CODE,R.SCALE_LEVEL,r.display_order,R.NAME,R.DESCRIPTION from HR_COMPETENCY_TEMPLATE_T C ";

            query +=" INNER JOIN HR_RATING_SCALE_DETAILS_T R ON C.ORG_ID=R.ORG_ID AND C.COMPETENCY_RATING_SCALE=R.RATING_ID";
            query += " where C.COMPETENCY_ID = " + competency_id.ToString() + " and C.org_id=" + SqlNumber(org_id) + " order by r.display_order asc";
            
            


            return DB.ExecuteQuery(query);

        }

    }

}
