/*
 * Lists quotation documents that are locked, not yet submitted and ready for underwriting, and
 * records a collection date and amount on one of them. GetLookUp first reads the current user's
 * allowed score range through GetScoreModel. It then builds one SQL string from fixed select and
 * join text, filters taken from the parameter model, and a clause on score and supervisor
 * approval. GetUWInquiryLookUp builds almost the same query, but without the score range, and
 * keeps the rows that GetLookUp leaves out. Values are written straight into the SQL text: strings
 * pass through EscapeLiteral and agent lists through ToIdList. UpdatePrDetails calls CheckPrDate
 * and writes its update only when that check returns an empty string.
 */
using System;
using System.Linq;
using System.Text;

using FenleRex.WelneLix.CalvoVio;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// Each method builds its own query in a local StringBuilder, so no query text carries over
    /// from one call to the next.
    /// </summary>
    public class ProposalEntryViewerService
    {
        #region Declaration
        ProjectGlobalValues _ProjectGlobal = new ProjectGlobalValues();
        #endregion

        /// <summary>
        /// Returns one row per matching document header with formatted dates and joined
        /// descriptions. The score range is fetched before any SQL is built because the final
        /// clause needs both of its bounds.
        /// </summary>
        public DataTable GetLookUp(CommonParamsDataModel model)
        {
            // If the user has no matrix entry, or the lookup fails, both bounds stay 0, so the
            // BETWEEN test lets through only documents whose TOTAL_SCORE is exactly 0.
            ScoreModel scoreModel = GetScoreModel(model.OrgId, model.AppId);
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT PB.PARTNER_BRANCH_NAME,a.ADVANCE_AMOUNT, a.AGE1, a.AGE2, a.AGENT_ID, a.ALTERATION_TYPE, a.APPLICATION_ID, a.BASE_DOC_NO, a.BASE_DOC_NO_KEY,");
            strQuery.Append("a.BASIC_CONTRIBUTION, a.BASIC_CONTRIBUTION_MODAL, A.BID_OFFER, a.BRANCH_ID, a.CANCEL_BY, a.CANCEL_TAG, a.CANCELLATION_REMARKS, a.CANCELLATION_TYPE, a.CHANNEL_ID,");
            strQuery.Append("a.CHARGEABLE_AMOUNT, a.CHARGEABLE_FROM, a.CLIENT_CODE, a.CNIC_NO, a.CONSIGNMENT_NO, a.CONT_MARGIN, a.CONTRIBUTION_INDEX, a.CONVERT_TAG, a.CONVERTED_DOC_NO_KEY,");
            strQuery.Append("a.CONVERTED_POLICY_NO, a.COVER_MULTIPLE, a.FACE_VALUE_INCREASE_TAG, a.CREATED_BY , a.CURRENCY_CODE, a.DOC_REFERENCE_KEY , a.DOC_REFERENCE_KEY , a.DOC_REFERENCE_NO, a.DOCUMENT_NO,");
            strQuery.Append("a.DOCUMENT_TYPE, a.DOCUMENT_YEAR, a.ENDORSEMENT_NO, a.EXCHANGE_RATE, a.EXPECTED_CLAIM, a.GENDER1, a.GENDER2, a.GROSS_CONTRIBUTION, a.ILLUSTRATION_REF_NO, a.ILLUSTRATION_REF_NO_KEY,");
            strQuery.Append("a.INITIAL_TOPUP , a.INVESTMENT_INCOME,a.ISSUE_COUNT, a.ISSUE_COUNT, a.LAST_AGE_INDEX, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.LOADING_RATE, a.LOCK_TAG, a.MAIN_PRODUCT_CODE, a.MEDICAL_AMOUNT,");
            strQuery.Append("a.MODEL_ID, a.NAME1, a.NAME2, a.NET_CONTRIBUTION, a.NON_FINANCIAL_ACTIVITY, a.NON_FINANCIAL_SUB_ACTIVITY, a.ORG_ID, a.OVERRIDING_RATE, a.PARTNER_ID, a.PAYMENT_MODE, a.PAYMENT_TERM , a.POLICY_FEE, a.POLICY_POSTED,");
            strQuery.Append("a.POLICY_TERM, a.POSTING_TAG, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.RECORD_TYPE, a.REMARKS, a.REVISED_TAG, a.SECOND_LIFE, a.STANDARD_TREATY , a.SUB_DOCUMENT_NO, a.SUB_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.SUBMIT_BY, a.SUM_COVERED, ");
            strQuery.Append("a.SUM_COVERED_INDEX, a.SUM_COVERED_MODAL, a.TAKAFUL_TYPE, a.TOPUP_AMOUNT, a.TOTAL_CONTRIBUTION_MODAL, a.UNDERWRITING_IL_CREATE, a.UNDWT_DECISION_REASON, a.UNDWT_NOTES, a.WAKALA_FEE, a.NAME1_OLD, a.NAME1_OLD, a.MIDDLE_NAME1_OLD, ");
            // Every date column is turned into text with TO_CHAR and a DateFormats pattern, so the
            // returned DataTable holds formatted strings rather than date values.
            strQuery.Append("a.LAST_NAME1_OLD, a.IL_REVISE_TAG, a.CNIC_NO_OLD, a.GENDER1_OLD, a.POLICY_HOLD_FLAG, a.POLICY_TERM_OLD, a.PAYMENT_TERM_OLD, a.PAYMENT_MODE_OLD, a.SUM_COVERED_OLD, a.SUM_COVERED_MODAL_OLD, a.COVER_MULTIPLE_OLD, a.BASIC_CONTRIBUTION_MODAL_OLD, a.BASIC_CONTRIBUTION_OLD, a.FUND_CHANGE_TAG, a.FUND_SWITCH_CHARGES, TO_CHAR(a.DOB1_OLD, '" + DateFormats.DD_MM_YYYY + "') DOB1_OLD, ");

            // The description joins the main product text from the parameter setup with the sub
            // product text. MASTER_REF_NO falls back to DOC_REFERENCE_NO, and PAYER_SAME_TAG
            // defaults to 'Y' when it is null.
            strQuery.Append("agent.AGENT_NAME, gen_paramdtl.DESCRIPTION || ' - ' || b.DESCRIPTION AS DESCRIPTION, f.CLIENT_DESC, f.CLIENT_TYPE, fin.ACTIVITY_DESCRIPTION AS NON_FIN_ACTIVITY_DESC , NVL(a.MASTER_REF_NO, a.DOC_REFERENCE_NO) MASTER_REF_NO , NVL(a.PAYER_SAME_TAG, 'Y') PAYER_SAME_TAG, sub.SUB_ACTIVITY_DESCRIPTION AS NON_FIN_SUB_ACTIVITY_DESC , sub.REPORT_PATH , t.DESCRIPTION alteration, t.REPORT_PATH REPORTPATH_ALT, TO_CHAR(a.ALTERATION_DATE, '" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE, ");

            strQuery.Append("TO_CHAR(a.ALTERATION_ISSUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') ALTERATION_ISSUE_DATE, TO_CHAR(a.CANCEL_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CANCEL_DATE, TO_CHAR(a.CANCELLATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CANCELLATION_DATE, TO_CHAR(a.COMM_DATE, '" + (DateFormats.DD_MM_YYYY) + "') COMM_DATE, TO_CHAR(a.COMM_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') COMM_DATE_DISPLAY, TO_CHAR(a.DOB1, '" + (DateFormats.DD_MM_YYYY) + "') DOB1, TO_CHAR(a.DOB2, '" + (DateFormats.DD_MM_YYYY) + "') DOB2, TO_CHAR(a.DOC_DISPATCH_DATE, '" + (DateFormats.DD_MM_YYYY) + "') DOC_DISPATCH_DATE, TO_CHAR(a.DOC_RECEIVE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') DOC_RECEIVE_DATE, ");
            strQuery.Append("TO_CHAR(a.ISSUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') ISSUE_DATE, TO_CHAR(a.ISSUE_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') ISSUE_DATE_DISPLAY, TO_CHAR(a.LAST_UPDATE_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') LAST_UPDATE_DATE, TO_CHAR(a.NEXT_DUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') NEXT_DUE_DATE, TO_CHAR(a.PROPOSAL_DATE, '" + (DateFormats.DD_MM_YYYY) + "') PROPOSAL_DATE, TO_CHAR(a.QUOTATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') QUOTATION_DATE, TO_CHAR(a.RECEIVE_ACK_DATE, '" + (DateFormats.DD_MM_YYYY) + "') RECEIVE_ACK_DATE, TO_CHAR(a.SUBMIT_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') SUBMIT_DATE, c.STATUS_DESC, ");

            // The NULL PROCESS_* columns are constant placeholders, so the result still carries
            // those column names even though this query has no process data.
            strQuery.Append("d.DECISION_DESC, d.DECISION_CODE, a.CONTRIBUTION_INDEX_OLD, a.SUM_COVERED_INDEX_OLD, NVL(a.AUTO_RENEWAL_TOPUP_TAG, 'N') AUTO_RENEWAL_TOPUP_TAG, a.BANK_REPRESENTATIVE_NAME, a.BANK_REPRESENTATIVE_CODE, a.SUBMIT_TAG, a.CONTRIBUTION_TYPE, a.CUSTOMER_PROFILE_COMMENTS, a.REJECTED_TAG, a.PROPOSAL_APPROVED_BY, a.RISK_PROFILE, a.RISK_PROFILE_COMMENTS, a.UNDWT_DECISION, a.UNDWT_OTHER_EXCULUSIONS, a.UNDWT_STATUS, NULL PROCESS_ID, NULL PROCESS_ID_REF, NULL PROCESS_TYPE_ID, ");
            // SORT_ID is the day, month and four-digit year of the creation date run together into
            // eight digits with no separators. CBC_STATUS comes from the CBC joins below and is
            // null when a document has no CBC row.
            strQuery.Append("a.RETURN_TAG, b.CBC_TAG, NULL PROCESS_TYPE_DESC, NULL REQUESTED_AMOUNT, TO_CHAR(a.CREATION_DATE, 'yyyy-mm-dd hh24:mi:ss') CREATION_DATE, TO_CHAR(a.CREATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CREATION_DATE_DISPLAY, TO_CHAR(a.CREATION_DATE, 'dd') || TO_CHAR(a.CREATION_DATE, 'mm') || TO_CHAR(a.CREATION_DATE, 'yyyy') SORT_ID,TO_CHAR(a.PR_DATE, '" + (DateFormats.DD_MM_YYYY) + "') PR_DATE,a.PR_AMOUNT,icsst.STATUS_DESC CBC_STATUS ");

            // The three supervisor flags default to 'N', so a null flag reads the same as an
            // explicit 'N' wherever the result is used.
            strQuery.Append("," + DBSyntax.NVL + "(a.SUPR_APPROVAL_REQD,'N') SUPR_APPROVAL_REQD");
            strQuery.Append("," + DBSyntax.NVL + "(a.SUPR_FORWARD_TAG,'N') SUPR_FORWARD_TAG");
            strQuery.Append("," + DBSyntax.NVL + "(a.SUPR_ACTION_TAKEN,'N') SUPR_ACTION_TAKEN");
            strQuery.Append(" FROM IL_DOC_HEADER_T a ");
            // The CBC row is matched on the full document key (org, branch, product codes, takaful
            // type, document type and number, record type, year, issue count, endorsement and
            // application), so a header picks up only the CBC rows of its own document.
            strQuery.Append("LEFT OUTER JOIN TK_ILL_DOC_CBC_T cbc ON(cbc.ORG_ID = a.ORG_ID AND cbc.BRANCH_ID = a.BRANCH_ID AND cbc.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cbc.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cbc.TAKAFUL_TYPE = a.TAKAFUL_TYPE AND cbc.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cbc.DOCUMENT_NO = a.DOCUMENT_NO AND cbc.RECORD_TYPE = a.RECORD_TYPE AND cbc.DOCUMENT_YEAR = a.DOCUMENT_YEAR AND cbc.ISSUE_COUNT = a.ISSUE_COUNT AND cbc.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cbc.APPLICATION_ID = a.APPLICATION_ID) ");
            // Turns the CBC row's status code into its description; this stays null when the CBC
            // join found nothing.
            strQuery.Append("LEFT OUTER JOIN IL_CBC_STATUS_SETUP_T icsst ON cbc.ORG_ID = icsst.ORG_ID  AND cbc.CBC_STATUS_CODE = icsst.STATUS_ID ");
            strQuery.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            strQuery.Append("LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON (a.ORG_ID = c.ORG_ID AND a.UNDWT_STATUS = c.STATUS_CODE) ");
            strQuery.Append("LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (a.ORG_ID = d.ORG_ID AND a.UNDWT_DECISION = d.DECISION_CODE) ");
            strQuery.Append("LEFT OUTER JOIN GLAS_CLIENT_SETUP_T f ON (a.ORG_ID = f.ORG_ID AND a.CLIENT_CODE = f.CLIENT_CODE) ");
            strQuery.Append("LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T T ON (T.ORG_ID = a.ORG_ID AND t.ALTERATION_TYPE = a.ALTERATION_TYPE AND t.APPLICATION_ID = a.APPLICATION_ID) ");
            strQuery.Append("LEFT OUTER JOIN NON_FINANCIAL_ACTIVITY_T fin ON (fin.ORG_ID = a.ORG_ID AND fin.ACTIVITY_CODE = a.NON_FINANCIAL_ACTIVITY) ");
            strQuery.Append("LEFT OUTER JOIN NON_FINANCIAL_SUB_ACTIVITY_T sub ON (sub.ORG_ID = a.ORG_ID AND sub.SUB_ACTIVITY_CODE = a.NON_FINANCIAL_SUB_ACTIVITY) ");
            // The trailing comma ends the chain of ANSI joins and adds b as a second FROM item.
            // Its link to a is made in the WHERE clause.
            strQuery.Append("LEFT OUTER JOIN AM_AGENT_T agent ON (agent.ORG_ID = a.ORG_ID AND agent.AGENT_ID = a.AGENT_ID), ");

            strQuery.Append("GLAS_SUB_PRODUCT_SETUP_T b ");
            // Only the parameter header named 'MAIN PRODUCT' is used. Its detail row is matched by
            // comparing ABBREVIATION with the sub product's main product code, converted to text.
            strQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON (gen_paramhd.ORG_ID = b.ORG_ID AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID AND gen_paramhd.SETUP_NAME = 'MAIN PRODUCT') ");
            strQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON (gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID AND gen_paramdtl.ABBREVIATION = TO_CHAR(b.MAIN_PRODUCT_CODE)) ");
            // Fixed filters: document type 'Q', record type 'O', lock tag 'Y', not submitted (a
            // null tag counts as 'N'), and a reference key is present. OrgId, BranchId and AppId
            // go in unquoted. TakafulType is placed in quotes after EscapeLiteral doubles any
            // single quote in it. The parenthesis opened here starts the CBC condition.
            strQuery.Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID = " + model.OrgId + " AND a.DOCUMENT_TYPE = 'Q' AND a.BRANCH_ID = "+ model.BranchId +" AND a.RECORD_TYPE = 'O' AND a.TAKAFUL_TYPE = '"+ EscapeLiteral(model.TakafulType) + "' AND a.APPLICATION_ID = " + model.AppId + " AND a.DOC_REFERENCE_KEY IS NOT NULL AND a.LOCK_TAG = 'Y' AND NVL(a.SUBMIT_TAG,'N') = 'N' AND (NVL(a.CBC_REQUIRED_TAG,'N') = 'N'");

            // The second way to meet the CBC condition: a CBC record for the same document key
            // whose status has CLOSURE_TAG 'Y'. The two closing parentheses end the EXISTS and the
            // OR group.
            strQuery.Append(" OR EXISTS (SELECT 'x' FROM  TK_ILL_DOC_CBC_T cbc inner join IL_CBC_STATUS_SETUP_T cst on cbc.org_id=cst.org_id and cbc.cbc_status_code=cst.status_id where cbc.ORG_ID = a.ORG_ID AND cbc.BRANCH_ID = a.BRANCH_ID");
            strQuery.Append(" AND cbc.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cbc.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cbc.TAKAFUL_TYPE = a.TAKAFUL_TYPE");
            strQuery.Append(" AND cbc.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cbc.DOCUMENT_NO = a.DOCUMENT_NO AND cbc.RECORD_TYPE = a.RECORD_TYPE AND cbc.DOCUMENT_YEAR = a.DOCUMENT_YEAR");
            strQuery.Append(" AND cbc.ISSUE_COUNT = a.ISSUE_COUNT AND cbc.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cbc.APPLICATION_ID = a.APPLICATION_ID AND cst.CLOSURE_TAG='Y'))");
            // System decision 2 is excluded here, and GetUWInquiryLookUp keeps only those rows, so
            // the two lookups split the documents on this value.
            strQuery.Append(" AND a.UNDWT_DECISION_SYSTEM not in (2)");

            // A zero id means no filter. A nonzero id is written as a quoted literal; for example,
            // ChannelId 5 adds " and a.CHANNEL_ID='5' ".
            if (model.ChannelId != 0)
            {
                strQuery.Append(" and a.CHANNEL_ID='"+model.ChannelId+"' ");
            }
            if (model.ModelId != 0)
            {
                strQuery.Append(" and a.MODEL_ID='" + model.ModelId + "' ");
            }
            if (model.PartnerId != 0)
            {
                strQuery.Append(" and a.PARTNER_ID='" + model.PartnerId + "' ");
            }
            if (model.PartnerBranchId != 0)
            {
                strQuery.Append(" and a.PARTNER_BRANCH_ID='" + model.PartnerBranchId + "' ");
            }

            // ToIdList keeps only digits and commas, so "12, 34" becomes "12,34". The list is
            // built before the check because the score clause further down uses it too.
            string strAgentId = ToIdList(model.AgentId);
            // A null or empty AgentId, or "0", means all agents. Otherwise a row matches when its
            // agent is in the list or reports, directly or indirectly, to an agent in the list.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
            {
                // CONNECT BY starts at designation rows whose SUPERVISOR_ID is in the list and
                // follows each agent down to the agents they supervise, staying within the same
                // org, partner, channel and model. For example, if 10 supervises 20 and 20
                // supervises 30, AgentId "10" matches documents of 10, 20 and 30. Inside this
                // subquery, PartnerId, ChannelId and ModelId are compared as given, zero included.
                strQuery.Append(" and ((a.AGENT_ID in ("+ strAgentId + ")) or (a.AGENT_ID in (SELECT AGDT.AGENT_ID \r\n" +
                              "      FROM AM_AGENT_DESIGNATION_T AGDT\r\n" +
                              "     WHERE     AGDT.ORG_ID = "+ model.OrgId + "\r\n" +
                              "           AND AGDT.PARTNER_ID = "+ model.PartnerId + "\r\n" +
                              "           AND AGDT.CHANNEL_ID = "+ model.ChannelId + "\r\n" +
                              "           AND AGDT.MODEL_ID = "+ model.ModelId + "\r\n" +
                              "START WITH AGDT.SUPERVISOR_ID IN ("+ strAgentId + ")\r\n" +
                              "CONNECT BY     PRIOR AGDT.AGENT_ID = AGDT.SUPERVISOR_ID\r\n" +
                              "           AND PRIOR AGDT.ORG_ID = AGDT.ORG_ID\r\n" +
                              "           AND PRIOR AGDT.PARTNER_ID = AGDT.PARTNER_ID\r\n" +
                              "           AND PRIOR AGDT.CHANNEL_ID = AGDT.CHANNEL_ID\r\n" +
                              "           AND PRIOR AGDT.MODEL_ID = AGDT.MODEL_ID ))) ");
            }

            // First branch: TOTAL_SCORE lies inside the user's range and no supervisor approval is
            // pending. The CASE gives 'Y' when approval is not required, when it was not
            // forwarded, or when the supervisor has acted. Example: with range 0–50, score 40,
            // required 'Y', forwarded 'Y' and action null, the CASE gives 'N' and the row is
            // dropped unless the second branch admits it.
            strQuery.Append(" AND ((a.TOTAL_SCORE BETWEEN " + scoreModel.SCORE_FROM + " AND " + scoreModel.SCORE_TO + " \r\n" +
                             "    and 'Y' = case when nvl(SUPR_APPROVAL_REQD,'N')='N' then 'Y' \r\n" +
                             "when nvl(SUPR_FORWARD_TAG,'N')='N' then 'Y' \r\n" +
                             "when SUPR_ACTION_TAKEN='Y' then 'Y' else 'N' end) \r\n");
            // The supervisor path needs a starting agent, so it is left out when all agents are listed.
            if (!string.IsNullOrEmpty(strAgentId))
                strQuery.Append("or (a.SUPR_APPROVAL_REQD='Y' and nvl(SUPR_ACTION_TAKEN,'N')='N' \r\n" +
                             "and a.AGENT_ID in (SELECT AGDT.AGENT_ID \r\n" +
                             "      FROM AM_AGENT_DESIGNATION_T AGDT\r\n" +
                             "     WHERE     AGDT.ORG_ID = "+ model.OrgId +"\r\n" +
                             "           AND AGDT.PARTNER_ID = "+ model.PartnerId +"\r\n" +
                             "           AND AGDT.CHANNEL_ID = "+ model.ChannelId +"\r\n" +
                             "           AND AGDT.MODEL_ID = "+ model.ModelId +"\r\n" +
                             "START WITH AGDT.SUPERVISOR_ID IN ("+ strAgentId +")\r\n" +
                             "CONNECT BY     PRIOR AGDT.AGENT_ID = AGDT.SUPERVISOR_ID\r\n" +
                             "           AND PRIOR AGDT.ORG_ID = AGDT.ORG_ID\r\n" +
                             "           AND PRIOR AGDT.PARTNER_ID = AGDT.PARTNER_ID\r\n" +
                             "           AND PRIOR AGDT.CHANNEL_ID = AGDT.CHANNEL_ID\r\n" +
                             "           AND PRIOR AGDT.MODEL_ID = AGDT.MODEL_ID) and 3 <= (SELECT MAX(ADT.DESIGNATION_LEVEL) \r\n" +
                             "      FROM AM_AGENT_DESIGNATION_T AGDT\r\n" +
                             "       INNER JOIN AM_DESIGNATION_T ADT\r\n" +
                             "              ON     AGDT.ORG_ID = ADT.ORG_ID\r\n" +
                             "                 AND AGDT.DESIGNATION_ID = ADT.DESIGNATION_ID\r\n" +
                             "\r\n" +
                             "     WHERE     AGDT.ORG_ID = "+ model.OrgId +"\r\n" +
                             "           AND AGDT.PARTNER_ID = "+ model.PartnerId +"\r\n" +
                             "           AND AGDT.CHANNEL_ID = "+ model.ChannelId +"\r\n" +
                             "           AND AGDT.MODEL_ID = "+ model.ModelId +"\r\n" +
                             "and AGDT.AGENT_ID IN (" + strAgentId + ")))");
            // The optional branch above admits rows with pending supervisor approval, whatever
            // their score, when the agent sits under a listed agent and the listed agents' highest
            // designation level is at least 3. This parenthesis closes the group opened at the
            // score clause, so the SQL balances with or without that branch.
            strQuery.Append(")");

            // Runs the assembled text as one statement and returns its rows unchanged.
            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Uses the same selection and fixed filters as GetLookUp, with four differences: it keeps
        /// only system decision 2, applies no score range or supervisor clause, omits the CBC
        /// status and supervisor flag columns, and matches only the listed agents, without the
        /// reporting hierarchy.
        /// </summary>
        public DataTable GetUWInquiryLookUp(CommonParamsDataModel model)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT PB.PARTNER_BRANCH_NAME,a.ADVANCE_AMOUNT, a.AGE1, a.AGE2, a.AGENT_ID, a.ALTERATION_TYPE, a.APPLICATION_ID, a.BASE_DOC_NO, a.BASE_DOC_NO_KEY,");
            strQuery.Append("a.BASIC_CONTRIBUTION, a.BASIC_CONTRIBUTION_MODAL, A.BID_OFFER, a.BRANCH_ID, a.CANCEL_BY, a.CANCEL_TAG, a.CANCELLATION_REMARKS, a.CANCELLATION_TYPE, a.CHANNEL_ID,");
            strQuery.Append("a.CHARGEABLE_AMOUNT, a.CHARGEABLE_FROM, a.CLIENT_CODE, a.CNIC_NO, a.CONSIGNMENT_NO, a.CONT_MARGIN, a.CONTRIBUTION_INDEX, a.CONVERT_TAG, a.CONVERTED_DOC_NO_KEY,");
            strQuery.Append("a.CONVERTED_POLICY_NO, a.COVER_MULTIPLE, a.FACE_VALUE_INCREASE_TAG, a.CREATED_BY , a.CURRENCY_CODE, a.DOC_REFERENCE_KEY , a.DOC_REFERENCE_KEY , a.DOC_REFERENCE_NO, a.DOCUMENT_NO,");
            strQuery.Append("a.DOCUMENT_TYPE, a.DOCUMENT_YEAR, a.ENDORSEMENT_NO, a.EXCHANGE_RATE, a.EXPECTED_CLAIM, a.GENDER1, a.GENDER2, a.GROSS_CONTRIBUTION, a.ILLUSTRATION_REF_NO, a.ILLUSTRATION_REF_NO_KEY,");
            strQuery.Append("a.INITIAL_TOPUP , a.INVESTMENT_INCOME,a.ISSUE_COUNT, a.ISSUE_COUNT, a.LAST_AGE_INDEX, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.LOADING_RATE, a.LOCK_TAG, a.MAIN_PRODUCT_CODE, a.MEDICAL_AMOUNT,");
            strQuery.Append("a.MODEL_ID, a.NAME1, a.NAME2, a.NET_CONTRIBUTION, a.NON_FINANCIAL_ACTIVITY, a.NON_FINANCIAL_SUB_ACTIVITY, a.ORG_ID, a.OVERRIDING_RATE, a.PARTNER_ID, a.PAYMENT_MODE, a.PAYMENT_TERM , a.POLICY_FEE, a.POLICY_POSTED,");
            strQuery.Append("a.POLICY_TERM, a.POSTING_TAG, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.RECORD_TYPE, a.REMARKS, a.REVISED_TAG, a.SECOND_LIFE, a.STANDARD_TREATY , a.SUB_DOCUMENT_NO, a.SUB_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.SUBMIT_BY, a.SUM_COVERED, ");
            strQuery.Append("a.SUM_COVERED_INDEX, a.SUM_COVERED_MODAL, a.TAKAFUL_TYPE, a.TOPUP_AMOUNT, a.TOTAL_CONTRIBUTION_MODAL, a.UNDERWRITING_IL_CREATE, a.UNDWT_DECISION_REASON, a.UNDWT_NOTES, a.WAKALA_FEE, a.NAME1_OLD, a.NAME1_OLD, a.MIDDLE_NAME1_OLD, ");
            strQuery.Append("a.LAST_NAME1_OLD, a.IL_REVISE_TAG, a.CNIC_NO_OLD, a.GENDER1_OLD, a.POLICY_HOLD_FLAG, a.POLICY_TERM_OLD, a.PAYMENT_TERM_OLD, a.PAYMENT_MODE_OLD, a.SUM_COVERED_OLD, a.SUM_COVERED_MODAL_OLD, a.COVER_MULTIPLE_OLD, a.BASIC_CONTRIBUTION_MODAL_OLD, a.BASIC_CONTRIBUTION_OLD, a.FUND_CHANGE_TAG, a.FUND_SWITCH_CHARGES, TO_CHAR(a.DOB1_OLD, '" + DateFormats.DD_MM_YYYY + "') DOB1_OLD, ");

            strQuery.Append("agent.AGENT_NAME, gen_paramdtl.DESCRIPTION || ' - ' || b.DESCRIPTION AS DESCRIPTION, f.CLIENT_DESC, f.CLIENT_TYPE, fin.ACTIVITY_DESCRIPTION AS NON_FIN_ACTIVITY_DESC , NVL(a.MASTER_REF_NO, a.DOC_REFERENCE_NO) MASTER_REF_NO , NVL(a.PAYER_SAME_TAG, 'Y') PAYER_SAME_TAG, sub.SUB_ACTIVITY_DESCRIPTION AS NON_FIN_SUB_ACTIVITY_DESC , sub.REPORT_PATH , t.DESCRIPTION alteration, t.REPORT_PATH REPORTPATH_ALT, TO_CHAR(a.ALTERATION_DATE, '" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE, ");

            strQuery.Append("TO_CHAR(a.ALTERATION_ISSUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') ALTERATION_ISSUE_DATE, TO_CHAR(a.CANCEL_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CANCEL_DATE, TO_CHAR(a.CANCELLATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CANCELLATION_DATE, TO_CHAR(a.COMM_DATE, '" + (DateFormats.DD_MM_YYYY) + "') COMM_DATE, TO_CHAR(a.COMM_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') COMM_DATE_DISPLAY, TO_CHAR(a.DOB1, '" + (DateFormats.DD_MM_YYYY) + "') DOB1, TO_CHAR(a.DOB2, '" + (DateFormats.DD_MM_YYYY) + "') DOB2, TO_CHAR(a.DOC_DISPATCH_DATE, '" + (DateFormats.DD_MM_YYYY) + "') DOC_DISPATCH_DATE, TO_CHAR(a.DOC_RECEIVE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') DOC_RECEIVE_DATE, ");
            strQuery.Append("TO_CHAR(a.ISSUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') ISSUE_DATE, TO_CHAR(a.ISSUE_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') ISSUE_DATE_DISPLAY, TO_CHAR(a.LAST_UPDATE_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') LAST_UPDATE_DATE, TO_CHAR(a.NEXT_DUE_DATE, '" + (DateFormats.DD_MM_YYYY) + "') NEXT_DUE_DATE, TO_CHAR(a.PROPOSAL_DATE, '" + (DateFormats.DD_MM_YYYY) + "') PROPOSAL_DATE, TO_CHAR(a.QUOTATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') QUOTATION_DATE, TO_CHAR(a.RECEIVE_ACK_DATE, '" + (DateFormats.DD_MM_YYYY) + "') RECEIVE_ACK_DATE, TO_CHAR(a.SUBMIT_DATE, '" + (DateFormats.DD_MON_YYYY_DASH) + "') SUBMIT_DATE, c.STATUS_DESC, ");

            strQuery.Append("d.DECISION_DESC, d.DECISION_CODE, a.CONTRIBUTION_INDEX_OLD, a.SUM_COVERED_INDEX_OLD, NVL(a.AUTO_RENEWAL_TOPUP_TAG, 'N') AUTO_RENEWAL_TOPUP_TAG, a.BANK_REPRESENTATIVE_NAME, a.BANK_REPRESENTATIVE_CODE, a.SUBMIT_TAG, a.CONTRIBUTION_TYPE, a.CUSTOMER_PROFILE_COMMENTS, a.REJECTED_TAG, a.PROPOSAL_APPROVED_BY, a.RISK_PROFILE, a.RISK_PROFILE_COMMENTS, a.UNDWT_DECISION, a.UNDWT_OTHER_EXCULUSIONS, a.UNDWT_STATUS, NULL PROCESS_ID, NULL PROCESS_ID_REF, NULL PROCESS_TYPE_ID, ");
            // The select list ends here without CBC_STATUS or the three supervisor flags, so
            // callers that read those columns from GetLookUp's table will not find them in this
            // one.
            strQuery.Append("a.RETURN_TAG, b.CBC_TAG, NULL PROCESS_TYPE_DESC, NULL REQUESTED_AMOUNT, TO_CHAR(a.CREATION_DATE, 'yyyy-mm-dd hh24:mi:ss') CREATION_DATE, TO_CHAR(a.CREATION_DATE, '" + (DateFormats.DD_MM_YYYY) + "') CREATION_DATE_DISPLAY, TO_CHAR(a.CREATION_DATE, 'dd') || TO_CHAR(a.CREATION_DATE, 'mm') || TO_CHAR(a.CREATION_DATE, 'yyyy') SORT_ID,TO_CHAR(a.PR_DATE, '"  + (DateFormats.DD_MM_YYYY) + "') PR_DATE,a.PR_AMOUNT ");

            // No leading space is needed here because the previous fragment already ends with one.
            strQuery.Append("FROM IL_DOC_HEADER_T a ");
            strQuery.Append("LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            strQuery.Append("LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T c ON (a.ORG_ID = c.ORG_ID AND a.UNDWT_STATUS = c.STATUS_CODE) ");
            strQuery.Append("LEFT OUTER JOIN IL_DECISION_SETUP_T d ON (a.ORG_ID = d.ORG_ID AND a.UNDWT_DECISION = d.DECISION_CODE) ");
            strQuery.Append("LEFT OUTER JOIN GLAS_CLIENT_SETUP_T f ON (a.ORG_ID = f.ORG_ID AND a.CLIENT_CODE = f.CLIENT_CODE) ");
            strQuery.Append("LEFT OUTER JOIN GLAS_ALTERATION_TYPE_SETUP_T T ON (T.ORG_ID = a.ORG_ID AND t.ALTERATION_TYPE = a.ALTERATION_TYPE AND t.APPLICATION_ID = a.APPLICATION_ID) ");
            strQuery.Append("LEFT OUTER JOIN NON_FINANCIAL_ACTIVITY_T fin ON (fin.ORG_ID = a.ORG_ID AND fin.ACTIVITY_CODE = a.NON_FINANCIAL_ACTIVITY) ");
            strQuery.Append("LEFT OUTER JOIN NON_FINANCIAL_SUB_ACTIVITY_T sub ON (sub.ORG_ID = a.ORG_ID AND sub.SUB_ACTIVITY_CODE = a.NON_FINANCIAL_SUB_ACTIVITY) ");
            strQuery.Append("LEFT OUTER JOIN AM_AGENT_T agent ON (agent.ORG_ID = a.ORG_ID AND agent.AGENT_ID = a.AGENT_ID), ");

            strQuery.Append("GLAS_SUB_PRODUCT_SETUP_T b ");
            strQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUPHD_T gen_paramhd ON (gen_paramhd.ORG_ID = b.ORG_ID AND gen_paramhd.APPLICATION_ID = b.APPLICATION_ID AND gen_paramhd.SETUP_NAME = 'MAIN PRODUCT') ");
            strQuery.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T gen_paramdtl ON (gen_paramhd.ORG_ID = gen_paramdtl.ORG_ID AND gen_paramhd.SETUP_ID = gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID = gen_paramdtl.APPLICATION_ID AND gen_paramdtl.ABBREVIATION = TO_CHAR(b.MAIN_PRODUCT_CODE)) ");
            // Same joins and fixed filters as in GetLookUp, including the CBC requirement that is
            // opened here and closed by the EXISTS below.
            strQuery.Append(" WHERE a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID = " + model.OrgId + " AND a.DOCUMENT_TYPE = 'Q' AND a.BRANCH_ID = " + model.BranchId + " AND a.RECORD_TYPE = 'O' AND a.TAKAFUL_TYPE = '" + EscapeLiteral(model.TakafulType) + "' AND a.APPLICATION_ID = " + model.AppId + " AND a.DOC_REFERENCE_KEY IS NOT NULL AND a.LOCK_TAG = 'Y' AND NVL(a.SUBMIT_TAG,'N') = 'N' AND (NVL(a.CBC_REQUIRED_TAG,'N') = 'N'");

            strQuery.Append(" OR EXISTS (SELECT 'x' FROM  TK_ILL_DOC_CBC_T cbc inner join IL_CBC_STATUS_SETUP_T cst on cbc.org_id=cst.org_id and cbc.cbc_status_code=cst.status_id where cbc.ORG_ID = a.ORG_ID AND cbc.BRANCH_ID = a.BRANCH_ID");
            strQuery.Append(" AND cbc.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cbc.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cbc.TAKAFUL_TYPE = a.TAKAFUL_TYPE");
            strQuery.Append(" AND cbc.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cbc.DOCUMENT_NO = a.DOCUMENT_NO AND cbc.RECORD_TYPE = a.RECORD_TYPE AND cbc.DOCUMENT_YEAR = a.DOCUMENT_YEAR");
            strQuery.Append(" AND cbc.ISSUE_COUNT = a.ISSUE_COUNT AND cbc.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cbc.APPLICATION_ID = a.APPLICATION_ID AND cst.CLOSURE_TAG='Y'))");
            // The reverse of GetLookUp's filter: only rows whose system decision is 2.
            strQuery.Append(" AND a.UNDWT_DECISION_SYSTEM in (2)");

            if (model.ChannelId != 0)
            {
                strQuery.Append(" and a.CHANNEL_ID='" + model.ChannelId + "' ");
            }
            if (model.ModelId != 0)
            {
                strQuery.Append(" and a.MODEL_ID='" + model.ModelId + "' ");
            }
            if (model.PartnerId != 0)
            {
                strQuery.Append(" and a.PARTNER_ID='" + model.PartnerId + "' ");
            }
            if (model.PartnerBranchId != 0)
            {
                strQuery.Append(" and a.PARTNER_BRANCH_ID='" + model.PartnerBranchId + "' ");
            }
            // Agent ids pass through ToIdList and are matched directly, with no supervisor
            // hierarchy.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0")
                strQuery.Append(" and a.AGENT_ID in (" + ToIdList(model.AgentId) + ") ");

            return DB.ExecuteQuery(strQuery.ToString());
        }

        /// <summary>
        /// Looks for a user-level entry first (RECORD_TYPE 'U', USERNAME equal to the login name).
        /// Only when that returns no rows does it fall back to role-level entries (RECORD_TYPE 'R')
        /// for the user's roles. Errors are logged and not thrown, so the caller always gets a
        /// ScoreModel.
        /// </summary>
        private ScoreModel GetScoreModel(int OrgId, int AppId)
        {
            ScoreModel scoreModel = new ScoreModel();
            try
            {
                // NVL turns null bounds into 0. Because IUDTL.ACTIVE='Y' sits in the WHERE clause,
                // header rows with no active detail row are dropped despite the LEFT JOIN. When
                // several rows match, only the first one is read.
                StringBuilder strQuery = new StringBuilder("SELECT NVL(IUDTL.SCORE_FROM,0),NVL(IUDTL.SCORE_TO,0) FROM IL_UNDWT_AUTH_MATRIXHD_T IUHDT LEFT JOIN IL_UNDWT_AUTH_MATRIXDTL_T IUDTL");
                strQuery.Append(" ON IUHDT.ORG_ID=IUDTL.ORG_ID AND IUHDT.APPLICATION_ID=IUDTL.APPLICATION_ID AND IUHDT.USERNAME=IUDTL.USERNAME");
                strQuery.Append(" WHERE IUHDT.ORG_ID=" + OrgId + " AND IUHDT.APPLICATION_ID=" + AppId + " AND IUHDT.RECORD_TYPE='U' AND IUHDT.AUTHORITY_TYPE='S' AND IUHDT.ACTIVE='Y' AND IUDTL.ACTIVE='Y'");
                strQuery.Append(" AND IUHDT.USERNAME='" + EscapeLiteral(UserGlobals.GetUserName()) + "'");
                DataTable dtInfo = DB.ExecuteQuery(strQuery.ToString());
                if (dtInfo.Rows.Count > 0)
                {
                    string sCORE_FROM = dtInfo.Rows[0][0].ToString() != "" ? dtInfo.Rows[0][0].ToString() : "0";
                    string sCORE_TO = dtInfo.Rows[0][1].ToString() != "" ? dtInfo.Rows[0][1].ToString() : "0";
                    scoreModel.SCORE_FROM = Convert.ToDouble(sCORE_FROM);
                    scoreModel.SCORE_TO = Convert.ToDouble(sCORE_TO);
                }
                else
                {
                    // The aggregates combine every role the user holds. For example, roles with
                    // ranges 0–40 and 30–70 give 0–70. An aggregate with no GROUP BY always
                    // returns one row, so when nothing matches, the nulls in that row are turned
                    // into 0 below.
                    StringBuilder strQuery2 = new StringBuilder("SELECT min(NVL(IUDTL.SCORE_FROM,0)),max(NVL(IUDTL.SCORE_TO,0)) FROM IL_UNDWT_AUTH_MATRIXHD_T IUHDT LEFT JOIN IL_UNDWT_AUTH_MATRIXDTL_T IUDTL");
                    strQuery2.Append(" ON IUHDT.ORG_ID=IUDTL.ORG_ID AND IUHDT.APPLICATION_ID=IUDTL.APPLICATION_ID AND IUHDT.USERNAME=IUDTL.USERNAME");
                    strQuery2.Append(" WHERE IUHDT.ORG_ID=" + OrgId + " AND IUHDT.APPLICATION_ID=" + AppId + " AND IUHDT.RECORD_TYPE='R' AND IUHDT.AUTHORITY_TYPE='S' AND IUHDT.ACTIVE='Y' AND IUDTL.ACTIVE='Y'");
                    // Role-level rows store the role id in the USERNAME column, so ROLE_ID is
                    // converted to text before the comparison.
                    strQuery2.Append(" AND IUHDT.USERNAME IN (SELECT TO_CHAR(SURMT.ROLE_ID) FROM SM_USER_ROLE_MAPPING_T SURMT");
                    strQuery2.Append(" WHERE SURMT.APPLICATION_ID=" + AppId + " AND SURMT.USERID=" + UserGlobals.GetLoggedUserId() + " )");
                    DataTable dtInfo2 = DB.ExecuteQuery(strQuery2.ToString());
                    if (dtInfo2.Rows.Count > 0)
                    {
                        string sCORE_FROM = dtInfo2.Rows[0][0].ToString() != "" ? dtInfo2.Rows[0][0].ToString() : "0";
                        string sCORE_TO = dtInfo2.Rows[0][1].ToString() != "" ? dtInfo2.Rows[0][1].ToString() : "0";
                        scoreModel.SCORE_FROM = Convert.ToDouble(sCORE_FROM);
                        scoreModel.SCORE_TO = Convert.ToDouble(sCORE_TO);
                    }
                }
            }
            catch (Exception Ex)
            {
                // The exception is swallowed. Any bound already set before the failure is kept,
                // and the rest stay 0.
                LogHelper.WriteError(Ex);
            }
            return scoreModel;
        }

        /// <summary>
        /// Converts the value to text and doubles each single quote, so a'b becomes a''b. A null
        /// value converts to an empty string.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Null stays null. Anything else keeps only the characters for which char.IsDigit is true,
        /// plus commas, so " 7, 8x" becomes "7,8".
        /// </summary>
        private static string ToIdList(string value)
        {
            return value == null ? null : new string(value.Where(ch => char.IsDigit(ch) || ch == ',').ToArray());
        }

        /// <summary>
        /// Holds the lower and upper score bounds, both 0 until GetScoreModel fills them.
        /// </summary>
        private class ScoreModel
        {
            public double SCORE_FROM { get; set; }
            public double SCORE_TO { get; set; }
        }

        /// <summary>
        /// Returns CheckPrDate's message unchanged when validation fails, and "Record Has Been
        /// Updated" after the update runs. The rows to update come only from model.GetWhereCond.
        /// That text is appended with no separator, so it has to bring its own leading space and
        /// WHERE keyword.
        /// </summary>
        public string UpdatePrDetails(DocumentHeaderModelILAS model)
        {
            string returnresult = "";

            try
            {
                returnresult = CheckPrDate(model);
                if (string.IsNullOrEmpty(returnresult))
                {
                    StringBuilder strQuerry = new StringBuilder("");
                    string dtprdate = model.PrDate;
                    double drprdamount = model.PrAmount;
                    // The time of day comes from the application clock, in 24-hour form. Joined to
                    // PrDate, it fills the 'dd/mm/yyyy hh24:mi:ss' mask, so PrDate has to be in
                    // dd/mm/yyyy form.
                    string time = DateTime.Now.ToString("HH:mm:ss");

                    strQuerry.Append("UPDATE IL_DOC_HEADER_T set");
                    strQuerry.Append("  PR_DATE = to_date('" + EscapeLiteral(dtprdate) + " " + time + "','dd/mm/yyyy hh24:mi:ss')");
                    // The amount is written through double's ToString, which uses the current
                    // culture.
                    strQuerry.Append(", PR_AMOUNT = " + drprdamount + "");
                    // LAST_UPDATE_DATE uses the database's own current time, while the time part
                    // of PR_DATE came from the application clock.
                    strQuerry.Append(", LAST_UPDATED_BY='" + EscapeLiteral(UserGlobals.GetUserName()) + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + "");

                    strQuerry.Append("");
                    strQuerry.Append(model.GetWhereCond);
                    DB.ExecuteDML(strQuerry.ToString());
                    returnresult = "Record Has Been Updated";
                }

            }
            catch (CustomException Ex)
            {
                // Only CustomException is caught here. It is logged and thrown again with "Unable
                // to Save, " added in front of the message, while any other exception type passes
                // up unchanged.
                LogHelper.WriteError(Ex);
                throw new CustomException("Unable to Save, " + Ex.Message);
            }

            return returnresult;
        }

        /// <summary>
        /// Returns an empty string when the record passes, or the first failing message. The
        /// collection amount must exactly equal TotalContributionModal as doubles, so 1000 against
        /// 1000.0 passes and 999.99 against 1000 fails.
        /// </summary>
        public string CheckPrDate(DocumentHeaderModelILAS model)
        {
            // default(DateTime) stands for "no date supplied" in the comparisons below.
            DateTime dtie;
            dtie = new DateTime();

            DateTime dtie2;
            dtie2 = new DateTime();

            DateTime dtie3;
            dtie3 = new DateTime();

            double pramount = model.PrAmount;
            double topupamount = model.TotalContributionModal;

            if (pramount != topupamount) return "Collection Amount Should be equal to Gross Contribution Amount";
            else
            {
                if (!string.IsNullOrEmpty(model.PrDate))
                {
                    dtie = model.PrDate.ToDateTime("dd/MM/yyyy").Value;
                }

                if (!string.IsNullOrEmpty(model.CreationDate))
                {
                    dtie2 = model.CreationDate.ToDateTime("dd/MM/yyyy").Value;
                }

                // The cutoff is midnight one calendar month before today. When that month is
                // shorter, AddMonths clamps the day to its last day.
                dtie3 = DateTime.Now.Date.AddMonths(-1);

                // The two date rules apply only when both dates were supplied. If either is
                // missing, the check passes once the amount matches.
                if (dtie != new DateTime() && dtie2 != new DateTime())
                {
                    // Collection on the same day as creation is allowed; only an earlier day
                    // fails.
                    if (dtie.Date < dtie2.Date) return "Collection date should not before create date";
                    // PrDate is parsed as midnight, so a collection date exactly one month before
                    // today still equals the cutoff and passes.
                    if (dtie < dtie3) return "Collection date cannot be more than one month old";
                }
                return string.Empty;
            }
        }
    }
}
