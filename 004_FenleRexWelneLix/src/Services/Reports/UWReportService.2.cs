using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Data.Common;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.ILAS;
using DevExpress.Web.Mvc;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        #region <-- UWOFLP2.2-->		
        public string GetOFLPQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREDateFrom)
        {
            StringBuilder query = new StringBuilder(" SELECT (SELECT SUM(NVL(I.TOTAL_CONTRIBUTION_MODAL, 0)) FROM IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID = a.ORG_ID AND i.BRANCH_ID = a.BRANCH_ID AND i.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND i.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND i.RECORD_TYPE = a.RECORD_TYPE AND i.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND i.ISSUE_COUNT = a.ISSUE_COUNT AND i.ENDORSEMENT_NO = 0 AND i.APPLICATION_ID = a.APPLICATION_ID AND i.DOCUMENT_NO = a.DOCUMENT_NO AND nvl(i.POSTING_TAG, 'N') = 'Y') GROSS_CONTRIBUTION, ");
            query.Append(" (((SELECT SUM(NVL(I.TOTAL_CONTRIBUTION_MODAL, 0)) FROM IL_DOC_INSTALLMENTS_ALLOC_T i WHERE i.ORG_ID = a.ORG_ID AND i.BRANCH_ID = a.BRANCH_ID AND i.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND i.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND i.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND i.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND i.RECORD_TYPE = a.RECORD_TYPE AND i.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND i.ISSUE_COUNT = a.ISSUE_COUNT AND i.ENDORSEMENT_NO = 0 AND i.APPLICATION_ID = a.APPLICATION_ID AND i.DOCUMENT_NO = a.DOCUMENT_NO AND nvl(i.POSTING_TAG, 'N') = 'Y') + nvl(sum(ITST.TOPUP_AMOUNT), 0)) - nvl(sum(IDDT.DEDUCTION_AMOUNT), 0))  AS BasicContribution, ");
            query.Append(" CASE WHEN TRUNC(ABS(TO_DATE(a.RECEIVE_ACK_DATE,'DD-MM-YYYY') - TO_DATE(a.CANCEL_DATE,'DD-MM-YYYY'))) > NVL(c.FLP_DAYS,14) THEN 'OFLP' ELSE 'FLP' END FLPOFLP,");
            query.Append(" CASE WHEN a.CANCELLATION_TYPE = 1 THEN 'Chargeable' WHEN a.CANCELLATION_TYPE = 2 THEN 'Non-Chargeable' ELSE '' END CancellationType,");
            query.Append(" TO_CHAR(a.RECEIVE_ACK_DATE, '" + EvteTec.DD_MON_YYYY_DASH + "') ReceiveacknowledgementDate, ch.agent_code DataColumn11, rn.PARTNER_REGION_NAME Region, CTY.CITY_NAME City,");
            query.Append("	TO_CHAR(a.CANCEL_DATE, '" + EvteTec.DD_MON_YYYY_DASH + "')CANCEL_DATE, TO_CHAR(A.COMM_DATE, '" + EvteTec.DD_MON_YYYY_DASH + "') RiskCommencementDate, z.channel_name AgencyName,");
            query.Append(" (SELECT min(i.DUE_DATE) FROM  IL_DOC_INSTALLMENTS_ALLOC_T i WHERE " + DocHeaderUtilityILAS.GetRelationWhere("i", "a") + " AND " + MilaRo.NVL + "(i.POSTING_TAG, 'N') <> 'Y' ) DUE_DATE,");
            query.Append(" amt.PARTNER_NAME BankName, apbt.PARTNER_BRANCH_NAME branchname, apbt.PARTNER_BRANCH_ID AdditionalLoading_FE, ");
            query.Append("	CASE WHEN a.CANCEL_TAG='Y' THEN 'Cancelled' ELSE dss.STATUS_DESC END MembershipStatus,");
            query.Append("	A.POLICY_TERM DataColumn6, A.PAYMENT_TERM DataColumn9, ");
            query.Append("	CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS ModeofContribution,");
            query.Append("	CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS TotalContribution,");
            query.Append("	TO_CHAR(A.ISSUE_DATE, '" + EvteTec.DD_MON_YYYY_DASH + "') ISSUE_DATE, A.TOPUP_AMOUNT TopUpContribution, A.PAYMENT_TERM DataColumn9,   dss.STATUS_DESC MembershipStatus, a.master_ref_no MembershipNumber, a.CNIC_NO MemberCNIC,");
            query.Append(MilaRo.NVL + "(ow.client_desc,clnt.client_desc) as OwnerName,");
            query.Append(MilaRo.NVL + "(clnt.client_desc,'') AS MemberName");
            query.Append(" FROM il_doc_header_t a");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T OW ON(ow.ORG_ID = a.ORG_ID AND ow.BRANCH_ID = a.BRANCH_ID AND ow.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ow.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ow.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ow.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ow.RECORD_TYPE = a.RECORD_TYPE AND ow.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ow.ISSUE_COUNT = a.ISSUE_COUNT AND ow.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ow.APPLICATION_ID = a.APPLICATION_ID AND ow.DOCUMENT_NO = a.DOCUMENT_NO AND OW.ENTRY_TYPE =CASE NVL (A.PAYER_SAME_TAG, 'N') WHEN 'Y' THEN 'CL' ELSE 'PY' END) ");
            query.Append(" INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code) ");
            query.Append(" LEFT OUTER JOIN il_doc_address_t b ON (a.ORG_ID = b.ORG_ID AND a.BRANCH_ID = b.BRANCH_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND a.RECORD_TYPE = b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND a.ISSUE_COUNT = b.ISSUE_COUNT AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND a.APPLICATION_ID = b.APPLICATION_ID AND a.DOCUMENT_NO = b.DOCUMENT_NO  AND b.CORRESPONDENCE_TAG = 'Y' AND b.ENTRY_TYPE = 'CL' )");
            query.Append(" LEFT OUTER JOIN IL_DOC_CLIENT_T clnt ON (clnt.ORG_ID = a.ORG_ID AND clnt.BRANCH_ID = a.BRANCH_ID AND clnt.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND clnt.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND clnt.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND clnt.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND clnt.RECORD_TYPE = a.RECORD_TYPE AND clnt.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND clnt.ISSUE_COUNT = a.ISSUE_COUNT AND clnt.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND clnt.APPLICATION_ID = a.APPLICATION_ID AND clnt.DOCUMENT_NO = a.DOCUMENT_NO AND clnt.ENTRY_TYPE = 'CL' )");
            query.Append(" LEFT OUTER JOIN COUNTRY_city_t CTY ON (CTY.COUNTRY_CODE = B.COUNTRY_CODE AND CTY.STATE_CODE = B.STATE_CODE AND CTY.CITY_CODE = B.CITY_CODE)");
            query.Append(" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = (SELECT STATUS_CODE FROM IL_DOC_HISTORY_T inst ");
            query.Append(" WHERE A.ORG_ID = inst.ORG_ID AND A.BRANCH_ID = inst.BRANCH_ID AND A.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE ");
            query.Append(" AND A.TAKAFUL_TYPE = inst.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = inst.DOCUMENT_TYPE AND A.DOCUMENT_NO = inst.DOCUMENT_NO AND A.RECORD_TYPE = inst.RECORD_TYPE ");
            query.Append(" AND A.DOCUMENT_YEAR = inst.DOCUMENT_YEAR AND A.ISSUE_COUNT = inst.ISSUE_COUNT AND A.ENDORSEMENT_NO = inst.ENDORSEMENT_NO ");
            query.Append(" AND A.APPLICATION_ID = inst.APPLICATION_ID ");
            query.Append(" ORDER BY SERIAL_NO DESC FETCH NEXT 1 ROW ONLY))");
            query.Append(" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            query.Append(" LEFT OUTER JOIN am_agent_t ch ON a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID ");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            query.Append(" LEFT OUTER JOIN AM_PARTNER_T amt ON (a.ORG_ID = amt.ORG_ID AND a.partner_id = amt.partner_id)");
            query.Append(" LEFT OUTER JOIN IL_DOC_DEDUCTION_T IDDT ON IDDT.ORG_ID = a.ORG_ID AND IDDT.BRANCH_ID = a.BRANCH_ID AND IDDT.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND IDDT.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND IDDT.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND IDDT.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND IDDT.RECORD_TYPE = a.RECORD_TYPE AND IDDT.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND IDDT.ISSUE_COUNT = a.ISSUE_COUNT AND IDDT.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND IDDT.APPLICATION_ID = a.APPLICATION_ID AND IDDT.DOCUMENT_NO = a.DOCUMENT_NO ");
            query.Append(" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ITST ON ITST.ORG_ID = a.ORG_ID AND ITST.BRANCH_ID = a.BRANCH_ID AND ITST.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND ITST.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND ITST.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND ITST.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND ITST.RECORD_TYPE = a.RECORD_TYPE AND ITST.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND ITST.ISSUE_COUNT = a.ISSUE_COUNT AND ITST.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND ITST.APPLICATION_ID = a.APPLICATION_ID AND ITST.DOCUMENT_NO = a.DOCUMENT_NO ");
            query.Append(" WHERE a.DOC_REFERENCE_KEY IS NOT NULL AND " + MilaRo.NVL + "(a.POSTING_TAG,'N') ='Y' AND NVL (A.CANCEL_TAG,'N') = 'Y' AND a.document_type= 'P' AND ((NVL (A.CANCEL_TAG,'N') = 'Y') OR (a.undwt_status IN (10))) AND a.ALTERATION_TYPE = 'ALT_CN' AND TRUNC(ABS(TO_DATE(a.RECEIVE_ACK_DATE,'DD-MM-YYYY') - TO_DATE(a.CANCEL_DATE,'DD-MM-YYYY'))) > nvl(c.FLP_DAYS,14) ");
            query.Append(WHEREChannal);
            query.Append(WHEREAgent);
            query.Append(WHERECity);
            query.Append(WHEREState);
            query.Append(WHERECountryCode);
            query.Append(WHEREDateFrom);
            if (Status != "All")
            {
                query.Append("  and a.undwt_status = '" + (Status ?? string.Empty).Replace("'", "''") + "'");
            }
            query.Append(" GROUP BY c.FLP_DAYS,a.CANCELLATION_DATE,a.RECEIVE_ACK_DATE,a.CANCELLATION_TYPE,a.RECEIVE_ACK_DATE,ch.agent_code,rn.PARTNER_REGION_NAME,CTY.CITY_NAME,a.CANCEL_DATE,A.COMM_DATE,z.channel_name,amt.PARTNER_NAME,apbt.PARTNER_BRANCH_NAME,apbt.PARTNER_BRANCH_ID,a.CANCEL_TAG,dss.STATUS_DESC,A.POLICY_TERM,A.PAYMENT_TERM,a.PAYMENT_MODE,dss.STATUS_DESC,a.master_ref_no,a.CNIC_NO,ow.client_desc,clnt.client_desc,a.TOTAL_CONTRIBUTION_MODAL,A.ISSUE_DATE,A.TOPUP_AMOUNT,\r\n\ta.ORG_ID,a.BRANCH_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.RECORD_TYPE,a.DOCUMENT_YEAR,a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.DOCUMENT_NO,a.ALTERATION_TYPE ");
            query.Append(" ORDER BY a.master_ref_no ");
            return query.ToString();
        }
        #endregion
    }
}
