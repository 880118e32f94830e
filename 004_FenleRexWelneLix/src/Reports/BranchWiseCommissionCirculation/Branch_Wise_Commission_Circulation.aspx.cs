/*
 * Serves the branch-wise commission circulation page. On the first load it reads a document-header
 * filter from the request and hands a local RDLC report to ReportViewer1, supplying the report
 * path and fixed DateFrom and DateTo parameters. Errors are logged and written to the response.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.Models.Reports;
using static FenleRex.WelneLix.CalvoVio.ReportHelper;

namespace FenleRex.WelneLix.Reports.BranchWiseCommissionCirculation
{
    public class Branch_Wise_Commission_Circulation : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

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
                // No entry is ever added to this list, so the report is given no data sets, only
                // its path and parameters.
                List<ReportDataSource> dataSources = new List<ReportDataSource>();
                DocumentHeaderModelILAS docParams = DocHeaderUtilityILAS.GetDocObjForReport(Request);

                RdlcReportModel reportDataModel = new RdlcReportModel();

                reportDataModel.ReportPath = Server.MapPath("../BranchWiseCommissionCirculation/Branch_Wise_Commission_Circulation.rdlc");

                // The dates are fixed strings rather than request values.
                List<ReportParameter> parameters = new List<ReportParameter>
                {
                    new ReportParameter("DateFrom","01-JAN-2023"),
                    new ReportParameter("DateTo","31-JAN-2023"),
                };

                reportDataModel.DataSources = dataSources;
                reportDataModel.ReportParameters = parameters.ToArray();

                CalvoVio.ReportHelper.PrepareReport(reportDataModel, ReportViewer1);
            }
            catch (Exception ex)
            {
                // Logging comes first, so the failure is recorded even if writing it to the
                // response fails.
                LogHelper.WriteError(ex);
                CalvoVio.ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
