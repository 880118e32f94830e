/*
 * Builds SQL text for the premium register and the submitted-business report. Each method returns
 * a string for the caller to run and keeps no state. Caller-built WHERE fragments are concatenated
 * verbatim after a fixed base filter, so each must begin with its own connective. A Status value
 * is inserted into a quoted literal with its single quotes doubled.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services.Reports
{
    public partial class UWReportService
    {
        /// <summary>
        /// Overwrites query_UAL, and only Status and WHEREDateFrom affect the result. Unlike the
        /// other report methods, there is no "All" check here: Status is always applied as an exact
        /// UNDWT_STATUS match, so passing "All" filters for that literal text.
        /// </summary>
        public string GetPremiumRegisterQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string WHEREStatus,  string WHEREDateFrom)
        {
            // The inner joins to sub-product setup, allocation header and riders drop any document
            // lacking one of those rows. With no GROUP BY or DISTINCT, each combination of
            // allocation, rider and installment gives its own row: 1 allocation, 2 riders and 3
            // installments yield 6 rows. Here ch is the channel model, not the agent. Contribution
            // is annualised the same way as elsewhere, for example quarterly 500 becomes 2,000.
            query_UAL = @"SELECT
				ch.MODEL_NAME CommisionModel, 
	            a.master_ref_no MembershipNumber,
				TO_CHAR(xx.DUE_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') DUEDATE,
				TO_CHAR(a.ISSUE_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') MembershipIssueDate,
				xx.INSTALLMENT_NO InstallmentNo,
				TO_CHAR(alloc.transaction_date,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') transactiondate,
				z.channel_name Channel,
				a.DOCUMENT_YEAR MembershipYear,
				apbt.PARTNER_BRANCH_NAME PartnerBranch,
	            TO_CHAR(A.COMM_DATE, '" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') CommencementDate,
				CASE a.PAYMENT_MODE WHEN 'M' THEN a.TOTAL_CONTRIBUTION_MODAL * 12 WHEN 'Q' THEN a.TOTAL_CONTRIBUTION_MODAL * 4 WHEN 'H' THEN a.TOTAL_CONTRIBUTION_MODAL * 2 ELSE a.TOTAL_CONTRIBUTION_MODAL END AS Contribution,
	            CASE WHEN a.PAYMENT_MODE='A' THEN 'Annually' WHEN a.PAYMENT_MODE='H' THEN 'Half Yearly' WHEN a.PAYMENT_MODE='M' THEN 'Monthly' WHEN a.PAYMENT_MODE='Q' THEN 'Quarter' ELSE '-' END AS PaymentMode,
	            a.basic_contribution_modal BasicContribution,
	            dss.STATUS_DESC MembershipStatus,
	            riders.SUM_ASSURED FaceValue
                FROM il_doc_header_t a
                INNER JOIN glas_sub_product_setup_t c ON (a.org_id = c.org_id AND a.main_product_code = c.main_product_code AND a.sub_product_code = c.sub_product_code)
                LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (dss.ORG_ID = a.ORG_ID AND dss.STATUS_CODE = a.undwt_status)
				INNER JOIN IL_DOC_ALLOCATIONHD_T alloc ON (alloc.ORG_ID=a.ORG_ID and alloc.BRANCH_ID=a.BRANCH_ID and alloc.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and alloc.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and alloc.TAKAFUL_TYPE=a.TAKAFUL_TYPE and alloc.DOCUMENT_TYPE=a.DOCUMENT_TYPE and alloc.RECORD_TYPE=a.RECORD_TYPE and alloc.DOCUMENT_YEAR=a.DOCUMENT_YEAR and alloc.ISSUE_COUNT=a.ISSUE_COUNT and alloc.ENDORSEMENT_NO=a.ENDORSEMENT_NO and alloc.APPLICATION_ID=a.APPLICATION_ID and alloc.DOCUMENT_NO=a.DOCUMENT_NO)
                INNER JOIN TK_ILL_DOC_RIDERS riders ON (riders.ORG_ID=a.ORG_ID and riders.BRANCH_ID=a.BRANCH_ID and riders.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and riders.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and riders.TAKAFUL_TYPE=a.TAKAFUL_TYPE and riders.DOCUMENT_TYPE=a.DOCUMENT_TYPE and riders.RECORD_TYPE=a.RECORD_TYPE and riders.DOCUMENT_YEAR=a.DOCUMENT_YEAR and riders.ISSUE_COUNT=a.ISSUE_COUNT and riders.ENDORSEMENT_NO=a.ENDORSEMENT_NO and riders.APPLICATION_ID=a.APPLICATION_ID and riders.DOCUMENT_NO=a.DOCUMENT_NO)	
                LEFT OUTER JOIN (SELECT e.APPLICATION_ID, e.ORG_ID, ABBREVIATION, DESCRIPTION FROM GEN_PARAM_SETUPHD_T e, GEN_PARAM_SETUP_DTL_T f WHERE e.ORG_ID = f.ORG_ID AND e.APPLICATION_ID = f.APPLICATION_ID AND e.SETUP_ID = f.SETUP_ID AND e.SETUP_NAME = 'PAYMENT MODE' ) nob1 ON (nob1.ORG_ID = a.org_id AND nob1.APPLICATION_ID = '12' AND nob1.ABBREVIATION = a.payment_mode) 
				LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T z ON (a.org_id = z.ORG_ID AND a.channel_id = z.CHANNEL_ID )
				LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID  and apbt.partner_id = a.partner_id  AND apbt.PARTNER_BRANCH_ID  =A.partner_branch_id)
				LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T xx ON (xx.ORG_ID=a.ORG_ID and xx.BRANCH_ID=a.BRANCH_ID and xx.MAIN_PRODUCT_CODE=a.MAIN_PRODUCT_CODE and xx.SUB_PRODUCT_CODE=a.SUB_PRODUCT_CODE and xx.TAKAFUL_TYPE=a.TAKAFUL_TYPE and xx.DOCUMENT_TYPE=a.DOCUMENT_TYPE and xx.RECORD_TYPE=a.RECORD_TYPE and xx.DOCUMENT_YEAR=a.DOCUMENT_YEAR and xx.ISSUE_COUNT=a.ISSUE_COUNT and xx.ENDORSEMENT_NO=a.ENDORSEMENT_NO and xx.APPLICATION_ID=a.APPLICATION_ID and xx.DOCUMENT_NO=a.DOCUMENT_NO)
				LEFT OUTER JOIN AM_CHANNEL_MODEL_T ch ON (ch.ORG_ID = a.ORG_ID AND ch.MODEL_ID = a.MODEL_ID AND ch.CHANNEL_ID = z.CHANNEL_ID)
                WHERE a.REVISED_TAG IS NULL and " + DordaTia.Utils.DBSyntax.NVL + "(a.POLICY_POSTED, 'N') <>'Y'  and  UNDWT_STATUS ='" + Status?.Replace("'", "''") + @"' and a.document_type='P' AND a.ENDORSEMENT_NO =0  "; 
                    // The base text ends with "ENDORSEMENT_NO =0  ", so WHEREDateFrom must start
                    // with a connective such as " AND". A null value adds nothing.
                    query_UAL += WHEREDateFrom;
            return query_UAL;
        }
        /// <summary>
        /// Returns one grouped row per document and client-name combination, made DISTINCT and
        /// ordered by membership number. Rider details are collapsed into comma-joined lists.
        /// </summary>
        public string GetSubmittedBusinessReportQuery(string query_UAL, string Status, string WHEREChannal, string WHEREAgent, string WHERECity, string WHEREState, string WHERECountryCode, string WHEREPartner, string WHEREPolicies, string WHEREStatus, string WHERERegion , string WHEREDateFrom)
        {
            // When the branch has no manual code, NVL falls back to the branch name, so
            // AdditionalLoading_FE is only empty if both are null.
            StringBuilder query_UALBuild = new StringBuilder(@" SELECT DISTINCT "+DordaTia.Utils.DBSyntax.NVL+ "(apbt.BRANCH_MANUAL_CODE,apbt.PARTNER_BRANCH_NAME) AdditionalLoading_FE,");
            // STATUS_DATE comes from the document's most recent history row by SERIAL_NO,
            // formatted with DD_MON_YYYY_DASH. It is NULL when the document has no history.
            query_UALBuild.Append(@" apbt.PARTNER_BRANCH_NAME branchName, (SELECT to_char(inst.STATUS_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') " +
                    @" FROM IL_DOC_HISTORY_T inst  WHERE A.ORG_ID = inst.ORG_ID AND A.BRANCH_ID = inst.BRANCH_ID AND A.MAIN_PRODUCT_CODE = inst.MAIN_PRODUCT_CODE AND A.SUB_PRODUCT_CODE = inst.SUB_PRODUCT_CODE " +
                    @" AND A.TAKAFUL_TYPE = inst.TAKAFUL_TYPE AND A.DOCUMENT_TYPE = inst.DOCUMENT_TYPE AND A.DOCUMENT_NO = inst.DOCUMENT_NO AND A.RECORD_TYPE = inst.RECORD_TYPE  AND A.DOCUMENT_YEAR = inst.DOCUMENT_YEAR AND A.ISSUE_COUNT = inst.ISSUE_COUNT AND A.ENDORSEMENT_NO = inst.ENDORSEMENT_NO  AND A.APPLICATION_ID = inst.APPLICATION_ID " +
                    @" ORDER BY SERIAL_NO DESC FETCH NEXT 1 ROW ONLY) STATUS_DATE, CH.AGENT_NAME || '-' || CH.AGENT_CODE Agent_Code, to_char(ts.TOPUP_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') TopUp_Issue_Date, a.master_ref_no Membership_Number,");
            // The name pieces are joined with single spaces, and each missing part is replaced by
            // an empty string rather than dropping the whole name.
            query_UALBuild.Append(@" nvl(IDCTs.first_name, '') || ' ' || nvl(IDCTs.middle_name, '') || ' ' || nvl(IDCTs.last_name, '') AS Member_Name, dss.STATUS_DESC Membership_Status, GSPST.DESCRIPTION Plan_Name,");
            query_UALBuild.Append(@" CASE WHEN a.PAYMENT_MODE = 'A' THEN 'ANNUALLY' WHEN a.PAYMENT_MODE = 'H' THEN 'HALF YEARLY' WHEN a.PAYMENT_MODE = 'M' THEN 'MONTHLY' WHEN a.PAYMENT_MODE = 'Q' THEN 'QUATERLY' ELSE '-' END AS Mode_of_Contribution,");
            query_UALBuild.Append(@" a.BASIC_CONTRIBUTION Total_Contribution, a.ADVANCE_AMOUNT Suspense_Contribution, adct.CHANNEL_NAME Agency_Or_Banca, a.POLICY_TERM Contribution_Term, a.PAYMENT_TERM Membership_Term, ts.TOPUP_AMOUNT TopUp, a.SUM_COVERED_MODAL Face_value,");
            query_UALBuild.Append(@" to_char(a.COMM_DATE,'" + DordaTia.Utils.DateFormats.DD_MON_YYYY_DASH + @"') Commencement_Date, a.CNIC_NO Member_CNIC, RN.PARTNER_REGION_NAME Region, a.BASIC_CONTRIBUTION_MODAL Basic_Contribution,");
            // TO_CHAR with '999,999,999,999' adds thousands separators plus leading padding, which
            // REPLACE strips; 1500000 becomes "1,500,000". DISTINCT removes repeated amounts, so
            // two riders with equal contributions appear once.
            query_UALBuild.Append(@" LISTAGG(DISTINCT REPLACE(TO_CHAR(tidrs.CONTRIBUTION, '999,999,999,999'), ' ', ''), ',  ') WITHIN GROUP (ORDER BY tidrs.BENEFIT_CODE) AS Rider_Contribution,");
            query_UALBuild.Append(@" LISTAGG(DISTINCT REPLACE(TO_CHAR(tidrs.SUM_ASSURED, '999,999,999,999'), ' ', ''), ',  ') WITHIN GROUP (ORDER BY tidrs.BENEFIT_CODE) AS Face_Value_of_Rider,");
            // tidrs holds the non-basic riders behind the three lists, while tidrss.SUM_ASSURED is
            // the single basic-benefit row and must also appear in the GROUP BY.
            query_UALBuild.Append(@" LISTAGG(DISTINCT gbst.SHORT_NAME, ', ') WITHIN GROUP(ORDER BY tidrs.BENEFIT_CODE) Rider, tidrss.SUM_ASSURED FROM il_doc_header_t a");
            query_UALBuild.Append(@" LEFT OUTER JOIN am_agent_t ch ON (a.ORG_ID = ch.ORG_ID AND a.AGENT_ID = ch.AGENT_ID)");
            query_UALBuild.Append(@" LEFT OUTER JOIN glas_sub_product_setup_t GSPST ON a.org_id = GSPST.org_id AND a.main_product_code = GSPST.main_product_code AND a.sub_product_code = GSPST.sub_product_code");
            // The client join has no ENTRY_TYPE condition, so every client row of the document
            // joins. Each distinct name then forms its own grouped row.
            query_UALBuild.Append(@" LEFT OUTER JOIN IL_DOC_CLIENT_T IDCTs ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "IDCTs") + ") ");
            query_UALBuild.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (apbt.ORG_ID = a.ORG_ID AND apbt.partner_id = a.partner_id AND apbt.PARTNER_BRANCH_ID = A.partner_branch_id)");
            query_UALBuild.Append(@" LEFT OUTER JOIN AM_CHANNEL_MODEL_T MOD ON (a.ORG_ID = MOD.ORG_ID AND a.CHANNEL_ID = MOD.CHANNEL_ID AND a.MODEL_ID = MOD.MODEL_ID)");
            query_UALBuild.Append(@" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T apbt ON (a.ORG_ID = apbt.ORG_ID AND a.partner_id = apbt.partner_id AND a.PARTNER_BRANCH_ID = APBT.PARTNER_BRANCH_ID)");
            query_UALBuild.Append(@" LEFT OUTER JOIN AM_PARTNER_REGION_T RN ON (apbt.ORG_ID = RN.ORG_ID AND apbt.PARTNER_ID = RN.PARTNER_ID AND apbt.GROUP_ID = RN.PARTNER_GROUP_ID AND apbt.REGION_ID = RN.PARTNER_REGION_ID)");
            query_UALBuild.Append(@" LEFT OUTER JOIN IL_DOC_INSTALLMENTS_ALLOC_T idit ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "idit") + ")");
            query_UALBuild.Append(@" LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON (a.ORG_ID = dss.ORG_ID AND a.undwt_status = dss.STATUS_CODE)");
            // gbstm supplies the basic benefit code mapped as 'B'. The next two joins split the
            // document's rider rows into non-basic riders (tidrs) and the basic one (tidrss).
            query_UALBuild.Append(@" LEFT OUTER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T gbstm ON   a.ORG_ID = gbstm.ORG_ID AND a.MAIN_PRODUCT_CODE = gbstm.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = gbstm.SUB_PRODUCT_CODE and gbstm.MAPPING_TYPE='B'");
            query_UALBuild.Append(@" LEFT OUTER JOIN TK_ILL_DOC_RIDERS tidrs ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "tidrs") + " AND tidrs.BENEFIT_CODE != gbstm.BENEFIT_CODE)");
            query_UALBuild.Append(@" LEFT OUTER JOIN TK_ILL_DOC_RIDERS tidrss ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "tidrss") + " AND tidrss.BENEFIT_CODE = gbstm.BENEFIT_CODE ) ");
            // The rider short names come from the benefit setup matching each non-basic rider's
            // code and application. A rider with no setup row adds nothing to the Rider list.
            query_UALBuild.Append(@" LEFT OUTER JOIN GLAS_BENEFIT_SETUP_T gbst ON tidrs.ORG_ID = gbst.ORG_ID AND tidrs.BENEFIT_CODE=gbst.BENEFIT_CODE AND tidrs.APPLICATION_ID=gbst.APPLICATION_ID");
            query_UALBuild.Append(@" LEFT OUTER JOIN IL_TOPUP_SUSPENSE_T ts ON (" + DocHeaderUtilityILAS.GetRelationWhere("a", "ts") + ") ");
            query_UALBuild.Append(@" LEFT OUTER JOIN AM_DISTRIBUTION_CHANNEL_T adct ON a.ORG_ID = adct.ORG_ID AND a.CHANNEL_ID = adct.CHANNEL_ID");
            // The fragments are separated by spaces and appended straight after the status list.
            // Because they all precede GROUP BY, they must contain predicates only.
            query_UALBuild.Append(@" WHERE  a.CONVERT_TAG IS NULL AND a.ENDORSEMENT_NO = 0 AND a.DOCUMENT_TYPE='P' AND a.CANCEL_TAG IS NULL AND a.DOC_REFERENCE_KEY IS NOT NULL AND a.REVISED_TAG IS NULL AND a.undwt_status IN (1,2,3,4,6,7,8,9,10,12,13,14) " + WHEREDateFrom + @" " + WHEREChannal + @" " + WHEREAgent + @" " + WHERECity);
            query_UALBuild.Append(@" " + WHEREState + @" " + WHERECountryCode + @" " + WHEREPartner + @" " + WHEREPolicies + @" " + WHERERegion);
            // "All" skips the status filter. Any other value, including null (which becomes ''),
            // narrows the fixed status list to that one code.
            if (Status != "All")
            {
                query_UALBuild.Append(" and a.undwt_status = '" + Status?.Replace("'", "''") + "'");
            }
            // Every non-aggregated select column must appear here; a new select column needs a
            // matching entry. The full document key keeps separate documents from merging.
            query_UALBuild.Append(@"  GROUP BY a.BASIC_CONTRIBUTION_MODAL, ts.TOPUP_DATE, tidrss.SUM_ASSURED, adct.CHANNEL_NAME, a.CHANNEL_ID, adct.CHANNEL_ID, a.BASIC_CONTRIBUTION, a.ORG_ID, a.master_ref_no, GSPST.DESCRIPTION, a.CNIC_NO, idit.BASIC_CONTRIBUTION_MODAL, a.INITIAL_TOPUP, a.SUM_COVERED, ts.TOPUP_AMOUNT, a.TOTAL_CONTRIBUTION_MODAL, a.PAYMENT_MODE, a.PAYMENT_TERM, a.POLICY_TERM, a.COMM_DATE, a.ADVANCE_AMOUNT, a.SUM_COVERED_MODAL, IDCTs.first_name, IDCTs.middle_name, IDCTs.last_name, RN.PARTNER_REGION_NAME,  dss.STATUS_DESC, dss.STATUS_CODE, CH.AGENT_NAME, a.DOC_REFERENCE_KEY, a.BRANCH_ID,CH.AGENT_CODE, a.ORG_ID , a.BRANCH_ID ,  a.MAIN_PRODUCT_CODE ,  a.SUB_PRODUCT_CODE , a.TAKAFUL_TYPE , a.DOCUMENT_TYPE , a.RECORD_TYPE , a.DOCUMENT_YEAR , a.ISSUE_COUNT ,  a.ENDORSEMENT_NO , a.APPLICATION_ID, a.DOCUMENT_NO, apbt.BRANCH_MANUAL_CODE, apbt.PARTNER_BRANCH_NAME ");
            // Ordering by membership number groups a document's rows together when it yields
            // several, such as one per client name.
            query_UALBuild.Append(@" ORDER BY  a.master_ref_no");
            return query_UALBuild.ToString();
        }
    }
}
