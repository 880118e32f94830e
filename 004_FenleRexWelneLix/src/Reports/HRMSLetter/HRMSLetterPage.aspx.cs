/*
 * Renders one of four HR letters for a single employee in ReportViewer1, chosen by the posted
 * TypesOfLetter value. Page_Load checks the login first and then, on the first request only, calls
 * PrepareReport. PrepareReport reads the organisation and employee fields from the posted form,
 * builds an Oracle query for the chosen letter, runs it through DB.ExecuteQuery and wraps the
 * table as a named report data source. The RDLC path, the data sources and, for the probation
 * letter only, a Days parameter go into an RdlcReportModel that ReportHelper.PrepareReport loads
 * into the viewer. Any failure along the way is logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Reports.HRMSLetter
{
    public partial class HRMSLetterPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // This check runs before anything else, so UserGlobals handles an invalid session
            // before any form data is read or any query runs.
            UserGlobals.CheckForValidLogin(Session, Request, Response);
            // Only the initial request builds the report, because postbacks skip PrepareReport.
            // The form is read and the query runs once per page view.
            if (!IsPostBack)
                PrepareReport();
        }

        /// <summary>
        /// Reads the posted fields, runs the query for the requested letter and binds the result to
        /// the viewer. If TypesOfLetter is not 1 to 4, no branch matches and the viewer gets no
        /// report and no error.
        /// </summary>
        public void PrepareReport()
        {
            // A missing form field makes the indexer return null, so its ToString call throws.
            // That exception, like any database or report failure, ends up in the catch block
            // below.
            try
            {
                List<ReportDataSource> DataSources = new List<ReportDataSource>();
                // OrgId and EmployeeName are pasted inside quoted SQL literals in every query, so
                // their single quotes are doubled. Type and Days are left as posted: Type is only
                // compared with fixed strings, and Days only goes into a report parameter.
                string _OrgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                string EmployeeName = Request.Form["EmployeeName"].ToString().Replace("'", "''");
                string Type = Request.Form["TypesOfLetter"].ToString();
                string Days = Request.Form["Days"].ToString();
                string Enter_Date = Request.Form["Enter_Date"].ToString();
                RdlcReportModel rdlcModel = new RdlcReportModel();
                string sqlQuery = String.Empty;

                // 1.ToString() is "1", so the posted type must match the digit exactly. A value
                // with spaces or a leading zero, such as "01", matches no branch.
                if (Type == 1.ToString())
                {
                    
                    // The confirmation letter query returns the title text from the setup detail
                    // table, the full name with and without the employee number, location,
                    // position and the formatted confirmation date. The left joins keep the
                    // employee even when there is no assignment, location or position, leaving
                    // those columns null. An employee with several assignment rows yields one row
                    // per assignment. The WHERE clause rebuilds "<number> - <first> <middle>
                    // <last>" and compares it with the posted name, so the form must send exactly
                    // that text. With a null middle name, Oracle concatenation leaves two spaces
                    // between the first and last names.
                    sqlQuery = "Select \r\n                                             \r\n                                            b.DESCRIPTION AS Title,\r\n                                            emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeName,\r\n                                            emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeNa,\r\n                                            loc.NAME as Location,\r\n                                            to_char(emp.CONFIRMATIONDATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS CONFIRMATIONDATE,\r\n                                            emp.EMPLOYEENUMBER,\r\n                                            pos.POSITIONNAME As POSITIONTITLE,\r\n                                            orga.ORGANIZATIONNAME\r\n\r\n                                            FROM Employee emp\r\n\r\n                                            LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON\r\n\r\n                                            emp.ORG_ID = b.ORG_ID\r\n                                            AND emp.Title = b.ABBREVIATION \r\n                                            AND b.SETUP_ID = 285\r\n    \r\n                                            LEFT OUTER JOIN Assignments Assi ON\r\n\r\n                                            Assi.ORG_ID = emp.ORG_ID\r\n                                            AND Assi.EMPLOYEEID = Emp.EMPLOYEEID\r\n        \r\n                                            LEFT OUTER JOIN Organizations orga ON\r\n\r\n                                            orga.ORG_ID = Assi.ORG_ID\r\n                                            AND orga.ORGANIZATIONID = Assi.ORGANIZATIONID\r\n\r\n                                            LEFT JOIN  Locations Loc ON\r\n\r\n                                            Loc.ORG_ID = emp.ORG_ID\r\n                                            AND Loc.ID = Assi.LOCATIONID\r\n                                            \r\n                                            LEFT JOIN POSITION pos ON pos.ORG_ID = emp.ORG_ID AND pos.POSITIONID = Assi.positionID\r\n       \r\n                                            WHERE \r\n                                            emp.ORG_ID= '" + _OrgId + "' AND (emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME) = '" + EmployeeName + "'";

                    // MapPath resolves this relative path against the folder of the current
                    // request, so the .rdlc files must stay in the HRMSLetter folder reached from
                    // this page.
                    rdlcModel.ReportPath = Server.MapPath("../HRMSLetter/ConfirmationLetter.rdlc");

                    DataTable dt = DB.ExecuteQuery(sqlQuery);
                    // Each branch passes its own data set name next to its own .rdlc file, so
                    // change the two together.
                    DataSources.Add(ReportHelper.GetDataSet(dt, "ConfirmationLetterData"));
                    rdlcModel.DataSources = DataSources;

                    ReportHelper.PrepareReport(rdlcModel, ReportViewer1);

                }
                else if (Type == 2.ToString())
                {
                    // The experience letter query adds gender, father's name, national identifier
                    // and the position title stored on the assignment itself. It also returns the
                    // join date and the last date from EndEmployment, the last date both in full
                    // and as a four-digit year (Last_Dat). GENDER maps 1 to 'Male' and every other
                    // value, null included, to 'Female'. Several EndEmployment rows for one
                    // employee multiply the result rows, just as extra assignments do.
                    sqlQuery = "SELECT \r\n\r\n                                            b.DESCRIPTION AS Title,\r\n                                            emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeName,\r\n                                            emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeNa,\r\n                                            CASE WHEN emp.GENDER = 1 THEN 'Male' ELSE 'Female' END AS GENDER,\r\n\r\n                                            emp.FATHERNAME,\r\n                                            emp.NATIONALIDENTIFIER,\r\n                                            Assi.POSITIONTITLE,\r\n                                            to_char(emp.DATEOFJOINING, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Join_Date,\r\n                                            emp.EMPLOYEENUMBER,\r\n                                            to_char(eed.LASTDATE, 'yyyy') AS Last_Dat,\r\n                                            \r\n                                            orga.ORGANIZATIONNAME,\r\n                                            \r\n                                            to_char(eed.LASTDATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS Last_Date\r\n\r\n                                            FROM Employee emp\r\n\r\n                                            LEFT JOIN GEN_PARAM_SETUP_DTL_T b ON\r\n\r\n                                            emp.ORG_ID = b.ORG_ID\r\n                                            AND emp.Title = b.ABBREVIATION \r\n                                            AND b.SETUP_ID = 285\r\n    \r\n                                            LEFT OUTER JOIN Assignments Assi ON\r\n\r\n                                            Assi.ORG_ID = emp.ORG_ID\r\n                                            AND Assi.EMPLOYEEID = Emp.EMPLOYEEID\r\n        \r\n                                            LEFT OUTER JOIN Organizations orga ON\r\n\r\n                                            orga.ORG_ID = Assi.ORG_ID\r\n                                            AND orga.ORGANIZATIONID = Assi.ORGANIZATIONID\r\n                                            \r\n                                            LEFT OUTER JOIN EndEmployment eed  ON \r\n                                                emp.ORG_ID = eed.ORG_ID\r\n                                            AND emp.EMPLOYEEID= eed.EMPLOYEEID\r\n       \r\n                                            WHERE \r\n                                            emp.ORG_ID= '" + _OrgId + "' AND (emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME) = '" + EmployeeName + "'";


                    rdlcModel.ReportPath = Server.MapPath("../HRMSLetter/ExperienceLetter.rdlc");

                    DataTable dt = DB.ExecuteQuery(sqlQuery);
                    DataSources.Add(ReportHelper.GetDataSet(dt, "ExperienceLetterData"));
                    rdlcModel.DataSources = DataSources;

                    ReportHelper.PrepareReport(rdlcModel, ReportViewer1);

                }
                else if (Type == 3.ToString())
                {
                    // The probation extension query uses the same title, location and position
                    // lookup as the confirmation letter but returns the formatted probation end
                    // date. Its WHERE clause has no parentheses around the concatenation, yet it
                    // matches the same way because || binds tighter than =.
                    sqlQuery = "SELECT \r\n\r\n                                            b.DESCRIPTION AS Title,\r\n                                            emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeName,\r\n                                            emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeNa,\r\n                                            loc.NAME as Location,\r\n                                            emp.EMPLOYEENUMBER,\r\n                                            pos.POSITIONNAME As POSITIONTITLE,\r\n                                            to_char(emp.PROBATIONENDDATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS ProbationDate                                 \r\n                                           \r\n                                            FROM Employee emp\r\n\r\n                                            LEFT JOIN   GEN_PARAM_SETUP_DTL_T b ON\r\n\r\n                                            emp.ORG_ID = b.ORG_ID\r\n                                            AND emp.Title = b.ABBREVIATION \r\n                                            AND b.SETUP_ID = 285\r\n                                                \r\n                                            LEFT JOIN  Assignments Assi ON\r\n\r\n                                            Assi.ORG_ID = emp.ORG_ID\r\n                                            AND Assi.EMPLOYEEID = Emp.EMPLOYEEID\r\n\r\n                                            LEFT JOIN  Locations Loc ON\r\n\r\n                                            Loc.ORG_ID = emp.ORG_ID\r\n                                            AND Loc.ID = Assi.LOCATIONID\r\n                                            \r\n                                            LEFT JOIN POSITION pos ON pos.ORG_ID = emp.ORG_ID AND pos.POSITIONID = Assi.positionID\r\n\r\n                                            WHERE \r\n                                            emp.ORG_ID= '" + _OrgId + "' AND emp.EMPLOYEENUMBER || ' - ' ||  emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME  = '" + EmployeeName + "'";

                                                                                                                                                             
                    DataTable dt = DB.ExecuteQuery(sqlQuery);
                    DataSources.Add(ReportHelper.GetDataSet(dt, "ProbationData"));
                    // This is the only letter that takes a report parameter. The posted Days text
                    // is passed on unchanged and is not checked to be a number here.
                    List<ReportParameter> Params = new List<ReportParameter>();
                    Params.Add(new ReportParameter("Days", Days));         
                    rdlcModel.ReportPath = Server.MapPath("../HRMSLetter/ProbationExtensionLetter.rdlc");
                    rdlcModel.DataSources = DataSources;
                    rdlcModel.ReportParameters = Params.ToArray();

                    ReportHelper.PrepareReport(rdlcModel, ReportViewer1);

                }
               
                // This is a plain if rather than else if, but Type can equal only one of the
                // literals, so at most one branch runs.
                if (Type == 4.ToString())
                {
                    // The resignation acceptance query returns location, position, and the notify
                    // and last dates from EndEmployment. Both dates come back null when the
                    // employee has no end-employment row.
                    sqlQuery = "SELECT \r\n\r\n                                            b.DESCRIPTION AS Title,\r\n                                            emp.EMPLOYEENUMBER || ' - ' ||  emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeName,\r\n                                            emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME AS EmployeeNa,\r\n                                            loc.NAME Location,\r\n                                            emp.EMPLOYEENUMBER,\r\n                                            pos.POSITIONNAME Position,\r\n                                            to_char(eed.NOTIFYDATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS notifyDate,\r\n                                            to_char(eed.LASTDATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS last_date\r\n                                           \r\n                                            FROM Employee emp\r\n\r\n                                            LEFT JOIN   GEN_PARAM_SETUP_DTL_T b ON\r\n\r\n                                            emp.ORG_ID = b.ORG_ID\r\n                                            AND emp.Title = b.ABBREVIATION \r\n                                            AND b.SETUP_ID = 285\r\n                                                \r\n                                            LEFT JOIN  Assignments Assi ON\r\n\r\n                                            Assi.ORG_ID = emp.ORG_ID\r\n                                            AND Assi.EMPLOYEEID = Emp.EMPLOYEEID\r\n\r\n                                            \r\n                                           LEFT OUTER JOIN  EndEmployment eed  ON \r\n                                                emp.ORG_ID = eed.ORG_ID\r\n                                            AND emp.EMPLOYEEID= eed.EMPLOYEEID\r\n                                            \r\n                                            LEFT JOIN  Locations Loc ON\r\n\r\n                                            Loc.ORG_ID = emp.ORG_ID\r\n                                            AND Loc.ID = Assi.LOCATIONID\r\n                                            \r\n                                            LEFT JOIN POSITION pos ON pos.ORG_ID = emp.ORG_ID AND pos.POSITIONID = Assi.positionID\r\n\r\n  \r\n\r\n                                            WHERE \r\n                                            emp.ORG_ID= '" + _OrgId + "' AND (emp.EMPLOYEENUMBER || ' - ' || emp.FIRSTNAME || ' ' || emp.MIDDLENAME || ' ' || emp.LASTNAME) = '" + EmployeeName + "'";
                    rdlcModel.ReportPath = Server.MapPath("../HRMSLetter/AcceptanceofResignation.rdlc");

                    DataTable dt = DB.ExecuteQuery(sqlQuery);
                    DataSources.Add(ReportHelper.GetDataSet(dt, "ExpetinseData"));
                    rdlcModel.DataSources = DataSources;

                    ReportHelper.PrepareReport(rdlcModel, ReportViewer1);
                }
            }
            catch (Exception ex)
            {

                // The error is logged first and then handed, together with the Response, to
                // ReportHelper.WriteError for the user.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

    }
}
