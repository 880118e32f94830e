/*
 * Builds two report queries with StringBuilder, runs each through DB.ExecuteQuery and returns the
 * DataTable. One lists posted partial-withdrawal settlements with policy, owner, branch and charge
 * details. The other lists policy headers in a set of lapse-related statuses with contribution
 * totals and aging. Both take an optional date range from CommonParamsDataModel, applied only when
 * DateFrom and DateTo are both non-empty; the dates are parsed with the global input date format
 * in lowercase after any single quote is doubled.
 */
using System;
using System.Data;
using System.Text;
using FenleRex.WelneLix.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Drives from IL_DOC_SETTLEMENT_HD_T and left-joins the policy header and lookups, but the
        /// WHERE test on a.DOC_REFERENCE_KEY drops settlements without a matching header. Only
        /// settlement types 5 and 6 are kept, and only with POST_FLAG and process_tag Y, a
        /// CANCEL_FLAG other than Y (null counts as not cancelled), endorsement 0 and one of the
        /// listed underwriting statuses.
        /// </summary>
        public DataTable GetPartialWithdrawlReportQuery( CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder();
			
			sb.Append (@" SELECT DISTINCT SETT.SETT_NO settlement_number,SETT_T.TYPE_DESCRIPTION settlement_type,  to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')  AS settlement_date, rn.PARTNER_REGION_NAME Region, apbt.PARTNER_BRANCH_NAME branchname, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber, " + DBSyntax.NVL + @"(clt_OW.CLIENT_DESC, '') AS OwnerName, " + DBSyntax.NVL + @"(clnt.CLIENT_DESC, '') InsuredPerson, ow.CNIC_NO  MemberCNIC, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') MembershipIssueDate, dss.STATUS_DESC MembershipStatus,");
            // Payment modes A, H, M and Q get a label; any other value, including null, shows a
            // dash.
            sb.Append (@" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,");
			// TotalContribution sums BASIC_CONTRIBUTION_MODAL over the policy's installments whose
			// POSTING_TAG is Y, and a null tag counts as not posted. Joining IL_TOPUP_SUSPENSE_T
			// can give a settlement several rows. The topup date is a grouping column, so the
			// result has one row per settlement and topup date, with topupamm adding the amounts
			// within that date.
			sb.Append(@" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + @" AND " + DBSyntax.NVL + @"(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, a.BASIC_CONTRIBUTION_MODAL BasicContribution, sett.SETT_AMOUNT AS PartialWithdrawlAmm, sett.SURRENDER_PROCESSING_FEE SurrenderProcessingFees, sett.ZAKAT_CHARGES ZakatCharges, sett.SURRENDER_CHARGES SurrenderCharges, sett.NET_SETTLEMENT_AMOUNT NetSettlementAmount, cty.city_name City, to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') AS PartialWithdrawlDate, z.channel_name AgencyName, CASE  WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END Basicortopup,  SUM(ts.TOPUP_AMOUNT) topupamm, to_char(ts.TOPUP_DATE,'" + DateFormats.DD_MON_YYYY_DASH + @"') topupIssueDate,");
            // Both cash values come from get_policy_cashvalue_f for the policy at today's
            // truncated date, not the settlement date. The two calls differ only in the third
            // argument: 1 feeds the regular column and 2 the topup column.
            sb.Append(@" get_policy_cashvalue_f(a.ORG_ID, a.master_ref_no, 1, TRUNC(" + DBSyntax.GetSysdateSyntax() + @")) cash_value_regular, get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,2,TRUNC (" + DBSyntax.GetSysdateSyntax() + @" )) cash_value_topup FROM IL_DOC_SETTLEMENT_HD_T sett");
			sb.Append(@" LEFT OUTER JOIN il_doc_header_t a ON (a.ORG_ID = sett.ORG_ID AND a.BRANCH_ID = sett.BRANCH_ID AND a.DOC_REFERENCE_KEY = sett.PMD_REF_NO_KEY)");
            sb.Append(@" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (" + DocHeaderUtilityILAS.GetRelationWhere("ts", "a") + @")");
            // The owner row is client entry CL when PAYER_SAME_TAG is Y or null, otherwise PY.
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clt_ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("clt_ow", "a") + @" AND clt_ow.CLIENT_CODE = a.CLIENT_CODE AND clt_ow.ENTRY_TYPE = CASE WHEN " + DBSyntax.NVL + @"(a.PAYER_SAME_TAG, 'Y') = 'Y' THEN 'CL' ELSE 'PY' END )");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow ON (" + DocHeaderUtilityILAS.GetRelationWhere("ow", "a") + @" AND OW.CLIENT_CODE = clt_ow.CLIENT_CODE)");
            sb.Append(@" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere("b", "a") + @" AND b.CLIENT_CODE = a.CLIENT_CODE AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
            sb.Append(@" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + @" AND clnt.CLIENT_CODE = a.CLIENT_CODE)");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            sb.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            sb.Append(@" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            sb.Append(@" LEFT OUTER JOIN IL_SETTLEMENT_TYPE_SETUP_T sett_t ON (sett.ORG_ID = sett_t.ORG_ID and sett.SETT_TYPE = sett_t.TYPE_CODE)");
            sb.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            sb.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            // sett_t.TYPE_CODE is tested here, so the left join to IL_SETTLEMENT_TYPE_SETUP_T also
            // behaves as a required match.
            sb.Append (@" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND (sett_t.TYPE_CODE = 5 or sett_t.TYPE_CODE = 6) AND sett.POST_FLAG = 'Y' AND sett.process_tag = 'Y' AND " + DBSyntax.NVL + @"(sett.CANCEL_FLAG,'N') <> 'Y' AND a.ENDORSEMENT_NO=0 AND a.undwt_status IN ('8','14','15','16') ");
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                // Quotes in the dates are doubled so the text stays inside its literal; both
                // bounds are inclusive on the truncated settlement date.
                sb.Append(@" AND TRUNC(sett.SETT_DATE) BETWEEN TO_DATE('" + model.DateFrom.Replace("'", "''") + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + @"')  AND TO_DATE('" + model.DateTo.Replace("'", "''") + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')");
            }
			// Every non-aggregated SELECT expression is repeated here verbatim, plus the policy
			// key columns, so a plain column added to the SELECT must also be added here or the
			// query fails. DISTINCT then removes identical groups.
			sb.Append (@"  GROUP BY sett.POST_FLAG, sett.process_tag, sett.CANCEL_FLAG, SETT.SETT_NO, SETT_T.TYPE_DESCRIPTION, to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), rn.PARTNER_REGION_NAME, apbt.PARTNER_BRANCH_NAME, ch.agent_code, a.master_ref_no, nvl(clt_OW.CLIENT_DESC, ''), nvl(clnt.CLIENT_DESC, ''), ow.CNIC_NO, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), dss.STATUS_DESC, CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END, a.BASIC_CONTRIBUTION_MODAL, sett.SETT_AMOUNT, sett.SURRENDER_PROCESSING_FEE, sett.ZAKAT_CHARGES, sett.SURRENDER_CHARGES, sett.NET_SETTLEMENT_AMOUNT, cty.city_name,to_char(sett.SETT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), z.channel_name, CASE WHEN sett_t.CONTRIBUTION_TYPE = 'R' THEN 'Basic' ELSE 'Topup' END, to_char(ts.TOPUP_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"'), a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.DOCUMENT_NO");
			// Ordering is by settlement number only.
			sb.Append (@"  ORDER BY sett.SETT_NO");
			DataTable dt = DB.ExecuteQuery (sb.ToString());
            return dt;
        }
        /// <summary>
        /// Returns policy headers of document type P and endorsement 0 whose undwt_status is one of
        /// the listed codes, one row per distinct combination of output values. The optional range
        /// filters on ISSUE_DATE, not on any status date. Every join is a left join except the
        /// sub-product setup, so a header without a sub-product setup row is dropped.
        /// </summary>
        public DataTable GetLapsedDataQuery(CommonParamsDataModel model)
        {
            StringBuilder sb = new StringBuilder();
			
			sb.Append (@" SELECT DISTINCT ");
			// Agingg is the absolute day gap between today and the earliest history date for the
			// listed status codes; an earliest date 40 days ago gives abs(-40) = 40. With no such
			// history row it is null.
			sb.Append (@" abs((SELECT min(TRUNC(idht.STATUS_DATE)) REINS_DATE FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + @" AND idht.STATUS_CODE IN ('17','18','19','20','21','23')) - trunc(sysdate)) Agingg, ");
			sb.Append (@" CTY.CITY_NAME City," + DBSyntax.NVL + @"(ow.first_name, '') || ' ' || " + DBSyntax.NVL + @"(ow.middle_name, '') || ' ' || " + DBSyntax.NVL + @"(ow.last_name, '') AS OwnerName,");
			sb.Append(@" TO_CHAR(a.CANCEL_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')CANCEL_DATE, TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') RiskCommencementDate,z.channel_name AgencyName,");
			sb.Append(@" ( SELECT  SUM(i.BASIC_CONTRIBUTION_MODAL) FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE " + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + @" AND " + DBSyntax.NVL + @"(i.POSTING_TAG, 'N') = 'Y' ) TotalPaidContribution,");
			// DUE_DATE is the earliest due date among installments not yet posted (POSTING_TAG not
			// Y, null included), and null once all are posted.
			sb.Append(@" ( SELECT TO_CHAR(min(i.DUE_DATE), '" + DateFormats.DD_MON_YYYY_DASH + @"') FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE " + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + @" AND " + DBSyntax.NVL + @"(i.POSTING_TAG, 'N') <> 'Y' ) DUE_DATE,");
			sb.Append(@" apbt.PARTNER_BRANCH_NAME branchname,apbt.PARTNER_BRANCH_ID AdditionalLoading_FE,dss.STATUS_DESC MembershipStatus,A.POLICY_TERM DataColumn6,A.PAYMENT_TERM DataColumn9, ");
            sb.Append (@" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,");
			// Annualizes the modal contribution: M × 12, Q × 4, H × 2, anything else unchanged, so
			// 1,000 monthly gives 12,000.
			sb.Append(@" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalAnnualContribution,");
            sb.Append(@" (SELECT SUM(inst.BASIC_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst ");
            sb.Append (@" WHERE " + DocHeaderUtilityILAS.GetRelationWhere("inst", "a") + @" AND " + DBSyntax.NVL + @"(inst.POSTING_TAG, 'N') = 'Y') TotalContribution,");
            sb.Append(@" a.basic_contribution_modal BasicContribution,TO_CHAR(A.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"') ISSUE_DATE,A.TOPUP_AMOUNT TopUpContribution,A.PAYMENT_TERM DataColumn9,dss.STATUS_DESC MembershipStatus,a.master_ref_no MembershipNumber,a.CNIC_NO MemberCNIC, ");
            // MemberName and ParticipantName are built from the same client name parts, joined by
            // single spaces.
            sb.Append(DBSyntax.NVL + @"(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + @"(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS MemberName,");
            sb.Append(DBSyntax.NVL + @"(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + @"(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS ParticipantName,");
            // Lapsed is the most recent history date whose status equals the header's current
            // undwt_status. Ordering by date descending and then FETCH NEXT 1 ROWS keeps only that
            // one.
            sb.Append(@" (SELECT (TO_CHAR(STATUS_DATE, '" + DateFormats.DD_MON_YYYY_DASH + @"')) LAST_status_date FROM IL_DOC_HISTORY_T idht WHERE " + DocHeaderUtilityILAS.GetRelationWhere("idht", "a") + " AND idht.STATUS_CODE = a.UNDWT_STATUS ");
            sb.Append (@" ORDER BY STATUS_DATE DESC FETCH NEXT 1 ROWS ONLY ) Lapsed FROM il_doc_header_t a");
			sb.Append(@" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
            sb.Append(@" LEFT OUTER JOIN il_doc_address_t b ON (" + DocHeaderUtilityILAS.GetRelationWhere ("a", "b") + ""+ " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + @" AND clnt.ENTRY_TYPE = 'CL' )");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T ow ON  (" + DocHeaderUtilityILAS.GetRelationWhere ("ow", "clnt") + @" AND ow.client_code = clnt.client_code ) ");
            sb.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere ("pers_info", "clnt") + @" AND clnt.client_code = pers_info.client_code)");
            sb.Append(@" LEFT OUTER JOIN il_doc_contact_t e ON (" + DocHeaderUtilityILAS.GetRelationWhere ("e", "clnt") + @" AND clnt.client_code = e.client_code)");
			sb.Append(@" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
			sb.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
			sb.Append(@" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.CHANNEL_ID = y.CHANNEL_ID AND a.partner_id = y.partner_id )");
			sb.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
			sb.Append(@" LEFT OUTER JOIN AM_AGENT_PARTNER_T aapt ON (aapt.ORG_ID = a.ORG_ID AND aapt.AGENT_ID = a.AGENT_ID and aapt.partner_id = a.partner_id )");
			sb.Append(@" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T aapbt ON (aapbt.ORG_ID = aapt.ORG_ID AND aapbt.AGENT_ID = aapt.AGENT_ID AND aapbt.PARTNER_ID = a.PARTNER_ID AND aapbt.BRANCH_ID = a.PARTNER_BRANCH_ID)");
			sb.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = a.partner_id  AND apbt.PARTNER_BRANCH_ID  =A.partner_branch_id)");
			sb.Append(@" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            sb.Append (@" LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE ) ");
            sb.Append(@" LEFT OUTER JOIN TK_ILL_DOC_UNDWT_REASONS xy ON (" + DocHeaderUtilityILAS.GetRelationWhere ("a", "xy") + ") ");
            sb.Append(@" WHERE a.DOC_REFERENCE_KEY IS NOT NULL  ");
			sb.Append(@" AND a.ENDORSEMENT_NO = 0 AND a.document_type = 'P' AND a.undwt_status IN (17,18,19,20,21)");
            // Without both dates no date filter is applied and all matching policies come back.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
            {
                sb.Append(@" AND TRUNC(a.ISSUE_DATE) BETWEEN TO_DATE('" + model.DateFrom.Replace("'", "''") + "','" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')  AND TO_DATE('" + model.DateTo.Replace("'", "''") + "', '" + PelnoLor.GetGlobalInputDateFormat().ToLower() + "')");
            }
            // No ORDER BY is given, so row order is left to the database.
            DataTable dt = DB.ExecuteQuery(sb.ToString());
            return dt;
        }
    }

}
