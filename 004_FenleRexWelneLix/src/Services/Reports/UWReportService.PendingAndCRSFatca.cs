/*
 * Builds SQL text for two underwriting reports: one lists applications still pending requirements,
 * the other lists posted policies whose non-financial alterations put the address or contact
 * country under the CRS or FATCA label. Neither method runs a query or keeps state; each returns a
 * string for the caller to execute. Caller-built WHERE fragments are pasted in verbatim, so each
 * must start with its own connective such as " AND". A Status of "All" adds no status filter; any
 * other value is matched after its single quotes are doubled.
 */
using System;
using System.Linq;
using System.Web;
using LinqToExcel;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using System.Text;
using DevExpress.XtraPrinting.DataNodes;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService

    {
        /// <summary>
        /// Overwrites query_UAL, so the value passed in is never read. The query then goes in this
        /// order: base SELECT and fixed WHERE, the eight fragments, the optional status filter,
        /// then GROUP BY. The fragments must therefore contain only WHERE predicates; anything else
        /// would land before GROUP BY and break the statement.
        /// </summary>
        public String GetPendingRequirementQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string WHEREDateFrom)
        {
            // The basic_benefit CTE holds the benefit codes mapped as 'B' for ORG_ID 5. The inner
            // join to it drops documents with no such mapping, and the rider join uses it to
            // exclude the basic benefit, so rider columns only describe the other riders. The
            // status subquery takes the latest history row by SERIAL_NO whose code equals the
            // current UNDWT_STATUS. AgingDayWise is the largest day gap between today and any
            // medical post_date in the group: posts made 10 and 3 days ago give 10. PendingReq
            // joins the requirement descriptions, ordered by REQ_CODE.
            query_UAL = " with basic_benefit as (SELECT\r\n\t\t\t\t\t\t\tBENEFIT_CODE,\r\n\t\t\t\t\t\t\t\tMAIN_PRODUCT_CODE,\r\n\t\t\t\t\t\t\tSUB_PRODUCT_CODE\r\n\t\t\t\t\t\tFROM\r\n\t\t\t\t\t\t\tGLAS_SUB_PROD_BENEFIT_MAP_T spb\r\n\t\t\t\t\t\tWHERE\r\n\t\t\t\t\t\t\tMAPPING_TYPE = 'B'\r\n\t\t\t\t\t\t\tAND ORG_ID = 5)SELECT\r\n\t\t\t\t\t\t\t\t" + DBSyntax.NVL + "(apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE,\r\n\t\t\t\t\t\t\t\tapbt.PARTNER_BRANCH_NAME branchname,\r\n\t\t\t\t\t\t\t\tch.agent_code DataColumn11,\r\n\t\t\t\t\t\ta.master_ref_no MembershipNumber,\r\n\t\t\t\t\t\t" + DBSyntax.NVL + "(clnt.first_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.middle_name, '') || ' ' || " + DBSyntax.NVL + "(clnt.last_name,'') AS MemberName,\r\n\t\t\t\t\t\ta.CNIC_NO MemberCNIC,\r\n\t\t\t\t\tsps.DESCRIPTION subproductname,\r\n\t\t\t\t\t\t\t\t\t\t\t(\r\n\t\t\t\t\t\tSELECT\r\n\t\t\t\t\t\t\tdss.STATUS_DESC status\r\n\t\t\t\t\t\tFROM\r\n\t\t\t\t\t\t\tIL_DOC_HISTORY_T idht\r\n\t\t\t\t\t\tLEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON\r\n\t\t\t\t\t\t\t(dss.ORG_ID = idht.ORG_ID\r\n\t\t\t\t\t\t\t\tAND dss.STATUS_CODE = idht.STATUS_CODE AND dss.STATUS_CODE = a.UNDWT_STATUS)\r\n\t\t\t\t\t\tWHERE\r\n\t\t\t\t\t\t\ta.ORG_ID = idht.ORG_ID\r\n\t\t\t\t\t\t\tAND a.BRANCH_ID = idht.BRANCH_ID\r\n\t\t\t\t\t\t\tAND a.MAIN_PRODUCT_CODE = idht.MAIN_PRODUCT_CODE\r\n\t\t\t\t\t\t\tAND a.SUB_PRODUCT_CODE = idht.SUB_PRODUCT_CODE\r\n\t\t\t\t\t\t\tAND a.TAKAFUL_TYPE = idht.TAKAFUL_TYPE\r\n\t\t\t\t\t\t\tAND a.DOCUMENT_TYPE = idht.DOCUMENT_TYPE\r\n\t\t\t\t\t\t\tAND a.DOCUMENT_NO = idht.DOCUMENT_NO\r\n\t\t\t\t\t\t\tAND a.RECORD_TYPE = idht.RECORD_TYPE\r\n\t\t\t\t\t\t\tAND a.DOCUMENT_YEAR = idht.DOCUMENT_YEAR\r\n\t\t\t\t\t\t\tAND a.ISSUE_COUNT = idht.ISSUE_COUNT\r\n\t\t\t\t\t\t\tAND a.ENDORSEMENT_NO = idht.ENDORSEMENT_NO\r\n\t\t\t\t\t\t\tAND a.APPLICATION_ID = idht.APPLICATION_ID\r\n\t\t\t\t\t\t\tAND dss.STATUS_CODE IS NOT NULL\r\n\t\t\t\t\t\t\torder by idht.SERIAL_NO DESC FETCH FIRST 1 ROWs only) status,\r\n\t\t\t\t\t\tsps.DESCRIPTION subproductname,\r\n\t\t\t\t\t\ta.ADVANCE_AMOUNT SuspenseAmount,\r\n\t\t\t\t\t\ta.basic_contribution_modal BasicContribution,\r\n\t\t\t\t\t\t\t\t\t\t\t\t\triders.CONTRIBUTION RiderContribution,\r\n\t\t\t\t\t\t\tCASE\r\n\t\t\t\t\t\t\tWHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY'\r\n\t\t\t\t\t\t\tWHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'\r\n\t\t\t\t\t\t\tWHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY'\r\n\t\t\t\t\t\t\tWHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'\r\n\t\t\t\t\t\t\tELSE '-'\r\n\t\t\t\t\t\tEND AS ModeofContribution,\r\n\t\t\t\t\t\t\ta.TOTAL_CONTRIBUTION_MODAL TotalContribution,\r\n\t\t\t\t\t\triders.rider_rate rated_nonrated,\r\n\t\t\t\t\t\triders.SUM_ASSURED Face,\r\n\t\t\t\t\t\tch.AGENT_NAME AgentName,\r\n\t\t\t\t\t\tch.agent_id AgentCode,\r\n\t\t\t\t\t\tmax((trunc(" + DBSyntax.GetSysdateSyntax() + ") - trunc(dmed.post_date))) AgingDayWise,\r\n\t\t\t\t\t\t\tz.channel_name AgencyName,\r\n\t\t\t\t\t\t\ta.TOPUP_AMOUNT TopUpContribution,\r\n\t\t\t\t\t\t\triders.CONTRIBUTION_MODAL RiderContribution,\r\n\t\t\t\t\t\tLISTAGG(uwdtl.DESCRIPTION, ', ') WITHIN GROUP (\r\n\t\t\t\t\t\tORDER BY uwdtl.REQ_CODE ASC) AS PendingReq\r\n\t\t\t\t\tFROM\r\n\t\t\t\t\t\til_doc_header_t a\r\n\t\t\t\t\tINNER JOIN BASIC_BENEFIT b on ( b.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND b.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE )\r\n\t\t\t\t\tLEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (" + DocHeaderUtilityILAS.GetRelationWhere("clnt", "a") + " AND clnt.ENTRY_TYPE = 'CL' )\r\n\t\t\t\t\tLEFT OUTER JOIN IL_DOC_CLIENT_PERS_INFO_T pers_info ON (" + DocHeaderUtilityILAS.GetRelationWhere("pers_info", "a") + " and clnt.client_code=pers_info.client_code)\r\n\t\t\t\t\tLEFT OUTER JOIN (\r\n\t\t\t\t\t\tSELECT\r\n\t\t\t\t\t\t\tp.APPLICATION_ID,\r\n\t\t\t\t\t\t\tp.ORG_ID,\r\n\t\t\t\t\t\t\tABBREVIATION,\r\n\t\t\t\t\t\t\tDESCRIPTION\r\n\t\t\t\t\t\tFROM\r\n\t\t\t\t\t\t\tGEN_PARAM_SETUPHD_T p,\r\n\t\t\t\t\t\t\tGEN_PARAM_SETUP_DTL_T f\r\n\t\t\t\t\t\tWHERE\r\n\t\t\t\t\t\t\tp.ORG_ID = f.ORG_ID\r\n\t\t\t\t\t\t\tAND p.APPLICATION_ID = f.APPLICATION_ID\r\n\t\t\t\t\t\t\tAND p.SETUP_ID = f.SETUP_ID\r\n\t\t\t\t\t\t\tAND p.SETUP_NAME = 'CLIENT TITLE' ) nob3 ON\r\n\t\t\t\t\t\t(nob3.ORG_ID = a.org_id\r\n\t\t\t\t\t\t\tAND nob3.APPLICATION_ID = '12'\r\n\t\t\t\t\t\t\tAND nob3.ABBREVIATION = pers_info.title)\r\n\t\t\t\t\tLEFT OUTER JOIN TK_ILL_DOC_RIDERS riders ON (" + DocHeaderUtilityILAS.GetRelationWhere("riders", "a") + " and riders.BENEFIT_CODE <> b.BENEFIT_CODE)\r\n\t\t\t\t\tLEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)\r\n\t\t\t\t\tLEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)\r\n\t\t\t\t\tLEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)\r\n\t\t\t\t\tLEFT OUTER JOIN IL_DOC_MED_DTL_T dmed ON (" + DocHeaderUtilityILAS.GetRelationWhere("dmed", "a") + ")\r\n\t\t\t\t\tLEFT OUTER JOIN GLAS_UNDWT_REQ_SETUP_T uwhd ON (uwhd.ORG_ID = dmed.ORG_ID AND uwhd.REQ_TYPE_CODE = dmed.REQ_TYPE_CODE AND uwhd.REQ_CODE = dmed.UW_CODE )\r\n\t\t\t\t\tLEFT OUTER JOIN GLAS_UNDWT_REQ_DTL_SETUP_T uwdtl ON (uwdtl.ORG_ID = uwhd.ORG_ID AND uwdtl.REQ_CODE = uwhd.REQ_CODE )\r\n\t\t\t\t\tLEFT OUTER JOIN GLAS_SUB_PRODUCT_SETUP_T sps on (sps.ORG_ID = a.ORG_ID and sps.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE and sps.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE)\r\n\t\t\t\t\tWHERE a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL AND a.convert_tag IS NULL AND a.revised_tag IS null AND a.policy_posted IS NULL\r\n\t\t\t\t\tand a.undwt_status IN (1,2,3,9) AND " + DBSyntax.NVL + "(a.POLICY_POSTED, 'N') <> 'Y' AND a.ENDORSEMENT_NO = 0 ";


            // Each fragment is appended with +=; a null fragment adds nothing because C#
            // concatenates null as an empty string. WHEREDateFrom always comes last.
            query_UAL += WHEREPolicies;
            query_UAL += WHEREPartner;
            query_UAL += WHEREChannal;
            query_UAL += WHEREAgent;
            query_UAL += WHERECity;
            query_UAL += WHEREState;
            query_UAL += WHERECountryCode;
            query_UAL += WHEREDateFrom;

            // A null Status is not equal to "All", so it still adds the filter; Status?.Replace
            // returns null, which concatenates to an empty literal: a.undwt_status = ''.
            if (Status != "All")
            {
                // Doubling quotes keeps a value inside its literal; for example, 2'x becomes
                // '2''x'. The status code is compared as text.
                query_UAL = query_UAL + " and a.undwt_status = '" + Status?.Replace("'", "''") + "'";
            }
            // The GROUP BY must list every non-aggregated select column, so a column added to the
            // SELECT above must also be added here. The full document key is in the list, so two
            // documents never merge. Because the rider columns are grouped too, a document with
            // two different riders produces two rows.
            query_UAL += " GROUP BY apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME,ch.agent_code,a.master_ref_no,a.CNIC_NO ,a.ADVANCE_AMOUNT,\ta.basic_contribution_modal,\triders.CONTRIBUTION,riders.SUM_ASSURED,ch.AGENT_NAME,ch.agent_id,z.channel_name,a.TOPUP_AMOUNT,riders.CONTRIBUTION_MODAL,clnt.first_name,clnt.middle_name,clnt.last_name,a.PAYMENT_MODE,a.TOTAL_CONTRIBUTION_MODAL,a.creation_date,riders.rider_rate,sps.DESCRIPTION,a.ORG_ID,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT,a.ENDORSEMENT_NO,a.APPLICATION_ID, a.UNDWT_STATUS";
            return query_UAL;
        }

        /// <summary>
        /// Only WHEREPolicies, Status, DateTo, DateFrom and CRSF shape the query. The issue-date
        /// BETWEEN takes DateTo as its first bound and DateFrom as its second, and both are parsed
        /// with DateFormats.DD_MM_YYYY and are inclusive. CRSF may add a further country filter.
        /// </summary>
        public String GetCRSFatcaQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string DateTo, string DateFrom, string CRSF)
        {
            // REPORT_TYPE is read from CONT, whose country is chosen in the join further down.
            // Code '001' gives an empty label, '003' gives 'FATCA', and any other code gives
            // 'CRS'.
            StringBuilder query_UALBuilder = new StringBuilder(" SELECT CONT2.COUNTRY_DESC AS Contact_Country, CONT1.COUNTRY_DESC AS Address_Country, a.ENDORSEMENT_NO DataColumn9, NFA.SUB_ACTIVITY_DESCRIPTION, ");
            query_UALBuilder.Append("	CASE WHEN CONT.COUNTRY_CODE = '001' THEN '' WHEN CONT.COUNTRY_CODE = '003' THEN 'FATCA' ELSE 'CRS' END AS REPORT_TYPE," +
                                    "cont.COUNTRY_DESC,Cont.COUNTRY_CODE,a.DOCUMENT_TYPE ,a.ENDORSEMENT_NO ,a.NON_FINANCIAL_SUB_ACTIVITY,a.NON_FINANCIAL_ACTIVITY , apbt.PARTNER_BRANCH_NAME branchname, rn.PARTNER_REGION_NAME Region, " +
                                    " ch.agent_code DataColumn11, a.PAYMENT_MODE, a.master_ref_no MembershipNumber, nvl(clnt.first_name, '') || ' ' || nvl(clnt.middle_name, '') || ' ' || nvl(clnt.last_name,'') AS MemberName, a.CNIC_NO MemberCNIC, dss.STATUS_DESC MembershipStatus, a.TOTAL_CONTRIBUTION_MODAL ModalContribution, ");
            // TotalContribution sums the posted installments (POSTING_TAG 'Y') of the same
            // document, fixed to issue count 1 and endorsement 0, whatever endorsement the outer
            // row has. If no posted installment exists, the SUM yields NULL, not zero.
            query_UALBuilder.Append("	(SELECT SUM(inst.TOTAL_CONTRIBUTION_MODAL) FROM IL_DOC_INSTALLMENTS_ALLOC_T inst ");
            query_UALBuilder.Append("	WHERE inst.ORG_ID=a.ORG_ID and inst.BRANCH_ID=a.BRANCH_ID and inst.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and inst.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and inst.TAKAFUL_TYPE=a.TAKAFUL_TYPE and inst.DOCUMENT_TYPE=a.DOCUMENT_TYPE and inst.RECORD_TYPE=a.RECORD_TYPE and inst.DOCUMENT_YEAR=a.DOCUMENT_YEAR  and inst.ISSUE_COUNT=1 and inst.ENDORSEMENT_NO=0 and inst.APPLICATION_ID=a.APPLICATION_ID and inst.DOCUMENT_NO=a.DOCUMENT_NO AND nvl(inst.POSTING_TAG, 'N') = 'Y') TotalContribution, ");
            // Annualises the modal contribution. A monthly 1,000 gives 12,000, quarterly gives ×4
            // and half-yearly ×2; 'A' and any other mode pass the modal amount through unchanged.
            query_UALBuilder.Append("	CASE a.PAYMENT_MODE   WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2  ELSE a.TOTAL_CONTRIBUTION_MODAL END AS AnnualContribution,");
            query_UALBuilder.Append("	CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY'  WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY'  WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY'  ELSE '-'  END AS ModeofContribution, b.ADDRESS_DESCRIPTION Address,  contact.MOBILE_PHONE DataColumn8,");
            query_UALBuilder.Append("	TO_CHAR(A.COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RiskCommencementDate, z.channel_name AgencyName, ");
            // The database function get_policy_cashvalue_f is called twice per row, with the third
            // argument set to 1 and then 2, both as of today's truncated date. Its cost grows with
            // the number of rows returned.
            query_UALBuilder.Append("	get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,1,TRUNC (sysdate )) cash_value_regular," +
                                    "  get_policy_cashvalue_f (a.ORG_ID,a.master_ref_no,2,TRUNC (sysdate )) cash_value_topup FROM il_doc_header_t a");
            // The address, contact and client joins all pick the entry type the same way: 'CL'
            // when NON_FINANCIAL_ACTIVITY is 2, otherwise 'PY'. This keeps all three describing
            // the same party.
            query_UALBuilder.Append(" LEFT OUTER JOIN il_doc_address_t b ON (b.ORG_ID=a.ORG_ID and b.BRANCH_ID=a.BRANCH_ID and b.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and b.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and b.TAKAFUL_TYPE=a.TAKAFUL_TYPE and b.DOCUMENT_TYPE=a.DOCUMENT_TYPE and b.RECORD_TYPE=a.RECORD_TYPE and b.DOCUMENT_YEAR=a.DOCUMENT_YEAR and b.ISSUE_COUNT=a.ISSUE_COUNT and b.ENDORSEMENT_NO=a.ENDORSEMENT_NO and b.APPLICATION_ID=a.APPLICATION_ID and b.DOCUMENT_NO=a.DOCUMENT_NO ");

            query_UALBuilder.Append("	AND b.ENTRY_TYPE  = CASE WHEN A.NON_FINANCIAL_ACTIVITY =2 THEN 'CL' ELSE 'PY' END  )");
            query_UALBuilder.Append(" LEFT OUTER JOIN il_doc_CONTACT_t contact ON (contact.ORG_ID=a.ORG_ID and contact.BRANCH_ID=a.BRANCH_ID and contact.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and contact.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and contact.TAKAFUL_TYPE=a.TAKAFUL_TYPE and contact.DOCUMENT_TYPE=a.DOCUMENT_TYPE and contact.RECORD_TYPE=a.RECORD_TYPE and contact.DOCUMENT_YEAR=a.DOCUMENT_YEAR and contact.ISSUE_COUNT=a.ISSUE_COUNT and contact.ENDORSEMENT_NO=a.ENDORSEMENT_NO and contact.APPLICATION_ID=a.APPLICATION_ID and contact.DOCUMENT_NO=a.DOCUMENT_NO ");
            query_UALBuilder.Append("	AND contact.ENTRY_TYPE  = CASE WHEN A.NON_FINANCIAL_ACTIVITY =2 THEN 'CL' ELSE 'PY' END  )");
            query_UALBuilder.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID=a.ORG_ID and clnt.BRANCH_ID=a.BRANCH_ID and clnt.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and clnt.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and clnt.TAKAFUL_TYPE=a.TAKAFUL_TYPE and clnt.DOCUMENT_TYPE=a.DOCUMENT_TYPE and clnt.RECORD_TYPE=a.RECORD_TYPE and clnt.DOCUMENT_YEAR=a.DOCUMENT_YEAR and clnt.ISSUE_COUNT=a.ISSUE_COUNT and clnt.ENDORSEMENT_NO=a.ENDORSEMENT_NO and clnt.APPLICATION_ID=a.APPLICATION_ID and clnt.DOCUMENT_NO=a.DOCUMENT_NO ");
            query_UALBuilder.Append("	AND clnt.ENTRY_TYPE  = CASE WHEN A.NON_FINANCIAL_ACTIVITY =2 THEN 'CL' ELSE 'PY' END )");
            query_UALBuilder.Append("	LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)");
            query_UALBuilder.Append("	LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            query_UALBuilder.Append("	LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            // CONT1 is the country of the address row and CONT2 the country of the contact row.
            // Both are shown as columns, and CRSF tests them.
            query_UALBuilder.Append("	LEFT OUTER JOIN COUNTRY CONT1 ON (CONT1.COUNTRY_CODE=B.COUNTRY_CODE)  ");
            query_UALBuilder.Append("	LEFT OUTER JOIN COUNTRY CONT2 ON (CONT2.COUNTRY_CODE=contact.COUNTRY_CODE)");

            // CONT takes the address country when the sub-activity is 6 or 7, and the contact
            // country otherwise. That one value drives REPORT_TYPE and the <> '001' filter.
            query_UALBuilder.Append("	LEFT OUTER JOIN COUNTRY CONT ON (CONT.COUNTRY_CODE = case when  a.NON_FINANCIAL_SUB_ACTIVITY IN(6,7) then B.COUNTRY_CODE else contact.COUNTRY_CODE end)    ");
            query_UALBuilder.Append("	LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = a.partner_id  AND apbt.PARTNER_BRANCH_ID  =A.partner_branch_id)");
            query_UALBuilder.Append("	LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            // This is an inner join, so a header whose activity and sub-activity pair has no
            // NON_FINANCIAL_SUB_ACTIVITY_T row is left out of the report.
            query_UALBuilder.Append("	inner join NON_FINANCIAL_SUB_ACTIVITY_T NFA ON (NFA.ORG_ID = A.ORG_ID AND NFA.ACTIVITY_CODE = A.NON_FINANCIAL_ACTIVITY AND NFA.SUB_ACTIVITY_CODE = A.NON_FINANCIAL_SUB_ACTIVITY)");

            query_UALBuilder.Append("	WHERE  a.DOC_REFERENCE_KEY IS NOT NULL and a.REVISED_TAG IS NULL ");
            // CONT.country_code <> '001' also removes rows where CONT found no country, because a
            // comparison with NULL is not true. The header row kept is the highest endorsement
            // among the qualifying ALT_NF alterations issued in the date range. If none qualifies,
            // MAX returns NULL and the document drops out.
            query_UALBuilder.Append("	AND a.document_type='P' AND nvl(a.posting_tag ,'N')= 'Y'  AND a.RECORD_TYPE='O' AND CONT.country_code <> '001'  AND a.ENDORSEMENT_NO = (select max(dh.endorsement_no)  from il_doc_header_t dh where ");
            query_UALBuilder.Append(" dh.ORG_ID=a.ORG_ID and dh.BRANCH_ID=a.BRANCH_ID and dh.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and dh.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE ");
            query_UALBuilder.Append("	and dh.TAKAFUL_TYPE=a.TAKAFUL_TYPE and dh.DOCUMENT_TYPE=a.DOCUMENT_TYPE and dh.RECORD_TYPE=a.RECORD_TYPE and dh.DOCUMENT_YEAR=a.DOCUMENT_YEAR and ");
            query_UALBuilder.Append("	dh.ISSUE_COUNT=a.ISSUE_COUNT and dh.APPLICATION_ID=a.APPLICATION_ID and dh.DOCUMENT_NO=a.DOCUMENT_NO AND dh.ALTERATION_TYPE = 'ALT_NF'  AND dh.RECORD_TYPE='O'");
            // A qualifying alteration is either a payer-same 'Y' change with activity 2 and
            // sub-activity 7 or 8, or a payer-same 'N' change with activity 3 and sub-activity 6
            // or 29. A null PAYER_SAME_TAG counts as 'N'.
            query_UALBuilder.Append("	AND ( (nvl(dh.PAYER_SAME_TAG, 'N')='Y' AND  dh.NON_FINANCIAL_ACTIVITY =2 AND dh.NON_FINANCIAL_SUB_ACTIVITY IN(7,8) ) OR ");
            query_UALBuilder.Append(" (nvl(dh.PAYER_SAME_TAG, 'N')='N' AND dh.NON_FINANCIAL_ACTIVITY =3 AND dh.NON_FINANCIAL_SUB_ACTIVITY IN(6,29)))  ");
            // The final ")" closes the MAX subquery opened above. Both dates have their quotes
            // doubled before being wrapped in TO_DATE.
            query_UALBuilder.Append("  AND DH.ISSUE_DATE BETWEEN TO_DATE('" + DateTo?.Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') AND TO_DATE('" + DateFrom?.Replace("'", "''") + "', '" + DateFormats.DD_MM_YYYY + "'))");
            // WHEREPolicies is appended after the subquery closes, so it filters the outer header
            // rows, not the endorsement search.
            query_UALBuilder.Append(WHEREPolicies);


            if (Status != "All")
            {
                query_UALBuilder.Append("  and a.undwt_status = '" + Status?.Replace("'", "''") + "'");
            }
            // With "C", a row stays if either its address or its contact country is outside '001'
            // and '003'. With "F", it stays if either country is '003'. Null, empty or any other
            // value adds no country filter.
            if (!string.IsNullOrEmpty(CRSF))
            {
                if (CRSF == "C")
                {
                    query_UALBuilder.Append(" AND  (cont1.country_code NOT IN ('001', '003') OR cont2.country_code NOT IN ('001', '003'))");
                }
                if (CRSF == "F")
                {
                    query_UALBuilder.Append(" and (  cont1.country_code = '003' or cont2.country_code = '003')");
                }
            }
            return query_UALBuilder.ToString();
        }

    }
}
