/*
 * Builds a per-partner report from fields posted to the page and shows it in ReportViewer1. On the
 * first request, PrepareReport reads the organisation, date range, partner and year from the form.
 * It loads the distribution channel table, then builds and runs three raw SQL statements: a
 * four-part WITH query of proposal, policy, collection and cancellation figures per partner, a
 * min/max document reference query, and an organisation header query. Each resulting table becomes
 * a named report data source, and the dates, user and partner name become report parameters.
 * ReportHelper then binds everything to the RDLC file, and any exception is logged and written to
 * the response instead.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using System.Web.Util;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using System.Linq;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.DordaTia;
using System.Web;
using System.Data.SqlClient;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Reports.FlashReport
{
    public partial class FlashReport : System.Web.UI.Page
    {
        [Obsolete]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the report, so postbacks from the page skip all the
            // queries below.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }

        }

        [Obsolete]

        private void PrepareReport()
        {
            try
            {
                // Collects every table the report needs, each added under the name passed to
                // ReportHelper.GetDataSet: "channel", "FlashReport", "policy_count" and
                // "OrgDataSet".
                var rptDataSource = new List<ReportDataSource>();




                RdlcReportModel reportdata = new RdlcReportModel();
                var reportParameters = new List<ReportParameter>();

                // Form fields are read with no defaults, so an absent field gives null and
                // ToString throws, which the catch below turns into an error response. Dates must
                // arrive as DD-MM-YYYY to match every TO_DATE mask in the SQL.
                string OrgId = Request.Form["OrgId"].ToString();                  
                // Each single quote is doubled so the value stays inside its quoted SQL literal,
                // because dates, partner id and year are spliced straight into the query text.
                string StartDate = Request.Form["ddlDateFrom"].ToString().Replace("'", "''");         
                string EndDate = Request.Form["ddlDateTo"].ToString().Replace("'", "''");
                string PartnerId = Request.Form["PartnerId"].ToString().Replace("'", "''");
                // PartnerName only becomes a report parameter and never enters SQL, so it is used
                // as posted.
                string PartnerName = Request.Form["PartnerName"].ToString();

                var USER = UserGlobals.GetLoggedUserName();

                // Year feeds only the lower bound of the cancellation window in QRYD.
                string Year = Request.Form["year"].ToString().Replace("'", "''");




                CommonParamsILASService commonParamsILASService = new CommonParamsILASService();
                // The integer OrgId is appended as a bare number to every WHERE clause below.
                BaseDTO baseDTO = new BaseDTO
                {
                    OrgId = OrgId.ToInt32()

                };
                // The channel table depends only on the organisation, not on dates or partner.
                DataTable Desc = commonParamsILASService.GetDistributionChannel(baseDTO);
                rptDataSource.Add(ReportHelper.GetDataSet(Desc, "channel"));

 
                // QRYA counts submitted proposals (type 'Q', SUBMIT_TAG 'Y') per partner, dated by
                // SUBMIT_DATE or PROPOSAL_ENTRY_DATE when that is null. Both counts stop at the
                // end of the first year, ADD_MONTHS(COMM_DATE, 12) - 1: a COMM_DATE of 15-03-2023
                // gives 14-03-2024. The month count also needs the date to be on or after
                // StartDate.
                StringBuilder itemListA = new StringBuilder(" WITH QRYA AS ( SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME," +
                    " SUM( CASE WHEN nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) >= TO_DATE('"
                    + StartDate + "', 'DD-MM-YYYY') AND nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE)  <= ADD_MONTHS(IDHT.COMM_DATE, 12) -  1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_MONTH"
                    + ", SUM( CASE WHEN nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) <= ADD_MONTHS(IDHT.COMM_DATE, 12) -  1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_YEAR");
                itemListA.Append(" FROM  IL_DOC_HEADER_T IDHT");
                itemListA.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ");
                itemListA.Append(" ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE");
                itemListA.Append(" AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE");
                itemListA.Append(" AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                itemListA.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                // The window reaches twelve months back from StartDate: StartDate 01-06-2024 and
                // EndDate 30-06-2024 take dates from 01-06-2023 to 30-06-2024.
                itemListA.Append(" WHERE nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) BETWEEN ADD_MONTHS(TO_DATE('" + StartDate + "', 'DD-MM-YYYY'),-12)   AND TO_DATE('" + EndDate + "', 'DD-MM-YYYY')"
                    + "  AND IDHT.DOCUMENT_TYPE = 'Q'  AND IDHT.SUBMIT_TAG = 'Y' AND IDHT.ORG_ID = " + baseDTO.OrgId);

                // An empty value or "All" leaves the partner unfiltered. The same test is repeated
                // in every sub-query and in the reference query, so all sections cover the same
                // partners.
                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    itemListA.Append(" AND IDHT .PARTNER_ID = '").Append(PartnerId).Append("'");

                }
                // The trailing comma chains the next WITH clause. Only QRYD, the last one, closes
                // without a comma before the final SELECT.
                itemListA.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");

                // QRYB counts policy installments by due date, using the same StartDate and
                // first-year tests as QRYA.
                itemListA.Append(" QRYB AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME, " +
                    "SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + StartDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1" +
                    " THEN 1 ELSE 0 END ) AS NO_OF_POLICIES_CURRENT_MONTH,  SUM( CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END )" +
                    " AS NO_OF_POLICIES_CURRENT_YEAR,");

                // The API columns sum TOTAL_CONTRIBUTION_MODAL over those same installments,
                // counting a null contribution as 0.
                itemListA.Append(" SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + StartDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1" +
                    " THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL ,0) ELSE 0 END ) AS API_CURRENT_MONTH, SUM( CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1" +
                    " THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL ,0) ELSE 0 END ) AS API_CURRENT_YEAR");
                itemListA.Append(" FROM  IL_DOC_HEADER_T IDHT");
                itemListA.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ");
                itemListA.Append(" ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE");
                itemListA.Append(" AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE ");
                itemListA.Append(" AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                itemListA.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                // Only base policies (type 'P', ENDORSEMENT_NO 0) in underwriting status 8, 14, 15
                // or 16 are counted, within the same twelve-months-back window.
                itemListA.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + StartDate + "', 'DD-MM-YYYY')" +
                    ",-12)    AND TO_DATE('" + EndDate + "', 'DD-MM-YYYY')  AND IDHT.DOCUMENT_TYPE = 'P'  AND IDHT.ENDORSEMENT_NO = 0 AND (IDHT.UNDWT_STATUS = 8 OR IDHT.UNDWT_STATUS = 14 OR IDHT.UNDWT_STATUS = 15 OR IDHT.UNDWT_STATUS = 16) AND IDHT.ORG_ID = " + baseDTO.OrgId);

                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    itemListA.Append(" AND IDHT.PARTNER_ID = '").Append(PartnerId).Append("'");

                }

                itemListA.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");

                // QRYC sums the contributions of installments with POSTING_TAG 'Y', with the same
                // month and first-year split. Unlike QRYB, it places no limit on document type,
                // endorsement or status.
                itemListA.Append(" QRYC AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME,  SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + StartDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1" +
                    " THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS FOR_THE_MONTH_CURRENT_YEAR_F,  SUM( " +
                    "CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS YEAR_TO_DATE_CURRENT_YEAR_F");
                itemListA.Append(" FROM  IL_DOC_HEADER_T IDHT");
                itemListA.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ");
                itemListA.Append(" ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE");
                itemListA.Append(" AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE ");
                itemListA.Append(" AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                itemListA.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                itemListA.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (IDHT.ORG_ID = dss.ORG_ID AND IDHT.UNDWT_STATUS = dss.STATUS_CODE)");
                itemListA.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + StartDate + "', 'DD-MM-YYYY')" +
                    ",-12)    AND TO_DATE('" + EndDate + "', 'DD-MM-YYYY') AND IDIAT.POSTING_TAG = 'Y' AND IDHT.ORG_ID = " + baseDTO.OrgId);

                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    itemListA.Append(" AND IDHT.PARTNER_ID = '").Append(PartnerId).Append("'");

                }

                itemListA.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");



                // qryD

                itemListA.Append(" QRYD AS ( SELECT IDHT.PARTNER_ID, APT.PARTNER_NAME, " +
                    "COUNT(*) AS YTD_Cancelled_Policy, " +
                    "SUM(IDHT.TOTAL_CONTRIBUTION_MODAL) AS YTD_Cancelled_NFYP ");
                // QRYD counts cancelled base policies (CANCEL_TAG 'Y') per partner and sums each
                // header's TOTAL_CONTRIBUTION_MODAL.
                itemListA.Append(" FROM IL_DOC_HEADER_T IDHT ");
                itemListA.Append(" LEFT JOIN AM_PARTNER_T APT ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID ");

                // Using EXISTS instead of a join counts each cancelled policy once, however many
                // installments qualify. An installment qualifies when it falls due within the
                // policy's first year and between twelve months before 1 January of Year and
                // EndDate.
                itemListA.Append(" WHERE EXISTS (SELECT 1 FROM IL_DOC_INSTALLMENTS_ALLOC_T IDIAT WHERE " +
                    "IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE " +
                    "AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE " +
                    "AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID " +
                    "AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 AND IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('01-Jan-" + Year + "', 'DD-MM-YYYY')" +
                    ",-12) AND TO_DATE('" + EndDate + "', 'DD-MM-YYYY')) AND IDHT.DOCUMENT_TYPE = 'P' AND IDHT.ENDORSEMENT_NO = 0 AND IDHT.CANCEL_TAG = 'Y' AND IDHT.ORG_ID = " + baseDTO.OrgId + " ");

                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    itemListA.Append(" AND IDHT.PARTNER_ID = '").Append(PartnerId).Append("'");

                }

                // With no trailing comma, this clause closes the WITH list.
                itemListA.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME )");



                // QRYA drives the result, so a partner with no submitted proposals in the window
                // is left out even if it has policies, collections or cancellations. Missing B, C
                // or D figures come back null.
                itemListA.Append(" SELECT A.PARTNER_ID, A.PARTNER_NAME, A.NO_OF_PROPOSAL_CURRENT_MONTH, A.NO_OF_PROPOSAL_CURRENT_YEAR," +
                    " B.NO_OF_POLICIES_CURRENT_MONTH, B.NO_OF_POLICIES_CURRENT_YEAR," +
                    " B.API_CURRENT_MONTH, B.API_CURRENT_YEAR, C.FOR_THE_MONTH_CURRENT_YEAR_F, C.YEAR_TO_DATE_CURRENT_YEAR_F, D.YTD_Cancelled_Policy, D.YTD_Cancelled_NFYP FROM QRYA A");
                // The joins match on both partner id and name. A partner with no AM_PARTNER_T row
                // has a null name, so it never matches and gets null B, C and D figures.
                itemListA.Append("  LEFT JOIN QRYB B ON A.PARTNER_ID = B.PARTNER_ID AND A.PARTNER_NAME = B.PARTNER_NAME");
                itemListA.Append(" lEFT JOIN QRYC C ON A.PARTNER_ID = C.PARTNER_ID AND A.PARTNER_NAME = C.PARTNER_NAME");
                itemListA.Append(" LEFT JOIN QRYD D ON A.PARTNER_ID = D.PARTNER_ID AND A.PARTNER_NAME = D.PARTNER_NAME ORDER BY A.PARTNER_ID");



                // The composed text runs as one statement, and its rows become the main
                // "FlashReport" table.
                DataTable itemListAList = DB.ExecuteQuery(itemListA.ToString());


                rptDataSource.Add(ReportHelper.GetDataSet(itemListAList, "FlashReport"));

                //Policy_count
                StringBuilder itemListC = new StringBuilder(" SELECT");
                // Returns a single row holding the lowest and highest DOC_REFERENCE_NO among base
                // policies with an installment due on or after StartDate and within the first
                // policy year. Both values are null when no policy qualifies.
                itemListC.Append(" min(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + StartDate + "', 'DD-MM-YYYY')" +
                    " AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN idht.DOC_REFERENCE_NO END) AS min_p,");
                itemListC.Append(" max(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + StartDate + "', 'DD-MM-YYYY')" +
                    " AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN idht.DOC_REFERENCE_NO END) AS max_p");

                // The join condition comes from DocHeaderUtilityILAS.GetRelationWhere for these
                // two aliases. The WHERE clause then tests IDIAT columns, which drops headers that
                // have no matching installment.
                itemListC.Append(" FROM IL_DOC_HEADER_T idht LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "IDIAT") + ")");


                itemListC.Append(" WHERE idht.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND idht.DOCUMENT_TYPE = 'P' AND idht.ENDORSEMENT_NO = 0 AND idht.ORG_ID = " + baseDTO.OrgId + " ");
                if (!string.IsNullOrEmpty(PartnerId) && PartnerId != "All")
                {
                    itemListC.Append(" AND IDHT.PARTNER_ID = '").Append(PartnerId).Append("'");

                }
                // Unlike the WITH query, this range starts at StartDate itself, not twelve months
                // earlier.
                itemListC.Append(" AND IDIAT.DUE_DATE BETWEEN TO_DATE('" + StartDate + "', 'DD-MM-YYYY')" +
                    " AND TO_DATE('" + EndDate + "', 'DD-MM-YYYY')");


                DataTable itemListBList = DB.ExecuteQuery(itemListC.ToString());

                rptDataSource.Add(ReportHelper.GetDataSet(itemListBList, "policy_count"));


                // Organisation logo, description and contact fields for the report header, read
                // for the posted OrgId only.
                StringBuilder OrgDetails = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                OrgDetails.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + baseDTO.OrgId);
                DataTable OrgDetailsList = DB.ExecuteQuery(OrgDetails.ToString());
                rptDataSource.Add(ReportHelper.GetDataSet(OrgDetailsList, "OrgDataSet"));
                ReportsService.SetImagePath(OrgDetailsList);

                // The dates are passed in their quote-doubled form. UserId is the logged-in user
                // name from UserGlobals.
                reportParameters.Add(new ReportParameter("DateFrom", StartDate));
                    reportParameters.Add(new ReportParameter("ToDate", EndDate));
                reportParameters.Add(new ReportParameter("UserId", USER.ToString()));
                reportParameters.Add(new ReportParameter("PartnerName", PartnerName));

                // The path resolves relative to this page's folder.
                reportdata.ReportPath = Server.MapPath("../FlashReport/FlashReport.rdlc");
                reportdata.DataSources = rptDataSource;
                // This is always true here, since four parameters were just added.
                if (reportParameters.Count > 0)
                    reportdata.ReportParameters = reportParameters.ToArray();

                // ReportHelper.PrepareReport receives the path, data sources and parameters
                // together with ReportViewer1, the viewer declared in the designer file.
                ReportHelper.PrepareReport(reportdata, ReportViewer1);
                
            }
        



            catch (Exception ex)
            {
                // The error is logged and then written to the Response instead of being rethrown,
                // so the page request still completes.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
