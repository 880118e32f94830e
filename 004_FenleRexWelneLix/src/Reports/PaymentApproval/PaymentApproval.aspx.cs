/*
 * Builds the payment approval report from posted filter fields on the first request. PrepareReport
 * packs the fields into a ReportParamDataModel and gets the approval query and the logo query from
 * ReportsService. It runs both and hands the two data sources, the filter parameters and ImagePath
 * to ReportHelper.PrepareReport for ReportViewer1. Errors are logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.PaymentApproval
{
    public partial class PaymentApproval : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipping postbacks keeps later requests from rerunning both queries.
            if (!Page.IsPostBack)
            {
                this.PrepareReport();
            }
        }
        public void PrepareReport()
        {
			try
			{
				List<ReportParameter> listParam = new List<ReportParameter>();
				List<ReportDataSource> listRpt = new List<ReportDataSource>();

				// Every listed form field must be posted; a missing one makes ToString throw
				// before any query runs.
				ReportParamDataModel paramData = new ReportParamDataModel()
				{
					OrgId = Request.Form["OrgId"].ToString(),
					Payment = Request.Form["PAYMENT"].ToString(),
					SettlementType = Request.Form["SETTLEMENT"].ToString(),
					Membership = Request.Form["MEMBERSHIP_NO"].ToString(),
					DateFrom = Request.Form["DateFrom"].ToString(),
					ToDate = Request.Form["DateTo"].ToString(),
					Status = Request.Form["STATUS"].ToString(),
					Agency = Request.Form["AGENCY"].ToString()


				};
				var reportDataModel = new Dictionary<string, ReportQueryModel>();
				var reportData = new RdlcReportModel();
                reportData.ReportPath = Server.MapPath("../PaymentApproval/PaymentApproval.rdlc");

				var paymentApproval = DB.ExecuteQuery(new ReportsService().GetPaymentApprovalQuery(paramData));
				listRpt.Add(ReportHelper.GetDataSet(paymentApproval, "PA"));  

                var data1 = DB.ExecuteQuery(new ReportsService().query_logo(paramData));
                listRpt.Add(ReportHelper.GetDataSet(data1, "ORG_DATASET"));

                // Must come before ImageData is read for the ImagePath parameter; Rows[0] throws
                // if the logo query returns no row.
                ReportsService.SetImagePath(data1);

                reportData.DataSources = listRpt;

                // Filter values go to the report unchanged, so empty dates stay empty instead of
                // becoming All.
                listParam.Add(new ReportParameter("DateFrom", paramData.DateFrom));
                listParam.Add(new ReportParameter("DateTo", paramData.ToDate));
				listParam.Add(new ReportParameter("Membership_No", paramData.Membership));
                listParam.Add(new ReportParameter("Status", paramData.Status));
                listParam.Add(new ReportParameter("SettlementType", paramData.SettlementType));
                listParam.Add(new ReportParameter("ImagePath", data1.Rows[0]["ImageData"].ToString()));


                if (listParam.Count > 0)
					reportData.ReportParameters = listParam.ToArray();

				ReportHelper.PrepareReport(reportData, ReportViewer1, null);

			}
			catch (Exception ex)
			{
				LogHelper.WriteError(ex);
				ReportHelper.WriteError(Response, ex);
			}
		}
    }
}
