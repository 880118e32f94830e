/*
 * Reads and updates performance-plan data for the signed-in employee, their managers and HR by
 * building Oracle SQL text and running it through DB.ExecuteQuery. The login is tied to an
 * employee by matching the user record's email to the employee's official email. GetEmployeeId and
 * the name, number and notification lookups all depend on that match. The two report methods fetch
 * one row per mapped employee and then fill the rating columns by calling a rating calculator for
 * each row. Values placed into the SQL go through SqlNumber or SqlLiteral, apart from the integer
 * id in CountTableValuesViaID. Notification counts are kept in a static per-user dictionary, and
 * objective submission runs three service updates inside one transaction.
 */
using DevExpress.XtraPrinting;

using Oracle.ManagedDataAccess.Client;

using System;

using System.Collections.Generic;

using System.ComponentModel.Design;

using System.Data;

using System.Globalization;

using System.Linq;

using System.Runtime.Remoting.Lifetime;

using System.Web.ModelBinding;




using FenleRex.DordaTia.Utils;

using FenleRex.BelvaVia.Utils;

using FenleRex.WelneLix.Models;

using FenleRex.WelneLix.Models.PerformancePlanManagerDashboard;


using FenleRex.WelneLix.Services.PlanSetup;

namespace FenleRex.WelneLix.Services.MyPerformancePlan
{
    /// <summary>
    /// Instances hold no per-call state beyond the HRUtilityService field; the notification cache
    /// is static and so is shared across instances.
    /// </summary>
    public class MyPerformancePlanServices
    {
        /// <summary>
        /// Maps each user name to the notification total last counted for it; within this class
        /// only GetNotificationCount reads or writes it.
        /// </summary>
        public static Dictionary<string, int> usernotificationcache = new Dictionary<string, int>();
        /// <summary>
        /// Supplies the objective-history, objective-status and manager-status updates that
        /// SubmitObjectives runs inside its transaction.
        /// </summary>
        private HRUtilityService service = new HRUtilityService();
        /// <summary>
        /// Lists the plans mapped to the signed-in employee in the org as CODE (plan setup id) and
        /// DESCRIPTION (plan name) pairs. GetEmployeeId runs while the string is built, so an
        /// unmatched login throws CustomException before this query executes. A non-numeric ORG_ID
        /// becomes NULL, and a.ORG_ID=NULL matches nothing, which gives an empty table.
        /// </summary>
        public DataTable GetPlanTemplates(string ORG_ID)
        {
            var qry = @"select A.PLAN_SETUP_ID CODE,(b.PLAN_NAME) DESCRIPTION ";
            qry += @" from HR_PLAN_MAPPING_ENTRIES_T a";
            qry += @" INNER JOIN HR_PLAN_SETUP_T b on a.ORG_ID=b.ORG_ID AND a.PLAN_SETUP_ID=b.PLAN_SETUP_ID";
            qry += @" where EMPLOYEEID=" + SqlNumber(GetEmployeeId()) + " AND a.ORG_ID=" + SqlNumber(ORG_ID);
            return DB.ExecuteQuery(qry);
        }

        /// <summary>
        /// Builds the report for employees whose assignment names model.EmployeeIdStr as supervisor
        /// on one plan. EMPLOYEE_RATING and MANAGER_RATING are selected as empty strings only so
        /// the columns exist; the loop below overwrites them. SUBMISSION_STATUS and
        /// APPRAISAL_STATUS are descriptions from the 'SUBMISSION STATUS' parameter setup. gd is
        /// looked up by the objective row's submission_status and gb by the appraisal status. Each
        /// stays null when no detail matches.
        /// </summary>
        public DataTable GetManagerPerformanceReport(CommonParamsDataModel model)
        {
            var qry = $@"SELECT DISTINCT B.PLAN_NAME,E.EMPLOYEEID,O.ORGANIZATIONNAME AS DEPARTMENT,'' as EMPLOYEE_RATING,'' AS MANAGER_RATING,b.COMPETENCY_PERCENTAGE,b.OBJECTIVE_PERCENTAGE,P.POSITIONNAME,to_char(B.OBJECTIVE_SETTING_END_DATE,'{DateFormats.DD_MM_YYYY}')OBJECTIVE_SETTING_END_DATE,E.EMPLOYEENUMBER,E.FIRSTNAME||' '||E.LASTNAME AS EMPLOYEE_NAME,gd.description as SUBMISSION_STATUS,gb.DESCRIPTION AS APPRAISAL_STATUS FROM HR_PLAN_MAPPING_ENTRIES_T A
            LEFT JOIN HR_PLAN_SETUP_T B ON(A.ORG_ID=B.ORG_ID AND B.PLAN_SETUP_ID=A.PLAN_SETUP_ID)
            LEFT JOIN EMPLOYEE E ON(A.ORG_ID=E.ORG_ID AND A.EMPLOYEEID=E.EMPLOYEEID)
            LEFT JOIN HR_EMPLOYEE_PLAN_OBJECTIVES_T C ON(A.ORG_ID=C.ORG_ID AND A.PLAN_SETUP_ID=C.EMPLOYEE_PLAN_ID AND A.EMPLOYEEID=C.USER_ID)
            left outer join HR_APPRAISAL_STATUS_T app ON (app.ORG_ID=c.ORG_ID AND app.EMPLOYEE_PLAN_ID=c.EMPLOYEE_PLAN_ID AND APP.USER_ID=c.USER_ID)
            LEFT JOIN ASSIGNMENTS D ON(E.ORG_ID=D.ORG_ID AND E.EMPLOYEEID=D.EMPLOYEEID )
            LEFT JOIN ORGANIZATIONS O ON (D.ORG_ID=O.ORG_ID AND O.ORGANIZATIONID=D.ORGANIZATIONID)
            LEFT JOIN POSITION P ON (P.ORG_ID=D.ORG_ID AND P.ORGANIZATIONID=D.ORGANIZATIONID AND P.POSITIONID=D.POSITIONID)            
            LEFT JOIN HR_PLAN_APPRAISAL_HEADER_T F ON (A.ORG_ID=F.ORG_ID AND A.PLAN_SETUP_ID=F.EMPLOYEE_PLAN_ID AND A.EMPLOYEEID=F.USER_ID)
            left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = C.org_id   AND ga.APPLICATION_ID={SqlNumber(model.AppId)} and ga.SETUP_NAME='SUBMISSION STATUS'
            left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and  ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS
            left outer join GEN_PARAM_SETUPHD_T gc on gc.ORG_ID = C.org_id   AND gc.APPLICATION_ID={SqlNumber(model.AppId)} and gc.SETUP_NAME='SUBMISSION STATUS'
            left outer join GEN_PARAM_SETUP_DTL_T gd on gc.ORG_ID= gd.ORG_ID and  gc.SETUP_ID=gd.SETUP_ID AND gc.APPLICATION_ID=gd.APPLICATION_ID and gd.ABBREVIATION=c.submission_status
            WHERE A.ORG_ID={SqlNumber(model.OrgId)} AND D.SUPERVISORNO={SqlNumber(model.EmployeeIdStr)} and a.plan_setup_id={SqlNumber(model.PlanId)}";

            DataTable DT = DB.ExecuteQuery(qry);
            // Each row costs two more queries, for objectives and competencies, and only this
            // manager's appraisals are counted. A null OBJECTIVE_PERCENTAGE or
            // COMPETENCY_PERCENTAGE becomes an empty string, and Convert.ToInt32 then throws
            // FormatException, which ends the whole report.
            foreach (DataRow row in DT.Rows)
            {
                var returnValue = GetCalculatedManagerPerformanceRating(model.OrgId.ToString() ?? "", model.PlanId, row["EMPLOYEEID"].ToString(), model.EmployeeIdStr, Convert.ToInt32(row["OBJECTIVE_PERCENTAGE"].ToString()), Convert.ToInt32(row["COMPETENCY_PERCENTAGE"].ToString()));
                // The calculator returns two rounded numbers joined by a hyphen, so index 0 is the
                // employee rating and index 1 the manager rating. This relies on neither number
                // carrying its own minus sign.
                string[] splitedVals = returnValue.Split('-');
                row["EMPLOYEE_RATING"] = splitedVals[0];
                row["MANAGER_RATING"] = splitedVals[1];
            }

            return DT;
        }

        /// <summary>
        /// Has the same columns as the manager report but no supervisor filter, so it covers every
        /// employee mapped to the plan in the org. Each row's ratings come from GetCalculatedValue,
        /// which counts appraisals from any manager.
        /// </summary>
        public DataTable GetHRPerformanceReport(CommonParamsDataModel model)
        {
            var qry = $@"SELECT DISTINCT B.PLAN_NAME,E.EMPLOYEEID,'' as EMPLOYEE_RATING,'' AS MANAGER_RATING,O.ORGANIZATIONNAME AS DEPARTMENT,b.COMPETENCY_PERCENTAGE,b.OBJECTIVE_PERCENTAGE,P.POSITIONNAME,to_char(B.OBJECTIVE_SETTING_END_DATE,'{DateFormats.DD_MM_YYYY}')OBJECTIVE_SETTING_END_DATE,E.EMPLOYEENUMBER,E.FIRSTNAME||' '||E.LASTNAME AS EMPLOYEE_NAME,gd.description as SUBMISSION_STATUS,gb.DESCRIPTION AS APPRAISAL_STATUS FROM HR_PLAN_MAPPING_ENTRIES_T A
            LEFT JOIN HR_PLAN_SETUP_T B ON(A.ORG_ID=B.ORG_ID AND B.PLAN_SETUP_ID=A.PLAN_SETUP_ID)
            LEFT JOIN EMPLOYEE E ON(A.ORG_ID=E.ORG_ID AND A.EMPLOYEEID=E.EMPLOYEEID)
               LEFT JOIN ASSIGNMENTS D ON(E.ORG_ID=D.ORG_ID AND E.EMPLOYEEID=D.EMPLOYEEID )
            LEFT JOIN ORGANIZATIONS O ON (D.ORG_ID=O.ORG_ID AND O.ORGANIZATIONID=D.ORGANIZATIONID)
            LEFT JOIN POSITION P ON (P.ORG_ID=D.ORG_ID AND P.ORGANIZATIONID=D.ORGANIZATIONID AND P.POSITIONID=D.POSITIONID)    
            LEFT JOIN HR_EMPLOYEE_PLAN_OBJECTIVES_T C ON(A.ORG_ID=C.ORG_ID AND A.PLAN_SETUP_ID=C.EMPLOYEE_PLAN_ID AND A.EMPLOYEEID=C.USER_ID)
            left outer join HR_APPRAISAL_STATUS_T app ON (app.ORG_ID=c.ORG_ID AND app.EMPLOYEE_PLAN_ID=c.EMPLOYEE_PLAN_ID AND APP.USER_ID=c.USER_ID)
            LEFT JOIN HR_PLAN_APPRAISAL_HEADER_T F ON (A.ORG_ID=F.ORG_ID AND A.PLAN_SETUP_ID=F.EMPLOYEE_PLAN_ID AND A.EMPLOYEEID=F.USER_ID)
            left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = C.org_id   AND ga.APPLICATION_ID={SqlNumber(model.AppId)} and ga.SETUP_NAME='SUBMISSION STATUS'
            left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and  ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS
            left outer join GEN_PARAM_SETUPHD_T gc on gc.ORG_ID = C.org_id   AND gc.APPLICATION_ID={SqlNumber(model.AppId)} and gc.SETUP_NAME='SUBMISSION STATUS'
            left outer join GEN_PARAM_SETUP_DTL_T gd on gc.ORG_ID= gd.ORG_ID and  gc.SETUP_ID=gd.SETUP_ID AND gc.APPLICATION_ID=gd.APPLICATION_ID and gd.ABBREVIATION=c.submission_status
            WHERE A.ORG_ID={SqlNumber(model.OrgId)} and a.plan_setup_id={SqlNumber(model.PlanId)}";

            DataTable DT = DB.ExecuteQuery(qry);
            foreach (DataRow row in DT.Rows)
            {

                // The percentages are whole numbers, so 60 and 40 mean weightings of 60% and 40%.
                var returnValue = GetCalculatedValue(model.OrgId.ToString() ?? "", model.PlanId, row["EMPLOYEEID"].ToString(), Convert.ToInt32(row["OBJECTIVE_PERCENTAGE"].ToString()), Convert.ToInt32(row["COMPETENCY_PERCENTAGE"].ToString()));
                string[] splitedVals = returnValue.Split('-');
                row["EMPLOYEE_RATING"] = splitedVals[0];
                row["MANAGER_RATING"] = splitedVals[1];
            }

            return DT;
        }

        /// <summary>
        /// Works out the weighted employee and manager ratings for one user on one plan. Objective
        /// and competency ratings are each averaged, weighted by the plan percentages and added.
        /// Example: objective sums of 12 (employee) and 15 (manager) over 4 rows, competency sums
        /// of 8 and 10 over 2 rows, and percentages of 60 and 40. The employee rating is 3*0.6 +
        /// 4*0.4 = 3.4 and the manager rating is 3.75*0.6 + 5*0.4 = 4.25.
        /// </summary>
        public string GetCalculatedValue(string ORG_ID, string PLAN_ID, string USER_ID, int OBJECTIVE_PERCENTAGE, int COMPETENCY_PERCENTAGE)
        {
            // The join matches on org, plan and user only. Each employee appraisal row therefore
            // pairs with each manager appraisal row for that user, and objective_count counts
            // those pairs.
            var qry = $@"select SUM(A.RATING)AS SUM_EMPLOYEE_OBJ_RATING,SUM(MA.MANAGER_RATING) AS SUM_MANAGER_OBJ_RATING,count(a.org_id) objective_count
            from HR_OBJECTIVES_APPRAISAL_T A inner join HR_OBJ_MANAGER_APPRAISAL_T ma on (A.ORG_ID = MA.ORG_ID   AND A.EMPLOYEE_PLAN_ID = MA.EMPLOYEE_PLAN_ID AND A.USER_ID = MA.USER_ID)
            WHERE A.ORG_ID = {SqlNumber(ORG_ID)} AND A.EMPLOYEE_PLAN_ID = {SqlNumber(PLAN_ID)} AND A.USER_ID = {SqlNumber(USER_ID)}";
            DataTable DT = DB.ExecuteQuery(qry);

            double SUM_EMPLOYEE_OBJ_RATING = 0;
            double SUM_MANAGER_OBJ_RATING = 0;

            // Starts at 1 so that when nothing matches, SUM is null, the block below is skipped
            // and the average is 0/1 = 0 instead of a division by zero.
            double objective_count = 1;
            // The sums are read only when both are non-null; a null in either leaves both sums at
            // 0 and the count at 1.
            if (DT.Rows[0][0] != DBNull.Value && DT.Rows[0][1] != DBNull.Value)
            {
                SUM_EMPLOYEE_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["SUM_EMPLOYEE_OBJ_RATING"].ToString());
                SUM_MANAGER_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["SUM_MANAGER_OBJ_RATING"].ToString());

                objective_count = Convert.ToDouble(DT.Rows[0]["OBJECTIVE_COUNT"].ToString());
            }

            // Competency rows are also paired on competency_list_id, so comp_count counts matched
            // competencies.
            qry = $@"select sum(rating) as employee_compe_rating,sum(mca.manager_rating)as manager_com_rating,count(mca.org_id) as comp_count from HR_COMPETENCY_APPRAISAL_T ca
            inner join  HR_COMP_MANAGER_APPRAISAL_T mca  on (ca.org_id=mca.org_id and ca.employee_plan_id=mca.employee_plan_id and ca.user_id=mca.user_id and ca.competency_list_id=mca.competency_list_id)
            WHERE CA.ORG_ID={SqlNumber(ORG_ID)} AND CA.EMPLOYEE_PLAN_ID={SqlNumber(PLAN_ID)} AND CA.USER_ID={SqlNumber(USER_ID)}";

            DT = DB.ExecuteQuery(qry);

            double comp_EMPLOYEE_OBJ_RATING = 0;
            double comp_MANAGER_OBJ_RATING = 0;

            double comp_count = 1;
            if (DT.Rows[0][0] != DBNull.Value && DT.Rows[0][1] != DBNull.Value)
            {
                comp_EMPLOYEE_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["EMPLOYEE_COMPE_RATING"].ToString());
                comp_MANAGER_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["MANAGER_COM_RATING"].ToString());

                comp_count = Convert.ToDouble(DT.Rows[0]["COMP_COUNT"].ToString());
            }

            double objective_average_employee = SUM_EMPLOYEE_OBJ_RATING / objective_count;
            double competency_average_employee = comp_EMPLOYEE_OBJ_RATING / comp_count;

            // The int percentage multiplies a double first, so the division by 100 is
            // floating-point: 3 * 60 / 100 is 1.8, not truncated.
            var SUM_EMPLOYEE_RATING = ((objective_average_employee * OBJECTIVE_PERCENTAGE / 100) + (competency_average_employee * COMPETENCY_PERCENTAGE / 100));

            double objective_average_manager = SUM_MANAGER_OBJ_RATING / objective_count;
            double competency_average_manager = comp_MANAGER_OBJ_RATING / comp_count;

            var SUM_MANAGER_RATING = ((objective_average_manager * OBJECTIVE_PERCENTAGE / 100) + (competency_average_manager * COMPETENCY_PERCENTAGE / 100));




            // Both values are rounded to two places and joined with '-', the format both report
            // methods split on.
            return RoundingExtensions.Round(SUM_EMPLOYEE_RATING, 2) + "-" + RoundingExtensions.Round(SUM_MANAGER_RATING, 2);
        }
        /// <summary>
        /// Same calculation as GetCalculatedValue, except that the manager-side joins also require
        /// MANAGER_ID to match, compared as a quoted string. Because the joins are inner, an
        /// employee self-rating with no row from this manager drops out of the employee sum too.
        /// Both ratings therefore reflect only appraisals this manager took part in.
        /// </summary>
        public string GetCalculatedManagerPerformanceRating(string ORG_ID, string PLAN_ID, string USER_ID, string MANAGER_ID, int OBJECTIVE_PERCENTAGE, int COMPETENCY_PERCENTAGE)
        {
            var qry = $@"select SUM(A.RATING)AS SUM_EMPLOYEE_OBJ_RATING,SUM(MA.MANAGER_RATING) AS SUM_MANAGER_OBJ_RATING,count(a.org_id) objective_count
            from HR_OBJECTIVES_APPRAISAL_T A inner join HR_OBJ_MANAGER_APPRAISAL_T ma on (A.ORG_ID = MA.ORG_ID   AND A.EMPLOYEE_PLAN_ID = MA.EMPLOYEE_PLAN_ID AND A.USER_ID = MA.USER_ID AND MA.MANAGER_ID='{SqlLiteral(MANAGER_ID)}')
            WHERE A.ORG_ID = {SqlNumber(ORG_ID)} AND A.EMPLOYEE_PLAN_ID = {SqlNumber(PLAN_ID)} AND A.USER_ID = {SqlNumber(USER_ID)}";
            DataTable DT = DB.ExecuteQuery(qry);

            double SUM_EMPLOYEE_OBJ_RATING = 0;
            double SUM_MANAGER_OBJ_RATING = 0;

            double objective_count = 1;
            if (DT.Rows[0][0] != DBNull.Value && DT.Rows[0][1] != DBNull.Value)
            {
                SUM_EMPLOYEE_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["SUM_EMPLOYEE_OBJ_RATING"].ToString());
                SUM_MANAGER_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["SUM_MANAGER_OBJ_RATING"].ToString());

                objective_count = Convert.ToDouble(DT.Rows[0]["OBJECTIVE_COUNT"].ToString());
            }

            qry = $@"select sum(rating) as employee_compe_rating,sum(mca.manager_rating)as manager_com_rating,count(mca.org_id) as comp_count from HR_COMPETENCY_APPRAISAL_T ca
            inner join  HR_COMP_MANAGER_APPRAISAL_T mca  on (ca.org_id=mca.org_id and ca.employee_plan_id=mca.employee_plan_id and ca.user_id=mca.user_id and ca.competency_list_id=mca.competency_list_id and mca.MANAGER_ID='{SqlLiteral(MANAGER_ID)}')
            WHERE CA.ORG_ID={SqlNumber(ORG_ID)} AND CA.EMPLOYEE_PLAN_ID={SqlNumber(PLAN_ID)} AND CA.USER_ID={SqlNumber(USER_ID)}";

            DT = DB.ExecuteQuery(qry);

            double comp_EMPLOYEE_OBJ_RATING = 0;
            double comp_MANAGER_OBJ_RATING = 0;

            double comp_count = 1;
            if (DT.Rows[0][0] != DBNull.Value && DT.Rows[0][1] != DBNull.Value)
            {
                comp_EMPLOYEE_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["EMPLOYEE_COMPE_RATING"].ToString());
                comp_MANAGER_OBJ_RATING = Convert.ToDouble(DT.Rows[0]["MANAGER_COM_RATING"].ToString());

                comp_count = Convert.ToDouble(DT.Rows[0]["COMP_COUNT"].ToString());
            }

            double objective_average_employee = SUM_EMPLOYEE_OBJ_RATING / objective_count;
            double competency_average_employee = comp_EMPLOYEE_OBJ_RATING / comp_count;

            var SUM_EMPLOYEE_RATING = ((objective_average_employee * OBJECTIVE_PERCENTAGE / 100) + (competency_average_employee * COMPETENCY_PERCENTAGE / 100));

            double objective_average_manager = SUM_MANAGER_OBJ_RATING / objective_count;
            double competency_average_manager = comp_MANAGER_OBJ_RATING / comp_count;

            var SUM_MANAGER_RATING = ((objective_average_manager * OBJECTIVE_PERCENTAGE / 100) + (competency_average_manager * COMPETENCY_PERCENTAGE / 100));




            return RoundingExtensions.Round(SUM_EMPLOYEE_RATING, 2) + "-" + RoundingExtensions.Round(SUM_MANAGER_RATING, 2);
        }

        /// <summary>
        /// Finds the employee whose official email equals the email on the logged-in user record.
        /// No match throws CustomException. If several employees share the email, the first
        /// returned row is used, and no org filter applies.
        /// </summary>
        public string GetEmployeeId()
        {
            var qry = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + SqlLiteral(UserGlobals.GetUserName()) + "' ";
            DataTable resultDt = DB.ExecuteQuery(qry);
            if (resultDt.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");

            return resultDt.Rows[0][0].ToString();
        }
        /// <summary>
        /// Returns the signed-in employee's row in the org, led by a NOTIFICATIONS column and name
        /// columns wrapped in DBSyntax.NVL with ''. NOTIFICATIONS counts every notification sent
        /// from that employee, whatever its type or status.
        /// </summary>
        public DataTable GetEmployeeData(string orgId)
        {
            string qry = @"select (select count(*) from LM_NOTIFICATIONS_T where FROM_EMPLOYEEID=e.EMPLOYEEID) as NOTIFICATIONS," + DBSyntax.NVL + "(e.FIRSTNAME,'') AS FIRST_NAME_NEW," + DBSyntax.NVL + "(e.MIDDLENAME,'') AS MIDDLE_NAME_NEW," + DBSyntax.NVL + "(e.LASTNAME,'') AS LAST_NAME_NEW, e.*,e.EMPLOYEEID from employee e ,sm_users_t u where u.email=e.OFFICIALEMAIL and e.ORG_ID='" + SqlLiteral(orgId) + "' and u.USERNAME='" + SqlLiteral(UserGlobals.GetUserName()) + "' ";
            DataTable dtRecd = DB.ExecuteQuery(qry);

            return DB.ExecuteQuery(qry);
        }

        /// <summary>
        /// Returns the cached count for the current user unless refreshCache is true or no entry
        /// exists yet. A fresh count covers open ('OP') notifications: informational ones the
        /// employee sent and action ones addressed to them. When no employee matches the login and
        /// org, 0 is cached and returned.
        /// </summary>
        public static int GetNotificationCount(string orgId, bool refreshCache = false)
        {
            int notificationCount = 0;
            if (usernotificationcache.ContainsKey(UserGlobals.GetUserName()) && !refreshCache)
            {
                notificationCount = usernotificationcache[UserGlobals.GetUserName()];
            }
            else
            {
                var qry = "select (select count(*) from LM_NOTIFICATIONS_T where ((FROM_EMPLOYEEID=e.EMPLOYEEID AND NOTF_TYPEID='INF') or (TO_EMPLOYEEID=e.EMPLOYEEID and NOTF_TYPEID='ACT')) and STATUS='OP') as NOTIFICATIONS, e.*,e.EMPLOYEEID from employee e ,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + SqlLiteral(UserGlobals.GetUserName()) + "' and e.org_id='" + SqlLiteral(orgId) + "'  ";
                DataTable srcDt = DB.ExecuteQuery(qry);

                DataTable resultDt = DB.ExecuteQuery(qry);
                if (resultDt.Rows.Count > 0)
                {
                    if (resultDt.Rows[0][0] != DBNull.Value)
                        notificationCount = Convert.ToInt32(resultDt.Rows[0][0].ToString());

                }
                //Delete previous notification count and refresh with new one.
                usernotificationcache.Remove(UserGlobals.GetUserName());
                // Remove runs first because Dictionary.Add throws ArgumentException on an existing
                // key, and a forced refresh always has one.
                usernotificationcache.Add(UserGlobals.GetUserName(), notificationCount);
            }

            return notificationCount;
        }

        /// <summary>
        /// Joins first, middle and last name with single spaces, so an empty middle name gives two
        /// spaces: 'Ann', '', 'Lee' becomes 'Ann  Lee'. Returns an empty string when the login has
        /// no employee in the org.
        /// </summary>
        public string GetEmployeeFullName(string orgId)
        {

            string firstname = "";
            string middlename = "";
            string lastname = "";
            string fullname = "";
            string qry = "select " + DBSyntax.NVL + "(e.FIRSTNAME,'') AS FIRST_NAME_NEW," + DBSyntax.NVL + "(e.MIDDLENAME,'') AS MIDDLE_NAME_NEW," + DBSyntax.NVL + "(e.LASTNAME,'') AS LAST_NAME_NEW from employee e ,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + SqlLiteral(UserGlobals.GetUserName()) + "' ";
            qry = qry + "and e.ORG_ID='" + SqlLiteral(orgId) + "' ";
            DataTable srcDt = DB.ExecuteQuery(qry);
            DataTable resultDt = DB.ExecuteQuery(qry);
            if (resultDt.Rows.Count > 0)
            {
                firstname = resultDt.Rows[0][0].ToString();
                middlename = resultDt.Rows[0][1].ToString();
                lastname = resultDt.Rows[0][2].ToString();
                fullname = firstname + " " + middlename + " " + lastname;
            }
            return fullname;

        }

        /// <summary>
        /// Reads the three name columns from the first row returned for employees and assignments
        /// with SUPERVISORNO equal to EmpNumber in the org. It joins the names as
        /// GetEmployeeFullName does and returns an empty string when no row comes back.
        /// </summary>
        public string GetToEmployeeFullName(string orgId, string EmpNumber)
        {

            string firstname = "";
            string middlename = "";
            string lastname = "";
            string fullname = "";
            string qry = "select " + DBSyntax.NVL + "(e.FIRSTNAME,'') AS FIRST_NAME_NEW," + DBSyntax.NVL + "(e.MIDDLENAME,'') AS MIDDLE_NAME_NEW," + DBSyntax.NVL + "(e.LASTNAME,'') AS LAST_NAME_NEW from employee e,Assignments Ass where Ass.SUPERVISORNO='" + SqlLiteral(EmpNumber) + "'  ";
            qry = qry + "and e.ORG_ID='" + SqlLiteral(orgId) + "' ";
            DataTable srcDt = DB.ExecuteQuery(qry);
            DataTable resultDt = DB.ExecuteQuery(qry);
            if (resultDt.Rows.Count > 0)
            {
                firstname = resultDt.Rows[0][0].ToString();
                middlename = resultDt.Rows[0][1].ToString();
                lastname = resultDt.Rows[0][2].ToString();
                fullname = firstname + " " + middlename + " " + lastname;
            }
            return fullname;

        }

        /// <summary>
        /// Returns the signed-in employee's EMPLOYEENUMBER in the org as text, or an empty string
        /// when nothing matches; unlike GetEmployeeId it does not throw.
        /// </summary>
        public string GetEmployeeNumber(string orgId)
        {


            string employeenumber = "";
            string qry = "select e.EMPLOYEENUMBER from employee e ,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME='" + SqlLiteral(UserGlobals.GetUserName()) + "' ";
            qry = qry + "and e.ORG_ID='" + SqlLiteral(orgId) + "' ";
            DataTable srcDt = DB.ExecuteQuery(qry);
            DataTable resultDt = DB.ExecuteQuery(qry);
            if (resultDt.Rows.Count > 0)
            {
                employeenumber = resultDt.Rows[0][0].ToString();
            }
            return employeenumber;

        }

        /// <summary>
        /// Returns every stored manager comment for one objective of one user's plan. With no ORDER
        /// BY, the row order is whatever the database returns.
        /// </summary>
        public DataTable GetManagerComments(string ORG_ID, string USER_ID, string PLAN_ID, string OBJECTIVE_ID)
        {
            var qry = @"SELECT MANAGER_COMMENT FROM HR_PLAN_OBJ_COMMENT_HISTORY_T WHERE ORG_ID=" + SqlNumber(ORG_ID) + " AND EMPLOYEE_PLAN_ID=" + SqlNumber(PLAN_ID) + " AND USER_ID=" + SqlNumber(USER_ID) + " AND OBJECTIVE_ID=" + SqlNumber(OBJECTIVE_ID);
            return DB.ExecuteQuery(qry);
        }
        /// <summary>
        /// Lists CODE/DESCRIPTION pairs from the parameter setup named SETUP_NAME for one org and
        /// application. Because the detail table is left-joined, a header with no details still
        /// yields one row whose CODE and DESCRIPTION are null.
        /// </summary>
        public DataTable GetFromGeneralParameterCodeBased(string ORG_ID, string APP_ID, string SETUP_NAME)
        {
            var qry = @"SELECT B.CODE,B.DESCRIPTION FROM GEN_PARAM_SETUPHD_T A  ";
            qry += @" LEFT JOIN GEN_PARAM_SETUP_DTL_T B ON a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID";
            qry += @" WHERE A.ORG_ID=" + SqlNumber(ORG_ID) + " AND A.APPLICATION_ID=" + SqlNumber(APP_ID) + " AND A.SETUP_NAME='" + SqlLiteral(SETUP_NAME) + "'";
            return DB.ExecuteQuery(qry);
        }

        /// <summary>
        /// Returns one row with the total WEIGHTAGE and total COMPLETION_PERCENTAGE of every
        /// objective in org o, across all plans and users. When there are no objectives, both sums
        /// are null.
        /// </summary>
        public DataTable CountCellValues(string o)
        {
            var qry = "select ";
            qry += " SUM(WEIGHTAGE) as Weightage,";
            qry += " SUM(COMPLETION_PERCENTAGE) as Percentage";
            qry += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T where org_id=" + SqlNumber(o);
            return DB.ExecuteQuery(qry);

        }
        /// <summary>
        /// Gives the signed-in employee's objective totals for plan id, one row per group. Each row
        /// also carries the plan's dates as DD/MM/YYYY, the weightage type and the plan-status and
        /// submission-status descriptions. When the employee has no objectives in the plan, it
        /// falls back to the plan alone. That result lacks Weightage, Percentage, SUBMISSION_STATUS
        /// and STATUS, so callers must check which shape they got.
        /// </summary>
        public DataTable CountTableValuesViaID(int id, string ORG_ID, string app_id)
        {
            var qry = "select ";
            qry += " SUM(o.WEIGHTAGE) as Weightage,b.DESCRIPTION SUBMISSION_STATUS,o.SUBMISSION_STATUS STATUS,P.WEIGHTAGE_TYPE, ";
            qry += " SUM(o.COMPLETION_PERCENTAGE) as Percentage, ";
            qry += " TO_CHAR( p.START_DATE, 'DD/MM/YYYY' ) as StartDate, ";
            qry += " TO_CHAR(p.END_DATE, 'DD/MM/YYYY' ) as EndDate, ";
            qry += " TO_CHAR(p.OBJECTIVE_SETTING_END_DATE, 'DD/MM/YYYY' ) as ObjSetEndDate, ";
            qry += " D.DESCRIPTION ";
            qry += " from HR_EMPLOYEE_PLAN_OBJECTIVES_T o ";
            qry += @"  left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = o.org_id   AND a.APPLICATION_ID=" + SqlNumber(app_id) + " and a.SETUP_NAME='SUBMISSION STATUS'";
            qry += @"   left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=o.SUBMISSION_STATUS";
            qry += @" inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID  left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = p.org_id   AND c.APPLICATION_ID=" + SqlNumber(app_id) + " and c.SETUP_NAME='PLAN STATUS' LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID and  p.PLAN_STATUS = D.ABBREVIATION ";
            // GetEmployeeId runs while this clause is built, so an unmatched login throws here.
            // The id is quoted in this query but bare in the fallback.
            qry += " where o.EMPLOYEE_PLAN_ID='" + id + "' AND o.ORG_ID=" + SqlNumber(ORG_ID) + " AND O.USER_ID=" + SqlNumber(GetEmployeeId());
            qry += " GROUP BY ";
            qry += " p.START_DATE,o.SUBMISSION_STATUS, ";
            qry += " p.END_DATE, ";
            qry += " p.OBJECTIVE_SETTING_END_DATE,P.WEIGHTAGE_TYPE, ";
            qry += " D.DESCRIPTION,o.SUBMISSION_STATUS,B.description  ";
            DataTable dt = DB.ExecuteQuery(qry);

            // An empty result means this user has no objective rows for the plan, not that the
            // plan is missing.
            if (dt.Rows.Count == 0)
            {
                qry = "select   TO_CHAR( p.START_DATE, 'DD/MM/YYYY' ) as StartDate, P.WEIGHTAGE_TYPE, TO_CHAR(p.END_DATE, 'DD/MM/YYYY' ) as EndDate,";
                qry += " TO_CHAR(p.OBJECTIVE_SETTING_END_DATE, 'DD/MM/YYYY' ) as ObjSetEndDate,  d.DESCRIPTION  from HR_PLAN_SETUP_T p   left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = p.org_id   AND c.APPLICATION_ID=" + SqlNumber(app_id) + " and c.SETUP_NAME='PLAN STATUS' LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID and  p.PLAN_STATUS = D.ABBREVIATION ";
                qry += "  where p.PLAN_SETUP_ID=" + id + " AND p.ORG_ID=" + SqlNumber(ORG_ID);
                return DB.ExecuteQuery(qry);
            }
            else
            {
                return dt;
            }

        }

        /// <summary>
        /// Marks a user's objectives on a plan as submitted ('S') and stores the comments as
        /// RETURN_REASON. The three service calls share the transaction's OracleCommand and run in
        /// order: history, objective status, then manager status. The string ids are converted with
        /// Convert.ToInt32 inside the body, so non-numeric input throws FormatException once the
        /// body runs.
        /// </summary>
        public void SubmitObjectives(string ORG_ID, string EMPLOYEE_PLAN_ID, string USER_ID, string SUBMIT_COMMENTS)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = (OracleCommand command) =>
            {

                PerformancePlanManagerDashboardModel performancePlanManagerDashboardModel = new PerformancePlanManagerDashboardModel();
                performancePlanManagerDashboardModel.ORG_ID = Convert.ToInt32(ORG_ID);
                performancePlanManagerDashboardModel.PLAN_ID = Convert.ToInt32(EMPLOYEE_PLAN_ID);
                performancePlanManagerDashboardModel.USER_ID = Convert.ToInt32(USER_ID);
                performancePlanManagerDashboardModel.OBJECTIVE_STATUS = "S";
                performancePlanManagerDashboardModel.RETURN_REASON = SUBMIT_COMMENTS;

                service.UpdateObjectiveHistory(performancePlanManagerDashboardModel,"EMPLOYEE", command);

                service.UpdateObjectiveStatus(performancePlanManagerDashboardModel, command);

                service.UpdateManagerStatus(performancePlanManagerDashboardModel, command);
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL string: O'Neil
        /// becomes O''Neil, and null becomes an empty string. Callers add the surrounding quotes
        /// themselves.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Returns the value's trimmed invariant-culture text when it parses as a 64-bit integer,
        /// otherwise the SQL keyword NULL. For example, ' 42 ' gives 42 and '+7' gives +7, while
        /// '4.5', 'abc' and null give NULL. Since column = NULL never matches in SQL, a bad id
        /// makes a filter return no rows rather than fail.
        /// </summary>
        private static string SqlNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture)?.Trim();
            long parsed;
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? text : "NULL";
        }
    }
}
