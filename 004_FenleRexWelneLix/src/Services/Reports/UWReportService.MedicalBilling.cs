/*
 * Builds the text of a medical-billing report query and returns it without running it. The single
 * method joins two SELECT blocks with identical column lists into a UNION. The first block reads
 * medical requirements from the IL_DOC_MED_DTL_T tables and the second from the
 * IL_DOC_MED_DTL_UNDWT_T tables. Both price each test from the service provider's current tariff.
 * The caller's WHERE fragments and the Status filter are applied to both halves, so the two blocks
 * must be changed together.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using static FenleRex.WelneLix.Services.Reports.UWReportService;
using System.Data.OleDb;
using System.Runtime.Caching;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// Returns SQL text only; the caller executes it. The WHERE… parameters are SQL fragments
        /// inserted exactly as given, with no quoting. Each must be empty or start with a space and
        /// a connector such as AND. Only Status is quoted by this method.
        /// </summary>
        public string GetMedicalBillingQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode,string WHEREPartner,string WHEREPolicies,string WHEREDateFrom)
        {
            // The aliases in this first block name the result columns. UNION pairs the second
            // block's columns by position, so the column count and order must match exactly in
            // both blocks.
            StringBuilder query = new StringBuilder("  SELECT apbt.PARTNER_BRANCH_NAME branchname, nvl(apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber, nvl(clnt.first_name, '') || ' ' || nvl(clnt.middle_name, '') || ' ' || nvl(clnt.last_name, '') AS MemberName, a.CNIC_NO MemberCNIC, dss.STATUS_DESC MembershipStatus, ");
            // ModeofContribution turns the one-letter payment mode into a label, and any other
            // code shows as '-'. TotalContribution annualizes the modal amount: a monthly 500
            // becomes 500 * 12 = 6000, a quarterly 500 becomes 2000 and a half-yearly 500 becomes
            // 1000. Mode 'A' or any unknown mode keeps the modal value. MedAppAmm falls back to 0
            // when no tariff rate matched.
            query.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution, CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalContribution, riders.SUM_ASSURED Face, ch.AGENT_NAME AgentName, ch.agent_id AgentCode, z.channel_name AgencyName, CTY.CITY_NAME City, uwdtl.DESCRIPTION MedicalReports, nvl(tmeddtl.TEST_RATE, 0) * 1 MedAppAmm, srv.SP_DESC MedBody FROM il_doc_header_t a ");
            // Only the address flagged for correspondence with entry type 'CL' is joined. City is
            // looked up through this row, so City is null when the document has no such address.
            query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (b.ORG_ID=a.ORG_ID and b.BRANCH_ID=a.BRANCH_ID and b.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and b.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and b.TAKAFUL_TYPE=a.TAKAFUL_TYPE and b.DOCUMENT_TYPE=a.DOCUMENT_TYPE and b.RECORD_TYPE=a.RECORD_TYPE and b.DOCUMENT_YEAR=a.DOCUMENT_YEAR and b.ISSUE_COUNT=a.ISSUE_COUNT and b.ENDORSEMENT_NO=a.ENDORSEMENT_NO and b.APPLICATION_ID=a.APPLICATION_ID and b.DOCUMENT_NO=a.DOCUMENT_NO AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' ) ");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID=a.ORG_ID and clnt.BRANCH_ID=a.BRANCH_ID and clnt.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and clnt.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and clnt.TAKAFUL_TYPE=a.TAKAFUL_TYPE and clnt.DOCUMENT_TYPE=a.DOCUMENT_TYPE and clnt.RECORD_TYPE=a.RECORD_TYPE and clnt.DOCUMENT_YEAR=a.DOCUMENT_YEAR and clnt.ISSUE_COUNT=a.ISSUE_COUNT and clnt.ENDORSEMENT_NO=a.ENDORSEMENT_NO and clnt.APPLICATION_ID=a.APPLICATION_ID and clnt.DOCUMENT_NO=a.DOCUMENT_NO AND clnt.CLIENT_CODE = a.CLIENT_CODE) ");
            query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status) ");
            // This is the only inner join. Documents without a riders row drop out, and a document
            // with several rider rows yields one output row per rider, each with that rider's
            // SUM_ASSURED as Face.
            query.Append(" INNER JOIN TK_ILL_DOC_RIDERS riders ON (riders.ORG_ID=a.ORG_ID and riders.BRANCH_ID=a.BRANCH_ID and riders.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and riders.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and riders.TAKAFUL_TYPE=a.TAKAFUL_TYPE and riders.DOCUMENT_TYPE=a.DOCUMENT_TYPE and riders.RECORD_TYPE=a.RECORD_TYPE and riders.DOCUMENT_YEAR=a.DOCUMENT_YEAR and riders.ISSUE_COUNT=a.ISSUE_COUNT and riders.ENDORSEMENT_NO=a.ENDORSEMENT_NO and riders.APPLICATION_ID=a.APPLICATION_ID and riders.DOCUMENT_NO=a.DOCUMENT_NO) ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.CHANNEL_ID = y.CHANNEL_ID) ");
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID) ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_T aapt ON (aapt.ORG_ID = a.ORG_ID AND aapt.AGENT_ID = a.AGENT_ID and aapt.partner_id = a.partner_id ) ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T aapbt ON (aapbt.ORG_ID = aapt.ORG_ID AND aapbt.AGENT_ID = aapt.AGENT_ID AND aapbt.PARTNER_ID = a.PARTNER_ID AND aapbt.BRANCH_ID = a.PARTNER_BRANCH_ID) ");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = aapbt.ORG_ID AND apbt.PARTNER_ID = aapbt.PARTNER_ID AND apbt.PARTNER_BRANCH_ID = aapbt.BRANCH_ID) ");
            query.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID) ");
            query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE) ");
            // Only medical requirement rows with REQ_TYPE_CODE 1 are joined. Each child row in
            // dmdc matches its parent on the full document key plus ITEM_NO and UW_CODE, which
            // gives one output row per test.
            query.Append(" LEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON (dmed.ORG_ID=a.ORG_ID and dmed.BRANCH_ID=a.BRANCH_ID and dmed.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and dmed.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and dmed.TAKAFUL_TYPE=a.TAKAFUL_TYPE and dmed.DOCUMENT_TYPE=a.DOCUMENT_TYPE and dmed.RECORD_TYPE=a.RECORD_TYPE and dmed.DOCUMENT_YEAR=a.DOCUMENT_YEAR and dmed.ISSUE_COUNT=a.ISSUE_COUNT and dmed.ENDORSEMENT_NO=a.ENDORSEMENT_NO and dmed.APPLICATION_ID=a.APPLICATION_ID and dmed.DOCUMENT_NO=a.DOCUMENT_NO AND dmed.REQ_TYPE_CODE = 1 ) ");
            query.Append(" LEFT OUTER JOIN IL_DOC_MED_DTL_CHLD_T dmdc ON (dmed.ORG_ID=dmdc.ORG_ID and dmed.BRANCH_ID=dmdc.BRANCH_ID and dmed.MAIN_PRODUCT_CODE=dmdc.MAIN_PRODUCT_CODE and dmed.SUB_PRODUCT_CODE=dmdc.SUB_PRODUCT_CODE and dmed.TAKAFUL_TYPE=dmdc.TAKAFUL_TYPE and dmed.DOCUMENT_TYPE=dmdc.DOCUMENT_TYPE and dmed.RECORD_TYPE=dmdc.RECORD_TYPE and dmed.DOCUMENT_YEAR=dmdc.DOCUMENT_YEAR and dmed.ISSUE_COUNT=dmdc.ISSUE_COUNT and dmed.ENDORSEMENT_NO=dmdc.ENDORSEMENT_NO and dmed.APPLICATION_ID=dmdc.APPLICATION_ID and dmed.DOCUMENT_NO=dmdc.DOCUMENT_NO AND dmed.ITEM_NO = dmdc.ITEM_NO AND dmed.UW_CODE = dmdc.UW_CODE ) ");
            query.Append(" LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = dmdc.ORG_ID AND uwdtl.REQ_CODE = dmdc.UW_CODE AND uwdtl.REQ_DTL_CODE = dmdc.UW_DTL_CODE ) ");
            query.Append(" LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (srv.ORG_ID = dmed.ORG_ID AND srv.SP_CODE = dmed.SERVICE_PROVIDER) ");
            query.Append(" LEFT OUTER JOIN TARIFF_SETUP_T th ON (th.ORG_ID = srv.ORG_ID AND th.SP_CODE = srv.SP_CODE) ");
            // For each organisation, tariff and provider, keeps only the tariff row with the
            // latest EFFECTIVE_DATE on or before today; TRUNC drops the time part. For example, of
            // one past and one future date only the past row survives, and of two past dates the
            // later wins. Rows sharing that maximum date would all match.
            query.Append(" LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC(sysdate))) the ON (the.ORG_ID = th.ORG_ID AND the.TARIFF_CODE = th.TARIFF_CODE AND the.SP_CODE = srv.SP_CODE AND the.EFFECTIVE_DATE <= TRUNC(sysdate)) ");
            // Rates are found by comparing the requirement's MEDICAL_TEST_CODE, converted to text,
            // with MEDICAL_TEST_NAME. The tariff table must therefore hold the test code in that
            // column for a rate to appear.
            query.Append(" LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (tmeddtl.ORG_ID = the.ORG_ID AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE)) ");
            query.Append(" LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (medhd.ORG_ID = a.ORG_ID AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE) ");
            // This base filter is shared by both halves. It keeps only documents that have a
            // reference key, are not revised, and have an undwt_status in the listed codes. Status
            // 11 and codes above 13 never appear, even if Status asks for them.
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.undwt_status IN (1,2,3,4,5,6,7,8,9,10,12,13)     ");
            // Add additional conditions conditionally
            query.Append(WHEREChannal);
            // These fragments follow the base WHERE directly. An empty fragment adds nothing, and
            // a non-empty one needs its own leading space and AND.
            query.Append(WHEREAgent);
            query.Append(WHERECity);
            query.Append(WHEREState);
            query.Append(WHERECountryCode);
            query.Append(WHEREPolicies);
            query.Append(WHEREDateFrom);
            // "All" skips the status filter. Any other value is compared as a quoted literal with
            // each single quote doubled, so O'X becomes 'O''X'.
            if (Status != "All")
            {
                query.Append("  and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
            }

            // A missing child test row or a null UW_STATUS becomes 'P' and fails the IN test. The
            // outer joins to dmed and dmdc therefore behave like inner joins, and only tests with
            // status Y, N or C are billed.
            query.Append(" AND " + DBSyntax.NVL + "(dmdc.UW_STATUS, 'P') IN ('Y', 'N','C') ");

            // Append the UNION query
            query.Append(" UNION ");
            // The second block repeats the first column for column. UNION also removes duplicate
            // rows, so a test carrying identical values in both table sets is listed once, and so
            // is a row repeated within one block.
            query.Append(" SELECT apbt.PARTNER_BRANCH_NAME branchname, nvl(apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber,");
            query.Append(" nvl(clnt.first_name, '') || ' ' || nvl(clnt.middle_name, '') || ' ' || nvl(clnt.last_name, '') AS MemberName,a.CNIC_NO MemberCNIC, dss.STATUS_DESC MembershipStatus,");
            query.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution, ");
            query.Append(" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalContribution,");
            // These are the same expressions as in the first block. Changing a column in one block
            // and not the other breaks the UNION or shifts values into the wrong columns.
            query.Append(" riders.SUM_ASSURED Face, ch.AGENT_NAME AgentName, ch.agent_id AgentCode, z.channel_name AgencyName, CTY.CITY_NAME City, uwdtl.DESCRIPTION MedicalReports, nvl(tmeddtl.TEST_RATE, 0) * 1 MedAppAmm, srv.SP_DESC MedBody FROM il_doc_header_t a ");
            query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (a.ORG_ID=b.ORG_ID and a.BRANCH_ID=b.BRANCH_ID and a.MAIN_PRODUCT_CODE=b.MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=b.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE=b.TAKAFUL_TYPE and a.DOCUMENT_TYPE=b.DOCUMENT_TYPE and a.RECORD_TYPE=b.RECORD_TYPE and a.DOCUMENT_YEAR=b.DOCUMENT_YEAR and a.ISSUE_COUNT=b.ISSUE_COUNT and a.ENDORSEMENT_NO=b.ENDORSEMENT_NO and a.APPLICATION_ID=b.APPLICATION_ID and a.DOCUMENT_NO=b.DOCUMENT_NO AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID=a.ORG_ID and clnt.BRANCH_ID=a.BRANCH_ID and clnt.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and clnt.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and clnt.TAKAFUL_TYPE=a.TAKAFUL_TYPE and clnt.DOCUMENT_TYPE=a.DOCUMENT_TYPE and clnt.RECORD_TYPE=a.RECORD_TYPE and clnt.DOCUMENT_YEAR=a.DOCUMENT_YEAR and clnt.ISSUE_COUNT=a.ISSUE_COUNT and clnt.ENDORSEMENT_NO=a.ENDORSEMENT_NO and clnt.APPLICATION_ID=a.APPLICATION_ID and clnt.DOCUMENT_NO=a.DOCUMENT_NO AND clnt.CLIENT_CODE = a.CLIENT_CODE)");
            query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            query.Append(" INNER JOIN TK_ILL_DOC_RIDERS riders ON (riders.ORG_ID=a.ORG_ID and riders.BRANCH_ID=a.BRANCH_ID and riders.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and riders.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and riders.TAKAFUL_TYPE=a.TAKAFUL_TYPE and riders.DOCUMENT_TYPE=a.DOCUMENT_TYPE and riders.RECORD_TYPE=a.RECORD_TYPE and riders.DOCUMENT_YEAR=a.DOCUMENT_YEAR and riders.ISSUE_COUNT=a.ISSUE_COUNT and riders.ENDORSEMENT_NO=a.ENDORSEMENT_NO and riders.APPLICATION_ID=a.APPLICATION_ID and riders.DOCUMENT_NO=a.DOCUMENT_NO)");
            query.Append(" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.CHANNEL_ID = y.CHANNEL_ID)");
            // Unlike the first block, this join also requires y.CHANNEL_ID = z.CHANNEL_ID.
            // AgencyName is filled here only when AM_AGENT_CHANNEL_T has a row for the document's
            // agent and channel.
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID AND y.CHANNEL_ID = z.CHANNEL_ID)");
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_T aapt ON (aapt.ORG_ID = a.ORG_ID AND aapt.AGENT_ID = a.AGENT_ID and aapt.partner_id = a.partner_id )");
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T aapbt ON (aapbt.ORG_ID = aapt.ORG_ID AND aapbt.AGENT_ID = aapt.AGENT_ID AND aapbt.PARTNER_ID = a.PARTNER_ID AND aapbt.BRANCH_ID = a.PARTNER_BRANCH_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = aapbt.ORG_ID AND apbt.PARTNER_ID = aapbt.PARTNER_ID AND apbt.PARTNER_BRANCH_ID = aapbt.BRANCH_ID)");
            query.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            // This block reads IL_DOC_MED_DTL_UNDWT_T and IL_DOC_MED_DTL_CHLD_UND_T in place of
            // the first block's medical tables. It uses the same REQ_TYPE_CODE 1 condition and the
            // same key matching.
            query.Append(" LEFT OUTER JOIN IL_DOC_MED_DTL_UNDWT_T dmed ON (dmed.ORG_ID=a.ORG_ID and dmed.BRANCH_ID=a.BRANCH_ID and dmed.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and dmed.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and dmed.TAKAFUL_TYPE=a.TAKAFUL_TYPE and dmed.DOCUMENT_TYPE=a.DOCUMENT_TYPE and dmed.RECORD_TYPE=a.RECORD_TYPE and dmed.DOCUMENT_YEAR=a.DOCUMENT_YEAR and dmed.ISSUE_COUNT=a.ISSUE_COUNT and dmed.ENDORSEMENT_NO=a.ENDORSEMENT_NO and dmed.APPLICATION_ID=a.APPLICATION_ID and dmed.DOCUMENT_NO=a.DOCUMENT_NO AND dmed.REQ_TYPE_CODE = 1 ) ");
            query.Append(" LEFT OUTER JOIN IL_DOC_MED_DTL_CHLD_UND_T dmdc ON (dmed.ORG_ID=dmdc.ORG_ID and dmed.BRANCH_ID=dmdc.BRANCH_ID and dmed.MAIN_PRODUCT_CODE=dmdc.MAIN_PRODUCT_CODE and dmed.SUB_PRODUCT_CODE=dmdc.SUB_PRODUCT_CODE and dmed.TAKAFUL_TYPE=dmdc.TAKAFUL_TYPE and dmed.DOCUMENT_TYPE=dmdc.DOCUMENT_TYPE and dmed.RECORD_TYPE=dmdc.RECORD_TYPE and dmed.DOCUMENT_YEAR=dmdc.DOCUMENT_YEAR and dmed.ISSUE_COUNT=dmdc.ISSUE_COUNT and dmed.ENDORSEMENT_NO=dmdc.ENDORSEMENT_NO and dmed.APPLICATION_ID=dmdc.APPLICATION_ID and dmed.DOCUMENT_NO=dmdc.DOCUMENT_NO AND dmed.ITEM_NO = dmdc.ITEM_NO AND dmed.UW_CODE = dmdc.UW_CODE ) ");
            query.Append(" LEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = dmdc.ORG_ID AND uwdtl.REQ_CODE = dmdc.UW_CODE AND uwdtl.REQ_DTL_CODE = dmdc.UW_DTL_CODE ) ");
            query.Append(" LEFT OUTER JOIN GLAS_SERVICE_PROVIDER_T srv ON (srv.ORG_ID = dmed.ORG_ID AND srv.SP_CODE = dmed.SERVICE_PROVIDER)");
            query.Append(" LEFT OUTER JOIN TARIFF_SETUP_T th ON (th.ORG_ID = srv.ORG_ID AND th.SP_CODE = srv.SP_CODE)");
            query.Append(" LEFT OUTER JOIN (SELECT e.* FROM TARIFF_EFFECTIVE_DATE_T e WHERE e.EFFECTIVE_DATE = (SELECT MAX(x.EFFECTIVE_DATE) FROM TARIFF_EFFECTIVE_DATE_T x WHERE x.ORG_ID = e.ORG_ID AND x.TARIFF_CODE = e.TARIFF_CODE AND x.SP_CODE = e.SP_CODE AND x.EFFECTIVE_DATE <= TRUNC(sysdate))) the ON (the.ORG_ID = th.ORG_ID AND the.TARIFF_CODE = th.TARIFF_CODE AND the.SP_CODE = srv.SP_CODE AND the.EFFECTIVE_DATE <= TRUNC(sysdate))");
            query.Append(" LEFT OUTER JOIN MEDICAL_TEST_TARIFF_T tmeddtl ON (tmeddtl.ORG_ID = the.ORG_ID AND tmeddtl.EFFECTIVE_DATE_CODE = the.EFFECTIVE_DATE_CODE AND tmeddtl.MEDICAL_TEST_NAME = to_char(uwdtl.MEDICAL_TEST_CODE))");
            query.Append(" LEFT OUTER JOIN IL_MEDICAL_TEST_SETUP_T medhd ON (medhd.ORG_ID = a.ORG_ID AND to_char(medhd.MEDICAL_TEST_CODE) = uwdtl.MEDICAL_TEST_CODE)");
            // Same base filter as the first block, so both halves of the UNION cover the same set
            // of documents.
            query.Append(" WHERE  a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.undwt_status IN (1,2,3,4,5,6,7,8,9,10,12,13)    ");

            // Add additional conditions conditionally
            query.Append(WHEREChannal);
            // The same fragment strings are appended a second time so the filters apply to both
            // halves. Any alias a fragment uses must exist in both blocks, for example a, b, ch or
            // CTY.
            query.Append(WHEREAgent);
            query.Append(WHERECity);
            query.Append(WHEREState);
            query.Append(WHERECountryCode);
            query.Append(WHEREPolicies);
            query.Append(WHEREDateFrom);

            // Here the UW_STATUS test comes before the Status filter, the reverse of the first
            // block. Both are joined with AND, so the order does not change the result.
            query.Append(" AND " + DBSyntax.NVL + "(dmdc.UW_STATUS, 'P') IN ('Y', 'N','C') ");
            // Filter based on the 'Status' parameter
            if (Status != "All")
            {
                query.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
            }
            // The text ends with the second block's filters and has no ORDER BY, so the database
            // decides the row order.
            return query.ToString();
        }
    }

}
