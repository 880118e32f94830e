/*
 * Builds the SQL for two listings of base policy documents at status 8 or 10. One shows each
 * membership's stamp-duty charge; the other shows document dispatch, receipt and acknowledgement
 * dates. Both start from header alias a and bring in member name, branch, region, agent and sum
 * assured through joins. They append the caller's WHERE fragments raw and add a status equality
 * unless Status is exactly "All". Before that value is placed in the SQL literal, a null Status is
 * replaced through ?? and each single quote is doubled.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using System.Data.Common;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// Returns SQL with one row per code-'2' charge of each membership, alongside its branch
        /// and the sum assured of its basic benefit.
        /// </summary>
        public string GetStampDutyQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" ");
            query.Append(" SELECT ch.agent_code DataColumn11, ");
            // Shows the branch manual code, or the branch name when there is no manual code.
            query.Append(DBSyntax.NVL + "(apbt.BRANCH_MANUAL_CODE, apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE, ");
            query.Append(" apbt.PARTNER_BRANCH_NAME branchname, dss.STATUS_DESC MembershipStatus, a.master_ref_no MembershipNumber,");
            query.Append(DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name, '') AS MemberName, ");
            query.Append(" a.CNIC_NO MemberCNIC, ");
            // Annualised: a quarterly modal total of 2,500 gives 10,000, and modes other than M, Q
            // and H pass through unchanged.
            query.Append(" CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalContribution, ");
            // Face is the sum assured of the basic-benefit rider, PlaceOfIssue is the issuing
            // branch's description, and the stamp-duty rate and amount come from the charge row.
            query.Append(" TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') RiskCommencementDate, riders.SUM_ASSURED Face, bs.BRANCH_DESC PlaceOfIssue, idct.CHARGE_RATE StampDutyRate,  idct.CHARGES_AMOUNT StampDutyAmount, rn.PARTNER_REGION_NAME Region FROM il_doc_header_t a");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = 'CL') ");
            query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            // An inner join, so headers whose product pair has no sub-product setup row are left
            // out.
            query.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)");
            // The 'B' mapping names the basic benefit, and riders then picks the document's rider
            // for that benefit. Several 'B' mappings would give several rows.
            query.Append(" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T gbstm ON c.ORG_ID = gbstm.ORG_ID AND c.MAIN_PRODUCT_CODE = gbstm.MAIN_PRODUCT_CODE AND c.SUB_PRODUCT_CODE = gbstm.SUB_PRODUCT_CODE AND gbstm.MAPPING_TYPE = 'B' ");
            query.Append(" LEFT OUTER JOIN TK_ILL_DOC_RIDERS riders ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("riders", "a") + " AND riders.benefit_code = gbstm.BENEFIT_CODE) ");
            query.Append(" LEFT OUTER JOIN AM_AGENT_CHANNEL_T Y ON (a.org_id = y.ORG_ID AND a.agent_id = y.AGENT_ID AND a.PARTNER_ID = y.PARTNER_ID AND a.CHANNEL_ID = y.CHANNEL_ID)");
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID AND y.CHANNEL_ID = z.CHANNEL_ID)");
            // The branch is reached through the agent's partner and partner-branch links, so it
            // appears only when the agent is linked to the header's partner branch. The delivery
            // report instead joins the branch directly from the header.
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_T aapt ON (aapt.ORG_ID = a.ORG_ID AND aapt.AGENT_ID = a.AGENT_ID and aapt.partner_id = a.partner_id )");
            query.Append(" LEFT OUTER JOIN AM_AGENT_PARTNER_BRANCHES_T aapbt ON (aapbt.ORG_ID = aapt.ORG_ID AND aapbt.AGENT_ID = aapt.AGENT_ID AND aapbt.PARTNER_ID = a.PARTNER_ID AND aapbt.BRANCH_ID = a.PARTNER_BRANCH_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = aapbt.ORG_ID AND apbt.PARTNER_ID = aapbt.PARTNER_ID AND apbt.PARTNER_BRANCH_ID = aapbt.BRANCH_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            query.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            query.Append(" LEFT OUTER JOIN IL_DECISION_SETUP_T idst ON (a.org_id = IDST.ORG_ID AND a.UNDWT_DECISION = IDST.DECISION_CODE )");
            // Although written as an outer join, the charge row must exist, because the WHERE
            // clause requires CHARGE_CODE '2'. A document's other charges produce no rows.
            query.Append(" LEFT OUTER JOIN IL_DOC_CHARGES_T idct ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("idct", "a") + ")");
            query.Append(" LEFT OUTER JOIN tk_branch_setup_t bs ON ( bs.ORG_ID = a.ORG_ID  AND bs.BRANCH_ID = a.BRANCH_ID )");
            // Keeps current documents (REVISED_TAG NULL) that have a reference key and status 8 or
            // 10.
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL and a.undwt_status IN (8,10)");
            // The channel fragment and then the date fragment go in raw, so each must be empty or
            // begin with AND.
            query.Append(WHEREChannal);
            query.Append(WHEREDateFrom);
            query.Append(" AND idct.CHARGE_CODE = '2'");
            query.Append(" AND a.document_type='P' AND a.ENDORSEMENT_NO = 0");
            if (Status != "All")
            {
                // Doubling each single quote keeps the value inside one SQL literal. The resulting
                // equality is ANDed with the 8-or-10 condition.
                query.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
            }
            return query.ToString();
        }

        /// <summary>
        /// Returns SQL listing base 'P' documents at status 8 or 10 with consignment number and the
        /// dispatch, receipt and acknowledgement dates.
        /// </summary>
        public string GetDocumentDeliveryReport(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT " + DBSyntax.NVL + "(apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE,");
            query.Append(" apbt.PARTNER_BRANCH_NAME branchname, ch.agent_code DataColumn11, a.master_ref_no MembershipNumber, TO_CHAR(a.ISSUE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') MembershipIssueDate,");
            query.Append(DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS MemberName,");
            query.Append(" a.CNIC_NO MemberCNIC, TO_CHAR(A.COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') RiskCommencementDate, dss.STATUS_DESC MembershipStatus,");
            query.Append(" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,");
            // AgentCode here holds the agent's id, while DataColumn11 holds agent_code.
            query.Append(" CASE a.PAYMENT_MODE   WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalContribution, riders.SUM_ASSURED Face, a.TOPUP_AMOUNT TopUpContribution, ch.AGENT_NAME AgentName, ch.agent_id AgentCode, CTY.CITY_NAME City, z.channel_name AgencyName, a.consignment_no ConsignmentNumber,");
            // Each date is formatted with the shared mask and is NULL when the header has no such
            // date.
            query.Append(" TO_CHAR(a.DOC_DISPATCH_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') DocumentDeliveryDate, TO_CHAR(a.DOC_RECEIVE_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') ReceiveDate, TO_CHAR(a.RECEIVE_ACK_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') AckDate, rn.PARTNER_REGION_NAME Region, sps.DESCRIPTION subproductname FROM il_doc_header_t a");
            query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("b", "a") + " AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL')");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = 'CL' )");
            query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            // Inner join on every rider of the document, with no benefit filter. Documents without
            // riders are left out, and a document with three riders appears three times, each row
            // with that rider's SUM_ASSURED as Face.
            query.Append(" INNER JOIN TK_ILL_DOC_RIDERS riders ON (" + Services.ILAS.DocHeaderUtilityILAS.GetRelationWhere("riders", "a") + ")");
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            query.Append(" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            query.Append(" LEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sps on (sps.ORG_ID = a.ORG_ID and sps.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE and sps.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)");
            // Keeps current base documents at status 8 or 10; the document-type condition is added
            // after the fragments.
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.ENDORSEMENT_NO = '0' and a.undwt_status IN (8,10)");
            // The channel, agent, city, state, country and date fragments are appended in this
            // order, and each must be empty or begin with AND.
            query.Append(WHEREChannal);
            query.Append(WHEREAgent);
            query.Append(WHERECity);
            query.Append(WHEREState);
            query.Append(WHERECountryCode);
            query.Append(WHEREDateFrom);
            query.Append(" AND a.document_type='P'");
            if (Status != "All")
            {
                // Quotes are doubled as in the stamp-duty query; "All" skips the condition.
                query.Append(" and a.undwt_status = '" + (Status ?? "").Replace("'", "''") + "'");
            }
            return query.ToString();
        }
    }
}
