/*
 * Renders the PSS_GH report on the first request to the page. The main dataset comes from a
 * one-row query against dual and carries no business data, so the report draws its content from
 * the organisation dataset and the ImagePath parameter. The flow follows the other report pages:
 * query, wrap as named data sources, set the image path, bind the RDLC, and render through
 * ReportHelper. Errors are logged and then written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.PSS_GH
{
    public class PSS_GH : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
                this.PrepareReport();
        }

        /// <summary>
        /// 
        ///  retrieve  data from database   and pass  it to the report 
        /// 
        /// </summary>
        [Obsolete]
        void PrepareReport()
        {
            try
            {
                var organizationId = Request.Form["OrgId"].ToString();
                var applicationId = Request.Form["AppId"].ToString();

                List<ReportDataSource> reportSources = new List<ReportDataSource>();

                RdlcReportModel reportModel = new RdlcReportModel();

               
                string sql;
                DataTable mainTable;

                // dual always returns exactly one row, so "Satteldata" always has one row for the
                // report to iterate.
                sql = @"select * from dual";
                mainTable = DB.ExecuteQuery(sql);

                reportSources.Add(ReportHelper.GetDataSet(mainTable, "Satteldata"));

               

                // OrgId is placed in a quoted literal with its apostrophes doubled.
                sql = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + organizationId.Replace("'", "''") + "'";

                DataTable dt = DB.ExecuteQuery(sql);

                // adds datasource to report
                reportSources.Add(ReportHelper.GetDataSet(dt, "OrgDataSet"));
                ReportsService.SetImagePath(dt);

                //parameter passed to report
                var reportParameter = new List<ReportParameter>();
                // ImageData is not part of the SELECT; it is read only after SetImagePath has
                // processed dt. Rows[0] throws if no organisation row exists.
                reportParameter.Add(new ReportParameter("ImagePath", dt.Rows[0]["ImageData"].ToString()));


                // binds report with report's rdlc
                reportModel.ReportPath = Server.MapPath("../PSS_GH/PSS_GH.rdlc");

                //binds report with report's data
                reportModel.DataSources = reportSources;
                reportModel.ReportParameters = reportParameter.ToArray();

                // When this call or any earlier step throws, the catch block logs the error and
                // writes it to the response instead of rendering.
                ReportHelper.PrepareReport(reportModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(this.Response, ex);
            }
        }
    }
}
