/*
 * Renders the task percentage RDLC report into ReportViewer1 from a department, a date range and a
 * policy selection posted by a parameter form. PrepareReport runs the SQL that
 * ReportsService.GetTaskPercentageQuery builds from those values and adds the organization header
 * row for the posted OrgId as a second dataset. It passes both, with the report parameters and the
 * .rdlc path, to ReportHelper.PrepareReport; failures are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using System.Web.Http;
using System.Net.Http;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Services;
using System.Security.Policy;
using FenleRex.BelvaVia.Utils;
using System.Data.Common;

namespace FenleRex.WelneLix.Reports.TaskPercentageReport
{
    public partial class TaskPercentage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks on this page do not rebuild the report, so the posted fields are read on
            // the first request only.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> reportDataSourceCol = new List<ReportDataSource>();

                ReportParamDataModel ReportParam = new ReportParamDataModel();
                ReportParam.DepartmentName = Request.Form["DepartmentName"].ToString();
                ReportParam.DateFrom = Request.Form["DateFrom"].ToString();
                ReportParam.ToDate = Request.Form["ToDate"].ToString();
                // This report stores ddlPolicies in Membership, not in policies as the other task
                // reports do, and sends it as Membership_No.
                ReportParam.Membership = Request.Form["ddlPolicies"].ToString();

                String OrgId = Request.Form["OrgId"].ToString();
                String queryDetail = new ReportsService().GetTaskPercentageQuery(ReportParam);
                // The generated SQL runs here with no separate parameter list.
                DataTable dt = DB.ExecuteQuery(queryDetail);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dt, "TaskPercentageInformation"));


                // Headers Query
                string HeaderQuery = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'";

                // Doubling single quotes keeps OrgId inside its SQL literal; with no matching
                // organization row the table is empty and ds.Rows[0] below throws.
                DataTable ds = DB.ExecuteQuery(HeaderQuery);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(ds, "OrgDataSet"));
                //OrgPath 
                ReportsService.SetImagePath(ds);
                //End


                RdlcReportModel rdlcDataModel = new RdlcReportModel();
                List<ReportParameter> reportParams = new List<ReportParameter>();
                // ImageData is not among the header SELECT columns, so this read depends on
                // SetImagePath(ds) having run.
                reportParams.Add(new ReportParameter("ImagePath", ds.Rows[0]["ImageData"].ToString()));

                // Calling Parameters from Client
                reportParams.Add(new ReportParameter("DATE_FROM", ReportParam.DateFrom));
                reportParams.Add(new ReportParameter("DATE_TO", ReportParam.ToDate));
                reportParams.Add(new ReportParameter("Dept_Name", ReportParam.DepartmentName));
                reportParams.Add(new ReportParameter("Membership_No", ReportParam.Membership));
                reportParams.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                // The relative path resolves against this page's folder, reaching
                // TaskPercentage.rdlc beside it.
                rdlcDataModel.ReportPath = Server.MapPath("../TaskPercentageReport/TaskPercentage.rdlc");
                

                rdlcDataModel.DataSources = reportDataSourceCol;
                rdlcDataModel.ReportParameters = reportParams.ToArray();
                ReportHelper.PrepareReport(rdlcDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);

            }


        }

    }
}
