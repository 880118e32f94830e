/*
 * Builds the SQL text for two underwriting listings, reinstated memberships and settled
 * surrenders, and returns it for the caller to run; nothing is executed or kept between calls.
 * Each method starts from a fixed SELECT with scalar subqueries and outer joins around header
 * alias a, adds fixed status and endorsement conditions, and then appends the caller's ready-made
 * WHERE fragments unchanged. A status equality comes last, unless Status is "All". Child tables
 * are tied to the header through DocHeaderUtilityILAS.GetRelationWhere, and NULL handling and date
 * masks come from DBSyntax.NVL and DateFormats.
 */
using System;
using System.Linq;
using System.Web;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// Returns, without running it, the SQL for base documents at underwriting status 16, one
        /// row per document. Each row carries its annual and paid contribution, next due date,
        /// current and previous status dates, and the day count from the latest status-20 day to
        /// the first status-16 day after it.
        /// </summary>
        public string GetReInstatementReportQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string WHEREStatus, string WHEREDateFrom)
        {

            // City here comes from the partner region name (rn), not from the address city table
            // joined further down.
            System.Text.StringBuilder sQuery = new System.Text.StringBuilder(@" SELECT rn.PARTNER_REGION_NAME City, ch.agent_code DataColumn11, apbt.PARTNER_BRANCH_NAME branchname, a.master_ref_no MembershipNumber, a.BASIC_CONTRIBUTION_MODAL BasicContribution, dss.STATUS_DESC MembershipStatus,");
            // Both dates are turned into text with the shared DateFormats mask, so these result
            // columns are strings rather than dates.
            sQuery.Append(@" TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') RiskCommencementDate, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') MembershipIssueDate,");
            // Annualises the modal total: monthly times 12, quarterly times 4 and half-yearly
            // times 2, while 'A', NULL or any other mode passes through unchanged. For example, a
            // monthly modal total of 1,000 gives 12,000.
            sQuery.Append(@" CASE a.PAYMENT_MODE   WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS AnnualContribution,");
            // Any mode other than the four listed, NULL included, shows as '-'.
            sQuery.Append(@" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution, ");
            // Both single-space separators are always added, so a member with no middle name still
            // gets two spaces between first and last name. Aging is returned as NULL; the computed
            // day count is in AgingLA.
            sQuery.Append(@" a.CNIC_NO MemberCNIC, NULL AS Aging, z.channel_name AgencyName, " + DBSyntax.NVL + @"(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + @"(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + @"(clnt.last_name,'') AS MemberName, ");
            // Sums the basic modal contribution of posted instalments only, and a NULL POSTING_TAG
            // counts as unposted. When no instalment is posted, the sum is NULL rather than 0.
            sQuery.Append(@" ( SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + " AND " + DBSyntax.NVL + @"(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, ");
            // For any document type other than 'P' this is the commencement date. For 'P' it is
            // the earliest due date among unposted instalments, or NULL once all are posted. The
            // MIN aggregate makes the subquery return exactly one row.
            sQuery.Append(@" (SELECT CASE  WHEN a.DOCUMENT_TYPE<> 'P' THEN to_char(a.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ELSE(to_char(min(inst.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + @"')) END NextDueDate FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + " AND " + DBSyntax.NVL + @"(inst.POSTING_TAG, 'N') <> 'Y') NextDueDate, ");
            // CURR_STATUS_DATE is the latest history date for the status the header holds now, and
            // PREV_STATUS_DATE is the latest for any other status. ORDER BY … DESC with FETCH NEXT
            // 1 ROWS ONLY keeps each scalar subquery to one row, and each is NULL when no matching
            // history exists.
            sQuery.Append(@" (SELECT STATUS_DATE LAST_status_date FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE = a.UNDWT_STATUS ORDER BY STATUS_DATE DESC FETCH NEXT 1 ROWS ONLY ) CURR_STATUS_DATE,(SELECT STATUS_DATE LAST_status_date FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE <> a.UNDWT_STATUS ORDER BY STATUS_DATE DESC FETCH NEXT 1 ROWS ONLY ) PREV_STATUS_DATE,\t");
            // The day (time removed by TRUNC) of the most recent status-20 history row, or NULL if
            // the document never had one.
            sQuery.Append(@" (SELECT max(TRUNC(idht.STATUS_DATE)) LAPS_DATE FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE IN ('20') ) LAPS_DATE , ");
            // The latest status-16 day; here the twelve key columns between idht and a are written
            // out one by one instead of using GetRelationWhere.
            sQuery.Append(@" (SELECT max(TRUNC(idht.STATUS_DATE)) LAPS_DATE FROM IL_DOC_HISTORY_T idht WHERE idht.ORG_ID=a.ORG_ID and idht.BRANCH_ID=a.BRANCH_ID and idht.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and idht.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and idht.TAKAFUL_TYPE=a.TAKAFUL_TYPE and idht.DOCUMENT_TYPE=a.DOCUMENT_TYPE and idht.RECORD_TYPE=a.RECORD_TYPE and idht.DOCUMENT_YEAR=a.DOCUMENT_YEAR and idht.ISSUE_COUNT=a.ISSUE_COUNT and idht.ENDORSEMENT_NO=a.ENDORSEMENT_NO and idht.APPLICATION_ID=a.APPLICATION_ID and idht.DOCUMENT_NO=a.DOCUMENT_NO AND idht.STATUS_CODE IN ('16') ) REINSTATE_DATE, ");
            // AgingLA takes the first status-16 day on or after the latest status-20 day and
            // subtracts that status-20 day. Date subtraction yields days, so a reinstatement 14
            // days after the lapse day gives 14. The result is NULL when there is no status-20 row
            // or no status-16 row after it. Each nested subquery reuses alias idht for its own
            // table.
            sQuery.Append(@" ((SELECT min(TRUNC(idht.STATUS_DATE)) REINS_DATE  FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE IN ('16') and idht.STATUS_DATE >= ( SELECT max(TRUNC(idht.STATUS_DATE)) LAPS_DATE ");
            sQuery.Append(@" FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE IN ('20') )) - (SELECT max(TRUNC(idht.STATUS_DATE)) LAPS_DATE");
            sQuery.Append(@" FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE IN ('20') )  ) AgingLA FROM il_doc_header_t a ");
            // Keeps only the client's correspondence address (tag 'Y', entry type 'CL'). Being an
            // outer join, a header without one still appears, with NULL address fields.
            sQuery.Append(@" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("b", "a") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL')");
            sQuery.Append(@" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            // Matches the client row on the header's own CLIENT_CODE, so MemberName belongs to the
            // client named in the header.
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = a.CLIENT_CODE)");
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            sQuery.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            sQuery.Append(@" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            // Branch and region come from the header's partner and branch ids. Region is reached
            // only through the branch row, so both are NULL when no branch row matches.
            sQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id) ");
            sQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID) ");
            // Fixed conditions: a reference key must exist, REVISED_TAG must be NULL and the
            // current status must be '16'. Everything appended afterwards is ANDed onto these.
            sQuery.Append(@" WHERE  a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL and a.undwt_status = '16'");

            // The fragments go in unchanged and in this order, so each must be empty or begin with
            // AND and use the aliases defined above. A null fragment adds nothing, because
            // StringBuilder.Append ignores a null string.
            sQuery.Append(WHEREPolicies);
            sQuery.Append(WHEREDateFrom);
            sQuery.Append(WHEREStatus);
            sQuery.Append(WHERECity);

            // The comparison with "All" is exact and case-sensitive, so "all" counts as a status
            // code. Any other value is passed through EscapeSqlLiteral, placed in quotes, and
            // ANDed with the fixed status-16 condition.
            if (Status != "All")
            {
                sQuery.Append(" and a.undwt_status = '" + EscapeSqlLiteral(Status) + "'");
            }
            // ENDORSEMENT_NO 0 keeps only the base document row, so endorsements of the same
            // membership do not add rows.
            sQuery.Append("  and a.ENDORSEMENT_NO = 0");

            return sQuery.ToString();
        }

        /// <summary>
        /// Returns the SQL for settlements of type 7 or 8 whose membership is at status '22', dated
        /// from DateFrom to DateTo inclusive, newest settlement number first. DateFrom and DateTo
        /// must not be null, because ToLower is called on them directly.
        /// </summary>
        public string GetSurrenderReportQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string WHEREStatus, string DateFrom, string DateTo)
        {

            // The riders CTE totals rider contribution per document key, counting a NULL
            // contribution as 0. riderss is outer-joined to the header, but the inner join to the
            // benefit map with MAPPING_TYPE 'R' keeps only riders whose benefit is mapped 'R' for
            // the sub-product. A document with no such rider therefore gets no CTE row.
            System.Text.StringBuilder sQuery = new System.Text.StringBuilder(@"WITH riders AS (SELECT riderss.ORG_ID, riderss.BRANCH_ID, riderss.MAIN_PRODUCT_CODE, riderss.SUB_PRODUCT_CODE, riderss.TAKAFUL_TYPE, riderss.DOCUMENT_TYPE, riderss.RECORD_TYPE, riderss.DOCUMENT_YEAR, riderss.ISSUE_COUNT, riderss.ENDORSEMENT_NO, riderss.APPLICATION_ID, riderss.DOCUMENT_NO, Sum(nvl(riderss.CONTRIBUTION, 0)) AS Tot_Cont ");
            sQuery.Append(" FROM IL_DOC_HEADER_T a\tLEFT OUTER JOIN TK_ILL_DOC_RIDERS riderss ON (a.ORG_ID = riderss.ORG_ID AND a.BRANCH_ID = riderss.BRANCH_ID AND a.MAIN_PRODUCT_CODE = riderss.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = riderss.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = riderss.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = riderss.DOCUMENT_TYPE AND a.RECORD_TYPE = riderss.RECORD_TYPE AND a.DOCUMENT_YEAR = riderss.DOCUMENT_YEAR AND a.ISSUE_COUNT = riderss.ISSUE_COUNT AND a.ENDORSEMENT_NO = riderss.ENDORSEMENT_NO AND a.APPLICATION_ID = riderss.APPLICATION_ID AND a.DOCUMENT_NO = riderss.DOCUMENT_NO)");
            sQuery.Append(@" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON riderss.ORG_ID = gbst.ORG_ID AND riderss.BENEFIT_CODE = gbst.BENEFIT_CODE AND riderss.APPLICATION_ID = gbst.APPLICATION_ID ");
            sQuery.Append(@" INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON (riderss.ORG_ID = SPBM.ORG_ID AND riderss.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND riderss.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND riderss.BENEFIT_CODE = SPBM.BENEFIT_CODE) ");
            sQuery.Append(@" WHERE SPBM.MAPPING_TYPE = 'R' ");
            sQuery.Append(@" GROUP BY riderss.ORG_ID, riderss.BRANCH_ID, riderss.MAIN_PRODUCT_CODE, riderss.SUB_PRODUCT_CODE, riderss.TAKAFUL_TYPE, riderss.DOCUMENT_TYPE, riderss.RECORD_TYPE, riderss.DOCUMENT_YEAR, riderss.ISSUE_COUNT, riderss.ENDORSEMENT_NO, riderss.APPLICATION_ID, riderss.DOCUMENT_NO) ");

            // comm_date is filled only for document type 'P' and uses its own 'DD-Mon-YYYY' mask
            // rather than DateFormats. Post_Tag reads 'POSTED' only when POST_FLAG is 'Y'; NULL or
            // any other flag gives 'NOT POSTED'.
            sQuery.Append(@" SELECT SETT.SETT_NO settlement_number,SETT_T.TYPE_DESCRIPTION settlement_type, rn.PARTNER_REGION_NAME Region, apbt.PARTNER_BRANCH_NAME branchname, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber, CASE WHEN a.document_type = 'P' THEN TO_CHAR(a.comm_Date,'DD-Mon-YYYY') ELSE NULL END AS comm_date, " + DBSyntax.NVL + @"(clt_OW.CLIENT_DESC, '') AS OwnerName, " + DBSyntax.NVL + @"(clnt.CLIENT_DESC, '') InsuredPerson, ow.CNIC_NO  MemberCNIC, " + DBSyntax.NVL + @"(clnt.CLIENT_DESC, '') InsuredName, a.CNIC_NO , cty.city_name City, CASE WHEN sett.POST_FLAG = 'Y' THEN 'POSTED' ELSE 'NOT POSTED' END Post_Tag, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate, dss.STATUS_DESC MembershipStatus, CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' \tELSE '-' END AS ModeofContribution,");
            // Counts posted instalments only, as in the reinstatement query: a NULL tag counts as
            // unposted, and no posted row gives NULL.
            sQuery.Append(@" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + " AND " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, ");
            // Sums the document's allocation-header amounts of type '2', or gives NULL when there
            // are none.
            sQuery.Append(@" (SELECT SUM(IDAHD.AMOUNT) from IL_DOC_ALLOCATIONHD_T IDAHD WHERE " + DocHeaderUtilityILAS.GetRelationWhere("IDAHD", "a") + " AND IDAHD.ALLOCATION_TYPE = '2' ) AdhocContribution, a.BASIC_CONTRIBUTION_MODAL BasicContribution,");
            // AnnualContribution adds the riders CTE total to the basic benefit row's contribution
            // (alias e), each defaulting to 0. Riders of 2,000 and a basic contribution of 10,000
            // give 12,000, and a document with neither gives 0. Payable_To maps 1 to Owner, 2 to
            // Member and every other value, NULL included, to Beneficiary. Settlement_Category and
            // Payment_Method likewise match one code and send all others to the fallback label.
            sQuery.Append(@" sett.NET_SETTLEMENT_AMOUNT AS SurrenderValue, CASE WHEN sett.SETTLEMENT_CATEGORY_CODE = 1 THEN 'Money Transfer' ELSE 'Payable' END Settlement_Category, sett.ZAKAT_CHARGES AS Zakat_Deduction, sett.SURRENDER_CHARGES, sett.SURRENDER_PROCESSING_FEE AS Processing_fee, sett.NET_SETTLEMENT_AMOUNT, CASE WHEN sett.SETT_PAYABLE_TO = 1 THEN 'Owner' WHEN sett.SETT_PAYABLE_TO = 2 THEN 'Member' ELSE 'Beneficiary' END AS Payable_To, CASE WHEN sett.PAYMENT_TYPE = 'C' THEN 'Cheque' ELSE 'Online' END AS Payment_Method, g.description AS PLAN, ITST.TOPUP_AMOUNT TopUpContribution, nvl(r.Tot_Cont, 0) + nvl(e.CONTRIBUTION, 0) AS AnnualContribution, to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AS SurrenderDate, z.channel_name AgencyName, CASE  WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END Basicortopup FROM IL_DOC_SETTLEMENT_HD_T sett ");
            // Settlements drive the query and find their header through DOC_REFERENCE_KEY =
            // PMD_REF_NO_KEY within the same organisation and branch. The join is outer, but the
            // WHERE clause tests header columns, so a settlement with no header is dropped.
            sQuery.Append(@" LEFT OUTER JOIN il_doc_header_t a ON (a.ORG_ID = sett.ORG_ID AND a.BRANCH_ID = sett.BRANCH_ID AND a.DOC_REFERENCE_KEY = sett.PMD_REF_NO_KEY)");
            // The owner is the 'CL' client row when PAYER_SAME_TAG is 'Y' or NULL, otherwise the
            // 'PY' row. ow then supplies that owner's CNIC, which is shown as MemberCNIC.
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clt_ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("clt_ow", "a") + " AND clt_ow.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + "(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )");
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("ow", "a") + " AND OW.CLIENT_CODE = clt_ow.CLIENT_CODE)");
            sQuery.Append(@" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("b", "a") + " AND b.CLIENT_CODE = a.CLIENT_CODE AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
            sQuery.Append(@" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.CLIENT_CODE = a.CLIENT_CODE)");
            sQuery.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            sQuery.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            sQuery.Append(@" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            sQuery.Append(@" LEFT OUTER JOIN riders R ON (R.ORG_ID = a.ORG_ID AND R.BRANCH_ID = a.BRANCH_ID AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND R.RECORD_TYPE = a.RECORD_TYPE AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND R.ISSUE_COUNT = a.ISSUE_COUNT AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND R.APPLICATION_ID = a.APPLICATION_ID AND R.DOCUMENT_NO = a.DOCUMENT_NO) ");
            // za picks the sub-product's benefits mapped 'B', and e is the document's rider row
            // for that benefit. Several 'B' mappings would give one output row per mapped benefit.
            sQuery.Append(@" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T za ON (a.ORG_ID = za.ORG_ID AND a.MAIN_PRODUCT_CODE = za.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = za.SUB_PRODUCT_CODE AND za.MAPPING_TYPE = 'B')");
            sQuery.Append(@" LEFT OUTER JOIN TK_ILL_DOC_RIDERS e ON (a.ORG_ID = e.ORG_ID AND a.BRANCH_ID = e.BRANCH_ID AND a.MAIN_PRODUCT_CODE = e.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = e.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = e.DOCUMENT_TYPE AND a.RECORD_TYPE = e.RECORD_TYPE AND a.DOCUMENT_YEAR = e.DOCUMENT_YEAR AND a.ISSUE_COUNT = e.ISSUE_COUNT AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO AND a.APPLICATION_ID = e.APPLICATION_ID AND a.DOCUMENT_NO = e.DOCUMENT_NO AND e.BENEFIT_CODE = za.BENEFIT_CODE) ");
            // The top-up join has no further condition, so each top-up suspense row of the
            // document produces its own output row.
            sQuery.Append(@" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON (ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO )");
            sQuery.Append(@" LEFT OUTER JOIN IL_SETTLEMENT_TYPE_SETUP_T sett_t ON (sett.ORG_ID = sett_t.ORG_ID and sett.SETT_TYPE = sett_t.TYPE_CODE)");
            sQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            sQuery.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            sQuery.Append(@" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T g ON (g.ORG_ID = a.org_id AND g.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE AND g.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE)");
            // Keeps current base documents (ENDORSEMENT_NO 0, REVISED_TAG NULL) with settlement
            // type 7 or 8 and header status '22'.
            sQuery.Append(@" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL and a.ENDORSEMENT_NO = 0 AND sett.SETT_TYPE IN (7,8) and a.undwt_status = '22'");

            sQuery.Append(WHEREPolicies);
            // Both bounds are lowercased, quoted as text and compared with the day of SETT_DATE.
            // The database converts them to dates implicitly, so they must be in a date format it
            // accepts. BETWEEN includes both end days.
            sQuery.Append(" AND TRUNC(sett.SETT_DATE) BETWEEN '" + EscapeSqlLiteral(DateFrom.ToLower()) + "' AND '" + EscapeSqlLiteral(DateTo.ToLower()) + "'");
            // Excludes settlements with any CANCEL_FLAG value.
            sQuery.Append(" AND sett.CANCEL_FLAG IS NULL");

            // The city fragment follows the date and cancel conditions. Like WHEREPolicies, it
            // must be empty or begin with AND.
            sQuery.Append(WHERECity);

            // Only "All" skips this equality; any other value is ANDed with the fixed '22'
            // condition.
            if (Status != "All")
            {
                sQuery.Append(" and a.undwt_status = '" + EscapeSqlLiteral(Status) + "'");
            }
            // Sorts descending on settlement number, not on settlement date.
            sQuery.Append(" order by SETT.SETT_NO desc ");

            return sQuery.ToString();
        }

    }
}
