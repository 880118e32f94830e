/*
 * Shows CommissionWiseReport.rdlc in ReportViewer1 on the first load, feeding it a single table
 * named CommissionWiseReport and no report parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;



using FenleRex.WelneLix.CalvoVio;

using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;

using FenleRex.WelneLix.Models.ILAS;

using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.CommissionWiseReport
{
    public partial class CommissionWiseReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the rebuild; only the first request runs the query.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            try
            {
                List<Microsoft.Reporting.WebForms.ReportDataSource> PassDataSource = new List<Microsoft.Reporting.WebForms.ReportDataSource>();

                RdlcReportModel ReportModel = new RdlcReportModel();

                // On Oracle, dual holds exactly one row with a single DUMMY column, so the report
                // gets a one-row table regardless of any business data.
                string Query = "Select * from dual";

                System.Data.DataTable Reports = FenleRex.DordaTia.Utils.DB.ExecuteQuery(Query);

                PassDataSource.Add(ReportHelper.GetDataSet(Reports, "CommissionWiseReport"));

                ReportModel.ReportPath = Server.MapPath("../CommissionWiseReport/CommissionWiseReport.rdlc");
                ReportModel.DataSources = PassDataSource;
                ReportHelper.PrepareReport(ReportModel, ReportViewer1);

            }
            catch (Exception ex)
            {
                // Errors are logged first and then written to the response, so the page returns
                // the error text instead of throwing.
                FenleRex.DordaTia.Utils.LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
