/*
 * Gathers the data behind one employee's mobile cards: events, leave balance, reportee and
 * supervisor, announcements, policies, pay periods, appraisal summary and training history.
 * Several methods only create a helper service and return its result unchanged. The others build
 * SQL text in a StringBuilder, run it through DB.ExecuteQuery, and pass string inputs through
 * SqlText before placing them inside quotes. No state is kept between calls, and each helper
 * service is created inside the method that uses it. GetTrainingHistory alone edits the rows it
 * queried, marking courses completed after a quiz-score check.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LeaveManagement;
using FenleRex.WelneLix.Models.LMS;
using FenleRex.WelneLix.Services.LeaveManagement;
using FenleRex.WelneLix.Services.LMS;
using FenleRex.WelneLix.Services.PlanSetup;
using FenleRex.WelneLix.Services.SelfAppraisal;

namespace FenleRex.WelneLix.Services.HCM
{
    public class HCMMobileAppService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; null is returned as null, and string concatenation then turns it into an
        /// empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        public DataTable GetDataForEventTile(string OrgId, string EmployeeID)
        {
            StringBuilder sb = new StringBuilder("select ");
            sb.Append(" ORG_ID,APPLICATION_ID,EVENT_ID,EMPLOYEE_ID,EVENT_NAME,DESCRIPTION ");
            sb.Append(" ,DATE_FROM ");
            sb.Append(" ,DATE_TO ");
            sb.Append(" from HCM.MY_EVENTS_T ");
            sb.Append(" WHERE ");
            // Both filters are quoted text comparisons, so events are matched on exact
            // organisation and employee strings.
            sb.Append(" ORG_ID='"+ SqlText(OrgId) + "' and EMPLOYEE_ID='"+ SqlText(EmployeeID) + "'");
            return DB.ExecuteQuery(sb.ToString());
        }
        /// <summary>
        /// Delegates unchanged; the leave service decides which leave types and counts appear on
        /// the card.
        /// </summary>
        public DataTable GetLeaveBalanceForCard(LeaveCountModel model)
        {
            LeaveCountService leaveCountService = new LeaveCountService();
            return leaveCountService.GetLeaveBalanceForCard(model);
        }
        public DataTable GetReportesData(int EmployeeID, string ORG_ID)
        {
            EmployeeSetupService employeeSetupService = new EmployeeSetupService();
            return employeeSetupService.GetReportesData(EmployeeID, ORG_ID);
        }
        /// <summary>
        /// Uses the same query as GetReportesData but keeps only the first row's name and picture;
        /// with no rows the model comes back with Name and ProfilePic both null.
        /// </summary>
        public EmployeeProfileDataModel GetReportee(int EmployeeID, string ORG_ID)
        {
            EmployeeProfileDataModel employeeProfileDataModel = new EmployeeProfileDataModel();
            EmployeeSetupService employeeSetupService = new EmployeeSetupService();
            DataTable dt = employeeSetupService.GetReportesData(EmployeeID, ORG_ID);
            if (dt.Rows.Count>0)
            {
                DataRow dr = dt.Rows[0];
                employeeProfileDataModel.Name = dr["EMPLOYEENAME"].ToString();
                employeeProfileDataModel.ProfilePic = dr["PROFILE_PIC"].ToString();
            }
            return employeeProfileDataModel;
        }
        /// <summary>
        /// Same first-row pattern as GetReportee, fed by the supervisor query, so an employee with
        /// no supervisor row gets an empty model.
        /// </summary>
        public EmployeeProfileDataModel GetSupervisor(int EmployeeID, string ORG_ID)
        {
            EmployeeProfileDataModel employeeProfileDataModel = new EmployeeProfileDataModel();
            EmployeeSetupService employeeSetupService = new EmployeeSetupService();
            DataTable dt = employeeSetupService.GetSuperviosrData(EmployeeID, ORG_ID);
            if (dt.Rows.Count>0)
            {
                DataRow dr = dt.Rows[0];
                employeeProfileDataModel.Name = dr["EMPLOYEENAME"].ToString();
                employeeProfileDataModel.ProfilePic = dr["PROFILE_PIC"].ToString();
            }
            return employeeProfileDataModel;
        }
        public DataTable GetDataForAnnouncementTile(string o, string appId, string EmployeeID)
        {
            AnnouncementAndMappingService announcementAndMappingService = new AnnouncementAndMappingService();
            return announcementAndMappingService.GetDataForAnnouncementTile(o, appId, EmployeeID);
        }
        public DataTable GetDataForPolicyTile(string o, string EmployeeID)
        {
            PlanMappingService PMS = new PlanMappingService();
            return PMS.GetDataForPolicyTile(o, EmployeeID);
        }
        public DataTable GetPayPeriodDates(string OrgId)
        {
            SalarySlipService salarySlipService = new SalarySlipService();
            // The payroll calendar id and joining date come from the first row of this table; if
            // it has no rows, Rows[0] throws before any query runs. OrgId is not passed to this
            // call.
            DataTable dt = salarySlipService.GetPayRollParams();

            StringBuilder strSB = new StringBuilder(" select ");
            strSB.Append(" PayPeriodsDatesID,PeriodName,PeriodNumber,PeriodType,Status ");
            strSB.Append(" ,StartDate, EndDate ");
            strSB.Append(" , c.DESCRIPTION PeriodTypeDesc ");
            strSB.Append(" from PayTimePeriodsDates a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c ");
            strSB.Append(" where PayrollCalanderID='"+dt.Rows[0]["PAYROLLCALANDERID"].ToString()+"'  ");
            strSB.Append(" AND b.ORG_ID='"+SqlText(OrgId)+"' and b.ORG_ID = c.ORG_ID and b.APPLICATION_ID = c.APPLICATION_ID ");
            // Links each period to the 'Period Type' setup detail whose ABBREVIATION equals the
            // period's type converted to text, which supplies PeriodTypeDesc.
            strSB.Append(" and b.SETUP_ID = c.SETUP_ID and c.ABBREVIATION = TO_CHAR(a.PeriodType) ");
            // Only periods flagged with PUBLISHSALARY = '1' are listed.
            strSB.Append(" and b.SETUP_NAME='Period Type' and (a.PUBLISHSALARY='1' ) ");
            // Drops periods that ended before the joining date, which is parsed with the
            // DD_MM_YYYY format, so an employee sees only periods from their own start onward.
            strSB.Append(" AND a.ENDDATE>=to_date('"+dt.Rows[0]["DATEOFJOINING"]+"','"+DateFormats.DD_MM_YYYY+"')");
            // Higher status first, then the most recent end date, then the highest period number
            // within the same end date.
            strSB.Append(" order by a.Status desc,a.EndDate desc,a.PeriodNumber desc ");
            return DB.ExecuteQuery(strSB.ToString());
        }
        public DataTable GetPerformanceHistory(string OrgId,string app_id)
        {
            SelfAppraisalServices selfAppraisalServices = new SelfAppraisalServices();
            int EMPLOYEE_PLAN_ID = 0;
            // The user comes from the appraisal service rather than a parameter, so the result
            // always describes that service's current employee.
            string USER_ID = selfAppraisalServices.GetEmployeeId();
            DataTable plan = selfAppraisalServices.GetPlanTemplates(OrgId);
            // Only the first plan template's CODE is used; with no templates the id stays 0 and
            // the query filters on plan 0.
            if (plan.Rows.Count > 0)
                EMPLOYEE_PLAN_ID = plan.Rows[0]["CODE"].ToString().ToInt32();
            StringBuilder strSB = new StringBuilder("select ");
            // Weightage and completion are summed over all objectives of the plan, e.g. objectives
            // weighted 30, 30 and 40 give 100; every other selected column is repeated in GROUP BY
            // so one row comes back per distinct status and rating combination.
            strSB.Append(" SUM(o.WEIGHTAGE) as Weightage ");
            strSB.Append(" ,SUM(o.COMPLETION_PERCENTAGE) as Percentage ");
            strSB.Append(" ,P.APPRAISAL_START_DATE ");
            strSB.Append(" ,p.APPRAISAL_END_DATE ");
            strSB.Append(" ,p.START_DATE");
            strSB.Append(" ,p.END_DATE");
            strSB.Append(" ,p.OBJECTIVE_SETTING_END_DATE ");
            strSB.Append(" ,app.STATUS,gb.DESCRIPTION STATUS_VAL, ");
            strSB.Append(" d.DESCRIPTION,ma.MANAGER_COMMENT,ma.MANAGER_OVERALL_RATING, ");
            strSB.Append(" p.COMPETENCY_TEMPLATE_ID as COMPETENCYID,P.COMPETENCY_PERCENTAGE,P.OBJECTIVE_PERCENTAGE,"
                );
            strSB.Append(" p.OVERALL_RATTING_SCALE as SCALEID,p.WEIGHTAGE_TYPE,p.PLAN_NAME,rs.NAME SCALE_DESCRIPTION");
            strSB.Append(" from HR_EMPLOYEE_PLAN_OBJECTIVES_T o ");
            strSB.Append(" left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = o.org_id   AND a.APPLICATION_ID='" + SqlText(app_id) + "' and a.SETUP_NAME='SUBMISSION STATUS'");
            strSB.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID= b.ORG_ID and  a.SETUP_ID=b.SETUP_ID AND a.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION=o.SUBMISSION_STATUS");
            strSB.Append(" inner join HR_PLAN_SETUP_T p on p.PLAN_SETUP_ID = o.EMPLOYEE_PLAN_ID ");
            strSB.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID = a.org_id   AND c.APPLICATION_ID=a.APPLICATION_ID and C.SETUP_NAME='PLAN STATUS'");
            strSB.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T D ON D.ORG_ID= C.ORG_ID and  D.SETUP_ID=C.SETUP_ID AND C.APPLICATION_ID=D.APPLICATION_ID and  p.PLAN_STATUS = D.ABBREVIATION ");
            // The appraisal status row is matched on organisation, plan and user, and its code is
            // turned into STATUS_VAL through the 'SUBMISSION STATUS' setup joined below as ga and
            // gb.
            strSB.Append(" left outer join HR_APPRAISAL_STATUS_T app ON app.ORG_ID=o.ORG_ID AND app.EMPLOYEE_PLAN_ID=o.EMPLOYEE_PLAN_ID AND APP.USER_ID=O.USER_ID ");
            strSB.Append(" left outer join GEN_PARAM_SETUPHD_T ga on ga.ORG_ID = o.org_id   AND ga.APPLICATION_ID='" + SqlText(app_id) + "' and ga.SETUP_NAME='SUBMISSION STATUS'   ");
            strSB.Append(" left outer join GEN_PARAM_SETUP_DTL_T gb on ga.ORG_ID= gb.ORG_ID and  ga.SETUP_ID=gb.SETUP_ID AND ga.APPLICATION_ID=gb.APPLICATION_ID and gb.ABBREVIATION=app.STATUS");
            strSB.Append(" left outer join HR_MANAGER_APPRAISAL_HEADER_T ma on ma.org_id=o.org_id and ma.employee_plan_id=o.employee_plan_id and ma.user_id=o.user_id");
            // The manager's overall rating is an id into the rating scale details, whose NAME
            // becomes SCALE_DESCRIPTION.
            strSB.Append(" left outer join HR_RATING_SCALE_DETAILS_T rs on rs.org_id=ma.org_id and rs.DETAILS_ID=ma.MANAGER_OVERALL_RATING ");
            strSB.Append(" where o.EMPLOYEE_PLAN_ID='"+ EMPLOYEE_PLAN_ID + "' and o.org_id='"+SqlText(OrgId)+"' and o.USER_ID='"+ SqlText(USER_ID) + "'");
            strSB.Append(" GROUP BY ");
            strSB.Append(" app.STATUS,p.START_DATE, P.APPRAISAL_START_DATE,P.APPRAISAL_END_DATE,");
            strSB.Append(" p.END_DATE,ma.MANAGER_OVERALL_RATING,P.COMPETENCY_PERCENTAGE,P.OBJECTIVE_PERCENTAGE, ");
            strSB.Append(" p.OBJECTIVE_SETTING_END_DATE, ");
            strSB.Append(" D.DESCRIPTION, ");
            strSB.Append(" p.COMPETENCY_TEMPLATE_ID, ");
            strSB.Append(" p.OVERALL_RATTING_SCALE,gb.DESCRIPTION,ma.MANAGER_COMMENT,p.WEIGHTAGE_TYPE,p.PLAN_NAME,rs.NAME ");
            return DB.ExecuteQuery(strSB.ToString());
        }
        public DataTable GetTrainingHistory(int OrgId, int EmployeeId)
        {
            CommonParamsLMSService cs = new CommonParamsLMSService();
            // One model is reused for every row; only COURSE_ID changes per course before the quiz
            // lookup.
            LMSDataModel lms = new LMSDataModel();
            lms.ORG_ID = OrgId;
            lms.PERSON_ID = EmployeeId;
            StringBuilder strSB = new StringBuilder("select  ");
            strSB.Append(" B.EMPLOYEENUMBER,C.COURSE_ID,c.course_name ");
            strSB.Append(" ,B.FirstName||' '||B.MiddleName||' '||B.LastName ||' ('|| EMPLOYEENUMBER ||')'  AS FULLNAME ");
            strSB.Append(" ,A.PERSON_ID , ");
            // Every course starts as 'N'; the loop below switches it to 'Y' only when both
            // completion checks pass.
            strSB.Append(" 'N' AS COURSE_COMPLETED ");
            // Progress is tracked modules divided by the course's module count, times 100, e.g. 3
            // of 4 modules gives 75; a course with no modules divides by 1 instead of 0.
            strSB.Append(" ,(((SELECT COUNT(TT.MODULE_ID) FROM LMS_LEARNER_MODULE_TRACK_T TT WHERE TT.ORG_ID=A.ORG_ID AND TT.COURSE_ID=A.COURSE_ID AND TT.PERSON_ID=A.PERSON_ID) /(SELECT case when COUNT(MM.MODULE_ID)=0 then 1 else COUNT(MM.MODULE_ID)end FROM lms_course_module_t MM WHERE MM.ORG_ID=A.ORG_ID AND MM.COURSE_ID=A.COURSE_ID ))*100) AS PROGRESS_PERCENATAGE"); 
            strSB.Append(" ,(SELECT MAX(CREATION_DATE) FROM LMS_LEARNER_MODULE_TRACK_T WHERE ORG_ID=A.ORG_ID AND COURSE_ID=A.COURSE_ID AND PERSON_ID=A.PERSON_ID) AS COURSE_COMPLETION_DATE");
            strSB.Append(" from lms_course_team_t a left join employee b on(a.org_id = b.org_id and a.person_id = b.employeeid) ");
            strSB.Append(" left join lms_course_t c on (a.org_id=c.org_id and a.course_id=c.course_id)");
            // Both ids are integers written directly into the SQL text without quotes.
            strSB.Append(" WHERE A.ORG_ID = "+OrgId);
            strSB.Append(" AND A.PERSON_ID IN( "+ EmployeeId +")");
            DataTable dt = DB.ExecuteQuery(strSB.ToString());

            foreach (DataRow dr in dt.Rows)
            {
                double prog = Convert.ToDouble(dr["PROGRESS_PERCENATAGE"].ToString());
                // Requires progress of exactly 100, so a course at 99.9 stays 'N' whatever its
                // quiz score.
                if (prog == Convert.ToInt32(100))
                {
                    lms.COURSE_ID = Convert.ToInt32(dr["COURSE_ID"].ToString());

                    DataTable quizzscore = cs.GetOverallQuizzScore(lms);
                    if (quizzscore.Rows.Count > 0)
                    {
                        // Courses missing either mark value are left as 'N'.
                        if (quizzscore.Rows[0]["TOTAL_MARKS"] != DBNull.Value && quizzscore.Rows[0]["OBTAINED_MARKS"] != DBNull.Value)
                        {
                            double tot_Mark = Convert.ToDouble(quizzscore.Rows[0]["TOTAL_MARKS"].ToString());
                            double scr_Mark = Convert.ToDouble(quizzscore.Rows[0]["OBTAINED_MARKS"].ToString());
                            // Quiz percentage from the first score row, e.g. 30 obtained out of 50
                            // gives 60, which passes the 50 threshold and marks the course 'Y'.
                            double total = scr_Mark / tot_Mark * 100;
                            if (total >= 50)
                            {
                                dr["COURSE_COMPLETED"] = "Y";
                            }
                        }
                    }
                }
            }

            return dt;
        }
    }
    /// <summary>
    /// Carries just the display name and picture for the reportee and supervisor cards; both stay
    /// null when no data row was found.
    /// </summary>
    public class EmployeeProfileDataModel
    {
        public string Name { get; set; }
        public string ProfilePic { get; set; }
    }
}
