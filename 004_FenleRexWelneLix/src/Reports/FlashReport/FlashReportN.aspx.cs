/*
 * Builds an RDLC flash report of per-partner proposal counts, policy counts and contributions for
 * an organisation over a date range, and shows it in ReportViewer1. PrepareReport reads the filter
 * fields from the posted form and fills one report data source per query: the distribution channel
 * table, the main three-part Oracle query, the policy reference min/max, and the organisation
 * header row. It then attaches the report parameters and hands everything to ReportHelper. Any
 * exception along this path is logged and written to the response instead of the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Reporting.WebForms;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using System.Web.UI.WebControls;
using static System.IO.Compression.ZipArchive;
using System.CodeDom;
using System.Web.UI.WebControls.WebParts;
using System.Linq;
using System.Web;
using System.Web.UI;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using static System.Net.WebRequestMethods;
using System.Web.Http.Results;
using System.Security.Policy;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Reports.FlashReport
{
    public partial class FlashReportN : System.Web.UI.Page
    {

        [Obsolete]
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; postbacks raised by the viewer skip
            // rebuilding and running the queries again.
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
                // These three collections are filled step by step below and are only attached to
                // ReportModel at the end.
                List<ReportDataSource> dataSet = new List<ReportDataSource>();
                RdlcReportModel ReportModel = new RdlcReportModel();
                List<ReportParameter> parameter = new List<ReportParameter>();
                // Request.Form returns null for a field that was not posted, so calling ToString
                // on it throws a NullReferenceException, which the catch block below handles.
                string OrgID = Request.Form["OrgId"].ToString();
                // Doubles each single quote, as an Oracle string literal requires, because
                // FromDate, ToDate and OrgName are spliced directly inside quoted literals in the
                // SQL built below.
                string FromDate = Request.Form["ddlDateFrom"].ToString().Replace("'", "''");
                string ToDate = Request.Form["ddlDateTo"].ToString().Replace("'", "''");
                string OrgName = Request.Form["PartnerId"].ToString().Replace("'", "''");
                // StaffName is left unescaped because it never enters SQL and is passed only as
                // the PartnerName report parameter.
                string StaffName = Request.Form["PartnerName"].ToString();
                string UserID = UserGlobals.GetLoggedUserName();

                //MARKET
                CommonParamsILASService fsmServices = new CommonParamsILASService();
                // The channel lookup needs only the organisation id, so the DTO carries nothing
                // else.
                BaseDTO BaseDTO = new BaseDTO
                {
                    OrgId = OrgID.ToInt32()
                };

                System.Data.DataTable dtMARKET = fsmServices.GetDistributionChannel(BaseDTO);
                // Distribution channel rows become the report data source named "channel",
                // independent of the date and partner filters.
                dataSet.Add(ReportHelper.GetDataSet(dtMARKET, "channel"));

            

                // main query

                StringBuilder data = new StringBuilder(
              "WITH QRYA AS ( " +
              "SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME, SUM( " +
              "CASE WHEN nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_MONTH, SUM( " +
              "CASE WHEN nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_PROPOSAL_CURRENT_YEAR");
                // QRYA works on proposals (DOCUMENT_TYPE 'Q' with SUBMIT_TAG 'Y'), dated by
                // SUBMIT_DATE or, when that is null, PROPOSAL_ENTRY_DATE. Per partner it counts
                // rows dated from FromDate up to one day before COMM_DATE plus 12 months, and all
                // rows up to that same limit.
                data.Append(" FROM  IL_DOC_HEADER_T IDHT");
                // The installment join uses the full document key, so a header row repeats once
                // for each matching installment row. A header with no installment still yields one
                // row, and the SUMs add 1 per resulting row.
                data.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                data.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                // The look-back starts twelve months before FromDate. For example, a FromDate at
                // the start of a month opens the window at the start of the same month one year
                // earlier, and the window closes at ToDate inclusive.
                data.Append(" WHERE nvl(IDHT.SUBMIT_DATE,IDHT.PROPOSAL_ENTRY_DATE) BETWEEN ADD_MONTHS(TO_DATE('" + FromDate + "', 'DD-MM-YYYY'),-12)"
                       + "    AND TO_DATE('" + ToDate + "', 'DD-MM-YYYY')"
                       + "  AND IDHT.DOCUMENT_TYPE = 'Q'"
                       + "  AND IDHT.SUBMIT_TAG = 'Y'"
                       + "  AND IDHT.ORG_ID = :ORG_ID1");

                // An empty value or "All" means every partner. Any other value restricts the CTE
                // to that PARTNER_ID, and the same test is repeated in QRYB, QRYC and the
                // reference query so all datasets stay on the same partner.
                if (!String.IsNullOrEmpty(OrgName) && OrgName != "All")
                {
                    data.Append(" AND IDHT .PARTNER_ID = '").Append(OrgName).Append("'");
                }

                // The trailing comma chains this CTE to QRYB. QRYC must close without one, because
                // the final SELECT follows it.
                data.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");

                // QRYB works on installments of original policies. Per partner it counts rows and
                // sums TOTAL_CONTRIBUTION_MODAL (null treated as 0), using the same FromDate and
                // COMM_DATE plus 12 months minus one day limits as QRYA.
                data.Append(" QRYB AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME, SUM(" +
                    " CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_POLICIES_CURRENT_MONTH, SUM(" +
                    " CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN 1 ELSE 0 END ) AS NO_OF_POLICIES_CURRENT_YEAR,");
                data.Append(" SUM( CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL ,0) ELSE 0 END ) AS API_CURRENT_MONTH, SUM( " +
                    "CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL ,0) ELSE 0 END ) AS API_CURRENT_YEAR");
                data.Append(" FROM  IL_DOC_HEADER_T IDHT");
                data.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                data.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                // Because the filter is on IDIAT.DUE_DATE, headers without a matching installment
                // row are dropped despite the LEFT JOIN. The status list admits only those four
                // UNDWT_STATUS codes.
                data.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + FromDate + "', 'DD-MM-YYYY'),-12)" +
                    "    AND TO_DATE('" + ToDate + "', 'DD-MM-YYYY')" +
                    "  AND IDHT.DOCUMENT_TYPE = 'P'" +
                    "  AND IDHT.ENDORSEMENT_NO = 0 AND (IDHT.UNDWT_STATUS = 8 OR IDHT.UNDWT_STATUS = 14 OR IDHT.UNDWT_STATUS = 15 OR IDHT.UNDWT_STATUS = 16)" +
                    "  AND IDHT.ORG_ID = :ORG_ID2");

                if (!String.IsNullOrEmpty(OrgName) && OrgName != "All")
                {
                    data.Append(" AND IDHT.PARTNER_ID = '").Append(OrgName).Append("'");
                }

                data.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME ),");

                // QRYC sums TOTAL_CONTRIBUTION_MODAL over posted installments (POSTING_TAG 'Y') of
                // any document type, using the same two date conditions as QRYB.
                data.Append(" QRYC AS (SELECT  IDHT.PARTNER_ID,  APT.PARTNER_NAME,  SUM(" +
                    " CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN  NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS FOR_THE_MONTH_CURRENT_YEAR_F,  SUM(" +
                    " CASE WHEN IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN NVL(IDIAT.TOTAL_CONTRIBUTION_MODAL, 0) ELSE 0 END ) AS YEAR_TO_DATE_CURRENT_YEAR_F");
                data.Append(" FROM  IL_DOC_HEADER_T IDHT");
                data.Append(" LEFT JOIN  IL_DOC_INSTALLMENTS_ALLOC_T IDIAT  ON IDHT.ORG_ID = IDIAT.ORG_ID AND IDHT.BRANCH_ID = IDIAT.BRANCH_ID AND IDHT.MAIN_PRODUCT_CODE = IDIAT.MAIN_PRODUCT_CODE AND IDHT.SUB_PRODUCT_CODE = IDIAT.SUB_PRODUCT_CODE AND IDHT.TAKAFUL_TYPE = IDIAT.TAKAFUL_TYPE AND IDHT.DOCUMENT_TYPE = IDIAT.DOCUMENT_TYPE AND IDHT.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND IDHT.RECORD_TYPE = IDIAT.RECORD_TYPE AND IDHT.DOCUMENT_YEAR = IDIAT.DOCUMENT_YEAR AND IDHT.ISSUE_COUNT = IDIAT.ISSUE_COUNT AND IDHT.ENDORSEMENT_NO = IDIAT.ENDORSEMENT_NO AND IDHT.APPLICATION_ID = IDIAT.APPLICATION_ID");
                data.Append(" LEFT JOIN  AM_PARTNER_T APT  ON IDHT.ORG_ID = APT.ORG_ID AND IDHT.PARTNER_ID = APT.PARTNER_ID");
                data.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (IDHT.ORG_ID = dss.ORG_ID AND IDHT.UNDWT_STATUS = dss.STATUS_CODE)");
                // Uses the same twelve-month look-back window as the other CTEs, keyed on
                // installment DUE_DATE.
                data.Append(" WHERE  IDIAT.DUE_DATE BETWEEN ADD_MONTHS(TO_DATE('" + FromDate + "', 'DD-MM-YYYY'),-12) AND TO_DATE('" + ToDate + "', 'DD-MM-YYYY') AND IDIAT.POSTING_TAG = 'Y' ");
                data.Append(" AND IDHT.ORG_ID = :ORG_ID3");

                if (!String.IsNullOrEmpty(OrgName) && OrgName != "All")
                {
                    data.Append(" AND IDHT.PARTNER_ID = '").Append(OrgName).Append("'");
                }

                data.Append(" GROUP BY  IDHT.PARTNER_ID,  APT.PARTNER_NAME )");

                // QRYA drives the result: a partner with policies or posted contributions but no
                // proposal in the window gets no row, and partners present only in QRYA get nulls
                // in the B and C columns.
                data.Append(" SELECT A.PARTNER_ID, A.PARTNER_NAME, A.NO_OF_PROPOSAL_CURRENT_MONTH, A.NO_OF_PROPOSAL_CURRENT_YEAR," +
                    " B.NO_OF_POLICIES_CURRENT_MONTH, B.NO_OF_POLICIES_CURRENT_YEAR, B.API_CURRENT_MONTH, B.API_CURRENT_YEAR," +
                    " C.FOR_THE_MONTH_CURRENT_YEAR_F, C.YEAR_TO_DATE_CURRENT_YEAR_F" +
                    " FROM QRYA A");

                // Matching uses both PARTNER_ID and PARTNER_NAME, so all three CTEs group on that
                // same pair.
                data.Append(" LEFT JOIN QRYB B ON A.PARTNER_ID = B.PARTNER_ID AND A.PARTNER_NAME = B.PARTNER_NAME");
                data.Append(" lEFT JOIN QRYC C ON A.PARTNER_ID = C.PARTNER_ID AND A.PARTNER_NAME = C.PARTNER_NAME");
                data.Append(" ORDER BY A.PARTNER_ID");
                // Fetch data from DB
                DataTable dt = DB.ExecuteQuery(data.ToString(), new OracleParameter("ORG_ID1", OrgID.ToInt32()), new OracleParameter("ORG_ID2", OrgID.ToInt32()), new OracleParameter("ORG_ID3", OrgID.ToInt32()));
                // The three org placeholders receive the same organisation id, supplied in the
                // order they appear in the text; the resulting rows feed the "FlashReport" data
                // source.
                dataSet.Add(ReportHelper.GetDataSet(dt, "FlashReport"));

                // This second query returns a single row holding the lowest and highest
                // DOC_REFERENCE_NO of original policies.
                StringBuilder data1 = new StringBuilder(" SELECT");

                // Only installments due from FromDate up to one day before COMM_DATE plus 12
                // months contribute a reference. Other rows yield NULL, which MIN and MAX ignore.
                data1.Append(" min(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN idht.DOC_REFERENCE_NO END) AS min_p,"
                    + " max(CASE WHEN IDIAT.DUE_DATE >= TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND IDIAT.DUE_DATE <= ADD_MONTHS(IDHT.COMM_DATE, 12) - 1 THEN idht.DOC_REFERENCE_NO END) AS max_p");

                data1.Append(" FROM IL_DOC_HEADER_T idht LEFT JOIN IL_DOC_INSTALLMENTS_ALLOC_T IDIAT ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "IDIAT") + ")");
                // The explicit DOCUMENT_NO equality together with the DUE_DATE filter below
                // discards headers without a matching installment.
                data1.Append(" WHERE idht.DOCUMENT_NO = IDIAT.DOCUMENT_NO AND idht.DOCUMENT_TYPE = 'P' AND idht.ENDORSEMENT_NO = 0");
                data1.Append(" AND idht.ORG_ID = :ORG_ID");
                if (!String.IsNullOrEmpty(OrgName) && OrgName != "All")
                {
                    data1.Append(" AND IDHT.PARTNER_ID = '").Append(OrgName).Append("'");
                }
                // Unlike the main query, this range has no twelve-month look-back; it runs from
                // FromDate to ToDate inclusive.
                data1.Append(" AND IDIAT.DUE_DATE BETWEEN TO_DATE('" + FromDate + "', 'DD-MM-YYYY') AND TO_DATE('" + ToDate + "', 'DD-MM-YYYY')");

                DataTable dt1 = DB.ExecuteQuery(data1.ToString(), new OracleParameter("ORG_ID", OrgID.ToInt32()));
                // With no qualifying rows, the aggregate still returns one row, with null min_p
                // and max_p.
                dataSet.Add(ReportHelper.GetDataSet(dt1, "policy_count"));

                StringBuilder sbLogo = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
                // The id is concatenated as an integer after ToInt32 rather than bound as a
                // parameter.
                sbLogo.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = " + OrgID.ToInt32() + "");
                System.Data.DataTable LogoDT = DB.ExecuteQuery(sbLogo.ToString());
                dataSet.Add(ReportHelper.GetDataSet(LogoDT, "OrgDataSet"));
                // The logo table is registered as "OrgDataSet" before SetImagePath is applied to
                // the same DataTable instance.
                ReportsService.SetImagePath(LogoDT);

                //Prepare Report Parameters
                parameter.Add(new ReportParameter("DateFrom", FromDate));
                // DateFrom and ToDate carry the quote-doubled strings, not the raw form values.
                parameter.Add(new ReportParameter("ToDate", ToDate));
                parameter.Add(new ReportParameter("UserId", UserID.ToString()));
                // PartnerName shows the posted display name, while the SQL filters on the
                // PartnerId value.
                parameter.Add(new ReportParameter("PartnerName", StaffName));


                //Model Assignment 
                ReportModel.ReportPath = Server.MapPath("../FlashReport/FlashReportN.rdlc");
                ReportModel.DataSources = dataSet;
                // Four parameters are always added above, so this condition always holds here.
                if (parameter.Count > 0) ReportModel.ReportParameters = parameter.ToArray();
                ReportHelper.PrepareReport(ReportModel, ReportViewer1, null);
            }
            catch (Exception Ex)
            {
                // Failures from missing form fields, SQL errors or report binding all end here:
                // the exception is logged, then reported through the response.
                LogHelper.WriteError(Ex);
                ReportHelper.WriteError(Response, Ex);
            }
        }
    }
}   
