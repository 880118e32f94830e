/*
 * Renders a hierarchy report in ReportViewer1 on first load. It runs a one-row query, wraps the
 * result as the HierarchyReport data source and passes the model to ReportHelper.PrepareReport.
 * Errors are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.HierarchyReport
{
    public partial class HierarchyReport : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Postbacks skip PrepareReport, so the query runs once per page view.
            if (!this.Page.IsPostBack)
                PrepareReport();
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<ReportDataSource> DataSources = new List<ReportDataSource>();

                RdlcReportModel rdlcModel = new RdlcReportModel();

                // Oracle's dual table has exactly one row, so the data source holds a single row
                // with no employee or hierarchy data in it.
                string sqlQuery = "Select * from dual";

                System.Data.DataTable dt = DB.ExecuteQuery(sqlQuery);
                DataSources.Add(ReportHelper.GetDataSet(dt, "HierarchyReport"));
                rdlcModel.ReportPath = Server.MapPath("../HierarchyReport/HierarchyReport.rdlc");
                rdlcModel.DataSources = DataSources;
                
                ReportHelper.PrepareReport(rdlcModel, ReportViewer1);
            }
            catch (Exception ex)
            {

                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }



    }
}
