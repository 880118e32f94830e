/*
 * Builds, without running, the SQL text for a cash-value report over posted policy headers and
 * returns it for the caller to execute. CV picks the layout. S gives one row per policy and topup
 * date, with funds and rider contributions folded into lists and whole-policy cash values. D gives
 * one row per policy fund, with cash values scaled by that fund's share. The WHERE fragments
 * passed in are appended verbatim in a fixed order, so the caller owns their leading AND and any
 * quoting; for a CV other than S or D, including null or empty, the returned string is empty.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Services.ILAS;
using System.Data.SqlClient;
using FenleRex.WelneLix.Models;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// Both branches return the same column names, with RiderContribution a blank in D, so one
        /// report layout can read either result. Status equal to All applies no status filter; any
        /// other value is compared with undwt_status as a quoted literal.
        /// </summary>
        public string GetCashValueQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom,string CV)
            {
            System.Text.StringBuilder sql = new System.Text.StringBuilder("");
            // A null or empty CV skips both branches, leaving the builder empty.
            if (!string.IsNullOrEmpty(CV))
            {
                if (CV == "S")
                {
                    // The riders CTE builds one row per policy key, with RiderContribution listing
                    // each rider's CONTRIBUTION in BENEFIT_CODE order. TO_CHAR adds thousands
                    // separators and left padding, REPLACE strips the padding, and entries are
                    // joined by a bar and two spaces, so 1500 and 25000 give 1,500|  25,000.
                    sql.Append(" WITH riders AS");
                    sql.Append(" (SELECT riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE , riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO,");
                    sql.Append(" LISTAGG( REPLACE(TO_CHAR(riders.CONTRIBUTION, '999,999,999,999'), ' ', ''), '|  ') WITHIN GROUP (ORDER BY riders.BENEFIT_CODE) RiderContribution");
                    sql.Append(" FROM IL_DOC_HEADER_T a ");
                    sql.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS riders ON (a.ORG_ID = riders.ORG_ID AND a.BRANCH_ID = riders.BRANCH_ID AND a.MAIN_PRODUCT_CODE = riders.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = riders.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = riders.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = riders.DOCUMENT_TYPE AND a.RECORD_TYPE = riders.RECORD_TYPE AND a.DOCUMENT_YEAR = riders.DOCUMENT_YEAR AND a.ISSUE_COUNT = riders.ISSUE_COUNT AND a.ENDORSEMENT_NO = riders.ENDORSEMENT_NO AND a.APPLICATION_ID = riders.APPLICATION_ID AND a.DOCUMENT_NO = riders.DOCUMENT_NO )");
                    sql.Append(" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON riders.ORG_ID = gbst.ORG_ID AND riders.BENEFIT_CODE = gbst.BENEFIT_CODE AND riders.APPLICATION_ID = gbst.APPLICATION_ID");
                    sql.Append(" INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T SPBM ON (riders.ORG_ID = SPBM.ORG_ID AND riders.MAIN_PRODUCT_CODE = SPBM.MAIN_PRODUCT_CODE AND riders.SUB_PRODUCT_CODE = SPBM.SUB_PRODUCT_CODE AND riders.BENEFIT_CODE = SPBM.BENEFIT_CODE)");
                    // Only benefits mapped with MAPPING_TYPE R reach the list; the inner join and
                    // this WHERE leave out policies with no such rider.
                    sql.Append(" WHERE SPBM.MAPPING_TYPE = 'R' GROUP BY riders.ORG_ID, riders.BRANCH_ID , riders.MAIN_PRODUCT_CODE , riders.SUB_PRODUCT_CODE , riders.TAKAFUL_TYPE , riders.DOCUMENT_TYPE , riders.RECORD_TYPE , riders.DOCUMENT_YEAR , riders.ISSUE_COUNT , riders.ENDORSEMENT_NO , riders.APPLICATION_ID , riders.DOCUMENT_NO)");

                    // The main SELECT reads only RiderContribution from the riders CTE; every
                    // other value comes from the policy header, its correlated subqueries and its
                    // joined lookups.
                    sql.Append(" SELECT ");
                    // DUE_DATE is the earliest due date of any installment still unposted
                    // (POSTING_TAG not Y, null included), and null when none remain.
                    sql.Append(" ( SELECT TO_CHAR(min(i.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID=a.ORG_ID and i.BRANCH_ID=a.BRANCH_ID and i.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and i.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and i.TAKAFUL_TYPE=a.TAKAFUL_TYPE and i.DOCUMENT_TYPE=a.DOCUMENT_TYPE and i.RECORD_TYPE=a.RECORD_TYPE and i.DOCUMENT_YEAR=a.DOCUMENT_YEAR and i.ISSUE_COUNT=a.ISSUE_COUNT and i.ENDORSEMENT_NO=a.ENDORSEMENT_NO and i.APPLICATION_ID=a.APPLICATION_ID and i.DOCUMENT_NO=a.DOCUMENT_NO AND NVL(i.POSTING_TAG, 'N') <> 'Y' ) DUE_DATE,");
                    sql.Append(" TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')COMM_DATE,");
                    sql.Append(" ch.agent_code DataColumn11, rn.PARTNER_REGION_NAME Region, clnt.client_desc MemberName,");
                    // FUND_DESC and FUND_SHARE collapse the group's TK_ILL_DOC_FUNDS rows into
                    // comma-separated lists in fund-code order, so two funds at 60 and 40 show as
                    // 60%, 40%, with descriptions in the same order.
                    sql.Append(" LISTAGG(FF.FUND_DESC, ', ') WITHIN GROUP ( ORDER BY FF.FUND_CODE ASC) AS FUND_DESC,");
                    sql.Append(" LISTAGG(FFF.FUND_SHARE || '%', ', ') WITHIN GROUP (ORDER BY FFF.FUND_CODE ASC) AS FUND_SHARE, RiderContribution, a.undwt_status, a.document_type, ch.agent_id DataColumn11, apbt.PARTNER_BRANCH_NAME branchname, apbt.PARTNER_BRANCH_ID AdditionalLoading_FE, dss.STATUS_DESC MembershipStatus,");
                    sql.Append(" to_char(ts.TOPUP_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DataColumn8, C.description,");
                    sql.Append(" A.POLICY_TERM DataColumn6, A.PAYMENT_TERM DataColumn9, ");
                    sql.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,");
                    sql.Append(" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst");
                    sql.Append(" WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + " AND " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') = 'Y') TotalContribution,");
                    // Annualizes TOTAL_CONTRIBUTION_MODAL by payment mode: M × 12, Q × 4, H × 2,
                    // anything else as stored, so 2,500 quarterly gives 10,000.
                    sql.Append(" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12");
                    sql.Append(" WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS AnnualContribution,");
                    sql.Append(" a.basic_contribution_modal BasicContribution,TO_CHAR(A.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')MembershipIssueDate,TS.TOPUP_AMOUNT TopUpContribution,A.PAYMENT_TERM DataColumn9, dss.STATUS_DESC MembershipStatus,a.master_ref_no MembershipNumber,");
                    sql.Append(DBSyntax.NVL + "(a.cnic_no, '-') MemberCNIC,");
                    // OwnerName falls back to the insured client's description when no owner row
                    // matched.
                    sql.Append(DBSyntax.NVL + "(ow.client_desc, clnt.client_desc) as OwnerName, ");
                    sql.Append(DBSyntax.NVL + "(clnt.client_desc, '') AS MemberName, " + DBSyntax.NVL + "(ow.CNIC_NO, a.cnic_no) CNIC_NO, ");
                    // The latest status date comes from a scalar subquery aggregated with MAX. It
                    // depends only on header columns that are all grouped, so every row of a group
                    // yields the same date. It picks the newest IL_DOC_HISTORY_T row whose status
                    // equals the header's current undwt_status.
                    sql.Append(" MAX((SELECT TO_CHAR(STATUS_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') LAST_status_date FROM IL_DOC_HISTORY_T idht");
                    sql.Append(" WHERE idht.ORG_ID = a.ORG_ID AND idht.BRANCH_ID = a.BRANCH_ID AND idht.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND idht.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND idht.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND idht.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND idht.RECORD_TYPE = a.RECORD_TYPE AND idht.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND idht.ISSUE_COUNT = a.ISSUE_COUNT AND idht.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND idht.APPLICATION_ID = a.APPLICATION_ID AND idht.DOCUMENT_NO = a.DOCUMENT_NO");
                    sql.Append(" AND idht.STATUS_CODE = a.UNDWT_STATUS ORDER BY STATUS_DATE DESC FETCH NEXT 1 ROWS ONLY )) DUEe_DATE,");
                    // Cash values come from get_policy_cashvalue_f for the whole policy at today's
                    // truncated date. The calls differ only in the third argument: 1 feeds the
                    // regular column and 2 the topup column.
                    sql.Append(" get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,1,TRUNC (" + DBSyntax.GetSysdateSyntax() + ")) cash_value_regular,");
                    sql.Append(" get_policy_cashvalue_f(a.ORG_ID, a.master_ref_no, 2, TRUNC(" + DBSyntax.GetSysdateSyntax() + ")) cash_value_topup");
                    sql.Append(" FROM il_doc_header_t a");
                    // The owner is client entry CL when PAYER_SAME_TAG is Y and PY otherwise, and
                    // a null tag is treated as N.
                    sql.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T OW ON(ow.ORG_ID = a.ORG_ID AND ow.BRANCH_ID = a.BRANCH_ID AND ow.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ow.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ow.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ow.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ow.RECORD_TYPE = a.RECORD_TYPE AND ow.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ow.ISSUE_COUNT = a.ISSUE_COUNT AND ow.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ow.APPLICATION_ID = a.APPLICATION_ID AND ow.DOCUMENT_NO = a.DOCUMENT_NO AND OW.ENTRY_TYPE = CASE NVL (A.PAYER_SAME_TAG, 'N') WHEN 'Y' THEN 'CL' ELSE 'PY' END)");
                    // The only inner join, so a header without a glas_sub_product_setup_t row is
                    // dropped; C.description comes from here.
                    sql.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
                    // clnt is the insured client entry CL, which supplies MemberName and the
                    // OwnerName fallback.
                    sql.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID = a.ORG_ID AND clnt.BRANCH_ID = a.BRANCH_ID AND clnt.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND clnt.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND clnt.TAKAFUL_TYPE = a.TAKAFUL_TYPE and  clnt.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND clnt.RECORD_TYPE = a.RECORD_TYPE AND clnt.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND clnt.ISSUE_COUNT = a.ISSUE_COUNT AND clnt.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND clnt.APPLICATION_ID = a.APPLICATION_ID AND clnt.DOCUMENT_NO = a.DOCUMENT_NO AND clnt.ENTRY_TYPE = 'CL' )");
                    // A left join, so policies absent from the riders CTE still appear with a null
                    // RiderContribution.
                    sql.Append(" LEFT OUTER JOIN riders R ON  (R.ORG_ID = a.ORG_ID  AND R.BRANCH_ID = a.BRANCH_ID  AND R.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND R.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND R.TAKAFUL_TYPE = a.TAKAFUL_TYPE  AND R.DOCUMENT_TYPE = a.DOCUMENT_TYPE  AND R.RECORD_TYPE = a.RECORD_TYPE AND R.DOCUMENT_YEAR = a.DOCUMENT_YEAR  AND R.ISSUE_COUNT = a.ISSUE_COUNT  AND R.ENDORSEMENT_NO = a.ENDORSEMENT_NO  AND R.APPLICATION_ID = a.APPLICATION_ID AND R.DOCUMENT_NO = a.DOCUMENT_NO )");
                    sql.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
                    sql.Append(" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.CHANNEL_ID = y.CHANNEL_ID AND a.partner_id = y.partner_id )");
                    sql.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
                    sql.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
                    sql.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
                    sql.Append(" LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE )");
                    // Every topup suspense row of the policy joins here, and topup date and amount
                    // are grouping columns, so a policy with several topups yields one output row
                    // per distinct date and amount.
                    sql.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (ts.ORG_ID = a.ORG_ID AND ts.BRANCH_ID = a.BRANCH_ID AND ts.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ts.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ts.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ts.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ts.RECORD_TYPE = a.RECORD_TYPE AND ts.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ts.ISSUE_COUNT = a.ISSUE_COUNT AND ts.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ts.APPLICATION_ID = a.APPLICATION_ID AND ts.DOCUMENT_NO = a.DOCUMENT_NO)");
                    sql.Append(" LEFT OUTER JOIN TK_ILL_DOC_FUNDS FFF ON (fff.ORG_ID = a.ORG_ID AND fff.BRANCH_ID = a.BRANCH_ID AND fff.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND fff.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND fff.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND fff.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND fff.RECORD_TYPE = a.RECORD_TYPE AND fff.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND fff.ISSUE_COUNT = a.ISSUE_COUNT AND fff.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND fff.APPLICATION_ID = a.APPLICATION_ID AND fff.DOCUMENT_NO = a.DOCUMENT_NO )");
                    sql.Append(" LEFT OUTER JOIN fund_setup_t FF ON (fff.ORG_ID = FF.ORG_ID AND fff.fund_code = ff.fund_code)");
                    sql.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID) ");
                    // Keeps headers that have a DOC_REFERENCE_KEY, POSTING_TAG Y and CANCEL_TAG
                    // not Y (null counts as not cancelled). They also need a nonzero
                    // TOTAL_CONTRIBUTION_MODAL (null counts as zero), document type P, endorsement
                    // 0 and an undwt_status outside the listed codes.
                    sql.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL  AND " + DBSyntax.NVL + "(a.POSTING_TAG,'N') ='Y' AND NVL (A.CANCEL_TAG,'N') <> 'Y'");
                    sql.Append(" and " + DBSyntax.NVL + "(a.TOTAL_CONTRIBUTION_MODAL,0) <> 0 AND a.document_type= 'P'  AND a.undwt_status NOT IN (10,1,2,4,5,6,7,9,12,13) AND a.ENDORSEMENT_NO = 0  ");
                    // Caller fragments follow in this fixed order. Each must start with its own
                    // connector such as and, and an empty string adds nothing; WHEREDateFrom
                    // carries whatever date test the caller wrote.
                    sql.Append(WHEREChannal);
                    sql.Append(WHEREAgent);
                    sql.Append(WHERECity);
                    sql.Append(WHEREState);
                    sql.Append(WHERECountryCode);
                    sql.Append(WHEREDateFrom);
                    // All turns the status filter off; any other value becomes an equality test on
                    // undwt_status with single quotes doubled.
                    if (Status != "All")
                    {
                        sql.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
                    }
                    // The GROUP BY repeats every plain column the SELECT uses, including the whole
                    // policy key, so each group is one policy per topup date and amount. A plain
                    // column added to the SELECT must be added here too, and this branch has no
                    // ORDER BY.
                    sql.Append(" GROUP BY ts.TOPUP_DATE,RiderContribution,a.COMM_DATE,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.DOCUMENT_NO,ch.agent_code, rn.PARTNER_REGION_NAME, ow.client_desc,ow.CNIC_NO,a.master_ref_no, a.ORG_ID,clnt.cnic_no,clnt.client_desc,a.undwt_status,a.document_type,ch.agent_id,apbt.PARTNER_BRANCH_NAME,apbt.PARTNER_BRANCH_ID,dss.STATUS_DESC,C.description,A.POLICY_TERM,A.PAYMENT_TERM,a.PAYMENT_MODE,a.TOTAL_CONTRIBUTION_MODAL,a.basic_contribution_modal,a.ISSUE_DATE,TS.TOPUP_AMOUNT,A.PAYMENT_TERM, dss.STATUS_DESC,a.CNIC_NO");

                }

                // An independent if rather than else-if, but CV cannot equal both S and D, so at
                // most one branch writes to the builder.
                if (CV == "D")
                {
                    sql.Append(" SELECT");
                    sql.Append(" ( SELECT TO_CHAR(min(i.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + "') FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID=a.ORG_ID and i.BRANCH_ID=a.BRANCH_ID and i.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and i.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and i.TAKAFUL_TYPE=a.TAKAFUL_TYPE and i.DOCUMENT_TYPE=a.DOCUMENT_TYPE and i.RECORD_TYPE=a.RECORD_TYPE and i.DOCUMENT_YEAR=a.DOCUMENT_YEAR and i.ISSUE_COUNT=a.ISSUE_COUNT and i.ENDORSEMENT_NO=a.ENDORSEMENT_NO and i.APPLICATION_ID=a.APPLICATION_ID and i.DOCUMENT_NO=a.DOCUMENT_NO AND NVL(i.POSTING_TAG, 'N') <> 'Y' ) DUE_DATE,");
                    sql.Append("  TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')COMM_DATE,ch.agent_code DataColumn11,rn.PARTNER_REGION_NAME Region,clnt.client_desc MemberName,");
                    // Each fund row keeps its own description and share, and RiderContribution is
                    // a single space so the column set matches the summary layout.
                    sql.Append(" FF.FUND_DESC FUND_DESC,FFF.FUND_SHARE || '%' as FUND_SHARE, a.undwt_status, ' ' as RiderContribution, a.document_type, ch.agent_id DataColumn11, apbt.PARTNER_BRANCH_NAME branchname, apbt.PARTNER_BRANCH_ID AdditionalLoading_FE, dss.STATUS_DESC MembershipStatus,");
                    sql.Append(" to_char(ts.TOPUP_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DataColumn8, C.description, A.POLICY_TERM DataColumn6, A.PAYMENT_TERM DataColumn9,   CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'  ELSE '-' END AS ModeofContribution,");
                    sql.Append(" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + "   AND " + DBSyntax.NVL + "(inst.POSTING_TAG, 'N') = 'Y') TotalContribution,");
                    sql.Append(" CASE a.PAYMENT_MODE  WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS AnnualContribution, a.basic_contribution_modal BasicContribution, ");
                    sql.Append(" TO_CHAR(A.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "')MembershipIssueDate, TS.TOPUP_AMOUNT TopUpContribution, A.PAYMENT_TERM DataColumn9,  dss.STATUS_DESC MembershipStatus, a.master_ref_no MembershipNumber,");
                    sql.Append(DBSyntax.NVL + "(a.cnic_no, '-') MemberCNIC, " + DBSyntax.NVL + "(ow.client_desc,clnt.client_desc) as OwnerName,");
                    sql.Append(DBSyntax.NVL + "(clnt.client_desc, '') AS MemberName, " + DBSyntax.NVL + "(ow.CNIC_NO ,a.cnic_no) CNIC_NO,");
                    sql.Append(" MAX((SELECT TO_CHAR(STATUS_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') LAST_status_date FROM IL_DOC_HISTORY_T idht");
                    sql.Append(" WHERE idht.ORG_ID = a.ORG_ID AND idht.BRANCH_ID = a.BRANCH_ID AND idht.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND idht.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND idht.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND idht.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND idht.RECORD_TYPE = a.RECORD_TYPE AND idht.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND idht.ISSUE_COUNT = a.ISSUE_COUNT AND idht.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND idht.APPLICATION_ID = a.APPLICATION_ID AND idht.DOCUMENT_NO = a.DOCUMENT_NO");
                    sql.Append(" AND idht.STATUS_CODE = a.UNDWT_STATUS ORDER BY STATUS_DATE DESC FETCH NEXT 1 ROWS ONLY )) DUEe_DATE, ");
                    // Cash values are scaled by the fund's share and rounded to 4 places, so a
                    // policy value of 10,000 with a 60 share gives 6,000. If a policy's shares
                    // total 100, its fund rows add back up to the whole value before rounding.
                    sql.Append(" ROUND(get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,1,TRUNC (" + DBSyntax.GetSysdateSyntax() + ")) * (FFF.FUND_SHARE/100),4) AS cash_value_regular, ");
                    sql.Append(" ROUND(get_policy_cashvalue_f(a.ORG_ID, a.master_ref_no, 2, TRUNC(" + DBSyntax.GetSysdateSyntax() + ")) * (FFF.FUND_SHARE/100),4) AS cash_value_topup");
                    sql.Append(" FROM il_doc_header_t a");
                    sql.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T OW ON (ow.ORG_ID = a.ORG_ID AND ow.BRANCH_ID = a.BRANCH_ID AND ow.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ow.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ow.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ow.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ow.RECORD_TYPE = a.RECORD_TYPE AND ow.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ow.ISSUE_COUNT = a.ISSUE_COUNT AND ow.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ow.APPLICATION_ID = a.APPLICATION_ID AND ow.DOCUMENT_NO = a.DOCUMENT_NO AND OW.ENTRY_TYPE = CASE NVL (A.PAYER_SAME_TAG, 'N') WHEN 'Y' THEN 'CL' ELSE 'PY' END)");
                    sql.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
                    sql.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID = a.ORG_ID AND clnt.BRANCH_ID = a.BRANCH_ID AND clnt.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND clnt.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND clnt.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND clnt.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND clnt.RECORD_TYPE = a.RECORD_TYPE AND clnt.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND clnt.ISSUE_COUNT = a.ISSUE_COUNT AND clnt.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND clnt.APPLICATION_ID = a.APPLICATION_ID AND clnt.DOCUMENT_NO = a.DOCUMENT_NO AND clnt.ENTRY_TYPE = 'CL' )");
                    sql.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
                    sql.Append(" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.CHANNEL_ID = y.CHANNEL_ID AND a.partner_id = y.partner_id )");
                    sql.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
                    sql.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
                    sql.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
                    sql.Append(" LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON(a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE)");
                    // Only the topup suspense rows carrying the policy's highest serial_no join
                    // here, so topup date and amount reflect that entry.
                    sql.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (ts.ORG_ID = a.ORG_ID AND ts.BRANCH_ID = a.BRANCH_ID AND ts.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ts.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ts.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ts.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ts.RECORD_TYPE = a.RECORD_TYPE AND ts.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ts.ISSUE_COUNT = a.ISSUE_COUNT AND ts.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ts.APPLICATION_ID = a.APPLICATION_ID AND ts.DOCUMENT_NO = a.DOCUMENT_NO AND ts.serial_no = ( select max(ts1.serial_no) from IL_TOPUP_SUSPENSE_T ts1 WHERE ts1.ORG_ID = a.ORG_ID AND ts1.BRANCH_ID = a.BRANCH_ID AND ts1.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ts1.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ts1.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ts1.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ts1.RECORD_TYPE = a.RECORD_TYPE AND ts1.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ts1.ISSUE_COUNT = a.ISSUE_COUNT AND ts1.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ts1.APPLICATION_ID = a.APPLICATION_ID AND ts1.DOCUMENT_NO = a.DOCUMENT_NO))");
                    // Each of the policy's fund rows produces its own output row. A policy with no
                    // fund rows still appears once, with null fund columns and null scaled cash
                    // values, since a null share makes the product null.
                    sql.Append(" LEFT OUTER JOIN TK_ILL_DOC_FUNDS FFF ON(fff.ORG_ID = a.ORG_ID AND fff.BRANCH_ID = a.BRANCH_ID AND fff.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND fff.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND fff.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND fff.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND fff.RECORD_TYPE = a.RECORD_TYPE AND fff.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND fff.ISSUE_COUNT = a.ISSUE_COUNT AND fff.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND fff.APPLICATION_ID = a.APPLICATION_ID AND fff.DOCUMENT_NO = a.DOCUMENT_NO)");
                    sql.Append(" LEFT OUTER JOIN fund_setup_t FF ON(fff.ORG_ID = FF.ORG_ID AND fff.fund_code = ff.fund_code) LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON(apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
                    // Same header filters as the summary branch.
                    sql.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL  AND " + DBSyntax.NVL + "(a.POSTING_TAG, 'N') = 'Y' AND NVL(A.CANCEL_TAG,'N') <> 'Y' and " + DBSyntax.NVL + "(a.TOTAL_CONTRIBUTION_MODAL, 0) <> 0 AND a.document_type = 'P'  AND a.undwt_status NOT IN(10, 1, 2, 4, 5, 6, 7, 9, 12, 13) AND a.ENDORSEMENT_NO = 0  ");
                    sql.Append(WHEREChannal);
                    sql.Append(WHEREAgent);
                    sql.Append(WHERECity);
                    sql.Append(WHEREState);
                    sql.Append(WHERECountryCode);
                    sql.Append(WHEREDateFrom);
                    if (Status != "All")
                    {
                        sql.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
                    }
                    // FF.FUND_DESC and FFF.FUND_SHARE join the grouping here, which keeps one row
                    // per fund rather than one per policy.
                    sql.Append(" GROUP BY ts.TOPUP_DATE,FF.FUND_DESC, FFF.FUND_SHARE, a.COMM_DATE,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID,a.DOCUMENT_NO,ch.agent_code, rn.PARTNER_REGION_NAME, ow.client_desc,ow.CNIC_NO,a.master_ref_no, a.ORG_ID,clnt.cnic_no,clnt.client_desc,a.undwt_status,a.document_type,ch.agent_id,apbt.PARTNER_BRANCH_NAME,apbt.PARTNER_BRANCH_ID,dss.STATUS_DESC,C.description,A.POLICY_TERM,A.PAYMENT_TERM,a.PAYMENT_MODE,a.TOTAL_CONTRIBUTION_MODAL,a.basic_contribution_modal,a.ISSUE_DATE,TS.TOPUP_AMOUNT,A.PAYMENT_TERM, dss.STATUS_DESC,a.CNIC_NO");
                    // Sorted by membership number, so rows of one policy stay together but their
                    // fund order is unspecified.
                    sql.Append(" ORDER BY a.master_ref_no");

                }
            }

            // Returns the text for the caller to run, or an empty string when CV matched neither
            // layout.
            return sql.ToString();
            }
    }
}
