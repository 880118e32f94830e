/*
 * Reads and writes an HR appraisal database for a manager's view of subordinates' plans,
 * objectives, competencies and ratings, building SQL text by hand and running it through DB. Two
 * private helpers shape every value: EscapeSql doubles single quotes so text fits inside a quoted
 * literal, and SqlNumber rejects any string that does not parse as a plain decimal. The current
 * user comes from UserGlobals; GetEmployeeId maps that user to an employee,
 * GetEmployeeSubordinates lists the employees they supervise, and GetPlanTemplates uses that list
 * to find the plans. Objective edits pass through ValidateWeightageSum before UpdateObjective
 * writes them, and CountTableValuesViaID seeds missing self-appraisal rows before it returns a
 * plan summary.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Globalization;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Models.HCM;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.HCM
{
    public class ManagerAppraisalService
    {
        /// <summary>
        /// Lists the plans (CODE, DESCRIPTION) that have both an appraisal header and a status row
        /// for any subordinate of the current user. The subordinate ids are joined with commas for
        /// the IN list, so rows with ids 5 and 7 give "5,7". GetEmployeeSubordinates throws when
        /// there are none, so the loop always sees at least one row.
        /// </summary>
        public DataTable GetPlanTemplates(string org_id)
        {
            DataTable subordinates = GetEmployeeSubordinates(org_id);
            string employees = "";
            string query;
            foreach (DataRow item in subordinates.Rows)
            {
                if (employees != "")
                {
                    employees += ",";
                }
                employees += item["EMPLOYEEID"]?.ToString();
            }
            query = "SELECT P.PLAN_SETUP_ID CODE," +
                "P.PLAN_NAME DESCRIPTION " +
                "FROM HR_PLAN_APPRAISAL_HEADER_T A " +
                "INNER JOIN HR_APPRAISAL_STATUS_T B ON A.ORG_ID=B.ORG_ID AND A.EMPLOYEE_PLAN_ID=B.EMPLOYEE_PLAN_ID AND A.USER_ID=B.USER_ID " +
                "INNER JOIN HR_PLAN_SETUP_T P ON P.ORG_ID=A.ORG_ID AND P.PLAN_SETUP_ID=A.EMPLOYEE_PLAN_ID " +
                "where a.USER_ID IN(" + employees + ") AND a.ORG_ID=" + SqlNumber(org_id);
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Holds the database's current-date expression from DBSyntax, computed once when the
        /// service is constructed.
        /// </summary>
        string DateNow = DBSyntax.GetSysdateSyntax();

        /// <summary>
        /// Converts any value to text and doubles each single quote, so O'Neil becomes O''Neil
        /// inside a quoted SQL literal; the caller supplies the surrounding quotes.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Accepts optional surrounding whitespace, a leading sign and a decimal point under the
        /// invariant culture, and throws FormatException otherwise. It returns the input unchanged,
        /// so " 12 " passes and is emitted with its spaces, while "1,000" and "1e5" are rejected
        /// because thousands separators and exponents are not allowed.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (!decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException("Invalid numeric value.");
            }
            return value;
        }

        /// <summary>
        /// Returns the employee's own objective ratings with the rating's name and scale level. The
        /// join through the plan's OVERALL_RATTING_SCALE keeps only ratings whose DETAILS_ID
        /// belongs to that plan's overall scale.
        /// </summary>
        public DataTable GetSavedObjectivesRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            string query = "select DISTINCT A.OBJECTIVE_ID,A.RATING,R.NAME,A.EMPLOYEE_COMMENT,R.SCALE_LEVEL " +
                "from HR_OBJECTIVES_APPRAISAL_T A " +
                "INNER JOIN HR_PLAN_SETUP_T P ON A.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID AND A.ORG_ID=P.ORG_ID " +
                "INNER JOIN HR_RATING_SCALE_DETAILS_T R ON R.ORG_ID=P.ORG_ID AND R.RATING_ID=P.OVERALL_RATTING_SCALE AND R.DETAILS_ID=A.RATING " +
                "WHERE A.ORG_ID=" + SqlNumber(ORG_ID) + " AND A.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND A.USER_ID=" + SqlNumber(USER_ID);
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Returns one manager's rating and comment per objective for the employee and plan; no
        /// scale join, so raw rating ids come back.
        /// </summary>
        public DataTable GetSavedManagerObjectivesRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID , string MANAGER_ID)
        {
            string query = " select MA.OBJECTIVE_ID," +
                            "MA.MANAGER_RATING," +
                            "MA.MANAGER_COMMENT " +
                            " from HR_OBJ_MANAGER_APPRAISAL_T MA " +
                            "WHERE MA.ORG_ID=" + SqlNumber(ORG_ID) + " AND MA.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) +
                            " AND MA.USER_ID=" + SqlNumber(USER_ID) + " AND MA.MANAGER_ID=" + SqlNumber(MANAGER_ID);
            return DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Validation runs first, so an objective whose weightage would exceed the allowed total is
        /// never written: ValidateWeightageSum throws CustomException before the UPDATE is built.
        /// Both dates are parsed by to_date with DateFormats.DD_MM_YYYY, so the model must carry
        /// them in that format. The row is matched on all four keys: org, user, plan and objective.
        /// </summary>
        public void UpdateObjective(ObjectiveModel model)
        {
            ValidateWeightageSum(model);
            string query = "UPDATE HR_EMPLOYEE_PLAN_OBJECTIVES_T SET " +
                " NAME='" + EscapeSql(model.NAME) + "'" +
                " ,CATEGORY='" + EscapeSql(model.CATEGORY) + "'" +
                " ,WEIGHTAGE='" + EscapeSql(model.WEIGHTAGE) + "'" +
                " ,PRIORITY='" + EscapeSql(model.PRIORITY) + "'" +
                ",TARGET_COMPLETION_DATE=to_date('" + EscapeSql(model.TARGET_COMPLETION_DATE) + "','" + DateFormats.DD_MM_YYYY + "')" +
                ",DETAILS='" + EscapeSql(model.DETAILS) + "'" +
                ",KPI='" + EscapeSql(model.KPI) + "'" +
                ",COMPLETION_PERCENTAGE='" + EscapeSql(model.COMPLETION_PERCENTAGE) + "'" +
                ",START_DATE=to_date('" + EscapeSql(model.START_DATE) + "','" + DateFormats.DD_MM_YYYY + "')" + 
                " WHERE ORG_ID =" + SqlNumber(model.ORG_ID.ToString()) +
                " AND USER_ID=" + SqlNumber(model.USER_ID.ToString()) +
                " AND EMPLOYEE_PLAN_ID =" + SqlNumber(model.EMPLOYEE_PLAN_ID.ToString()) +
                " AND OBJECTIVE_ID =" + SqlNumber(model.OBJECTIVE_ID.ToString());
            DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Enforces the weightage cap for one objective, counting the other objectives already
        /// stored and excluding this one by OBJECTIVE_ID, so editing an objective replaces its old
        /// weight rather than adding to it. The plan's WEIGHTAGE_TYPE picks the rule, and the query
        /// expects the plan row to exist.
        /// </summary>
        public void ValidateWeightageSum(ObjectiveModel model)
        {
            int sum, weigthage ;
            string query = "select WEIGHTAGE_TYPE from hr_plan_setup_t WHERE ORG_ID= " + SqlNumber(model.ORG_ID.ToString()) + 
                " AND PLAN_SETUP_ID=" + SqlNumber(model.EMPLOYEE_PLAN_ID.ToString());
            DataTable dt = DB.ExecuteQuery(query);
            // Type "C" caps each category separately, using the limit stored in the objective
            // mapping table for that category; an objective with no category skips the check
            // entirely.
            if (dt.Rows[0][0].ToString() == "C")
            {
                string category = model.CATEGORY;
                if (!string.IsNullOrEmpty(category))
                {
                    query = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0)" +
                                            " FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID=" + SqlNumber(model.ORG_ID.ToString()) +
                                            " AND EMPLOYEE_PLAN_ID=" + SqlNumber(model.EMPLOYEE_PLAN_ID.ToString()) + " AND USER_ID=" + SqlNumber(model.USER_ID.ToString()) +
                                            " AND OBJECTIVE_ID!=" + SqlNumber(model.OBJECTIVE_ID.ToString()) + " and category='" + EscapeSql(category) + "'";
                    sum = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
                    weigthage = Convert.ToInt32(model.WEIGHTAGE);

                    query = "SELECT OBJECTIVE_VALUE FROM HR_PLAN_OBJETIVE_MAPPING_T where org_id=" + SqlNumber(model.ORG_ID.ToString()) +
                        " and plan_setup_id=" + SqlNumber(model.EMPLOYEE_PLAN_ID.ToString()) + " and OBJECIVE_TYPE='" + EscapeSql(category) + "'";
                    int eq_value = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());

                    // Example: other objectives in the category sum to 40, the mapped limit is 50,
                    // and this objective asks for 15; 55 is greater than 50, so it throws.
                    if (sum + weigthage > eq_value)
                    {
                        throw new CustomException("Sum Weightage can't be greater than "+ eq_value.ToString());
                    }
                }
            }
            else
            {
                // Any other weightage type applies a single cap of 100 across all of the user's
                // objectives in the plan. NVL turns an empty set into 0.
                query = " select " + DBSyntax.NVL + "(sum(WEIGHTAGE),0)" +
                                            " FROM HR_EMPLOYEE_PLAN_OBJECTIVES_T WHERE ORG_ID=" + SqlNumber(model.ORG_ID.ToString()) +
                                            " AND EMPLOYEE_PLAN_ID=" + SqlNumber(model.EMPLOYEE_PLAN_ID.ToString()) + " AND USER_ID=" + SqlNumber(model.USER_ID.ToString()) +
                                            " AND OBJECTIVE_ID!=" + SqlNumber(model.OBJECTIVE_ID.ToString());
                sum = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
                weigthage = Convert.ToInt32(model.WEIGHTAGE);
                // Example: others sum to 60; a weightage of 30 gives 90 and passes, while 45 gives
                // 105 and throws.
                if (sum + weigthage > 100)
                {
                    throw new CustomException("Sum Weightage can't be greater than 100");
                }
            }
            
        }

        /// <summary>
        /// Marks the employee's appraisal as submitted ('S'). The highest CODE on the status rows
        /// tells whether any row exists: NVL yields 0 when there is none.
        /// </summary>
        public void SubmitAppraisal(string ORG_ID, string EMPLOYEE_PLAN_ID ,string USER_ID )
        {
            string query = "SELECT " + DBSyntax.NVL + "(MAX(CODE),0) FROM HR_APPRAISAL_STATUS_T where org_id=" + SqlNumber(ORG_ID) + 
                " AND USER_ID=" + SqlNumber(USER_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID);
            int max = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString());
            // With no existing row, a new one is inserted with CODE 1 (0 incremented) and the
            // current user and date as creator. Otherwise every status row for this org, plan and
            // user is updated to 'S'.
            if (max==0)
            {
                query = "insert into HR_APPRAISAL_STATUS_T(ORG_ID,EMPLOYEE_PLAN_ID,USER_ID,CODE,STATUS,CREATED_BY,CREATION_DATE) VALUES(";
                query += SqlNumber(ORG_ID);
                query += ",'" + EscapeSql(EMPLOYEE_PLAN_ID) + "'";
                query += ",'" + EscapeSql(USER_ID) + "'";
                query += ",'" + (++max).ToString() + "'";
                query += ",'S'";
                query += ",'" + EscapeSql(UserGlobals.GetUserName()) + "'";
                query += "," + DBSyntax.GetSysdateSyntax() + ")";
            }
            else
            {
                query = "update HR_APPRAISAL_STATUS_T set STATUS='S'" +
                " where ORG_ID=" + SqlNumber(ORG_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND USER_ID=" + SqlNumber(USER_ID);
            }
            DB.ExecuteQuery(query);
        }

        /// <summary>
        /// Returns the employee's competency ratings, joining through the plan's competency
        /// template and matching the rating to scale details by DETAILS_ID and org only.
        /// </summary>
        public DataTable GetSavedCompetencyRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID)
        {
            string query = "select CA.COMPETENCY_LIST_ID,CA.RATING,CA.EMPLOYEE_COMMENT,R.SCALE_LEVEL,R.NAME " +
                "from HR_COMPETENCY_APPRAISAL_T CA " +
                "INNER JOIN HR_PLAN_SETUP_T P ON CA.ORG_ID=P.ORG_ID AND CA.EMPLOYEE_PLAN_ID=P.PLAN_SETUP_ID " +
                "INNER JOIN HR_COMPETENCY_TEMPLATE_T C ON CA.ORG_ID=C.ORG_ID AND P.COMPETENCY_TEMPLATE_ID=C.COMPETENCY_ID " +
                "INNER JOIN HR_RATING_SCALE_DETAILS_T R ON CA.RATING=R.DETAILS_ID AND CA.ORG_ID=R.ORG_ID " +
                "WHERE CA.ORG_ID=" + SqlNumber(ORG_ID) + " AND CA.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND CA.USER_ID=" + SqlNumber(USER_ID);
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Returns one manager's competency ratings and comments for the employee and plan, without
        /// scale details.
        /// </summary>
        public DataTable GetSavedManagerCompetencyRating(string ORG_ID, string USER_ID, string EMPLOYEE_PLAN_ID , string MANAGER_ID)
        {
            string query = "select CA.COMPETENCY_LIST_ID,CA.MANAGER_RATING,CA.MANAGER_COMMENT " +
                " from HR_COMP_MANAGER_APPRAISAL_T CA  " +
                " WHERE CA.ORG_ID=" + SqlNumber(ORG_ID) + " AND CA.EMPLOYEE_PLAN_ID=" + SqlNumber(EMPLOYEE_PLAN_ID) + " AND CA.USER_ID=" + SqlNumber(USER_ID) + " AND CA.MANAGER_ID=" + SqlNumber(MANAGER_ID);
            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Finds the employee whose official email equals the email of the logged-in user's
        /// account. It throws CustomException when nothing matches and takes the first row when
        /// several do.
        /// </summary>
        public string GetEmployeeId()
        {
            string query = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL " +
                "and u.USERNAME='" + EscapeSql(UserGlobals.GetUserName()) + "' ";
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count == 0) throw new CustomException("User email does not match with employee email");
            return dt.Rows[0][0].ToString();
        }
        /// <summary>
        /// Returns the employees whose assignment names the current user's employee id as
        /// supervisor, with a display name built as "ID.first middle last" by SQL string
        /// concatenation. An empty result throws CustomException, which callers such as
        /// GetPlanTemplates rely on.
        /// </summary>
        public DataTable GetEmployeeSubordinates(string OrgId)
        {
            string employeeId = GetEmployeeId();
            string query = "  select (e.EMPLOYEEID||'.'||e.firstname||' '||e.MIDDLENAME||' '||e.lastname)fullname," +
                "e.employeeid " +
                " from assignments a join " +
                " employee e on a.EMPLOYEEID=e.EMPLOYEEID and A.ORG_ID=E.ORG_ID" +
                " where a.supervisorno=" + employeeId + " and a.ORG_ID=" + SqlNumber(OrgId);
            DataTable dt = DB.ExecuteQuery(query);
            if (dt.Rows.Count == 0) throw new CustomException("Employee has no subordinates");
            return dt;
        }
        /// <summary>
        /// Returns every detail level of one rating scale, with DETAILS_ID exposed as CODE and rows
        /// sorted by DISPLAY_ORDER.
        /// </summary>
        public DataTable GetRatingScales(int id, string org_id)
        {
            string query = "select distinct ";
            query += " DETAILS_ID as CODE,DISPLAY_ORDER,";
            query += " NAME,DESCRIPTION,scale_level";
            query += " from HR_RATING_SCALE_DETAILS_T";
            query += " where RATING_ID = " + id.ToString() + " and org_id=" + SqlNumber(org_id) + " ORDER BY DISPLAY_ORDER ASC";

            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Resolves the rating scale through the competency template's COMPETENCY_RATING_SCALE and
        /// returns its levels in display order, in the same column shape as GetRatingScales.
        /// </summary>
        public DataTable GetCompetencyRatingScales(int competency_id, string org_id)
        {
            string query = "select R.DETAILS_ID CODE,R.DISPLAY_ORDER,R.NAME,R.DESCRIPTION,R.SCALE_LEVEL from HR_COMPETENCY_TEMPLATE_T C ";
            query += " INNER JOIN HR_RATING_SCALE_DETAILS_T R ON C.ORG_ID=R.ORG_ID AND C.COMPETENCY_RATING_SCALE=R.RATING_ID";
            query += " where C.COMPETENCY_ID = " + competency_id.ToString() + " and C.org_id=" + SqlNumber(org_id) + " ORDER BY R.DISPLAY_ORDER ASC";

            return DB.ExecuteQuery(query);
        }
        /// <summary>
        /// Reads the active entries under the active 'PLAN STATUS' setup header as CODE/DESCRIPTION
        /// pairs. No org filter is applied.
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
        /// Sums weightage and completion percentage over every objective in the organization,
        /// across all plans and users.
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
        /// Returns the next id as text: the column's maximum plus one, with IsNull turning an empty
        /// table into 0+1. Example: an empty table gives "1", and a maximum of 41 gives "42".
        /// whereCondition is appended as given, so a caller must include the WHERE keyword; an
        /// empty string means the whole table.
        /// </summary>
        public string GetMaxNumber(string tableName, string maxColumn, string whereCondition)
        {
            string query = "select " + DBSyntax.IsNull("max(" + maxColumn + ")", "0") + "+1 from " + tableName + " " + whereCondition;
            DataTable dt = DB.ExecuteQuery(query);
            string maxNumber = dt.Rows[0][0].ToString();
            return maxNumber;
        }

        /// <summary>
        /// Seeds self-appraisal rows, then returns a summary of the plan. Phase one adds an
        /// objective row for each objective in plan id that has none yet. Phase two does the same
        /// for each competency in the plan's competency template. Phase three returns the totals
        /// and dates.
        /// </summary>
        public DataTable CountTableValuesViaID(int id, string org_id, string app_id, string user_id)
        {
            string query = " select ORG_ID, OBJECTIVE_ID from HR_EMPLOYEE_PLAN_OBJECTIVES_T ";
            query = query + " where EMPLOYEE_PLAN_ID='" + id.ToString() + "' and org_id=" + SqlNumber(org_id);
            DataTable dtx = DB.ExecuteQuery(query);
            string objOrgId;
            string obj;
            // The objective list is filtered by plan and org only, not by user, so objectives of
            // every user in the plan are seeded.
            if (dtx.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dtx.Rows)
                {
                    objOrgId = dataRow[0].ToString();
                    obj = dataRow[1].ToString();
                    string dquery = "select count(*) as ROWCOUNT from HR_SELF_APPRAISAL_OBJECTIVES_T  ";
                    dquery = dquery + " where ORG_ID='" + objOrgId + "' ";
                    dquery = dquery + " and PLAN_ID='" + id.ToString() + "' ";
                    dquery = dquery + " and APPRAISAL_OBJECTIVES_ID='" + obj + "' ";
                    DataTable dtp = DB.ExecuteQuery(dquery);
                    string rowcount = dtp.Rows[0]["ROWCOUNT"].ToString();
                    if (dtp.Rows.Count > 0)
                    {
                        // A new row is inserted only when the count is zero, which keeps repeated
                        // calls from duplicating rows. Each insert fetches a fresh id from
                        // GetMaxNumber just before writing, so ids rise one at a time.
                        if (rowcount == "0")
                        {
                            string UserName = UserGlobals.GetUserName();
                            string DateNow = DBSyntax.GetSysdateSyntax();
                            string maxNumberId = GetMaxNumber("HR_SELF_APPRAISAL_OBJECTIVES_T", "APPRAISAL_ID", "");
                            string querys = "INSERT INTO HR_SELF_APPRAISAL_OBJECTIVES_T(APPRAISAL_ID,APPRAISAL_OBJECTIVES_ID,PLAN_ID,ORG_ID,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE)";
                            querys = querys + " VALUES(" + maxNumberId + ", " + obj + ", " + id.ToString() + ", " + objOrgId + ", '" + EscapeSql(UserName) + "', " + DateNow + ", '" + EscapeSql(UserName) + "', " + DateNow + ")";
                            int inserted = DB.ExecuteDML(querys);
                        }
                    }
                }
            }


            // The plan row must exist: its org and COMPETENCY_TEMPLATE_ID are read from the first
            // row and drive the competency list lookup.
            string queryy = "select ORG_ID, COMPETENCY_TEMPLATE_ID from HR_PLAN_SETUP_T";
            queryy = queryy + " where PLAN_SETUP_ID='" + id.ToString() + "' and org_id=" + SqlNumber(org_id);
            DataTable dty = DB.ExecuteQuery(queryy);
            string objcompOrgId = dty.Rows[0][0].ToString();
            string comp = dty.Rows[0][1].ToString();
            string lquery = " select COMPETENCY_LIST_ID from HR_COMPETENCY_LIST_T  ";
            lquery = lquery + " where ORG_ID = " + objcompOrgId + " AND COMPETENCY_ID = " + comp;
            DataTable dtl = DB.ExecuteQuery(lquery);
            if (dtl.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dtl.Rows)
                {
                    string competency = dataRow[0].ToString();
                    string lmquery = "select count(*) as ROWCOUNT from HR_SELF_APPRAISAL_COMPETENCY_T  ";
                    lmquery = lmquery + " where ORG_ID='" + objcompOrgId + "' ";
                    lmquery = lmquery + " and PLAN_ID='" + id.ToString() + "' ";
                    lmquery = lmquery + " and APPRAISAL_COMPETENCIES_ID='" + competency + "' ";
                    DataTable dtlm = DB.ExecuteQuery(lmquery);
                    string rowcount = dtlm.Rows[0]["ROWCOUNT"].ToString();
                    if (dtlm.Rows.Count > 0)
                    {
                        if (rowcount == "0")
                        {
                            string UserName = UserGlobals.GetUserName();
                            string DateNow = DBSyntax.GetSysdateSyntax();
                            string maxNumberId = GetMaxNumber("HR_SELF_APPRAISAL_COMPETENCY_T", "APPRAISAL_ID", "");
                            string querys = "INSERT INTO HR_SELF_APPRAISAL_COMPETENCY_T(APPRAISAL_ID,APPRAISAL_COMPETENCIES_ID,PLAN_ID,ORG_ID,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE)";
                            querys = querys + " VALUES(" + maxNumberId + ", " + competency + ", " + id.ToString() + ", " + objcompOrgId + ", '" + EscapeSql(UserName) + "', " + DateNow + ", '" + EscapeSql(UserName) + "', " + DateNow + ")";
                            int inserted = DB.ExecuteDML(querys);
                        }
                    }
                }
            }




            // The summary groups by plan-level columns, so it yields one row per distinct status,
            // header comment and plan description, with the user's weightage and completion
            // summed. Left joins let a missing appraisal header, status row or lookup entry come
            // back as nulls instead of dropping the row.
            string lp = "select ";
            lp += " SUM(o.WEIGHTAGE) as Weightage,to_char(p.APPRAISAL_END_DATE,'dd-MM-yyyy')APPRAISAL_END_DATE ,";
            lp += " SUM(o.COMPLETION_PERCENTAGE) as Percentage,ap.EMPLOYEE_COMMENT, ";
            lp += " TO_CHAR( p.START_DATE, 'DD/MM/YYYY' ) as StartDate,app.STATUS, ";
            lp += " TO_CHAR(p.END_DATE, 'DD/MM/YYYY' ) as EndDate, ap.COMMENT_ID,";
            lp += " TO_CHAR(p.OBJECTIVE_SETTING_END_DATE, 'DD/MM/YYYY' ) as ObjSetEndDate, ";
            lp += " d.DESCRIPTION, TO_CHAR(P.APPRAISAL_START_DATE,'" + DateFormats.DD_MM_YYYY + "')APPRAISAL_START_DATE,";
            lp += " p.COMPETENCY_TEMPLATE_ID as COMPETENCYID,";
            lp += " p.OVERALL_RATTING_SCALE as SCALEID";
            lp += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T o ";
            lp += " LEFT join HR_PLAN_APPRAISAL_HEADER_T ap on ap.org_id=o.org_id and ap.employee_plan_id=o.employee_plan_id and ap.user_id=o.user_id ";
            // Submission and plan status descriptions come from the GEN_PARAM setup tables
            // filtered by app_id; the plan status text is exposed as DESCRIPTION.
            lp += "  left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = o.org_id   AND a.APPLICATION_ID=" + SqlNumber(app_id) + " and a.SETUP_NAME='SUBMISSION STATUS'";
            lp += "   left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=o.SUBMISSION_STATUS";
            lp += " inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID " ;
            lp += " left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.org_id   AND c.APPLICATION_ID=a.APPLICATION_ID and C.SETUP_NAME='PLAN STATUS' " +
                    "LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID and  p.PLAN_STATUS = D.ABBREVIATION "+
                    " left outer join HR_APPRAISAL_STATUS_T app ON app.ORG_ID=o.ORG_ID AND app.EMPLOYEE_PLAN_ID=o.EMPLOYEE_PLAN_ID AND APP.USER_ID=O.USER_ID ";
            lp = lp + " where o.EMPLOYEE_PLAN_ID='" + id.ToString() + "' and o.org_id=" + SqlNumber(org_id) + " and o.USER_ID=" + SqlNumber(user_id);
            lp += " GROUP BY "; 
            lp += " app.STATUS,p.START_DATE, P.APPRAISAL_START_DATE,P.APPRAISAL_END_DATE,";
            lp += " p.END_DATE, ";  
            lp += " p.OBJECTIVE_SETTING_END_DATE, ";
            lp += " D.DESCRIPTION, ";
            lp += " p.COMPETENCY_TEMPLATE_ID, ";
            lp += " p.OVERALL_RATTING_SCALE,ap.COMMENT_ID,ap.EMPLOYEE_COMMENT ";

            return DB.ExecuteQuery(lp);
        }
        /// <summary>
        /// Returns one objective by OBJECTIVE_ID for the given org, plan and user, with the plan's
        /// WEIGHTAGE_TYPE and display names for priority and category. Priority is joined by CODE
        /// on any setup detail row. Category is looked up under the plan application's 'OBJECTIVE
        /// CATEGORY' header and left joined, so an unknown category still returns the row with a
        /// null name.
        /// </summary>
        public DataTable GetObjectivesViaID(int id, string org_id , string EMPLOYEE_PLAN_ID , string USER_ID)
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
            // COMMENTS and Action are constant empty columns, returned so the result carries those
            // fields.
            query += "    '' as COMMENTS, ";
            query += "    '' as Action ";
            query += "    from HR_EMPLOYEE_PLAN_OBJECTIVES_T o";
            query += "    inner join GEN_PARAM_SETUP_DTL_T pd on o.PRIORITY = pd.CODE";
            query += "    inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID AND P.ORG_ID=O.ORG_ID left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = p.org_id   AND a.APPLICATION_ID = p.APPLICATION_ID and a.SETUP_NAME = 'OBJECTIVE CATEGORY' LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and O.category = b.ABBREVIATION";
            query = query + "    where o.OBJECTIVE_ID=" + id.ToString() + " and o.ORG_ID=" + SqlNumber(org_id) +"  AND O.EMPLOYEE_PLAN_ID="+ SqlNumber(EMPLOYEE_PLAN_ID)+" AND O.USER_ID="+ SqlNumber(USER_ID);

            return DB.ExecuteQuery(query);

        }
    }
}
