/*
 * Builds a loss-ratio report that compares assessed claim amounts with the contribution earned on
 * each policy document. Filter values come from the query string when it has any entries, and
 * otherwise from the posted form. One SQL statement with two WITH blocks does the aggregation: one
 * block works per claim reference, the other sums contributions, commissions and installment
 * details per document. The outer select joins the two and computes the ratios, and optional
 * conditions are appended to its WHERE clause according to the chosen filters. The result is bound
 * as data source CM, the selections go in as report parameters, and ReportHelper.PrepareReport
 * shows it in ReportViewer1; errors are logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Reports.LossRatioReport
{
    /// <summary>
    /// Page that renders the loss-ratio report on its first load.
    /// </summary>
    public class LossRatioReport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Builds the report only when the request is not a postback of this page.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Reads the filters, builds and runs the query, then binds the result and the parameters
        /// to ReportViewer1, all inside one try block.
        /// </summary>
        public void PrepareReport()
        {
            try
            {
                List<ReportDataSource> ldts = new List<ReportDataSource>();
                List<ReportParameter> p = new List<ReportParameter>();

                // Every filter starts as an empty string, so when neither the query string nor the
                // form has entries, the comparisons below see empty strings rather than null.
                string org_id = string.Empty;
                string APPLICATION_ID = string.Empty;
                string IC = string.Empty;
                string Channel = string.Empty;
                string ChannelName = string.Empty;
                string Agent = string.Empty;
                string AgentName = string.Empty;
                string DOCReferenceNo = string.Empty;
                string Participant = string.Empty;
                string ParticipateName = string.Empty;
                string DateFrom = string.Empty;
                string DateTo = string.Empty;
                string selectdRegion = string.Empty;
                string PolicyType = string.Empty;
                string RegionID = string.Empty;
                string BranchID = string.Empty;
                string BillType = string.Empty;


                // The query string takes precedence: when it has any entry the form is not read at
                // all, and missing keys give null.
                if (Request.QueryString.Count != 0)
                {
                    org_id = Request.QueryString["OrgId"];
                    APPLICATION_ID = Request.QueryString["AppId"];
                    Channel = Request.QueryString["CHANNEL_ID"];
                    AgentName = Request.QueryString["SelectedAgent"];
                    ChannelName = Request.QueryString["SelectedChannel"];
                    Agent = Request.QueryString["AGENT_ID"];
                    DOCReferenceNo = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.QueryString["Participant"];
                    ParticipateName = Request.QueryString["SelectedParticipate"];
                    DateFrom = Request.QueryString["DateFrom"];
                    DateTo = Request.QueryString["DateTo"];
                    PolicyType = Request.QueryString["PolicyType"];
                    selectdRegion = Request.QueryString["SelectedRegion"];
                    RegionID = Request.QueryString["RegionID"];
                    PolicyType = Request.QueryString["PolicyType"];
                    BranchID = Request.QueryString["BranchID"];
                    IC = Request.QueryString["IC"];
                    BillType = Request.QueryString["BillType"];

                }
                else if (Request.Form.Count != 0)
                {
                    org_id = Request.Form["OrgId"];
                    APPLICATION_ID = Request.Form["AppId"];
                    IC = Request.Form["IC"];
                    Channel = Request.Form["CHANNEL_ID"];
                    Agent = Request.Form["AGENT_ID"];
                    DOCReferenceNo = Request.Form["GDH_DOC_REFERENCE_NO"];
                    Participant = Request.Form["Participant"];
                    // Unlike the other form reads, the dates call ToString, so a form post without
                    // DateFrom or DateTo throws and ends in the catch block.
                    DateFrom = Request.Form["DateFrom"].ToString();
                    DateTo = Request.Form["DateTo"].ToString();
                    AgentName = Request.Form["SelectedAgent"];
                    ChannelName = Request.Form["SelectedChannel"];
                    ParticipateName = Request.Form["SelectedParticipate"];
                    PolicyType = Request.Form["PolicyType"];
                    selectdRegion = Request.Form["SelectedRegion"];
                    RegionID = Request.Form["RegionID"];
                    PolicyType = Request.Form["PolicyType"];
                    BranchID = Request.Form["BranchID"];
                    BillType = Request.Form["BillType"];
                }
                // CLAIM_INTIMATION groups intimations by holder, policy, issue count and claim
                // reference and sums assessment amounts whose status is 'A', with NVL turning a
                // missing assessment into 0. DOC_Contribution groups documents with POSTING_TAG
                // 'Y' by document and installment due date. GrossContribution sums installment
                // contribution, DueGrossContribution sums only installments due by today, and
                // NetContribution subtracts WAKALA_AMOUNT. Earned_Days counts from commencement to
                // today, or to expiry once expired, both ends inclusive. PolRemainingDays is the
                // number of days from today to expiry, and 0 after expiry.
                string query =
                    " WITH CLAIM_INTIMATION AS                 ( " +
                    " SELECT C_INT.CLAIM_REFERENCE_NO AS        " +
                    "                  claimNo,                 " +
                    "                  C_INT.ORG_ID,            " +
                    "                  C_INT.BRANCH_ID,         " +
                    "                  C_INT.SUB_PRODUCT_CODE,  " +
                    "                  C_INT.APPLICATION_ID,    " +
                    "                  C_INT.POLICY_HOLDER,     " +
                    "                  C_INT.POLICY_NO,         " +
                    "                  C_INT.issue_count,       " +
                    "                  SUM (NVL(C_ASS.ASSESSMENT_AMOUNT,0)) AS ASSESSMENT_AMOUNT,           " +
                    "                  COUNT (DISTINCT C_INT.CLAIM_REFERENCE_NO) AS total_no_claims         " +
                    "                  FROM TK_CLAIM_INTIMATION_T C_INT                                     " +
                    "                  LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T C_ASS ON C_INT.ORG_ID = C_ASS.ORG_ID AND C_INT.BRANCH_ID = C_ASS.BRANCH_ID AND C_INT.SUB_PRODUCT_CODE = C_ASS.SUB_PRODUCT_CODE " +
                    " AND C_INT.APPLICATION_ID = C_ASS.APPLICATION_ID AND C_INT.CLAIM_NO = C_ASS.CLAIM_NO AND C_INT.CLAIM_YEAR = C_ASS.CLAIM_YEAR              " +
                    " AND C_ASS.ASSESSMENT_STATUS IN ('A')                                                    " +
                    " LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (C_INT.ORG_ID = b.ORG_ID AND C_INT.POLICY_HOLDER = b.CLIENT_CODE) " +
                    " WHERE C_INT.ORG_ID = 5 AND C_INT.BRANCH_ID = 14 AND C_INT.SUB_PRODUCT_CODE = 1 AND C_INT.APPLICATION_ID = 11 " +
                    " GROUP BY C_INT.ORG_ID, C_INT.BRANCH_ID, C_INT.SUB_PRODUCT_CODE, C_INT.APPLICATION_ID, C_INT.POLICY_HOLDER, C_INT.POLICY_NO, C_INT.ISSUE_COUNT, C_INT.CLAIM_REFERENCE_NO  " +
                    " ),                                                                                " +
                    "                                                                                   " +
                    " DOC_Contribution AS                                                               " +
                    " (SELECT                                                                            " +
                    " CASE WHEN a.ISSUE_COUNT = 1 then 'New Business' ELSE 'Renewal' END AS TypeofBusiness, " +
                    " b.CLIENT_DESC,                                                                      " +
                    " b.CLIENT_CODE,TO_CHAR (a.GDH_COMM_DATE, 'dd-mon-yyyy') AS policy_Start_Date,        " +
                    " TO_CHAR (a.GDH_EXPIRY_DATE, 'dd-mon-yyyy') AS Policy_end_Date,                      " +
                    " SUM (NVL (i.gross_cont_after_disc, 0)) GrossContribution,                           " +
                    " SUM(CASE WHEN TRUNC (i.DUE_DATE) <= TRUNC (SYSDATE) THEN NVL (i.gross_cont_after_disc, 0) ELSE 0 END) DueGrossContribution, " +
                    " SUM (NVL (i.RECEIVED_AMOUNT, 0)) ReceivedContribution,                              " +
                    " SUM (NVL (i.gross_cont_after_disc, 0)) - SUM (NVL (i.WAKALA_AMOUNT, 0)) AS NetContribution, " +
                    " a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID, " +
                    " CASE WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE) THEN trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1 ELSE trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1 END AS Earned_Days, " +
                    " (sum(i.gross_cont_after_disc) / 365) * CASE WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE) THEN trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1 " +
                    " ELSE trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1 END AS Earned_Gross_Contribution,    " +
                    " ((SUM (NVL (i.gross_cont_after_disc, 0)) - SUM (NVL (i.WAKALA_AMOUNT, 0))) / 365) * " +
                    " CASE WHEN trunc(SYSDATE) > trunc(a.GDH_EXPIRY_DATE) THEN trunc(a.GDH_EXPIRY_DATE) - trunc(a.GDH_COMM_DATE) + 1 ELSE trunc(SYSDATE) - trunc(a.GDH_COMM_DATE) + 1 END AS Earned_Net_Contribution, " +
                    " a.MASTER_REF_NO,            " +
                    " ch.AGENT_ID AgentCode,      " +
                    " ch.AGENT_NAME AgentName,    " +
                    " dc.CHANNEL_NAME,            " +
                    " a.PRODUCER_CODE,dc.CHANNEL_ID,       " +
                    " i.DUE_DATE,                           " +
                    " re.PARTNER_REGION_ID,       " +
                    " Round(a.GDH_EXPIRY_DATE - case when sysdate < a.GDH_EXPIRY_DATE then sysdate else a.GDH_EXPIRY_DATE  end )AS PolRemainingDays, " +
                    " sum(nvl(dcom.COMMISSION_AMOUNT,0)) Commission_Amount,         " +
                    " sum(nvl(DCOM.COMM_SETTLED,0)) COMM_SETTLED  " +
                    " FROM TK_DOC_HEADER_T a " +
                    " LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (b.ORG_ID = a.ORG_ID AND b.CLIENT_CODE = a.PPS_PARTY_CODE) " +
                    " LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.PRODUCER_CODE = ch.AGENT_ID)   " +
                    " LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON (ap.ORG_ID = a.ORG_ID AND ap.AGENT_ID = a.PRODUCER_CODE)  " +
                    " LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = ap.partner_id AND apbt.PARTNER_BRANCH_ID = 14) " +
                    " LEFT OUTER JOIN AM_PARTNER_REGION_T re ON (re.ORG_ID = a.ORG_ID AND re.PARTNER_ID = apbt.PARTNER_ID AND re.PARTNER_REGION_ID = APBT.REGION_ID) " +
                    " LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON (acm.ORG_ID = APBT.ORG_ID AND ACM.AGENT_ID = CH.AGENT_ID AND acm.PARTNER_ID = re.PARTNER_ID) " +
                    " LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON (dc.ORG_ID = ACM.ORG_ID AND dc.CHANNEL_ID = ACM.CHANNEL_ID)  " +
                    " LEFT OUTER JOIN  GLAS_DOC_INSTALLMENTS_T i ON a.ORG_ID = i.ORG_ID AND a.BRANCH_ID = i.BRANCH_ID AND a.product_code = i.product_code " +
                    " AND a.sub_product_code = i.sub_product_code AND a.takaful_type = i.takaful_type AND a.document_type = i.document_type AND a.record_type = i.record_type " +
                    " AND a.document_no = i.document_no AND a.document_year = i.document_year AND a.issue_count = i.issue_count AND a.endorsement_no = i.endorsement_no AND a.application_id = i.application_id  " +
                    " LEFT OUTER JOIN GLAS_DOC_COMMISSION_CYCLE_T dcom ON (dcom.ORG_ID = i.ORG_ID AND dcom.BRANCH_ID = i.BRANCH_ID AND dcom.product_code = i.product_code " +
                    " AND dcom.sub_product_code = i.sub_product_code AND dcom.takaful_type = i.takaful_type AND dcom.document_type = i.document_type AND dcom.record_type = i.record_type " +
                    " AND dcom.document_no = i.document_no AND dcom.document_year = i.document_year AND dcom.issue_count = i.issue_count AND dcom.endorsement_no = i.endorsement_no AND dcom.application_id = i.application_id AND DCOM.INSTALLMENT_NO = i.SERIAL_NO ) " +
                    " WHERE a.ORG_ID = '5' AND a.Document_type = 'P' AND a.POSTING_TAG = 'Y' AND a.record_type = 'O' AND a.Application_Id = '11' AND a.GDH_DOC_REFERENCE_NO IS NOT NULL  " +
                    " GROUP BY b.CLIENT_CODE,b.CLIENT_DESC,re.PARTNER_REGION_ID,ch.AGENT_ID,a.GDH_EXPIRY_DATE,a.GDH_COMM_DATE,a.PRODUCER_CODE,dc.CHANNEL_ID,     " +
                    " i.DUE_DATE, " +
                    " ch.AGENT_NAME,        " +
                    " dc.CHANNEL_NAME,a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.APPLICATION_ID, " +
                    " TO_CHAR (a.GDH_COMM_DATE, 'dd-mon-yyyy'), TO_CHAR (a.GDH_EXPIRY_DATE, 'dd-mon-yyyy'), Trunc (a.GDH_COMM_DATE), Trunc (a.GDH_EXPIRY_DATE), a.MASTER_REF_NO) " +
                    " SELECT                                                        " +
                    " dcc.ISSUE_COUNT IssueCount,                                   " +
                    " ASSESSMENT_AMOUNT ClaimsPaidNotifiedA,                        " +
                    " COMMISSION_AMOUNT commdue,                                     " +
                    " COMM_SETTLED commpaid,                                         " +
                    " PolRemainingDays PolicyRemainingDays ,                         " +
                    " dcc.master_ref_no PolicyNo,                                    " +
                    " CLIENT_DESC ParticipantName,                                   " +
                    " AgentCode,                                                     " +
                    " AgentName,                                                     " +
                    " CHANNEL_NAME,                                                  " +
                    " policy_Start_Date PolStartDate,                               " +
                    " Policy_end_Date PolEndDate,                                    " +
                    " TypeofBusiness,                                               " +
                    " Dcc.Earned_Days EarnedDays,                                   " +
                    " round(Dcc.Earned_Net_Contribution) EarnedNetContriB,                 " +
                    " Dcc.ReceivedContribution ReceivedCont,                        " +
                    " Dcc.DueGrossContribution - Dcc.ReceivedContribution AS Blance_Contribution," +
                    " Dcc.DueGrossContribution GrossCont,                           " +
                    " ROUND (CASE WHEN NVL (Dcc.Earned_Gross_Contribution, 0) = 0 THEN 0 ELSE (NVL (c_intm.assessment_amount, 0) / Dcc.Earned_Gross_Contribution * 100) END, 2) AS GrossLossRatio, " +
                    " ROUND (CASE WHEN NVL (Dcc.Earned_Net_Contribution, 0) = 0 THEN 0 ELSE (NVL (c_intm.assessment_amount, 0) / Dcc.Earned_Net_Contribution * 100) END, 2) AS EarnedNetLossRatio, " +
                    " Dcc.NetContribution                                            " +
                    " FROM                                                          " +
                    " DOC_Contribution Dcc                                          " +
                    " LEFT OUTER JOIN CLAIM_INTIMATION c_intm ON c_intm.ORG_ID = dcc.org_id AND c_intm.BRANCH_ID = dcc.BRANCH_ID AND c_intm.SUB_PRODUCT_CODE = dcc.SUB_PRODUCT_CODE " +
                    " AND c_intm.APPLICATION_ID = dcc.APPLICATION_ID AND c_intm.policy_no = dcc.MASTER_REF_NO AND c_intm.ISSUE_COUNT = dcc.ISSUE_COUNT               " +
                    " WHERE  DCC.DUE_DATE BETWEEN '" + SqlText(DateFrom) + "' AND '" + SqlText(DateTo) + "' ";

                // Only the exact text 'New Business' narrows the report to first issues (issue
                // count 1); any other PolicyType adds no condition.
                if (PolicyType == "New Business")
                {
                    query += " AND DCC.ISSUE_COUNT = 1";
                }

                // 'All', '0' and null mean no region filter; otherwise the id goes through
                // SqlNumber, so a non-numeric value becomes = NULL and matches nothing.
                if (RegionID != "All" && RegionID != null && RegionID != "0")
                {
                    query += " AND DCC.PARTNER_REGION_ID =" + SqlNumber(RegionID);
                }
                // Channel and participant use the same 'All' or '0' markers to mean no filter; the
                // participant id is compared with client_code.
                if (Channel != "All" && Channel != "0")
                {
                    query += " AND dcc.CHANNEL_ID =" + SqlNumber(Channel);
                }

                if (Participant != "All" && Participant != "0")
                {
                    query += " AND dcc.client_code =" + SqlNumber(Participant);
                }

                // For the agent, only '0' skips the filter; any other value is compared with
                // AgentCode through SqlNumber.
                if (Agent != "0")
                {
                    query += " AND dcc.AgentCode =" + SqlNumber(Agent);
                }
                // Policy number and issue count are compared as quoted text, with SqlText doubling
                // any single quote; 'All' skips either filter.
                if (DOCReferenceNo != "All")
                {
                    query += " AND dcc.MASTER_REF_NO ='" + SqlText(DOCReferenceNo) + "' ";
                }

                if (IC != "All")
                {
                    query += " AND dcc.issue_count ='" + SqlText(IC) + "' ";
                }



                // Worked example: a policy with 36,500 gross contribution that started 100 days
                // ago and has not expired has Earned_Days 101 and Earned_Gross_Contribution 36,500
                // / 365 × 101 = 10,100. Claims assessed at 5,050 then give GrossLossRatio 5,050 /
                // 10,100 × 100 = 50.00. A zero or missing earned amount yields a ratio of 0
                // instead of a division error, and Blance_Contribution is due gross contribution
                // minus received contribution.
                System.Data.DataTable dataTable = DB.ExecuteQuery(query);
                // CM must match a data set name in LossRatioReport.rdlc for the report to find
                // these rows.
                ldts.Add(ReportHelper.GetDataSet(dataTable, "CM"));

                RdlcReportModel model = new RdlcReportModel();
                model.ReportPath = Server.MapPath("../LossRatioReport/LossRatioReport.rdlc");
                model.DataSources = ldts;

                // These parameters carry the raw selections, both ids and display names, for the
                // report to show; each name must match a parameter defined in the RDLC, and null
                // values are passed as they are.
                p.Add(new ReportParameter("DateFrom", DateFrom));
                p.Add(new ReportParameter("DateTo", DateTo));
                p.Add(new ReportParameter("DOC_REFERENCE_NO", DOCReferenceNo));
                p.Add(new ReportParameter("PolType", PolicyType));
                p.Add(new ReportParameter("ChannelCode", Channel));
                p.Add(new ReportParameter("AgentCode", Agent));
                p.Add(new ReportParameter("ChannelName", ChannelName));
                p.Add(new ReportParameter("AgentName", AgentName));
                p.Add(new ReportParameter("ParticipateName", ParticipateName));
                p.Add(new ReportParameter("Region", selectdRegion));
                if (p.Count > 0) model.ReportParameters = p.ToArray();

                // ReportHelper loads the model into ReportViewer1; if it throws, the catch below
                // handles it the same way as a query failure.
                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Errors are logged first, then written to the response in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so text stays inside its SQL literal, e.g. O'Neil becomes O''Neil;
        /// null passes through and concatenates as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the input as an invariant-culture number, or the word NULL when it does not
        /// parse.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            // Accepts a sign, a decimal point and surrounding spaces, but no thousands separators:
            // ' 7 ' gives 7, while '1,2' and '' give NULL.
            if (decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Because NULL never equals anything in SQL, a filter built from an unparseable value
            // returns no rows.
            return "NULL";
        }

    }
}
