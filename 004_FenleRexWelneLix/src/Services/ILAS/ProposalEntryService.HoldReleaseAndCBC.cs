/*
 * Builds and runs SQL queries against the document-header tables for a set of screens: saved
 * alteration notes, policies eligible for hold or release and their hold history, the next
 * anniversary due date for an alteration, and the saved records and lookup list named CBC. Each
 * method assembles SQL text with a StringBuilder and returns the DataTable from DB.ExecuteQuery.
 * Key-based queries take their WHERE clause and bind values from the model's parameter list. The
 * other queries write model values straight into the SQL, passing quoted strings through
 * EscapeSqlLiteral. Only GetEffectiveAlterationDateOnAnnualAnniversary calls in order: it loads
 * the header, then checks installments, then queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class ProposalEntryService
    {
        ProposalEntryUtility proposalUtility = new ProposalEntryUtility();
        public IllustrationHeaderUtility IllustrationUtil = new IllustrationHeaderUtility();

        /// <summary>
        /// Belongs to each service instance, so every ProposalEntryService object starts with its
        /// own empty dictionary.
        /// </summary>
        public Dictionary<string, DataTable> _AgentHierarchyCache = new Dictionary<string, DataTable>();

        public ProposalEntryService() { }

        /// <summary>
        /// Returns each comment row joined to its document header on all twelve key columns. Rows
        /// are ordered by the comment serial number. The creation timestamp is split into a
        /// formatted date column and a separate hh24:mi:ss time column.
        /// </summary>
        public DataTable GetSavedAlterationNotes(DocumentHeaderModelILAS model)
        {
            StringBuilder sbSQLInner = new StringBuilder();
            sbSQLInner.Append(" select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            sbSQLInner.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, b.SERIAL_NO ");
            sbSQLInner.Append(" ,b.COMMENTS, b.CREATED_BY, to_char(b.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE,to_char(b.CREATION_DATE,'hh24:mi:ss') As CREATION_DATE_TIME");
            sbSQLInner.Append(" from IL_DOC_HEADER_T a, IL_DOC_ALT_COMMENTS_T b ");
            // The AND conditions that follow assume this call emits the leading WHERE. The same
            // parameter list must then be passed to ExecuteQuery so its placeholders get bound.
            sbSQLInner.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sbSQLInner.Append(" AND a.ORG_ID = b.ORG_ID  ");
            sbSQLInner.Append(" and a.BRANCH_ID = b.BRANCH_ID  ");
            sbSQLInner.Append(" and a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE  ");
            sbSQLInner.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  ");
            sbSQLInner.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  ");
            sbSQLInner.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  ");
            sbSQLInner.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO  ");
            sbSQLInner.Append(" and a.RECORD_TYPE = b.RECORD_TYPE  ");
            sbSQLInner.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  ");
            sbSQLInner.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT  ");
            sbSQLInner.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO  ");
            sbSQLInner.Append(" and a.APPLICATION_ID = b.APPLICATION_ID  ");
            sbSQLInner.Append(" order by b.SERIAL_NO ");
            DataTable dt = DB.ExecuteQuery(sbSQLInner.ToString(), model.GetWhereParams);
            return dt;
        }

        /// <summary>
        /// Lists policies whose hold flag differs from the caller's. A null flag counts as 'N', so
        /// with POLICY_HOLD_FLAG 'Y' every row flagged 'N' or null qualifies. The other filters
        /// keep only original records (RECORD_TYPE 'O') at first issue with no endorsement, that
        /// are not cancelled and not posted, and that have both a master reference and a document
        /// reference key.
        /// </summary>
        public DataTable GetHoldReleasePoliciesIL(CommonParamsDataModel model)
        {
            // The application id comes from the reserve-word cache and is placed inside quotes
            // without escaping.
            string _appId = CacheManager.GetReserveWord("ILAS_APP_ID");
            StringBuilder _SbFrom = new StringBuilder("IL_DOC_HEADER_T a  ");
            _SbFrom.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            _SbFrom.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            _SbFrom.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            _SbFrom.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID AND t.application_id = a.application_id and t.ALTERATION_TYPE=a.ALTERATION_TYPE) ");
            // Table b is joined with a comma, so its join conditions live at the start of the
            // WHERE text rather than in an ON clause.
            _SbFrom.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            StringBuilder _SbWhere = new StringBuilder("where  a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.ORG_ID =").Append(model.OrgId);
            // OrgId and BranchId are appended without quotes, so they are compared as numbers.
            _SbWhere.Append("  and a.BRANCH_ID=").Append(model.BranchId).Append(" AND a.ISSUE_COUNT=1 and a.ENDORSEMENT_NO =0 and a.MASTER_REF_NO is not null and a.DOC_REFERENCE_KEY is not null AND NVL(a.POLICY_HOLD_FLAG,'N') <> '" + EscapeSqlLiteral(model.POLICY_HOLD_FLAG) + "' ");
            // Type 'P' documents must have POSTING_TAG 'Y'. Any other document type passes this
            // test whatever its posting tag.
            _SbWhere.Append("  AND (a.POSTING_TAG='Y' or a.DOCUMENT_TYPE <> 'P') and " + DBSyntax.NVL + "(a.CANCEL_TAG,'N')='N' and a.APPLICATION_ID='").Append(_appId).Append("' and a.RECORD_TYPE= 'O' AND (" + DBSyntax.NVL + "(POLICY_POSTED,'N')='N') ");
            // ORDER BY is part of the WHERE builder, so any new condition must be appended before
            // this line or it would follow the ORDER BY.
            _SbWhere.Append(" order by a.DOCUMENT_YEAR,a.DOCUMENT_NO");
            StringBuilder _SbColumns = new StringBuilder("a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.REVISED_TAG,a.REJECTED_TAG");
            _SbColumns.Append(", a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.BASE_DOC_NO,a.BASE_DOC_NO_KEY");
            _SbColumns.Append(",a.POSTING_TAG, a.CLIENT_CODE, a.CNIC_NO, a.APPLICATION_ID, " + DBSyntax.NVL + "(a.PAYER_SAME_TAG,'Y') PAYER_SAME_TAG");
            _SbColumns.Append(",a.DOC_REFERENCE_NO, b.DESCRIPTION");
            _SbColumns.Append(",a.REMARKS, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE");
            _SbColumns.Append(", a.WAKALA_FEE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            _SbColumns.Append(",a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.ISSUE_COUNT, a.CREATED_BY ");
            _SbColumns.Append(",a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");
            _SbColumns.Append(",to_char(NEXT_DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') NEXT_DUE_DATE");
            _SbColumns.Append(",to_char(QUOTATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') QUOTATION_DATE");
            _SbColumns.Append(",to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE");
            _SbColumns.Append(",to_char(a.DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1");
            _SbColumns.Append(",to_char(a.DOB2,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB2");
            _SbColumns.Append(",to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE");
            _SbColumns.Append(",to_char(a.ISSUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ISSUE_DATE_DISPLAY");
            _SbColumns.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMM_DATE");
            _SbColumns.Append(",to_char(a.COMM_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') COMM_DATE_DISPLAY");
            _SbColumns.Append(",to_char(a.PROPOSAL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') PROPOSAL_DATE");
            _SbColumns.Append(",to_char(a.DOC_DISPATCH_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_DISPATCH_DATE");
            _SbColumns.Append(",to_char(a.DOC_RECEIVE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') DOC_RECEIVE_DATE");
            _SbColumns.Append(",to_char(a.RECEIVE_ACK_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') RECEIVE_ACK_DATE");
            _SbColumns.Append(",to_char(a.CANCELLATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCELLATION_DATE");
            _SbColumns.Append(",to_char(a.CANCEL_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CANCEL_DATE");
            _SbColumns.Append(",to_char(a.ALTERATION_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_ISSUE_DATE");
            _SbColumns.Append(",to_char(a.ALTERATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ALTERATION_DATE");
            // Joins the day, month and four-digit year digits of the creation date into one
            // eight-character ddmmyyyy string.
            _SbColumns.Append(", to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID");
            _SbColumns.Append(",a.SECOND_LIFE,a.NAME1, a.NAME2, a.AGE1, a.AGE2, a.GENDER1, a.GENDER2, a.POLICY_TERM, a.SUM_COVERED, a.SUM_COVERED_INDEX");
            _SbColumns.Append(", a.CONTRIBUTION_INDEX, a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.NET_CONTRIBUTION, a.MASTER_REF_NO MASTER_REF_NO ");
            _SbColumns.Append(",a.COVER_MULTIPLE, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME,A.BID_OFFER, a.BASIC_CONTRIBUTION_MODAL");
            _SbColumns.Append(", a.SUM_COVERED_MODAL, a.UNDWT_STATUS, c.STATUS_DESC, d.DECISION_DESC, a.CONVERT_TAG, a.CONVERTED_POLICY_NO, a.SUBMIT_TAG");
            _SbColumns.Append(", a.UNDWT_DECISION,a.RISK_PROFILE, a.CONTRIBUTION_TYPE, a.RISK_PROFILE_COMMENTS, a.CUSTOMER_PROFILE_COMMENTS, a.ADVANCE_AMOUNT, a.PAYMENT_TERM ");
            _SbColumns.Append(", f.CLIENT_DESC, f.CLIENT_TYPE, a.ILLUSTRATION_REF_NO,a.ILLUSTRATION_REF_NO_KEY,a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID,a.TOPUP_AMOUNT,a.TOTAL_CONTRIBUTION_MODAL ");
            _SbColumns.Append(", a.ALTERATION_TYPE,t.DESCRIPTION alteration, a.CANCELLATION_TYPE, a.CHARGEABLE_FROM, a.CHARGEABLE_AMOUNT,a.CANCEL_TAG, a.CANCEL_BY, a.POLICY_POSTED,a.CONSIGNMENT_NO,a.CANCELLATION_REMARKS ");
            // Everything is already inline in the text, so no parameter list is passed for
            // binding.
            StringBuilder _SbSQL = new StringBuilder("select ").Append(_SbColumns).Append(" from ").Append(_SbFrom).Append(" ").Append(_SbWhere);
            return DB.ExecuteQuery(_SbSQL.ToString());
        }

        /// <summary>
        /// Returns posted hold and release entries for one master reference, newest process date
        /// first. The CASE turns codes R, H and D into labels, and any other code gives a null
        /// PROCESS_TYPE. Raw REQUEST_DATE and PROCESS_DATE are returned alongside their display
        /// strings.
        /// </summary>
        public DataTable GetPolicyHoldRelease(CommonParamsDataModel model)
        {
            StringBuilder sbMain = new StringBuilder("SELECT CASE WHEN PROCESS_TYPE='R' THEN 'RELEASE' WHEN PROCESS_TYPE='H' THEN 'HOLD' WHEN PROCESS_TYPE = 'D' THEN 'Hold with De-Unitization' END AS PROCESS_TYPE,DOCUMENT_REF_NO,to_char(REQUEST_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') REQUEST_DATE_DISPLAY,PROCESS_DATE, to_char(PROCESS_DATE , '" + DateFormats.DD_MON_YYYY_DASH + "') PROCESS_DATE_DISPLAY,");
            sbMain.Append("REQUEST_DATE,PROCESS_COMMENTS FROM IL_POLICY_HOLD_T WHERE POST_FLAG='Y' AND ORG_ID=" + model.OrgId.ToString() + " AND DOCUMENT_REF_NO='" + EscapeSqlLiteral(model.MasterRefNo) + "' ORDER BY PROCESS_DATE DESC");

            return DB.ExecuteQuery(sbMain.ToString());
        }

        public DataTable GetEffectiveAlterationDateOnAnnualAnniversary(CommonParamsDataModel model)
        {
            DocumentHeaderModelILAS header = new DocumentHeaderModelILAS();
            // Loads only the header fields by reference key, record type and document type. Its
            // key parameters drive both the installment load and the query below.
            header = DocHeaderUtilityILAS.GetDocObjHeaderOnly(model.ReferenceKey, model.RecordType, model.DocType, null, false, true, false);

            List<DocInstallmentDataModel> installments = DocHeaderUtilityILAS.GetInstallments(header, null, false);
            // Fails early with a CustomException when every installment already has IsPosted set,
            // so the query runs only while something is still due.
            if (installments.Where(d => d.IsPosted == false).ToList().Count == 0)
            {
                throw new CustomException("No Due Installments found.");
            }
            // Finds the first due date of each installment year and keeps the years whose first
            // due date falls after the latest due date that is posted or waived. It then returns
            // their minimum as a single DUEDATE row. For example, if the last posted installment
            // lies in year 1, year 1's first due date is not later, so year 2's first due date is
            // returned. An aggregate without GROUP BY always yields one row, and DUEDATE is null
            // when no year qualifies.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(" SELECT min(to_char(DUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')) AS DUEDATE FROM (");
            sbQuery.Append(" SELECT installment_year,min (due_date) due_date FROM IL_DOC_INSTALLMENTS_ALLOC_T ").Append(DB.GetWhereFromParam(header.GetWhereParamsWihoutEndorsement)).Append(" group by installment_year) a where a.due_date > (SELECT MAX(due_date) due_date FROM IL_DOC_INSTALLMENTS_ALLOC_T ");
            sbQuery.Append(DB.GetWhereFromParam(header.GetWhereParamsWihoutEndorsement)).Append(" AND ((").Append(DBSyntax.NVL).Append("(posting_tag,'N')='Y') or (").Append(DBSyntax.NVL).Append("(WAIVED_TAG,'N')='Y')))");
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), header.GetWhereParamsWihoutEndorsement);

            return dt;
        }

        /// <summary>
        /// Reads the saved rows for one document in serial order. Status and reason descriptions
        /// come from outer joins, so they are null when the setup row is missing. FILE_PATH is
        /// selected twice, the second copy under the alias FILE_PATH_FORMATTED.
        /// </summary>
        public DataTable GetCBCProcessSavedData(DocumentHeaderModelILAS model)
        {
            StringBuilder sbSQLInner = new StringBuilder();
            sbSQLInner.Append(" select a.ORG_ID, a.BRANCH_ID, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO,a.APPLICATION_ID,a.SERIAL_NO,a.CBC_STATUS_CODE,a.CBC_REASON_CODE ");
            sbSQLInner.Append(" ,TO_CHAR(a.REMINDER_DATE, '" + DateFormats.DD_MM_YYYY + "') REMINDER_DATE,a.REMARKS ,b.STATUS_DESC,c.REASON_DESC,FILE_PATH,FILE_PATH FILE_PATH_FORMATTED ");
            sbSQLInner.Append(" from TK_ILL_DOC_CBC_T a  ");
            sbSQLInner.Append(" left outer join IL_CBC_STATUS_SETUP_T b on (a.ORG_ID = b.ORG_ID and a.CBC_STATUS_CODE=b.STATUS_ID) ");
            sbSQLInner.Append(" left outer join IL_CBC_REASON_SETUP_T c on ( a.ORG_ID = c.ORG_ID and a.CBC_REASON_CODE=c.REASON_ID) ");
            sbSQLInner.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            sbSQLInner.Append(" order by a.SERIAL_NO");

            DataTable dt = DB.ExecuteQuery(sbSQLInner.ToString(), model.GetWhereParams);
            return dt;
        }

        /// <summary>
        /// Builds the lookup list of original quotation documents (DOCUMENT_TYPE 'Q', RECORD_TYPE
        /// 'O') in the caller's organisation, branch, takaful type and application. Each one must
        /// be locked, marked CBC-required and carry a reference key.
        /// </summary>
        public DataTable GetCBCLookUp(CommonParamsDataModel model)
        {
            StringBuilder _SbFrom = new StringBuilder("IL_DOC_HEADER_T a  ");
            _SbFrom.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON (a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID) ");
            _SbFrom.Append(" left outer join IL_DOC_STATUS_SETUP_T c on (a.ORG_ID = c.ORG_ID and a.UNDWT_STATUS = c.STATUS_CODE) ");
            _SbFrom.Append(" left outer join IL_DECISION_SETUP_T d on (a.ORG_ID = d.ORG_ID and a.UNDWT_DECISION = d.DECISION_CODE) ");
            _SbFrom.Append(" left outer join GLAS_CLIENT_SETUP_T f on (a.ORG_ID = f.ORG_ID and a.CLIENT_CODE = f.CLIENT_CODE) ");
            _SbFrom.Append(" left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE and t.APPLICATION_ID = a.APPLICATION_ID) ");
            _SbFrom.Append(" left outer join NON_FINANCIAL_ACTIVITY_T fin on (fin.ORG_ID=a.ORG_ID and fin.ACTIVITY_CODE=a.NON_FINANCIAL_ACTIVITY) ");
            _SbFrom.Append(" left outer join NON_FINANCIAL_SUB_ACTIVITY_T sub on (sub.ORG_ID=a.ORG_ID and sub.SUB_ACTIVITY_CODE=a.NON_FINANCIAL_SUB_ACTIVITY) ");
            _SbFrom.Append(" left outer join AM_AGENT_T agent on (agent.ORG_ID=a.ORG_ID and agent.AGENT_ID=a.AGENT_ID) ");
            _SbFrom.Append(" , GLAS_SUB_PRODUCT_SETUP_T b");
            // These two joins come after the comma-joined table b, so their ON clauses can refer
            // only to b and to each other, not to alias a.
            _SbFrom.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            _SbFrom.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");
            StringBuilder _SbWhere = new StringBuilder("where a.ORG_ID=b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and  a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            // Unlike the branch filter, OrgId is compared here as a quoted literal.
            _SbWhere.Append(" and a.ORG_ID='").Append(model.OrgId).Append("' ");
            _SbWhere.Append(" and a.DOCUMENT_TYPE='Q' ");
            _SbWhere.Append(" and a.BRANCH_ID=").Append(model.BranchId);
            _SbWhere.Append(" and a.RECORD_TYPE= 'O' ");
            _SbWhere.Append(" and a.TAKAFUL_TYPE='").Append(EscapeSqlLiteral(model.TakafulType)).Append("' ");
            _SbWhere.Append(" and a.APPLICATION_ID='").Append(EscapeSqlLiteral(model.AppId)).Append("' ");
            _SbWhere.Append(" and a.LOCK_TAG='Y'");
            _SbWhere.Append(" and a.CBC_REQUIRED_TAG='Y'");
            _SbWhere.Append(" and a.DOC_REFERENCE_KEY is not null");
            // A document leaves the lookup only once a saved row exists whose status setup has
            // CLOSURE_TAG 'Y'. Saved rows with open statuses keep it listed.
            _SbWhere.Append(" and NOT EXISTS (SELECT 'x' FROM  TK_ILL_DOC_CBC_T cbc inner join IL_CBC_STATUS_SETUP_T cst on cbc.org_id=cst.org_id and cbc.cbc_status_code=cst.status_id where cbc.ORG_ID = a.ORG_ID AND cbc.BRANCH_ID = a.BRANCH_ID");
            _SbWhere.Append(" AND cbc.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE AND cbc.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE AND cbc.TAKAFUL_TYPE = a.TAKAFUL_TYPE");
            _SbWhere.Append(" AND cbc.DOCUMENT_TYPE = a.DOCUMENT_TYPE AND cbc.DOCUMENT_NO = a.DOCUMENT_NO AND cbc.RECORD_TYPE = a.RECORD_TYPE AND cbc.DOCUMENT_YEAR = a.DOCUMENT_YEAR");
            _SbWhere.Append(" AND cbc.ISSUE_COUNT = a.ISSUE_COUNT AND cbc.ENDORSEMENT_NO = a.ENDORSEMENT_NO AND cbc.APPLICATION_ID = a.APPLICATION_ID AND cst.CLOSURE_TAG='Y')");
            // A MainProductCode of zero adds no product filter, so every main product is included.
            if (model.MainProductCode != 0)
                _SbWhere.Append(" and a.MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("' ");
            // The column list comes from GetProposalLookUpColumns(false). Any query joined by
            // UNION must return the same number of columns in the same order with compatible
            // types. UNION also drops duplicate rows across both halves.
            string SBcols = string.Join(",", DocHeaderUtilityILAS.GetProposalLookUpColumns(false));
            StringBuilder _SbSQL = new StringBuilder("select ").Append(SBcols).Append(" from ").Append(_SbFrom.ToString()).Append(" ").Append(_SbWhere.ToString());
            if (model.IsFromAgentView)
            {
                _SbSQL.Append(" union ");
                _SbSQL.Append(UnderwritingEntryNewService.GetLookUpQuery(model, model.IsFromAgentView));
            }

            return DB.ExecuteQuery(_SbSQL.ToString());
        }

        /// <summary>
        /// Returns the client code of the document's 'PY' entry in IL_DOC_CLIENT_T. It returns 0
        /// when no row exists or the value is null. With several matching rows only the first
        /// returned row is used.
        /// </summary>
        public int GetOwnerClientCode(DocumentHeaderModelILAS doc)
        {
            int ownerClientCode = 0;
            StringBuilder sb = new StringBuilder("select CLIENT_CODE  from IL_DOC_CLIENT_T idct ");
            sb.Append(DB.GetWhereFromParam(doc.GetWhereParams));
            sb.Append(" and ENTRY_TYPE='PY' ");
            DataTable result = DB.ExecuteQuery(sb.ToString(), doc.GetWhereParams);
            if (result.Rows.Count > 0)
            {
                if (result.Rows[0][0] != DBNull.Value)
                    ownerClientCode = (int)Convert.ToInt64(result.Rows[0][0].ToString());
            }
            return ownerClientCode;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b. Convert.ToString turns null into an empty string, so a null value
        /// yields ''.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
