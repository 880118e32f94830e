/*
 * Shows the ILUND daily business RDLC report in ReportViewer1 on a first, non-postback load.
 * PrepareReport builds a model with the report path and an empty data-source list and passes it to
 * ReportHelper.PrepareReport. Any exception is logged and written to the response instead.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.DailyBusinessReportILUND
{
    public partial class DailyBusinessReportILUNDRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Preparation runs only on a first request; postbacks do not rebuild the report.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        [Obsolete]
        void PrepareReport()
        {
            try
            {
                // Nothing is added to this list, so the report gets no datasets from this page.
                List<ReportDataSource> DataSources = new List<ReportDataSource>();


                RdlcReportModel model = new RdlcReportModel();
                model.ReportPath = Server.MapPath("../DailyBusinessReportILUND/DailyBusinessReportILUNDRe.rdlc");
                model.DataSources = DataSources;

                // The null third argument matches every other report page here that sets no extra
                // option.
                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
