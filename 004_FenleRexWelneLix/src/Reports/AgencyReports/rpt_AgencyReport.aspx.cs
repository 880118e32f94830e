/*
 * Renders one of three agency reports in the page's ReportViewer, picked by the posted ReportParam
 * code. On a request that is not a postback of this page, Page_Load calls PrepareReport.
 * PrepareReport reads the filter fields from the posted form into a ReportParamDataModel and asks
 * ReportsService for the report query and the organisation logo query. It runs both through
 * DB.ExecuteQuery and wraps each table as a named report dataset. The logo table goes through
 * ReportsService.SetImagePath before its ImageData value becomes the ImagePath parameter. The
 * finished RdlcReportModel is handed to ReportHelper.PrepareReport, and any exception is logged
 * and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.AgencyReports
{
    public partial class AgencyReport : System.Web.UI.Page
    {
        private CommonParamsService Service = new CommonParamsService();
        protected void Page_Load(object sender, EventArgs e)
        {
            // PrepareReport reads its inputs from Request.Form, so it runs only when this request
            // is not a postback of this page. Later postbacks skip it and do not re-run the
            // queries.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> dataSourceList = new List<ReportDataSource>();
                List<ReportParameter> parameters = new List<ReportParameter>();

                // Every field except ExludeLocked is read with a plain ToString, so a missing form
                // key throws NullReferenceException and ends in the catch block. ExludeLocked may
                // be null. The posted sumbDateFrom and sumbDateTo fields become DateFrom and
                // ToDate.
                ReportParamDataModel repModel = new ReportParamDataModel
                {
                    OrgId = Request.Form["OrgId"].ToString(),
                    Partner = Request.Form["Partner"].ToString(),
                    PartnerName = Request.Form["PartnerName"].ToString(),
                    DateFrom = Request.Form["sumbDateFrom"].ToString(),
                    ToDate = Request.Form["sumbDateTo"].ToString(),
                    ExludeLocked = Request.Form["ExludeLocked"]?.ToString(),
                    BatchNo = Request.Form["BatchNo"].ToString(),
                };

                // Selects the case below: DBR, BRR or SCR. Any other value matches no case, so
                // ReportHelper.PrepareReport receives a model with no path, data sources or
                // parameters set.
                string Report = Request.Form["ReportParam"].ToString();

                RdlcReportModel Report1 = new RdlcReportModel();

                switch (Report)
                {
                    case "DBR":

                        Report1.ReportPath = Server.MapPath("../AgencyReports/DailyBusinessReport.rdlc");
                        // The dataset name passed to GetDataSet (here DBR) is the name the report
                        // definition binds to, so it has to change together with the .rdlc file.
                        DataTable DailyBusinessTable = DB.ExecuteQuery(new ReportsService().GetDailyBusinessQuery(repModel));
                        dataSourceList.Add(ReportHelper.GetDataSet(DailyBusinessTable, "DBR"));
                        DataTable dtOrgDataset = DB.ExecuteQuery(new ReportsService().query_logo(repModel));
                        dataSourceList.Add(ReportHelper.GetDataSet(dtOrgDataset, "ORG_DATASET"));
                        // The ImageData value is read from this table only after SetImagePath has
                        // handled it, so this call must stay before the ImagePath parameter is
                        // built.
                        ReportsService.SetImagePath(dtOrgDataset);

                        Report1.DataSources = dataSourceList;

                        parameters.Add(new ReportParameter("PartnerName", repModel.PartnerName));
                        parameters.Add(new ReportParameter("DateFrom", repModel.DateFrom));
                        parameters.Add(new ReportParameter("DateTo", repModel.ToDate));
                        // Rows[0] needs at least one row from the logo query. With none, the
                        // IndexOutOfRangeException is caught and reported below.
                        parameters.Add(new ReportParameter("ImagePath", dtOrgDataset.Rows[0]["ImageData"].ToString()));

                        break;
                    case "BRR":

                        Report1.ReportPath = Server.MapPath("../BankRevenue/BankRevenue.rdlc");
                        DataTable BankRevenueTable = DB.ExecuteQuery(new ReportsService().GetBankRevenueQuery(repModel));
                        // Same steps as DBR, but the report table is bound as CommissionWiseReport
                        // and the report file is in the BankRevenue folder.
                        dataSourceList.Add(ReportHelper.GetDataSet(BankRevenueTable, "CommissionWiseReport"));
                        DataTable OrgDataset = DB.ExecuteQuery(new ReportsService().query_logo(repModel));
                        dataSourceList.Add(ReportHelper.GetDataSet(OrgDataset, "ORG_DATASET"));
                        ReportsService.SetImagePath(OrgDataset);
                        Report1.DataSources = dataSourceList;

                        parameters.Add(new ReportParameter("PartnerName", repModel.PartnerName));
                        parameters.Add(new ReportParameter("DateFrom", repModel.DateFrom));
                        parameters.Add(new ReportParameter("DateTo", repModel.ToDate));
                        parameters.Add(new ReportParameter("ImagePath", OrgDataset.Rows[0]["ImageData"].ToString()));
                        break;

                    case "SCR":
                        Report1.ReportPath = Server.MapPath("../SalesCommissionReport/SalesCommissionReport.rdlc");
                        DataTable dt = DB.ExecuteQuery(new ReportsService().GetSalesCommissionQuery(repModel));
                        dataSourceList.Add(ReportHelper.GetDataSet(dt, "SCR"));
                        DataTable dataSet = DB.ExecuteQuery(new ReportsService().query_logo(repModel));
                        // This report names its organisation dataset OrgDataSet rather than
                        // ORG_DATASET, and it takes only the ImagePath parameter.
                        dataSourceList.Add(ReportHelper.GetDataSet(dataSet, "OrgDataSet"));

                        ReportsService.SetImagePath(dataSet);
                        Report1.DataSources = dataSourceList;
                        parameters.Add(new ReportParameter("ImagePath", dataSet.Rows[0]["ImageData"].ToString()));

                        break;
                }

                // Parameters are assigned only when a case added some, which every matched case
                // does.
                if (parameters.Count > 0) Report1.ReportParameters = parameters.ToArray();
                ReportHelper.PrepareReport(Report1, this.ReportViewer1);
            }
            catch (Exception ex)
            {
                // The error is both logged and written to the response, so the user sees it in
                // place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
