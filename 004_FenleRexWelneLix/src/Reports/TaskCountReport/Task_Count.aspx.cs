/*
 * Renders the task count RDLC report into ReportViewer1 from filter fields posted by a parameter
 * form. PrepareReport copies those fields into a ReportParamDataModel and gets the task rows from
 * ReportsService.GetTaskCountReport. It then loads the organization header row for the posted
 * OrgId and passes both datasets, the report parameters and the .rdlc path to
 * ReportHelper.PrepareReport. Any exception on that path is logged and written to the response.
 */
using HtmlAgilityPack;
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
using System.Threading.Tasks;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Services;
using System.Security.Policy;
using FenleRex.BelvaVia.Utils;


namespace FenleRex.WelneLix.Reports.TaskCountReport
{
    public partial class Task_Count : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks raised on this page skip the rebuild, so the filter fields only need to be
            // in Request.Form on the first request.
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
                // Calling ToString() on the indexer means a field absent from the post raises a
                // NullReferenceException, which the catch below handles; an empty field passes on
                // as an empty string.
                ReportParam.DepartmentName = Request.Form["DepartmentName"].ToString();
                ReportParam.policies = Request.Form["ddlPolicies"].ToString();
                ReportParam.TurnAroundTime = Request.Form["ddlTot"].ToString();
                ReportParam.ChannelName = Request.Form["CHANNEL_ID_md_f_"].ToString();
                ReportParam.TaskStatus = Request.Form["TASK_STATUS"].ToString();
                ReportParam.DateFrom = Request.Form["DateFrom"].ToString();
                ReportParam.ToDate = Request.Form["ToDate"].ToString();

                String OrgId = Request.Form["OrgId"].ToString();
                // Here the service runs the query itself and returns the rows in
                // ReportQueryModel.data, whereas the other task reports receive SQL text and
                // execute it on their own page.
                ReportQueryModel report = new ReportsService().GetTaskCountReport(ReportParam);
                DataTable dt = report.data;
                reportDataSourceCol.Add(ReportHelper.GetDataSet(dt, "TaskCountInformation"));      
                


                // Headers Query
                string HeaderQuery = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'";

                // Single quotes in OrgId are doubled above so the value stays inside its SQL
                // literal; an OrgId with no organization row yields an empty table, and ds.Rows[0]
                // then throws into the catch.
                DataTable ds = DB.ExecuteQuery(HeaderQuery);
                reportDataSourceCol.Add(ReportHelper.GetDataSet(ds, "OrgDataSet"));
                //OrgPath 
                ReportsService.SetImagePath(ds);
                //End


                RdlcReportModel rdlcDataModel = new RdlcReportModel();
                // The header SELECT returns no ImageData column, so the ImagePath read that
                // follows depends on ReportsService.SetImagePath(ds) having run first.
                List<ReportParameter> reportParams = new List<ReportParameter>();

                // Header
                reportParams.Add(new ReportParameter("ImagePath", ds.Rows[0]["ImageData"].ToString()));

                // Calling Parameters from Client
                reportParams.Add(new ReportParameter("DATE_FROM", ReportParam.DateFrom));
                reportParams.Add(new ReportParameter("DATE_TO", ReportParam.ToDate));
                reportParams.Add(new ReportParameter("Deprt_Name", ReportParam.DepartmentName));
                reportParams.Add(new ReportParameter("Membership_No", ReportParam.policies));
                reportParams.Add(new ReportParameter("Task_Status", ReportParam.TaskStatus));
                reportParams.Add(new ReportParameter("Channel", ReportParam.ChannelName));
                reportParams.Add(new ReportParameter("Task_Out_Of_TAT", ReportParam.TurnAroundTime));
                reportParams.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                rdlcDataModel.ReportPath = Server.MapPath("../TaskCountReport/Task_Count.rdlc");
                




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
