/*
 * Builds the premium register report for posted instalments. On the first request it reads filter
 * values from the posted form and builds an Oracle-style SELECT over the membership header, joined
 * to its allocation, rider, instalment and partner tables, then runs it through DB.ExecuteQuery. A
 * second query loads the organisation row for the report header. Both tables go to ReportViewer1
 * as named data sources, and the filter values go in as report parameters. Any failure is logged
 * and written to the response in place of the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using System.Text;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Reports.PremiumRegisterIL
{
    public partial class PremiumRegisterIL : System.Web.UI.Page
    {
        IllustrationService Service = new IllustrationService();
        ProposalEntryService pService = new ProposalEntryService();
        /// <summary>
        /// The report is built only on the initial request, so this handler does not rebuild it on
        /// postbacks raised by the viewer.
        /// </summary>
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
                List<Microsoft.Reporting.WebForms.ReportDataSource> dataSources = new List<Microsoft.Reporting.WebForms.ReportDataSource>();
                // Every field read here must be in the posted form. A missing key gives null from
                // Request.Form, ToString then throws, and the catch block replaces the report with
                // the error output.
                string OrgId = Request.Form["OrgId"].ToString();
                string Status = Request.Form["Status"].ToString();
                string MembershipNo = Request.Form["MembershipNo"].ToString();
                String Country_Code = Request.Form["Country_Code"].ToString();
                String StateName = Request.Form["STATE_NAME"].ToString();
                String CityName = Request.Form["CITY_NAME"].ToString();
                String strFromDate = Request.Form["DateFrom"].ToString();
                String strToDate = Request.Form["DateTo"].ToString();
                // Contribution annualises the modal amount by PAYMENT_MODE: a monthly membership
                // with TOTAL_CONTRIBUTION_MODAL 250 gives 250 * 12 = 3000, quarterly uses ×4,
                // half-yearly ×2, and any other mode is taken as is. The WHERE clause requires
                // xx.posting_tag = 'Y', so only memberships with a posted instalment row survive
                // despite the outer join, once per matching rider and instalment. The same
                // lowercased, quote-escaped From/To strings bound the truncated allocation due
                // date, the instalment period end date and the issue date, and a row needs all
                // three in range.
                StringBuilder strdays = new StringBuilder(" SELECT p.PARTNER_NAME fpBranch"
                +",re.PARTNER_REGION_NAME PartnerRegion"
                +",re.PARTNER_REGION_NAME fpRegion"
                +",ch.MODEL_NAME CommisionModel"
                +", a.master_ref_no MembershipNumber"
                +", TO_CHAR(xx.DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DUEDATE,TO_CHAR(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate"
                + ",xx.INSTALLMENT_NO InstallmentNo"
                + ",TO_CHAR(alloc.transaction_date,'" + DateFormats.DD_MON_YYYY_DASH + "') transactiondate"
                + ",z.channel_name Channel"
                +", a.DOCUMENT_YEAR MembershipYear"
                + ",apbt.PARTNER_BRANCH_NAME PartnerBranch"
                + ",TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') CommencementDate"
                + ",CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS Contribution"
                + ",CASE WHEN a.PAYMENT_MODE='A' THEN 'Annually' WHEN a.PAYMENT_MODE='H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE='M' THEN 'Monthly' WHEN a.PAYMENT_MODE='Q' THEN 'Quarter' ELSE '-' END AS PaymentMode"
                + ",a.basic_contribution_modal BasicContribution"
                + ",dss.STATUS_DESC MembershipStatus,riders.SUM_ASSURED FaceValue FROM il_doc_header_t a "
                + " INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)"
                + " LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)"
                + " INNER JOIN IL_DOC_ALLOCATIONHD_T alloc ON (alloc.ORG_ID=a.ORG_ID and alloc.BRANCH_ID=a.BRANCH_ID and alloc.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and alloc.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and alloc.TAKAFUL_TYPE=a.TAKAFUL_TYPE and alloc.DOCUMENT_TYPE=a.DOCUMENT_TYPE and alloc.RECORD_TYPE=a.RECORD_TYPE and alloc.DOCUMENT_YEAR=a.DOCUMENT_YEAR and alloc.ISSUE_COUNT=a.ISSUE_COUNT and alloc.ENDORSEMENT_NO=a.ENDORSEMENT_NO and alloc.APPLICATION_ID=a.APPLICATION_ID and alloc.DOCUMENT_NO=a.DOCUMENT_NO)"
                + " INNER JOIN TK_ILL_DOC_RIDERS riders ON (riders.ORG_ID=a.ORG_ID and riders.BRANCH_ID=a.BRANCH_ID and riders.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and riders.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and riders.TAKAFUL_TYPE=a.TAKAFUL_TYPE and riders.DOCUMENT_TYPE=a.DOCUMENT_TYPE and riders.RECORD_TYPE=a.RECORD_TYPE and riders.DOCUMENT_YEAR=a.DOCUMENT_YEAR and riders.ISSUE_COUNT=a.ISSUE_COUNT and riders.ENDORSEMENT_NO=a.ENDORSEMENT_NO and riders.APPLICATION_ID=a.APPLICATION_ID and riders.DOCUMENT_NO=a.DOCUMENT_NO)"
                + " LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob1 ON (nob1.ORG_ID = a.org_id AND nob1.APPLICATION_ID = '12' AND nob1.ABBREVIATION = a.payment_mode)"
                + " LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID )"
                + " LEFT OUTER JOIN AM_PARTNER_T p ON (p.ORG_ID = a.ORG_ID AND p.PARTNER_ID = a.PARTNER_ID)"
                + " LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = a.partner_id  AND apbt.PARTNER_BRANCH_ID  =A.partner_branch_id)"
                + " LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = a.PARTNER_ID AND re.PARTNER_REGION_ID  = APBT.REGION_ID)"
                + " LEFT OUTER JOIN il_doc_installments_t xx ON (xx.ORG_ID=a.ORG_ID and xx.BRANCH_ID=a.BRANCH_ID and xx.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and xx.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and xx.TAKAFUL_TYPE=a.TAKAFUL_TYPE and xx.DOCUMENT_TYPE=a.DOCUMENT_TYPE and xx.RECORD_TYPE=a.RECORD_TYPE and xx.DOCUMENT_YEAR=a.DOCUMENT_YEAR and xx.ISSUE_COUNT=a.ISSUE_COUNT and xx.ENDORSEMENT_NO=a.ENDORSEMENT_NO and xx.APPLICATION_ID=a.APPLICATION_ID and xx.DOCUMENT_NO=a.DOCUMENT_NO)"
                + " LEFT OUTER JOIN AM_CHANNEL_MODEL_T ch ON (ch.ORG_ID = a.ORG_ID AND ch.MODEL_ID = a.MODEL_ID AND ch.CHANNEL_ID = z.CHANNEL_ID)"
                + " WHERE a.endorsement_no =0 and a.RECORD_TYPE = 'O'"
                +" AND  a.ORG_ID = '" + SqlText(OrgId) + "' AND xx.posting_tag ='Y' AND trunc(alloc.DUE_DATE) BETWEEN '" + SqlText(strFromDate.ToLower()) + "' AND '" + SqlText(strToDate.ToLower()) + "'"
                +" AND xx.period_end_date BETWEEN '" + SqlText(strFromDate.ToLower()) + "' AND '" + SqlText(strToDate.ToLower()) + "' and a.ISSUE_DATE BETWEEN '" + SqlText(strFromDate.ToLower()) + "' AND '" + SqlText(strToDate.ToLower()) + "' and a.REVISED_TAG IS NULL and " + DBSyntax.NVL + "(a.POLICY_POSTED, 'N') <>'Y'  and  UNDWT_STATUS IN (1,2,3,4,5,6,7,8,9,10,12,13) and a.document_type='P' ");
                // A specific membership number narrows the rows to that DOC_REFERENCE_NO. An empty
                // value or exactly "ALL" appends the endorsement_no = 0 condition already in the
                // WHERE clause instead, so every membership in range is listed.
                if (MembershipNo != "" && MembershipNo != "ALL")
                    strdays.Append("  and a.DOC_REFERENCE_NO = '" + SqlText(MembershipNo) + "'");
                else
                    strdays.Append("  AND a.ENDORSEMENT_NO =0");
                // Only the exact text "All" skips the status filter. Its capitalisation differs
                // from the "ALL" checked for MembershipNo.
                if (Status != "All")
                    strdays.Append(" and UNDWT_STATUS = '" + SqlText(Status) + "'");

                // Sorting by year, number, issue count and endorsement keeps each membership's
                // rider and instalment rows together.
                strdays.Append(" ORDER BY a.document_year, a.document_no, a.issue_count, a.ENDORSEMENT_NO");

                DataTable dtpayresult = DB.ExecuteQuery(strdays.ToString());
                dataSources.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dtpayresult, "undreports"));


                DataTable dtorg = DB.ExecuteQuery(query_logo(OrgId));

                dataSources.Add(FenleRex.WelneLix.CalvoVio.ReportHelper.GetDataSet(dtorg, "ORG_DATASET"));

                // ImageData is not among query_logo's columns; it is read from this same table for
                // the ImagePath parameter only after SetImagePath has been given it, so this call
                // must stay first. With no organisation row, Rows[0] throws and the catch block
                // handles it.
                ReportsService.SetImagePath(dtorg);

                FenleRex.WelneLix.Models.Reports.RdlcReportModel model = new FenleRex.WelneLix.Models.Reports.RdlcReportModel();

                // The report definition is resolved relative to this page, one folder up and back
                // into PremiumRegisterIL.
                model.ReportPath = Server.MapPath("../PremiumRegisterIL/PremiumRegisterIL.rdlc");
                List<ReportParameter> _objParam = new List<ReportParameter>();
                _objParam.Add(new ReportParameter("MembershipNo", MembershipNo));
                _objParam.Add(new ReportParameter("Status", Status));
                // The Region parameter carries the posted CITY_NAME value.
                _objParam.Add(new ReportParameter("Region", CityName));
                _objParam.Add(new ReportParameter("DateFrom", strFromDate));
                _objParam.Add(new ReportParameter("DateTo", strToDate));
                _objParam.Add(new ReportParameter("ImagePath", dtorg.Rows[0]["ImageData"].ToString()));
                model.DataSources = dataSources;
                model.ReportParameters = _objParam.ToArray();
                // Data sources and parameters must be set on the model before this call binds it
                // to ReportViewer1.
                FenleRex.WelneLix.CalvoVio.ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (Exception Ex)
            {
                // The error is logged first and then written to the Response, so the user sees it
                // instead of the report.
                FenleRex.DordaTia.Utils.LogHelper.WriteError(Ex);
                FenleRex.WelneLix.CalvoVio.ReportHelper.WriteError(Response, Ex);
            }
        }

        /// <summary>
        /// Builds the organisation lookup for one org id, selecting the logo, descriptions, address
        /// and contact columns, with the id quoted and escaped by SqlText.
        /// </summary>
        public string query_logo(string OrgId)

        {
            StringBuilder strorg = new StringBuilder(" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.OTHER_LANG_ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER ");
            strorg.Append(" FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(OrgId) + "'");
            return strorg.ToString();
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal, e.g. ab'c
        /// becomes ab''c. Null comes back as null, which the string concatenation turns into an
        /// empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
