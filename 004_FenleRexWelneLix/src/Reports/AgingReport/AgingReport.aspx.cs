/*
 * Builds a policy contribution aging report on the first load of the page. Filter values come from
 * the query string or, if there is none, from the posted form, and are spliced into four Oracle
 * SQL statements. Each statement sums unpaid installment balances into twelve day-ranged buckets
 * counted back from today: one statement works at policy level and three at agent, status, region
 * and branch level. The four result tables become named report data sources in a fixed order, are
 * combined with nine report parameters into an RdlcReportModel, and are handed to ReportHelper to
 * render into ReportViewer1. Any failure is logged and written to the response instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.Reports;
using FenleRex.WelneLix.CalvoVio;
using Microsoft.Reporting.WebForms;

namespace FenleRex.WelneLix.Reports.AgingReport
{
    public partial class AgingReport : System.Web.UI.Page
    {
        /// <summary>
        /// Entry point from the page life cycle; all report work is delegated to PrepareReport.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the build, so the four queries run only on the initial request; a
            // postback leaves the viewer with whatever it already holds.
            if (!Page.IsPostBack)
            {
                PrepareReport();
            }
        }

        /// <summary>
        /// Doubles every single quote so that a value placed between the quotes of a SQL string
        /// literal keeps its quotes as data; for example O'Neil becomes O''Neil. Null is returned
        /// as null, and string concatenation then treats it as empty, so a missing filter value
        /// becomes the literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads Request, Response and Server directly, so it needs a live request. It gathers
        /// filters, runs the four queries one after another, then renders; the order in which data
        /// sources are added is the order the report receives them.
        /// </summary>
        public void PrepareReport()
        {
            // Covers the whole build, including input reading, so a missing form field or a
            // database error ends in the catch block below rather than escaping the page.
            try
            {
                // Collects the four result tables in the order their queries run.
                List<ReportDataSource> dataSource = new List<ReportDataSource>();
                // Filled just before rendering; all nine entries are strings taken from the
                // request as they arrived.
                List<ReportParameter> parameteres = new List<ReportParameter>();

                // These start empty and stay empty when the request carries neither query string
                // nor form values. An empty AgentId or DocId still differs from "0" and "All", so
                // the agent and reference filters are then appended with an empty value.
                string OrgId = string.Empty;
                string cchId = string.Empty;
                string AgentId = string.Empty;
                string DocId = string.Empty;

                // The date bounds stay as text throughout: they are spliced into every query and
                // passed to the report without parsing.
                string aTo = string.Empty;
                string aFrom = string.Empty;

                // The Selected* values and Ptype are only forwarded to report parameters; none of
                // them shapes the SQL.
                string channel = string.Empty;
                string agent = string.Empty;
                string part = string.Empty;
                string participate = string.Empty;
                string Ptype = string.Empty;



                // The query string wins outright. If it holds any key at all, the posted form is
                // ignored, even for fields the query string lacks, and a key absent from it yields
                // null.
                if (Request.QueryString.Count > 0)
                {
                    OrgId = Request.QueryString["OrgId"];
                    cchId = Request.QueryString["CHANNEL_ID"];
                    agent = Request.QueryString["SelectedAgent"];
                    channel = Request.QueryString["SelectedChannel"];

                    // An AGENT_ID of "0" and a GDH_DOC_REFERENCE_NO of "All" are the exact values
                    // that switch their filters off below.
                    AgentId = Request.QueryString["AGENT_ID"];
                    DocId = Request.QueryString["GDH_DOC_REFERENCE_NO"];
                    part = Request.QueryString["Participant"];
                    participate = Request.QueryString["SelectedParticipate"];

                    // Both dates go into the SQL as raw text, so their format has to be one the
                    // Oracle session converts to a date implicitly; otherwise the query fails and
                    // the catch block reports it.
                    aFrom = Request.QueryString["DateFrom"];
                    aTo = Request.QueryString["DateTo"];
                    Ptype = Request.QueryString["PolicyType"];

                }
                else if (Request.Form.Count > 0)
                {
                    // Same keys as the query string branch, read from the posted form; fields
                    // absent from the post become null.
                    OrgId = Request.Form["OrgId"];
                    cchId = Request.Form["CHANNEL_ID"];
                    AgentId = Request.Form["AGENT_ID"];
                    DocId = Request.Form["GDH_DOC_REFERENCE_NO"];
                    part = Request.Form["Participant"];

                    // Unlike the other fields, these two call ToString, so a form post without
                    // DateFrom or DateTo throws NullReferenceException, which the catch block logs
                    // and reports.
                    aFrom = Request.Form["DateFrom"].ToString();
                    aTo = Request.Form["DateTo"].ToString();

                    agent = Request.Form["SelectedAgent"];
                    channel = Request.Form["SelectedChannel"];
                    participate = Request.Form["SelectedParticipate"];


                    // PolicyType is read here and used only as a report parameter.
                    Ptype = Request.Form["PolicyType"];

                }

                // Policy-level query. The inner select sums the installment balance NVL(gross
                // after discount, 0) - NVL(received, 0) into twelve buckets by due date; the outer
                // select only fixes column order. Buckets count back from TRUNC(SYSDATE), not from
                // DateTo: an installment due 40 days ago lands in aging_32to59 because today-59 <=
                // due <= today-32. The first bucket includes today and spans today-31 to today.
                // Installments due after today, or more than 365 days ago, fill no bucket but
                // still pass the WHERE clause when they fall inside the date range.
                string qry = @"SELECT
    aging_1to31,
    aging_32to59,
    aging_60to90,
    aging_91to120,
    aging_121to151,
    aging_152to181, 
	aging_182to212, 
	aging_213to243,
	aging_244to273, 
	aging_274to304, 
	aging_305to334, 
    aging_335to365,
    POLICYSTATUS,
    channel,
    agentcode,
    agentname,
    PolicyNo,
    participantName,
    PolStartDate,
    PolEndDate,
    REGION,
    PolType,
    PaymentMode,
    ContactPersonName,
    CPEmail,
    CPContactNo,
    PBranch
FROM (
    SELECT 
         SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 31) AND TRUNC(SYSDATE) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_1to31, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 59) AND (TRUNC(SYSDATE) - 32) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_32to59, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 90) AND (TRUNC(SYSDATE) - 60) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_60to90, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 120) AND (TRUNC(SYSDATE) - 91) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_91to120,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 151) AND (TRUNC(SYSDATE) - 121) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_121to151, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 181) AND (TRUNC(SYSDATE) - 152) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_152to181, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 212) AND (TRUNC(SYSDATE) - 182) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_182to212, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 243) AND (TRUNC(SYSDATE) - 213) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_213to243,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 273) AND (TRUNC(SYSDATE) - 244) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_244to273, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 304) AND (TRUNC(SYSDATE) - 274) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_274to304, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 334) AND (TRUNC(SYSDATE) - 305) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_305to334, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 365) AND (TRUNC(SYSDATE) - 335) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_335to365,
        case 
            when trunc(a.GDH_EXPIRY_DATE) >= trunc(sysdate) then 'Active' 
            when ADD_MONTHS(trunc(a.GDH_EXPIRY_DATE), 1) >= TRUNC(SYSDATE) then 'Grace' 
            else 'In-Active' 
        end as POLICYSTATUS,
        bu.bus_unit_desc PBranch,
        dc.CHANNEL_NAME channel,
        ch.AGENT_ID agentcode,
        ch.AGENT_NAME agentname,
        a.MASTER_REF_NO as PolicyNo,
        b.CLIENT_DESC as participantName,
        to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy') AS PolStartDate, 
        to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy') AS PolEndDate,
        re.PARTNER_REGION_NAME REGION,
        CASE WHEN a.ISSUE_COUNT = 1 THEN 'New Business' ELSE 'Renewal' END AS PolType,  
        CASE a.PAYMENT_MODE 
            WHEN 'M' THEN 'MONTHLY' 
            WHEN 'Q' THEN 'QUARTERLY' 
            WHEN 'H' THEN 'HALF_YEARLY' 
            ELSE 'ANNUALLY' 
        END AS PaymentMode, 
        e.CONTACT_NAME ContactPersonName,
        e.EMAIL CPEmail,
        e.MOBILE_NO  CPContactNo 
    FROM 
        tk_doc_header_t a 
        LEFT OUTER JOIN (SELECT DISTINCT ORG_ID, BRANCH_ID, product_code, sub_product_code, takaful_type,
            document_type, record_type, document_no, document_year, issue_count, endorsement_no,
            application_id, item_branch_id FROM GLAS_DOC_INSURED_ITEMS_T) i ON
            (a.ORG_ID = i.ORG_ID
            AND a.BRANCH_ID = i.BRANCH_ID
            AND a.product_code = i.product_code
            AND a.sub_product_code = i.sub_product_code
            AND a.takaful_type = i.takaful_type
            AND a.document_type = i.document_type
            AND a.record_type = i.record_type
            AND a.document_no = i.document_no
            AND a.document_year = i.document_year
            AND a.issue_count = i.issue_count
            AND a.endorsement_no = i.endorsement_no
            AND a.application_id = i.application_id)
        LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T ins ON
            (a.ORG_ID = ins.ORG_ID
            AND a.BRANCH_ID = ins.BRANCH_ID
            AND a.product_code = ins.product_code
            AND a.sub_product_code = ins.sub_product_code
            AND a.takaful_type = ins.takaful_type
            AND a.document_type = ins.document_type
            AND a.record_type = ins.record_type
            AND a.document_no = ins.document_no
            AND a.document_year = ins.document_year
            AND a.issue_count = ins.issue_count
            AND a.endorsement_no = ins.endorsement_no
            AND a.application_id = ins.application_id)    
        LEFT OUTER JOIN GLAS_CLIENT_SETUP_T b ON (a.ORG_ID = b.ORG_ID AND a.PPS_PARTY_CODE = b.CLIENT_CODE)
        LEFT OUTER JOIN GLAS_CLIENT_CONTACTPERSON_T e ON
            (e.ORG_ID = a.ORG_ID
            AND e.CLIENT_CODE = a.PPS_PARTY_CODE
            AND e.BUS_UNIT_CODE = i.item_branch_id)
        LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
            LEFT OUTER JOIN am_agent_t ch ON
            (a.ORG_ID = ch.ORG_ID
            AND a.PRODUCER_CODE = ch.AGENT_ID)
        LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON
            (ap.ORG_ID = a.ORG_ID
            AND ap.AGENT_ID = a.PRODUCER_CODE)
        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON
            (apbt.ORG_ID = a.ORG_ID
            AND apbt.partner_id = ap.partner_id
            AND apbt.PARTNER_BRANCH_ID = ap.branch_id)
        LEFT OUTER JOIN AM_PARTNER_REGION_T re ON
            (re.ORG_ID = a.ORG_ID
            AND re.PARTNER_ID = apbt.PARTNER_ID
            AND re.PARTNER_REGION_ID = APBT.REGION_ID)
        LEFT OUTER JOIN AM_AGENT_CHANNEL_MODEL_T acm ON 
            (acm.ORG_ID = APBT.ORG_ID 
            AND ACM.AGENT_ID = CH.AGENT_ID 
            AND acm.PARTNER_ID = re.PARTNER_ID)
        LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T dc ON 
            (dc.ORG_ID = ACM.ORG_ID 
            AND dc.CHANNEL_ID = ACM.CHANNEL_ID)
    WHERE 
    NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) <> 0 ";

                // The agent filter is skipped only for the exact text "0"; any other value,
                // including null or empty, adds an equality test on ch.AGENT_ID. Filters must be
                // appended at this point, while the string still ends inside the WHERE clause and
                // before the GROUP BY that the next literal supplies.
                if (AgentId != "0")
                {
                    // The quoted value passes through SqlText; the same two filters with the same
                    // values are applied to all four queries, so their totals cover the same
                    // installments.
                    qry = qry + " AND ch.AGENT_ID ='" + SqlText(AgentId) + "'";
                }

                // The reference filter is skipped only for the exact text "All"; otherwise
                // MASTER_REF_NO must equal DocId, and a null DocId becomes a comparison with ''.
                if (DocId != "All")
                {
                    qry = qry + " AND a.MASTER_REF_NO ='" + SqlText(DocId) + "' ";
                }

                // Fixed tail: only document type 'P' with POSTING_TAG 'Y', and installments due
                // between the two date strings. Together with the leading nonzero-balance test,
                // this drops any header without an installment row, since both NVL terms then give
                // 0. The GROUP BY repeats each CASE expression in full because Oracle does not
                // accept select-list aliases there. POLICYSTATUS is Active while expiry is today
                // or later and Grace for one month after it (expired 20 days ago gives Grace);
                // otherwise it is In-Active.
                qry = qry + @" AND a.Document_type = 'P' 
        --AND a.ISSUE_COUNT = 1 
        AND a.POSTING_TAG = 'Y'
        AND ins.DUE_DATE BETWEEN '" + SqlText(aFrom) + @"' AND '" + SqlText(aTo) + @"'
    GROUP BY
        a.MASTER_REF_NO,
        b.CLIENT_DESC,
        to_char(a.GDH_COMM_DATE,'dd-Mon-yyyy'),
        to_char(a.GDH_EXPIRY_DATE,'dd-Mon-yyyy'),
        ch.AGENT_ID,
        ch.AGENT_NAME,
        re.PARTNER_REGION_NAME,
        dc.CHANNEL_NAME,
        e.CONTACT_NAME ,
        e.EMAIL,
        e.MOBILE_NO,
        bus_unit_desc,
        CASE WHEN a.ISSUE_COUNT = 1 THEN 'New Business' ELSE 'Renewal' END,
        CASE a.PAYMENT_MODE 
            WHEN 'M' THEN 'MONTHLY' 
            WHEN 'Q' THEN 'QUARTERLY' 
            WHEN 'H' THEN 'HALF_YEARLY' 
            ELSE 'ANNUALLY' 
        END,
        case 
            when trunc(a.GDH_EXPIRY_DATE) >= trunc(sysdate) then 'Active' 
            when ADD_MONTHS(trunc(a.GDH_EXPIRY_DATE), 1) >= TRUNC(SYSDATE) then 'Grace' 
            else 'In-Active' 
        end )";

                // Insured items pass through SELECT DISTINCT before the join, so identical item
                // rows collapse and do not repeat an installment in these sums.
                DataTable results = DB.ExecuteQuery(qry);
                // Added first, as ParticipantDetails. ReportDataSource names are matched against
                // the dataset names in the RDLC layout, so renaming this or any of the three below
                // means renaming it in AgingReport.rdlc too.
                dataSource.Add(ReportHelper.GetDataSet(results, "ParticipantDetails"));


                // Agent-level query. It uses the same twelve buckets and balance formula, grouped
                // by region, agent code, name, status and branch description instead of by policy.
                // It has no client, contact person or channel joins. Its WHERE clause, including
                // the date range, is already complete in this literal, so the optional filters are
                // appended straight after it.
                string adata = @"SELECT
    agentcode,
    agentname,
    agentstatus,
    REGION,
    ABranch,
    aging_1to31,
    aging_32to59,
    aging_60to90,
    aging_91to120,
    aging_121to151,
    aging_152to181, 
	aging_182to212, 
	aging_213to243,
	aging_244to273, 
	aging_274to304, 
	aging_305to334, 
    aging_335to365
FROM (
    SELECT 
         SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 31) AND TRUNC(SYSDATE) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_1to31, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 59) AND (TRUNC(SYSDATE) - 32) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_32to59, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 90) AND (TRUNC(SYSDATE) - 60) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_60to90, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 120) AND (TRUNC(SYSDATE) - 91) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_91to120,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 151) AND (TRUNC(SYSDATE) - 121) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_121to151, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 181) AND (TRUNC(SYSDATE) - 152) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_152to181, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 212) AND (TRUNC(SYSDATE) - 182) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_182to212, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 243) AND (TRUNC(SYSDATE) - 213) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_213to243,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 273) AND (TRUNC(SYSDATE) - 244) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_244to273, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 304) AND (TRUNC(SYSDATE) - 274) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_274to304, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 334) AND (TRUNC(SYSDATE) - 305) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_305to334, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 365) AND (TRUNC(SYSDATE) - 335) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_335to365,
        bu.bus_unit_desc ABranch,
        ch.AGENT_ID agentcode,
        ch.AGENT_NAME agentname,
        ch.AGENT_STATUS agentstatus,
        re.PARTNER_REGION_NAME REGION
    FROM 
        tk_doc_header_t a 
        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
            (a.ORG_ID = i.ORG_ID
            AND a.BRANCH_ID = i.BRANCH_ID
            AND a.product_code = i.product_code
            AND a.sub_product_code = i.sub_product_code
            AND a.takaful_type = i.takaful_type
            AND a.document_type = i.document_type
            AND a.record_type = i.record_type
            AND a.document_no = i.document_no
            AND a.document_year = i.document_year
            AND a.issue_count = i.issue_count
            AND a.endorsement_no = i.endorsement_no
            AND a.application_id = i.application_id)
        LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T ins ON
            (a.ORG_ID = ins.ORG_ID
            AND a.BRANCH_ID = ins.BRANCH_ID
            AND a.product_code = ins.product_code
            AND a.sub_product_code = ins.sub_product_code
            AND a.takaful_type = ins.takaful_type
            AND a.document_type = ins.document_type
            AND a.record_type = ins.record_type
            AND a.document_no = ins.document_no
            AND a.document_year = ins.document_year
            AND a.issue_count = ins.issue_count
            AND a.endorsement_no = ins.endorsement_no
            AND a.application_id = ins.application_id)
        LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
            LEFT OUTER JOIN am_agent_t ch ON
            (a.ORG_ID = ch.ORG_ID
            AND a.PRODUCER_CODE = ch.AGENT_ID)
        LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON
            (ap.ORG_ID = a.ORG_ID
            AND ap.AGENT_ID = a.PRODUCER_CODE)
        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON
            (apbt.ORG_ID = a.ORG_ID
            AND apbt.partner_id = ap.partner_id
            AND apbt.PARTNER_BRANCH_ID = ap.branch_id)
        LEFT OUTER JOIN AM_PARTNER_REGION_T re ON
            (re.ORG_ID = a.ORG_ID
            AND re.PARTNER_ID = apbt.PARTNER_ID
            AND re.PARTNER_REGION_ID = APBT.REGION_ID)
    WHERE 
    NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) <> 0  AND a.Document_type = 'P' 
        AND a.POSTING_TAG = 'Y'
        AND ins.DUE_DATE BETWEEN '" + SqlText(aFrom) + @"' AND '" + SqlText(aTo) + @"'";

                // As in the policy query, "0" means no agent filter; here the clause lands after
                // the date range because this literal already closed its fixed conditions.
                if (AgentId != "0")
                {
                    adata = adata + " AND ch.AGENT_ID ='" + SqlText(AgentId) + "'";
                }

                // "All" means no reference filter; the trailing space separates the quoted value
                // from the GROUP BY appended next.
                if (DocId != "All")
                {
                    adata = adata + " AND a.MASTER_REF_NO ='" + SqlText(DocId) + "' ";
                }

                // Closes the inner select and the parenthesis of the FROM subquery. No ORDER BY is
                // given, so the query does not fix row order.
                adata = adata + @"GROUP BY
        re.PARTNER_REGION_NAME,
        ch.AGENT_ID,
        ch.AGENT_NAME,ch.AGENT_STATUS,
        bus_unit_desc )";

                // Second database round trip. If it or any other step throws, the build stops in
                // the catch block and nothing is rendered.
                DataTable agedata = DB.ExecuteQuery(adata);
                // Second data source, AgentWise, with branch column ABranch.
                dataSource.Add(ReportHelper.GetDataSet(agedata, "AgentWise"));

                // Channel-wise query. Its text matches the agent query except that the branch
                // column is named CBranch, so its rows have the same grouping as AgentWise. The
                // channel code and name read earlier reach the report only as parameters.
                string cData = @"SELECT
    agentcode,
    agentname,
    agentstatus,
    REGION,
    CBranch,
    aging_1to31,
    aging_32to59,
    aging_60to90,
    aging_91to120,
    aging_121to151,
    aging_152to181, 
	aging_182to212, 
	aging_213to243,
	aging_244to273, 
	aging_274to304, 
	aging_305to334, 
    aging_335to365
FROM (
    SELECT 
         SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 31) AND TRUNC(SYSDATE) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_1to31, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 59) AND (TRUNC(SYSDATE) - 32) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_32to59, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 90) AND (TRUNC(SYSDATE) - 60) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_60to90, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 120) AND (TRUNC(SYSDATE) - 91) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_91to120,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 151) AND (TRUNC(SYSDATE) - 121) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_121to151, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 181) AND (TRUNC(SYSDATE) - 152) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_152to181, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 212) AND (TRUNC(SYSDATE) - 182) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_182to212, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 243) AND (TRUNC(SYSDATE) - 213) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_213to243,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 273) AND (TRUNC(SYSDATE) - 244) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_244to273, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 304) AND (TRUNC(SYSDATE) - 274) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_274to304, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 334) AND (TRUNC(SYSDATE) - 305) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_305to334, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 365) AND (TRUNC(SYSDATE) - 335) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_335to365,
        bu.bus_unit_desc CBranch,
        ch.AGENT_ID agentcode,
        ch.AGENT_NAME agentname,
        ch.AGENT_STATUS agentstatus, 
        re.PARTNER_REGION_NAME REGION
    FROM 
        tk_doc_header_t a 
        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
            (a.ORG_ID = i.ORG_ID
            AND a.BRANCH_ID = i.BRANCH_ID
            AND a.product_code = i.product_code
            AND a.sub_product_code = i.sub_product_code
            AND a.takaful_type = i.takaful_type
            AND a.document_type = i.document_type
            AND a.record_type = i.record_type
            AND a.document_no = i.document_no
            AND a.document_year = i.document_year
            AND a.issue_count = i.issue_count
            AND a.endorsement_no = i.endorsement_no
            AND a.application_id = i.application_id)
        LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T ins ON
            (a.ORG_ID = ins.ORG_ID
            AND a.BRANCH_ID = ins.BRANCH_ID
            AND a.product_code = ins.product_code
            AND a.sub_product_code = ins.sub_product_code
            AND a.takaful_type = ins.takaful_type
            AND a.document_type = ins.document_type
            AND a.record_type = ins.record_type
            AND a.document_no = ins.document_no
            AND a.document_year = ins.document_year
            AND a.issue_count = ins.issue_count
            AND a.endorsement_no = ins.endorsement_no
            AND a.application_id = ins.application_id)
        LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
            LEFT OUTER JOIN am_agent_t ch ON
            (a.ORG_ID = ch.ORG_ID
            AND a.PRODUCER_CODE = ch.AGENT_ID)
        LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON
            (ap.ORG_ID = a.ORG_ID
            AND ap.AGENT_ID = a.PRODUCER_CODE)
        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON
            (apbt.ORG_ID = a.ORG_ID
            AND apbt.partner_id = ap.partner_id
            AND apbt.PARTNER_BRANCH_ID = ap.branch_id)
        LEFT OUTER JOIN AM_PARTNER_REGION_T re ON
            (re.ORG_ID = a.ORG_ID
            AND re.PARTNER_ID = apbt.PARTNER_ID
            AND re.PARTNER_REGION_ID = APBT.REGION_ID)
    WHERE 
    NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) <> 0  AND a.Document_type = 'P' 
        AND a.POSTING_TAG = 'Y'
        AND ins.DUE_DATE BETWEEN '" + SqlText(aFrom) + @"' AND '" + SqlText(aTo) + @"'";

                // Same agent filter rule as the other queries: skipped only for "0".
                if (AgentId != "0")
                {
                    cData = cData + " AND ch.AGENT_ID ='" + SqlText(AgentId) + "'";
                }

                // Same reference filter rule: skipped only for "All".
                if (DocId != "All")
                {
                    cData = cData + " AND a.MASTER_REF_NO ='" + SqlText(DocId) + "' ";
                }

                // Same grouping as the agent query; the GROUP BY must follow every appended
                // filter.
                cData = cData + @"GROUP BY
        re.PARTNER_REGION_NAME,
        ch.AGENT_ID,
        ch.AGENT_NAME,ch.AGENT_STATUS,
        bus_unit_desc )";

                // Third round trip, run only after the first two succeeded.
                DataTable channelData = DB.ExecuteQuery(cData);
                // Third data source, ChannelWise.
                dataSource.Add(ReportHelper.GetDataSet(channelData, "ChannelWise"));

                // Region-wise query with the same shape, joins, filters and grouping as the agent
                // query, differing only in the branch column name RBranch.
                string regdata = @"SELECT
    agentcode,
    agentname,
    agentstatus,
    REGION,
    RBranch,
    aging_1to31,
    aging_32to59,
    aging_60to90,
    aging_91to120,
    aging_121to151,
    aging_152to181, 
	aging_182to212, 
	aging_213to243,
	aging_244to273, 
	aging_274to304, 
	aging_305to334, 
    aging_335to365
FROM (
    SELECT 
         SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 31) AND TRUNC(SYSDATE) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_1to31, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 59) AND (TRUNC(SYSDATE) - 32) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_32to59, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 90) AND (TRUNC(SYSDATE) - 60) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_60to90, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 120) AND (TRUNC(SYSDATE) - 91) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_91to120,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 151) AND (TRUNC(SYSDATE) - 121) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_121to151, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 181) AND (TRUNC(SYSDATE) - 152) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_152to181, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 212) AND (TRUNC(SYSDATE) - 182) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_182to212, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 243) AND (TRUNC(SYSDATE) - 213) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_213to243,
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 273) AND (TRUNC(SYSDATE) - 244) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_244to273, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 304) AND (TRUNC(SYSDATE) - 274) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_274to304, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 334) AND (TRUNC(SYSDATE) - 305) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_305to334, 
        SUM(CASE WHEN TRUNC(ins.due_date) BETWEEN (TRUNC(SYSDATE) - 365) AND (TRUNC(SYSDATE) - 335) THEN NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) ELSE 0 END) AS aging_335to365,
        bu.bus_unit_desc RBranch,
        ch.AGENT_ID agentcode,
        ch.AGENT_NAME agentname,
        ch.AGENT_STATUS agentstatus,
        re.PARTNER_REGION_NAME REGION
    FROM 
        tk_doc_header_t a 
        LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON
            (a.ORG_ID = i.ORG_ID
            AND a.BRANCH_ID = i.BRANCH_ID
            AND a.product_code = i.product_code
            AND a.sub_product_code = i.sub_product_code
            AND a.takaful_type = i.takaful_type
            AND a.document_type = i.document_type
            AND a.record_type = i.record_type
            AND a.document_no = i.document_no
            AND a.document_year = i.document_year
            AND a.issue_count = i.issue_count
            AND a.endorsement_no = i.endorsement_no
            AND a.application_id = i.application_id)
        LEFT OUTER JOIN GLAS_DOC_INSTALLMENTS_T ins ON
            (a.ORG_ID = ins.ORG_ID
            AND a.BRANCH_ID = ins.BRANCH_ID
            AND a.product_code = ins.product_code
            AND a.sub_product_code = ins.sub_product_code
            AND a.takaful_type = ins.takaful_type
            AND a.document_type = ins.document_type
            AND a.record_type = ins.record_type
            AND a.document_no = ins.document_no
            AND a.document_year = ins.document_year
            AND a.issue_count = ins.issue_count
            AND a.endorsement_no = ins.endorsement_no
            AND a.application_id = ins.application_id)
        LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE)
            LEFT OUTER JOIN am_agent_t ch ON
            (a.ORG_ID = ch.ORG_ID
            AND a.PRODUCER_CODE = ch.AGENT_ID)
        LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T ap ON
            (ap.ORG_ID = a.ORG_ID
            AND ap.AGENT_ID = a.PRODUCER_CODE)
        LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON
            (apbt.ORG_ID = a.ORG_ID
            AND apbt.partner_id = ap.partner_id
            AND apbt.PARTNER_BRANCH_ID = ap.branch_id)
        LEFT OUTER JOIN AM_PARTNER_REGION_T re ON
            (re.ORG_ID = a.ORG_ID
            AND re.PARTNER_ID = apbt.PARTNER_ID
            AND re.PARTNER_REGION_ID = APBT.REGION_ID)
    WHERE 
    NVL(ins.GROSS_CONT_AFTER_DISC, 0) - NVL(ins.RECEIVED_AMOUNT, 0) <> 0  AND a.Document_type = 'P' 
        AND a.POSTING_TAG = 'Y'
        AND ins.DUE_DATE BETWEEN '" + SqlText(aFrom) + @"' AND '" + SqlText(aTo) + @"'";

                // Agent filter appended after the fixed WHERE conditions, skipped for "0".
                if (AgentId != "0")
                {
                    regdata = regdata + " AND ch.AGENT_ID ='" + SqlText(AgentId) + "'";
                }

                // Reference filter appended last, skipped for "All".
                if (DocId != "All")
                {
                    regdata = regdata + " AND a.MASTER_REF_NO ='" + SqlText(DocId) + "' ";
                }

                // Closes the statement with the same region, agent and branch grouping as the
                // previous two.
                regdata = regdata + @"GROUP BY
        re.PARTNER_REGION_NAME,
        ch.AGENT_ID,
        ch.AGENT_NAME,ch.AGENT_STATUS,
        bus_unit_desc )";

                // Fourth and last query.
                DataTable regionData = DB.ExecuteQuery(regdata);
                // Fourth data source, RegionWise, completing the set the report layout binds to.
                dataSource.Add(ReportHelper.GetDataSet(regionData, "RegionWise"));

                // Assembles the render request: layout path, the four data sources in the order
                // they were added, and the parameters.
                RdlcReportModel model = new RdlcReportModel();
                // MapPath resolves this relative path against the current request's virtual
                // directory, so the layout file is looked up in the AgingReport folder beside this
                // page.
                model.ReportPath = Server.MapPath("../AgingReport/AgingReport.rdlc");
                model.DataSources = dataSource;
                // The raw date strings go to the report unchanged, so the report shows the same
                // text that the SQL compared against due dates.
                parameteres.Add(new ReportParameter("DateFrom", aFrom));
                parameteres.Add(new ReportParameter("DateTo", aTo));
                parameteres.Add(new ReportParameter("DOC_REFERENCE_NO", DocId));
                // PolType, ChannelCode, ChannelName, AgentName and ParticipateName reach the
                // report only as parameters; none of the four queries filters on them.
                parameteres.Add(new ReportParameter("PolType", Ptype));
                parameteres.Add(new ReportParameter("ChannelCode", cchId));
                parameteres.Add(new ReportParameter("AgentCode", AgentId));
                parameteres.Add(new ReportParameter("ChannelName", channel));
                parameteres.Add(new ReportParameter("AgentName", agent));
                parameteres.Add(new ReportParameter("ParticipateName", participate));
                if (parameteres.Count > 0)
                    model.ReportParameters = parameteres.ToArray();
                // Binds the model to ReportViewer1, the viewer control declared for this page.
                ReportHelper.PrepareReport(model, ReportViewer1, null);
            }
            catch (Exception ex)
            {
                // Logs first, then writes the error to the response. The exception is not
                // rethrown, so the request completes with the error output in place of the report.
                LogHelper.WriteError(ex);
                ReportHelper.WriteError(Response, ex);
            }

        }
    }
}
