/*
 * Renders an RDLC report on the page's first request. It runs a query and wraps the resulting
 * table as a named report data source. It then points the viewer at SubmittedBusinessRe.rdlc and
 * hands both to ReportHelper. Any failure is logged and written to the response rather than
 * propagating.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Reports.SubmittedBusiness
{
    public partial class SubmittedBusinessRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks do not rerun the query.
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
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();

                RdlcReportModel rd = new RdlcReportModel();               
                string Query = "SELECT * from dual";
                DataTable dt = DB.ExecuteQuery(Query);
                dataSourceList.Add(ReportHelper.GetDataSet(dt, "SubmitBusiness"));
                rd.ReportPath = Server.MapPath(@"../SubmittedBusiness/SubmittedBusinessRe.rdlc");
                rd.DataSources = dataSourceList;
                ReportHelper.PrepareReport(rd, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logging happens before the response write, so the failure is recorded even if
                // writing the error out fails.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
