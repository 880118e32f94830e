/*
 * Builds the data for a final-settlement RDLC report from posted form values. PrepareModel reads
 * ids from the form, runs an organization query, asks EmployeeElementsService for payroll element
 * rows, and runs a settlement query, adding each result as a named ReportDataSource. It then calls
 * SetImagePath on the organization table and reads its first row's ImageData as the ImagePath
 * parameter. Finally it fills the inherited ReportModel with the report path, data sources,
 * parameters and a PDF-only switch.
 */
using Microsoft.Reporting.WebForms;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.HCM;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.Setups;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Web;

namespace FenleRex.WelneLix.Reports.FinalSettlementProcess
{
    public class ReportForWebFormChildFinalSettlementProcess : ReportDataModelForWebForm
    {
        /// <summary>
        /// A single service instance is kept per report object and is used in PrepareModel to fetch
        /// the payroll element rows.
        /// </summary>
        private EmployeeElementsService elementsService = new EmployeeElementsService();

        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            var reportDataSources = new List<ReportDataSource>();
            // Form[key] returns null for a missing key, so calling ToString on it throws
            // NullReferenceException. OrgId, EMPLOYEE_ID, EMPLOYEE_NUMBER, PayrollCalendarID and
            // PayTimePeriodDatesID must therefore all be posted, while AppId is read without
            // ToString.
            var orgId = Form["OrgId"].ToString();
            var appId = Form["AppId"];
            var employeeId = Form["EMPLOYEE_ID"].ToString();
            var employeenumber = Form["EMPLOYEE_NUMBER"].ToString();  
            var payrollcalanderID = Form["PayrollCalendarID"].ToString();
            var paytimeperiodsDatesID = Form["PayTimePeriodDatesID"].ToString();

            var userName = UserGlobals.GetLoggedUserName();

            ReportsService reportsService = new ReportsService();
            #region Organization Profile
            StringBuilder orgQuery = new StringBuilder(@" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            // orgId goes through ToInt32 before concatenation, so only an integer's digits reach
            // the SQL text.
            orgQuery.Append(@" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + orgId.ToInt32());
            DataTable orgTable = DB.ExecuteQuery(orgQuery.ToString());
            reportDataSources.Add(ReportHelper.GetDataSet(orgTable, "OrgDataSet"));
            #endregion

            #region Payroll Calculation
            DataTable Dt = elementsService.GetData(orgId.ToInt32(), appId.ToInt32(), employeeId.ToInt32(), payrollcalanderID.ToInt32(), paytimeperiodsDatesID.ToInt32());
            // In ReportViewer a ReportDataSource is bound by name to the dataset of the same name
            // in the RDLC, so these name strings must match the report definition.
            reportDataSources.Add(ReportHelper.GetDataSet(Dt, "FinalSettlementProcessData"));
            #endregion
            #region Final Settlement
            StringBuilder empQuery = new StringBuilder();
            // For each payroll calendar, org and employee with an EndEmployment row and an
            // assignment, PERIODINFO takes the highest pay-period-dates id among closed periods
            // where the Attendance element is nonzero. For example, closed periods 10 and 11 that
            // both have attendance give 11.
            empQuery.Append("WITH PERIODINFO AS ( ");
            empQuery.Append("SELECT MAX(B.PAYPERIODSDATESID) AS PAYPERIODSDATESID, B.PAYROLLCALANDERID, B.ORG_ID, E.EMPLOYEEID ");
            empQuery.Append("FROM EMPLOYEE E ");
            empQuery.Append("INNER JOIN EndEmployment E_EMP ON (E_EMP.ORG_ID = E.ORG_ID AND E_EMP.EMPLOYEEID = E.EMPLOYEEID) ");
            empQuery.Append("INNER JOIN ASSIGNMENTS A ON (E.ORG_ID = A.ORG_ID AND E.EMPLOYEEID = A.EMPLOYEEID) ");
            empQuery.Append("LEFT JOIN ELEMENTENTRIESDETAIL B ON (A.ORG_ID = B.ORG_ID AND A.PAYROLLCALANDERID = B.PAYROLLCALANDERID AND E.EMPLOYEEID = B.EMPLOYEEID) ");
            empQuery.Append("INNER JOIN PayTimePeriodsDates C ON (B.ORG_ID = C.ORG_ID AND B.PAYROLLCALANDERID = C.PAYROLLCALANDERID AND B.PAYPERIODSDATESID = C.PAYPERIODSDATESID AND C.STATUS = 'Close') ");
            empQuery.Append("INNER JOIN PayElements P ON (B.ORG_ID = P.ORG_ID AND B.ELEMENTID = P.ELEMENTID AND P.REPORTINGNAME = 'Attendance') ");
            empQuery.Append("WHERE NVL(B.ELEMENTVALUE, 0) <> 0 ");
            empQuery.Append("GROUP BY B.PAYROLLCALANDERID, B.ORG_ID, E.EMPLOYEEID ");
            empQuery.Append(") ");

            empQuery.Append("SELECT TO_CHAR(C.DATEOFJOINING, 'DD-Mon-YYYY') AS DOJDATE, ");
            empQuery.Append("TO_CHAR(A.ENDDATE, 'DD-Mon-YYYY') AS ENDDATE, ");
            empQuery.Append("TO_CHAR(B.LAST_DATE, 'DD-Mon-YYYY') AS LastDate, ");
            // TotalDays and TotalDayss take the absolute value of the truncated day difference in
            // opposite order, so both come out the same. With ENDDATE on the 31st and LAST_DATE on
            // the 15th of one month, each gives 16, and a gap of 16.5 days truncates to 16.
            empQuery.Append("ABS(TRUNC(A.ENDDATE - B.LAST_DATE)) AS TotalDays, ");
            empQuery.Append("ABS(TRUNC(B.LAST_DATE - A.ENDDATE)) AS TotalDayss, ");
            empQuery.Append("B.FINAL_SETTLMENT_ID, ");
            empQuery.Append("B.EMPLOYEE_ID, ");
            empQuery.Append("C.EMPLOYEENUMBER, ");
            empQuery.Append("C.EMPLOYEENUMBER || '-' || C.FirstName || ' ' || C.MiddleName || ' ' || C.LastName AS EmployeeName, ");
            empQuery.Append("C.NATIONALIDENTIFIER, ");
            empQuery.Append("TO_CHAR(B.CREATION_DATE, 'DD-Mon-YYYY') AS CREATION_DATE, ");
            empQuery.Append("TO_CHAR(B.NOTIFY_DATE, 'DD-Mon-YYYY') AS NotifyDate, ");
            empQuery.Append("TO_CHAR(B.FINAL_PROCESS_DATE, 'DD-MON-YYYY') AS FinalProcessDate, ");
            empQuery.Append("B.REASON, ");
            empQuery.Append("B.REMARKS, ");
            empQuery.Append("B.ELIGIBLE_FOR_REHIRE, ");
            empQuery.Append("D.DESCRIPTION AS ReasonName, ");
            empQuery.Append("B.FINAL_SETTLEMENT_TAG, ");
            empQuery.Append("A.PAYROLLCALANDERID, ");
            empQuery.Append("B.CREATED_BY ,Bank.P_METHOD_ID,Bank.METHOD_TYPE,Bank.BANK_NAME,Bank.BRANCH_NAME,Bank.BRANCH_CODE,Bank.ACCOUNT_NO,Bank.ACCOUNT_TITLE,Bank.IBAN ");
            empQuery.Append("FROM PayTimePeriodsDates A ");
            // Joining PayTimePeriodsDates on the PERIODINFO keys makes A that latest closed
            // period, so ENDDATE is that period's end date.
            empQuery.Append("INNER JOIN PERIODINFO P ON (A.ORG_ID = P.ORG_ID AND A.PAYROLLCALANDERID = P.PAYROLLCALANDERID AND A.PAYPERIODSDATESID = P.PAYPERIODSDATESID) ");
            empQuery.Append("INNER JOIN FINAL_SETTLEMENT_PROCESS_T B ON (P.EMPLOYEEID = B.EMPLOYEE_ID AND P.ORG_ID = B.ORG_ID) ");
            empQuery.Append("INNER JOIN Employee C ON (B.EMPLOYEE_ID = C.EmployeeID AND B.ORG_ID = C.ORG_ID) ");
            // The reason name comes from the setup header named Reason for this application,
            // joined to the detail whose ABBREVIATION equals B.REASON as text. A settlement whose
            // reason has no matching detail returns no row.
            empQuery.Append("INNER JOIN GEN_PARAM_SETUPHD_T E ON (E.ORG_ID = B.ORG_ID AND E.APPLICATION_ID = " + appId.ToInt32() + " AND E.SETUP_NAME = 'Reason') ");
            empQuery.Append(" INNER JOIN GEN_PARAM_SETUP_DTL_T D ON (E.ORG_ID = D.ORG_ID AND E.APPLICATION_ID = D.APPLICATION_ID AND E.SETUP_ID = D.SETUP_ID AND D.ABBREVIATION = TO_CHAR(B.REASON)) ");
            // Bank is an inner join, so an employee with no payment-method row yields no rows, and
            // an employee with several payment-method rows repeats the settlement row once for
            // each.
            empQuery.Append(" INNER JOIN EMP_PAYMENT_METHOD_T Bank ON (C.EmployeeID = Bank.EmployeeID AND C.ORG_ID = Bank.ORG_ID)");
            empQuery.Append(" WHERE E.ORG_ID = " + orgId.ToInt32());
            empQuery.Append(" AND D.APPLICATION_ID = " + appId.ToInt32());
            empQuery.Append(" AND B.EMPLOYEE_ID = " + employeeId.ToInt32());

            DataTable empPfTable = DB.ExecuteQuery(empQuery.ToString());
            reportDataSources.Add(ReportHelper.GetDataSet(empPfTable, "FinalSettlementProcess"));
            #endregion

            // ImageData is not among the selected org columns, so the ImagePath parameter is built
            // only after SetImagePath has run on the same table. If no organization row matched,
            // Rows[0] throws.
            ReportsService.SetImagePath(orgTable);
            #region RDL Report
            string reportType = Form["TYPE"] ?? string.Empty;
            ReportModel = new RdlcReportModel();
            var reportParameters = new List<ReportParameter>();
            reportParameters.Add(new ReportParameter("ImagePath", orgTable.Rows[0]["ImageData"].ToString()));
            ReportModel.ReportPath = RDLCPath;
            ReportModel.DataSources = reportDataSources;
            ReportModel.ReportParameters = reportParameters.ToArray();
            // Any non-empty TYPE value sets RenderPDFOnly to true, while a missing or empty TYPE
            // leaves it false.
            ReportModel.RenderPDFOnly = string.IsNullOrEmpty(reportType) ? false : true;
            #endregion
        }
    }
}
