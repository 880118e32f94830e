/*
 * Builds one of four unit-holding reports from posted form values and shows it in the page's
 * ReportViewer1. On a first request getdata reads the report code and date bounds from
 * Request.Form, appends the matching SQL to a StringBuilder and picks the RDLC file for that code.
 * It then runs that query and the organization lookup from query_logo, wraps both tables as named
 * report data sources, adds image and date parameters and hands it all to
 * ReportHelper.PrepareReport. Any exception along the way is logged and written back to the
 * response instead of the report.
 */
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia.Utils;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenleRex.WelneLix.Reports.UnitReports
{
    public partial class UnitReport : System.Web.UI.Page
    {
        /// <summary>
        /// Only a fresh request builds the report; postbacks raised by the page itself skip
        /// getdata, so the two queries are not rerun on each of them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                getdata();
            }
        }

        /// <summary>
        /// All four branches share the same joins and filters on header and allocation rows; they
        /// differ in which columns are grouped and in where the price comes from: the closing-date
        /// price for CU and CUP, and each transaction day's price for UI and UIP.
        /// </summary>
        public void getdata()
        {
            try
            {
                List<ReportDataSource> dataSetList = new List<ReportDataSource>();
                RdlcReportModel reportDataModel = new RdlcReportModel();
                List<ReportParameter> parameters = new List<ReportParameter>();
                // A missing form field makes ToString throw on null; the outer catch then writes
                // the error to the response.
                string REPORT_PARAM = Request.Form["ReportParam"].ToString();

                // Quotes are doubled because both dates are pasted inside SQL string literals, so
                // a value holding O'X becomes O''X.
                string DateFrom = Request.Form["DateFrom"].ToString().Replace("'", "''");
                string DateTo = Request.Form["DateTo"].ToString().Replace("'", "''");

                // OrgId is taken as posted; query_logo doubles its quotes itself.
                string OrgId = Request.Form["OrgId"].ToString();
                // The builder starts with this single space, and the SELECT chosen below is
                // appended after it.
                string WHERE = " ";

                DocumentHeaderModelILAS documentHeaderModelILAS = Services.ILAS.DocHeaderUtilityILAS.GetDocObjForReport(Request);
                System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

                queryBuilder = queryBuilder.Append(WHERE);

                // CU gives closing units per fund: the inner query lists every qualifying
                // allocation up to DateTo with a closing price, and the outer query sums units and
                // amounts per fund. For price_type 'O' the closing price is bid × (1 −
                // OFFER_SPREAD_RATE), else the bid; with bid 10, spread 0.05 and 120 units that is
                // 9.5 and an amount of 1140.
                if (REPORT_PARAM == "CU")
                {
                    queryBuilder.Append(" SELECT fund_desc,round(sum(UNITS), 6) units, TO_CHAR(closing_date,'DD-MM-YYYY') nav_date, round(closing_price, 4) Issuance_unit_price,round(sum(closing_amount), 2) Issuance_amount");
                    // The CTE keeps price rows whose day equals DateTo; a fund with no row that
                    // day gets null through the left join, which NVL turns into 0, so its closing
                    // price and amount come out 0. Two price rows for one fund on that day would
                    // repeat each allocation row and double its sums.
                    queryBuilder.Append(" FROM(WITH fund_current_bid_price AS(SELECT FUND_CODE, BID_PRICE FROM IL_FUND_PRICE_HISTORY_T");
                    queryBuilder.Append(" WHERE TRUNC (TRANSACTION_DATE) = TO_DATE('" + DateTo + "' , 'dd-mm-yyyy'))");
                    queryBuilder.Append(" SELECT f.fund_desc, s.status_desc policy_status, dh.master_ref_no policy_no,alloc_type.type_desc alloc_type,t_type.type_desc trans_type,");
                    queryBuilder.Append(" ROUND(" + DBSyntax.NVL + "(NO_OF_UNITS, 0), 6) UNITS,a.transaction_date nav_date, a.UNIT_PRICE Issuance_unit_price,a.TOTAL_NET_AMOUNT Issuance_amount,");
                    queryBuilder.Append(" CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE " + DBSyntax.NVL + "(fc.bid_price, 0) END closing_price,");
                    queryBuilder.Append(" ROUND( " + DBSyntax.NVL + "(NO_OF_UNITS, 0) * CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE " + DBSyntax.NVL + "(fc.bid_price, 0)END, 6) closing_amount, TO_DATE('" + DateTo + "', 'dd-mm-yyyy') closing_date");
                    queryBuilder.Append(" FROM IL_DOC_HEADER_T DH");
                    queryBuilder.Append(" left outer join IL_DOC_STATUS_SETUP_T s  on dh.undwt_status = s.status_code");
                    // The twelve-column key matches each header to its allocation breakup rows, so
                    // a header appears once per allocation row.
                    queryBuilder.Append(" INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A ON(dh.ORG_ID = A.ORG_ID AND dh.BRANCH_ID = A.BRANCH_ID AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE AND dh.DOCUMENT_NO = A.DOCUMENT_NO AND dh.RECORD_TYPE = A.RECORD_TYPE AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR AND dh.ISSUE_COUNT = A.ISSUE_COUNT  AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO AND dh.APPLICATION_ID = A.APPLICATION_ID)");
                    queryBuilder.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON(dh.ORG_ID = p.ORG_ID AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON(a.ORG_ID = T_TYPE.ORG_ID AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type  ON(a.ORG_ID = alloc_type.ORG_ID  AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN FUND_SETUP_T F ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)");
                    queryBuilder.Append(" LEFT OUTER JOIN fund_current_bid_price fc ON(fc.fund_code = f.fund_code)");
                    // Only rows with record_type 'O', a reference key, no revised tag, ISSUE_COUNT
                    // 1 and ENDORSEMENT_NO 0 count; truncating TRANSACTION_DATE to the day makes
                    // DateTo an inclusive upper bound.
                    queryBuilder.Append(" WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL  AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 ANd trunc(a.TRANSACTION_DATE) <=  to_date('" + DateTo + "','" + DateFormats.DD_MON_YYYY_DASH + "')");
                    // The ORDER BY inside the derived table does not fix the result order; the
                    // outer ORDER BY does.
                    queryBuilder.Append(" ORDER BY fund_desc, master_ref_no )tab ");
                    // closing_date is the same for every row, so each fund gives one row per
                    // distinct closing_price; sub-products of an offer-priced fund with different
                    // spreads split it into several rows.
                    queryBuilder.Append(" group by fund_desc, closing_date, closing_price ");
                    queryBuilder.Append(" ORDER BY fund_desc, closing_date ");
                    // MapPath resolves the relative path from this page's folder.
                    reportDataModel.ReportPath = Server.MapPath("../UnitReports/ClosingUnits.rdlc");
                }

                else if (REPORT_PARAM == "CUP")
                {
                    // CUP repeats CU but also groups by policy number and status, giving one row
                    // per fund and policy.
                    queryBuilder.Append(" SELECT fund_desc, policy_no , policy_status, round(sum(UNITS),6) units, TO_CHAR(closing_date,'DD-MM-YYYY') nav_date, round(closing_price,4) Issuance_unit_price, round(sum(closing_amount),2) Issuance_amount");
                    queryBuilder.Append(" FROM (WITH fund_current_bid_price AS (SELECT FUND_CODE, BID_PRICE");
                    queryBuilder.Append(" FROM IL_FUND_PRICE_HISTORY_T WHERE TRUNC(TRANSACTION_DATE) = TO_DATE ('" + DateTo + "', 'dd-mm-yyyy'))");
                    queryBuilder.Append(" SELECT f.fund_desc, s.status_desc policy_status, dh.master_ref_no policy_no,");
                    // This branch writes NVL directly rather than through DBSyntax.NVL, so it
                    // always emits that function name.
                    queryBuilder.Append(" alloc_type.type_desc alloc_type, t_type.type_desc trans_type, ROUND (NVL (NO_OF_UNITS, 0), 6) UNITS, a.transaction_date nav_date,a.UNIT_PRICE Issuance_unit_price, a.TOTAL_NET_AMOUNT Issuance_amount,");
                    queryBuilder.Append(" CASE WHEN f.price_type = 'O' THEN NVL (fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE NVL (fc.bid_price, 0)END closing_price,");
                    queryBuilder.Append(" ROUND ( NVL (NO_OF_UNITS, 0)* CASE WHEN f.price_type = 'O' THEN NVL (fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE NVL (fc.bid_price, 0) END,6)closing_amount ,TO_DATE ('" + DateTo + "', 'dd-mm-yyyy') closing_date");
                    queryBuilder.Append(" FROM IL_DOC_HEADER_T DH");
                    queryBuilder.Append(" left outer join IL_DOC_STATUS_SETUP_T s on dh.undwt_status= s.status_code ");
                    queryBuilder.Append(" INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A ON ( dh.ORG_ID = A.ORG_ID AND dh.BRANCH_ID = A.BRANCH_ID AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE AND dh.DOCUMENT_NO = A.DOCUMENT_NO AND dh.RECORD_TYPE = A.RECORD_TYPE AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR AND dh.ISSUE_COUNT = A.ISSUE_COUNT AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO AND dh.APPLICATION_ID = A.APPLICATION_ID)");
                    queryBuilder.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON (    dh.ORG_ID = p.ORG_ID AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON (    a.ORG_ID = T_TYPE.ORG_ID AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON (    a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN FUND_SETUP_T F ON (a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)");
                    queryBuilder.Append(" LEFT OUTER JOIN fund_current_bid_price fc ON (fc.fund_code = f.fund_code)");
                    queryBuilder.Append(" WHERE a.record_type='O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT=1 AND A.ENDORSEMENT_NO=0 AND trunc(a.TRANSACTION_DATE) <= to_date( '" + DateTo + "','" + DateFormats.DD_MON_YYYY_DASH + "')");
                    queryBuilder.Append(" ORDER BY fund_desc, master_ref_no)tab");
                    queryBuilder.Append(" group by fund_desc,policy_no ,policy_status,closing_date, closing_price");
                    queryBuilder.Append(" ORDER BY fund_desc, policy_no ,policy_status, closing_date");
                    reportDataModel.ReportPath = Server.MapPath("../UnitReports/ClosingUnitsPolicy.rdlc");
                }

                else if (REPORT_PARAM == "UI")
                {
                    // UI gives units issued between DateFrom and DateTo per fund, transaction type
                    // and NAV date, each priced at the fund's price on that transaction's own day.
                    queryBuilder.Append(" SELECT fund_desc, trans_type,round(sum(UNITS), 6) units,");
                    queryBuilder.Append(" TO_CHAR(nav_date,'DD-MM-YYYY') nav_date,round(closing_price, 4) Issuance_unit_price,round(sum(closing_amount), 2) Issuance_amount");
                    queryBuilder.Append(" FROM( SELECT f.fund_desc, s.status_desc policy_status,dh.master_ref_no policy_no,t_type.type_desc trans_type,");
                    queryBuilder.Append(" ROUND(" + DBSyntax.NVL + "(NO_OF_UNITS, 0), 6) UNITS, a.transaction_date nav_date, a.UNIT_PRICE Issuance_unit_price, a.TOTAL_NET_AMOUNT Issuance_amount,");
                    queryBuilder.Append(" CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE)ELSE " + DBSyntax.NVL + "(fc.bid_price, 0)END closing_price,");
                    queryBuilder.Append(" ROUND( " + DBSyntax.NVL + "(NO_OF_UNITS, 0) * CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE " + DBSyntax.NVL + "(fc.bid_price, 0) END,6) closing_amount, TO_DATE('" + DateTo + "', 'dd-mm-yyyy') closing_date FROM IL_DOC_HEADER_T DH ");
                    queryBuilder.Append(" left outer join IL_DOC_STATUS_SETUP_T s on dh.undwt_status = s.status_code");
                    queryBuilder.Append(" INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A ON(dh.ORG_ID = A.ORG_ID AND dh.BRANCH_ID = A.BRANCH_ID AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE AND dh.DOCUMENT_NO = A.DOCUMENT_NO AND dh.RECORD_TYPE = A.RECORD_TYPE AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR AND dh.ISSUE_COUNT = A.ISSUE_COUNT AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO AND dh.APPLICATION_ID = A.APPLICATION_ID) ");
                    queryBuilder.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON(dh.ORG_ID = p.ORG_ID AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE  AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON(a.ORG_ID = T_TYPE.ORG_ID AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON(a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN FUND_SETUP_T F ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)");
                    // The price row is matched on the same calendar day as the allocation, so a
                    // day without a price row yields a closing price of 0.
                    queryBuilder.Append(" LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T fc  ON(fc.fund_code = f.fund_code AND trunc(fc.transaction_date) = trunc(a.transaction_date))");
                    // BETWEEN includes both ends, and the two bounds are plain strings compared
                    // with a DATE, so the database converts them using its session date format.
                    // Allocations whose net amount is null or 0 are dropped.
                    queryBuilder.Append(" WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 AND nvl(A.total_net_amount,0) <> 0 AND TRUNC(a.TRANSACTION_DATE) BETWEEN '" + DateFrom + "' AND '" + DateTo + "' )tab");
                    // Grouping also by Issuance_unit_price, which is a.UNIT_PRICE in the inner
                    // query, splits rows that share a closing price but were allocated at
                    // different unit prices.
                    queryBuilder.Append(" group by fund_desc,trans_type, nav_date,closing_price, Issuance_unit_price ");
                    queryBuilder.Append(" ORDER BY fund_desc, nav_date,trans_type");
                    reportDataModel.ReportPath = Server.MapPath("../UnitReports/UnitIssuance.rdlc");
                }

                else if (REPORT_PARAM == "UIP")
                {
                    // UIP breaks the UI figures down further by policy, policy status and
                    // allocation type.
                    queryBuilder.Append(" SELECT  fund_desc, policy_no ,policy_status,alloc_type, trans_type,round(sum(UNITS), 6) units,");
                    queryBuilder.Append(" TO_CHAR(nav_date,'DD-MM-YYYY') nav_date,round(closing_price, 4) Issuance_unit_price,round(sum(closing_amount), 2) Issuance_amount");
                    queryBuilder.Append(" FROM( SELECT f.fund_desc, s.status_desc policy_status,dh.master_ref_no policy_no,alloc_type.type_desc alloc_type,t_type.type_desc trans_type,");
                    queryBuilder.Append(" ROUND(" + DBSyntax.NVL + "(NO_OF_UNITS, 0), 6) UNITS,a.transaction_date nav_date, a.UNIT_PRICE Issuance_unit_price,a.TOTAL_NET_AMOUNT Issuance_amount,");
                    queryBuilder.Append(" CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE " + DBSyntax.NVL + "(fc.bid_price, 0) END closing_price,");
                    queryBuilder.Append(" ROUND( " + DBSyntax.NVL + "(NO_OF_UNITS, 0)* CASE WHEN f.price_type = 'O' THEN " + DBSyntax.NVL + "(fc.bid_price, 0) * (1 - p.OFFER_SPREAD_RATE) ELSE " + DBSyntax.NVL + "(fc.bid_price, 0) END,  6) closing_amount, TO_DATE('" + DateTo + "', 'dd-mm-yyyy') closing_date");
                    queryBuilder.Append(" FROM IL_DOC_HEADER_T DH left outer join IL_DOC_STATUS_SETUP_T s on dh.undwt_status = s.status_code");
                    queryBuilder.Append(" INNER JOIN IL_DOC_ALLOC_DTL_BREAKUP_T A ON(dh.ORG_ID = A.ORG_ID AND dh.BRANCH_ID = A.BRANCH_ID AND dh.MAIN_PRODUCT_CODE = A.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = A.SUB_PRODUCT_CODE AND dh.TAKAFUL_TYPE = A.TAKAFUL_TYPE AND dh.DOCUMENT_TYPE = A.DOCUMENT_TYPE AND dh.DOCUMENT_NO = A.DOCUMENT_NO AND dh.RECORD_TYPE = A.RECORD_TYPE AND dh.DOCUMENT_YEAR = A.DOCUMENT_YEAR AND dh.ISSUE_COUNT = A.ISSUE_COUNT AND dh.ENDORSEMENT_NO = A.ENDORSEMENT_NO AND dh.APPLICATION_ID = A.APPLICATION_ID)");
                    queryBuilder.Append(" INNER JOIN GLAS_SUB_PRODUCT_SETUP_T p ON(dh.ORG_ID = p.ORG_ID AND dh.MAIN_PRODUCT_CODE = p.MAIN_PRODUCT_CODE AND dh.SUB_PRODUCT_CODE = p.SUB_PRODUCT_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TRANS_TYPE_T T_TYPE ON(a.ORG_ID = T_TYPE.ORG_ID AND a.TRANSACTION_TYPE = T_TYPE.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN IL_ALLOC_TYPE_SETUP_T alloc_type ON(a.ORG_ID = alloc_type.ORG_ID AND a.ALLOCATION_TYPE = alloc_type.TYPE_CODE)");
                    queryBuilder.Append(" INNER JOIN FUND_SETUP_T F ON(a.ORG_ID = F.ORG_ID AND a.FUND_CODE = F.FUND_CODE)");
                    queryBuilder.Append(" LEFT OUTER JOIN IL_FUND_PRICE_HISTORY_T fc ON(fc.fund_code = f.fund_code AND trunc(fc.transaction_date) = trunc(a.transaction_date))");
                    queryBuilder.Append(" WHERE a.record_type = 'O' AND DH.DOC_REFERENCE_KEY IS NOT NULL and DH.REVISED_TAG IS NULL AND A.ISSUE_COUNT = 1 AND A.ENDORSEMENT_NO = 0 AND nvl(A.total_net_amount,0) <> 0 AND trunc(a.TRANSACTION_DATE) BETWEEN '" + DateFrom + "' AND '" + DateTo + "')tab");
                    queryBuilder.Append(" group by fund_desc, policy_no, policy_status, alloc_type, trans_type, nav_date,Issuance_unit_price,closing_price");
                    queryBuilder.Append(" ORDER BY fund_desc, policy_no ,policy_status,nav_date, alloc_type,trans_type");
                    reportDataModel.ReportPath = Server.MapPath("../UnitReports/UnitIssuancePolicy.rdlc");
                }

                else { Response.Write("Please select Report from Report DropDown "); }

                // The report's RDLC data sets are bound by name, so the strings UnitReports and
                // ORG_DATASET here must match those in each RDLC file.
                DataTable dataSet = DB.ExecuteQuery(queryBuilder.ToString());
                dataSetList.Add(ReportHelper.GetDataSet(dataSet, "UnitReports"));

                DataTable orgData = DB.ExecuteQuery(query_logo(OrgId));
                dataSetList.Add(ReportHelper.GetDataSet(orgData, "ORG_DATASET"));
                // SetImagePath runs before ImageData is read because the logo query selects no
                // ImageData column; Rows[0] throws if no organization row matches OrgId.
                ReportsService.SetImagePath(orgData);
                parameters.Add(new ReportParameter("ImagePath", orgData.Rows[0]["ImageData"].ToString()));
                reportDataModel.DataSources = dataSetList;
                // DateFrom is passed only when non-empty; CU and CUP do not use it in their SQL,
                // while DateTo is always passed.
                if (!string.IsNullOrEmpty(DateFrom)) parameters.Add(new ReportParameter("DateFrom", DateFrom));
                parameters.Add(new ReportParameter("DateTo", DateTo));
                if (parameters.Count > 0) reportDataModel.ReportParameters = parameters.ToArray();
                // The chosen RDLC path, both data sources and the parameters go to ReportViewer1
                // in one call.
                ReportHelper.PrepareReport(reportDataModel, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is logged first, then reported to the user in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Builds a lookup of the organization's logo, names and contact fields by org_id; a null
        /// OrgId is treated as empty text and quotes are doubled, so A'B becomes 'A''B'.
        /// </summary>
        public string query_logo(string OrgId)
        {
            System.Text.StringBuilder queryBuilder1 = new System.Text.StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            queryBuilder1.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + (OrgId ?? "").Replace("'", "''") + "'");
            return queryBuilder1.ToString();
        }
    }
}
