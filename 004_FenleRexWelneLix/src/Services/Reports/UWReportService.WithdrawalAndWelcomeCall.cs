/*
 * Builds two Oracle SQL SELECT statements as strings for underwriting reports and returns them for
 * the caller to run. The first lists posted, uncancelled partial withdrawal settlements with
 * membership, owner, contribution and cash value details. The second lists either welcome call or
 * renewal due memberships with rider, contact and overdue installment details. Both assemble the
 * SQL in a StringBuilder in clause order, mixing fixed text with DBSyntax pieces, the
 * DateFormats.DD_MON_YYYY_DASH mask and join conditions from
 * DocHeaderUtilityILAS.GetRelationWhere. Only the status and date values pass through
 * EscapeSqlLiteral; the WHERE fragments that reach the SQL are appended as given, so each must be
 * empty or a complete condition starting with AND.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// DateFrom and DateTo must be text matching DateFormats.DD_MON_YYYY_DASH, because each is
        /// placed inside TO_DATE with that same mask.
        /// </summary>
        public string GetPartialWithdrawlReportQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent,
            string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner,
            string WHEREPolicies, string WHEREStatus, string DateFrom, string DateTo)
        {

            // An empty or null DateTo makes the upper bound the current database date from
            // DBSyntax.GetSysdateSyntax, so the range runs up to today; a given DateTo is escaped
            // and wrapped in TO_DATE with the shared mask.
            var DateToo = (!string.IsNullOrEmpty(DateTo)) ? "TO_DATE('" + EscapeSqlLiteral(DateTo) + "' ,'" + DateFormats.DD_MON_YYYY_DASH + "')" : DBSyntax.GetSysdateSyntax() ?? "";

            // The aliases fix the result column names. Every to_char and TO_CHAR here uses the
            // DD_MON_YYYY_DASH mask, and the same text must reappear in the GROUP BY, because
            // Oracle accepts only select expressions that are grouped or aggregated.
            System.Text.StringBuilder query = new System.Text.StringBuilder(
               @" SELECT DISTINCT SETT.SETT_NO settlement_number,"
             + @"SETT_T.TYPE_DESCRIPTION settlement_type, "
             + @" to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')  AS settlement_date, "
             + @"rn.PARTNER_REGION_NAME Region, "
             + @"apbt.PARTNER_BRANCH_NAME branchname, "
             + @"ch.agent_code DataColumn11, "
             + @"a.master_ref_no MembershipNumber, "
             + DBSyntax.NVL + "(clt_OW.CLIENT_DESC, '') AS OwnerName, " + DBSyntax.NVL + "(clnt.CLIENT_DESC, '') InsuredPerson, "
             + @"ow.CNIC_NO  MemberCNIC, "
             + @"TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate, "
             + @"dss.STATUS_DESC MembershipStatus,");

            // TotalContribution is a correlated subquery that sums modal basic contribution over
            // installments whose POSTING_TAG is 'Y'; NVL turns a null tag into 'N', so unflagged
            // installments are left out. SUM(ts.TOPUP_AMOUNT) is the only aggregate here and is
            // what forces the GROUP BY below: top-up rows with the same date are summed into one
            // row, while different top-up dates give separate rows for the same settlement.
            query.Append(
                  @" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,"
               +" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE "+ DocHeaderUtilityILAS.GetRelationWhere("inst", "a") +" AND "+DBSyntax.NVL+"(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, "
               + "a.BASIC_CONTRIBUTION_MODAL BasicContribution, "
               + "sett.SETT_AMOUNT AS PartialWithdrawlAmm, "
               + "sett.SURRENDER_PROCESSING_FEE SurrenderProcessingFees, "
               + "sett.ZAKAT_CHARGES ZakatCharges, "
               + "sett.SURRENDER_CHARGES SurrenderCharges, "
               + "sett.NET_SETTLEMENT_AMOUNT NetSettlementAmount, "
               + "cty.city_name City, "
               + "to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS PartialWithdrawlDate, "
               + "z.channel_name AgencyName, "
               + "CASE "
               + " WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END Basicortopup, "
               + " SUM(ts.TOPUP_AMOUNT) topupamm, "
               + "to_char(ts.TOPUP_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') topupIssueDate,");

            // Both cash values come from get_policy_cashvalue_f as of the truncated current date,
            // not the settlement date, so rerunning the report later can change them; the third
            // argument, 1 or 2, is what separates the columns the aliases call regular and topup.
            query.Append(
                @" get_policy_cashvalue_f(a.ORG_ID, a.master_ref_no, 1, TRUNC(" + DBSyntax.GetSysdateSyntax() + ")) cash_value_regular, "
               + "get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,2,TRUNC ("+DBSyntax.GetSysdateSyntax()+" )) cash_value_topup "
               + "FROM IL_DOC_SETTLEMENT_HD_T sett");
            // The settlement is the driving table. The header a joins on ORG_ID, BRANCH_ID and
            // PMD_REF_NO_KEY, and the other document tables join to a through GetRelationWhere.
            // These are outer joins, but the WHERE clause tests a and sett_t columns, so
            // settlements with no matching header or settlement type are dropped. The owner row is
            // entry type CL when PAYER_SAME_TAG is null or 'Y', and PY otherwise. A null
            // CANCEL_FLAG counts as not cancelled.
            query.Append(
                @" LEFT OUTER JOIN il_doc_header_t a ON (a.ORG_ID = sett.ORG_ID AND a.BRANCH_ID = sett.BRANCH_ID "
              + "AND a.DOC_REFERENCE_KEY = sett.PMD_REF_NO_KEY)"
              + " LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (" + DocHeaderUtilityILAS.GetRelationWhere("ts", "a") + ")"
              + " LEFT OUTER JOIN IL_DOC_CLIENT_T clt_ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("clt_ow", "a") + " AND clt_ow.CLIENT_CODE = a.CLIENT_CODE "
              + "AND clt_ow.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )"
              + " LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("ow", "a") + " AND OW.CLIENT_CODE = clt_ow.CLIENT_CODE)"
              + " LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("b", "a") + " AND b.CLIENT_CODE = a.CLIENT_CODE AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )"
              + " LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)"
              + " LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = a.CLIENT_CODE)"
              + " LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)"
              + " LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)"
              + " LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)"
              + " LEFT OUTER JOIN IL_SETTLEMENT_TYPE_SETUP_T sett_t ON (sett.ORG_ID = sett_t.ORG_ID and sett.SETT_TYPE = sett_t.TYPE_CODE)"
              + " LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)"
              + " LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)"
              + " WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND (sett_t.TYPE_CODE = 5 or sett_t.TYPE_CODE = 6) AND sett.POST_FLAG = 'Y' AND sett.process_tag = 'Y' AND " + DBSyntax.NVL + "(sett.CANCEL_FLAG,'N') <> 'Y' AND a.ENDORSEMENT_NO=0 AND a.undwt_status IN ('8','14','15','16') ");

            // WHEREPolicies lands right after the last fixed condition, so it must be empty or
            // begin with AND.
            query.Append(WHEREPolicies);
            // TRUNC strips the time part, so a settlement made at any hour on the last day still
            // falls inside BETWEEN, which includes both ends.
            query.Append(
                 " AND TRUNC(sett.SETT_DATE) BETWEEN TO_DATE('" + EscapeSqlLiteral(DateFrom) + "' ,'" + DateFormats.DD_MON_YYYY_DASH + "') " +
                "AND " + DateToo + "");
            // The comparison is exact and case-sensitive. Only the text All skips the filter; any
            // other value, including all in lower case, is matched against undwt_status as a
            // quoted literal.
            if (Status != "All")
            {
                query.Append("  and a.undwt_status = '" + EscapeSqlLiteral(Status) + "'");
            }

            // WHERECity must also be empty or start with AND, and it has to come before GROUP BY.
            query.Append(WHERECity);
            // Every non-aggregate select expression must appear here with the same text, including
            // the CASE expressions and the date masks, so adding or changing a column above means
            // changing it here too. The document key columns of a are grouped as well, which keeps
            // rows from different documents apart even when all the shown values match.
            query.Append(
                "  GROUP BY sett.POST_FLAG, sett.process_tag, sett.CANCEL_FLAG, "
               + "SETT.SETT_NO, SETT_T.TYPE_DESCRIPTION, to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), "
               + "rn.PARTNER_REGION_NAME, apbt.PARTNER_BRANCH_NAME, ch.agent_code, "
               + "a.master_ref_no, nvl(clt_OW.CLIENT_DESC, ''), nvl(clnt.CLIENT_DESC, ''), ow.CNIC_NO, "
               + "TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), dss.STATUS_DESC,"
               + " CASE"
               + " WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END,"
               + " a.BASIC_CONTRIBUTION_MODAL, sett.SETT_AMOUNT, sett.SURRENDER_PROCESSING_FEE,"
               + " sett.ZAKAT_CHARGES, sett.SURRENDER_CHARGES, sett.NET_SETTLEMENT_AMOUNT, cty.city_name,"
               + "to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), z.channel_name,"
               + " CASE"
               + " WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END, "
               + "to_char(ts.TOPUP_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "'), a.ORG_ID,"
               + " a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE," +
               " a.DOCUMENT_TYPE, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.DOCUMENT_NO");

            // SETT_NO is in the select list, so ordering by it works together with DISTINCT.
            query.Append("  ORDER BY sett.SETT_NO");
            return query.ToString();
        }
        /// <summary>
        /// Returns the welcome call query when ReportParam is "WC" and the renewal due query when
        /// it is "RDR". Only these two values add the MembershipStatus column and a WHERE clause,
        /// so any other value gives a query with neither.
        /// </summary>
        public string GetWelcomeCallRenewalReportQuery(string ReportParam, string query_UAL, string Status, string WHEREChannal, string WHEREAgent,
            string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner,
            string WHEREPolicies, string WHEREStatus, string WHEREDateFrom)
        {

            // The riders CTE collapses each document's rider rows into one row keyed by the full
            // twelve-column document key, which the main query outer joins as R. Riders are inner
            // joined to SPBM and filtered on MAPPING_TYPE 'R', so only documents with at least one
            // mapped rider appear in the CTE. All other documents get null rider columns in the
            // main query.
            System.Text.StringBuilder query = new System.Text.StringBuilder(
                "  WITH riders AS " +
                " ( SELECT riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE , riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO,");

            // All four lists are ordered by BENEFIT_CODE, so the nth entry of RiderTerm,
            // RiderDesc, RiderContribution and Face belongs to the same rider.
            query.Append(
                " LISTAGG(riders.RIDER_TERM, ', ') WITHIN GROUP (ORDER BY riders.BENEFIT_CODE) RiderTerm, LISTAGG(gbst.BENEFIT_DESC, ', ') WITHIN GROUP (ORDER BY riders.BENEFIT_CODE) RiderDesc,");

            // TO_CHAR with the grouping mask pads the number on the left and REPLACE removes those
            // spaces, so 1500000 becomes 1,500,000; a value too large for the mask comes out as #
            // signs. Because the amounts themselves contain commas, these two lists are joined
            // with a comma and two spaces rather than the comma and one space used for terms and
            // descriptions.
            query.Append(
                 " LISTAGG( REPLACE(TO_CHAR(riders.CONTRIBUTION_MODAL, '999,999,999,999'), ' ', ''), ',  ') WITHIN GROUP (ORDER BY riders.BENEFIT_CODE) RiderContribution,"
                + " LISTAGG( REPLACE(TO_CHAR(riders.SUM_ASSURED, '999,999,999,999'), ' ', ''), ',  ') WITHIN GROUP (ORDER BY riders.BENEFIT_CODE) Face FROM IL_DOC_HEADER_T a"
                + " LEFT OUTER JOIN TK_ILL_DOC_RIDERS riders ON"
                + " ( a.ORG_ID = riders.ORG_ID AND a.BRANCH_ID = riders.BRANCH_ID AND a.MAIN_PRODUCT_CODE = riders.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = riders.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = riders.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = riders.DOCUMENT_TYPE "
                + "AND a.RECORD_TYPE = riders.RECORD_TYPE AND a.DOCUMENT_YEAR = riders.DOCUMENT_YEAR AND a.ISSUE_COUNT = riders.ISSUE_COUNT AND a.ENDORSEMENT_NO = riders.ENDORSEMENT_NO AND a.APPLICATION_ID = riders.APPLICATION_ID AND a.DOCUMENT_NO = riders.DOCUMENT_NO )"
                + " LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON riders.ORG_ID = gbst.ORG_ID AND riders.BENEFIT_CODE = gbst.BENEFIT_CODE AND riders.APPLICATION_ID = gbst.APPLICATION_ID"
                + " INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON (riders.ORG_ID = SPBM.ORG_ID AND riders.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND riders.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND riders.BENEFIT_CODE = SPBM.BENEFIT_CODE) WHERE SPBM.MAPPING_TYPE = 'R'"
                + " GROUP BY riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE , riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO )");
            // MemberName joins first, middle and last names with single spaces, so a missing
            // middle name leaves two spaces between the first and last names. Total_Paid_Amount
            // sums allocation rows of type 1 for the same document key and is null when there are
            // none.
            query.Append(
                 " SELECT DISTINCT a.master_ref_no MembershipNumber,"
                + DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name, '') AS MemberName, "
                + " to_char(clntd.dob,'" + DateFormats.DD_MON_YYYY_DASH + "') DOB, a.CNIC_NO MemberCNIC, a.basic_contribution_modal BasicContribution,"
                + " (SELECT SUM(Y.AMOUNT) FROM IL_DOC_ALLOCATIONHD_T Y WHERE "
                + " Y.ORG_ID = a.ORG_ID AND Y.BRANCH_ID = a.BRANCH_ID AND Y.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE "
                + " AND Y.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND Y.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND Y.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND Y.RECORD_TYPE = a.RECORD_TYPE AND Y.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND Y.ISSUE_COUNT = a.ISSUE_COUNT AND Y.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND Y.APPLICATION_ID = a.APPLICATION_ID AND Y.DOCUMENT_NO = a.DOCUMENT_NO"
                + " AND Y.ALLOCATION_TYPE=1) Total_Paid_Amount, a.SUM_COVERED DataColumn3,"
                );

            // Welcome call rows with undwt_status 1 or 9 show a fixed label instead of the status
            // description; every other status shows dss.STATUS_DESC.
            if (ReportParam == "WC")
            {
                query.Append(" CASE WHEN a.undwt_status = '1' OR a.undwt_status = '9' THEN 'Submitted To Underwriter' ELSE dss.STATUS_DESC END AS MembershipStatus, ");
            }
            if (ReportParam == "RDR")
            {
                query.Append(" dss.STATUS_DESC MembershipStatus, ");
            }

            // DueDate is the earliest due date among installments that are unposted, unwaived and
            // due on or before today; DueDateInstallments counts those same installments. The
            // outer join to i applies the same filter and can give one row per such installment,
            // but no i column is selected, so DISTINCT folds them back to one row per member. The
            // address join is inner, so documents with no correspondence address are left out.
            query.Append(
                " to_char(e.WHATSAPP_NO) Contact1, to_char(e.PHONE1) Contact2, to_char(e.MOBILE_PHONE) Contact3,"
                + " CASE WHEN ad.current_address = 'N' THEN ad.current_address_desc ELSE ad.address_description END AS Address_Desc, sps.DESCRIPTION subproductname, sps.DESCRIPTION planname,"
                + " CASE "
                + " WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,"
                + " A.POLICY_TERM MembershipTerm, A.PAYMENT_TERM ContributionTerm, "
                + " e.EMAIL Email, RiderContribution, Face, RiderTerm, RiderDesc, to_char(a.ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') IssueDate, TO_CHAR(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') CommDate,"
                + " ( SELECT TO_CHAR(min(i.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') FROM "
                + " IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID=a.ORG_ID and i.BRANCH_ID=a.BRANCH_ID and i.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and i.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE "
                + " and i.TAKAFUL_TYPE=a.TAKAFUL_TYPE and i.DOCUMENT_TYPE=a.DOCUMENT_TYPE and i.RECORD_TYPE=a.RECORD_TYPE and i.DOCUMENT_YEAR=a.DOCUMENT_YEAR "
                + " and i.ISSUE_COUNT=a.ISSUE_COUNT and i.ENDORSEMENT_NO=a.ENDORSEMENT_NO and i.APPLICATION_ID=a.APPLICATION_ID and i.DOCUMENT_NO=a.DOCUMENT_NO "
                + " AND " + DBSyntax.NVL + "(i.POSTING_TAG, 'N') <> 'Y' AND trunc(i.due_date) <= trunc(SYSDATE) AND NVL(i.waived_tag, 'N') <> 'Y' ) DueDate, "
                + " ( SELECT count(*) DueDateInstallments FROM "
                + " IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID=a.ORG_ID and i.BRANCH_ID=a.BRANCH_ID and i.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and i.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE "
                + " and i.TAKAFUL_TYPE=a.TAKAFUL_TYPE and i.DOCUMENT_TYPE=a.DOCUMENT_TYPE and i.RECORD_TYPE=a.RECORD_TYPE and i.DOCUMENT_YEAR=a.DOCUMENT_YEAR"
                + " and i.ISSUE_COUNT=a.ISSUE_COUNT and i.ENDORSEMENT_NO=a.ENDORSEMENT_NO and i.APPLICATION_ID=a.APPLICATION_ID and i.DOCUMENT_NO=a.DOCUMENT_NO "
                + " AND " + DBSyntax.NVL + "(i.POSTING_TAG, 'N') <> 'Y' AND trunc(i.due_date) <= trunc(SYSDATE) AND NVL(i.waived_tag, 'N') <> 'Y') DueDateInstallments FROM il_doc_header_t a"
                + " LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T i ON"
                + " (i.ORG_ID = a.ORG_ID AND i.BRANCH_ID = a.BRANCH_ID AND i.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND i.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = a.DOCUMENT_TYPE"
                + " AND i.RECORD_TYPE = a.RECORD_TYPE AND i.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND i.ISSUE_COUNT = a.ISSUE_COUNT AND i.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND i.APPLICATION_ID = a.APPLICATION_ID AND i.DOCUMENT_NO = a.DOCUMENT_NO AND nvl(i.POSTING_TAG, 'N') <> 'Y' AND trunc(i.due_date) <= trunc(SYSDATE) AND NVL(i.waived_tag, 'N') <> 'Y') "
                + " LEFT OUTER JOIN riders R ON"
                + " (R.ORG_ID = a.ORG_ID AND R.BRANCH_ID = a.BRANCH_ID AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE"
                + " AND R.RECORD_TYPE = a.RECORD_TYPE AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND R.ISSUE_COUNT = a.ISSUE_COUNT AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND R.APPLICATION_ID = a.APPLICATION_ID AND R.DOCUMENT_NO = a.DOCUMENT_NO ) "
                + " LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = 'CL' )"
            + " LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T clntD ON (" + DocHeaderUtilityILAS.GetRelationWhere("clntD", "a") + " AND clntD.CLIENT_CODE = clnt.CLIENT_CODE )	"
            + " INNER JOIN IL_DOC_ADDRESS_T ad ON (" + DocHeaderUtilityILAS.GetRelationWhere("clntD", "ad") + " AND ad.CLIENT_CODE = clntD.CLIENT_CODE AND ad.CORRESPONDENCE_TAG ='Y')"
            + " LEFT OUTER JOIN il_doc_contact_t e ON (" + DocHeaderUtilityILAS.GetRelationWhere("e", "clntD") + " AND e.client_code = clntD.client_code)" +
                " LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status) "
                + " LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sps ON (sps.ORG_ID = a.ORG_ID	AND sps.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND sps.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");

            // The welcome call filter keeps unrevised, unposted, unconverted documents of type 'Q'
            // on endorsement 0 that are submitted, not approved, not cancelled and not in statuses
            // 2, 4 or 7. WHEREDateFrom is spliced into the middle of this clause, so it must be
            // empty or begin with AND.
            if (ReportParam == "WC")
            {
                query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL"
                + " AND a.REVISED_TAG IS NULL AND " + DBSyntax.NVL + "(a.POLICY_POSTED, 'N') <> 'Y' AND a.convert_tag IS NULL AND a.document_type = 'Q' AND a.PROPOSAL_APPROVED_BY IS NULL AND a.undwt_status NOT IN('2', '4', '7') AND a.ENDORSEMENT_NO = 0 " + WHEREDateFrom
                + " AND " + DBSyntax.NVL + "(a.SUBMIT_TAG, 'N') = 'Y' AND " + DBSyntax.NVL + "(a.CANCEL_TAG,0) <> 'Y' ");

                // The same exact, case-sensitive All check as in the withdrawal query.
                if (Status != "All")
                {
                    query.Append("  and a.undwt_status = '" + EscapeSqlLiteral(Status) + "'");
                }
            }
            if (ReportParam == "RDR")
            {
                // Requiring i.due_date means only documents with at least one overdue, unposted,
                // unwaived installment survive the outer join to i. WHEREDateFrom again must be
                // empty or begin with AND.
                query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND i.due_date IS NOT NULL"
                + " AND a.REVISED_TAG IS NULL AND " + DBSyntax.NVL + "(a.POLICY_POSTED, 'N') <> 'Y' AND a.convert_tag IS NULL AND a.ENDORSEMENT_NO = 0 " + WHEREDateFrom
                + " AND a.undwt_status IN (8,14,15,16,17,18,19,20,21,23) ");

                if (Status != "All")
                {
                    query.Append(" and a.undwt_status = '" + EscapeSqlLiteral(Status) + "'");
                }
            }
            // WHEREPolicies is appended last, after any status filter, so it must be empty or
            // begin with AND.
            query.Append(WHEREPolicies);

            return query.ToString();
        }

    }
}
