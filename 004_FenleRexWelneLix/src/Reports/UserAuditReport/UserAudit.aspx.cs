/*
 * On the first request only, this page lists each row of SM_USERS_T with the matched employee's
 * name and number and the user's role descriptions, and renders them through an RDLC report in
 * ReportViewer1. Page_Load calls PrepareReport, which runs the SQL through DB.ExecuteQuery and
 * wraps the table as data source "UserAudit". It then passes the report path and data sources to
 * ReportHelper.PrepareReport. Any exception is logged and written to the response in place of the
 * report.
 */
using System;
using System.Collections.Generic;
using FenleRex.DordaTia.Utils;
using System.Data;
using System.Web.UI;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;

namespace FenleRex.WelneLix.Reports.UserAuditReport
{
    public partial class UserAudit : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the query, so it runs once per page visit.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> DataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                DocumentHeaderModelILAS document = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                // The left join keeps users whose email matches no employee, leaving their
                // employee columns null; both emails are trimmed before comparing. The LISTAGG
                // subquery folds each user's roles into one comma-separated string.
                string sqlQuery = @"SELECT
										
										nvl(e.firstname, '') || ' ' || (CASE WHEN nvl(e.middlename, '') IS NULL THEN '' ELSE e.middlename || ' ' END) || nvl(e.lastname, '') AS USERNAME,
										u.username AS Login_Id,
										u.email,
										e.employeenumber HRMS_empid,
										(
										SELECT
											LISTAGG( R.ROLE_DESC , ', ')
										FROM
											SM_USER_ROLE_MAPPING_T UR ,
											SM_ROLE_SETUP_T R
										WHERE
											UR.ROLE_ID = R.ROLE_ID
											AND UR.USERID = U.USERID) UserRoles,
										u.active,
										u.creation_date,
										u.last_login,
										u.PASSWORD_LAST_CHANGE_DATE,
                                        u.LAST_UPDATE_DATE AS Deactivation_Date,
										u.LAST_LOCK_DATE AS Last_Lockout_Date
									FROM
										SM_USERS_T u
									LEFT OUTER JOIN employee e ON
										trim(u.email)= trim(e.officialemail)";

                DataTable myDataTable = DB.ExecuteQuery(sqlQuery);

                DataSources.Add(ReportHelper.GetDataSet(myDataTable, "UserAudit"));

                RdlcReportModel reportDataModel = new RdlcReportModel();
                // The path is resolved relative to this page's folder.
                reportDataModel.ReportPath = Server.MapPath(@"../UserAuditReport/UserAudit.rdlc");
                reportDataModel.DataSources = DataSources;

                ReportHelper.PrepareReport(reportDataModel, ReportViewer1, null);

            }
            catch (Exception exp)
            {
                // The error is logged first, then shown to the caller.
                LogHelper.WriteError(exp);
                ReportHelper.WriteError(Response, exp);
            }
        }
    }
}
