/*
 * Produces the unit account statement through two cooperating types. The page passes the posted
 * form to ReportHelper.ExecuteReport and registers GetSubreportData for subreport processing. It
 * keeps the dates and the document header in properties that the handler reads later, and sends
 * the statement by SMS and email when the form asks for it.
 * ReportForWebFormChildUnitAccountStatement builds the model: it resolves the header through a
 * cache and gathers header details, regular and ad hoc allocation breakups, fund-wise summaries
 * and the organisation logo. It then attaches the dates, allocation type and image path as
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;
using System.Collections.Specialized;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.UnitAccountStatement
{
    public partial class UnitAccountStatement : System.Web.UI.Page
    {
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        /// <summary>
        /// GetSubreportData dereferences this without a null check, so it must be assigned before
        /// any subreport is processed.
        /// </summary>
        public DocumentHeaderModelILAS doc { get; set; }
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
                ReportHelper.ExecuteReport("Reports/UnitAccountStatement/UnitAccountStatement.aspx", Request.Form, ReportViewer1, Response);
                // The handler reads DateFrom, DateTo and doc, which are assigned only in the lines
                // that follow.
                ReportViewer1.LocalReport.SubreportProcessing +=
    new SubreportProcessingEventHandler(GetSubreportData);

                // If DateFrom, ToDate or SendSMSUnitStatement is absent from the form, ToString
                // throws, and the catch turns that into a logged error page.
                string dateFrom = Request.Form["DateFrom"].ToString();
                string toDate = Request.Form["ToDate"].ToString();
                this.DateFrom = dateFrom;
                this.DateTo = toDate;

                doc = new DocumentHeaderModelILAS();
                // Without DOCUMENT_NO, the header stays an empty model rather than null.
                if (Request.Form["DOCUMENT_NO"] != null)
                    doc = DocHeaderUtilityILAS.GetDocObjForReport(Request.Form);

                if (Request.Form["SendSMSUnitStatement"].ToString() == "Y")
                    DocMessagingService.SendUnitAccountStatementSMSAndEmail(doc, null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
        public void GetSubreportData(object sender, SubreportProcessingEventArgs e1)
        {
            // The divisor is computed from the payment mode and period type in the same way as in
            // PrepareModel, then passed with the saved dates to the header lookup.
            PaymentModeDataModel pmtmodel = new PaymentModeDataModel(doc.PaymentMode, doc.PeriodType);
            int paymentModeDivisor = pmtmodel.GetPaymentModeDivisorPerYear();
            DataTable dataSource3 = ReportsService.GetAddressAndNameNew(doc, this.DateFrom, this.DateTo, paymentModeDivisor);

            ReportDataSource reportDataSource3 = new ReportDataSource("HeaderDetails", dataSource3);

            e1.DataSources.Add(reportDataSource3);
        }
    }
    public class ReportForWebFormChildUnitAccountStatement : ReportDataModelForWebForm
    {
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            ReportsService service = new ReportsService();
            List<ReportDataSource> listdata = new List<ReportDataSource>();
            DocumentHeaderModelILAS DocObj = new DocumentHeaderModelILAS();
            if (Form["DOCUMENT_NO"] != null)
                DocObj = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            // Endorsement 0 and record type O are set before the cache lookup, so GetDocFromCache
            // receives them along with the request's keys.
            DocObj.EndorsementNo = "0";
            DocObj.RecordType = "O";
            DocObj = GetDocFromCache(DocObj);
            // AllocType may be absent; Convert.ToInt32 then turns null into 0, while a non-numeric
            // value throws FormatException.
            string allocType = Form["AllocType"]?.ToString();
            string dateFrom = Form["DateFrom"].ToString();
            string toDate = Form["ToDate"].ToString();
            // An empty ToDate leaves the header's ToDateStatement as it was loaded.
            if(!string.IsNullOrEmpty(toDate))
                DocObj.ToDateStatement = toDate;

            PaymentModeDataModel pmtmodel = new PaymentModeDataModel(DocObj.PaymentMode, DocObj.PeriodType);
            int paymentModeDivisor = pmtmodel.GetPaymentModeDivisorPerYear();

            DataTable dataSource3 = ReportsService.GetAddressAndNameNew(DocObj, dateFrom, toDate, paymentModeDivisor);
            listdata.Add(ReportHelper.GetDataSet(dataSource3, "HeaderDetails"));

            DataTable dt = service.GetReportUnitAllocation(DocObj, Convert.ToInt32(allocType), dateFrom, toDate, paymentModeDivisor);
            listdata.Add(ReportHelper.GetDataSet(dt, "AllocationFundBreakup"));

            DataTable dt2 = service.GetReportUnitAllocationAdhoc(DocObj, Convert.ToInt32(allocType), dateFrom, toDate, paymentModeDivisor);
            listdata.Add(ReportHelper.GetDataSet(dt2, "AllocationFundBreakupAdhoc"));

            // The same summary query runs twice, once with the regular and once with the ad hoc
            // contribution type, each time passing null as the third argument.
            DataTable dt3 = service.GetReportFundWiseSummary(DocObj, DocAllocationService.ALLOCATION_TYPE_REGULAR_CONTRIBUTION, null, dateFrom, toDate);
            listdata.Add(ReportHelper.GetDataSet(dt3, "FundWiseSummary"));

            DataTable dt4 = service.GetReportFundWiseSummary(DocObj, DocAllocationService.ALLOCATION_TYPE_ADHOC_CONTRIBUTION, null, dateFrom, toDate);
            listdata.Add(ReportHelper.GetDataSet(dt4, "FundWiseSummaryAdhoc"));

            DataTable dt_logo = GetLogoFromCache(DocObj.OrgId);
            listdata.Add(ReportHelper.GetDataSet(dt_logo, "OrgDataSet"));
            ReportsService.SetImagePath(dt_logo);

            string type = Form["TYPE"] ?? string.Empty;

            ReportModel = new RdlcReportModel()
            {
                ReportPath = RDLCPath
            };

            List<ReportParameter> param = new List<ReportParameter>();
            param.Add(new ReportParameter("DATE_FROM", dateFrom));
            param.Add(new ReportParameter("DATE_TO", toDate));
            param.Add(new ReportParameter("ALLOCATION_TYPE", allocType));
            // ImageData is available only after SetImagePath has run above; an empty logo table
            // makes Rows[0] throw.
            param.Add(new ReportParameter("ImagePath", dt_logo.Rows[0]["ImageData"].ToString()));
            ReportModel.DataSources = listdata;
            ReportModel.ReportParameters = param.ToArray();
            // Any non-empty TYPE, for example PDF, switches the model to PDF-only rendering.
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(type);
            
        }

    }

}
