/*
 * Serves an attendance report. On the first request it reads filter values from the request and
 * builds one SQL query over employee attendance rows, joined to exceptions, shifts, employees,
 * assignments and organizations. It runs the query and hands the resulting table to a local RDLC
 * report shown in ReportViewer1. Filters are appended to the query text in a fixed order, and the
 * ORDER BY is added last. Any failure is logged and written to the response in place of the
 * report.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using static FenleRex.DordaTia.Utils.DB;
using static FenleRex.DordaTia.Utils.DBSyntax;
using static FenleRex.WelneLix.CalvoVio.ReportHelper;

namespace FenleRex.WelneLix.Reports.AttendanceReport
{
    public class AttendanceReport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET builds the report, so postbacks raised by the viewer do not
            // rebuild it or rerun the query.
            if (!IsPostBack)
            {
                PrepareReport();

            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so the value stays inside the quoted SQL literal it is
            // placed in, e.g. O'Neil becomes O''Neil; a null value stays null.
            return value?.Replace("'", "''");
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                // Request.Params looks in the query string, form, cookies and server variables, so
                // each filter can arrive by either GET or POST.
                String orgId = Request.Params["OrgId"];
                String PayRollReport = Request.Params["PayRollReport"];
                String PeriodReport = Request.Params["PeriodReport"];
                String empId = Request.Params["EmpId"];
                String rptMonth = Request.Params["rptMonth"];
                String rptYear = Request.Params["rptYear"];
                String rptDate = Request.Params["rptDate"];
                // TimeIn and TimeOut turn a four-character HHMM value into HH:MM, so 0915 becomes
                // 09:15. The shift times pad hour and minute to two digits, so 9 and 5 give 09:05.
                // The WHERE clause ends with a space so that later filters can be appended
                // directly.
                string sqlQry = @$"SELECT  b.org_id, 
		org.ORGANIZATIONNAME DataColumn14 , 
       sh.SHIFT_NAME AS ShiftName,
       CASE
          WHEN dc.EMPLOYEENUMBER IS NOT NULL
          THEN
             dc.FirstName || ' ' || dc.MiddleName || ' ' || dc.LastName
       END
          EMPLOYEENAME,
       bc.EXCEPTION_NAME AS Exception,
       TO_CHAR (b.WEEK_DATE, 'DY, dd/MM/yyyy') AS WeekDate,
       CASE
          WHEN TIMEIN IS NOT NULL
          THEN
             SUBSTR (B.TIMEIN, 0, 2) || ':' || SUBSTR (B.TIMEIN, 3, 2)
       END
          TimeIn,
       CASE
          WHEN TIMEIN IS NOT NULL
          THEN
             SUBSTR (B.TIMEOUT, 0, 2) || ':' || SUBSTR (B.TIMEOUT, 3, 2)
       END
          TimeOut,
       B.SHIFT_ID,
       CASE
          WHEN sh.on_duty_hr IS NOT NULL
          THEN
             LPAD (sh.on_duty_hr, 2, '0') || ':' || LPAD (sh.on_duty_mn, 2, '0')
       END
          ShiftonDutyTime,
       CASE
          WHEN sh.off_duty_hr IS NOT NULL
          THEN
             LPAD (sh.off_duty_hr, 2, '0') || ':' || LPAD (sh.off_duty_mn, 2, '0')
       END
          ShiftoffDutyTime,
       TOTAL_EMP_TIME TotalTimeMin,
       LATE_ARRIVAL_MINUTES LateArrivalMin,
       EARLY_DEPARTURE_MINUTES EarlyDepartureMin,
       ABSENT_FLAG,
       EXCEPTION_CODE,
       DAY_COUNT DayCount,
       EMPLOYEE_ID,
       REMARKS,
       b.emp_id EmployeeID
  FROM HR_EMPLOYEE_ATTENDANCE_T b
       LEFT JOIN Exception_T bc
          ON bc.org_id = b.org_id AND bc.EXCP_ID = b.EXCEPTION_CODE
       LEFT JOIN ATT_SHIFT_T sh
          ON sh.org_id = b.org_id AND sh.SHIFT_ID = b.SHIFT_ID
       LEFT JOIN Employee dc
          ON dc.org_id = b.org_id AND dc.EMPLOYEEID = b.EMPLOYEE_ID
       LEFT JOIN ASSIGNMENTS asg 
          ON asg.org_id = dc.org_id AND asg.EMPLOYEEID = dc.EMPLOYEEID          
       LEFT JOIN ORGANIZATIONS org 
          ON org.org_id = asg.org_id AND org.organizationid = asg.organizationid
          
 WHERE b.ORG_ID = '{EscapeSqlLiteral(orgId)}' ";

                
                // Each optional filter is added only when its value is non-empty, and it is ANDed
                // onto the organization condition.
                if (!string.IsNullOrEmpty(empId))
                {
                    sqlQry += @$"AND employee_id='{EscapeSqlLiteral(empId)}' ";
                }
                if (!string.IsNullOrEmpty(rptYear))
                {
                    sqlQry += @$" AND extract(year from b.WEEK_DATE) ='{EscapeSqlLiteral(rptYear)}' ";
                }
                if (!string.IsNullOrEmpty(rptMonth))
                {
                    sqlQry += @$" AND extract(month from b.WEEK_DATE) ='{EscapeSqlLiteral(rptMonth)}' ";
                }
                if (!string.IsNullOrEmpty(rptDate))
                {
                    // rptDate must be written in the DateFormats.DD_MM_YYYY pattern, because it is
                    // compared as text with WEEK_DATE formatted the same way.
                    sqlQry += @$" and to_char(WEEK_DATE,'{DateFormats.DD_MM_YYYY}')='{EscapeSqlLiteral(rptDate)}' ";
                }

                // Sorting must be appended after every filter, because anything added later would
                // land after ORDER BY.
                sqlQry += "   order by week_date,emp_id";
                

                DataTable dataTable = ExecuteQuery(sqlQry);
                // The table is registered under the data set name AttendanceReport, which is the
                // name the report definition uses to find its rows.
                dataSources.Add(GetDataSet(dataTable, "AttendanceReport"));
                RdlcReportModel reportDataModel = new RdlcReportModel();
                reportDataModel.ReportPath = Server.MapPath("../AttendanceReport/AttendanceReport.rdlc");
                ReportViewer1.LocalReport.EnableExternalImages = true;

                reportDataModel.DataSources = dataSources;
                CalvoVio.ReportHelper.PrepareReport(reportDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // Logging comes first, so the failure is recorded even if writing it to the
                // response fails.
                LogHelper.WriteError(ex);
                CalvoVio.ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
