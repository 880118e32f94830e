/*
 * Builds and renders a claim register report for one organization and branch. The page reads
 * filter values from the posted form and builds an Oracle query by appending conditions to a fixed
 * claims query. It runs that query and a query for the organization header, then passes both
 * result sets and a set of display parameters to an RDLC report in the viewer. Filter values are
 * placed inside quoted literals after SqlEscape, and a caller-chosen date column is placed in the
 * query only after IsColumnName accepts it. All of this happens once, on the first load that is
 * not a postback. Any failure is logged and written to the response, and no report is shown.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.Services.Reports;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using System.Linq;

namespace FenleRex.WelneLix.Reports.ClaimRegisterFinance
{
    /// <summary>
    /// Web Forms page whose only job is to fill ReportViewer1. It keeps no state of its own beyond
    /// the controls declared below.
    /// </summary>
    public class ClaimRegisterFinance : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        /// <summary>
        /// Target control that ReportHelper.PrepareReport fills as the last step of PrepareReport.
        /// </summary>
        protected ReportViewer ReportViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request. Postbacks leave the viewer as the
            // first load configured it, so the form values are read just once.
            if (!this.Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. A'B
        /// becomes A''B. Null is returned unchanged, and C# interpolation turns null into an empty
        /// string, so a null value ends up as '' in the query text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a non-empty string made entirely of letters, digits and underscores. For
        /// example, REPORTING_DATE passes, while "EVENT DATE" or an empty string fails. Because
        /// char.IsLetterOrDigit also accepts non-ASCII letters, those pass too. This check decides
        /// whether searchBasisOf may be written after "ant." as a bare identifier.
        /// </summary>
        private static bool IsColumnName(string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
        }

        [Obsolete]
        private void PrepareReport()
        {
            // Everything, including reading the form, runs inside the try. Any exception therefore
            // skips rendering and goes to the logging and error-response path at the end.
            try
            {
                // Collects the named data sets the RDLC expects: the claim rows first, then the
                // organization header.
                var reportDataSource = new System.Collections.Generic.List<ReportDataSource>();
                var objData = new RdlcReportModel();
                // Report parameters are added in several places below and converted to an array
                // only when the model is filled.
                var parameters = new List<ReportParameter>();

                // Each field is read with ToString. A request that lacks any of these form keys
                // throws here and lands in the catch block. Empty strings are allowed, and for the
                // optional filters they mean no filter.
                string orgId = Request.Form["OrgId"].ToString();
                string branchId = Request.Form["BranchId"].ToString();
                string appId = Request.Form["AppId"].ToString();
                string policyNo = Request.Form["PolicyNo"].ToString();
                string claimNo = Request.Form["ClaimNo"].ToString();
                string claimStatus = Request.Form["ClaimStatus"].ToString();
                string dateFrom = Request.Form["DateFrom"].ToString();
                string dateTo = Request.Form["DateTo"].ToString();
                // Holds either the literal settlement_date, which is handled by a computed
                // expression below, or the name of a date column on the claim intimation table
                // (alias ant).
                string searchBasisOf = Request.Form["SearchOnBasisOf"].ToString();

                // The MaxIssueCount CTE takes the highest ISSUE_COUNT for each document key, and
                // the query shows it as Policy_Year. Each claim intimation is matched to the
                // policy document whose cover period contains the event date, with RECORD_TYPE 'O'
                // when the endorsement number is 0 and 'P' otherwise. The chain then continues to
                // benefits, to assessments not in status R, to settlements that are not reversed,
                // to ledger lines whose reference equals the advice reference or starts with it
                // followed by '~', and to voucher details that carry an instrument number. Every
                // join is outer, so missing links give '-' or NULL columns. DISTINCT collapses
                // duplicate rows caused by one-to-many joins.
                string s = $@"WITH MaxIssueCount AS (
									    SELECT 
									        ORG_ID,
									        BRANCH_ID,
									        PRODUCT_CODE,
									        SUB_PRODUCT_CODE,
									        TAKAFUL_TYPE,
									        DOCUMENT_TYPE,
									        MASTER_REF_NO,
									        DOCUMENT_NO,
									        RECORD_TYPE,
									        ENDORSEMENT_NO,
									        APPLICATION_ID,
									        DOCUMENT_YEAR,
									        
									        MAX(ISSUE_COUNT) AS MaxIssueCount
									        
									    FROM 
									       TK_DOC_HEADER_T
									    GROUP BY 
									        ORG_ID,
									        BRANCH_ID,
									        PRODUCT_CODE,
									        SUB_PRODUCT_CODE,
									        TAKAFUL_TYPE,
									        DOCUMENT_TYPE,
									        MASTER_REF_NO,
									        DOCUMENT_NO,
									        RECORD_TYPE,
									        ENDORSEMENT_NO,
									        APPLICATION_ID,
									        DOCUMENT_YEAR)
									SELECT DISTINCT
                                                NVL(TO_CHAR(tcs.post_date, 'dd/Mon/yyyy'), '-') AS post,
                                                NVL(TO_CHAR(ant.ISSUE_DATE, 'dd/Mon/yyyy'), '-') AS Activity_Date,
                                                COALESCE(apct.Channel_name, '-') AS channel,
                                               'South' AS Region,
                                                COALESCE(agtt.AGENT_NAME, '-') AS Marketing_Executive,
                                                INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,
                                                COALESCE(ant.POLICY_NO, '-') AS POLICY_NO,
                                                MAX_ISSUE_C.MaxIssueCount AS Policy_Year,
                                                NVL(TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy'), '-') AS Policy_Start_Date,
                                                NVL(TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy'), '-') AS Policy_End_Date,
                                                ant.CLAIM_REFERENCE_NO AS System_Claim,
                                                COALESCE(i.FIRST_Name || ' ' || i.Last_Name, '-') AS Member_Name,
                                                COALESCE(TO_CHAR(i.CNIC_NO), '-') AS CNIC,
                                                COALESCE(TO_CHAR(i.ITEM_NO), '-') AS CERT_ID,
                                                NVL(TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy'),'-') AS Date_of_Event,
                                                COALESCE(ben.BENEFIT_DESC, '-') AS Benefit_Desc,
                                                CASE
                                                    WHEN ant.LOSS_NATURE = 'L' THEN 'Life'
                                                    WHEN ant.LOSS_NATURE = 'A' THEN 'Accident'
                                                    WHEN ant.LOSS_NATURE = 'N' THEN 'Natural'
                                                    ELSE ant.LOSS_NATURE
                                                END AS Cause_of_Event,
                                                NVL(TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy'), '-') AS Claim_Intimation_Date,
                                                NVL(TO_CHAR(ant.RE_OPEN_DATE, 'dd/Mon/yyyy'), '-') AS Claim_Reopen_Date,
                                                CASE
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'
                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'
                                                    ELSE '-'
                                                END AS claim_benefit_desc,
                                                
     						CASE
                                                WHEN VD.INSTRUMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
                                                    TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy')
                                                WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D', 'A') THEN 
                                                    TO_CHAR(TRUNC(ass.ASSESSMENT_DATE), 'dd/Mon/yyyy')
                                                ELSE 
                                                    NVL(TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy'), '-')
                                                END AS settlement_date,

                                               ci.INTIMATION_AMOUNT AS Provisional_Amount,
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT
                                               ELSE 0
                                               END AS Approved_Paid_Amount,
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN ass.ASSESSMENT_AMOUNT
                                               ELSE 0
                                               END AS Cancelled_Amount,
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN ass.ASSESSMENT_AMOUNT
                                               ELSE 0
                                               END AS Declined_Amount,
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') THEN 
                                               COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT, 0)
                                               ELSE 0
                                               END AS OutStanding_Amount,
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS IN ('D', 'C', 'A') THEN ci.INTIMATION_AMOUNT - ass.ASSESSMENT_AMOUNT
                                               ELSE 0.00
                                               END AS Excess_Short_Amount,                                               
                                               CASE
                                               WHEN ci.CLAIM_BENEFIT_STATUS IN ('A', 'C', 'D') THEN ass.ASSESSMENT_AMOUNT
                                               ELSE COALESCE(ass.ASSESSMENT_AMOUNT, ci.INTIMATION_AMOUNT)
                                               END AS Final_Amount,
                                               COALESCE(ci.RETENTION_INTIMATION_AMOUNT, 0) AS retention_amount,
                                               COALESCE(ci.QUOTA_INTIMATION_AMOUNT, 0) AS Queta_share_amount,
                                               COALESCE(ass.RETENTION_CLAIM_AMOUNT, 0) AS Fifth_Pillar_Retentiontwo,
                                               COALESCE(ass.QUOTA_SHARE_AMOUNT, 0) AS HR_Re_RetentionThree

                                            FROM TK_CLAIM_INTIMATION_T  ant 
                                                                            
					              LEFT OUTER JOIN TK_DOC_HEADER_T A

                                        ON A.ORG_ID = ant.ORG_ID 
                                        AND A.BRANCH_ID = ant.BRANCH_ID 
                                        AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE 
                                        AND A.MASTER_REF_NO = ant.POLICY_NO 
                                        AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO 
                                        AND A.APPLICATION_ID = ant.APPLICATION_ID
                                        AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END 
                                        AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)
			    
                                   LEFT OUTER JOIN MaxIssueCount MAX_ISSUE_C 
                                   
									    ON A.ORG_ID = MAX_ISSUE_C.ORG_ID 
									    AND A.BRANCH_ID = MAX_ISSUE_C.BRANCH_ID 
									    AND a.PRODUCT_CODE= MAX_ISSUE_C.PRODUCT_CODE
									    AND A.SUB_PRODUCT_CODE = MAX_ISSUE_C.SUB_PRODUCT_CODE
									    AND a.TAKAFUL_TYPE= MAX_ISSUE_C.TAKAFUL_TYPE
									    AND A.MASTER_REF_NO = MAX_ISSUE_C.MASTER_REF_NO 
									    AND a.DOCUMENT_NO=MAX_ISSUE_C.DOCUMENT_NO
									    AND a.RECORD_TYPE =MAX_ISSUE_C.RECORD_TYPE
									    AND a.DOCUMENT_TYPE=MAX_ISSUE_C. DOCUMENT_TYPE
									    AND A.ENDORSEMENT_NO = MAX_ISSUE_C.ENDORSEMENT_NO 
									    AND A.APPLICATION_ID = MAX_ISSUE_C.APPLICATION_ID
	                                    AND a.DOCUMENT_YEAR = MAX_ISSUE_C.DOCUMENT_YEAR 
	                                    
                                   LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
                         
                                            A.ORG_ID = i.ORG_ID
                                        AND A.BRANCH_ID = i.BRANCH_ID
                                        AND A.PRODUCT_CODE = i.product_code
                                        AND A.sub_product_code = i.sub_product_code
                                        AND A.takaful_type = i.takaful_type
                                        AND A.document_type = i.document_type
                                        AND A.record_type = i.record_type
                                        AND A.document_no = i.document_no
                                        AND A.document_year = i.document_year
                                        AND A.issue_count = i.issue_count
                                        AND A.endorsement_no = i.endorsement_no
                                        AND A.application_id = i.application_id
                                        AND ant.INSURED_ID = i.ITEM_NO

                                    LEFT OUTER JOIN GLAS_DOC_AGENT_T GDA ON
                               
                                            A.ORG_ID = GDA.ORG_ID
                                        AND A.BRANCH_ID = GDA.BRANCH_ID
                                        AND A.PRODUCT_CODE = GDA.product_code
                                        AND A.sub_product_code = GDA.sub_product_code
                                        AND A.takaful_type = GDA.takaful_type
                                        AND A.document_type = GDA.document_type
                                        AND A.record_type = GDA.record_type
                                        AND A.document_no = GDA.document_no
                                        AND A.document_year = GDA.document_year
                                        AND A.issue_count = GDA.issue_count
                                        AND A.endorsement_no = GDA.endorsement_no
                                        AND A.application_id = GDA.application_id
                                        AND GDA.Agency_Type = 'P'
                
                                     LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T apct ON
                            
		                                        apct.org_id = GDA.org_id
		                                    AND apct.CHANNEL_ID = GDA.CHANNEL_ID
                        
                                     LEFT OUTER JOIN AM_AGENT_T agtt ON
                            
                                                A.org_id = agtt.org_id
                                            AND A.PRODUCER_CODE = agtt.AGENT_Id
                                    
                                     LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON
                            
                                                A.ORG_ID = b.ORG_ID
                                            AND A.PPS_PARTY_CODE = b.CLIENT_CODE
        
                                    LEFT OUTER JOIN TK_CLAIM_BENEFITS_T ci ON
        
                                                ant.ORG_ID = ci.ORG_ID
                                            AND ant.BRANCH_ID = ci.BRANCH_ID
                                            AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                            AND ant.APPLICATION_ID = ci.APPLICATION_ID
                                            AND ant.CLAIM_NO = ci.CLAIM_NO
                                            AND ant.CLAIM_YEAR = ci.CLAIM_YEAR

                                     LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON
                            
                                                ci.ORG_ID = ben.ORG_ID
                                            AND ci.BENEFIT_CODE = ben.BENEFIT_CODE
                                            AND ci.APPLICATION_ID = ben.APPLICATION_ID
                    
                                      LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T  ass ON
                            
                                                ass.ORG_ID = ci.ORG_ID
                                            AND ass.BRANCH_ID = ci.BRANCH_ID
                                            AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE
                                            AND ass.APPLICATION_ID = ci.APPLICATION_ID
                                            AND ass.CLAIM_NO = ci.CLAIM_NO
                                            AND ass.CLAIM_YEAR = ci.CLAIM_YEAR
                                            AND ass.BENEFIT_CODE = ci.BENEFIT_CODE
                                            AND nvl(ass.assessment_status,'N') <>'R'
                                      
                                       LEFT OUTER JOIN tk_claim_settlement_t tcs ON
                            
                                                tcs.ORG_ID = ass.ORG_ID
                                            AND tcs.BRANCH_ID = ass.BRANCH_ID
                                            AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE
                                            AND tcs.APPLICATION_ID = ass.APPLICATION_ID
                                            AND tcs.CLAIM_NO = ass.CLAIM_NO
                                            AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR
                                            AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE
                                            AND tcs.ASSESSMENT_ID = ass.ASSESSMENT_ID
                                            and NVL(reverse_tag,'N') <> 'Y'

                                      LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL 
                                            ON (SL.DOCUMENT_REFERENCE = tcs.ADVICE_REFERENCE_NO OR SL.DOCUMENT_REFERENCE LIKE tcs.ADVICE_REFERENCE_NO || '~%')

                                        LEFT OUTER JOIN  GL_VOUCHER_DETAIL_T VD 
            
                                               ON VD.ORG_ID = SL.ORG_ID 
                                            AND VD.BRANCH_ID = SL.BRANCH_ID 
                                            AND VD.FISCAL_YEAR = SL.FISCAL_YEAR 
                                            AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE 
                                            AND VD.VOUCHER_NO = SL.VOUCHER_NO 
                                            AND VD.INSTRUMENT_NUMBER IS NOT NULL
                            
                                     LEFT OUTER  JOIN GL_VOUCHER_HEADER_T VH 
                   
                                               ON VD.ORG_ID = VH.ORG_ID 
                                             AND VD.BRANCH_ID = VH.BRANCH_ID 
                                             AND VD.FISCAL_YEAR = VH.FISCAL_YEAR 
                                             AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE 
                                             AND VD.VOUCHER_NO = VH.VOUCHER_NO 
                                             AND VH.VOUCHER_STATUS = 'A'

					WHERE 
						                  ant.ORG_ID = '{SqlEscape(orgId)}'
						              AND ant.BRANCH_ID = '{SqlEscape(branchId)}'";


                // Both ALL and empty skip the status filter. Any other value must match the raw
                // code in CLAIM_BENEFIT_STATUS, such as A or RO, not the label the select's CASE
                // produces.
                if (!string.IsNullOrEmpty(claimStatus) && claimStatus != "ALL")
                {
                    s += $@" AND ci.CLAIM_BENEFIT_STATUS = '{SqlEscape(claimStatus)}'";
                }

                // An empty basis means no date filtering at all, even when dates are supplied.
                if (!string.IsNullOrEmpty(searchBasisOf))
                {
                    // The settlement_date branch runs only when at least one bound is given. With
                    // the basis set but both dates empty, neither branch adds anything.
                    if (searchBasisOf == "settlement_date" && (!string.IsNullOrEmpty(dateFrom) || !string.IsNullOrEmpty(dateTo)))
                    {
                        // Repeats the settlement date rules from the select, but as real dates.
                        // Status A with an instrument date uses that date. Status C, D or A with
                        // an assessment date uses the assessment date. Every other case gives
                        // NULL, and a NULL fails the comparison that follows, so those rows drop
                        // out of the result instead of appearing with '-'.
                        s += @" AND (
                                    CASE
                                        WHEN VD.INSTRUMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS = 'A' THEN 
                                            TRUNC(VD.INSTRUMENT_DATE)
                                        WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D', 'A') THEN 
                                            TRUNC(ass.ASSESSMENT_DATE)
                                        ELSE 
                                            NULL
                                    END";

                        // Dates are parsed as DD/MM/YYYY. With both bounds given the range is
                        // inclusive. With only one bound, an open comparison is used.
                        if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                        {
                            s += $" BETWEEN TO_DATE('{SqlEscape(dateFrom)}', 'DD/MM/YYYY') AND TO_DATE('{SqlEscape(dateTo)}', 'DD/MM/YYYY')";
                        }
                        else if (!string.IsNullOrEmpty(dateFrom))
                        {
                            s += $" >= TO_DATE('{SqlEscape(dateFrom)}', 'DD/MM/YYYY')";
                        }
                        else if (!string.IsNullOrEmpty(dateTo))
                        {
                            s += $" <= TO_DATE('{SqlEscape(dateTo)}', 'DD/MM/YYYY')";
                        }
                        // Closes the parenthesis opened before CASE. At this point exactly one
                        // comparison has been appended, because this branch requires at least one
                        // date.
                        s += ")";
                    }
                    else if (IsColumnName(searchBasisOf))
                    {
                        // TRUNC removes the time part so the inclusive bounds compare whole days.
                        // For example, basis EVENT_DATE with only dateTo given produces
                        // TRUNC(ant.EVENT_DATE) <= TO_DATE(dateTo).
                        if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                        {
                            s += $" AND TRUNC(ant.{searchBasisOf}) BETWEEN TO_DATE('{SqlEscape(dateFrom)}', 'DD/MM/YYYY') AND TO_DATE('{SqlEscape(dateTo)}', 'DD/MM/YYYY')";
                        }
                        else if (!string.IsNullOrEmpty(dateFrom))
                        {
                            s += $" AND TRUNC(ant.{searchBasisOf}) >= TO_DATE('{SqlEscape(dateFrom)}', 'DD/MM/YYYY')";
                        }
                        else if (!string.IsNullOrEmpty(dateTo))
                        {
                            s += $" AND TRUNC(ant.{searchBasisOf}) <= TO_DATE('{SqlEscape(dateTo)}', 'DD/MM/YYYY')";
                        }
                    }
                }

                // Like the status filter, an empty value or ALL leaves the policy number
                // unfiltered, and any other value must match exactly.
                if (!string.IsNullOrEmpty(policyNo) && policyNo != "ALL")
                {
                    s += $" AND ant.POLICY_NO = '{SqlEscape(policyNo)}'";
                }

                // Matches the claim reference number shown as System_Claim, not the internal
                // CLAIM_NO.
                if (!string.IsNullOrEmpty(claimNo) && claimNo != "ALL")
                {
                    s += $" AND ant.CLAIM_REFERENCE_NO = '{SqlEscape(claimNo)}'";
                }
                // Keeps a row when its assessment is not in status R, C or D, when the benefit
                // status itself is R, C or D, or when there is no assessment. The IS NULL test is
                // needed because NOT IN against NULL is not true and would drop claims that have
                // not yet been assessed.
                s += @" AND (ass.ASSESSMENT_STATUS NOT IN ('R', 'C', 'D') OR ci.CLAIM_BENEFIT_STATUS IN ('R', 'C', 'D') OR ass.ASSESSMENT_STATUS IS NULL)";
                // For benefit code 16, only one settlement row per claim benefit survives: the one
                // with the lowest settlement_id. Rows with no settlement or a zero id are also
                // kept. Other benefit codes keep every settlement row.
                s += @" AND (ben.benefit_code != 16 OR ( ben.benefit_code = 16 AND ( tcs.settlement_id IS NULL OR tcs.settlement_id = 0  OR (tcs.settlement_id > 0 AND tcs.settlement_id = (SELECT MIN(TCST.settlement_id) FROM tk_claim_settlement_t tcst WHERE tcs.ORG_ID = tcst.ORG_ID AND tcs.BRANCH_ID = tcst.BRANCH_ID AND tcs.SUB_PRODUCT_CODE = tcst.SUB_PRODUCT_CODE AND tcs.APPLICATION_ID = tcst.APPLICATION_ID AND tcs.CLAIM_NO = tcst.CLAIM_NO AND tcs.CLAIM_YEAR = tcst.CLAIM_YEAR AND tcs.BENEFIT_CODE = tcst.BENEFIT_CODE)))))";
                // Keeps rows with no voucher detail, and rows whose voucher header has no reversed
                // tag. The header join itself requires status A.
                s += @" AND (VH.REVERSED_TAG IS NULL OR vd.org_id IS NULL)";
                // Sorts by intimation date. The formatted text is converted back to a date so the
                // order is chronological rather than alphabetical, and NULLIF turns the '-'
                // placeholder into NULL, which Oracle places last in ascending order.
                s += @" ORDER BY TO_DATE(NULLIF(NVL(TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy'), '-'), '-'), 'dd/Mon/yyyy')";

                // These parameters only label the report. An empty value is shown as All, while a
                // posted ALL is passed through unchanged, and Status shows the raw code rather
                // than its label.
                parameters.Add(new ReportParameter("PolicyNo", !string.IsNullOrEmpty(policyNo) ? policyNo : "All"));
                parameters.Add(new ReportParameter("Status", !string.IsNullOrEmpty(claimStatus) ? claimStatus : "All"));
                parameters.Add(new ReportParameter("ClaimNo", !string.IsNullOrEmpty(claimNo) ? claimNo : "All"));

                // Each date bound is shown exactly as posted, or as All when empty, whichever
                // basis was chosen.
                if (!string.IsNullOrEmpty(dateFrom))
                {
                    parameters.Add(new ReportParameter("DateFrom", dateFrom));
                }
                else
                {
                    parameters.Add(new ReportParameter("DateFrom", "All"));
                }

                if (!string.IsNullOrEmpty(dateTo))
                {
                    parameters.Add(new ReportParameter("DateTo", dateTo));
                }
                else
                {
                    parameters.Add(new ReportParameter("DateTo", "All"));
                }

                // The claim query runs only after every filter and the ORDER BY have been
                // appended, because the text is assembled by concatenation.
                var results = DB.ExecuteQuery(s);
                // The data set name must match the name the RDLC file binds to, exactly as
                // spelled.
                reportDataSource.Add(ReportHelper.GetDataSet(results, "CliamReportDD"));

                // Supplies the report header: logo, name, address and contact fields of the
                // selected organization.
                string s_org = @" SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER
                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlEscape(orgId) + "'";

                var results_org = DB.ExecuteQuery(s_org);
                reportDataSource.Add(ReportHelper.GetDataSet(results_org, "OrgDataSet"));

                // Must run before the ImageData column is read two lines below, since the
                // organization query itself selects no such column.
                ReportsService.SetImagePath(results_org);

                parameters.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));
                // Uses the first organization row. If the org id matches no row, Rows[0] throws
                // and the catch block reports the error.
                parameters.Add(new ReportParameter("ImagePath", results_org.Rows[0]["ImageData"].ToString()));


                // The path is resolved relative to this page's folder, so moving either the page
                // or the RDLC file breaks it.
                objData.ReportPath = Server.MapPath("../ClaimRegisterFinance/ClaimRegisterFinance.rdlc");
                objData.DataSources = reportDataSource;
                objData.ReportParameters = parameters.ToArray();
                // Hands the path, data sets and parameters to the viewer. The model must be fully
                // filled before this call.
                ReportHelper.PrepareReport(objData, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // The error is both logged and written to the response, so the user sees the
                // failure in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
