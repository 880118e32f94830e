/*
 * Reads policy and quotation headers from IL_DOC_HEADER_T, either for one agent or for one owner
 * matched by payer code or CNIC, and provides status lookups and a net-amount-at-risk total. Both
 * document readers follow the same path: they build one long select joined to product, client,
 * membership, beneficiary, status and document-type tables, run it through DB.ExecuteQuery with
 * the caller's OracleCommand, and map each row with FillHeader. They then skip repeated
 * ReferenceKeys and unlinked documents, and enrich the rows that remain. GetDecisionStatus and the
 * two status-description methods are single-value lookups in setup tables. GetTotalNAR sums
 * GetDocNAR over the existing documents that pass IsValidForTSAR, using one offer spread taken
 * from the current document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocHeaderUtilityILAS
    {
        /// <summary>
        /// Returns the agent's top-level documents in the given organisation: every policy (type
        /// 'P') and every quotation (type 'Q') that is submitted and not converted, leaving out
        /// revised rows and endorsements (ENDORSEMENT_NO must be 0). Only OrgId and AgentCode are
        /// read from docHeader. The result is empty when no row matches.
        /// </summary>
        public static List<DocumentHeaderModelILAS> GetAgentDocuments(DocumentHeaderModelILAS docHeader, OracleCommand command)
        {
            // These two values fill the :ORG_ID and :AGENT_ID placeholders appended further down,
            // in that order.
            OracleParameter[] docHeaderParameters = { new OracleParameter(DBFields.ORG_ID, docHeader.OrgId),
                new OracleParameter(DBFields.AGENT_ID, docHeader.AgentCode)
            };

            List<DocumentHeaderModelILAS> resultObj = new List<DocumentHeaderModelILAS>();

            CommonParamsService paramServices = new CommonParamsService();
            int GeneralParameterAppId = Convert.ToInt32(CacheManager.GetReserveWord(BusinessParam.GENERAL_PARAMETER_APP_ID));

            StringBuilder strSQL = new StringBuilder("select  ");
            strSQL.Append(" a." + DBFields.ORG_ID + ",a." + DBFields.BRANCH_ID + ",a." + DBFields.MAIN_PRODUCT_CODE + ",a." + DBFields.SUB_PRODUCT_CODE + ",a." + DBFields.TAKAFUL_TYPE + ",a." + DBFields.DOCUMENT_TYPE + ",a." + DBFields.DOCUMENT_NO + ",a." + DBFields.RECORD_TYPE + ",b." + DBFields.DESCRIPTION + " ");
            strSQL.Append(" ,a." + DBFields.DOCUMENT_YEAR + ",a." + DBFields.ISSUE_COUNT + ",a." + DBFields.APPLICATION_ID + ",a.ENDORSEMENT_NO,a." + DBFields.CLIENT_CODE + ",DOC_REFERENCE_NO,ADVANCE_AMOUNT,a." + DBFields.COVER_MULTIPLE + "  ");
            strSQL.Append(" ,a." + DBFields.AGE1_OLD + ",to_char(a." + DBFields.DOB1_OLD + ",'" + DateFormats.DD_MM_YYYY + "') DOB1_OLD,a." + DBFields.GENDER1_OLD + ",a." + DBFields.POLICY_TERM_OLD + ",a." + DBFields.PAYMENT_TERM_OLD + ",a." + DBFields.PAYMENT_MODE_OLD);
            strSQL.Append(" ,a." + DBFields.SUM_COVERED_MODAL_OLD + ",a." + DBFields.COVER_MULTIPLE_OLD + ",a." + DBFields.BASIC_CONTRIBUTION_MODAL_OLD + ",a." + DBFields.FUND_SWITCH_CHARGES + ",a." + DBFields.FUND_CHANGE_TAG + ",a." + DBFields.UNDERWRITING_IL_CREATE + "  ");
            strSQL.Append(" ,a." + DBFields.CNIC_NO_OLD + ",a." + DBFields.NAME1_OLD + ", a." + DBFields.MIDDLE_NAME1_OLD + ", a." + DBFields.LAST_NAME1_OLD + ", a." + DBFields.IL_REVISE_TAG + "  ");
            // Dates come back as text formatted with DateFormats.DD_MM_YYYY, so FillHeader
            // receives strings in that pattern rather than DateTime values.
            strSQL.Append(" ,to_char(" + DBFields.ISSUE_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.ISSUE_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.COMM_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.COMM_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.ALTERATION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.ALTERATION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOC_DISPATCH_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOC_DISPATCH_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOC_RECEIVE_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOC_RECEIVE_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.RECEIVE_ACK_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.RECEIVE_ACK_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.CANCELLATION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.CANCELLATION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.FIRST_SUBMISSION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.FIRST_SUBMISSION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOB1 + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOB1 + " ");
            strSQL.Append(" ,to_char(" + DBFields.EXPIRY_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.EXPIRY_DATE + ",a." + DBFields.COST_CENTER_CODE + "," + DBFields.CONVERT_TAG + "," + DBFields.REVISED_TAG + "," + DBFields.PAYMENT_MODE + ", ILLUSTRATION_REF_NO");
            strSQL.Append(" ," + DBFields.OCCUPATIONAL_CLASS + "," + DBFields.MASTER_REF_NO + "," + DBFields.BASE_DOC_NO + "," + DBFields.ALTERATION_TYPE + "," + DBFields.SUM_COVERED_MODAL + "," + DBFields.POSTING_TAG + "," + DBFields.AGE1 + " ");
            strSQL.Append(" , " + DBFields.GENDER1 + "," + DBFields.UNDWT_STATUS + "," + DBFields.UNDWT_DECISION + "," + DBFields.BASIC_CONTRIBUTION_MODAL + "," + DBFields.SUBMIT_TAG + "," + DBFields.POLICY_TERM + "," + DBFields.PAYMENT_TERM + " ");
            strSQL.Append(" ," + DBFields.RISK_PROFILE + ", " + DBFields.CONTRIBUTION_TYPE + ", " + DBFields.RISK_PROFILE_COMMENTS + ", " + DBFields.CUSTOMER_PROFILE_COMMENTS + "," + DBFields.BASIC_CONTRIBUTION + ",c." + DBFields.STATUS_DESC + ",a." + DBFields.CONVERT_PROPOSAL + "  ");
            strSQL.Append(" ," + DBFields.AGENT_ID + "," + DBFields.CHANNEL_ID + "," + DBFields.MODEL_ID + "," + DBFields.PARTNER_ID + ",a." + DBFields.CONTRIBUTION_INDEX + ",a." + DBFields.SUM_COVERED_INDEX + ",a." + DBFields.SUM_COVERED + ",a." + DBFields.TOTAL_CONTRIBUTION_MODAL + ", a." + DBFields.TOPUP_AMOUNT + "  ");
            strSQL.Append(" ,a." + DBFields.CANCELLATION_TYPE + ",a." + DBFields.CHARGEABLE_FROM + ",a." + DBFields.CHARGEABLE_AMOUNT + ", a." + DBFields.NAME1 + ", a." + DBFields.MIDDLE_NAME1 + ", a." + DBFields.LAST_NAME1 + ", a." + DBFields.CNIC_NO + ", a." + DBFields.CONVERTED_POLICY_NO + "");
            strSQL.Append(" , a." + DBFields.UNDWT_DECISION_REASON + " ," + DBFields.CURRENCY_CODE + ",f.client_desc, a." + DBFields.CANCEL_TAG + ", a." + DBFields.REJECTED_TAG + ", a." + DBFields.POLICY_POSTED + ", a." + DBFields.UNDWT_DECISION_SYSTEM + ", a." + DBFields.PAYER_SAME_TAG + "");
            strSQL.Append(" , a." + DBFields.PROPOSAL_APPROVED_BY + ", a." + DBFields.BASE_DOC_NO_KEY + ", a." + DBFields.ILLUSTRATION_REF_NO_KEY + ", a." + DBFields.CONVERTED_DOC_NO_KEY + ", a." + DBFields.AGENT_BRANCH_ID + ",a." + DBFields.CONSIGNMENT_NO + ",a." + DBFields.CANCELLATION_REMARKS + ",a." + DBFields.NON_FINANCIAL_SUB_ACTIVITY + ",a." + DBFields.NON_FINANCIAL_ACTIVITY + " ");
            strSQL.Append(" ,a." + DBFields.AUTO_RENEWAL_TOPUP_TAG + ",a." + DBFields.AUTO_RENEWAL_TOPUP_TAG_OLD + ",a." + DBFields.CONTRIBUTION_INDEX_OLD + ",a." + DBFields.SUM_COVERED_INDEX_OLD + ", a." + DBFields.TOTAL_SCORE + ", a." + DBFields.NIV_ADJUSTMENT_AMOUNT + ", " + DBFields.NIV_ADJUSTMENT_AMOUNT_ADHOC + ", " + DBFields.POLICY_HOLD_FLAG + ", " + DBFields.ASSIGNEE_TAG + ", " + DBFields.BANK_REF_NO + "," + DBFields.FACE_VALUE_INCREASE_TAG + ", " + DBSyntax.NVL + "(" + DBFields.SMOKER_TAG + ",'N') " + DBFields.SMOKER_TAG + ", " + DBFields.SUM_COVERED_ORIG + "");
            // MEMBERSHIP_TYPE checks its cases in order. A joined beneficiary row with a non-zero
            // ORG_ID gives 'Beneficiary' even when a client row also matched. Otherwise the client
            // row's ENTRY_TYPE gives 'CL' → 'Member' and 'PY' → 'Owner', and anything else,
            // including no client row, gives '-'.
            strSQL.Append(" , case ");
            strSQL.Append(" when " + DBSyntax.NVL + "(ben." + DBFields.ORG_ID + ",0) <> 0 then 'Beneficiary' ");
            strSQL.Append(" when clnt." + DBFields.ENTRY_TYPE + "='CL' then 'Member' ");
            strSQL.Append(" when clnt." + DBFields.ENTRY_TYPE + "='PY' then 'Owner' ");
            strSQL.Append(" else '-' end as MEMBERSHIP_TYPE, sub_prod.DESCRIPTION PRODUCT_DESC ");
            strSQL.Append(" from IL_DOC_HEADER_T a ");
            // This is an inner join, so a header with no matching sub-product setup row is not
            // returned at all; its DESCRIPTION fills PRODUCT_DESC.
            strSQL.Append(" inner join GLAS_SUB_PRODUCT_SETUP_T sub_prod on (a." + DBFields.ORG_ID + " = sub_prod." + DBFields.ORG_ID + " and a." + DBFields.MAIN_PRODUCT_CODE + " = sub_prod." + DBFields.MAIN_PRODUCT_CODE + " and a." + DBFields.SUB_PRODUCT_CODE + " = sub_prod." + DBFields.SUB_PRODUCT_CODE + ") ");
            strSQL.Append(" left join " + DBTables.GLAS_CLIENT_SETUP_T + " f on (a." + DBFields.ORG_ID + " = f." + DBFields.ORG_ID + " and a." + DBFields.CLIENT_CODE + " = f." + DBFields.CLIENT_CODE + ") ");
            // The client row must share the relation keys from GetRelationWhere and also the
            // header's own client code. Several matching client or beneficiary rows repeat the
            // header row, and the ReferenceKey check in the loop keeps only the first of them.
            strSQL.Append(" left outer join IL_DOC_CLIENT_T clnt on (" + GetRelationWhere("a", "clnt") + " and clnt." + DBFields.CLIENT_CODE + "=a." + DBFields.CLIENT_CODE + ")");
            strSQL.Append(" left outer join IL_DOC_BENEFICIARY_T ben on (" + GetRelationWhere("a", "ben") + ")");
            strSQL.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a." + DBFields.ORG_ID + " = c." + DBFields.ORG_ID + " and a." + DBFields.UNDWT_STATUS + " = c." + DBFields.STATUS_CODE + ")");
            // The document-type table is joined with a comma, and its join condition sits in the
            // WHERE clause, so a header whose type has no setup row is dropped.
            strSQL.Append(" , " + DBTables.DOCUMENT_TYPE_SETUP_T + " b ");
            strSQL.Append(" where a." + DBFields.ORG_ID + "=b." + DBFields.ORG_ID + " and a." + DBFields.DOCUMENT_TYPE + " = b." + DBFields.DOCUMENT_TYPE + " and a." + DBFields.ORG_ID + " = :ORG_ID  ");
            strSQL.Append(" and a." + DBFields.AGENT_ID + " = :AGENT_ID  ");
            // Rows with a null REVISED_TAG count as 'N' and are kept; only rows explicitly tagged
            // as revised are excluded.
            strSQL.Append(" and " + DBSyntax.NVL + "(" + DBFields.REVISED_TAG + ",'N') ='N' ");
            // Policies pass this test unconditionally. Quotations need CONVERT_TAG not 'Y' and
            // SUBMIT_TAG 'Y', with nulls read as 'N'. For example, a quotation with CONVERT_TAG
            // null and SUBMIT_TAG 'Y' is kept, but one with SUBMIT_TAG null is dropped.
            strSQL.Append(" and ((a." + DBFields.DOCUMENT_TYPE + "='P') or (a." + DBFields.DOCUMENT_TYPE + "='Q' and " + DBSyntax.NVL + "(a." + DBFields.CONVERT_TAG + ",'N')='N'  and " + DBSyntax.NVL + "(a." + DBFields.SUBMIT_TAG + ",'N')='Y'))  ");
            strSQL.Append(" and a.ENDORSEMENT_NO=0 ");

            // Holds the ReferenceKeys already handled, so that only the first query row per
            // document is processed.
            List<string> resultObjPolNos = new List<string>();

            // Runs the assembled select with the two parameters on the caller's command.
            DataTable resultTable = DB.ExecuteQuery(strSQL.ToString(), docHeaderParameters, command);

            foreach (DataRow dr in resultTable.Rows)
            {
                DocumentHeaderModelILAS objDoc = new DocumentHeaderModelILAS();
                objDoc = FillHeader(dr, objDoc);

                // The key is recorded before the link checks below. If the first row for a key
                // fails those checks, later rows with the same key are skipped as duplicates and
                // not tested again.
                if (resultObjPolNos.Contains(objDoc.ReferenceKey))
                {
                    continue;
                }
                else
                    resultObjPolNos.Add(objDoc.ReferenceKey);

                // A policy without an IllustrationRefNoKey and a quotation without a BaseDocNoKey
                // are left out of the result.
                if (objDoc.IsPolicy && string.IsNullOrEmpty(objDoc.IllustrationRefNoKey))
                {
                    continue;
                }
                else if (objDoc.IsQuotation && string.IsNullOrEmpty(objDoc.BaseDocNoKey))
                {
                    continue;
                }

                // These descriptions come straight from the joined columns. DBNull.ToString gives
                // an empty string, so an unmatched left join leaves the description as "" rather
                // than null.
                objDoc.ProductDesc = (string)dr["PRODUCT_DESC"].ToString();
                objDoc.DocTypeDesc = (string)dr[DBFields.DESCRIPTION].ToString();
                objDoc.DocStatusDesc = (string)dr["" + DBFields.STATUS_DESC].ToString();
                objDoc.MembershipType = (string)dr["MEMBERSHIP_TYPE"].ToString();
                // Each kept document triggers one more lookup here through GetPersonalInfo.
                objDoc.PersonalInfoMember = GetPersonalInfo(objDoc);

                resultObj.Add(objDoc);

            }
            // The SQL has no ORDER BY, so the list follows whatever row order the database
            // returns.
            return resultObj;
        }


        /// <summary>
        /// Returns policies and open submitted quotations linked to one person. A document
        /// qualifies when its header client code equals docHeader.PayerCode or, when CNICNo is set,
        /// when the header or a joined client row carries that CNIC. docHeader.ClientCode is used
        /// only to pick the client row for membership. With FromUndCustomerProfile true, the
        /// per-document enrichment lookups are skipped.
        /// </summary>
        public static List<DocumentHeaderModelILAS> GetOwnerDocuments(DocumentHeaderModelILAS docHeader, OracleCommand command, bool FromUndCustomerProfile = false)
        {
            // Parameters are added right after the placeholder each one fills, so the list stays
            // in step with the SQL text when the CNIC clauses are left out.
            List<OracleParameter> docHeaderParameters = new List<OracleParameter>();

            List<DocumentHeaderModelILAS> resultObj = new List<DocumentHeaderModelILAS>();

            CommonParamsService paramServices = new CommonParamsService();
            // Application id taken from the cached reserve words; it is used later to look up the
            // payment-mode description. Convert.ToInt32 throws FormatException when the cached
            // value is not numeric.
            int GeneralParameterAppId = Convert.ToInt32(CacheManager.GetReserveWord(BusinessParam.GENERAL_PARAMETER_APP_ID));

            StringBuilder strSQL = new StringBuilder("select  ");
            strSQL.Append(" a." + DBFields.ORG_ID + ",a." + DBFields.BRANCH_ID + ",a." + DBFields.MAIN_PRODUCT_CODE + ",a." + DBFields.SUB_PRODUCT_CODE + ",a." + DBFields.TAKAFUL_TYPE + ",a." + DBFields.DOCUMENT_TYPE + ",a." + DBFields.DOCUMENT_NO + ",a." + DBFields.RECORD_TYPE + ",b." + DBFields.DESCRIPTION + " ");
            strSQL.Append(" ,a." + DBFields.DOCUMENT_YEAR + ",a." + DBFields.ISSUE_COUNT + ",a." + DBFields.APPLICATION_ID + ",a.ENDORSEMENT_NO,a." + DBFields.CLIENT_CODE + ",DOC_REFERENCE_NO,ADVANCE_AMOUNT,a." + DBFields.COVER_MULTIPLE + "  ");
            strSQL.Append(" ,a." + DBFields.AGE1_OLD + ",to_char(a." + DBFields.DOB1_OLD + ",'" + DateFormats.DD_MM_YYYY + "') DOB1_OLD,a." + DBFields.GENDER1_OLD + ",a." + DBFields.POLICY_TERM_OLD + ",a." + DBFields.PAYMENT_TERM_OLD + ",a." + DBFields.PAYMENT_MODE_OLD);
            strSQL.Append(" ,a." + DBFields.SUM_COVERED_MODAL_OLD + ",a." + DBFields.COVER_MULTIPLE_OLD + ",a." + DBFields.BASIC_CONTRIBUTION_MODAL_OLD + ",a." + DBFields.FUND_SWITCH_CHARGES + ",a." + DBFields.FUND_CHANGE_TAG + ",a." + DBFields.UNDERWRITING_IL_CREATE + "  ");
            strSQL.Append(" ,a." + DBFields.CNIC_NO_OLD + ",a." + DBFields.NAME1_OLD + ", a." + DBFields.MIDDLE_NAME1_OLD + ", a." + DBFields.LAST_NAME1_OLD + ", a." + DBFields.IL_REVISE_TAG + "  ");
            strSQL.Append(" ,to_char(" + DBFields.ISSUE_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.ISSUE_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.COMM_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.COMM_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.ALTERATION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.ALTERATION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOC_DISPATCH_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOC_DISPATCH_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOC_RECEIVE_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOC_RECEIVE_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.RECEIVE_ACK_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.RECEIVE_ACK_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.CANCELLATION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.CANCELLATION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.FIRST_SUBMISSION_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.FIRST_SUBMISSION_DATE + " ");
            strSQL.Append(" ,to_char(" + DBFields.DOB1 + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.DOB1 + " ");
            strSQL.Append(" ,to_char(" + DBFields.EXPIRY_DATE + ",'" + DateFormats.DD_MM_YYYY + "') " + DBFields.EXPIRY_DATE + ",a." + DBFields.COST_CENTER_CODE + "," + DBFields.CONVERT_TAG + "," + DBFields.REVISED_TAG + "," + DBFields.PAYMENT_MODE + ", ILLUSTRATION_REF_NO");
            strSQL.Append(" ," + DBFields.OCCUPATIONAL_CLASS + "," + DBFields.MASTER_REF_NO + "," + DBFields.BASE_DOC_NO + "," + DBFields.ALTERATION_TYPE + "," + DBFields.SUM_COVERED_MODAL + "," + DBFields.POSTING_TAG + "," + DBFields.AGE1 + " ");
            strSQL.Append(" , " + DBFields.GENDER1 + "," + DBFields.UNDWT_STATUS + "," + DBFields.UNDWT_DECISION + "," + DBFields.BASIC_CONTRIBUTION_MODAL + "," + DBFields.SUBMIT_TAG + "," + DBFields.POLICY_TERM + "," + DBFields.PAYMENT_TERM + " ");
            strSQL.Append(" ," + DBFields.RISK_PROFILE + ", " + DBFields.CONTRIBUTION_TYPE + ", " + DBFields.RISK_PROFILE_COMMENTS + ", " + DBFields.CUSTOMER_PROFILE_COMMENTS + "," + DBFields.BASIC_CONTRIBUTION + ",c." + DBFields.STATUS_DESC + ",a." + DBFields.CONVERT_PROPOSAL + "  ");
            strSQL.Append(" ," + DBFields.AGENT_ID + "," + DBFields.CHANNEL_ID + "," + DBFields.MODEL_ID + "," + DBFields.PARTNER_ID + ",a." + DBFields.CONTRIBUTION_INDEX + ",a." + DBFields.SUM_COVERED_INDEX + ",a." + DBFields.SUM_COVERED + ",a." + DBFields.TOTAL_CONTRIBUTION_MODAL + ", a." + DBFields.TOPUP_AMOUNT + "  ");
            strSQL.Append(" ,a." + DBFields.CANCELLATION_TYPE + ",a." + DBFields.CHARGEABLE_FROM + ",a." + DBFields.CHARGEABLE_AMOUNT + ", a." + DBFields.NAME1 + ", a." + DBFields.MIDDLE_NAME1 + ", a." + DBFields.LAST_NAME1 + ", a." + DBFields.CNIC_NO + ", a." + DBFields.CONVERTED_POLICY_NO + "");
            strSQL.Append(" , a." + DBFields.UNDWT_DECISION_REASON + " ," + DBFields.CURRENCY_CODE + ",f.client_desc, a." + DBFields.CANCEL_TAG + ", a." + DBFields.REJECTED_TAG + ", a." + DBFields.POLICY_POSTED + ", a." + DBFields.UNDWT_DECISION_SYSTEM + ", a." + DBFields.PAYER_SAME_TAG + "");
            strSQL.Append(" , a." + DBFields.PROPOSAL_APPROVED_BY + ", a." + DBFields.BASE_DOC_NO_KEY + ", a." + DBFields.ILLUSTRATION_REF_NO_KEY + ", a." + DBFields.CONVERTED_DOC_NO_KEY + ", a." + DBFields.AGENT_BRANCH_ID + ",a." + DBFields.CONSIGNMENT_NO + ",a." + DBFields.CANCELLATION_REMARKS + ",a." + DBFields.NON_FINANCIAL_SUB_ACTIVITY + ",a." + DBFields.NON_FINANCIAL_ACTIVITY);
            strSQL.Append(" , a." + DBFields.AUTO_RENEWAL_TOPUP_TAG + ",a." + DBFields.AUTO_RENEWAL_TOPUP_TAG_OLD + ",a." + DBFields.CONTRIBUTION_INDEX_OLD + ",a." + DBFields.SUM_COVERED_INDEX_OLD + ", a." + DBFields.TOTAL_SCORE + ", a." + DBFields.NIV_ADJUSTMENT_AMOUNT + ", " + DBFields.NIV_ADJUSTMENT_AMOUNT_ADHOC + ", " + DBFields.POLICY_HOLD_FLAG + ", " + DBFields.ASSIGNEE_TAG + ", " + DBFields.BANK_REF_NO + "," + DBFields.FACE_VALUE_INCREASE_TAG + ", " + DBSyntax.NVL + "(" + DBFields.SMOKER_TAG + ",'N') " + DBFields.SMOKER_TAG + ", " + DBFields.SUM_COVERED_ORIG + "");
            strSQL.Append(" , case ");
            strSQL.Append(" when " + DBSyntax.NVL + "(ben." + DBFields.ORG_ID + ",0) <> 0 then 'Beneficiary' ");
            strSQL.Append(" when clnt." + DBFields.ENTRY_TYPE + "='CL' then 'Member' ");
            strSQL.Append(" when clnt." + DBFields.ENTRY_TYPE + "='PY' then 'Owner' ");
            // PRODUCT_CATEGORY comes from a left outer join, unlike the agent query, so headers
            // without a sub-product setup row are still returned and get an empty category.
            strSQL.Append(" else '-' end as MEMBERSHIP_TYPE , GSPS.PRODUCT_CATEGORY ");
            strSQL.Append(" from IL_DOC_HEADER_T a ");
            strSQL.Append(" left outer join  GLAS_SUB_PRODUCT_SETUP_T GSPS on (a." + DBFields.ORG_ID + " = GSPS." + DBFields.ORG_ID + " and a." + DBFields.MAIN_PRODUCT_CODE + " = GSPS." + DBFields.MAIN_PRODUCT_CODE + " and a." + DBFields.SUB_PRODUCT_CODE + "=GSPS." + DBFields.SUB_PRODUCT_CODE + " ) ");
            strSQL.Append(" left join " + DBTables.GLAS_CLIENT_SETUP_T + " f on (a." + DBFields.ORG_ID + " = f." + DBFields.ORG_ID + " and a." + DBFields.CLIENT_CODE + " = f." + DBFields.CLIENT_CODE + ") ");
            // The client row is matched on the relation keys and on docHeader.ClientCode, or also
            // on CNIC when a CNIC is supplied. The closing parentheses for this OR group are
            // appended after the optional branch.
            strSQL.Append(" left outer join IL_DOC_CLIENT_T clnt on (" + GetRelationWhere("a", "clnt") + " and ((clnt." + DBFields.CLIENT_CODE + "=:CLNT_CLIENT_CODE)");
            docHeaderParameters.Add(new OracleParameter("CLNT_CLIENT_CODE", docHeader.ClientCode));
            if (!String.IsNullOrEmpty(docHeader.CNICNo))
            {
                strSQL.Append(" or (clnt." + DBFields.CNIC_NO + "=:CLNT_CNIC_NO) ");
                docHeaderParameters.Add(new OracleParameter("CLNT_CNIC_NO", docHeader.CNICNo));
            }
            strSQL.Append("))");
            // The beneficiary row is matched only by CNIC. When CNICNo is null, DBNull is bound,
            // and an equality test against NULL is never true in SQL, so no beneficiary matches
            // and MEMBERSHIP_TYPE cannot become 'Beneficiary'.
            strSQL.Append(" left outer join IL_DOC_BENEFICIARY_T ben on (" + GetRelationWhere("a", "ben") + " and ben." + DBFields.CNIC_NO + "=:BEN_CNIC_NO)");
            docHeaderParameters.Add(new OracleParameter("BEN_CNIC_NO", (object)docHeader.CNICNo ?? DBNull.Value));
            strSQL.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a." + DBFields.ORG_ID + " = c." + DBFields.ORG_ID + " and a." + DBFields.UNDWT_STATUS + " = c." + DBFields.STATUS_CODE + "), " + DBTables.DOCUMENT_TYPE_SETUP_T + " b ");
            strSQL.Append(" where a." + DBFields.ORG_ID + " = :ORG_ID  ");
            docHeaderParameters.Add(new OracleParameter(DBFields.ORG_ID, docHeader.OrgId));
            // The person filter is one OR group. Example: with PayerCode 'C1' and CNIC 'X', a
            // header whose client code is 'C2' but whose own CNIC is 'X' is still returned;
            // without a CNIC, only client code 'C1' matches.
            strSQL.Append(" and ((a." + DBFields.CLIENT_CODE + " = :CLIENT_CODE) ");
            docHeaderParameters.Add(new OracleParameter(DBFields.CLIENT_CODE, docHeader.PayerCode));
            if (!String.IsNullOrEmpty(docHeader.CNICNo))
            {
                // The same CNIC value goes in under separate parameter names, so each placeholder
                // in the text has its own entry in the list.
                strSQL.Append(" or (a." + DBFields.CNIC_NO + "=:DOC_CNIC_NO) or (clnt." + DBFields.CNIC_NO + "=:CLNT_CNIC_NO_2) ");
                docHeaderParameters.Add(new OracleParameter("DOC_CNIC_NO", docHeader.CNICNo));
                docHeaderParameters.Add(new OracleParameter("CLNT_CNIC_NO_2", docHeader.CNICNo));
            }
            // The leading parenthesis closes the OR group, so the revised-tag, document-type and
            // later conditions apply to every branch of it.
            strSQL.Append(" ) and " + DBSyntax.NVL + "(" + DBFields.REVISED_TAG + ",'N') ='N' and a." + DBFields.ORG_ID + "=b." + DBFields.ORG_ID + " and a." + DBFields.DOCUMENT_TYPE + " = b." + DBFields.DOCUMENT_TYPE + " ");
            strSQL.Append(" and ((a." + DBFields.DOCUMENT_TYPE + "='P') or (a." + DBFields.DOCUMENT_TYPE + "='Q' and " + DBSyntax.NVL + "(a." + DBFields.CONVERT_TAG + ",'N')='N' and " + DBSyntax.NVL + "(a." + DBFields.SUBMIT_TAG + ",'N')='Y')) and a.ENDORSEMENT_NO=0 ");

            List<string> resultObjPolNos = new List<string>();

            // The list is turned into an array in the order the parameters were added.
            DataTable resultTable = DB.ExecuteQuery(strSQL.ToString(), docHeaderParameters.ToArray(), command);

            foreach (DataRow dr in resultTable.Rows)
            {
                DocumentHeaderModelILAS objDoc = new DocumentHeaderModelILAS();
                objDoc = FillHeader(dr, objDoc);

                // The same first-row-wins rule as in the agent query applies. Repeated rows can
                // come from several client or beneficiary matches, for example a CNIC matching
                // more than one client row.
                if (resultObjPolNos.Contains(objDoc.ReferenceKey))
                {
                    continue;
                }
                else
                    resultObjPolNos.Add(objDoc.ReferenceKey);

                if (objDoc.IsPolicy && string.IsNullOrEmpty(objDoc.IllustrationRefNoKey))
                {
                    continue;
                }
                else if (objDoc.IsQuotation && string.IsNullOrEmpty(objDoc.BaseDocNoKey))
                {
                    continue;
                }
                // Basic benefit code and product description come from separate lookups called
                // with null instead of the caller's command, not from the joined product row.
                objDoc.BasicBenefitCode = GetBasicBenefitCode(objDoc, null).BENEFIT_CODE;
                objDoc.ProductDesc = GetProductDesc(objDoc.OrgId, objDoc.AppId, objDoc.MainProductCode, objDoc.SubProductCode);

                objDoc.DocTypeDesc = (string)dr[DBFields.DESCRIPTION].ToString();
                objDoc.DocStatusDesc = (string)dr["" + DBFields.STATUS_DESC].ToString();
                objDoc.MembershipType = (string)dr["MEMBERSHIP_TYPE"].ToString();
                // PRODUCT_CATEGORY reads as "" when the left join found no sub-product row.
                objDoc.ProductCategory = (string)dr["" + DBFields.PRODUCT_CATEGORY].ToString();
                // When FromUndCustomerProfile is true, riders, personal info, descriptions, payer
                // code and status description are left at whatever FillHeader set. Each call in
                // this block is a further lookup per document.
                if (!FromUndCustomerProfile)
                {
                    objDoc.Riders = GetRiders(objDoc);
                    objDoc.PersonalInfoMember = GetPersonalInfo(objDoc);
                    // The same personal-info call with the extra true argument fills
                    // PersonalInfoOwner instead of PersonalInfoMember.
                    objDoc.PersonalInfoOwner = GetPersonalInfo(objDoc, null, true);
                    objDoc.PaymentModeDesc = paramServices.GetGeneralParameterDesc(objDoc.OrgId, GeneralParameterAppId, "PAYMENT MODE", objDoc.PaymentMode);
                    // Two separate lookups here: the decision description for DecisionCode and for
                    // DecisionCodeSystem.
                    objDoc.DecisionDesc = GetDecisionDesc(objDoc.OrgId, objDoc.DecisionCode, null);
                    objDoc.DecisionDescSystem = GetDecisionDesc(objDoc.OrgId, objDoc.DecisionCodeSystem, null);
                    // PayerCode is replaced by the value from GetPayerCode, overwriting the one
                    // FillHeader set.
                    objDoc.PayerCode = GetPayerCode(objDoc, null);
                    objDoc.StatusDesc = GetStatusDescription(objDoc.OrgId, objDoc.DocStatus, null);
                }

                resultObj.Add(objDoc);

            }
            return resultObj;
        }






        /// <summary>
        /// A document counts when it is neither cancelled nor rejected and either IsPolicy is true
        /// or it is a quotation that is not converted to a policy and whose decision is not
        /// declined, postponed or cancelled on request. The decision checks apply only on the
        /// quotation branch. For example, an uncancelled, unrejected policy with a declined
        /// decision still counts, but a quotation with the same decision does not.
        /// </summary>
        private static bool IsValidForTSAR(DocumentHeaderModelILAS doc)
        {
            bool isDeclined = (doc.DecisionCode == ProjectGlobalValues.UNDWT_DECISION_DECLINED);
            bool isPostponed = (doc.DecisionCode == ProjectGlobalValues.UNDWT_DECISION_POSTPONE);
            bool isCancelledOnRequest = (doc.DecisionCode == ProjectGlobalValues.UNDWT_DECISION_CANCEL_ON_REQUEST);
            bool CouldBeQuotation = doc.IsPolicy;
            bool IsValidQuotation = doc.IsQuotation && !doc.IsConvertedToPolicy && !isDeclined && !isPostponed && !isCancelledOnRequest;
            bool IsValid = !doc.IsCancelled && !doc.IsRejected && (CouldBeQuotation || IsValidQuotation);
            return IsValid;
        }

        /// <summary>
        /// Maps an underwriting decision code to its document status code through
        /// IL_DECISION_SETUP_T. It throws a CustomException naming the decision when no row exists or
        /// the status is null or empty, so callers never receive 0 for an unmapped decision. When
        /// several rows exist, only the first one is used.
        /// </summary>
        public static int GetDecisionStatus(int OrgId, int DecisionCode, OracleCommand command)
        {
            OracleParameter[] conditionParameters =
            {
                new OracleParameter(DBFields.ORG_ID, OrgId),
                new OracleParameter(DBFields.DECISION_CODE,DecisionCode),
            };
            int ResultStatus = 0;

            string condition = "select STATUS_CODE from IL_DECISION_SETUP_T where ORG_ID= :ORG_ID and DECISION_CODE = :DECISION_CODE ";
            DataTable records = DB.ExecuteQuery(condition, conditionParameters, command);
            if (records.Rows.Count > 0)
            {
                // A null value or an empty text value is treated like a missing row and reaches
                // the throw below. A non-integer status such as "12.5" makes Convert.ToInt32 throw
                // FormatException instead.
                if (records.Rows[0][0] != DBNull.Value && !String.IsNullOrEmpty(records.Rows[0][0].ToString()))
                    ResultStatus = Convert.ToInt32(records.Rows[0][0].ToString());
                else
                    throw new CustomException("Status Mapping not Found Against Decision " + GetDecisionDesc(OrgId, DecisionCode, command));
            }
            else
                throw new CustomException("Status Mapping not Found Against Decision " + GetDecisionDesc(OrgId, DecisionCode, command));

            return ResultStatus;
        }

        /// <summary>
        /// Returns STATUS_DESC for the status, or "" when no row matches; a null description also
        /// reads as "". The WHERE clause is produced from the parameter array by
        /// DB.GetWhereFromParam, and only the first row is read.
        /// </summary>
        public static string GetStatusDescription(int OrgId, int StatusCode, OracleCommand command)
        {
            string result = "";
            OracleParameter[] conditionParameters =
            {
                new OracleParameter(DBFields.ORG_ID,OrgId),
                new OracleParameter(DBFields.STATUS_CODE, StatusCode)
            };
            string statement = "select " + DBFields.STATUS_DESC + " from IL_DOC_STATUS_SETUP_T " + DB.GetWhereFromParam(conditionParameters);

            DataTable records = DB.ExecuteQuery(statement, conditionParameters, command);
            if (records.Rows.Count > 0)
            {
                result = records.Rows[0][0].ToString();
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetStatusDescription, but it reads the STATUS_DESC_PRINT column, and the
        /// command may be omitted.
        /// </summary>
        public static string GetStatusDescriptionPrintable(int OrgId, int StatusCode, OracleCommand command = null)
        {
            string result = "";
            OracleParameter[] conditionParameters =
            {
                new OracleParameter(DBFields.ORG_ID,OrgId),
                new OracleParameter(DBFields.STATUS_CODE, StatusCode)
            };
            string statement = "select " + DBFields.STATUS_DESC_PRINT + " from IL_DOC_STATUS_SETUP_T " + DB.GetWhereFromParam(conditionParameters);

            DataTable records = DB.ExecuteQuery(statement, conditionParameters, command);
            if (records.Rows.Count > 0)
            {
                result = records.Rows[0][0].ToString();
            }
            return result;
        }

        public static double GetTotalNAR(DocumentHeaderModelILAS DocObj, List<DocumentHeaderModelILAS> ExistingRecords, OracleCommand command)
        {
            // The spread factor is computed once from DocObj and applied to every existing
            // document: it is 1 minus the offer spread, rounded to two decimals. For example, an
            // offer spread of 0.05 gives 0.95. An empty list returns 0.
            double TotalNAR = 0, CurrentOfferSpread = RoundingExtensions.Round(1 - new DocAllocationService().GetOfferSpread(DocObj, command), 2);
            foreach (DocumentHeaderModelILAS doc in ExistingRecords)
            {
                // GetDocNAR receives the GetDocCopy result, which gets the original's Riders and
                // IssueCount "1". The validity check is made on the original document, not on this
                // copy.
                DocumentHeaderModelILAS ExistingDoc = GetDocCopy(doc);
                ExistingDoc.Riders = doc.Riders;
                ExistingDoc.IssueCount = "1";
                if (IsValidForTSAR(doc))
                {
                    // Only documents that pass IsValidForTSAR add their NAR to the total.
                    TotalNAR += GetDocNAR(ExistingDoc, CurrentOfferSpread, command);
                }
            }
            return TotalNAR;
        }
        /// <summary>
        /// Fetches the customer's documents through GetCustomerDocuments on the same command, then
        /// passes that list to the GetTotalTSAR overload that takes a list.
        /// </summary>
        public static double GetTotalTSAR(DocumentHeaderModelILAS DocObj, OracleCommand command)
        {
            List<DocumentHeaderModelILAS> ExistingRecords = GetCustomerDocuments(DocObj, command);
            return GetTotalTSAR(ExistingRecords, command);
        }


    }
}
