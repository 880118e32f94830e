/*
 * Builds a year-over-year business progress report in a ReportViewer control from form fields
 * posted on the first request. It reads an organisation, a DD-MM-YYYY date range and an optional
 * partner, then runs three Oracle queries: contribution amounts per partner, installment counts
 * per partner, and the organisation's own details. Each result is wrapped as a named report data
 * source and handed to ReportHelper.PrepareReport together with year and month parameters. Both
 * partner queries compare the chosen range with the same range twelve months earlier, splitting
 * installments into those due within a year of commencement (_F columns) and those due later (_R
 * columns). Any failure is logged and written to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using System.Text;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;


namespace FenleRex.WelneLix.Reports.BussinessProgressReport
{
    public partial class BussinessProgressReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The inputs come from the form of the initial request, so the report is built only
            // when IsPostBack is false; the viewer's own postbacks do not rerun the three queries.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        [Obsolete]
        private void PrepareReport()
        {
            // Any exception below lands in the catch at the end. This includes a missing form
            // field (ToString on null), a date without two dashes, a non-numeric year, or an
            // organisation with no row.
            try
            {
                var dataSets = new List<ReportDataSource>();
                var report = new RdlcReportModel();
                List<ReportParameter> ReportParameters = new List<ReportParameter>();

                // Single quotes are doubled so each value stays inside the quoted SQL literal it
                // is concatenated into. OrgId, DateFrom and DateTo go into the query text as they
                // are.
                string OrgId = Request.Form["OrgId"].ToString().Replace("'", "''");
                string DateFrom = Request.Form["ddlDateFrom"].ToString().Replace("'", "''");
                string DateTo = Request.Form["ddlDateTo"].ToString().Replace("'", "''");

                // Dates are expected as DD-MM-YYYY, the same mask the SQL passes to TO_DATE, so
                // index 1 is the month and index 2 the year.
                string[] parts1 = DateFrom.Split('-');
                string[] parts2 = DateTo.Split('-');
                // Month is the month text of DateTo (for example 03), passed to the report
                // unchanged. The year comes from DateFrom instead, so a range that crosses a year
                // boundary is labelled by its starting year.
                string Month = parts2[1];
                
                int CurrentYear = Convert.ToInt32(parts1[2]);
                // LastYear is CurrentYear minus one and only labels the comparison columns; the
                // SQL fills those columns from the range shifted back twelve months.
                int LastYear = CurrentYear - 1;

                // PartnerId is not quote-doubled here; that is done where it is appended to each
                // query. An empty value or All means no partner filter.
                string PartnerId = Request.Form["PartnerId"].ToString();

                // Outer layer B rounds the summed amounts to two places and derives each
                // percentage change. Both zero gives 0, last year zero gives 100, and otherwise
                // the result is (current - last) / last * 100. For example, current 150 against
                // last 120 gives 25.00, and 90 against 120 gives -25.00. The percentages are
                // computed from the unrounded sums.
                StringBuilder query = new StringBuilder("SELECT PARTNER_ID,PARTNER_NAME," +
                   "ROUND(FOR_THE_MONTH_CURRENT_YEAR_F,2) FOR_THE_MONTH_CURRENT_YEAR_F, ROUND(FOR_THE_MONTH_LAST_YEAR_F,2) FOR_THE_MONTH_LAST_YEAR_F, CASE WHEN FOR_THE_MONTH_LAST_YEAR_F = 0 AND FOR_THE_MONTH_CURRENT_YEAR_F = 0 THEN 0 WHEN FOR_THE_MONTH_LAST_YEAR_F = 0 THEN 100 ELSE ROUND((FOR_THE_MONTH_CURRENT_YEAR_F - FOR_THE_MONTH_LAST_YEAR_F) / FOR_THE_MONTH_LAST_YEAR_F * 100, 2) END AS PCT_INCREASE_MONTH_F,");
                query.Append(" ROUND(YEAR_TO_DATE_CURRENT_YEAR_F,2) YEAR_TO_DATE_CURRENT_YEAR_F, ROUND(YEAR_TO_DATE_LAST_YEAR_F,2) YEAR_TO_DATE_LAST_YEAR_F, CASE WHEN YEAR_TO_DATE_LAST_YEAR_F = 0 AND YEAR_TO_DATE_CURRENT_YEAR_F = 0 THEN 0 WHEN YEAR_TO_DATE_LAST_YEAR_F = 0 THEN 100 ELSE ROUND((YEAR_TO_DATE_CURRENT_YEAR_F - YEAR_TO_DATE_LAST_YEAR_F) / YEAR_TO_DATE_LAST_YEAR_F * 100, 2) END AS PCT_INCREASE_YTD_F, ROUND(FOR_THE_MONTH_CURRENT_YEAR_R,2) FOR_THE_MONTH_CURRENT_YEAR_R, ROUND(FOR_THE_MONTH_LAST_YEAR_R,2) FOR_THE_MONTH_LAST_YEAR_R,");
                query.Append(" CASE WHEN FOR_THE_MONTH_LAST_YEAR_R = 0 AND FOR_THE_MONTH_CURRENT_YEAR_R = 0 THEN 0 WHEN FOR_THE_MONTH_LAST_YEAR_R = 0 THEN 100 ELSE ROUND((FOR_THE_MONTH_CURRENT_YEAR_R - FOR_THE_MONTH_LAST_YEAR_R) / FOR_THE_MONTH_LAST_YEAR_R * 100, 2) END AS PCT_INCREASE_MONTH_R, ROUND(YEAR_TO_DATE_CURRENT_YEAR_R,2) YEAR_TO_DATE_CURRENT_YEAR_R, ROUND(YEAR_TO_DATE_LAST_YEAR_R,2) YEAR_TO_DATE_LAST_YEAR_R, CASE WHEN YEAR_TO_DATE_LAST_YEAR_R = 0 AND YEAR_TO_DATE_CURRENT_YEAR_R = 0 THEN 0 WHEN YEAR_TO_DATE_LAST_YEAR_R = 0 THEN 100 ELSE ROUND((YEAR_TO_DATE_CURRENT_YEAR_R - YEAR_TO_DATE_LAST_YEAR_R) / YEAR_TO_DATE_LAST_YEAR_R * 100, 2) END AS PCT_INCREASE_YTD_R");
                // The middle layer collapses the two UNION ALL branches per partner. Each branch
                // fills only its own year's columns and sets the other year's to 0, so summing
                // puts current and last-year figures on one row.
                query.Append(" FROM ( SELECT partner_id,    partner_name,"
                + "SUM(FOR_THE_MONTH_CURRENT_YEAR_F) AS FOR_THE_MONTH_CURRENT_YEAR_F,"
                + "SUM(FOR_THE_MONTH_LAST_YEAR_F) AS FOR_THE_MONTH_LAST_YEAR_F,"
                + "SUM(YEAR_TO_DATE_CURRENT_YEAR_F) AS YEAR_TO_DATE_CURRENT_YEAR_F,"
                + "SUM(YEAR_TO_DATE_LAST_YEAR_F) AS YEAR_TO_DATE_LAST_YEAR_F,"
                + "SUM(FOR_THE_MONTH_CURRENT_YEAR_R) AS FOR_THE_MONTH_CURRENT_YEAR_R,"
                + "SUM(FOR_THE_MONTH_LAST_YEAR_R) AS FOR_THE_MONTH_LAST_YEAR_R,"
                + "SUM(YEAR_TO_DATE_CURRENT_YEAR_R) AS YEAR_TO_DATE_CURRENT_YEAR_R,"
                + "SUM(YEAR_TO_DATE_LAST_YEAR_R) AS YEAR_TO_DATE_LAST_YEAR_R");
                
                // Current-year branch. An installment is counted as _F when DUE_DATE is on or
                // before COMM_DATE plus twelve months minus one day, and as _R when it is later.
                // The month columns also require DUE_DATE on or after the first day of DateTo's
                // month (TRUNC to 'MM'). The year-to-date columns take the whole DateFrom to
                // DateTo window.
                query.Append(" FROM ( SELECT IDHT.PARTNER_ID,APT.PARTNER_NAME,"
                + "SUM(CASE WHEN IDIAT.DUE_DATE >= TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM') " +
                " AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_CURRENT_YEAR_F,"
                + "SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_CURRENT_YEAR_F,"
                + "0 AS FOR_THE_MONTH_LAST_YEAR_F,"
                + "0 AS YEAR_TO_DATE_LAST_YEAR_F,"
                + "SUM(CASE WHEN IDIAT.DUE_DATE >= TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM') " +
                " AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_CURRENT_YEAR_R,"
                + "SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_CURRENT_YEAR_R,"
                + "0 AS FOR_THE_MONTH_LAST_YEAR_R,0 AS YEAR_TO_DATE_LAST_YEAR_R");
                
                query.Append(" FROM IL_DOC_HEADER_T IDHT");
                // Installment rows are matched to their header on the full twelve-column document
                // key. The same join text is repeated in all four branches of both queries, so a
                // key change must be made in each.
                query.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT" +
                "    ON IDHT.ORG_ID = IDIAT.ORG_ID" +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID" +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE" +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE" +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE" +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE" +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO" +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE" +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR" +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT" +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO" +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");

                // The partner name comes from AM_PARTNER_T by org and partner id. A header with no
                // matching partner still appears, grouped under a null PARTNER_NAME.
                query.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID" +
                "    AND IDHT.PARTNER_ID = APT.PARTNER_ID");

                // Filtering on IDIAT.DUE_DATE drops headers that have no installment in the range,
                // even though the join is a LEFT JOIN. BETWEEN includes both end dates.
                query.Append(@" WHERE IDIAT.DUE_DATE BETWEEN TO_DATE('" + DateFrom + "', 'DD-MM-YYYY')" +
                "    AND TO_DATE('" + DateTo + "', 'DD-MM-YYYY') GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME");

                // Last-year branch: the same _F/_R split, but the window is the chosen range moved
                // back twelve months. Its month columns start at the first day of DateTo's month a
                // year earlier, and its results fill only the _LAST_YEAR columns.
                query.Append(" UNION ALL" +
                "   SELECT IDHT.PARTNER_ID," +
                "    APT.PARTNER_NAME," +
                "    0 AS FOR_THE_MONTH_CURRENT_YEAR_F," +
                "    0 AS YEAR_TO_DATE_CURRENT_YEAR_F," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM'), -12) " +
                " AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_LAST_YEAR_F,");
                query.Append(" SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_LAST_YEAR_F," +
                "    0 AS FOR_THE_MONTH_CURRENT_YEAR_R," +
                "    0 AS YEAR_TO_DATE_CURRENT_YEAR_R,");

                query.Append(" SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM'), -12) " +
                " AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS FOR_THE_MONTH_LAST_YEAR_R," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END) AS YEAR_TO_DATE_LAST_YEAR_R");

                query.Append(" FROM IL_DOC_HEADER_T IDHT");
                query.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT" +
                "    ON IDHT.ORG_ID = IDIAT.ORG_ID" +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID" +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE" +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE" +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE" +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE" +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO" +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE" +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR" +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT" +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO" +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");

                query.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID" +
                "    AND IDHT.PARTNER_ID = APT.PARTNER_ID");

                // The closing parentheses end subqueries A and B, so the optional partner filter
                // that follows applies to the final per-partner rows.
                query.Append(@" WHERE IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + DateFrom + "', 'DD-MM-YYYY'), -12)" +
                "    AND ADD_MONTHS(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), -12) GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME) A GROUP BY PARTNER_ID, PARTNER_NAME) B");

                // This filter only selects which partner rows are returned. It does not change any
                // totals, because every row is already one partner's aggregate.
                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    query.Append(" WHERE PARTNER_ID = '").Append(PartnerId.Replace("'", "''")).Append("'");
                }

                // The name given to GetDataSet is the name the report uses to find this data; the
                // .rdlc's dataset names must match these strings.
                var dataTable = DordaTia.Utils.DB.ExecuteQuery(query.ToString());
                dataSets.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dataTable, "BussinessProgressReport"));


                // Second data set: the same twelve-month comparison, but each CASE yields 1
                // instead of the contribution, so the columns count installment rows. Percentage
                // changes are computed only for the _F columns, using the same zero rules as the
                // amount query. The _R counts are returned as plain sums.
                StringBuilder query_business_progress_rdlc_p = new StringBuilder("SELECT PARTNER_ID,PARTNER_NAME," +
                "SUM(FOR_THE_MONTH_CURRENT_YEAR_F) FOR_THE_MONTH_CURRENT_YEAR_F," +
                "SUM(FOR_THE_MONTH_LAST_YEAR_F) FOR_THE_MONTH_LAST_YEAR_F," +
                "  CASE WHEN SUM(FOR_THE_MONTH_LAST_YEAR_F) = 0 AND SUM(FOR_THE_MONTH_CURRENT_YEAR_F) = 0 " +
                "THEN 0 WHEN SUM(FOR_THE_MONTH_LAST_YEAR_F) = 0 THEN 100 ELSE ROUND((SUM(FOR_THE_MONTH_CURRENT_YEAR_F)" +
                " - SUM(FOR_THE_MONTH_LAST_YEAR_F)) /" +
                " SUM(FOR_THE_MONTH_LAST_YEAR_F) * 100, 2)" +
                "\r\n       END AS PCT_INCREASE_MONTH_F," +
                "SUM(YEAR_TO_DATE_CURRENT_YEAR_F) YEAR_TO_DATE_CURRENT_YEAR_F,SUM(YEAR_TO_DATE_LAST_YEAR_F)" +
                " YEAR_TO_DATE_LAST_YEAR_F, CASE WHEN SUM(YEAR_TO_DATE_LAST_YEAR_F) = 0 AND " +
                "SUM(YEAR_TO_DATE_CURRENT_YEAR_F) = 0 THEN 0 WHEN SUM(YEAR_TO_DATE_LAST_YEAR_F) = 0 THEN 100 " +
                "ELSE ROUND((SUM(YEAR_TO_DATE_CURRENT_YEAR_F) - SUM(YEAR_TO_DATE_LAST_YEAR_F)) /" +
                " SUM(YEAR_TO_DATE_LAST_YEAR_F) * 100, 2)" +
                "\r\n       END AS PCT_INCREASE_YTD_F," +
                "SUM(FOR_THE_MONTH_CURRENT_YEAR_R) FOR_THE_MONTH_CURRENT_YEAR_R,SUM(FOR_THE_MONTH_LAST_YEAR_R) FOR_THE_MONTH_LAST_YEAR_R,SUM(YEAR_TO_DATE_CURRENT_YEAR_R) " +
                "YEAR_TO_DATE_CURRENT_YEAR_R,SUM(YEAR_TO_DATE_LAST_YEAR_R) YEAR_TO_DATE_LAST_YEAR_R");

                // Single aggregation level here: each branch groups by partner inside A, and the
                // outer select sums A's two rows per partner.
                query_business_progress_rdlc_p.Append(" FROM (SELECT IDHT.PARTNER_ID, APT.PARTNER_NAME," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE >= TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_CURRENT_YEAR_F," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_CURRENT_YEAR_F," +
                "    0 FOR_THE_MONTH_LAST_YEAR_F," +
                "    0 YEAR_TO_DATE_LAST_YEAR_F," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE >= TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM') AND IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_CURRENT_YEAR_R," +
                "    SUM(CASE WHEN IDIAT.DUE_DATE > ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_CURRENT_YEAR_R," +
                "    0 FOR_THE_MONTH_LAST_YEAR_R," +
                "    0 YEAR_TO_DATE_LAST_YEAR_R" +
                " FROM IL_DOC_HEADER_T IDHT");

                query_business_progress_rdlc_p.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT" +
                "    ON IDHT.ORG_ID = IDIAT.ORG_ID" +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID" +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE" +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE" +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE" +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE" +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO" +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE" +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR" +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT" +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO" +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                query_business_progress_rdlc_p.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID" +
                "    AND IDHT.PARTNER_ID = APT.PARTNER_ID");

                // Same inclusive window and first-year split as the amount query, plus the
                // restriction to headers with DOCUMENT_TYPE 'P' and ENDORSEMENT_NO 0.
                query_business_progress_rdlc_p.Append(" WHERE IDIAT.DUE_DATE BETWEEN TO_DATE('" + DateFrom + "', 'DD-MM-YYYY')" +
                "    AND TO_DATE('" + DateTo + "', 'DD-MM-YYYY') AND IDHT.DOCUMENT_TYPE = 'P' AND IDHT.ENDORSEMENT_NO = 0 GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME");

                query_business_progress_rdlc_p.Append(" UNION ALL" +
                " SELECT IDHT.PARTNER_ID, APT.PARTNER_NAME,0 FOR_THE_MONTH_CURRENT_YEAR_F,0 YEAR_TO_DATE_CURRENT_YEAR_F,SUM(CASE WHEN IDIAT.DUE_DATE" +
                " >= ADD_MONTHS(TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM'), -12) AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE," +
                " 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_LAST_YEAR_F,SUM(CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12)" +
                " - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_LAST_YEAR_F,0 FOR_THE_MONTH_CURRENT_YEAR_R,0 YEAR_TO_DATE_CURRENT_YEAR_R," +
                "SUM(CASE WHEN IDIAT.DUE_DATE >= ADD_MONTHS(TRUNC(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), 'MM'), -12) AND IDIAT.DUE_DATE >" +
                " ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) FOR_THE_MONTH_LAST_YEAR_R,SUM(CASE WHEN IDIAT.DUE_DATE >" +
                " ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END) YEAR_TO_DATE_LAST_YEAR_R" +
                " FROM IL_DOC_HEADER_T IDHT");

                query_business_progress_rdlc_p.Append(" LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT" +
                "    ON IDHT.ORG_ID = IDIAT.ORG_ID" +
                "   AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID" +
                "   AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE" +
                "   AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE" +
                "   AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE" +
                "   AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE" +
                "   AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO" +
                "   AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE" +
                "   AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR" +
                "   AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT" +
                "   AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO" +
                "   AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                query_business_progress_rdlc_p.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID" +
                "    AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                // The prior-year window is again DateFrom and DateTo each moved back twelve
                // months, with the same P and endorsement 0 restriction.
                query_business_progress_rdlc_p.Append(" WHERE IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + DateFrom + "',"+
                " 'DD-MM-YYYY'), -12)    AND ADD_MONTHS(TO_DATE('" + DateTo + "', 'DD-MM-YYYY'), "+
                "-12) AND IDHT.DOCUMENT_TYPE = 'P' AND IDHT.ENDORSEMENT_NO = 0 GROUP BY IDHT.PARTNER_ID, APT.PARTNER_NAME) A");

                // Here the partner filter is placed on A, before the outer GROUP BY, so it must be
                // appended before the GROUP BY clause that follows.
                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    query_business_progress_rdlc_p.Append(" WHERE PARTNER_ID = '").Append(PartnerId.Replace("'", "''")).Append("'");
                }

                query_business_progress_rdlc_p.Append(" GROUP BY PARTNER_ID, PARTNER_NAME");

                var dataTable1 = DordaTia.Utils.DB.ExecuteQuery(query_business_progress_rdlc_p.ToString());
                dataSets.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dataTable1, "BussinessProgressReportPolicy"));

                // Third data set: one organisation's details, looked up by the quote-doubled
                // OrgId.
                var org_query = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                org_query.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + OrgId + "'");

                var orgDT = DordaTia.Utils.DB.ExecuteQuery(org_query.ToString());
                dataSets.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(orgDT, "OrgDataSet"));
                // This runs before the first row's ImageData column is read, and that column is
                // not part of the SELECT.
                ReportsService.SetImagePath(orgDT);
                // MapPath resolves the relative path against the current page's folder.
                report.ReportPath = Server.MapPath("../BussinessProgressReport/BussinessProgressReport.rdlc");
                 // Parameter names must match those declared in the .rdlc, and every value is
                 // passed as a string.
                 ReportParameters.Add(new ReportParameter("CurrentYear", CurrentYear.ToString()));
                 ReportParameters.Add(new ReportParameter("LastYear",LastYear.ToString()));
                 ReportParameters.Add(new ReportParameter("Month", Month));
                 // Rows[0] needs the organisation query to return at least one row. With none, an
                 // exception is thrown and handled by the catch.
                 ReportParameters.Add(new ReportParameter("ImagePath", orgDT.Rows[0]["ImageData"].ToString()));

                 report.DataSources = dataSets;
                 // Four parameters are always added above, so the array is always assigned.
                 if (ReportParameters.Count > 0) report.ReportParameters = ReportParameters.ToArray();
                 // Passes the model, holding three data sources, the report path and four
                 // parameters, to the shared helper together with ReportViewer1.
                 ReportHelper.PrepareReport(report, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is both logged and written to the response, so the requester sees the
                // failure as well.
                LogHelper.WriteError(ex); ReportHelper.WriteError(Response, ex);

            }
        }
    }
}
