/*
 * Renders the task data extract RDLC report into ReportViewer1 from fields posted by a parameter
 * form. PrepareReport copies the filters into a ReportParamDataModel, runs the SQL that
 * ReportsService.GetTaskDataExtractQuery builds from them, and flattens each task description to
 * plain text. It then adds the organization header row for the posted OrgId as a second dataset.
 * The datasets, the report parameters and the .rdlc path go to ReportHelper.PrepareReport, and any
 * exception is logged and written to the response.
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
using System.Text.RegularExpressions;

namespace FenleRex.WelneLix.Reports.TaskDataExtractReport
{
    public partial class TaskDataExtract : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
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
                RdlcReportModel rdlcDataModel = new RdlcReportModel();
                List<ReportParameter> reportParams = new List<ReportParameter>();

                // DepartmentCode reaches only the query builder, while the report itself receives
                // DepartmentName as Dept_Name; a missing form field throws on ToString() and ends
                // in the catch.
                ReportParam.DepartmentCode = Request.Form["DepartmentCode"].ToString();
                ReportParam.DepartmentName = Request.Form["DepartmentName"].ToString();
                ReportParam.policies = Request.Form["ddlPolicies"].ToString();
                ReportParam.ASSIGNED_TO = Request.Form["ASSIGNED_TO"].ToString();
                ReportParam.ASSIGNED_BY = Request.Form["ASSIGNED_BY"].ToString();
                ReportParam.REGION = Request.Form["REGION"].ToString();
                ReportParam.DateFrom = Request.Form["DateFrom"].ToString();
                ReportParam.ToDate = Request.Form["ToDate"].ToString();
                ReportParam.PARTNER = Request.Form["PARTNER"].ToString();
                ReportParam.GROUP = Request.Form["GROUP"].ToString();

                String OrgId = Request.Form["OrgId"].ToString();
                String queryDetail = new ReportsService().GetTaskDataExtractQuery(ReportParam);
                // The SQL text comes whole from ReportsService and runs with no separate parameter
                // list.
                DataTable dt = DB.ExecuteQuery(queryDetail);

                if (dt.Rows.Count > 0)
                {
                    // Each description is HTML-decoded first, since an encoded tag has no angle
                    // brackets for the regex to match: an encoded bold tag around Urgent followed
                    // by the word call decodes to real tags, which are then removed, leaving
                    // Urgent call. The &nbsp; branch only catches text that still reads &nbsp;
                    // after one decode, as with double-encoded input; a singly encoded one has
                    // already become a non-breaking space, which Trim removes only at the ends.
                    // Removed tags leave no space behind, so words on either side can join.
                    foreach (DataRow row in dt.Rows)
                    {
                        string cleanedText = row["TASK_DESCRIPTION"].ToString();
                        cleanedText = System.Web.HttpUtility.HtmlDecode(cleanedText);
                        row["TASK_DESCRIPTION"] = Regex.Replace(cleanedText, "<[^>]+>|&nbsp;", "").Trim();
                    }
                }

                reportDataSourceCol.Add(ReportHelper.GetDataSet(dt, "TaskDataExtractInfo"));


                // Headers Query
                string HeaderQuery = @"SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId.Replace("'", "''") + "'";

                DataTable ds = DB.ExecuteQuery(HeaderQuery);
                // The header SELECT has no ImageData column, so the ImagePath value read further
                // down relies on SetImagePath(ds) running before it.
                reportDataSourceCol.Add(ReportHelper.GetDataSet(ds, "OrgDataSet"));
                //OrgPath 
                ReportsService.SetImagePath(ds);
                //End


               
                // Header
                reportParams.Add(new ReportParameter("ImagePath", ds.Rows[0]["ImageData"].ToString()));

                // Calling Parameters from Client
                reportParams.Add(new ReportParameter("DATE_FROM", ReportParam.DateFrom));
                reportParams.Add(new ReportParameter("DATE_TO", ReportParam.ToDate));
                // Parameter names must match those declared in TaskDataExtract.rdlc; Membership_No
                // carries the ddlPolicies value.
                reportParams.Add(new ReportParameter("Dept_Name", ReportParam.DepartmentName));
                reportParams.Add(new ReportParameter("Membership_No", ReportParam.policies));
                reportParams.Add(new ReportParameter("Assigned_To", ReportParam.ASSIGNED_TO));
                reportParams.Add(new ReportParameter("Assigned_By", ReportParam.ASSIGNED_BY));
                reportParams.Add(new ReportParameter("Partner", ReportParam.PARTNER));
                reportParams.Add(new ReportParameter("Group", ReportParam.GROUP));
                reportParams.Add(new ReportParameter("Region", ReportParam.REGION));
                reportParams.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));

                rdlcDataModel.ReportPath = Server.MapPath("../TaskDataExtractReport/TaskDataExtract.rdlc");
                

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
