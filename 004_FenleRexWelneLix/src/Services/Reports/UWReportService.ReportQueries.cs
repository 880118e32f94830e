/*
 * Builds the SQL for three membership listings (AML risk, lapsed status and posted deposits) from
 * one shared column list and one shared set of outer joins around header alias a. Each public
 * method writes SELECT, the shared columns, a comma and its own columns, then FROM plus any inner
 * join that decides which rows exist. After that come the shared joins, fixed base conditions, the
 * caller's raw WHERE fragments, StatusFilter, and an ORDER BY on membership number. The helpers
 * only return strings and keep no state.
 */
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// The joins shared by the membership listings below: owner/payer and member, correspondence
        /// address and its city, channel, agent, partner branch and region, on the header alias a.
        /// </summary>
        private static string MembershipJoins()
        {
            StringBuilder joins = new StringBuilder();
            // Uses the 'CL' client when PAYER_SAME_TAG is 'Y' and the 'PY' row otherwise. A NULL
            // tag counts as 'N' and so selects 'PY', whereas the surrender query treats NULL as
            // 'Y'.
            joins.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("ow", "a") + " AND ow.ENTRY_TYPE = CASE " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'N') WHEN 'Y' THEN 'CL' ELSE 'PY' END)");
            // clnt is the member's 'CL' row, and OwnerName falls back to it when no owner row
            // joins.
            joins.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = 'CL')");
            joins.Append(" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "b") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL')");
            joins.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = b.COUNTRY_CODE AND CTY.STATE_CODE = b.STATE_CODE AND CTY.CITY_CODE = b.CITY_CODE)");
            joins.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.UNDWT_STATUS)");
            joins.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.ORG_ID = z.ORG_ID AND a.CHANNEL_ID = z.CHANNEL_ID)");
            joins.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            // Branch comes from the header's own partner branch ids, and region only through that
            // branch row.
            joins.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.PARTNER_ID = a.PARTNER_ID AND apbt.PARTNER_BRANCH_ID = a.PARTNER_BRANCH_ID)");
            joins.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T rn ON (apbt.ORG_ID = rn.ORG_ID AND apbt.PARTNER_ID = rn.PARTNER_ID AND apbt.GROUP_ID = rn.PARTNER_GROUP_ID AND apbt.REGION_ID = rn.PARTNER_REGION_ID)");
            return joins.ToString();
        }

        /// <summary>
        /// The membership columns shared by the listings below.
        /// </summary>
        private static string MembershipColumns()
        {
            // The string begins with a space and has no trailing comma. Callers therefore place it
            // right after SELECT and append "," before their own columns.
            return " a.master_ref_no MembershipNumber, a.CNIC_NO MemberCNIC, " + DBSyntax.NVL + "(clnt.client_desc, '') MemberName, "
                + DBSyntax.NVL + "(ow.client_desc, clnt.client_desc) OwnerName, dss.STATUS_DESC MembershipStatus,"
                + " TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ISSUE_DATE, TO_CHAR(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') RiskCommencementDate,"
                + " CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,"
                + " z.channel_name AgencyName, ch.agent_code AgentCode, apbt.PARTNER_BRANCH_NAME branchname, rn.PARTNER_REGION_NAME Region, CTY.CITY_NAME City";
        }

        /// <summary>
        /// Returns a single space, meaning no condition, for null, empty or "All". Any other value
        /// becomes an AND equality on the current status, passed through EscapeSqlLiteral. Callers
        /// append it after their fragments.
        /// </summary>
        private static string StatusFilter(string Status)
        {
            if (string.IsNullOrEmpty(Status) || Status == "All")
                return " ";
            return " AND a.undwt_status = '" + EscapeSqlLiteral(Status) + "'";
        }

        /// <summary>
        /// AML report: issued memberships with their AML risk profile and its comments, filtered by
        /// the report's channel, agent, place, reference and issue-date conditions and by status.
        /// </summary>
        public string GetAMLReportQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT");
            query.Append(MembershipColumns()).Append(",");
            // Maps the five risk-profile codes to labels; any other code, NULL included, shows
            // '-'.
            query.Append(" CASE WHEN a.RISK_PROFILE = 'L' THEN 'Low' WHEN a.RISK_PROFILE = 'ML' THEN 'Medium Low' WHEN a.RISK_PROFILE = 'M' THEN 'Medium' WHEN a.RISK_PROFILE = 'MH' THEN 'Medium High' WHEN a.RISK_PROFILE = 'H' THEN 'High' ELSE '-' END AS RISK_PROFILE,");
            query.Append(" a.RISK_PROFILE_COMMENTS, a.BASIC_CONTRIBUTION_MODAL BasicContribution, a.TOTAL_CONTRIBUTION_MODAL TotalContribution");
            query.Append(" FROM il_doc_header_t a");
            query.Append(MembershipJoins());
            // Lists only base 'P' documents that have a reference key; REVISED_TAG is not tested
            // in these listings.
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.ENDORSEMENT_NO = 0 AND a.DOCUMENT_TYPE = 'P'");
            // The fragments go in this fixed order, so each must be empty or begin with AND and
            // use the aliases joined above.
            query.Append(WHEREChannal).Append(WHEREAgent).Append(WHERECity).Append(WHEREState).Append(WHERECountryCode).Append(WHEREPartner).Append(WHEREDateFrom);
            query.Append(StatusFilter(Status));
            query.Append(" ORDER BY a.master_ref_no ");
            return query.ToString();
        }

        /// <summary>
        /// Lapsed, ANF and paid-up memberships (statuses 17 to 21), with the date they took that
        /// status (their latest history row for it), the contribution paid so far and the first unpaid
        /// due date; WHEREStatusDate filters on that status date (alias idht).
        /// </summary>
        public string GetLapsedDataQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREStatusDate)
        {
            StringBuilder query = new StringBuilder(" SELECT");
            query.Append(MembershipColumns()).Append(",");
            query.Append(" TO_CHAR(idht.STATUS_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') Lapsed, A.POLICY_TERM DataColumn6, A.PAYMENT_TERM DataColumn9,");
            query.Append(" a.BASIC_CONTRIBUTION_MODAL BasicContribution, a.TOPUP_AMOUNT TopUpContribution,");
            // Annualised as in the other reports: a monthly modal total of 500 gives 6,000, and
            // modes other than M, Q and H pass through unchanged.
            query.Append(" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalAnnualContribution,");
            query.Append(" (SELECT SUM(i.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T i WHERE " + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + " AND " + DBSyntax.NVL + "(i.POSTING_TAG, 'N') = 'Y') TotalPaidContribution,");
            // The earliest unposted instalment's due date, with a NULL tag counted as unposted;
            // NULL when every instalment is posted.
            query.Append(" (SELECT TO_CHAR(MIN(i.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') FROM IL_DOC_INSTALLMENTS_ALLOC_T i WHERE " + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + " AND " + DBSyntax.NVL + "(i.POSTING_TAG, 'N') <> 'Y') DUE_DATE");
            query.Append(" FROM il_doc_header_t a");
            // The inner join keeps only memberships that have a history row for their current
            // status.
            query.Append(" INNER JOIN IL_DOC_HISTORY_T idht ON (" + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE = a.UNDWT_STATUS");
            // Without the SERIAL_NO match, a membership that took the same status twice would be
            // listed twice. The highest serial number is taken as the latest entry.
            query.Append(" AND idht.SERIAL_NO = (SELECT MAX(h.SERIAL_NO) FROM IL_DOC_HISTORY_T h WHERE " + DocHeaderUtilityILAS.GetRelationWhere("h", "a") + " AND h.STATUS_CODE = a.UNDWT_STATUS))");
            query.Append(MembershipJoins());
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.ENDORSEMENT_NO = 0 AND a.DOCUMENT_TYPE = 'P' AND a.UNDWT_STATUS IN (17,18,19,20,21)");
            query.Append(WHEREChannal).Append(WHEREAgent).Append(WHERECity).Append(WHEREState).Append(WHERECountryCode).Append(WHEREPartner).Append(WHEREStatusDate);
            // The status filter can only narrow the result within 17 to 21, because the IN list
            // above stays in force.
            query.Append(StatusFilter(Status));
            query.Append(" ORDER BY a.master_ref_no ");
            return query.ToString();
        }

        /// <summary>
        /// Deposit listing: each posted (deposited) instalment of the memberships, with its due date
        /// and basic and total contribution, filtered like the other listings.
        /// </summary>
        public string GetDepositListingQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT");
            query.Append(MembershipColumns()).Append(",");
            query.Append(" TO_CHAR(i.DUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') DUE_DATE, i.BASIC_CONTRIBUTION_MODAL BasicContribution, i.TOTAL_CONTRIBUTION_MODAL TotalContribution");
            query.Append(" FROM il_doc_header_t a");
            // Produces one row per posted instalment. Memberships with no posted instalment drop
            // out, and a NULL POSTING_TAG counts as unposted.
            query.Append(" INNER JOIN IL_DOC_INSTALLMENTS_ALLOC_T i ON (" + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + " AND " + DBSyntax.NVL + "(i.POSTING_TAG, 'N') = 'Y')");
            query.Append(MembershipJoins());
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND a.ENDORSEMENT_NO = 0 AND a.DOCUMENT_TYPE = 'P'");
            query.Append(WHEREChannal).Append(WHEREAgent).Append(WHERECity).Append(WHEREState).Append(WHERECountryCode).Append(WHEREPartner).Append(WHEREDateFrom);
            query.Append(StatusFilter(Status));
            // Sorting by membership and then due date keeps each membership's deposits together
            // and in due-date order.
            query.Append(" ORDER BY a.master_ref_no, i.DUE_DATE ");
            return query.ToString();
        }
    }
}
