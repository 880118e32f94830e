/*
 * Builds the unit allocation letter. The page only forwards the posted form to
 * ReportHelper.ExecuteReport. ReportForWebFormChildUnitAllocationLetter assembles the model from
 * the document header: address and name as WL, a per-fund valuation of the first allocation as
 * both FundWiseSummaryNew and WL2, and the organisation row as OrgDataSet, whose image path is
 * passed as a parameter.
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
using System.Text;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Services.ILAS;
using System.Collections.Specialized;
using FenleRex.WelneLix.Models.Reports;

namespace FenleRex.WelneLix.Reports.UnitAllocationLetter
{
    public partial class UnitAllocationLetter : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }
        public void PrepareReport()
        {
            ReportHelper.ExecuteReport("Reports/UnitAllocationLetter/UnitAllocationLetter.aspx", Request.Form, ReportViewer1, Response);
        }
    }
    public class ReportForWebFormChildUnitAllocationLetter : ReportDataModelForWebForm
    {
        public override void PrepareModel(NameValueCollection Form, string RDLCPath)
        {
            List<ReportDataSource> listdata = new List<ReportDataSource>();
            DocumentHeaderModelILAS docObj = DocHeaderUtilityILAS.GetDocObjForReport(Form);
            int OrgId = docObj.OrgId;
            // Endorsement 0 and record type O are set before the address lookup and the allocation
            // query use docObj.
            docObj.EndorsementNo = "0";
            docObj.RecordType = "O";

            DataTable dt = ReportsService.GetAddressAndName(docObj);
            listdata.Add(ReportHelper.GetDataSet(dt, "WL"));

            StringBuilder query = new StringBuilder(@" SELECT to_char(transaction_date, 'DD-MM-YYYY') Transaction_date,  Regular_Units, ");
            // Funds with price type O are valued at the bid price less the offer spread, others at
            // the bid price, and a missing price counts as 0. Example: bid 10, spread 0.05 and 150
            // units give a price of 9.5 and a rounded cash value of 1425.
            query.Append(" CASE WHEN ff.price_type = 'O' THEN NVL(bd.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE NVL(bd.bid_price, 0) END Current_BID_PRICE,FF.FUND_DESC,");
            query.Append(" round((CASE WHEN ff.price_type = 'O' THEN NVL(bd.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE NVL(bd.bid_price, 0) END) * (Regular_Units),0) Current_Cash_Value ");
            // The inner query sums units per fund, giving 0 when all are null, and keeps the
            // latest transaction date. It is limited to allocation id 1, allocation type 1, month
            // 1 and the document's keys.
            query.Append(" from (SELECT max(TRANSACTION_DATE) TransactionDate, NVL(sum(NO_OF_UNITS),0) AS Regular_Units, a.ORG_ID, a.fund_code,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE ");
            query.Append(" FROM IL_DOC_ALLOC_DTL_BREAKUP_T a ");
            query.Append(DB.GetWhereFromParamWithAlias(docObj.GetWhereParams, "a") + " AND a.allocation_id = 1 AND a.Allocation_type = 1 AND a.month_no = 1 ");
            query.Append(" GROUP BY a.ORG_ID, a.fund_code,a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE ) AL ");
            query.Append(" LEFT OUTER JOIN fund_setup_t FF ON (al.ORG_ID = FF.ORG_ID AND al.fund_code = ff.fund_code) ");
            // The price comes from the same calendar day as the latest allocation, ignoring time
            // of day. The inner join to the sub-product setup drops funds whose product has no
            // setup row.
            query.Append(" LEFT outer JOIN IL_FUND_PRICE_HISTORY_T bd ON (bd.org_id = al.org_id AND bd.fund_code =al.fund_code AND trunc(al.TransactionDate) = trunc(bd.transaction_date)) ");
            query.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON (al.ORG_ID = p.ORG_ID  AND al.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND al.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE) ");

            ReportsService RServices = new ReportsService();
            // The same parameters that produced the WHERE text above are bound here.
            DataTable dt2 = DB.ExecuteQuery(query.ToString(), docObj.GetWhereParams);
            listdata.Add(ReportHelper.GetDataSet(dt2, "FundWiseSummaryNew"));

            listdata.Add(ReportHelper.GetDataSet(dt2, "WL2"));
            StringBuilder logo_query = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            logo_query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgId.ToString());
            var dt_logo = DB.ExecuteQuery(logo_query.ToString());
            listdata.Add(ReportHelper.GetDataSet(dt_logo, "OrgDataSet"));
            ReportsService.SetImagePath(dt_logo);
            List<ReportParameter> param = new List<ReportParameter>();
            // ImageData exists only after SetImagePath has run; an empty org result makes Rows[0]
            // throw, and nothing in this method catches it.
            param.Add(new ReportParameter("ImagePath", dt_logo.Rows[0]["ImageData"].ToString()));
            ReportModel = new RdlcReportModel()
            {
                ReportPath = RDLCPath,
                DataSources = listdata,
                ReportParameters = param.ToArray()
            };
            string type = Form["TYPE"] ?? string.Empty;
            
            ReportModel.RenderPDFOnly = !string.IsNullOrEmpty(type);
        }

    }

}
