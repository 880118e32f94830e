/*
 * Shows the out-of-FLP cancellation report. The document header is read from the request, and its
 * address and name data is bound under outofcanndata. ReportHelper then loads the .rdlc into
 * ReportViewer1 with no parameters and no organization data set. Only the first load does this,
 * and failures are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Reports.OutOfFlpCancellation
{
    public partial class OutOfFlpCancellationRe : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }
        [Obsolete]
        private void PrepareReport()
        {

            try
            {

                List<ReportDataSource> dsList = new List<ReportDataSource>();
                DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjForReport(this.Request);
                DataTable dt = ReportsService.GetAddressAndName(doc);
                // This data set name must match the one declared in the .rdlc for ReportViewer to
                // bind it.
                dsList.Add(ReportHelper.GetDataSet(dt, "outofcanndata"));

                #region Report Parameters
                RdlcReportModel reportset = new RdlcReportModel();
                reportset.ReportPath = Server.MapPath("../OutOfFlpCancellation/OutOfFlpCancellationRe.rdlc");
                reportset.DataSources = dsList;

                #endregion

                ReportHelper.PrepareReport(reportset, ReportViewer1);
            }
            catch (Exception ex)
            {

                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
