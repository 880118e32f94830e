/*
 * Shows the plan-wise business report. On the first load it runs a fixed query, wraps the
 * resulting table as dataset PlanWiseBusinessReport and hands the model to ReportHelper, which
 * fills ReportViewer1. Any error is logged and written to the response.
 */
using System;
using System.Web.UI;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.Reports;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;

namespace FenleRex.WelneLix.Reports.PlanWiseBusinessReport
{
    public partial class PlanWiseBusinessReport : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ReportViewer ReportViewer1;
        [Obsolete]
        protected void Page_Load(object sender, EventArgs e)
        {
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
                List<ReportDataSource> RDSList = new List<ReportDataSource>();
                RdlcReportModel DataObject = new RdlcReportModel();
                // The query takes no input, so every load feeds the report the same one-row result
                // from dual.
                String query = "Select * from dual";
                DataTable dt = DB.ExecuteQuery(query);

                // This dataset name is the one the report definition has to look up.
                RDSList.Add(ReportHelper.GetDataSet(dt, "PlanWiseBusinessReport"));
                DataObject.ReportPath = Server.MapPath("../PlanWiseBusinessReport/PlanWiseBusinessReport.rdlc");
                DataObject.DataSources = RDSList;
                ReportHelper.PrepareReport(DataObject, ReportViewer1, null);
            }
            catch (Exception e)
            {
                LogHelper.WriteError(e);
                ReportHelper.WriteError(Response, e);
            }
        }
    }
}
