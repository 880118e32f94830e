/*
 * Renders a local RDLC report on the first request, with no data sources added. Any failure is
 * logged and written to the response instead of being thrown.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.UI;
using Form = System.Web.UI.HtmlControls.HtmlForm;

namespace FenleRex.WelneLix.Reports.MMDReport
{
    public class MMD : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks leave the viewer as it is.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Reads the document header from the request, then sets the report path and an empty
        /// data-source list. It then hands the model to ReportHelper, which sets up ReportViewer1.
        /// </summary>
        public void PrepareReport()
        {
            try
            {

                List<ReportDataSource> DataSources = new List<ReportDataSource>();
                DocumentHeaderModelILAS dh = DocHeaderUtilityILAS.GetDocObjForReport(Request);
                RdlcReportModel Reportmodel = new RdlcReportModel();

                Reportmodel.ReportPath = Server.MapPath("../TaskCountReport/Task_Count.rdlc");
                Reportmodel.DataSources = DataSources;
                ReportHelper.PrepareReport(Reportmodel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
