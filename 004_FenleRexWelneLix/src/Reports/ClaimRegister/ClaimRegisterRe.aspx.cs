/*
 * Builds a claim register report for one organisation and branch. PrepareReport reads filter
 * values from the posted form and builds one long Oracle query by appending WHERE conditions to a
 * fixed SELECT. It runs that query and a small organisation-header query, then hands both tables
 * and a set of display parameters to the ReportViewer control. Page_Load calls it only on a
 * request that is not a postback, so the posted filters are read once. Text values go into the SQL
 * through SqlText, and the one column name taken from the form goes through IsColumnName first.
 * Any failure is caught at the end of PrepareReport, logged and written to the response.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using FenleRex.WelneLix.Services.Reports; 
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Reports.ClaimRegister
{
    public partial class ClaimRegisterRe : System.Web.UI.Page
    {
        /// <summary>
        /// Entry point for every request to this page. The report is prepared only when the request
        /// is not a postback. Later postbacks of this page, such as those raised by the viewer
        /// control, do not read the form filters again or rerun the queries.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // IsPostBack is false for the first request, including a form posted from another
            // page. That first request is the one expected to carry OrgId, BranchId and the other
            // filter fields that PrepareReport reads from Request.Form.
            if (!this.Page.IsPostBack)
            {
                // All work happens in PrepareReport, and it handles its own exceptions, so nothing
                // thrown while building the report escapes Page_Load.
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote, so a form value can sit between the quote marks of an SQL
        /// string literal without closing it early. For example, a'b becomes a''b, and Oracle reads
        /// that back as a'b. A null input returns null, and C# string concatenation then adds
        /// nothing between the surrounding quotes. Every text value that PrepareReport embeds in a
        /// quoted literal passes through here.
        /// </summary>
        private static string SqlText(string value)
        {
            // Only the single quote is rewritten; every other character is returned unchanged. The
            // result is meant to be placed inside '...' and not used anywhere else in the
            // statement.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only for an identifier that starts with a letter or underscore and
        /// continues with letters, digits or underscores. For example, REPORTING_DATE passes, while
        /// ant.EVENT_DATE fails because of the dot and 1DATE fails because of the leading digit.
        /// Regex.IsMatch throws on a null input, so callers must check for null or empty first, as
        /// PrepareReport does.
        /// </summary>
        private static bool IsColumnName(string value)
        {
            // The ^ and $ anchors make the whole string match, not just a part of it. The check
            // does not confirm that such a column exists on the intimation table. An unknown name
            // passes here and then fails when Oracle runs the query.
            return Regex.IsMatch(value, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        /// <summary>
        /// Builds and runs the claim register query from the posted filters and loads the
        /// organisation header row. It then fills an RdlcReportModel with both data sources, the
        /// report path and the parameters, and passes the model to ReportHelper.PrepareReport
        /// together with ReportViewer1. The filters are appended to the SQL in a fixed order after
        /// the organisation and branch conditions, and the sort clause is appended last.
        /// </summary>
        [Obsolete]
        private void PrepareReport()
        {
            // A single try covers everything from reading the form to preparing the viewer. A
            // failure at any step, such as a missing form field, an Oracle error or a missing
            // organisation row, skips all later steps, so the viewer is never given a partly built
            // model.
            try
            {

                // Collects the report's datasets in order: the claim rows first, then the
                // organisation header. Both are added before the model is handed to the viewer.
                List<ReportDataSource> reportDataSources = new List<ReportDataSource>();

                // Filled only at the very end, after both queries have run. It carries the report
                // path, the data sources and the parameters as one unit into
                // ReportHelper.PrepareReport.
                RdlcReportModel reportdatamodel = new RdlcReportModel();

                // Display parameters for the report header. Each filter appears here as it was
                // posted, or as All when it was empty. The user name and image path are added
                // after the queries run.
                List<ReportParameter> lstparameter = new List<ReportParameter>();
                // Every field read from Request.Form must be present in the post. A missing key
                // makes the indexer return null, and the ToString call then throws a
                // NullReferenceException, which lands in the catch block. OrgId and BranchId are
                // always applied as filters, even when they are empty.
                string orgId = Request.Form["OrgId"].ToString(); ;
                string branchId = Request.Form["BranchId"].ToString();                
                string AppId = (Request.Form["AppId"]).ToString();
                // PolicyNo, ClaimNo and ClaimStatus all treat an empty value or the exact text ALL
                // as no filter. Any other value, including lower-case all, is matched literally.
                string PolicyNo = Request.Form["PolicyNo"].ToString();
                string ClaimNo = Request.Form["ClaimNo"].ToString();
                string ClaimStatus = Request.Form["ClaimStatus"].ToString();
                // DateFrom and DateTo are expected as day/month/year text, because the query
                // parses them with the DD/MM/YYYY mask. Text in any other shape makes Oracle
                // reject the statement when it runs.
                string DateFrom = Request.Form["DateFrom"].ToString();
                string DateTo = Request.Form["DateTo"].ToString();
                // Names a column of the intimation row (alias ant) that the date range applies to.
                // It is placed into the SQL as an identifier, not as a literal, so it cannot go
                // through SqlText and is checked by IsColumnName instead.
                string SearchOnBasisOf = Request.Form["SearchOnBasisOf"].ToString();
                // Fixed part of the query. ClaimDocuments reduces each claim to one row holding
                // its latest document receive date and a comma list of required documents still
                // pending on pending benefits. The main SELECT joins that row to policy, member,
                // agent, client, benefit, assessment, audit, committee, settlement and voucher
                // data. Aging columns are text: when MONTHS_BETWEEN gives 14.5, they read '1
                // years, 2 months, ' followed by the days past the 14-month mark plus one. The
                // string ends inside the WHERE clause, right after the org and branch conditions,
                // so every filter appended later must begin with AND.
                string cmdstr1 = "WITH ClaimDocuments AS (\r\n" +
                                             "                                            SELECT \r\n" +
                             "                                            antt.ORG_ID,\r\n" +
                             "                                            antt.BRANCH_ID,\r\n" +
                             "                                            antt.SUB_PRODUCT_CODE,\r\n" +
                             "                                            antt.CLAIM_NO,\r\n" +
                             "                                            antt.POLICY_NO,\r\n" +
                             "                                            antt.CLAIM_REFERENCE_NO,\r\n" +
                             "                                            antt.CLAIM_YEAR,\r\n" +
                             "                                            MAX(TCRDD.RECEIVE_DATE) AS MaxDocReceivedDate,\r\n" +
                             "                                            LISTAGG(\r\n" +
                             "                                                CASE \r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'P' \r\n" +
                             "                                                         AND TCRDD.STATUS = 'P' THEN  D.REQUIRED_DOCUMENT\r\n" +
                             "                                                    ELSE NULL\r\n" +
                             "                                                END, ', ') WITHIN GROUP (ORDER BY D.REQUIRED_DOCUMENT ASC ) AS Document_Attach\r\n" +
                             "                                        FROM \r\n" +
                             "                                             TK_CLAIM_INTIMATION_T antt \r\n" +
                             "                                        LEFT JOIN \r\n" +
                             "                                            TK_CLAIM_BENEFITS_T ci ON \r\n" +
                             "                                                antt.ORG_ID = ci.ORG_ID\r\n" +
                             "                                                AND antt.BRANCH_ID = ci.BRANCH_ID\r\n" +
                             "                                                AND antt.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE\r\n" +
                             "                                                AND antt.APPLICATION_ID = ci.APPLICATION_ID\r\n" +
                             "                                                AND antt.CLAIM_NO = ci.CLAIM_NO\r\n" +
                             "                                                AND antt.CLAIM_YEAR = ci.CLAIM_YEAR\r\n" +
                             "                                        LEFT JOIN \r\n" +
                             "                                                 TK_CLAIM_REQ_DOCUMENTS_T TCRDD ON \r\n" +
                             "                                                antt.ORG_ID = TCRDD.ORG_ID\r\n" +
                             "                                                AND antt.BRANCH_ID = TCRDD.BRANCH_ID\r\n" +
                             "                                                AND antt.SUB_PRODUCT_CODE = TCRDD.SUB_PRODUCT_CODE\r\n" +
                             "                                                AND antt.APPLICATION_ID = TCRDD.APPLICATION_ID\r\n" +
                             "                                                AND antt.CLAIM_NO = TCRDD.CLAIM_NO\r\n" +
                             "                                                AND antt.CLAIM_YEAR = TCRDD.CLAIM_YEAR\r\n" +
                             "                                        LEFT JOIN \r\n" +
                             "                                                LT_DOCUMENT_REQUIREMENT_MAP_T D ON \r\n" +
                             "                                                TCRDD.ORG_ID = D.ORG_ID \r\n" +
                             "                                                AND TCRDD.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE \r\n" +
                             "                                                AND D.LOSS_TYPE_CODE = antt.LOSS_TYPE\r\n" +
                             "\r\n" +
                             "                                        GROUP BY\r\n" +
                             "                                                antt.ORG_ID,\r\n" +
                             "                                                antt.BRANCH_ID,\r\n" +
                             "                                                antt.SUB_PRODUCT_CODE,\r\n" +
                             "                                                antt.CLAIM_NO,\r\n" +
                             "                                                antt.POLICY_NO,\r\n" +
                             "                                                antt.CLAIM_REFERENCE_NO,\r\n" +
                             "                                                antt.CLAIM_YEAR) \r\n" +
                             "                                    SELECT\r\n" +
                             "                                                DISTINCT\r\n" +
                             "                                                NVL(TO_CHAR(ant.ISSUE_DATE, 'dd/Mon/yyyy'), '-') AS Activity_Date,\r\n" +
                             "                                                COALESCE(apct.Channel_name, '-') AS channel,\r\n" +
                             "                                                'South' AS Region,\r\n" +
                             "                                                COALESCE(agtt.AGENT_NAME, '-') AS Marketing_Executive,\r\n" +
                             "                                                INITCAP(NVL(b.client_desc, '-')) AS Participant_Name,\r\n" +
                             "                                                COALESCE(ant.POLICY_NO, '-') AS POLICY_NO,\r\n" +
                             "                                                NVL(i.FCL, 0) AS Free_Cover_Limit_FCL,\r\n" +
                             "                                                NVL(TO_CHAR(A.GDH_COMM_DATE, 'dd/Mon/yyyy'), '-') AS Policy_Start_Date,\r\n" +
                             "                                                NVL(TO_CHAR(A.GDH_EXPIRY_DATE, 'dd/Mon/yyyy'), '-') AS Policy_End_Date,\r\n" +
                             "                                                COALESCE(e.CONTACT_NAME, '-') AS Contact_Person,\r\n" +
                             "                                                COALESCE(e.DESIGNATION, '-') AS designation,\r\n" +
                             "                                                COALESCE(e.MOBILE_NO, '-') AS contect,\r\n" +
                             "                                                COALESCE(e.Email, '-') AS email,\r\n" +
                             "                                                NVL(ea.address1, '-') AS address1,\r\n" +
                             "                                                NVL(ea.address2, '-') AS Address2,\r\n" +
                             "                                                NVL(tt.city_name, '-') AS City,\r\n" +
                             "                                                ant.CLAIM_REFERENCE_NO AS System_Claim,\r\n" +
                             "                                                COALESCE(i.FIRST_Name || ' ' || i.Last_Name, '-') AS Member_Name,\r\n" +
                             "                                                Case\r\n" +
                             "                                                     When i.Gender='M' then 'Male'\r\n" +
                             "                                                     When i.Gender='F' then 'Female'\r\n" +
                             "                                                else '-'\r\n" +
                             "                                                End As Gender,\r\n" +
                             "                                                NVL(TO_CHAR(i.DATE_OF_BIRTH, 'dd/Mon/yyyy'), '-') AS DATE_OF_BIRTH,\r\n" +
                             "                                                COALESCE(TO_CHAR(i.AGE), '-') AS AGE,\r\n" +
                             "                                                COALESCE(TO_CHAR(i.CNIC_NO), '-') AS CNIC,\r\n" +
                             "                                                COALESCE(TO_CHAR(i.PERSONAL_ID), '-') AS E_ID,\r\n" +
                             "                                                COALESCE(TO_CHAR(i.ITEM_NO), '-') AS CERT_ID,\r\n" +
                             "                                                COALESCE(i.ITEM_STATUS, '-') AS Status_Insured,\r\n" +
                             "                                                NVL(TO_CHAR(i.EFFECTIVE_DATE, 'dd/Mon/yyyy'),'-') AS Effective_Date,\r\n" +
                             "                                                NVL(TO_CHAR(ant.EVENT_DATE, 'dd/Mon/yyyy'),'-') AS Date_of_Event,\r\n" +
                             "                                                FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE) / 12) || ' years, ' ||\r\n" +
                             "                                                MOD(FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)), 12) || ' months, ' ||\r\n" +
                             "                                                (TRUNC(ant.EVENT_DATE - ADD_MONTHS(i.EFFECTIVE_DATE, FLOOR(MONTHS_BETWEEN(ant.EVENT_DATE, i.EFFECTIVE_DATE)))) + 1) || ' days' AS Aging_Effective_Event,                                                \r\n" +
                             "                                                COALESCE(TO_CHAR(ben.BENEFIT_CODE), '-') AS Benefit_Code,\r\n" +
                             "                                                COALESCE(ben.BENEFIT_DESC, '-') AS Benefit_Desc,\r\n" +
                             "                                                icd.DESCRIPTION AS Proximate_Cause,\r\n" +
                             "                                                CASE\r\n" +
                             "                                                    WHEN ant.LOSS_NATURE = 'L' THEN 'Life'\r\n" +
                             "                                                    WHEN ant.LOSS_NATURE = 'A' THEN 'Accident'\r\n" +
                             "                                                    WHEN ant.LOSS_NATURE = 'N' THEN 'Natural'\r\n" +
                             "                                                    ELSE ant.LOSS_NATURE\r\n" +
                             "                                                END AS Cause_of_Event,\r\n" +
                             "                                                NVL(t.city_name, '-') AS Place_of_Event,\r\n" +
                             "                                                NVL(TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy'), '-') AS Claim_Intimation_Date,                                   \r\n" +
                             "                                                NVL(TO_CHAR(ant.RE_OPEN_DATE, 'dd/Mon/yyyy'), '-') AS Claim_Reopen_Date,\r\n" +
                             "                                                \r\n" +
                             "                                                CASE\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t    WHEN ant.REPORTING_DATE >= ant.EVENT_DATE THEN\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t        FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE) / 12) || ' years, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t        MOD(FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)), 12) || ' months, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t        (TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.EVENT_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.EVENT_DATE)))) + 1) || ' days'\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t    ELSE\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\t        '0 years, 0 months, 0 days'\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t\tEND AS Intimation_EventEvent_Date,\r\n" +
                             "\r\n" +
                             "                                                CASE\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN 'Approved'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'P' THEN 'Pending'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN 'Cancelled'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'CD' THEN 'Commite Decision'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN 'Declind'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RI' THEN 'Investigate'\r\n" +
                             "                                                    WHEN ci.CLAIM_BENEFIT_STATUS = 'RO' THEN 'Reopen'\r\n" +
                             "                                                    ELSE '-'\r\n" +
                             "                                                END AS claim_benefit_desc,\r\n" +
                             "                                                \r\n" +
                             "                                                CASE \r\n" +
                             "                                                WHEN ci.CLAIM_BENEFIT_STATUS IN ('C', 'D') AND ass.CLAIM_CANCELLATION_REASON = 1 THEN 'Claim Cancel'\r\n" +
                             "                                                ELSE COALESCE(CD.Document_Attach, '-')\r\n" +
                             "                                                END AS Document_Attach,\r\n" +
                             "\r\n" +
                             "                                                 COALESCE(cete.CATEGORY_DESC, '-') AS category,\r\n" +
                             "                                               -- Calculate the settlement date based on CLAIM_BENEFIT_STATUS\r\n" +
                             "         \t\t\t\t\t\t\t\t   CASE\r\n" +
                             "                                                WHEN VD.INSTRUMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS = 'A' THEN \r\n" +
                             "                                                    TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy')\r\n" +
                             "                                                WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D', 'A') THEN \r\n" +
                             "                                                    TO_CHAR(TRUNC(ass.ASSESSMENT_DATE), 'dd/Mon/yyyy')\r\n" +
                             "                                                ELSE \r\n" +
                             "                                                    NVL(TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy'), '-')\r\n" +
                             "                                            END AS settlement_date,\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\tCASE\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t    WHEN VD.INSTRUMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS = 'A' THEN\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        FLOOR(MONTHS_BETWEEN(VD.INSTRUMENT_DATE, ant.REPORTING_DATE) / 12) || ' years, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        MOD(FLOOR(MONTHS_BETWEEN(VD.INSTRUMENT_DATE, ant.REPORTING_DATE)), 12) || ' months, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        (TRUNC(VD.INSTRUMENT_DATE - ADD_MONTHS(ant.REPORTING_DATE, FLOOR(MONTHS_BETWEEN(VD.INSTRUMENT_DATE, ant.REPORTING_DATE)))) + 1) || ' days'\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t    WHEN ass.ASSESSMENT_DATE IS NOT NULL AND ci.CLAIM_BENEFIT_STATUS IN ('C', 'D', 'A') THEN\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        FLOOR(MONTHS_BETWEEN(ass.ASSESSMENT_DATE, ant.REPORTING_DATE) / 12) || ' years, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        MOD(FLOOR(MONTHS_BETWEEN(ass.ASSESSMENT_DATE, ant.REPORTING_DATE)), 12) || ' months, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        (TRUNC(ass.ASSESSMENT_DATE - ADD_MONTHS(ant.REPORTING_DATE, FLOOR(MONTHS_BETWEEN(ass.ASSESSMENT_DATE, ant.REPORTING_DATE)))) + 1) || ' days'\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t    ELSE \r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.REPORTING_DATE) / 12) || ' years, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        MOD(FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.REPORTING_DATE)), 12) || ' months, ' ||\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t        (TRUNC(ant.REPORTING_DATE - ADD_MONTHS(ant.REPORTING_DATE, FLOOR(MONTHS_BETWEEN(ant.REPORTING_DATE, ant.REPORTING_DATE)))) + 1) || ' days'\r\n" +
                             "\t\t\t\t\t\t\t\t\t\t\t    END AS DecisionIntimation,\r\n" +
                             "\r\n" +
                             "                                               ci.INTIMATION_AMOUNT AS Provisional_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'A' THEN ass.ASSESSMENT_AMOUNT\r\n" +
                             "                                               ELSE 0\r\n" +
                             "                                               END AS Approved_Paid_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'C' THEN ass.ASSESSMENT_AMOUNT\r\n" +
                             "                                               ELSE 0\r\n" +
                             "                                               END AS Cancelled_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS = 'D' THEN ass.ASSESSMENT_AMOUNT\r\n" +
                             "                                               ELSE 0\r\n" +
                             "                                               END AS Declined_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS NOT IN ('A', 'C', 'D') THEN \r\n" +
                             "                                               COALESCE(ass.ASSESSMENT_AMOUNT, ci.CLAIM_AMOUNT, 0)\r\n" +
                             "                                               ELSE 0\r\n" +
                             "                                               END AS OutStanding_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS IN ('D', 'C', 'A') THEN ci.INTIMATION_AMOUNT - ass.ASSESSMENT_AMOUNT\r\n" +
                             "                                               ELSE 0.00\r\n" +
                             "                                               END AS Excess_Short_Amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ass.RETENTION_CLAIM_AMOUNT IS NOT NULL THEN ass.RETENTION_CLAIM_AMOUNT\r\n" +
                             "                                               ELSE ci.RETENTION_CLAIM_AMOUNT\r\n" +
                             "                                               END AS retention_amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ass.QUOTA_SHARE_AMOUNT IS NOT NULL THEN ass.QUOTA_SHARE_AMOUNT\r\n" +
                             "                                               ELSE ci.QUOTA_SHARE_AMOUNT\r\n" +
                             "                                               END AS Queta_share_amount,\r\n" +
                             "                                               CASE\r\n" +
                             "                                               WHEN ci.CLAIM_BENEFIT_STATUS IN ('A', 'C', 'D') THEN ass.ASSESSMENT_AMOUNT\r\n" +
                             "                                               ELSE COALESCE(ass.ASSESSMENT_AMOUNT, ci.INTIMATION_AMOUNT)\r\n" +
                             "                                               END AS Final_Amount,\r\n" +
                             "                                               ----------------------------------------------------Requirements Dates / Aging\r\n" +
                             "                                               NVL(TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy'), '-') AS Claim_Intimation_Date,\r\n" +
                             "                                               NVL(TO_CHAR(TRUNC(CD.MaxDocReceivedDate), 'dd/Mon/yyyy'), '-') AS MaxDocReceivedDate,\r\n" +
                             "                                               NVL((TRUNC(CD.MaxDocReceivedDate) - TRUNC(ant.REPORTING_DATE)) + 1, 0) AS Requirement_Date_Difference,\r\n" +
                             "                                               --------------------------------------------------------------Claims Committee Dates / Aging    \r\n" +
                             "                                               NVL(TO_CHAR(TCC.SUBMISSION_DATE, 'dd/Mon/yyyy'), '-') AS Submission_Date,\r\n" +
                             "                                               NVL(TO_CHAR(TRUNC(TCC.DECISION_DATE), 'dd/Mon/yyyy'), '-') AS Decision_DATE, \r\n" +
                             "                                               NVL((TRUNC(TCC.DECISION_DATE) - TRUNC(TCC.SUBMISSION_DATE)) + 1, 0) AS Committee_date_difference,\r\n" +
                             "                                               --------------------------------------------------------------Claims Internal Audit / Aging    \r\n" +
                             "                                               NVL(TO_CHAR(IA.SUBMISSION_DATE, 'dd/Mon/yyyy'), '-') AS Submission_Date_IA,\r\n" +
                             "                                               NVL(TO_CHAR(TRUNC(IA.DECISION_DATE), 'dd/Mon/yyyy'), '-') AS Decision_DATE_IA, \r\n" +
                             "                                               NVL((TRUNC(IA.DECISION_DATE) - TRUNC(IA.SUBMISSION_DATE)) + 1, 0) AS Committee_date_difference_IA,\r\n" +
                             "                                               --------------------------------------------------------------Finance Dates / Aging\r\n" +
                             "                                               NVL(TO_CHAR(tcs.POST_DATE, 'dd/Mon/yyyy'), '-') AS Post_Date,\r\n" +
                             "                                               NVL(TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy'), '-') AS Chaque_Date,\r\n" +
                             "                                               NVL((TRUNC(VD.INSTRUMENT_DATE) - TRUNC(tcs.POST_DATE)) + 1, 0) AS Finace_Date_Diff,\r\n" +
                             "                                               --------------------------------------------------------------Cheque / Settlement Details\r\n" +
                             "                                               NVL(VD.INSTRUMENT_NUMBER, '-') AS cheque_no,\r\n" +
                             "                                               NVL(TO_CHAR(VD.INSTRUMENT_DATE, 'dd/Mon/yyyy'), '-') AS Chaque_Date,\r\n" +
                             "                                               NVL((TRUNC(VD.INSTRUMENT_DATE) - TRUNC(CD.MaxDocReceivedDate)) + 1, 0) AS ChequeDateDifference\r\n" +
                             "\r\n" +
                             "                                            FROM TK_CLAIM_INTIMATION_T  ant \r\n" +
                             "                                                                            \r\n" +
                             "                                            LEFT OUTER JOIN TK_DOC_HEADER_T A\r\n" +
                             "\r\n" +
                             "                                                ON A.ORG_ID = ant.ORG_ID \r\n" +
                             "                                                AND A.BRANCH_ID = ant.BRANCH_ID \r\n" +
                             "                                                AND A.SUB_PRODUCT_CODE = ant.SUB_PRODUCT_CODE \r\n" +
                             "                                                AND A.MASTER_REF_NO = ant.POLICY_NO \r\n" +
                             "                                                AND A.ENDORSEMENT_NO = ant.ENDORSEMENT_NO \r\n" +
                             "                                                AND A.APPLICATION_ID = ant.APPLICATION_ID\r\n" +
                             "                                                AND A.RECORD_TYPE = CASE WHEN A.endorsement_no = 0 THEN 'O' ELSE 'P' END \r\n" +
                             "                                                AND TRUNC(ant.EVENT_DATE) BETWEEN TRUNC(A.GDH_COMM_DATE) AND TRUNC(A.GDH_EXPIRY_DATE)\r\n" +
                             "\t\t\t\t\t    \r\n" +
                             "                                          LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T   i ON\r\n" +
                         "                         \r\n" +
                         "                                                    A.ORG_ID = i.ORG_ID\r\n" +
                         "                                                    AND A.BRANCH_ID = i.BRANCH_ID\r\n" +
                         "                                                    AND A.PRODUCT_CODE = i.product_code\r\n" +
                         "                                                    AND A.sub_product_code = i.sub_product_code\r\n" +
                         "                                                    AND A.takaful_type = i.takaful_type\r\n" +
                         "                                                    AND A.document_type = i.document_type\r\n" +
                         "                                                    AND A.record_type = i.record_type\r\n" +
                         "                                                    AND A.document_no = i.document_no\r\n" +
                         "                                                    AND A.document_year = i.document_year\r\n" +
                         "                                                    AND A.issue_count = i.issue_count\r\n" +
                         "                                                    AND A.endorsement_no = i.endorsement_no\r\n" +
                         "                                                    AND A.application_id = i.application_id\r\n" +
                         "                                                    AND ant.INSURED_ID = i.ITEM_NO\r\n" +
                         "                        \r\n" +
                         "                                             JOIN ClaimDocuments CD ON\r\n" +
                         "                    \r\n" +
                         "                                                  ant.ORG_ID = CD.ORG_ID\r\n" +
                         "                                              AND ant.BRANCH_ID = CD.BRANCH_ID \r\n" +
                         "                                              AND ant.SUB_PRODUCT_CODE = CD.SUB_PRODUCT_CODE\r\n" +
                         "                                              AND ant.CLAIM_NO = CD.CLAIM_NO\r\n" +
                         "                                              AND ant.POLICY_NO = CD.POLICY_NO\r\n" +
                         "                                              AND ant.CLAIM_REFERENCE_NO = CD.CLAIM_REFERENCE_NO \r\n" +
                         "                                              AND ant.CLAIM_YEAR = CD.CLAIM_YEAR\r\n" +
                         "\r\n" +
                         "                                            LEFT OUTER JOIN GLAS_DOC_AGENT_T GDA ON\r\n" +
                         "                               \r\n" +
                         "\t                                            A.ORG_ID = GDA.ORG_ID\r\n" +
                         "\t                                        AND A.BRANCH_ID = GDA.BRANCH_ID\r\n" +
                         "\t                                        AND A.PRODUCT_CODE = GDA.product_code\r\n" +
                         "\t                                        AND A.sub_product_code = GDA.sub_product_code\r\n" +
                         "\t                                        AND A.takaful_type = GDA.takaful_type\r\n" +
                         "\t                                        AND A.document_type = GDA.document_type\r\n" +
                         "\t                                        AND A.record_type = GDA.record_type\r\n" +
                         "\t                                        AND A.document_no = GDA.document_no\r\n" +
                         "\t                                        AND A.document_year = GDA.document_year\r\n" +
                         "\t                                        AND A.issue_count = GDA.issue_count\r\n" +
                         "\t                                        AND A.endorsement_no = GDA.endorsement_no\r\n" +
                         "\t                                        AND A.application_id = GDA.application_id\r\n" +
                         "\t                                        AND GDA.Agency_Type = 'P'\r\n" +
                         "                    \r\n" +
                         "                                     LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T apct ON\r\n" +
                         "                            \r\n" +
                         "\t\t                                        apct.org_id = GDA.org_id\r\n" +
                         "\t\t                                    AND apct.CHANNEL_ID = GDA.CHANNEL_ID\r\n" +
                         "                        \r\n" +
                         "                                     LEFT OUTER JOIN AM_AGENT_T agtt ON\r\n" +
                         "                            \r\n" +
                         "                                                A.org_id = agtt.org_id\r\n" +
                         "                                            AND A.PRODUCER_CODE = agtt.AGENT_Id\r\n" +
                         "                                    \r\n" +
                         "                                     LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON\r\n" +
                         "                            \r\n" +
                         "                                                A.ORG_ID = b.ORG_ID\r\n" +
                         "                                            AND A.PPS_PARTY_CODE = b.CLIENT_CODE\r\n" +
                         "        \r\n" +
                         "                                    LEFT OUTER JOIN  TK_CLAIM_BENEFITS_T ci ON\r\n" +
                         "        \r\n" +
                         "                                                ant.ORG_ID = ci.ORG_ID\r\n" +
                         "                                            AND ant.BRANCH_ID = ci.BRANCH_ID\r\n" +
                         "                                            AND ant.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE\r\n" +
                         "                                            AND ant.APPLICATION_ID = ci.APPLICATION_ID\r\n" +
                         "                                            AND ant.CLAIM_NO = ci.CLAIM_NO\r\n" +
                         "                                            AND ant.CLAIM_YEAR = ci.CLAIM_YEAR\r\n" +
                         "\r\n" +
                         "                                     LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T ben ON\r\n" +
                         "                            \r\n" +
                         "                                                ci.ORG_ID = ben.ORG_ID\r\n" +
                         "                                            AND ci.BENEFIT_CODE = ben.BENEFIT_CODE\r\n" +
                         "                                            AND ci.APPLICATION_ID = ben.APPLICATION_ID\r\n" +
                         "                    \r\n" +
                         "                                      LEFT OUTER JOIN  GLAS_CLIENT_CATEGORY_T cete ON\r\n" +
                         "                            \r\n" +
                         "\t                                            cete.ORG_ID = i.ORG_ID\r\n" +
                         "\t                                        AND cete.CATEGORY_CODE = i.CATEGORY_CODE\r\n" +
                         "\t                                        AND cete.CLIENT_CODE = b.CLIENT_CODE    \r\n" +
                         "                    \r\n" +
                         "                                      LEFT OUTER JOIN TK_CLAIM_ASSESSMENT_T ass ON\r\n" +
                         "                            \r\n" +
                         "                                                ass.ORG_ID = ci.ORG_ID\r\n" +
                         "                                            AND ass.BRANCH_ID = ci.BRANCH_ID\r\n" +
                         "                                            AND ass.SUB_PRODUCT_CODE = ci.SUB_PRODUCT_CODE\r\n" +
                         "                                            AND ass.APPLICATION_ID = ci.APPLICATION_ID\r\n" +
                         "                                            AND ass.CLAIM_NO = ci.CLAIM_NO\r\n" +
                         "                                            AND ass.CLAIM_YEAR = ci.CLAIM_YEAR\r\n" +
                         "                                            AND ass.BENEFIT_CODE = ci.BENEFIT_CODE\r\n" +
                         "                                            AND nvl(ass.assessment_status,'N') <>'R'\r\n" +
                         "                            \r\n" +
                         "                                       LEFT OUTER JOIN TK_CLAIM_INTERNAL_AUDIT_T IA ON\r\n" +
                         "                    \r\n" +
                         "                                                ass.ORG_ID = IA.ORG_ID\r\n" +
                         "                                            AND ass.BRANCH_ID = IA.BRANCH_ID\r\n" +
                         "                                            AND ass.SUB_PRODUCT_CODE = IA.SUB_PRODUCT_CODE\r\n" +
                         "                                            AND ass.APPLICATION_ID = IA.APPLICATION_ID\r\n" +
                         "                                            AND ass.CLAIM_NO = IA.CLAIM_NO\r\n" +
                         "                                            AND ass.CLAIM_YEAR = IA.CLAIM_YEAR\r\n" +
                         "                                            AND ass.BENEFIT_CODE = IA.BENEFIT_CODE\r\n" +
                         "                                            AND ass.ASSESSMENT_ID=IA.ASSESSMENT_ID\r\n" +
                         "                    \r\n" +
                         "                                       LEFT OUTER JOIN tk_claim_settlement_t tcs ON\r\n" +
                         "                            \r\n" +
                         "                                                tcs.ORG_ID = ass.ORG_ID\r\n" +
                         "                                            AND tcs.BRANCH_ID = ass.BRANCH_ID\r\n" +
                         "                                            AND tcs.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE\r\n" +
                         "                                            AND tcs.APPLICATION_ID = ass.APPLICATION_ID\r\n" +
                         "                                            AND tcs.CLAIM_NO = ass.CLAIM_NO\r\n" +
                         "                                            AND tcs.CLAIM_YEAR = ass.CLAIM_YEAR\r\n" +
                         "                                            AND tcs.BENEFIT_CODE = ass.BENEFIT_CODE\r\n" +
                         "                                            AND tcs.ASSESSMENT_ID = ass.ASSESSMENT_ID\r\n" +
                         "                                            and NVL(reverse_tag,'N') <> 'Y'\r\n" +
                         "                                              \r\n" +
                         "                                      LEFT OUTER JOIN GL_SUB_LEDGER_DETAIL_T SL \r\n" +
                         "                                          ON (SL.DOCUMENT_REFERENCE = tcs.ADVICE_REFERENCE_NO OR SL.DOCUMENT_REFERENCE LIKE tcs.ADVICE_REFERENCE_NO || '~%')\r\n" +
                         "\r\n" +
                         "                                        LEFT OUTER JOIN  GL_VOUCHER_DETAIL_T VD \r\n" +
                         "            \r\n" +
                         "                                               ON VD.ORG_ID = SL.ORG_ID \r\n" +
                         "                                            AND VD.BRANCH_ID = SL.BRANCH_ID \r\n" +
                         "                                            AND VD.FISCAL_YEAR = SL.FISCAL_YEAR \r\n" +
                         "                                            AND VD.VOUCHER_TYPE = SL.VOUCHER_TYPE \r\n" +
                         "                                            AND VD.VOUCHER_NO = SL.VOUCHER_NO \r\n" +
                         "                                            AND VD.INSTRUMENT_NUMBER IS NOT NULL\r\n" +
                         "                            \r\n" +
                         "                                     LEFT OUTER  JOIN GL_VOUCHER_HEADER_T VH \r\n" +
                         "                   \r\n" +
                         "                                               ON VD.ORG_ID = VH.ORG_ID \r\n" +
                         "                                             AND VD.BRANCH_ID = VH.BRANCH_ID \r\n" +
                         "                                             AND VD.FISCAL_YEAR = VH.FISCAL_YEAR \r\n" +
                         "                                             AND VD.VOUCHER_TYPE = VH.VOUCHER_TYPE \r\n" +
                         "                                             AND VD.VOUCHER_NO = VH.VOUCHER_NO \r\n" +
                         "                                             AND VH.VOUCHER_STATUS = 'A' \r\n" +
                         "                                    \r\n" +
                         "                                    LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON\r\n" +
                         "        \r\n" +
                         "                                            e.ORG_ID = b.ORG_ID\r\n" +
                         "                                        AND e.CLIENT_CODE = b.CLIENT_CODE\r\n" +
                         "                                        AND e.BUS_UNIT_CODE = i.item_branch_id\r\n" +
                         "                    \r\n" +
                         "\t                                LEFT OUTER JOIN ENTITY_ADDRESS_T ea ON\r\n" +
                         "\t    \r\n" +
                         "\t                                         a.ORG_ID = ea.ORG_ID\r\n" +
                         "\t                                    AND e.BUS_UNIT_CODE = ea.ENTITY_CODE\r\n" +
                         "\t                                    AND ea.ENTITY_TYPE = 'CLTBR'\r\n" +
                         "                                \r\n" +
                         "                                    LEFT OUTER JOIN COUNTRY_STATE_T s ON\r\n" +
                         "        \r\n" +
                         "                                            a.ORG_ID = ea.ORG_ID\r\n" +
                         "                                        AND s.STATE_CODE = ea.STATE_CODE\r\n" +
                         "                                \r\n" +
                         "                                    LEFT OUTER JOIN COUNTRY_CITY_T t ON\r\n" +
                         "        \r\n" +
                         "                                            a.ORG_ID = ea.ORG_ID\r\n" +
                         "                                        AND t.STATE_CODE = ant.EVENT_STATE\r\n" +
                         "                                        AND TO_CHAR(t.CITY_CODE) = ant.EVENT_PLACE\r\n" +
                         "            \r\n" +
                         "                                    LEFT OUTER JOIN COUNTRY_CITY_T tt ON\r\n" +
                         "        \r\n" +
                         "                                            a.ORG_ID = ea.ORG_ID\r\n" +
                         "                                        AND tt.STATE_CODE = s.STATE_CODE\r\n" +
                         "                                        AND tt.CITY_CODE = ea.CITY_CODE\r\n" +
                         "                \r\n" +
                         "                                    LEFT OUTER JOIN GLAS_ICD10_SETUP icd ON\r\n" +
                         "        \r\n" +
                         "                                            ant.ORG_ID = icd.ORG_ID\r\n" +
                         "                                          AND ant.PROXIMATE_CAUSE = icd.CODE\r\n" +
                         "    \r\n" +
                         "                                    LEFT OUTER JOIN  TK_CLAIM_COMMITTE_DECISION_T TCC ON\r\n" +
                         "        \r\n" +
                         "                                            TCC.ORG_ID = ass.ORG_ID\r\n" +
                         "                                        AND TCC.BRANCH_ID = ass.BRANCH_ID\r\n" +
                         "                                        AND TCC.SUB_PRODUCT_CODE = ass.SUB_PRODUCT_CODE\r\n" +
                         "                                        AND TCC.APPLICATION_ID = ass.APPLICATION_ID\r\n" +
                         "                                        AND TCC.CLAIM_NO = ass.CLAIM_NO\r\n" +
                         "                                        AND TCC.CLAIM_YEAR = ass.CLAIM_YEAR\r\n" +
                         "                                        AND TCC.BENEFIT_CODE = ass.BENEFIT_CODE\r\n" +
                         "                                        AND TCC.ASSESSMENT_ID = ass.ASSESSMENT_ID\r\n" +
                         "\t\t\t\t\tWHERE \r\n" +
                         "\t\t\t\r\n" +
                         "\t\t\t\t\t\t    ant.ORG_ID = '" + SqlText(orgId) + "'\r\n" +
                         "\t\t\t\t\t\tAND ant.BRANCH_ID = '" + SqlText(branchId) + "'";
                // Filters on the benefit status only when a specific status is chosen. Empty or
                // ALL leaves every status in, including intimations with no benefit row at all.
                if (!string.IsNullOrEmpty(ClaimStatus) && ClaimStatus != "ALL")
                {
                        // Compares against the codes used in the CASE for claim_benefit_desc (A,
                        // P, C, CD, D, RI, RO). Because this tests a column from an outer-joined
                        // table, an intimation without a benefit row has NULL here and is dropped
                        // once any status is chosen.
                        cmdstr1 += " AND ci.CLAIM_BENEFIT_STATUS = '" + SqlText(ClaimStatus) + "'";            
                }
                // The date filter applies only when the posted column name passes IsColumnName. If
                // it is empty or rejected, both dates are ignored, even when they were posted. The
                // IsNullOrEmpty test comes first because IsColumnName cannot take null.
                if (!string.IsNullOrEmpty(SearchOnBasisOf) && IsColumnName(SearchOnBasisOf))
                {
                    // With both bounds set, BETWEEN includes both end days. TRUNC removes the time
                    // of day from the column, so a row stamped late in the afternoon on the DateTo
                    // day still matches the midnight value that TO_DATE returns for that day.
                    if (!string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo))
                    {
                        cmdstr1 += " AND TRUNC(ant." + SearchOnBasisOf + ") " +
                                          "BETWEEN TO_DATE('" + SqlText(DateFrom) + "', 'DD/MM/YYYY') " +
                                          "AND TO_DATE('" + SqlText(DateTo) + "', 'DD/MM/YYYY')";
                    }
                    else if (!string.IsNullOrEmpty(DateFrom))
                    {
                        // Only a lower bound was posted, so the range is open-ended going forward
                        // from DateFrom, which is itself included.
                        cmdstr1 += " AND TRUNC(ant." + SearchOnBasisOf + ") " +
                                   ">= TO_DATE('" + SqlText(DateFrom) + "', 'DD/MM/YYYY')";
                    }
                    else if (!string.IsNullOrEmpty(DateTo))
                    {
                        // Only an upper bound was posted, so every earlier day matches, up to and
                        // including DateTo.
                        cmdstr1 += " AND TRUNC(ant." + SearchOnBasisOf + ") " +
                                   "<= TO_DATE('" + SqlText(DateTo) + "', 'DD/MM/YYYY')";
                    }
                }
                // Same rule as the status filter: empty or exactly ALL means every policy of the
                // branch.
                if (!string.IsNullOrEmpty(PolicyNo) && PolicyNo != "ALL")
            {
                // Matches the policy number on the intimation row itself, not on the joined policy
                // header. Intimations whose header failed to join are still filtered correctly by
                // this condition.
                cmdstr1 += " AND ant.POLICY_NO = '" + SqlText(PolicyNo) + "'";
            }
            // Empty or exactly ALL means every claim. Any other text must equal the stored value
            // exactly, because the comparison is a plain equality with no wildcard.
            if (!string.IsNullOrEmpty(ClaimNo) && ClaimNo != "ALL")
            {
                // The posted ClaimNo is compared with CLAIM_REFERENCE_NO, the same column the
                // report shows as System_Claim. It is not compared with the CLAIM_NO column used
                // in the join keys.
                cmdstr1 += " AND ant.CLAIM_REFERENCE_NO = '" + SqlText(ClaimNo) + "'";
            }
            // The assessment join already skips assessments with status R, so joined assessments
            // here carry another status or none. Rows with assessment status C or D are kept only
            // when the benefit status is R, C or D. A NULL assessment status, from no match or an
            // empty column, always passes through the last branch.
            cmdstr1 += " AND (ass.ASSESSMENT_STATUS NOT IN ('R', 'C', 'D') OR ci.CLAIM_BENEFIT_STATUS IN ('R', 'C', 'D') OR ass.ASSESSMENT_STATUS IS NULL)";
            // Applies only to benefit code 16. Such rows keep a settlement only when there is
            // none, when its id is 0, or when it is the lowest id for that claim benefit; for
            // example, with settlements 5 and 9, only the row for 5 remains. Other benefits keep
            // every settlement row. When the benefit setup row is missing, both comparisons are
            // unknown, so the row is excluded.
            cmdstr1 += " AND (ben.benefit_code != 16 OR ( ben.benefit_code = 16 AND ( tcs.settlement_id IS NULL OR tcs.settlement_id = 0  OR (tcs.settlement_id > 0 AND tcs.settlement_id = (SELECT MIN(TCST.settlement_id) FROM tk_claim_settlement_t tcst WHERE tcs.ORG_ID = tcst.ORG_ID AND tcs.BRANCH_ID = tcst.BRANCH_ID AND tcs.SUB_PRODUCT_CODE = tcst.SUB_PRODUCT_CODE AND tcs.APPLICATION_ID = tcst.APPLICATION_ID AND tcs.CLAIM_NO = tcst.CLAIM_NO AND tcs.CLAIM_YEAR = tcst.CLAIM_YEAR AND tcs.BENEFIT_CODE = tcst.BENEFIT_CODE)))))";
            // Keeps a row only if it has no committee decision, or if its decision belongs to the
            // highest ASSESSMENT_ID that has a decision for the same claim benefit. Because TCC is
            // joined on the row's own assessment id, a row tied to an older assessment is removed
            // entirely, not just blanked. For example, with decisions for assessments 3 and 7, the
            // row for 3 disappears.
            cmdstr1 += " AND (TCC.ASSESSMENT_ID IS NULL OR TCC.ASSESSMENT_ID = (SELECT MAX(TCCD.ASSESSMENT_ID) FROM TK_CLAIM_COMMITTE_DECISION_T TCCD WHERE TCC.ORG_ID = TCCD.ORG_ID AND TCC.BRANCH_ID = TCCD.BRANCH_ID AND TCC.SUB_PRODUCT_CODE = TCCD.SUB_PRODUCT_CODE AND TCC.APPLICATION_ID = TCCD.APPLICATION_ID AND TCC.CLAIM_NO = TCCD.CLAIM_NO AND TCC.CLAIM_YEAR = TCCD.CLAIM_YEAR AND TCC.BENEFIT_CODE = TCCD.BENEFIT_CODE))";
            // Same rule as the committee filter, applied to internal audit: only the audit for the
            // highest assessment id of the claim benefit survives. Rows with no audit row pass.
            cmdstr1 += " AND (IA.ASSESSMENT_ID IS NULL OR IA.ASSESSMENT_ID = (SELECT MAX(IAA.ASSESSMENT_ID) FROM  TK_CLAIM_INTERNAL_AUDIT_T IAA  WHERE IAA.ORG_ID = IA.ORG_ID AND IAA.BRANCH_ID = IA.BRANCH_ID AND IAA.SUB_PRODUCT_CODE = IA.SUB_PRODUCT_CODE AND IAA.APPLICATION_ID = IA.APPLICATION_ID AND IAA.CLAIM_NO = IA.CLAIM_NO AND IAA.CLAIM_YEAR = IA.CLAIM_YEAR AND IAA.BENEFIT_CODE = IA.BENEFIT_CODE))";
            // Keeps rows that found no voucher detail, or whose voucher header has no reversal
            // tag. The header join also requires VOUCHER_STATUS A. A detail whose header did not
            // join therefore has NULL here and is kept.
            cmdstr1 += " AND (VH.REVERSED_TAG IS NULL OR vd.org_id IS NULL)";
            // Sorts by the reporting day. The inner expression turns a missing date into '-',
            // NULLIF turns that back into NULL, and TO_DATE parses the rest, so ascending order
            // puts rows without a reporting date last. Rows on the same day have no defined order
            // among themselves.
            cmdstr1 += " ORDER BY TO_DATE(NULLIF(NVL(TO_CHAR(TRUNC(ant.REPORTING_DATE), 'dd/Mon/yyyy'), '-'), '-'), 'dd/Mon/yyyy')";

            // Display value only. An empty policy shows as All, while a posted ALL is shown
            // exactly as it was posted.
            lstparameter.Add(new ReportParameter("PolicyNo", !string.IsNullOrEmpty(PolicyNo) ? PolicyNo : "All"));
            // Shows the raw status code, such as A or RI, not the descriptive text that the query
            // produces for each row.
            lstparameter.Add(new ReportParameter("Status", !string.IsNullOrEmpty(ClaimStatus) ? ClaimStatus : "All"));
            // Display value for the claim filter. The same text was matched against
            // CLAIM_REFERENCE_NO in the query.
            lstparameter.Add(new ReportParameter("ClaimNo", !string.IsNullOrEmpty(ClaimNo) ? ClaimNo : "All"));
            // Shows the posted column name whether or not IsColumnName accepted it. This parameter
            // reports what was posted, not whether a date filter was actually applied.
            lstparameter.Add(new ReportParameter("SearchOnBase", !string.IsNullOrEmpty(SearchOnBasisOf) ? SearchOnBasisOf : "All"));
                // DateFrom and DateTo each become a parameter holding the posted text, or All when
                // empty. They are displayed even when no date filter reached the SQL because
                // SearchOnBasisOf was empty or rejected.
                if (!string.IsNullOrEmpty(DateFrom))
                {
                    // Passed through as the day/month/year text that was posted; it is not
                    // reformatted or parsed here.
                    lstparameter.Add(new ReportParameter("DateFrom", DateFrom));
                    }
                else {
                    // An empty lower bound is labelled All, since no lower limit applies to the
                    // selected column.
                    lstparameter.Add(new ReportParameter("DateFrom", "All"));   
                }
                // Mirrors the DateFrom handling for the upper bound, so the header always carries
                // both DateFrom and DateTo parameters.
                if (!string.IsNullOrEmpty(DateTo))
                {
                    // Passed through as the posted text, just like DateFrom.
                    lstparameter.Add(new ReportParameter("DateTo", DateTo));
                }
                else
                {
                    // An empty upper bound is labelled All, since no upper limit applies to the
                    // selected column.
                    lstparameter.Add(new ReportParameter("DateTo", "All"));
                }

                // By this point, every filter and the ORDER BY have been appended to cmdstr1. The
                // result table supplies one report row per surviving join combination, after
                // DISTINCT removes repeats.
                DataTable registerdt = DB.ExecuteQuery(cmdstr1);

                // The dataset name must match the name used by the report definition exactly,
                // spelling included, or the claim rows will not bind to it.
                reportDataSources.Add(ReportHelper.GetDataSet(registerdt, "CliamReportDD"));


                // Loads the header fields for the organisation, filtered by OrgId only and with
                // the value escaped the same way as in the main query. It selects no ImageData
                // column.
                string cmdstr2 = " SELECT org.LOGO_IMAGE,org.ORG_DESC,org.ORGANIZATION_ADDRESS2,org.EMAIL,org.WEBSITE,org.UAN,org.PHONENUMBER\r\n" +
                "                FROM TK_ORGANIZATION_SETUP_T org WHERE org.org_id = '" + SqlText(orgId) + "'";

                // This table must contain at least one row, because the ImagePath parameter below
                // reads its first row directly.
                DataTable orgdt = DB.ExecuteQuery(cmdstr2);

                // Second dataset, added after the claim data so the order in reportDataSources
                // stays claims first, then organisation.
                reportDataSources.Add(ReportHelper.GetDataSet(orgdt, "OrgDataSet"));

                // Must run before the ImagePath parameter is read. That read uses an ImageData
                // column that cmdstr2 does not select, so the column is expected on orgdt only
                // after this call.
                ReportsService.SetImagePath(orgdt);

                // Adds the current user's name to the report header.
                lstparameter.Add(new ReportParameter("UserName", UserGlobals.GetUserName()));

                // Reads only the first organisation row. If OrgId matched nothing, Rows[0] throws
                // and the catch block reports the error instead of showing the report.
                lstparameter.Add(new ReportParameter("ImagePath", orgdt.Rows[0]["ImageData"].ToString()));

                // The relative path is resolved from this page's own folder: it goes up one level
                // and back into ClaimRegister to reach the report definition file.
                reportdatamodel.ReportPath = Server.MapPath("../ClaimRegister/ClaimRegisterRe.rdlc");
                // Both datasets go into the model together, in the order they were added to the
                // list.
                reportdatamodel.DataSources = reportDataSources;
                // The parameter list is turned into an array here, after every parameter has been
                // added, including UserName and ImagePath.
                reportdatamodel.ReportParameters = lstparameter.ToArray();
                // Connects the filled model to ReportViewer1, the viewer declared for this page.
                // This is the last step, so it runs only if both queries and every parameter
                // lookup succeeded.
                ReportHelper.PrepareReport(reportdatamodel, ReportViewer1, null);

            }
            catch (Exception ex)
            {
                // Every exception from PrepareReport ends up here, including a missing form field,
                // a rejected date text, an unknown column name or a missing organisation row. It
                // is logged first.
                LogHelper.WriteError(ex);
                // After logging, the error is written to the response, so the request still
                // completes, but ReportViewer1 shows no report.
                ReportHelper.WriteError(Response, ex);
            }
        }
    }
}
