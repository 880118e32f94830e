/*
 * Builds Oracle SQL for the document-entry screens and runs it. Each public method assembles query
 * text from StringBuilder pieces, binds values as OracleParameter objects, passes both to
 * DB.ExecuteQuery or DB.ExecuteDML, and returns the DataTable unchanged. Almost every query pins
 * one document version by the same composite key (org, branch, product, sub-product, takaful type,
 * document type and number, record type, year, issue count, endorsement, application). That key is
 * spelled out in joins, produced by GetDocJoinString, or taken from DocumentHeaderModel's where
 * helpers. The GetDocObjFromCommonParams overloads build that model from incoming DTOs. No state
 * is kept, so calls need no order; only UpdateUWDocBenefit and CopyBenefitMaxAgeFromProduct write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.CyveNo;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models;
using System.Web;
using System.Web.Util;
using FenleRex.WelneLix.Models.ILAS;
using HtmlAgilityPack;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// Has no fields, so an instance carries nothing between calls and one instance can serve any
    /// number of callers. Each method builds its own SQL text and parameter list from scratch.
    /// </summary>
    public class DocumentEntryService
    {
        #region Methods

        /// <summary>
        /// Every optional value goes through here so a C# null is bound as DBNull.Value instead of
        /// being left unset. For example, BindValue("MASTER_REF_NO", null) binds SQL NULL. A
        /// predicate such as "col = :MASTER_REF_NO" is then unknown for every row, so that query
        /// returns no rows rather than failing.
        /// </summary>
        private static OracleParameter BindValue(string name, object value)
        {
            return new OracleParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Copies the document key fields from the DTO one to one. AppId is filled twice over in
        /// effect: ApplicationId keeps the raw value and AppId holds its ToInt32 conversion, so
        /// queries that bind either member get the same application.
        /// </summary>
        public DocumentHeaderModel GetDocObjFromCommonParams(DocHeaderDTO model)
        {
            // Unlike the CommonParamsDataModelForPost overload, this initializer also carries
            // PlanCode and GHBenefitCode. A model built here can therefore feed plan- and
            // benefit-level queries such as CopyBenefitMaxAgeFromProduct.
            var DocObj = new DocumentHeaderModel()
            {
                OrgId = model.OrgId,
                BranchId = model.BranchId,
                MainProductCode = model.MainProductCode,
                SubProductCode = model.SubProductCode,
                InsuType = model.InsuType,
                DocType = model.DocType,
                DocNo = model.DocNo,
                RecordType = model.RecordType,
                Year = model.Year,
                IssueCount = model.IssueCount,
                ApplicationId = model.ApplicationId,
                AppId = model.ApplicationId.ToInt32(),
                EndorsementNo = model.EndorsementNo,
                PlanCode = model.PlanCode,
                GHBenefitCode = model.GHBenefitCode
            };
            // Runs only after every property is assigned, so the whole object passes through
            // Sanitizer.SanitizeObject. Any field set after this call would not go through it.
            Sanitizer.SanitizeObject(DocObj);
            // Returns the model after the Sanitizer.SanitizeObject call; callers then hand it to
            // the query methods below.
            return DocObj;
        }
        /// <summary>
        /// Maps the positional fields: p1 to OrgId, p2 to BranchId, p3 to MainProductCode, p12 to
        /// SubProductCode, p4 to InsuType, p5 to DocType, p6 to DocNo, p7 to RecordType, p8 to
        /// Year, p11 to IssueCount, p9 to EndorsementNo, and p10 to both ApplicationId and AppId.
        /// Convert.ToInt32 turns null into 0 but throws on text that is not a whole number, so a
        /// blank org, branch or application id arrives as 0 instead of failing.
        /// </summary>
        public DocumentHeaderModel GetDocObjFromCommonParams(CommonParamsDataModelForPost commonParams)
        {
            // PlanCode and GHBenefitCode are left at their defaults here. Callers needing
            // plan-level data must set them afterwards.
            var DocObj = new DocumentHeaderModel()
            {
                OrgId = Convert.ToInt32(commonParams.p1),
                BranchId = Convert.ToInt32(commonParams.p2),
                MainProductCode = commonParams.p3,
                SubProductCode = commonParams.p12,
                InsuType = commonParams.p4,
                DocType = commonParams.p5,
                DocNo = commonParams.p6,
                RecordType = commonParams.p7,
                Year = commonParams.p8,
                IssueCount = commonParams.p11,
                ApplicationId = commonParams.p10,
                AppId = Convert.ToInt32(commonParams.p10),
                EndorsementNo = commonParams.p9,
            };
            // As in the DTO overload, the sanitizer call follows every assignment so no field
            // escapes it.
            Sanitizer.SanitizeObject(DocObj);
            // Returns the model as built from the positional fields.
            return DocObj;
        }
        /// <summary>
        /// Returns header rows for a search grid, filtered by org, document type, branch, product,
        /// application, takaful and record type, plus optional creation-date range, policy holder
        /// and master reference. Each row carries display names, formatted dates, a computed policy
        /// status and approval counts. The SQL is built as three separate builders (columns, from,
        /// where) and joined only at the end.
        /// </summary>
        public DataTable GetLookUp(DocumentEntryDataModel model)
        {
            // glasAppId is read from the reserve-word cache but the query text below never uses
            // it.
            string glasAppId = CacheManager.GetReserveWord("GLAS_APP_ID");
            // The application id under which the 'PAYMENT MODE' parameter setup is stored. It is
            // looked up from the cache rather than taken from the model because the parameter
            // tables are filtered by it further down.
            string genParamAppId = CacheManager.GetReserveWord("GENERAL_PARAMETER_APP_ID");
            // The header is left-joined to the alteration type setup, so documents with no
            // alteration type still appear with a null alteration description. The remaining
            // tables are comma joins whose conditions live in the WHERE text.
            StringBuilder Frm = new StringBuilder();
            Frm.Append("TK_DOC_HEADER_T a left outer join GLAS_ALTERATION_TYPE_SETUP_T T on (T.ORG_ID=a.ORG_ID and t.ALTERATION_TYPE=a.ALTERATION_TYPE AND t.application_id = '" + model.AppId+ "'), GLAS_SUB_PRODUCT_SETUP_T b"
                          + ", GLAS_CLIENT_SETUP_T p "
                          + ",GEN_PARAM_SETUPHD_T g "
                          + ",GEN_PARAM_SETUP_DTL_T gp ");
            // These fixed equalities act as inner joins. A header with no matching sub-product
            // row, no client row for its PPS_PARTY_CODE, or no 'PAYMENT MODE' detail row for its
            // payment mode is dropped from the lookup entirely.
            StringBuilder whe = new StringBuilder("WHERE a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE "
                         + "AND a.ORG_ID = b.ORG_ID "
                         + "AND a.PPS_PARTY_CODE = p.CLIENT_CODE "
                         + "AND a.ORG_ID = p.ORG_ID "
                         + "AND g.ORG_ID = gp.ORG_ID "
                         + "AND g.SETUP_ID = gp.SETUP_ID "
                         + "AND gp.ORG_ID = a.ORG_ID "
                         + "AND gp.APPLICATION_ID = g.APPLICATION_ID "
                         + "AND a.APPLICATION_ID  = b.APPLICATION_ID ");
            // Parameters are appended in the same order their placeholders appear in the text.
            // This keeps the list aligned with the SQL even if binding is by position, so any new
            // condition must add its placeholder and its parameter together at the same point.
            List<OracleParameter> paramList = new List<OracleParameter>();
            whe.Append(" and a.ORG_ID=:ORG_ID ");
            paramList.Add(BindValue("ORG_ID", model.OrgId));
            whe.Append(" and a.DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            paramList.Add(BindValue("DOCUMENT_TYPE", model.DocType));
            // BranchId is written into the text as a literal, so it adds nothing to paramList and
            // leaves the placeholder order untouched.
            whe.Append(" and a.BRANCH_ID=" + model.BranchId);
            whe.Append(" and a.PRODUCT_CODE=:PRODUCT_CODE ");
            paramList.Add(BindValue("PRODUCT_CODE", model.MainProductCode));
            // AppId is likewise inlined and quoted as text, relying on Oracle's implicit
            // conversion when APPLICATION_ID is numeric.
            whe.Append(" and a.APPLICATION_ID='" + model.AppId + "' ");
            whe.Append(" and a.TAKAFUL_TYPE=:TAKAFUL_TYPE ");
            paramList.Add(BindValue("TAKAFUL_TYPE", model.InsuType));
            whe.Append(" and a.RECORD_TYPE=:RECORD_TYPE ");
            paramList.Add(BindValue("RECORD_TYPE", model.RecordType));
            // Links the document's payment mode code to the general-parameter detail row, which
            // supplies the Payment_Type description column.
            whe.Append(" and gp.ABBREVIATION = a.PAYMENT_MODE ");
            // Restricts the parameter header to the 'PAYMENT MODE' setup under the cached
            // application id. Without it, a payment mode abbreviation shared by several setups
            // would multiply rows.
            whe.Append(" and g.SETUP_NAME='PAYMENT MODE' AND g.APPLICATION_ID  = '"+ genParamAppId + "' ");

            // The date range applies only when both ends are present. A single From or To date is
            // ignored rather than treated as open-ended.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate))
            {
                // CREATION_DATE is truncated so its time of day is ignored. BETWEEN is inclusive
                // at both ends, so From and To equal to the same day return every document created
                // that day. The bound strings must follow the DateFormats.DD_MM_YYYY layout or
                // to_date fails.
                whe.Append(" AND trunc(a.CREATION_DATE) between  to_date(:FROM_DATE,'" + DateFormats.DD_MM_YYYY + "') and to_date(:TO_DATE,'" + DateFormats.DD_MM_YYYY + "') ");
                paramList.Add(BindValue("FROM_DATE", model.FromDate));
                paramList.Add(BindValue("TO_DATE", model.ToDate));
            }

            // An empty policy holder means no client filter.
            if (!string.IsNullOrEmpty(model.PolicyHolder))
            {
                whe.Append(" and a.PPS_PARTY_CODE=:PPS_PARTY_CODE ");
                paramList.Add(BindValue("PPS_PARTY_CODE", model.PolicyHolder));
            }

            // An empty master reference means every reference is returned.
            if (!string.IsNullOrEmpty(model.MasterRef))
            {
                whe.Append(" and a.MASTER_REF_NO=:MASTER_REF_NO ");
                paramList.Add(BindValue("MASTER_REF_NO", model.MasterRef));
            }
            // The ORDER BY is appended to the where builder before the columns are built. This
            // works because whe is the last piece joined into the statement; any condition
            // appended to whe after this line would land after the ORDER BY and break the SQL.
            whe.Append(" order by DOCUMENT_YEAR,DOCUMENT_NO,endorsement_no");
            // Several dates are selected twice: once in DD_MM_YYYY under the plain name and once
            // in DD_MON_YYYY_DASH under a _DISPLAY name. Both forms reach the result table.
            StringBuilder Columns = new StringBuilder("to_char(a.IFRS_DATE,'" + DateFormats.DD_MM_YYYY + "') IFRS_DATE, a.CONVERT_TAG, a.REVISED_TAG, a.OCCUPATIONAL_CLASS, a.COVER_TYPE,a.CONVERTED_POLICY_NO, a.DOCUMENT_DAYS,a.PERIOD_TYPE");
            Columns.Append(" ,a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE,a.RECEIVABLE_FROM, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO");
            Columns.Append(" ,a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID,a.PROCESS_PENDING_TAG, p.CLIENT_DESC as PolicyHolder");
            Columns.Append(" ,a.POSTING_TAG,a.ORG_BRANCH_ID");
            // A null gross premium is reported as 0 so grids and totals never see NULL. Sum
            // insured and net premium are not defaulted and may come back null.
            Columns.Append(" ,a.GDH_DOC_REFERENCE_NO, a.PPS_PARTY_CODE,GDH_SUM_INSURED," + DBSyntax.NVL + "(GDH_GROSS_PREMIUM,0) GDH_GROSS_PREMIUM,GDH_NET_PREMIUM, b.DESCRIPTION");
            Columns.Append(" ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_ISSUE_DATE_DISPLAY");
            Columns.Append(" ,to_char(GDH_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_ISSUE_DATE");
            Columns.Append(" ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE_DISPLAY");
            Columns.Append(" ,to_char(GDH_COMM_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_COMM_DATE");
            Columns.Append(" ,to_char(ALTERATION_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_DATE");
            Columns.Append(" ,to_char(ALTERATION_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') ALTERATION_ISSUE_DATE");
            Columns.Append(" ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE_DISPLAY");
            Columns.Append(" ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE");
            Columns.Append(" ,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') GDH_EXPIRY_DATE_FORMATTED");

            Columns.Append(" ,a.REMARKS, a.MEMBER_ID_TYPE, a.PREMIUM_BASIS, a.PRODUCER_CODE, a.CURRENCY_CODE, a.PAYMENT_MODE, a.PAYER_TYPE, a.RATE_BASED_ON, a.DATA_TYPE,a.COST_CENTER_CODE");
            Columns.Append(" ,a.MEMBER_ID_LABEL, a.WAKALA_FEE,a.AML_RISK_PROFILE, a.LOADING_OVRD_RATE, a.LOADING_RATE, a.POLICY_FEE, a.OVERRIDING_RATE, a.EXCHANGE_RATE");
            Columns.Append(" ,a.LOADING_RATE, a.SUB_DOCUMENT_NO, a.CREATED_BY, a.SPECIALDISCOUNT, a.SPECIALDISCOUNTAMOUNT, a.BASE_DOC_NO, a.MAX_AGE_LIMIT,a.CLASS_LOAD_BASIS,a.MASTER_REF_NO ");
            Columns.Append(" ,a.SUB_PRODUCT_CODE, a.STANDARD_TREATY ");
            Columns.Append(" ,to_char(NEXT_DUE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') NEXT_DUE_DATE");
            Columns.Append(" ,to_char(QUOTATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') QUOTATION_DATE");
            Columns.Append(" ,to_char(a.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE");
            Columns.Append(" ,to_char(a.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE");
            Columns.Append(" ,a.LAST_UPDATED_BY ,to_char(a.LAST_UPDATE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') LAST_UPDATE_DATE");
            // SORT_ID concatenates day, month and year digits as text in that order. For example,
            // day 05 of month 03 gives '0503' followed by the four-digit year.
            Columns.Append(" ,to_char(a.CREATION_DATE,'dd')||to_char(a.CREATION_DATE,'mm')||to_char(a.CREATION_DATE,'yyyy') SORT_ID , a.CREATED_BY, a.BASE_DOC_NO, a.ALTERATION_TYPE,t.DESCRIPTION alteration,gp.ABBREVIATION,gp.DESCRIPTION Payment_Type ,DISCOUNT_PCT_NO_WAKALA ,DISCOUNT_AMOUNT_NO_WAKALA,BUSINESS_TYPE");
            // Status compares the expiry date with today. An expiry on or after today gives
            // 'Active'. An expiry at most one calendar month ago gives 'Grace', for example an
            // expiry 10 days ago. Anything older gives 'In-Active', for example 40 days ago, since
            // adding one month cannot reach today.
            Columns.Append(" ,case when trunc(GDH_EXPIRY_DATE)>=trunc(sysdate) then 'Active' when ADD_MONTHS(trunc(GDH_EXPIRY_DATE),1)>=TRUNC(SYSDATE) THEN 'Grace' else 'In-Active' end as POLICY_STATUS,LOCK_TAG,LOCK_USER,LOCK_DATE,APPROVE_TAG,a.MAX_CHILD,a.MAX_MATERNITY,a.IS_BRANCH_WISE_DISCOUNT ");
            // Returns at most one approver, via ROWNUM=1, from approval rows of this exact
            // document version whose status is anything but 'Y'; a null status counts as not
            // approved. Without an ORDER BY, which of several pending approvers is shown is not
            // fixed.
            Columns.Append(" ,(SELECT approver FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')<>'Y' AND ROWNUM=1 and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as APPROVER ");
            // Counts approval rows whose status is 'N' or null. For statuses Y, N, null and R this
            // gives 2, while the count on the next line gives 4. The R row counts for APPROVER
            // above but not here.
            Columns.Append(" ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE NVL(da.APPROVAL_STATUS,'N')='N' and da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as NON_APPROVED_COUNT ");
            Columns.Append(" ,(SELECT COUNT(*) FROM GLAS_DOC_APPROVAL_T da WHERE da.org_id=a.org_id and da.branch_id=a.branch_id and da.product_code=a.product_code and da.sub_product_code=a.sub_product_code and da.takaful_type=a.takaful_type and da.document_type=a.document_type and da.document_no=a.document_no and da.record_type=a.record_type and da.document_year=a.document_year and da.issue_count=a.issue_count and da.endorsement_no=a.endorsement_no and da.application_id=a.application_id) as ALL_APPROVAL_COUNT ");

            // The pieces are joined as select, columns, from, joins and where. Frm ends with a
            // space before whe's leading "WHERE", and whe already carries the ORDER BY.
            string stSQl = "select " + Columns + " from " + Frm + whe;
            return DB.ExecuteQuery(stSQl, paramList.ToArray());
        }

        /// <summary>
        /// Returns the posting history rows of one document. The model's GetWhereParams array feeds
        /// both the where text and the executed parameters, so the placeholders and the bound
        /// values come from the same array.
        /// </summary>
        public DataTable GetPostingHistory(DocumentHeaderModel model)
        {
            StringBuilder frm = new StringBuilder("GLAS_DOC_POSTING_HISTORY_T ");
            StringBuilder whe = new StringBuilder(" " + DB.GetWhereFromParam(model.GetWhereParams) + "");
            StringBuilder columns = new StringBuilder("SERIAL_NO,POST_BY,POST_DATE,MATRIX_ID,VOUCHER_NO,ADVICE_NO ");
            string stSQl = "select " + columns + " from " + frm + whe;
            return DB.ExecuteQuery(stSQl, model.GetWhereParams);
        }

        /// <summary>
        /// Returns the saved group-health benefit rows with their setup description. The where text
        /// comes from GetWhereCondWithAlias and no parameters are passed, so that text must carry
        /// its values inline.
        /// </summary>
        public DataTable GetSavedGHBenefits(DocumentHeaderModel model)
        {
            StringBuilder SQlString = new StringBuilder(
                "select A.*,b.benefit_desc from GHAS_DOC_BENEFIT_T A INNER JOIN GLAS_BENEFIT_SETUP_T B ON A.ORG_ID=B.ORG_ID AND A.GH_BENEFIT_CODE=B.BENEFIT_CODE AND A.APPLICATION_ID=B.APPLICATION_ID ");
            SQlString.Append(model.GetWhereCondWithAlias("A",false));
            return DB.ExecuteQuery(SQlString.ToString());
        }

        /// <summary>
        /// Lists the receipt voucher lines ('OR' voucher type) posted against a policy, with
        /// descriptions from cost centre, instrument type, currency, business unit, line of
        /// business, branch, channel, agent, employee sub-ledger and chart-of-account tables.
        /// </summary>
        public DataTable GetDocReceipts(DocumentHeaderModelILAS model)
        {
            // The incoming model is replaced: only its ReferenceKey and DocType are used to load a
            // fresh header with record type "O". Every later field, including OrgId, BranchId,
            // AppId and MasterRefNo, comes from that reload.
            model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, "O", model.DocType);
            StringBuilder str = new StringBuilder();
            // Null reference columns (year, policy, endorsement, claim) are shown as a single
            // space rather than NULL, and a null MANUAL_TAG is reported as 'Y'.
            str.Append(@"select ");
            str.Append(" vh.VOUCHER_REF_NO,")
            .Append(DBSyntax.NVL).Append("(WHT.POLICY_YEAR,' ') POLICY_YEAR,")
            .Append(DBSyntax.NVL).Append("(WHT.POLICY_NO, ' ') POLICY_NO,")
            .Append(DBSyntax.NVL).Append("(WHT.ENDORSEMENT_NO,' ') ENDORSEMENT_NO,")
            .Append(DBSyntax.NVL).Append("(WHT.CLAIM_NO,' ') CLAIM_NO,SA.SL_DESC,WHT.BU,BU.BU_NAME,WHT.LOB,LOB.LOB_NAME,WHT.LOCATION,WHT.EMPLOYEE,WHT.CHANNEL,WHT.AGENT,BS.BRANCH_DESC,DC.CHANNEL_NAME,A.AGENT_NAME, WHT.ORG_ID, WHT.BRANCH_ID, WHT.VOUCHER_TYPE, WHT.FISCAL_YEAR, WHT.VOUCHER_NO,WHT.DETAIL_SR_NO, ")
            .Append(DBSyntax.NVL).Append("(WHT.MANUAL_TAG,'Y') MANUAL_TAG,  ");
            str.Append(" WHT.ROW_DESCRIPTION,STH.COST_CENTER_DESCRIPTION COSTCENTERDESCRIPTION, coa.COA_DESC,  wht.COST_CENTER_CODe,    wht.COA_CODE, wht.DEBIT_BASE_CURR,   wht.CREDIT_BASE_CURR, wht.CURRENCY_CODE, EXCHANGE_RATE, DEBIT_FOREIGN_CURR, WHT.INSTRUMENT_TYPE,  CREDIT_FOREIGN_CURR,  ")
            .Append(DBSyntax.NVL).Append("(TO_CHAR(wht.INSTRUMENT_DATE,'").Append(DateFormats.DD_MM_YYYY)
            .Append("'), ' ')  INSTRUMENT_DATE , ")
            .Append(DBSyntax.NVL).Append("(INSTRUMENT_NUMBER, ' ') INSTRUMENT_NUMBER,")
            .Append(DBSyntax.NVL).Append("( INSTRUMENT_NARRATION, ' ') INSTRUMENT_NARRATION, det2.DESCRIPTION INSTRUMENTTYPEDESC ,CURRENCY_NAME  ");

            // The header and detail are comma-joined and the ANSI joins that follow attach to WHT.
            // Their ON clauses may therefore refer only to WHT and the tables joined after it,
            // never to vh, whose link to WHT sits in the WHERE clause.
            str.Append(" from  GL_VOUCHER_HEADER_T vh, GL_VOUCHER_DETAIL_T   WHT ");
            str.Append(" left outer  join TK_COST_CENTER_SETUP_T STH on STH.ORG_ID = WHT.ORG_ID and STH.COST_CENTER_CODE = wht.COST_CENTER_CODE ");

            // Finds the 'INSTRUMENT TYPE' parameter header for this org under the document's
            // application id. The next join reads the matching detail row, which supplies
            // INSTRUMENTTYPEDESC.
            str.Append(" left outer join GEN_PARAM_SETUPHD_T STH1 on STH1.ORG_ID = WHT.ORG_ID and STH1.Application_id = ").Append(model.AppId).Append("and STH1.SETUP_NAME = 'INSTRUMENT TYPE' ");
            str.Append(" left outer join  GEN_PARAM_SETUP_DTL_T  det2 on det2.ORG_ID = sth1.ORG_ID and det2.Application_Id = sth1.Application_Id and det2.SETUP_ID = sth1.SETUP_ID  and det2.ABBREVIATION = WHT.INSTRUMENT_TYPE ");
            // An inner join: a voucher line whose currency code has no CURRENCY_SETUP_T row is
            // dropped.
            str.Append(" Inner join CURRENCY_SETUP_T CST on CST.CURRENCY_CODE = WHT.CURRENCY_CODE");
            // The business unit, line of business, branch, channel, agent and employee lookups are
            // left joins, so a line missing any of them still appears with null names.
            str.Append(" LEFT JOIN BUSINESS_UNIT_T BU on BU.ORG_ID=WHT.ORG_ID AND BU.BU_REF=WHT.BU");
            str.Append(" LEFT JOIN LINE_OF_BUSINESS_T LOB ON LOB.ORG_ID=WHT.ORG_ID AND LOB.LOB_REF=WHT.LOB");
            str.Append(" LEFT JOIN TK_BRANCH_SETUP_T BS ON BS.ORG_ID=WHT.ORG_ID AND BS.BRANCH_ID=WHT.LOCATION");
            str.Append(" LEFT JOIN AM_DISTRIBUTION_CHANNEL_T DC ON DC.ORG_ID=WHT.ORG_ID AND DC.CHANNEL_ID=WHT.CHANNEL");
            str.Append(" LEFT JOIN AM_AGENT_T A ON A.ORG_ID=WHT.ORG_ID AND A.AGENT_ID=WHT.AGENT ");
            str.Append(" LEFT JOIN GL_SUBLEDGER_ACCOUNTS SA ON SA.ORG_ID=WHT.ORG_ID AND SA.SL_CODE=WHT.EMPLOYEE and SA.SL_TYPE='EMP' ");

            // Also an inner join, so a line whose account code has no chart-of-account row for the
            // org is dropped.
            str.Append(" Inner join CHART_OF_ACCOUNT_GL_T coa on   COA.ORG_ID = WHT.ORG_ID and  coa.COA_CODE = wht.COA_CODE ");
            // The document's master reference is compared with the detail line's POLICY_NO. Org
            // and branch are quoted literals, and only the policy number is bound.
            str.Append(" where WHT.ORG_ID='").Append(model.OrgId).Append("' and WHT.BRANCH_ID='").Append(model.BranchId).Append("' and WHT.VOUCHER_TYPE='OR' and  WHT.POLICY_NO=:POLICY_NO ");
            // Fiscal year is trimmed on both sides so padded and unpadded values still match.
            str.Append(" and vh.ORG_ID = wht.org_id  AND vh.BRANCH_ID = WHT.BRANCH_ID")
            .Append("     AND vh.VOUCHER_TYPE = WHT.VOUCHER_TYPE AND trim(vh.FISCAL_YEAR) = trim(WHT.FISCAL_YEAR)")
            .Append("   AND vh.VOUCHER_NO = wht.VOUCHER_NO ");
            // Lines come back in detail serial order, across all matching vouchers.
            str.Append(" order by DETAIL_SR_NO ");
            // MasterRefNo of the reloaded model is what fills :POLICY_NO.
            return DB.ExecuteQuery(str.ToString(), BindValue("POLICY_NO", model.MasterRefNo));
        }
        /// <summary>
        /// Lists cleared provisional receipts whose detail rows carry the given master reference,
        /// with bank, branch, account and client descriptions. DISTINCT folds repeated
        /// receipt-detail combinations into one row.
        /// </summary>
        public DataTable GetPolicyPR(DocumentHeaderModelILAS model)
        {
            StringBuilder str = new StringBuilder();
            str.Append(@"select ");
            // Missing original tags and lock flags default to 'N', and a null status to 'Pending'.
            // The WHERE clause below keeps only 'Clear', so the 'Pending' default never shows
            // here.
            str.Append(" DISTINCT  ")
            .Append(DBSyntax.NVL).Append("(ORIGINAL_TAG, 'N') ORIGINAL_TAG,")
            .Append(DBSyntax.NVL).Append("(R.PR_ORIGINAL_TAG, 'N') PR_ORIGINAL_TAG, CL.CLIENT_DESC, R.SL_TYPE,R.SL_CODE,bs.BANK_CODE, br.BRANCH_CODE,R.VOUCHER_TYPE,CL.CLIENT_DESC SL_DESC,R.KNOCKOFF_DATE KODATE_AS_DATE,to_char(R.KNOCKOFF_DATE,'DD-MM-yyyy') KNOCKOFF_DATE,to_char(R.KNOCKOFF_DATE,'yyyy/mm/dd') KNOCKOFF_DATE_DISPLAY,bs.BANK_NAME,br.BRANCH_NAME,ba.ACCOUNT_TITLE,R.INSTRUMENT_TYPE,R.INSTRUMENT_NUMBER,R.COMMENTS,to_char(R.INSTRUMENT_DATE,'DD-MM-yyyy') INSTRUMENT_DATE,DRAWN_ON,R.INSTRUMENT_AMOUNT, ")
            .Append(DBSyntax.NVL).Append("(R.LOCK_CHECK,'N') LOCK_CHECK,R.ORG_ID,R.BRANCH_ID,R.RECEIPT_NO,")
            .Append(DBSyntax.NVL).Append("(R.STATUS,'Pending') STATUS,PRD.RECEIVED_AMOUNT ");
            // Every join is inner: a receipt lacking a bank, bank branch, bank account, client or
            // detail row is left out.
            str.Append(" from  PROVISIONAL_RECEIPT_HEADER_T R ");
            str.Append(" Inner join GL_BANK_SETUP_T bs on  bs.ORG_ID=R.ORG_ID  and bs.BANK_CODE=R.BANK_CODE ");
            str.Append(" Inner join GL_BANK_BRANCH_SETUP_T br on  br.ORG_ID=R.ORG_ID and br.BANK_CODE=R.BANK_CODE and br.BRANCH_CODE=R.BRANCH_CODE  ");
            str.Append(" Inner join Gl_BANK_ACCOUNT_T ba on  ba.ORG_ID=R.ORG_ID   and ba.BANK_CODE=R.BANK_CODE and ba.BRANCH_CODE=R.BRANCH_CODE and BA.ACCOUNT_CODE = r.bank_account  ");
            str.Append(" Inner join GLAS_CLIENT_SETUP_T CL on CL.ORG_ID=R.ORG_ID  AND CL.CLIENT_CODE=R.SL_CODE  ");
            // Detail rows are matched on receipt number plus PR_MONTH and PR_YEAR, so the same
            // receipt number in another month or year is not mixed in.
            str.Append(" Inner join PROVISIONAL_RECEIPT_DETAIL_T PRD on PRD.ORG_ID=R.ORG_ID  AND PRD.BRANCH_ID=R.BRANCH_ID AND PRD.RECEIPT_NO=R.RECEIPT_NO AND R.PR_MONTH =PRD.PR_MONTH AND R.PR_YEAR = PRD.PR_YEAR ");
            // Status is compared after trimming spaces, so 'Clear' padded with blanks still
            // qualifies. The comparison is case-sensitive.
            str = str.Append(" where R.ORG_ID='").Append(model.OrgId).Append("' and R.BRANCH_ID='").Append(model.BranchId)
            .Append("' AND PRD.MASTER_REF_NO=:MASTER_REF_NO AND TRIM(BOTH ' ' FROM R.STATUS) = 'Clear' ")
            .Append("ORDER BY R.KNOCKOFF_DATE desc,R.RECEIPT_NO*1 DESC ");
            string stSQl = str.ToString();

            // Only MASTER_REF_NO is bound; org and branch are inline literals.
            return DB.ExecuteQuery(str.ToString(), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }


        /// <summary>
        /// Lists every endorsement of an original ('O') document version in which the given item
        /// appears, with its alteration type and post date.
        /// </summary>
        public DataTable GetEndorsmentNumner(DocumentHeaderModel model)
        {
            StringBuilder frm = new StringBuilder("GLAS_DOC_INSURED_ITEMS_T a INNER JOIN TK_DOC_HEADER_T b ON (a.ORG_ID = b.ORG_ID AND a.BRANCH_ID = b.BRANCH_ID " +
                      " AND a.PRODUCT_CODE = b.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.TAKAFUL_TYPE = b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = b.DOCUMENT_TYPE AND a.DOCUMENT_NO = b.DOCUMENT_NO " +
                      " AND a.RECORD_TYPE = b.RECORD_TYPE AND a.DOCUMENT_YEAR = b.DOCUMENT_YEAR AND a.ENDORSEMENT_NO = b.ENDORSEMENT_NO AND a.ISSUE_COUNT = b.ISSUE_COUNT AND a.APPLICATION_ID = b.APPLICATION_ID) ");
            // All key columns except record type are bound. ENDORSEMENT_NO is not filtered, which
            // is what lets every endorsement of the item come back.
            StringBuilder whe = new StringBuilder("Where b.ORG_ID =:ORG_ID and b.BRANCH_ID=:BRANCH_ID AND b.PRODUCT_CODE =:PRODUCT_CODE");
            whe.Append(" and b.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE and b.TAKAFUL_TYPE=:TAKAFUL_TYPE");
            whe.Append(" and b.DOCUMENT_TYPE=:DOCUMENT_TYPE and b.DOCUMENT_NO=:DOCUMENT_NO");
            whe.Append(" and b.RECORD_TYPE='O' and b.DOCUMENT_YEAR=:DOCUMENT_YEAR");
            whe.Append(" and b.ISSUE_COUNT=:ISSUE_COUNT and b.APPLICATION_ID=:APPLICATION_ID and a.ITEM_NO=:ITEM_NO");
            // Endorsement 0 is labelled 'Policy Inception'. Later ones show their stored
            // alteration type, for example endorsement 2 shows whatever code ALTERATION_TYPE
            // holds.
            StringBuilder columns = new StringBuilder("b.ENDORSEMENT_NO ,case WHEN b.ENDORSEMENT_NO = 0 THEN 'Policy Inception' else b.ALTERATION_TYPE  END ALTERATION_TYPE ," +
                     "to_char(b.POST_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') POST_DATE ");
            string stSQl = "select " + columns + " from " + frm + whe;
            // DOCUMENT_NO is bound from model.DOCUMENT_NUMBER, not DocNo, so callers must fill
            // that member.
            return DB.ExecuteQuery(stSQl, BindValue("ORG_ID", model.OrgId), BindValue("BRANCH_ID", model.BranchId), BindValue("PRODUCT_CODE", model.MainProductCode),
                BindValue("SUB_PRODUCT_CODE", model.SubProductCode), BindValue("TAKAFUL_TYPE", model.InsuType),
                BindValue("DOCUMENT_TYPE", model.DocType), BindValue("DOCUMENT_NO", model.DOCUMENT_NUMBER),
                BindValue("DOCUMENT_YEAR", model.Year),
                BindValue("ISSUE_COUNT", model.IssueCount), BindValue("APPLICATION_ID", model.AppId), BindValue("ITEM_NO", model.ItemNo));

        }
        /// <summary>
        /// Returns the installment schedule of one document with dates formatted as DD_MM_YYYY. Its
        /// where text and parameters both come from model.GetWhereParams.
        /// </summary>
        public DataTable GetInstallments(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("SERIAL_NO,to_char(DUE_DATE,'"+DateFormats.DD_MM_YYYY+ "') DUE_DATE,to_char(PERIOD_END_DATE,'" + DateFormats.DD_MM_YYYY + "') END_DATE,INSTALLMENT_DAYS,GROSS_CONTRIBUTION,WAKALA_AMOUNT,QUOTA_SHARE_CONTRIBUTION,OSF,PTF ,SPECIAL_DISCOUNT");
            // INSTALLMENT_TYPE 'P' is labelled 'Policy items' and 'A' 'Alteraion items'; any other
            // value gets no label.
            columns.Append(" ,GROSS_CONT_AFTER_DISC,POST_USER,to_char(POST_DATE,'" + DateFormats.DD_MM_YYYY + "') POST_DATE,case INSTALLMENT_TYPE when 'P' THEN 'Policy items' when 'A' then 'Alteraion items' else '' end INSTALLMENT_TYPE  ,DISCOUNT_WITH_NO_WAKALA ");
            // Only the commission amount is defaulted to 0 here. The other amounts may come back
            // null, unlike the branch-wise variant below.
            columns.Append(",").Append(DBSyntax.NVL).Append("(a.COMMISSION_AMOUNT,0)COMMISSION_AMOUNT");
            StringBuilder frm = new StringBuilder(" GLAS_DOC_INSTALLMENTS_T a");
            StringBuilder whe = new StringBuilder(" " + DB.GetWhereFromParam(model.GetWhereParams) + "");
            string stSQl = "select " + columns + " from " + frm + whe;
            return DB.ExecuteQuery(stSQl, model.GetWhereParams);
        }

        /// <summary>
        /// Returns the installment schedule split per client business unit. Every amount is wrapped
        /// in NVL so nulls come back as 0 and can be summed directly.
        /// </summary>
        public DataTable GetBranchWiseInstallments(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("a.SERIAL_NO,to_char(a.DUE_DATE,'" + DateFormats.DD_MM_YYYY 
                + "') DUE_DATE,to_char(a.PERIOD_END_DATE,'" + DateFormats.DD_MM_YYYY 
                + "') END_DATE,a.INSTALLMENT_DAYS,"+ DBSyntax.NVL + "(a.COMMISSION_AMOUNT,0) COMMISSION_AMOUNT, "

                + DBSyntax.NVL + "(a.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION ,"

                + DBSyntax.NVL + "(a.WAKALA_AMOUNT,0) WAKALA_AMOUNT,"

                + DBSyntax.NVL + "(a.QUOTA_SHARE_CONTRIBUTION,0) QUOTA_SHARE_CONTRIBUTION ,"

                + DBSyntax.NVL + "(a.OSF,0) OSF ,"

                + DBSyntax.NVL + "(PTF,0)PTF ,"

                + DBSyntax.NVL + "(a.SPECIAL_DISCOUNT,0) SPECIAL_DISCOUNT");


            columns.Append(" ,"+DBSyntax.NVL + "(a.GROSS_CONT_AFTER_DISC,0) GROSS_CONT_AFTER_DISC ,a.POST_USER,to_char(a.POST_DATE,'"
                + DateFormats.DD_MM_YYYY + "') POST_DATE,case a.INSTALLMENT_TYPE when 'P' THEN 'Policy items' when 'A' then 'Alteraion items' else '' end " +
                "INSTALLMENT_TYPE,c.BUS_UNIT_DESC ,"+ DBSyntax.NVL + "(DISCOUNT_WITH_NO_WAKALA,0) DISCOUNT_WITH_NO_WAKALA ");
            // The header join repeats the full document key so only the header of this exact
            // version is matched; it supplies the client code for the business-unit lookup.
            StringBuilder frm = new StringBuilder(" GLAS_DOC_ITEM_BRANCH_INSTMT_T a INNER JOIN TK_DOC_HEADER_T b on(a.ORG_ID=b.ORG_ID  AND a.BRANCH_ID=b.BRANCH_ID AND a.PRODUCT_CODE=b.PRODUCT_CODE " +
                                 "AND a.SUB_PRODUCT_CODE =b.SUB_PRODUCT_CODE  AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE " +
                                 "AND a.DOCUMENT_YEAR =b.DOCUMENT_YEAR AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO AND a.APPLICATION_ID =b.APPLICATION_ID)   ");

            // A business unit must exist for both the item branch and the header's client.
            // Installments whose branch has no unit under that client are dropped.
            frm.Append("  INNER JOIN GLAS_CLIENT_BUS_UNIT_T c on( a.org_id = c.org_id  and a.ITEM_BRANCH_ID = c.BUS_UNIT_CODE and b.PPS_PARTY_CODE=c.CLIENT_CODE)   ");

            // Where conditions are generated for alias a. Results are grouped visually by unit
            // description, then by serial number within each unit.
            StringBuilder whe = new StringBuilder(" " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a") + " ORDER BY c.BUS_UNIT_DESC,a.SERIAL_NO ");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, model.GetWhereParams);
        }

        /// <summary>
        /// Returns per-insured-item installments with the item's first name and number, ordered by
        /// item and serial.
        /// </summary>
        public DataTable GetItemWiseInstallments(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("a.SERIAL_NO,to_char(a.DUE_DATE,'" + DateFormats.DD_MM_YYYY
                + "') DUE_DATE,to_char(a.PERIOD_END_DATE,'" + DateFormats.DD_MM_YYYY
                + "') END_DATE,a.INSTALLMENT_DAYS,a.GROSS_CONTRIBUTION,a.WAKALA_AMOUNT,a.QUOTA_SHARE_CONTRIBUTION,a.OSF,PTF ,a.SPECIAL_DISCOUNT");

            columns.Append(" ,a.GROSS_CONT_AFTER_DISC,"+DBSyntax.NVL + "(a.COMMISSION_AMOUNT,0)COMMISSION_AMOUNT,a.POST_USER,to_char(a.POST_DATE,'" + DateFormats.DD_MM_YYYY + "') POST_DATE,case a.INSTALLMENT_TYPE when 'P' THEN 'Policy items' when 'A' then 'Alteraion items' else '' end INSTALLMENT_TYPE,b.FIRST_NAME,b.ITEM_NO  ");
            // For the IHAS application the business-unit columns are left out. This condition must
            // stay identical to the one guarding the join below, because c exists only when that
            // join is added.
            if (!(model.AppId == ProjectGlobalValues.IHASAppId)) columns.Append(",c.BUS_UNIT_DESC ,c.BUS_UNIT_CODE ");

            StringBuilder frm = new StringBuilder(" GLAS_DOC_ITEM_INSTALLMENTS_T a INNER JOIN GLAS_DOC_INSURED_ITEMS_T b " +
                " on(a.ORG_ID=b.ORG_ID AND b.ITEM_NO =a.ITEM_NO AND a.BRANCH_ID=b.BRANCH_ID AND a.PRODUCT_CODE=b.PRODUCT_CODE AND a.SUB_PRODUCT_CODE =b.SUB_PRODUCT_CODE  AND a.TAKAFUL_TYPE =b.TAKAFUL_TYPE AND a.DOCUMENT_TYPE =b.DOCUMENT_TYPE AND a.DOCUMENT_NO =b.DOCUMENT_NO AND a.RECORD_TYPE =b.RECORD_TYPE " +
                " AND a.DOCUMENT_YEAR =b.DOCUMENT_YEAR AND a.ISSUE_COUNT =b.ISSUE_COUNT AND a.ENDORSEMENT_NO =b.ENDORSEMENT_NO AND a.APPLICATION_ID =b.APPLICATION_ID )  ");

            // Without this join the column list above would refer to an alias that does not exist,
            // so both checks use the same IHASAppId comparison.
            if (!(model.AppId == ProjectGlobalValues.IHASAppId)) frm.Append(" INNER JOIN GLAS_CLIENT_BUS_UNIT_T c on( b.org_id = c.org_id  and b.ITEM_BRANCH_ID = c.BUS_UNIT_CODE) ");
            // Ordered by item number first so each item's installments appear together in serial
            // order.
            StringBuilder whe = new StringBuilder(" " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a") + " ORDER BY a.ITEM_NO,a.SERIAL_NO ");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, model.GetWhereParams);
        }

        /// <summary>
        /// Returns distinct master references of policies ('P') under one producer that have at
        /// least one insured item flagged over-age, over-FCL or below-age.
        /// </summary>
        public DataTable GetPoliciesAgentWise(ClientDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T a left outer join "
                                                  + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                  + " and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type "
                                                  + " and a.record_type = i.record_type "
                                                  + " and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no "
                                                  + " and a.application_id = i.application_id) ");
            StringBuilder columns = new StringBuilder(
                   "Distinct MASTER_REF_NO GDH_DOC_REFERENCE_NO, MASTER_REF_NO GDH_DOC_REFERENCE_NO"
                   );
            // The test on i's flags rejects the null row an outer join gives a header without
            // items. In effect only headers with a flagged item remain. The producer code is bound
            // from ClientCode.
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID and a.document_type='P' and a.PRODUCER_CODE=:PRODUCER_CODE "
                 + " AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y'))"
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PRODUCER_CODE", model.ClientCode));
        }

        /// <summary>
        /// Same as the agent-wise lookup but both the client (from ClientCode) and the producer
        /// (from AgentID) must match.
        /// </summary>
        public DataTable GetPoliciesClientOrAgentWise(ClientDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T a left outer join "
                                      + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                      + " and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type "
                                      + " and a.record_type = i.record_type "
                                      + " and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no "
                                      + " and a.application_id = i.application_id) ");
            StringBuilder columns = new StringBuilder(
                    "Distinct MASTER_REF_NO GDH_DOC_REFERENCE_NO, MASTER_REF_NO GDH_DOC_REFERENCE_NO"
                    );
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID and a.document_type='P' and a.PPS_PARTY_CODE=:PPS_PARTY_CODE and a.PRODUCER_CODE=:PRODUCER_CODE"
                 + " AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y') OR (i.below_age_tag = 'Y'))"
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("PRODUCER_CODE", model.AgentID));
        }

        /// <summary>
        /// Returns distinct commission-cycle batch numbers for one org and branch; the value
        /// appears twice under the same alias.
        /// </summary>
        public DataTable GetBatchNo(ClientDTO model)
        {
            StringBuilder frm = new StringBuilder("COMM_CYCLE_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct BATCH_NO BATCH_NO, BATCH_NO BATCH_NO"
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID and branch_id=:BRANCH_ID "
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("BRANCH_ID", model.BranchId));
        }
        /// <summary>
        /// Returns distinct master references of policy documents ('P') for one client, across
        /// every branch of the org.
        /// </summary>
        public DataTable GetClientPolicies(ClientDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct MASTER_REF_NO GDH_DOC_REFERENCE_NO, MASTER_REF_NO GDH_DOC_REFERENCE_NO"
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID and document_type='P' and  PPS_PARTY_CODE=:PPS_PARTY_CODE"
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode));
        }
        /// <summary>
        /// Unlike the lookups above, returns GDH_DOC_REFERENCE_NO values, aliased POLICYNUMBER, for
        /// every policy document of the org.
        /// </summary>
        public DataTable GetPolicies(BaseDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct GDH_DOC_REFERENCE_NO POLICYNUMBER, GDH_DOC_REFERENCE_NO POLICYNUMBER"
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID and document_type='P' "
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId));
        }
        /// <summary>
        /// Returns the CNIC of every insured item on policy documents of the org. With no DISTINCT,
        /// a person repeated across endorsements or issues appears once per item row.
        /// </summary>
        public DataTable GetInsuredMemberCNIC(BaseDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T a left outer join "
                                           + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                           + " and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type "
                                           + " and a.record_type = i.record_type "
                                           + " and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no "
                                           + " and a.application_id = i.application_id) ");
            StringBuilder columns = new StringBuilder(
                    "i.CNIC_NO "
                    );
            // The filter is on i, so headers without items, which come back with null i columns,
            // are excluded.
            StringBuilder whe = new StringBuilder(" Where i.org_Id =:ORG_ID and i.document_type='P' "
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId));
        }
        /// <summary>
        /// Returns every distinct master reference in the org, of any document type, in ascending
        /// order.
        /// </summary>
        public DataTable GetAllDocuments(BaseDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct MASTER_REF_NO "
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID "
                + " order by MASTER_REF_NO "
                + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId));
        }

        /// <summary>
        /// Returns the highest endorsement number of a policy's documents, or 0 when there are
        /// none. For endorsements 0, 1 and 3 it returns 3.
        /// </summary>
        public static int GetLastAlterationDocNo(int orgid, string MasterRefNo)
        {
            string query = " select MAX(ENDORSEMENT_NO) from TK_DOC_HEADER_T where org_id = '" + orgid.ToString() + "' and MASTER_REF_NO = :MASTER_REF_NO and DOCUMENT_TYPE = 'P'";
            DataTable dt = DB.ExecuteQuery(query, BindValue("MASTER_REF_NO", MasterRefNo));
            // MAX over no matching rows still yields one row holding NULL, so the DBNull test is
            // what maps "no documents" to 0.
            if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString());
            }
            else
                return 0;
        }
        /// <summary>
        /// Returns the ages of flagged insured members on the latest endorsement of a policy,
        /// ordered by item number.
        /// </summary>
        public DataTable GetMemberAges(ReportsGLASDocDTO model)
        {
            // Runs a separate query first, because the endorsement filter below needs this number.
            // A policy with no documents gives 0, so endorsement 0 is searched.
            int LastAlterationNo = GetLastAlterationDocNo(model.OrgId, model.MasterRefNo);
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type "
                                         + " and a.record_type = i.record_type "
                                         + " and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no "
                                         + " and a.application_id = i.application_id)");
            StringBuilder columns = new StringBuilder("i.age Age"
                );
            // Only members with no decision code yet and an over-age or over-FCL flag are listed.
            // RECORD_TYPE 'P' and the inlined endorsement number pin the single version of
            // interest.
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID And i.DECISION_CODE IS null and a.Document_type = 'P' AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) and  a.RECORD_TYPE='P' and a.Endorsement_No='" + LastAlterationNo + "' and a.MASTER_REF_NO =:MASTER_REF_NO"
                );
            whe.Append(" order by i.Item_NO");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Lists the issue counts of one client's document under a master reference, with
        /// commencement date and document number and year, lowest issue first.
        /// </summary>
        public DataTable GetDocIssueCounts(CommonParamsDataModel model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct ISSUE_COUNT GDH_DOC_REFERENCE_NO, ISSUE_COUNT GDH_DOC_REFERENCE_NO, to_char(GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE,DOCUMENT_NO DOCUMENT_NO,DOCUMENT_YEAR DOCUMENT_YEAR"
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID And  PPS_PARTY_CODE =:PPS_PARTY_CODE"
                                     + " AND MASTER_REF_NO=:MASTER_REF_NO ORDER BY ISSUE_COUNT ASC "                 
                                     + "");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Lists every endorsement number of one issue of a client's document, in ascending order.
        /// </summary>
        public DataTable GetDocEndorsementNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T");
            StringBuilder columns = new StringBuilder(
                "Distinct endorsement_no GDH_DOC_REFERENCE_NO, endorsement_no GDH_DOC_REFERENCE_NO"
                );
            StringBuilder whe = new StringBuilder(" Where org_Id =:ORG_ID And  PPS_PARTY_CODE =:PPS_PARTY_CODE"
                                     + " AND MASTER_REF_NO=:MASTER_REF_NO AND ISSUE_COUNT=:ISSUE_COUNT"
                                     + "");
            whe.Append("  order by endorsement_no");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ISSUE_COUNT", model.IssueCount));
        }

        /// <summary>
        /// Lists endorsements of one issue that contain at least one over-age or over-FCL item,
        /// newest first.
        /// </summary>
        public DataTable GetDocPendingReqEndorsementNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder columns = new StringBuilder(
               "Distinct a.endorsement_no GDH_DOC_REFERENCE_NO"
                );
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID And  a.PPS_PARTY_CODE =:PPS_PARTY_CODE"
                                     + " AND a.MASTER_REF_NO=:MASTER_REF_NO AND a.ISSUE_COUNT=:ISSUE_COUNT"
                                     + "");
            // As with the other flagged lookups, the flag test on i also drops headers that have
            // no items.
            whe.Append(" AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) ORDER BY a.endorsement_no DESC");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ISSUE_COUNT", model.IssueCount));
        }

        /// <summary>
        /// Lists endorsements of one issue in which some insured benefit carries the underwriting
        /// decision 'declined'.
        /// </summary>
        public DataTable GetDocDeclinedEndorsementNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" left outer join "
                                                 + " GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code "
                                                 + " and ");
            frm.Append(" ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type ");
            // The underwriting rows are matched per item through ib.item_no = i.ITEM_NO, so a
            // decision is tied to the item it was made on.
            frm.Append(" and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id AND ib.item_no = i.ITEM_NO) ");
            StringBuilder columns = new StringBuilder(
                "Distinct a.endorsement_no GDH_DOC_REFERENCE_NO, a.endorsement_no GDH_DOC_REFERENCE_NO"
                );
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID And  a.PPS_PARTY_CODE =:PPS_PARTY_CODE"
                                     + " AND a.MASTER_REF_NO=:MASTER_REF_NO AND a.ISSUE_COUNT=:ISSUE_COUNT"
                                     + "");
            // The decision is compared in lowercase as stored. A value of 'Declined' would not
            // match.
            whe.Append("  AND ib.decision_code = 'declined'");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ISSUE_COUNT", model.IssueCount));
        }

        /// <summary>
        /// Despite the filterless join, the WHERE text applies no decision test, so every
        /// endorsement of the issue is returned, in ascending order.
        /// </summary>
        public DataTable GetDocAcceptedEndorsementNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder columns = new StringBuilder(
                "Distinct a.endorsement_no GDH_DOC_REFERENCE_NO, a.endorsement_no GDH_DOC_REFERENCE_NO"
                );
            StringBuilder whe = new StringBuilder(" Where a.org_Id =:ORG_ID And  a.PPS_PARTY_CODE =:PPS_PARTY_CODE"
                                     + " AND a.MASTER_REF_NO=:MASTER_REF_NO AND a.ISSUE_COUNT=:ISSUE_COUNT"
                                     + "");
            whe.Append("  order by a.endorsement_no");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("PPS_PARTY_CODE", model.ClientCode), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ISSUE_COUNT", model.IssueCount));
        }

        /// <summary>
        /// Returns posted first issues of policies (ISSUE_COUNT 1, ENDORSEMENT_NO 0, POSTING_TAG
        /// 'Y') for one branch with their advance amount and the key columns. Org and branch are
        /// inline literals, so no parameters are passed.
        /// </summary>
        public DataTable GetPostedPolicies(BaseDTO model)
        {
            string frm = "TK_DOC_HEADER_T";
            string whe = "where  ORG_ID =" + model.OrgId.ToString() + "  and BRANCH_ID=" + model.BranchId.ToString() + " AND DOCUMENT_TYPE='P'  AND ISSUE_COUNT=1 and ENDORSEMENT_NO =0 AND POSTING_TAG='Y'";
            // A null advance amount is reported as 0. Dates use DD_MON_YYYY_DASH.
            string columns = "MASTER_REF_NO,PPS_PARTY_CODE, " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0) ADVANCE_AMOUNT,to_char(GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE,DOCUMENT_TYPE,";
            columns += "ORG_ID,BRANCH_ID,PRODUCT_CODE AS MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,DOCUMENT_NO\r\n\r\n";
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl);
        }
        /// <summary>
        /// Lists settlements of one branch. The first column (aliased SETT_NO) actually holds
        /// PMD_REF_NO, and SETT_NO_DESC joins settlement number and reference as, for example,
        /// '4-R9'. These two forms are what GetDocumentTopupAndAdvanceAmount accepts as RefNo in
        /// its two modes.
        /// </summary>
        public DataTable GetSett(CommonParamsDataModel model)
        {
            StringBuilder frm = new StringBuilder(" SELECT PMD_REF_NO SETT_NO,SETT_NO || '-' || PMD_REF_NO SETT_NO_DESC, SETT_TYPE ");
           
            frm.Append(" from TK_DOC_SETTLEMENT_HD_T where ORG_ID=:ORG_ID and BRANCH_ID=:BRANCH_ID ");
            frm.Append("order by SETT_NO");
            return DB.ExecuteQuery(frm.ToString(), new OracleParameter("ORG_ID", model.OrgId), BindValue("BRANCH_ID", model.BranchId));
        }
        /// <summary>
        /// Splits a settlement amount by settlement type. By default RefNo is matched against
        /// PMD_REF_NO and two columns are returned: top-up and advance.
        /// </summary>
        public DataTable GetDocumentTopupAndAdvanceAmount(CommonParamsDataModel model)
        {
            string frm = "TK_DOC_SETTLEMENT_HD_T ";
            string whe = " where ORG_ID=:ORG_ID AND PMD_REF_NO =:REF_NO ";
            // Types 3, 4 and 6 count as top-up and types 1, 2, 5 and 7 as advance. Any other type
            // returns 0 in both columns. For example, type 5 with amount 1000 gives topup 0 and
            // advance 1000.
            string columns = " case when SETT_TYPE = 3 or SETT_TYPE = 4 or SETT_TYPE = 6 or SETT_TYPE = 6 then SETT_AMOUNT else 0 end topup_amount, case when SETT_TYPE = 1 or SETT_TYPE = 2 or SETT_TYPE = 5 or SETT_TYPE = 7 then SETT_AMOUNT else 0 end advance_amount ";
            // In "SET" mode RefNo must be the combined settlement-reference form, such as '4-R9'
            // from GetSett, and the whole amount is returned as ADVANCE_AMOUNT without any type
            // split.
            if (model.SetupName == "SET")
            {
                frm = "TK_DOC_SETTLEMENT_HD_T ";
                whe = " where ORG_ID=:ORG_ID AND SETT_NO ||'-'||PMD_REF_NO =:REF_NO ";
                columns = " SETT_AMOUNT ADVANCE_AMOUNT ";
            }
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, BindValue("ORG_ID", model.OrgId.ToString()), BindValue("REF_NO", model.RefNo));
        }
        /// <summary>
        /// Returns first issues (issue 1, endorsement 0) of any document type in one branch that
        /// are posted and not yet converted.
        /// </summary>
        public DataTable GetPostedPoliciesandNotConvertedQuotations(BaseDTO model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T TK");
            StringBuilder whe = new StringBuilder(" where ORG_ID=:ORG_ID ");
            whe.Append(" and BRANCH_ID=:BRANCH_ID ");
            // NVL makes a null posting tag count as not posted.
            whe.Append(" 	AND " + DBSyntax.NVL + "(POSTING_TAG, 'N') = 'Y'  ");
            // A null convert tag counts as not converted, so such documents are included.
            whe.Append(" AND " + DBSyntax.NVL + "(convert_tag,'N')<>'Y' and ISSUE_COUNT = 1 AND ENDORSEMENT_NO=0 ");
            StringBuilder columns = new StringBuilder(" MASTER_REF_NO,PPS_PARTY_CODE, " + DBSyntax.NVL + "(ADVANCE_AMOUNT,0) ADVANCE_AMOUNT " +
                                        ",to_char(GDH_COMM_DATE, '"+ DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE,to_char(GDH_EXPIRY_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') GDH_EXPIRY_DATE,DOCUMENT_TYPE,");
            columns.Append("ORG_ID,BRANCH_ID,PRODUCT_CODE AS MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,DOCUMENT_NO" +
                                                      "\r\n\r\n");               
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("BRANCH_ID", model.BranchId));
        }

        /// <summary>
        /// Lists the insured items on one endorsement of a policy issue, each with a display label.
        /// </summary>
        public DataTable GetDocItemNo(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and a.endorsement_no = :ENDORSEMENT_NO  ");
            // The label is first name, space, last name, then " - (CNIC) - " and the item number.
            // For first name A, last name B, CNIC C and item 7 it reads "A B - (C) - 7".
            StringBuilder columns = new StringBuilder(
                "i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.LAST_NAME,'')||' - ('|| i.CNIC_NO ||') - '|| i.item_no AS item_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ENDORSEMENT_NO", model.EndorsementNo));
        }

        /// <summary>
        /// Lists items on one endorsement with at least one benefit whose underwriting decision is
        /// 'declined'. DISTINCT collapses an item with several declined benefits to one row.
        /// </summary>
        public DataTable GetDocDeclinedItemNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" left outer join "
                                                 + " GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code "
                                                 + " and ");
            frm.Append(" ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type ");
            frm.Append(" and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id AND ib.item_no = i.ITEM_NO) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and a.endorsement_no = :ENDORSEMENT_NO AND ib.decision_code = 'declined' ");
            // These lookups label items by first name and father name instead of last name and
            // CNIC, and also return first_name on its own.
            StringBuilder columns = new StringBuilder(
                "Distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.father_name,'') item_name, i.first_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ENDORSEMENT_NO", model.EndorsementNo));
        }

        /// <summary>
        /// Lists items on one endorsement with at least one benefit decided 'standard' or
        /// 'sub-standard'; UpdateUWDocBenefit writes the first of these values.
        /// </summary>
        public DataTable GetDocAcceptedItemNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" left outer join "
                                                 + " GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code "
                                                 + " and ");
            frm.Append(" ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type ");
            frm.Append(" and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id AND ib.item_no = i.ITEM_NO) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            // Parentheses keep the OR inside the rest of the AND chain. Without them any
            // 'sub-standard' row from other documents would match.
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and a.endorsement_no = :ENDORSEMENT_NO and (ib.decision_code = 'standard' or ib.decision_code = 'sub-standard') ");
            StringBuilder columns = new StringBuilder(
                "Distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.LAST_NAME,'')||' - ('|| i.CNIC_NO ||') - '|| i.item_no AS item_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ENDORSEMENT_NO", model.EndorsementNo));
        }

        /// <summary>
        /// Lists items on one endorsement flagged over-age or over-FCL, for which underwriting is
        /// still expected.
        /// </summary>
        public DataTable GetDocPendingReqItemNos(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and a.endorsement_no = :ENDORSEMENT_NO AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) ");
            StringBuilder columns = new StringBuilder(
                "Distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.father_name,'') item_name, i.first_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ENDORSEMENT_NO", model.EndorsementNo));
        }

        /// <summary>
        /// Same flagged-item list as GetDocPendingReqItemNos but across every endorsement of the
        /// issue. DISTINCT folds an item present in several endorsements into one row per item and
        /// name.
        /// </summary>
        public DataTable GetDocPendingItemNoWithoutEnd(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' AND ((i.over_age_tag= 'Y') OR (i.over_fcl_tag = 'Y')) ");
            StringBuilder columns = new StringBuilder(
                "distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.father_name,'') item_name, i.first_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Applies no decision filter, so it lists every item across all endorsements of the issue,
        /// labelled with last name and CNIC.
        /// </summary>
        public DataTable GetDocAcceptedItemNoWithoutEnd(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' ");
            StringBuilder columns = new StringBuilder(
                "distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.LAST_NAME,'')||' - ('|| i.CNIC_NO ||') - '|| i.item_no AS item_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Lists items with a 'declined' benefit decision in any endorsement of the issue.
        /// </summary>
        public DataTable GetDocDeclinedItemNoWithoutEnd(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" left outer join "
                                                 + " GLAS_DOC_INSURED_BENEFIT_UW_T ib ON (ib.ORG_ID = a.ORG_ID and ib.BRANCH_ID = a.BRANCH_ID and ib.product_code = a.product_code "
                                                 + " and ");
            frm.Append(" ib.sub_product_code = a.sub_product_code and ib.takaful_type = a.takaful_type and ib.document_type = a.document_type and ib.record_type = a.record_type ");
            frm.Append(" and ib.document_no = a.document_no and ib.document_year = a.document_year and ib.issue_count = a.issue_count and ib.endorsement_no = a.endorsement_no and ib.application_id = a.application_id AND ib.item_no = i.ITEM_NO) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' AND ib.decision_code = 'declined' ");
            StringBuilder columns = new StringBuilder(
                "distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.father_name,'') item_name, i.first_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Builds the same query text as GetDocAcceptedItemNoWithoutEnd: every distinct item of the
        /// issue with its CNIC label.
        /// </summary>
        public DataTable GetDocItemNoWithoutEnd(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                                 + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                                 + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' ");
            StringBuilder columns = new StringBuilder(
                "distinct i.item_no, " + DBSyntax.NVL + "(i.first_name,'')||' '||" + DBSyntax.NVL + "(i.LAST_NAME,'')||' - ('|| i.CNIC_NO ||') - '|| i.item_no AS item_name"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Returns the commencement date of one issue of a policy. DISTINCT folds its endorsements
        /// into one row when they share the date, and the value is repeated under the same alias.
        /// </summary>
        public DataTable GetIssueDateByPolicyNo(CommonParamsDataModel model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' ");
            StringBuilder columns = new StringBuilder(
                "distinct to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE, to_char(a.GDH_COMM_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') GDH_COMM_DATE"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }

        /// <summary>
        /// Returns the business unit of one item on one endorsement. The unit is matched by the
        /// item's branch id and the header's client, so the same unit code under a different client
        /// is not picked up.
        /// </summary>
        public DataTable GetBranchByItemNo(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            // A left join: an item whose branch has no unit under the client still returns a row,
            // with null code and description.
            frm.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and a.endorsement_no = :ENDORSEMENT_NO and i.item_no = :ITEM_NO");
            StringBuilder columns = new StringBuilder(
                "BUS_UNIT_CODE, BUS_UNIT_DESC"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ENDORSEMENT_NO", model.EndorsementNo), BindValue("ITEM_NO", model.ItemNo));
        }
        /// <summary>
        /// Returns every distinct business unit used by items of a policy across all issues and
        /// endorsements.
        /// </summary>
        public DataTable GetBranchByPolicyNo(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID ");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P'");
            StringBuilder columns = new StringBuilder(
                "distinct BUS_UNIT_CODE, BUS_UNIT_DESC"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }
        /// <summary>
        /// Same unit list as GetBranchByPolicyNo but limited to one issue count.
        /// </summary>
        public DataTable GetBranchByPolicy(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P'");
            StringBuilder columns = new StringBuilder(
                "distinct BUS_UNIT_CODE, BUS_UNIT_DESC"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo));
        }
        /// <summary>
        /// Returns the unit of one item across every endorsement of an issue. With no DISTINCT, one
        /// row comes back per endorsement holding the item.
        /// </summary>
        public DataTable GetBranchByItemNoWithoutEnd(ReportsGLASDocDTO model)
        {
            StringBuilder frm = new StringBuilder("  TK_DOC_HEADER_T a left outer join "
                                         + " GLAS_DOC_INSURED_ITEMS_T i ON (a.ORG_ID = i.ORG_ID and a.BRANCH_ID = i.BRANCH_ID and a.product_code = i.product_code "
                                         + " and ");
            frm.Append(" a.sub_product_code = i.sub_product_code and a.takaful_type = i.takaful_type and a.document_type = i.document_type and a.record_type = i.record_type ");
            frm.Append(" and a.document_no = i.document_no and a.document_year = i.document_year and a.issue_count = i.issue_count and a.endorsement_no = i.endorsement_no ");
            frm.Append(" and a.application_id = i.application_id) ");
            frm.Append(" LEFT OUTER JOIN GLAS_CLIENT_BUS_UNIT_T bu ON (a.org_id = bu.ORG_ID AND i.item_branch_id = bu.BUS_UNIT_CODE AND a.pps_party_code = bu.CLIENT_CODE) ");
            StringBuilder whe = new StringBuilder(" where  a.Org_id = :ORG_ID and a.ISSUE_COUNT = :ISSUE_COUNT");
            whe.Append(" and a.master_ref_no = :MASTER_REF_NO and a.Document_type = 'P' and i.item_no = :ITEM_NO");
            StringBuilder columns = new StringBuilder(
                "BUS_UNIT_CODE, BUS_UNIT_DESC"
                );
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("ISSUE_COUNT", model.IssueCount), BindValue("MASTER_REF_NO", model.MasterRefNo), BindValue("ITEM_NO", model.ItemNo));
        }
        /// <summary>
        /// Returns the full insured-person grid of one document version with designation, business
        /// unit, plan, relation, formatted dates, status labels and an underwriting summary per
        /// person.
        /// </summary>
        public DataTable GetDocInsuredPersons(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select ");
            columns.Append(" a.ORG_ID, a.BRANCH_ID,a.CNIC_NO,").Append(DBSyntax.NVL).Append("(A.COMMISSION_AMOUNT,0)AS COMMISSION_AMOUNT")
                .Append(", NVL(a.BASIC_CONTRIBUTION,0) AS BASIC_CONTRIBUTION,NVL(a.NET_CONTRIBUTION,0) NET_CONTRIBUTION,NVL(a.WAKALA_FEE,0) AS WAKALA_FEE,a.BANK_NAME,NVL(a.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION, a.ITEM_NO, a.AGE, a.FCL, a.MARITAL_STATUS,a.FIRST_NAME ");
            columns.Append(" ,a.PRODUCT_CODE, a.OVER_AGE_TAG, a.OVER_FCL_TAG,    a.SUB_PRODUCT_CODE, a.SMOKER_TYPE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.SUM_INSURED, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO,a.FOLIO_NO ");
            columns.Append(" ,ITEM_TYPE, PERSONAL_ID, a.INSURED_ID , FATHER_NAME, a.GENDER, NATIONALITY_CODE ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'"+DateFormats.DD_MM_YYYY+"') RETIREMENT_DATE  ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'"+ DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE_FORMATTED  ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')  DATE_OF_BIRTH ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "')  DATE_OF_BIRTH_FORMATTED ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MM_YYYY + "') JOINING_DATE ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE_FORMATTED ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "')  EFFECTIVE_DATE ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')  EFFECTIVE_DATE_FORMATTED ");
            columns.Append(" ,b.DESIGNATION_CODE, DESIGNATION_DESC, a.CATEGORY_CODE, nvl(SALARY,0) SALARY, a.ITEM_BRANCH_ID,ACCOUNT_NO, C.BUS_UNIT_CODE, C.BUS_UNIT_DESC ");
            columns.Append(" ,a.REMARKS, a.OVER_FCL_TAG, a.BELOW_AGE_TAG, a.OVER_AGE_TAG,a.EMPLOYEE_CONTACT,a.EMPLOYEE_EMAIL_ADDRESS ");

            columns.Append(" ,a.PLAN_CODE,a.RELATION_CODE, f.PLAN_DESCRIPTION,g.RELATION_DESC,a.IS_OVER_AGE,a.OCCUPATIONAL_CLASS ");
            columns.Append(" ,to_char(a.CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE  ");
            columns.Append(" ,to_char(a.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE, a.DECISION_CODE, a.ITEM_STATUS ");
            columns.Append(" ,case  ");
            // Status codes E, N, U and D map to Existing, New, Modified and Deleted. Any other
            // value shows 'N/A'.
            columns.Append(" when a.ITEM_STATUS = 'E' then 'Existing'  ");
            columns.Append(" when a.ITEM_STATUS='N' then 'New'  ");
            columns.Append(" when a.ITEM_STATUS='U' then 'Modified'  ");
            columns.Append(" when a.ITEM_STATUS='D' then 'Deleted' else 'N/A' end ITEM_STATUS_DESC  ");
            // MAX over the two labels works because 'Pending' sorts after 'Completed'. A single
            // non-'N' requirement makes the person 'Pending', all 'N' gives 'Completed', and no
            // requirement rows give NULL.
            columns.Append(" ,(select max(CASE m.UW_STATUS WHEN 'N' THEN 'Completed' else  'Pending' END ) from GLAS_DOC_MED_DTL_T m where a.ORG_ID = m.ORG_ID AND a.BRANCH_ID = m.BRANCH_ID AND a.PRODUCT_CODE = m.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = m.SUB_PRODUCT_CODE ");
            columns.Append(" AND a.TAKAFUL_TYPE = m.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = m.DOCUMENT_TYPE  AND a.DOCUMENT_NO = m.DOCUMENT_NO AND a.RECORD_TYPE = m.RECORD_TYPE AND a.DOCUMENT_YEAR = m.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = m.ENDORSEMENT_NO AND a.ISSUE_COUNT = m.ISSUE_COUNT AND a.APPLICATION_ID = m.APPLICATION_ID ");
            columns.Append(" AND a.ITEM_NO = m.ITEM_NO) UW_STATUS");
            columns.Append(" ,a.ITEM_NO,a.Counter_offer_tag, ");
            columns.Append(" CASE WHEN a.COUNTER_OFFER_TAG='Y' THEN 'Counter Offer' ELSE a.COUNTER_OFFER_TAG END COUNTER_OFFER , "+ DBSyntax.NVL + "(UW_MANDATORY,'N') UW_MANDATORY ");
            // Old-style comma joins: the conditions after the where text decide which joins are
            // inner and which are outer.
            columns.Append(" from GLAS_DOC_INSURED_ITEMS_T a, GLAS_CLIENT_DESIGNATION_T b, GLAS_CLIENT_BUS_UNIT_T c ");
            columns.Append(" ,TK_DOC_HEADER_T e, GHAS_DOC_PLANS_T f, GLAS_RELATION_SETUP_T g  ");
            // The text from DB.GetWhereFromParamWithAlias for alias a is placed straight after the
            // FROM list, and every following condition starts with "and". That text must therefore
            // end in a condition the "and" can extend.
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            // The header e is an inner join on the full key, so items without a header row of the
            // same version are dropped.
            columns.Append(" and a.ORG_ID = e.ORG_ID  ");
            columns.Append(" and a.BRANCH_ID = e.BRANCH_ID  ");
            columns.Append(" and a.PRODUCT_CODE = e.PRODUCT_CODE  ");
            columns.Append(" and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE  ");
            columns.Append(" and a.TAKAFUL_TYPE =e.TAKAFUL_TYPE  ");
            columns.Append(" and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE  ");
            columns.Append(" and a.DOCUMENT_NO = e.DOCUMENT_NO  ");
            columns.Append(" and a.RECORD_TYPE = e.RECORD_TYPE  ");
            columns.Append(" and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR ");
            columns.Append(" AND a.ISSUE_COUNT = e.ISSUE_COUNT  ");
            columns.Append(" AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO	 ");
            columns.Append(" AND a.APPLICATION_ID = e.APPLICATION_ID  ");
            // The (+) marks make plan, designation, relation and unit outer joins. An item missing
            // any of them keeps its row with nulls in those columns.
            columns.Append(" and a.ORG_ID = f.ORG_ID(+) and a.BRANCH_ID = f.BRANCH_ID(+) and a.PRODUCT_CODE = f.PRODUCT_CODE(+) and a.SUB_PRODUCT_CODE = f.SUB_PRODUCT_CODE(+) ");
            columns.Append(" AND a.TAKAFUL_TYPE =f.TAKAFUL_TYPE(+) and a.DOCUMENT_TYPE = f.DOCUMENT_TYPE(+) and a.DOCUMENT_NO = f.DOCUMENT_NO(+) and a.RECORD_TYPE = f.RECORD_TYPE(+) ");
            columns.Append(" AND a.DOCUMENT_YEAR = f.DOCUMENT_YEAR(+) and a.ENDORSEMENT_NO = f.ENDORSEMENT_NO(+) and a.ISSUE_COUNT = f.ISSUE_COUNT(+)  ");
            columns.Append(" and a.APPLICATION_ID=f.APPLICATION_ID(+) AND a.PLAN_CODE= f.PLAN_CODE (+) ");
            // Designation and unit are looked up per client through e.PPS_PARTY_CODE, so the same
            // code under another client is not used.
            columns.Append(" AND b.org_id (+) = a.org_id and b.DESIGNATION_CODE (+) = a.DESIGNATION_CODE  and   b.CLIENT_CODE (+)= e.PPS_PARTY_CODE");
            columns.Append(" AND G.ORG_ID (+)=a.ORG_ID AND g.RELATION_CODE (+)= a.RELATION_CODE ");
            columns.Append(" AND  c.org_id (+)= a.org_id  and  c.BUS_UNIT_CODE (+) = a.ITEM_BRANCH_ID AND c.CLIENT_CODE (+) = e.PPS_PARTY_CODE ");
            // Within each PERSONAL_ID, 'Self' sorts first, 'Spouse' second and every other
            // relation after them, ordered by age. DECODE yields NULL for the rest, and Oracle
            // places NULLs last in ascending order.
            columns.Append(" ORDER BY a.PERSONAL_ID, DECODE (RELATION_DESC,'Self',1, 'Spouse',2),a.AGE ");
            // The same GetWhereParams array that produced the where text is bound here. The join
            // conditions add no placeholders.
            return DB.ExecuteQuery(columns.ToString(),model.GetWhereParams);
        }


        /// <summary>
        /// Same grid as GetDocInsuredPersons but read from the monthly item table and carrying
        /// MONTH_ID.
        /// </summary>
        public DataTable GetDocInsuredPersonsMonthly(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select ");
            // Basic and gross contributions, like SALARY below, are not defaulted here, so nulls
            // reach the caller as DBNull.
            columns.Append(" a.MONTH_ID,a.ORG_ID, a.BRANCH_ID,a.CNIC_NO, a.BASIC_CONTRIBUTION,").Append(DBSyntax.NVL).Append("(A.COMMISSION_AMOUNT,0)as COMMISSION_AMOUNT, a.GROSS_CONTRIBUTION, a.ITEM_NO, a.AGE, a.FCL, a.FIRST_NAME ");
            columns.Append(" ,a.PRODUCT_CODE, a.OVER_AGE_TAG, a.OVER_FCL_TAG,    a.SUB_PRODUCT_CODE, a.SMOKER_TYPE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.SUM_INSURED, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO ");
            columns.Append(" ,ITEM_TYPE, PERSONAL_ID, a.INSURED_ID , FATHER_NAME, a.GENDER, NATIONALITY_CODE ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') RETIREMENT_DATE  ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE_FORMATTED  ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')  DATE_OF_BIRTH ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "')  DATE_OF_BIRTH_FORMATTED ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MM_YYYY + "') JOINING_DATE ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE_FORMATTED ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "')  EFFECTIVE_DATE ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')  EFFECTIVE_DATE_FORMATTED ");
            columns.Append(" ,b.DESIGNATION_CODE, DESIGNATION_DESC, a.CATEGORY_CODE, SALARY, a.ITEM_BRANCH_ID,ACCOUNT_NO, C.BUS_UNIT_CODE, C.BUS_UNIT_DESC ");
            columns.Append(" ,a.REMARKS, a.OVER_FCL_TAG, a.BELOW_AGE_TAG, a.OVER_AGE_TAG,a.EMPLOYEE_CONTACT,a.EMPLOYEE_EMAIL_ADDRESS ");

            columns.Append(" ,a.PLAN_CODE,a.RELATION_CODE, f.PLAN_DESCRIPTION,g.RELATION_DESC,a.IS_OVER_AGE,a.OCCUPATIONAL_CLASS ");
            columns.Append(" ,to_char(a.CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE  ");
            columns.Append(" ,to_char(a.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE, a.DECISION_CODE, a.ITEM_STATUS ");
            columns.Append(" ,case  ");
            columns.Append(" when a.ITEM_STATUS = 'E' then 'Existing'  ");
            columns.Append(" when a.ITEM_STATUS='N' then 'New'  ");
            columns.Append(" when a.ITEM_STATUS='U' then 'Modified'  ");
            columns.Append(" when a.ITEM_STATUS='D' then 'Deleted' else 'N/A' end ITEM_STATUS_DESC  ");
            columns.Append(" ,(select max(CASE m.UW_STATUS WHEN 'N' THEN 'Completed' else  'Pending' END ) from GLAS_DOC_MED_DTL_T m where a.ORG_ID = m.ORG_ID AND a.BRANCH_ID = m.BRANCH_ID AND a.PRODUCT_CODE = m.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = m.SUB_PRODUCT_CODE ");
            columns.Append(" AND a.TAKAFUL_TYPE = m.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = m.DOCUMENT_TYPE  AND a.DOCUMENT_NO = m.DOCUMENT_NO AND a.RECORD_TYPE = m.RECORD_TYPE AND a.DOCUMENT_YEAR = m.DOCUMENT_YEAR  AND a.ENDORSEMENT_NO = m.ENDORSEMENT_NO AND a.ISSUE_COUNT = m.ISSUE_COUNT AND a.APPLICATION_ID = m.APPLICATION_ID ");
            columns.Append(" AND a.ITEM_NO = m.ITEM_NO) UW_STATUS");
            columns.Append(" ,a.ITEM_NO,a.Counter_offer_tag, ");
            columns.Append(" CASE WHEN a.COUNTER_OFFER_TAG='Y' THEN 'Counter Offer' ELSE a.COUNTER_OFFER_TAG END COUNTER_OFFER , " + DBSyntax.NVL + "(UW_MANDATORY,'N') UW_MANDATORY ");
            // The monthly table joins to the same header, plan, designation, relation and unit
            // tables with the same conditions as the non-monthly grid.
            columns.Append(" from GLAS_DOC_INS_ITEMS_MONTHLY_T a, GLAS_CLIENT_DESIGNATION_T b, GLAS_CLIENT_BUS_UNIT_T c ");
            columns.Append(" ,TK_DOC_HEADER_T e, GHAS_DOC_PLANS_T f, GLAS_RELATION_SETUP_T g  ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = e.ORG_ID  ");
            columns.Append(" and a.BRANCH_ID = e.BRANCH_ID  ");
            columns.Append(" and a.PRODUCT_CODE = e.PRODUCT_CODE  ");
            columns.Append(" and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE  ");
            columns.Append(" and a.TAKAFUL_TYPE =e.TAKAFUL_TYPE  ");
            columns.Append(" and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE  ");
            columns.Append(" and a.DOCUMENT_NO = e.DOCUMENT_NO  ");
            columns.Append(" and a.RECORD_TYPE = e.RECORD_TYPE  ");
            columns.Append(" and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR ");
            columns.Append(" AND a.ISSUE_COUNT = e.ISSUE_COUNT  ");
            columns.Append(" AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO	 ");
            columns.Append(" AND a.APPLICATION_ID = e.APPLICATION_ID  ");
            columns.Append(" and a.ORG_ID = f.ORG_ID(+) and a.BRANCH_ID = f.BRANCH_ID(+) and a.PRODUCT_CODE = f.PRODUCT_CODE(+) and a.SUB_PRODUCT_CODE = f.SUB_PRODUCT_CODE(+) ");
            columns.Append(" AND a.TAKAFUL_TYPE =f.TAKAFUL_TYPE(+) and a.DOCUMENT_TYPE = f.DOCUMENT_TYPE(+) and a.DOCUMENT_NO = f.DOCUMENT_NO(+) and a.RECORD_TYPE = f.RECORD_TYPE(+) ");
            columns.Append(" AND a.DOCUMENT_YEAR = f.DOCUMENT_YEAR(+) and a.ENDORSEMENT_NO = f.ENDORSEMENT_NO(+) and a.ISSUE_COUNT = f.ISSUE_COUNT(+)  ");
            columns.Append(" and a.APPLICATION_ID=f.APPLICATION_ID(+) AND a.PLAN_CODE= f.PLAN_CODE (+) ");
            columns.Append(" AND b.org_id (+) = a.org_id and b.DESIGNATION_CODE (+) = a.DESIGNATION_CODE  and   b.CLIENT_CODE (+)= e.PPS_PARTY_CODE");
            columns.Append(" AND G.ORG_ID (+)=a.ORG_ID AND g.RELATION_CODE (+)= a.RELATION_CODE ");
            columns.Append(" AND  c.org_id (+)= a.org_id  and  c.BUS_UNIT_CODE (+) = a.ITEM_BRANCH_ID AND c.CLIENT_CODE (+) = e.PPS_PARTY_CODE ");
            columns.Append(" ORDER BY a.PERSONAL_ID, DECODE (RELATION_DESC,'Self',1, 'Spouse',2),a.AGE ");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Produces the twelve-column document-key equality between two aliases. For example,
        /// GetDocJoinString("A", "L") gives "A.ORG_ID=L.ORG_ID and A.BRANCH_ID=L.BRANCH_ID and …"
        /// through A.ENDORSEMENT_NO=L.ENDORSEMENT_NO. The result has no leading "and", so callers
        /// place it directly inside an ON clause.
        /// </summary>
        public string GetDocJoinString(string table1, string table2)
        {
            StringBuilder join = new StringBuilder(table1).Append(".ORG_ID=").Append(table2).Append(".ORG_ID");
            join.Append(" and ").Append(table1).Append(".BRANCH_ID=").Append(table2).Append(".BRANCH_ID");
            join.Append(" and ").Append(table1).Append(".APPLICATION_ID=").Append(table2).Append(".APPLICATION_ID");
            join.Append(" and ").Append(table1).Append(".PRODUCT_CODE=").Append(table2).Append(".PRODUCT_CODE");
            join.Append(" and ").Append(table1).Append(".SUB_PRODUCT_CODE=").Append(table2).Append(".SUB_PRODUCT_CODE");
            join.Append(" and ").Append(table1).Append(".TAKAFUL_TYPE=").Append(table2).Append(".TAKAFUL_TYPE");
            join.Append(" and ").Append(table1).Append(".DOCUMENT_TYPE=").Append(table2).Append(".DOCUMENT_TYPE");
            join.Append(" and ").Append(table1).Append(".DOCUMENT_NO=").Append(table2).Append(".DOCUMENT_NO");
            join.Append(" and ").Append(table1).Append(".RECORD_TYPE=").Append(table2).Append(".RECORD_TYPE");
            join.Append(" and ").Append(table1).Append(".DOCUMENT_YEAR=").Append(table2).Append(".DOCUMENT_YEAR");
            join.Append(" and ").Append(table1).Append(".ISSUE_COUNT=").Append(table2).Append(".ISSUE_COUNT");
            join.Append(" and ").Append(table1).Append(".ENDORSEMENT_NO=").Append(table2).Append(".ENDORSEMENT_NO");
            return join.ToString();
        }

        /// <summary>
        /// Returns the sub-benefits mapped to one benefit of one plan, with their limits and
        /// descriptions.
        /// </summary>
        public DataTable GetGHSubBenefits(DocumentHeaderModel model)
        {
            // GetWhereParamsList is used as a list so the two extra parameters can be appended
            // after the where text is built.
            List<OracleParameter> paramList = model.GetWhereParamsList;
            StringBuilder SQLString = new StringBuilder(
                "select a.SUB_BEN_CODE,a.SUB_BEN_LIMIT, c.SUB_BENEFIT_DESC  from GHAS_DOC_SUB_BENEFIT_MAP_T a, GHAS_DOC_BENEFIT_T b, GLAS_SUB_BENEFITS_T c");
            // The array handed to the where builder is taken before the two additions below, so
            // only the key placeholders appear in this part of the text.
            SQLString.Append(DB.GetWhereFromParamWithAlias(paramList.ToArray(), "a"));
            SQLString.Append(" and b.GH_BENEFIT_CODE=:BENEFIT_CODE and b.PLAN_CODE=:PLAN_CODE ");
            SQLString.Append(" AND a.ORG_ID = b.ORG_ID  and a.BRANCH_ID = b.BRANCH_ID  and a.PRODUCT_CODE = b.PRODUCT_CODE  and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE");
            SQLString.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE  and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  and a.DOCUMENT_NO = b.DOCUMENT_NO  and a.RECORD_TYPE = b.RECORD_TYPE");
            SQLString.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  and a.ISSUE_COUNT = b.ISSUE_COUNT  and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and");
            SQLString.Append(" a.APPLICATION_ID = b.APPLICATION_ID and b.application_id=c.application_id    and a.GH_BENEFIT_CODE = b.GH_BENEFIT_CODE and a.PLAN_CODE=b.PLAN_CODE and ");
            SQLString.Append(" b.ORG_ID=c.ORG_ID and b.GH_BENEFIT_CODE=c.BENEFIT_CODE AND a.SUB_BEN_CODE=c.SUB_BENEFIT_CODE");
            // Added after the key parameters, matching the order in which :BENEFIT_CODE and
            // :PLAN_CODE appear in the text.
            paramList.Add(new OracleParameter("BENEFIT_CODE", model.BenefitCode));
            paramList.Add(new OracleParameter("PLAN_CODE", model.PlanCode));
            return DB.ExecuteQuery(SQLString.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Returns the change-log rows of one insured item, with old and new marital status,
        /// relation, gender, plan, branch and date of birth translated into descriptions.
        /// </summary>
        public DataTable GetInsuredLogDetail(DocumentHeaderModel model)
        {
            // Each attribute is translated twice, once for the old value and once for the new.
            // Every lookup table therefore appears under two aliases, so the two values can
            // resolve to different rows.
            StringBuilder columns = new StringBuilder("SELECT E.DESCRIPTION AS OLD_MARITAL_STATUS,G.DESCRIPTION AS NEW_MARITAL_STATUS,B.RELATION_DESC AS OLD_RELATION_DESC,C.RELATION_DESC AS NEW_RELATION_DESC");
            columns.Append(",I.DESCRIPTION AS OLD_GENDER,K.DESCRIPTION AS NEW_GENDER,L.PLAN_DESCRIPTION AS OLD_PLAN,M.PLAN_DESCRIPTION AS NEW_PLAN,O.BUS_UNIT_DESC AS OLD_BRANCH,")
                .Append("P.BUS_UNIT_DESC AS NEW_BRANCH,TO_CHAR(A.OLD_DATE_OF_BIRTH,'")
                .Append(DateFormats.DD_MM_YYYY).Append("') AS OLD_DATE_OF_BIRTH,TO_CHAR(A.NEW_DATE_OF_BIRTH,'")
                .Append(DateFormats.DD_MM_YYYY).Append("')AS NEW_DATE_OF_BIRTH");
            columns.Append(" FROM GLAS_DOC_INSURED_ITEMS_LOG_T A ");
            columns.Append(" LEFT OUTER JOIN GLAS_RELATION_SETUP_T B on B.ORG_ID =A.ORG_ID  and B.RELATION_CODE = a.OLD_RELATION_CODE ");
            columns.Append(" LEFT OUTER JOIN GLAS_RELATION_SETUP_T C on C.ORG_ID =A.ORG_ID  and C.RELATION_CODE = a.NEW_RELATION_CODE ");
            // The general-parameter header is picked by setup name under application id 12, while
            // the detail join reuses that header's application id.
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T D ON (A.ORG_ID=D.ORG_ID AND D.APPLICATION_ID=12 AND D.SETUP_NAME='MARITAL STATUS')  ");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T E ON (D.ORG_ID=E.ORG_ID AND D.APPLICATION_ID=E.APPLICATION_ID AND D.SETUP_ID=E.SETUP_ID AND E.ABBREVIATION=A.OLD_MARITAL_STATUS)");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T F ON (A.ORG_ID=F.ORG_ID AND F.APPLICATION_ID=12 AND F.SETUP_NAME='MARITAL STATUS')");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T G ON (F.ORG_ID=G.ORG_ID AND F.APPLICATION_ID=G.APPLICATION_ID AND F.SETUP_ID=G.SETUP_ID AND G.ABBREVIATION=A.NEW_MARITAL_STATUS)");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.APPLICATION_ID=12 AND H.SETUP_NAME='GENDER')  ");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T I ON (H.ORG_ID=I.ORG_ID AND H.APPLICATION_ID=I.APPLICATION_ID AND H.SETUP_ID=I.SETUP_ID AND I.ABBREVIATION=A.OLD_GENDER)");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T J ON (A.ORG_ID=J.ORG_ID AND J.APPLICATION_ID=12 AND J.SETUP_NAME='GENDER')  ");
            columns.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T K ON (J.ORG_ID=K.ORG_ID AND J.APPLICATION_ID=K.APPLICATION_ID AND J.SETUP_ID=K.SETUP_ID AND K.ABBREVIATION=A.NEW_GENDER)");
            // Plan descriptions are looked up in the plan rows of the same document version as the
            // log row, using the full key from GetDocJoinString.
            columns.Append(" LEFT JOIN GHAS_DOC_PLANS_T L ON (").Append(GetDocJoinString("A", "L")).Append(" AND L.PLAN_CODE=A.OLD_PLAN_CODE)");
            columns.Append(" LEFT JOIN GHAS_DOC_PLANS_T M ON (").Append(GetDocJoinString("A", "M")).Append(" AND M.PLAN_CODE=A.NEW_PLAN_CODE)");
            // The header of the same version supplies the client code that the unit lookups below
            // need. Every join is outer, so a missing header only leaves the branch names null.
            columns.Append(" LEFT JOIN TK_DOC_HEADER_T N ON (").Append(GetDocJoinString("A", "N")).Append(" )");
            columns.Append(" LEFT JOIN GLAS_CLIENT_BUS_UNIT_T O ON(A.ORG_ID=O.ORG_ID AND N.PPS_PARTY_CODE=O.CLIENT_CODE AND A.OLD_ITEM_BRANCH_ID=O.BUS_UNIT_CODE)");
            columns.Append(" LEFT JOIN GLAS_CLIENT_BUS_UNIT_T P ON(A.ORG_ID=P.ORG_ID AND N.PPS_PARTY_CODE=P.CLIENT_CODE AND A.NEW_ITEM_BRANCH_ID=P.BUS_UNIT_CODE)");
            // The item number is appended as a literal and nothing is bound, so every value must
            // already be inline in the where text.
            columns.Append(model.GetWhereCondWithAlias("a", false)).Append("and a.item_no=").Append(model.ItemNo);
            return DB.ExecuteQuery(columns.ToString());
        }

        /// <summary>
        /// Returns insured persons of a document version, optionally a single item, with category
        /// description and the underwriting summary. It uses ANSI joins and the model's
        /// original-version where text.
        /// </summary>
        public DataTable GetDocInsuredPersonsFromPolicy(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select ");
            columns.Append(" a.ORG_ID, a.BRANCH_ID,a.CNIC_NO, A.MARITAL_STATUS,a.BANK_NAME,a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.ITEM_NO, a.AGE, a.FCL, a.FIRST_NAME ");
            columns.Append(" ,a.PRODUCT_CODE, a.OVER_AGE_TAG, a.OVER_FCL_TAG,    a.SUB_PRODUCT_CODE, a.SMOKER_TYPE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.SUM_INSURED, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO ");
            columns.Append(" ,ITEM_TYPE, PERSONAL_ID, a.INSURED_ID , FATHER_NAME, a.GENDER, NATIONALITY_CODE,a.OCCUPATIONAL_CLASS ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MM_YYYY + "') RETIREMENT_DATE  ");
            columns.Append(" ,to_char(RETIREMENT_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') RETIREMENT_DATE_FORMATTED  ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MM_YYYY + "')  DATE_OF_BIRTH ");
            columns.Append(" ,to_char(DATE_OF_BIRTH,'" + DateFormats.DD_MON_YYYY_DASH + "')  DATE_OF_BIRTH_FORMATTED ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MM_YYYY + "') JOINING_DATE ");
            columns.Append(" ,to_char(JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') JOINING_DATE_FORMATTED ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "')  EFFECTIVE_DATE ");
            columns.Append(" ,to_char(EFFECTIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')  EFFECTIVE_DATE_FORMATTED ");
            columns.Append(" ,b.DESIGNATION_CODE, DESIGNATION_DESC, a.CATEGORY_CODE,h.CATEGORY_DESC, SALARY, a.ITEM_BRANCH_ID,ACCOUNT_NO, C.BUS_UNIT_CODE, C.BUS_UNIT_DESC ");
            columns.Append(" ,a.REMARKS, a.OVER_FCL_TAG, a.BELOW_AGE_TAG, a.OVER_AGE_TAG,a.EMPLOYEE_CONTACT,a.EMPLOYEE_EMAIL_ADDRESS ");
            columns.Append(" ,a.PLAN_CODE,a.RELATION_CODE, f.PLAN_DESCRIPTION,g.RELATION_DESC,a.IS_OVER_AGE ");
            columns.Append(" ,to_char(a.CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE  ");
            columns.Append(" ,to_char(a.CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE, a.DECISION_CODE, a.ITEM_STATUS,    ");
            columns.Append(" (SELECT MAX (CASE m.UW_STATUS WHEN 'N' THEN 'Completed' ELSE 'Pending' END)");
            columns.Append(" FROM GLAS_DOC_MED_DTL_T m WHERE     a.ORG_ID = m.ORG_ID AND a.BRANCH_ID = m.BRANCH_ID AND a.PRODUCT_CODE = m.PRODUCT_CODE AND a.SUB_PRODUCT_CODE = m.SUB_PRODUCT_CODE");
            columns.Append(" AND a.TAKAFUL_TYPE = m.TAKAFUL_TYPE AND a.DOCUMENT_TYPE = m.DOCUMENT_TYPE AND a.DOCUMENT_NO = m.DOCUMENT_NO AND a.RECORD_TYPE = m.RECORD_TYPE");
            columns.Append(" AND a.DOCUMENT_YEAR = m.DOCUMENT_YEAR AND a.ENDORSEMENT_NO = m.ENDORSEMENT_NO AND a.ISSUE_COUNT = m.ISSUE_COUNT AND a.APPLICATION_ID = m.APPLICATION_ID");
            columns.Append(" AND a.ITEM_NO = m.ITEM_NO) UW_STATUS ");

            columns.Append(" from GLAS_DOC_INSURED_ITEMS_T a");
            // An inner join on the full key: items must have a header row of the same version.
            columns.Append(" inner join TK_DOC_HEADER_T e ");
            columns.Append(" on (a.ORG_ID = e.ORG_ID  and a.BRANCH_ID = e.BRANCH_ID  and a.PRODUCT_CODE = e.PRODUCT_CODE  ");
            columns.Append(" and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE =e.TAKAFUL_TYPE  ");
            columns.Append(" and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE  and a.DOCUMENT_NO = e.DOCUMENT_NO  ");
            columns.Append(" and a.RECORD_TYPE = e.RECORD_TYPE  and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR ");
            columns.Append(" AND a.ISSUE_COUNT = e.ISSUE_COUNT AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO	 ");
            columns.Append(" AND a.APPLICATION_ID = e.APPLICATION_ID)  ");
            columns.Append(" left outer join GLAS_CLIENT_DESIGNATION_T b on b.org_id = a.org_id and b.DESIGNATION_CODE = a.DESIGNATION_CODE  and b.CLIENT_CODE = e.PPS_PARTY_CODE");
            columns.Append(" left outer join  GLAS_CLIENT_CATEGORY_T h on h.org_id = a.org_id AND h.CATEGORY_CODE = a.CATEGORY_CODE  and h.CLIENT_CODE = e.PPS_PARTY_CODE");
            columns.Append(" left outer join  GHAS_DOC_PLANS_T f ");
            columns.Append(" on ( a.ORG_ID = f.ORG_ID and a.BRANCH_ID = f.BRANCH_ID and a.PRODUCT_CODE = f.PRODUCT_CODE and a.SUB_PRODUCT_CODE = f.SUB_PRODUCT_CODE ");
            columns.Append(" AND a.TAKAFUL_TYPE =f.TAKAFUL_TYPE and a.DOCUMENT_TYPE = f.DOCUMENT_TYPE and a.DOCUMENT_NO = f.DOCUMENT_NO and a.RECORD_TYPE = f.RECORD_TYPE ");
            columns.Append(" AND a.DOCUMENT_YEAR = f.DOCUMENT_YEAR and a.ENDORSEMENT_NO = f.ENDORSEMENT_NO and a.ISSUE_COUNT = f.ISSUE_COUNT  ");
            columns.Append(" and a.APPLICATION_ID=f.APPLICATION_ID and f.PLAN_CODE = a.PLAN_CODE )");
            columns.Append(" left outer join  GLAS_RELATION_SETUP_T g on G.ORG_ID =a.ORG_ID  and g.RELATION_CODE = a.RELATION_CODE ");
            columns.Append(" left outer join  GLAS_CLIENT_BUS_UNIT_T c  on c.org_id = a.org_id  and  c.BUS_UNIT_CODE = a.ITEM_BRANCH_ID AND c.CLIENT_CODE  = e.PPS_PARTY_CODE ");
            // The where text for alias a comes from GetOriginalWhereCondWithAlias instead of the
            // parameter-based helpers, and nothing is bound at execution.
            columns.Append(model.GetOriginalWhereCondWithAlias("a"));
            // ItemNo 0 means all items of the document; any other value narrows the result to that
            // one item.
            if(model.ItemNo!=0)
            {
                columns.Append(" and a.ITEM_NO=").Append(model.ItemNo);
            }
            columns.Append(" ORDER BY a.PERSONAL_ID, DECODE (RELATION_DESC,'Self',1, 'Spouse',2),a.AGE ");
            return DB.ExecuteQuery(columns.ToString());
        }

        /// <summary>
        /// Returns the group-health benefits an insured item holds under its plan, with
        /// contributions, limits and the family limit where one exists.
        /// </summary>
        public DataTable GetGHDocInsuredBenefits(DocumentHeaderModel model)
        {
            // Wakala fee is derived as gross minus net with both defaulted to 0. For example,
            // gross 1200 and net 1000 give 200, and gross 1200 with a null net gives 1200.
            StringBuilder columns = new StringBuilder("select distinct a.PLAN_CODE,a.GH_BENEFIT_CODE,NVL(B.COMMISSION_AMOUNT,0)AS COMMISSION_AMOUNT,c.BENEFIT_DESC,a.BENEFIT_LIMIT,a.BENEFIT_TYPE, a.BENEFIT_TYPE, b.BENEFIT_CODE,nvl(b.GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION, nvl(b.NET_CONTRIBUTION,0) as NET_CONTRIBUTION, (nvl(b.gross_contribution,0)-nvl(b.net_contribution,0)) as wakala_fee, b.ITEM_NO , d.FAM_BENEFIT_LIMIT");
            columns.Append(" from GHAS_DOC_BENEFIT_T a, GLAS_DOC_INSURED_BENEFIT_T b,  GLAS_BENEFIT_SETUP_T c ,GHAS_DOC_BENEFIT_FAM_LIMIT_T d , GLAS_DOC_INSURED_ITEMS_T i , GLAS_SUB_PROD_BENEFIT_MAP_T sp ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID  and a.BRANCH_ID = b.BRANCH_ID  and a.PRODUCT_CODE = b.PRODUCT_CODE  and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE " +
            " and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  and a.DOCUMENT_NO = b.DOCUMENT_NO  and a.RECORD_TYPE = b.RECORD_TYPE  and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  and a.ISSUE_COUNT = b.ISSUE_COUNT" +
            "  and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and a.APPLICATION_ID = b.APPLICATION_ID ");
            // The (+) marks make the family-limit table d optional. Benefits without a family
            // limit still appear, with FAM_BENEFIT_LIMIT null.
            columns.Append("and a.GH_BENEFIT_CODE = b.BENEFIT_CODE and b.BENEFIT_CODE = c.BENEFIT_CODE and b.ORG_ID = c.ORG_ID and a.PLAN_CODE = i.PLAN_CODE and d.PLAN_CODE (+)=i.PLAN_CODE and d.RELATION_CODE (+)=i.RELATION_CODE ");
            // The sub-product benefit map is joined only on org and benefit code, so each benefit
            // must be mapped somewhere. DISTINCT then removes the extra rows from several
            // mappings.
            columns.Append("and sp.org_id=c.org_id and sp.benefit_code=c.benefit_code ");
            columns.Append("and d.ORG_ID (+)=i.ORG_ID and d.PLAN_CODE (+)=a.PLAN_CODE AND d.GH_BENEFIT_CODE (+)=a.GH_BENEFIT_CODE AND d.ORG_ID (+)=a.ORG_ID ");

            // The key parameters come first because the where text built from them precedes the
            // placeholders appended below.
            List<OracleParameter> paramList = model.GetWhereParamsList;
            columns.Append(" and b.ITEM_NO=:B_ITEM_NO and i.PLAN_CODE=:I_PLAN_CODE ");
            paramList.Add(BindValue("B_ITEM_NO", model.ItemNo));
            paramList.Add(BindValue("I_PLAN_CODE", model.PlanCode));

            // Only benefits active in the setup under the model's AppId are listed.
            columns.Append(" and c.Application_id=:C_APPLICATION_ID and c.Active='Y' ");
            paramList.Add(BindValue("C_APPLICATION_ID", model.AppId));
            columns.Append(" order by a.BENEFIT_TYPE asc");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Returns each benefit an insured item holds on a document, with risk split figures and
        /// the excess beyond retention and quota share.
        /// </summary>
        public DataTable GetDocInsuredBenefits(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.BENEFIT_TYPE,b.QUOTA_SHARE_SA, b.RETENTION_CONTRIBUTION, b.RETENTION_SA, b.QUOTA_SHARE_CONTRIBUTION ");
            // Excess sum assured is sum assured minus retention minus quota share. For example,
            // 1,000,000 − 300,000 − 200,000 gives 500,000. None of the parts is defaulted, so a
            // null in any part makes the result null.
            columns.Append(" ,(b.SUM_ASSURED - b.RETENTION_SA -QUOTA_SHARE_SA) EXCESS_SA ");
            // Excess contribution is derived the same way from net contribution, with the same
            // null rule.
            columns.Append(" ,(b.NET_CONTRIBUTION - b.RETENTION_CONTRIBUTION - b.QUOTA_SHARE_CONTRIBUTION) EXCESS_CONTRIBUTION  ");
            // Benefit type 'B' is 'Basic' and every other type 'Rider'.
            columns.Append(" ,CASE a.BENEFIT_TYPE when 'B' then 'Basic' else 'Rider'  end BENEFIT_TYPE_DESC ");
            columns.Append(" ,b.BENEFIT_CODE, c.BENEFIT_DESC, b.SUM_ASSURED,b.BASIC_CONTRIBUTION, b.NET_RATE,b.GROSS_CONTRIBUTION, b.NET_CONTRIBUTION, b.GROSS_RATE ");
            columns.Append(" from GLAS_DOC_BENEFIT_T a, GLAS_DOC_INSURED_BENEFIT_T b, GLAS_BENEFIT_SETUP_T c, GLAS_SUB_PROD_BENEFIT_MAP_T d ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
            columns.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE and b.ORG_ID = c.ORG_ID ");
            columns.Append(" and a.Org_id = d.Org_id  and c.BENEFIT_CODE = d.BENEFIT_CODE ");
            // The model's key parameters lead the list, followed by the extra placeholders in the
            // order they are appended to the text.
            List<OracleParameter> paramList = model.GetWhereParamsList;
            columns.Append(" and d.Main_Product_Code =:D_MAIN_PRODUCT_CODE");
            paramList.Add(BindValue("D_MAIN_PRODUCT_CODE", model.MainProductCode));
            columns.Append(" and d.SUB_PRODUCT_CODE=:D_SUB_PRODUCT_CODE");
            paramList.Add(BindValue("D_SUB_PRODUCT_CODE", model.SubProductCode));

            columns.Append(" and b.ITEM_NO=:B_ITEM_NO ");
            paramList.Add(BindValue("B_ITEM_NO", model.ItemNo));

            columns.Append(" and c.APPLICATION_ID=:C_APPLICATION_ID ");
            paramList.Add(BindValue("C_APPLICATION_ID", model.AppId));
            // RECORD_TYPE on the insured-benefit row is filtered only when the model has one.
            // Otherwise rows of any record type that pass the key joins are returned.
            if (!string.IsNullOrEmpty(model.RecordType))
            {
                columns.Append(" and b.RECORD_TYPE=:B_RECORD_TYPE ");
                paramList.Add(BindValue("B_RECORD_TYPE", model.RecordType));
            }
            // Ordered by the product-level display order of the benefit mapping, not by benefit
            // code.
            columns.Append(" order by d.DISPLAY_ORDER asc");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Underwriting counterpart of GetDocInsuredBenefits: reads the underwriting benefit table
        /// and adds loading rates, loaded contributions, decision, effective date, observation and
        /// wakala fee.
        /// </summary>
        public DataTable GetDocInsuredBenefitsUW(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select  ");
            columns.Append(" a.BENEFIT_TYPE,b.QUOTA_SHARE_SA, b.RETENTION_CONTRIBUTION, b.RETENTION_SA, b.QUOTA_SHARE_CONTRIBUTION, " + DBSyntax.NVL + "(b.OBSERVATION,'') as OBSERVATION ");
            columns.Append(" ,(b.SUM_ASSURED - b.RETENTION_SA -QUOTA_SHARE_SA) EXCESS_SA ");
            // Excess contribution here subtracts retention and quota share from the total net
            // contribution, which includes underwriting loading, rather than from the plain net
            // contribution.
            columns.Append(" ,(b.TOTAL_NET_CONTRIBUTION - b.RETENTION_CONTRIBUTION - b.QUOTA_SHARE_CONTRIBUTION) EXCESS_CONTRIBUTION  ");
            columns.Append(" ,CASE a.BENEFIT_TYPE when 'B' then 'Basic' else 'Rider'  end BENEFIT_TYPE_DESC ");
            columns.Append(" ,b.BENEFIT_CODE, c.BENEFIT_DESC, b.SUM_ASSURED,b.BASIC_CONTRIBUTION, b.NET_RATE,b.GROSS_CONTRIBUTION, b.NET_CONTRIBUTION ");
            columns.Append(" ,b.GROSS_RATE, b.UW_LOADING_RATE,b.UW_LOADING_NET_RATE, b.UW_LOADING_NET_CONTRIBUTION, b.UW_LOADING_CONTRIBUTION, b.TOTAL_GROSS_CONTRIBUTION, b.TOTAL_NET_CONTRIBUTION ");
            columns.Append(" ,b.ITEM_NO, b.DECISION_CODE, to_char(b.EFFECTIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') EFFECTIVE_DATE,b.WAKALA_FEE ");
            columns.Append(" from GLAS_DOC_BENEFIT_T a, GLAS_DOC_INSURED_BENEFIT_UW_T b, GLAS_BENEFIT_SETUP_T c, GLAS_SUB_PROD_BENEFIT_MAP_T d ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
            columns.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE and b.ORG_ID = c.ORG_ID ");
            columns.Append(" and a.Org_id = d.Org_id  and c.BENEFIT_CODE = d.BENEFIT_CODE ");
            List<OracleParameter> paramList = model.GetWhereParamsList;
            columns.Append(" and d.Main_Product_Code =:D_MAIN_PRODUCT_CODE");
            paramList.Add(BindValue("D_MAIN_PRODUCT_CODE", model.MainProductCode));
            columns.Append(" and d.SUB_PRODUCT_CODE=:D_SUB_PRODUCT_CODE");
            paramList.Add(BindValue("D_SUB_PRODUCT_CODE", model.SubProductCode));
            columns.Append(" and b.ITEM_NO=:B_ITEM_NO ");
            paramList.Add(BindValue("B_ITEM_NO", model.ItemNo));
            columns.Append(" and c.APPLICATION_ID=:C_APPLICATION_ID ");
            // The benefit setup's application is bound from model.ApplicationId, where the
            // non-underwriting variant uses AppId.
            paramList.Add(BindValue("C_APPLICATION_ID", model.ApplicationId));
            columns.Append(" order by d.DISPLAY_ORDER asc");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Marks one benefit of one insured item as 'standard' with the given effective date. It
        /// runs on the caller's OracleCommand, so it joins whatever connection and transaction the
        /// caller set up, and nothing here commits.
        /// </summary>
        public void UpdateUWDocBenefit(DocumentHeaderModel model, OracleCommand command)
        {
            // The effective date string must follow DateFormats.DD_MM_YYYY or to_date raises an
            // error and the update fails.
            StringBuilder updateSql = new StringBuilder("update GLAS_DOC_INSURED_BENEFIT_UW_T " +
                                "set DECISION_CODE='standard',EFFECTIVE_DATE=to_date(:EFFECTIVE_DATE,'"+DateFormats.DD_MM_YYYY+"')");
            // The document key comes from GetWhereCond as text. Only effective date, item and
            // benefit are bound, in the order their placeholders appear.
            updateSql.Append(model.GetWhereCond + " and ITEM_NO=:ITEM_NO and BENEFIT_CODE=:BENEFIT_CODE");
            OracleParameter[] updateParams = new OracleParameter[] { BindValue("EFFECTIVE_DATE", model.EffectiveDate),
                                                        BindValue("ITEM_NO", model.ItemNo), BindValue("BENEFIT_CODE", model.BenefitCode) };
            DB.ExecuteDML(updateSql.ToString(), updateParams, command);
        }

        /// <summary>
        /// Returns the detail lines of one underwriting requirement for one item, with their setup
        /// description, status label, attachment and remarks.
        /// </summary>
        public DataTable GetDocMedicalRequirementsDetails(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select  ");
            columns.Append(" distinct a.BRANCH_ID, a.PRODUCT_CODE,a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO, a.RECORD_TYPE ");
            columns.Append(" ,a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, a.ITEM_NO, a.ORG_ID, a.UW_CODE, a.UW_STATUS ");
            // Status codes map to labels: PC partly completed, W waived, P pending, C complete.
            // Anything else gets no label.
            columns.Append(" ,case a.UW_STATUS  ");
            columns.Append(" when 'PC' then 'Patially Completed'  ");
            columns.Append(" when 'W' then 'Waive'  ");
            columns.Append(" when 'P' then 'Pending'  ");
            columns.Append(" when 'C' then 'Complete' else '' end SATUSDESC  ");
            columns.Append(" ," + DBSyntax.NVL + "(a.FILE_ATTACHED,'') FILE_ATTACHED, " + DBSyntax.NVL + "(a.REMARKS,'') REMARKS, b.DESCRIPTION, UW_DTL_CODE,b.SHORT_DESC ");
            columns.Append(" from GLAS_DOC_MED_DTL_CHLD_T a, GLAS_UNDWT_REQ_DTL_SETUP_T b ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and   a.ORG_ID = b.ORG_ID ");
            // The item and requirement code are bound after the key parameters, in text order.
            List<OracleParameter> paramList = model.GetWhereParamsList;
            columns.Append(" and a.UW_CODE = b.REQ_CODE  and a.UW_DTL_CODE = b.REQ_DTL_CODE and a.ITEM_NO=:A_ITEM_NO and a.UW_CODE = :A_UW_CODE");
            paramList.Add(BindValue("A_ITEM_NO", model.ItemNo));
            paramList.Add(BindValue("A_UW_CODE", model.UnderwritingCode));
            columns.Append(" order by a.UW_CODE");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Returns the underwriting requirements of one item with status labels, service provider
        /// and completion date, in display order.
        /// </summary>
        public DataTable GetDocMedicalRequirements(DocumentHeaderModel model)
        {
            // COMPLETION_DATE uses the fixed 'dd-Mon-YY' mask rather than a DateFormats constant.
            StringBuilder columns = new StringBuilder("select a.BRANCH_ID, a.ITEM_NO, a.PRODUCT_CODE,a.SUB_PRODUCT_CODE, to_char(COMPLETION_DATE, 'dd-Mon-YY') COMPLETION_DATE ");
            columns.Append(" ,a.TAKAFUL_TYPE,a.DOCUMENT_TYPE,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO ");
            columns.Append(" ,a.APPLICATION_ID, a.ITEM_NO, a.ORG_ID,   b.ACTIVE, b.DESCRIPTION , a.UW_CODE ");
            // The same UW_STATUS column feeds two labels. Y and N fill UW_STATUS, while PC, W, P
            // and C fill SATUSDESC. For example, 'P' gives SATUSDESC 'Pending' but UW_STATUS null.
            columns.Append(" ,case a.UW_STATUS  ");
            columns.Append(" when 'Y' then 'Pending'  ");
            columns.Append(" when 'N' then 'Completed' end UW_STATUS  ");
            columns.Append(" ,case a.UW_STATUS  ");
            columns.Append(" when 'PC' then 'Patially Completed'  ");
            columns.Append(" when 'W' then 'Waive'  ");
            columns.Append(" when 'P' then 'Pending'  ");
            columns.Append(" when 'C' then 'Complete' else '' end SATUSDESC  ");
            columns.Append(" ,c.SP_CODE as SERVICE_PROVIDER, c.SP_DESC as SERVICE_PROVIDER_DESC,a.DISPLAY_ORDER ");
            // The service provider is a left join, so requirements without a provider still
            // appear. The requirement setup is an inner join through the WHERE conditions.
            columns.Append(" from GLAS_DOC_MED_DTL_T a left outer join GLAS_SERVICE_PROVIDER_T c on (a.ORG_ID=c.ORG_ID and a.SERVICE_PROVIDER = c.SP_CODE), GLAS_UNDWT_REQ_SETUP_T b");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and  a.ORG_ID = b.ORG_ID and a.UW_CODE = b.REQ_CODE and a.APPLICATION_ID=b.APPLICATION_ID ");
            List<OracleParameter> paramList = model.GetWhereParamsList;
            columns.Append(" and a.ITEM_NO=:A_ITEM_NO ");
            paramList.Add(BindValue("A_ITEM_NO", model.ItemNo));
            // As with benefits, record type narrows the result only when the model supplies one.
            if (!string.IsNullOrEmpty(model.RecordType))
            {
                columns.Append(" and a.RECORD_TYPE=:A_RECORD_TYPE ");
                paramList.Add(BindValue("A_RECORD_TYPE", model.RecordType));
            }

            columns.Append(" order by a.DISPLAY_ORDER");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Returns the conditions attached to a document version with their descriptions, ordered
        /// by condition code.
        /// </summary>
        public DataTable GetDocCondtionMapping(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, b.CN_CODE, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            columns.Append(" ,c.CN_DESC");
            columns.Append(" from TK_DOC_HEADER_T a, GLAS_DOC_CONDITIONS_MAP_T b, TK_CONDITION_SETUP_T c ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and b.ORG_ID = c.ORG_ID ");
            columns.Append(" and b.CN_CODE = c.CN_CODE ");
            columns.Append(" order by b.CN_CODE");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the exclusions attached to a document version with their descriptions and
        /// default flags, ordered by exclusion code.
        /// </summary>
        public DataTable GetDocExclusionMapping(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, b.EX_CODE, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            columns.Append(" ,c.EX_DESC, b.DEFAULT_TAG");
            columns.Append(" from TK_DOC_HEADER_T a, GLAS_DOC_EXCULUSION_MAP_T b, TK_EXCLUSION_SETUP_T c ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and b.ORG_ID = c.ORG_ID ");
            columns.Append(" and b.EX_CODE = c.EX_CODE ");
            columns.Append(" order by b.EX_CODE");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the charges on a document version with rate and a formatted amount, ordered by
        /// charge code.
        /// </summary>
        public DataTable GetDocChargesMapping(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            // Rate defaults to 0. The amount becomes text with grouping and three decimals, so
            // 1234.5 shows as 1,234.500. A value too wide for the mask shows as '#' characters,
            // and callers get a string rather than a number.
            columns.Append(" ,b.CHARGE_CODE, c.CHARGE_DESC," + DBSyntax.NVL + "(b.CHARGE_RATE, 0) CHARGE_RATE,to_char(" + DBSyntax.NVL + "( b.CHARGES_AMOUNT, 0 ),'999,999,999.999') CHARGES_AMOUNT ");
            columns.Append(" from TK_DOC_HEADER_T a, GLAS_DOC_CHARGES_T b, TK_CHARGES_SETUP_T c ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and b.ORG_ID = c.ORG_ID ");
            columns.Append(" and b.CHARGE_CODE = c.CHARGE_CODE ");
            // The org is also added as a literal, on top of whatever the key where text holds for
            // it.
            columns.Append(" and  a.Org_id="+model.OrgId);

            columns.Append(" order by b.CHARGE_CODE");

            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the co-insurers of a document version with client name, share and amount,
        /// ordered by co-insurer code.
        /// </summary>
        public DataTable GetDocCoInsuranceMapping(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, b.COINSURER_TYPE ");
            columns.Append(" ,b.COINSURER_CODE, c.CLIENT_DESC,b.COINSURER_SHARE, b.COINSURER_AMOUNT ");
            columns.Append(" from TK_DOC_HEADER_T a, GLAS_DOC_COINSURER_T b, GLAS_CLIENT_SETUP_T c ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and b.ORG_ID = c.ORG_ID  and b.COINSURER_CODE = c.CLIENT_CODE ");
            columns.Append(" order by b.COINSURER_CODE");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the benefit configuration of a document version (rates, limits, treaty, age and
        /// sum-insured settings) with setup description and sum-insured basis description, in
        /// product display order.
        /// </summary>
        public DataTable GetDocBenefits(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select b.Q_NET_RATE, b.Q_GROSS_RATE, b.CLAIM_LOADING, b.CLAIM_DISCOUNT, a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE ");
            columns.Append(" ,a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            columns.Append(" ,b.BENEFIT_CODE, b.QUOTA_SHARE_LIMIT, b.TREATY_LIMIT, b.REINSURER_CODE, b.TREATY_CODE, b.TREATY_DETAIL_CODE ");
            columns.Append(" ,b.VOLUME_DISCOUNT, b.CLASS_WISE_LOADING, b.COMMISION_AMOUNT, b.EXPENSE_MARGIN_AMOUNT, b.NET_CONTRIBUTION, b.GROSS_CONTRIBUTION ");
            columns.Append(" ,b.RATE_BASED_ON, b.BASIC_BENEFIT_TAG, b.FCL_TAG, b.QUOTA_SHARE, b.COMPANY_RETENTION, b.COMMISSION_RATE ");
            columns.Append(" ,b.BENEFIT_CODE, c.BENEFIT_DESC, b.SUM_INSURED_BASIS, b.SALARY_FACTOR, b.FLAT_AMOUNT, b.PERCENT_OF_BASIC, b.SA_FROM, b.SA_TO ");
            columns.Append(" ,b.AGE_FROM, b.AGE_TO, b.AGE_FROM_RENEWAL, c.PAYMENT_BASIS, b.TREATY_TYPE, b.TREATY_DETAIL_CODE,b.LOADING_PERCENT ");
            columns.Append(" ,stdl.DESCRIPTION SUMINSUREDESC ,b.MONTHLY_MAX_AMOUNT,b.SI_PERCENT,b.MIN_AMOUNT,b.MAX_AMOUNT ");
            columns.Append(" ,b.FREE_COVER_LIMIT, b.NET_RATE, b.GROSS_RATE, b.BENEFIT_TYPE ");
            columns.Append(" ,case b.BENEFIT_TYPE when 'B' then 'BASIC' else 'RIDER' END BENEFIT_TYPE_DESC ");
            columns.Append(" ,a.PAYMENT_MODE, b.RATE_BASED_ON_BASIC_SA ");
            columns.Append(" from TK_DOC_HEADER_T a, GLAS_DOC_BENEFIT_T b, GLAS_BENEFIT_SETUP_T c , GLAS_SUB_PROD_BENEFIT_MAP_T d, ");
            // An inline view listing the 'SUM INSURED BASIS' parameter values of the org and
            // application. It is outer-joined further down, so benefits with an unknown basis keep
            // their row.
            columns.Append(" ( select det1.ABBREVIATION, det1.DESCRIPTION from GEN_PARAM_SETUPHD_T STH, GEN_PARAM_SETUP_DTL_T  det1        where  ");
            // A fresh list is used because the inline view's placeholders appear in the text
            // before the key where text.
            List<OracleParameter> paramList = new List<OracleParameter>();
            columns.Append(" STH.ORG_ID = :STH_ORG_ID  ");
            // OrgId is bound as a string here, leaving the conversion to Oracle.
            paramList.Add(BindValue("STH_ORG_ID", model.OrgId.ToString()));
            columns.Append(" and STH.APPLICATION_ID = :STH_APPLICATION_ID  ");
            paramList.Add(BindValue("STH_APPLICATION_ID", model.ApplicationId));
            columns.Append(" AND STH.SETUP_NAME = 'SUM INSURED BASIS' and det1.Org_Id = STH.ORG_ID  ");
            columns.Append(" and DET1.APPLICATION_ID = STH.APPLICATION_ID and det1.SETUP_ID = STH.SETUP_ID ) stdl");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and b.Org_id = c.Org_id ");
            columns.Append(" and b.APPLICATION_ID = c.APPLICATION_ID ");
            columns.Append(" and b.BENEFIT_CODE = c.BENEFIT_CODE ");
            // The (+) keeps benefits whose basis has no parameter row; SUMINSUREDESC is then null.
            columns.Append(" and stdl.ABBREVIATION (+)= b.SUM_INSURED_BASIS");
            columns.Append(" and a.Org_id = d.Org_id  and c.BENEFIT_CODE = d.BENEFIT_CODE ");
            // The key parameters are added only now, after the inline view's two, matching their
            // order in the statement.
            paramList.AddRange(model.GetWhereParams);
            columns.Append(" and d.Main_Product_Code =:D_MAIN_PRODUCT_CODE");
            paramList.Add(BindValue("D_MAIN_PRODUCT_CODE", model.MainProductCode));
            columns.Append(" and d.SUB_PRODUCT_CODE=:D_SUB_PRODUCT_CODE");
            paramList.Add(BindValue("D_SUB_PRODUCT_CODE", model.SubProductCode));
            columns.Append(" order by d.DISPLAY_ORDER  ASC");
            return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }

        /// <summary>
        /// Returns the pool benefits of a document version with benefit descriptions, matched on
        /// org, benefit and application.
        /// </summary>
        public DataTable GetPoolBenefitCustomQuery(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.*, b.BENEFIT_DESC from GHAS_DOC_POOL_BEN_T a inner join GLAS_BENEFIT_SETUP_T b  " +
                            "on a.org_id=b.org_id and a.benefit_code=b.benefit_code and a.application_id=b.application_id  ");
            columns.Append(model.GetWhereCondWithAlias("a",false));
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }

        /// <summary>
        /// Returns the age-band rates of each benefit on a document version, ordered by benefit
        /// type.
        /// </summary>
        public DataTable GetDocBenefitsAges(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.ORG_ID, a.BRANCH_ID, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            columns.Append(" ,a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID ");
            columns.Append(" ,a.BENEFIT_CODE, GENDER, b.AGE_TO, b.AGE_FROM, b.RATE, b.FLAT_AMOUNT, b.ACTIVE, MORTALITY_RATE, b.RATE_CODE ");
            // Gender codes M and F get full words; any other value, including null, shows 'NOT
            // SPECIFIED'.
            columns.Append(" ,case GENDER When 'M' then 'MALE' When 'F' then 'FEMALE' else 'NOT SPECIFIED' End GENDERDESC  ");
            columns.Append(" from  GLAS_DOC_BENEFIT_T a, GLAS_DOC_BENEFIT_RATES_T b");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.BRANCH_ID = b.BRANCH_ID ");
            columns.Append(" and a.PRODUCT_CODE = b.PRODUCT_CODE ");
            columns.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            columns.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE ");
            columns.Append(" and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE ");
            columns.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO ");
            columns.Append(" and a.RECORD_TYPE = b.RECORD_TYPE ");
            columns.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR ");
            columns.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT ");
            columns.Append(" and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO ");
            columns.Append(" and a.APPLICATION_ID = b.APPLICATION_ID ");
            columns.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE ");
            columns.Append(" order by BENEFIT_TYPE  ASC");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }


        /// <summary>
        /// Returns the override agents of a document (commission type 'O') with agent name and
        /// rate, where a null rate shows as 0.
        /// </summary>
        public DataTable GetDocCommissionsOverRides(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select b.AGENT_NAME, " + DBSyntax.NVL + "(a.COMMISSION_RATE,0) COMMISSION_RATE , a.AGENT_CODE , a.AGENCY_TYPE from GLAS_DOC_AGENT_T a, AM_AGENT_T b ");

            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID and a.AGENT_CODE = b.AGENT_ID ");
            // This filter and the one in GetDocCommissions split the agent rows in two: type 'O'
            // lands here, and every other type, including null, lands there.
            columns.Append(" and COMMISION_TYPE in ('O')");
            columns.Append(" order by  a.AGENCY_TYPE ");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Returns the ordinary commission agents of a document with rate and amount, ordered by
        /// agent code.
        /// </summary>
        public DataTable GetDocCommissions(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select b.AGENT_NAME, " + DBSyntax.NVL + "(a.COMMISSION_RATE,0) COMMISSION_RATE , COMMISSION_AMOUNT, a.AGENT_CODE  , a.AGENCY_TYPE   from GLAS_DOC_AGENT_T a, AM_AGENT_T b ");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID and a.AGENT_CODE = b.AGENT_ID ");
            // A null commission type is treated as 'C', so untyped agents count as ordinary
            // commission.
            columns.Append(" and " + DBSyntax.NVL + "(COMMISION_TYPE,'C') <> 'O' ");
            columns.Append(" order by  a.Agent_Code");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Returns expense margins of a document with percent and formatted amount, using the same
        /// text mask and overflow rule as charges.
        /// </summary>
        public DataTable GetDocExpenseMargin(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select " + DBSyntax.NVL + "(a.LOADING_PERCENT,0) LOADING_PERCENT , to_char(" + DBSyntax.NVL + "(a.LOADING_AMOUNT, 0),'999,999,999.999') LOADING_AMOUNT, MARGIN_DESC, b.MARGIN_CODE ");
            columns.Append(" from GLAS_DOC_EXPENSE_MARGIN_T a, GLAS_EXPENSE_MARGIN_SETUP_T b");
            columns.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a"));
            columns.Append(" and a.ORG_ID = b.ORG_ID ");
            columns.Append(" and a.MARGIN_CODE = b.MARGIN_CODE");
            columns.Append(" order by b.MARGIN_CODE");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Returns the header totals of a document version together with the approved sum assured
        /// summed over its insured items.
        /// </summary>
        public DataTable GetDocSummary(DocumentHeaderModel model)
        {
            // Key equality between the item table ib and header ii, used inside the correlated
            // subquery so the sum covers only items of this exact version.
            string subInner= "ib.ORG_ID = ii.ORG_ID and ib.BRANCH_ID = ii.BRANCH_ID and ib.PRODUCT_CODE = ii.PRODUCT_CODE and ib.SUB_PRODUCT_CODE = ii.SUB_PRODUCT_CODE and ib.TAKAFUL_TYPE = ii.TAKAFUL_TYPE and ib.DOCUMENT_TYPE = ii.DOCUMENT_TYPE and ib.DOCUMENT_NO = ii.DOCUMENT_NO and ib.RECORD_TYPE = ii.RECORD_TYPE " +
                " and ib.DOCUMENT_YEAR = ii.DOCUMENT_YEAR and ib.ENDORSEMENT_NO = ii.ENDORSEMENT_NO and ib.APPLICATION_ID = ii.APPLICATION_ID and ib.ISSUE_COUNT = ii.ISSUE_COUNT  ";
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T ii");
            StringBuilder columns = new StringBuilder(" NET_CONTRIBUTION,  " + DBSyntax.NVL + "(GROSS_CONTRIBUTION,0) GROSS_CONTRIBUTION, GDH_SUM_INSURED SUM_INSURED, RETAKAFUL_CONTRIBUTION QUOTA_SHARE_CONTRIBUTION,RETAKAFUL_SA QUOTA_SHARE_SA ");
            // NVL is applied inside SUM. For approved values of 100, null and 50 the total is 150.
            // A document with no items gives NULL, because SUM over no rows is null.
            columns.Append(", (SELECT  sum("+ DBSyntax.NVL + "(approved_sa,0)) from GLAS_DOC_INSURED_ITEMS_T ib where ").Append(subInner).Append(") APPROVED_SA");
            string whe = DB.GetWhereFromParamWithAlias(model.GetWhereParams, "ii");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, model.GetWhereParams);
        }

        /// <summary>
        /// Returns distinct master references for one org, application, branch, document type and
        /// takaful type, newest reference first.
        /// </summary>
        public DataTable GetMasterRef(CommonParamsDataModel model)
        {
            StringBuilder frm = new StringBuilder("TK_DOC_HEADER_T a");
            StringBuilder whe = new StringBuilder(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID='" + model.AppId + "' and a.BRANCH_ID='" + model.BranchId + "' and a.DOCUMENT_TYPE=:DOCUMENT_TYPE ");
            whe.Append(" and a.TAKAFUL_TYPE=:TAKAFUL_TYPE  ");
            // A client code or main product code of 0 means no filter on that column. Any other
            // value is inlined.
            if (model.ClientCode != 0) whe.Append(" and a.PPS_PARTY_CODE='" + model.ClientCode + "' ");
            if (model.MainProductCode != 0) whe.Append(" and a.PRODUCT_CODE='" + model.MainProductCode + "' ");
            whe.Append(" ORDER BY a.MASTER_REF_NO DESC");
            StringBuilder columns = new StringBuilder("distinct a.MASTER_REF_NO");
            string stSQl = "select " + columns + " from " + frm + " " + whe;
            return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("DOCUMENT_TYPE", model.DocType), BindValue("TAKAFUL_TYPE", model.TakafulType));
        }



        /// <summary>
        /// Returns treaty setups for a treaty type. The source depends on whether the document is
        /// posted: a posted document gets the treaties recorded on its benefits, an unposted one
        /// gets the treaties currently in force.
        /// </summary>
        public DataTable GetTreaty(DocumentHeaderModel model, string BenefitCode, string TreatyType)
        {
                // The incoming model is replaced by a fresh load keyed on org, branch and RefNo.
                // Every other field the caller set is ignored, and IsPosted is taken from the
                // reload.
                model = new InsuredItemsUploadService().GetDocObj(model.OrgId, model.BranchId, model.RefNo);
                if (model.IsPosted)
                {
                    List<OracleParameter> paramList = new List<OracleParameter>();
                    StringBuilder frm = new StringBuilder("GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c, GLAS_DOC_BENEFIT_T d ");
                    // The posted branch ties treaty detail rows to the document's own benefit rows
                    // (alias d), so only treaties used by this document appear.
                    StringBuilder whe = new StringBuilder(model.GetWhereCondWithAlias("d",false));
                    whe.Append(" and a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID ");
                    // Treaty codes are stored as parameter abbreviations, so the numeric code is
                    // compared after to_char.
                    whe.Append(" and a.ORG_ID = c.ORG_ID AND a.APPLICATION_ID = c.APPLICATION_ID and b.ABBREVIATION = to_char(c.TREATY_CODE) ");
                    whe.Append(" and c.Org_id = d.ORG_ID and c.TREATY_DETAIL_CODE = d.TREATY_DETAIL_CODE ");
                    whe.Append(" and a.ORG_ID=:ORG_ID and c.TREATY_TYPE=:TREATY_TYPE ");
                    paramList.Add(new OracleParameter("ORG_ID", model.OrgId));
                    paramList.Add(BindValue("TREATY_TYPE", TreatyType));
                    whe.Append(" and a.SETUP_NAME='TREATY SETUP' ");
                    whe.Append(" and c.APPLICATION_ID = " + model.AppId);


                // BenefitCode narrows the posted branch only. The unposted branch below never
                // reads it.
                if (!string.IsNullOrEmpty(BenefitCode))
                {
                    whe.Append(" AND d.BENEFIT_CODE=:BENEFIT_CODE");
                    paramList.Add(BindValue("BENEFIT_CODE", BenefitCode));
                }
                    StringBuilder columns = new StringBuilder(
                                " c.ORG_ID, c.TREATY_CODE,c.DESCRIPTION TREATYDETAILDESCRIPTION, c.TREATY_DETAIL_CODE, c.AGE_BASIS,  ");
                    columns.Append(" to_char(EFFECTIVE_START_DATE,'"+DateFormats.DD_MM_YYYY+"') EFFECTIVE_DATE");
                columns.Append(" ,b.ABBREVIATION,b.DESCRIPTION");

                    string stSQl = "select " + columns + " from " + frm + " " + whe;
                    // The ORG_ID, TREATY_TYPE and optional BENEFIT_CODE parameters are bound; the
                    // key where text, the application id and the setup name are inline.
                    return DB.ExecuteQuery(stSQl, paramList.ToArray());
                }
                else
                {
                    // The unposted branch looks only at the treaty setup, without any document
                    // benefit rows.
                    StringBuilder frm = new StringBuilder("GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c");
                    StringBuilder whe = new StringBuilder(" where a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID  ");
                    whe.Append(" and b.ABBREVIATION = to_char(c.TREATY_CODE) ");
                    whe.Append(" and a.ORG_ID=:ORG_ID and a.ORG_ID = c.ORG_ID AND a.APPLICATION_ID = c.APPLICATION_ID and c.TREATY_TYPE=:TREATY_TYPE ");
                    whe.Append(" and a.SETUP_NAME='TREATY SETUP'");
                    // A treaty is current when it has no end date, or its end is after now and its
                    // start is not after now. An open-ended treaty is included whatever its start
                    // date.
                    whe.Append(" and ( EFFECTIVE_END_DATE is null OR (EFFECTIVE_END_DATE > " + DBSyntax.GetSysdateSyntax() + " and Effective_Start_Date <= " + DBSyntax.GetSysdateSyntax() + ")");
                whe.Append(" ) and c.APPLICATION_ID = " + model.AppId);
                StringBuilder columns = new StringBuilder(
                        " c.ORG_ID, c.TREATY_CODE,c.DESCRIPTION TREATYDETAILDESCRIPTION, c.TREATY_DETAIL_CODE, c.AGE_BASIS,  ");
                    columns.Append(" to_char(EFFECTIVE_START_DATE,'"+DateFormats.DD_MM_YYYY+"') EFFECTIVE_DATE");
                columns.Append(" ,b.ABBREVIATION,b.DESCRIPTION");

                    string stSQl = "select " + columns + " from " + frm + " " + whe;
                    return DB.ExecuteQuery(stSQl, new OracleParameter("ORG_ID", model.OrgId), BindValue("TREATY_TYPE", TreatyType));
                }
        }

        /// <summary>
        /// Returns underwriting requirement codes for the org and application. When adding rather
        /// than updating, codes already recorded for the item are removed so they cannot be picked
        /// twice.
        /// </summary>
        public DataTable GetUWHeaderItems(DocumentHeaderModel model, string ItemNo, Boolean UpdateMode)
        {
            StringBuilder columns = new StringBuilder("select REQ_CODE  , DESCRIPTION " );
                columns.Append(" from GLAS_UNDWT_REQ_SETUP_T b " );

                columns.Append(" where  b.org_id ="+model.OrgId);
               
                    columns.Append("  and b.APPLICATION_ID = "+model.AppId);
                List<OracleParameter> paramList = new List<OracleParameter>();
                // UpdateMode true skips the exclusion and lists every requirement code.
                if (UpdateMode==false)
                {
                    // The key parameters go in first because the subquery's where text is built
                    // from them and precedes :A_ITEM_NO.
                    paramList.AddRange(model.GetWhereParamsList);
                    columns.Append(" AND   REQ_CODE NOT IN (  SELECT UW_CODE from GLAS_DOC_MED_DTL_T a " + DB.GetWhereFromParamWithAlias(paramList.ToArray(), "a") 
                        +" and a.ITEM_NO = :A_ITEM_NO) ");
                    paramList.Add(BindValue("A_ITEM_NO", ItemNo));
                }
                return DB.ExecuteQuery(columns.ToString(), paramList.ToArray());
        }
        /// <summary>
        /// Returns the monthly periods of a document with start and end dates in two formats and a
        /// status label. STATUS 'O' is OPEN, 'C' CLOSE, and anything else, including null, NOT
        /// STARTED.
        /// </summary>
        public DataTable CustomQueryForPolicyMonths(DocumentHeaderModel model)
        {

            StringBuilder columns = new StringBuilder("select a.ORG_ID,a.branch_id,a.product_code,a.sub_product_code,a.takaful_type,a.document_type,a.document_no,a.record_type,a.document_year,a.issue_count,a.endorsement_no,a.application_id,a.month_id,to_char(a.MONTH_START,'" + DateFormats.DD_MM_YYYY + "') MONTH_START,to_char(a.MONTH_END,'" + DateFormats.DD_MM_YYYY + "') MONTH_END,a.status,a.creation_date,a.created_by,a.last_update_date,a.last_updated_by,case a.STATUS WHEN 'O' THEN 'OPEN' WHEN 'C' THEN 'CLOSE' ELSE 'NOT STARTED' END AS STATUS_DISP,to_char(a.MONTH_START, 'DD-Mon-YY') MONTH_START_DISPLAY,to_char(a.MONTH_END, 'DD-Mon-YY') MONTH_END_DISPLAY ");
            columns.Append(" from TK_DOC_HEADER_MONTH_T a ");
            columns.Append(model.GetWhereCond);
            columns.Append(" order by a.MONTH_ID");
            return DB.ExecuteQuery(columns.ToString(),model.GetWhereParams);
        }
        /// <summary>
        /// Replaces a document plan-benefit's age limits with the ones defined on the product. The
        /// delete, the read of the product rows and every insert all use the one command handed in
        /// by TransactionHandler.
        /// </summary>
        public void CopyBenefitMaxAgeFromProduct(DocumentHeaderModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                // The document key plus plan and benefit codes identify the rows to delete, and
                // the same parameters later fill the key columns of each insert.
                List<OracleParameter> paramsList = model.GetWhereParamsList;
                paramsList.Add(new OracleParameter("PLAN_CODE", model.PlanCode));
                paramsList.Add(new OracleParameter("GH_BENEFIT_CODE", model.GHBenefitCode));
                // Existing limits are removed first, so repeated calls leave one copy. If the
                // product has no rows, the benefit is left with none.
                DB.DeleteRecord("GHAS_DOC_BEN_AGE_LIMIT_T", paramsList.ToArray(), command);
                StringBuilder selectStr = new StringBuilder(" SELECT * FROM SUB_PROD_BEN_AGE_LIMIT_T WHERE ORG_ID=:ORG_ID AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE");
                selectStr.Append(" AND APPLICATION_ID=:APPLICATION_ID AND BENEFIT_CODE=:GH_BENEFIT_CODE");
                OracleParameter[] oracleParams = new OracleParameter[] { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                                        new OracleParameter("SUB_PRODUCT_CODE",model.SubProductCode), new OracleParameter("APPLICATION_ID", model.ApplicationId),
                                                        new OracleParameter("GH_BENEFIT_CODE",model.GHBenefitCode)};
                // Read through the same command, so the lookup runs inside the same transaction as
                // the delete and inserts.
                DataTable dt = DB.ExecuteQuery(selectStr.ToString(), oracleParams, command);
                // Detail codes restart at 1 on every call. For three product rows the inserts get
                // DETAIL_CODE 1, 2 and 3.
                int k = 1;
                if (dt.Rows.Count > 0)
                {
                    List<OracleParameter> parameters = new List<OracleParameter>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A new list is built per row so each insert gets the key parameters plus
                        // only its own row values, not values left over from earlier rows.
                        parameters = new List<OracleParameter>();
                        foreach (OracleParameter parameter in paramsList)
                        {
                            parameters.Add(parameter);
                        }
                        parameters.Add(new OracleParameter("DETAIL_CODE", k++));
                        parameters.Add(new OracleParameter("RELATION", dr["RELATION"].ToString()));
                        parameters.Add(new OracleParameter("MAX_AGE", dr["MAX_AGE"].ToString()));
                        parameters.Add(new OracleParameter("MIN_AGE", dr["MIN_AGE"].ToString()));
                        // Reads the user name from HttpContext.Current, so this must run while an
                        // HTTP request is being served.
                        parameters.Add(new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name));
                        parameters.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject()));
                        selectStr = new StringBuilder("INSERT INTO GHAS_DOC_BEN_AGE_LIMIT_T(ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                        selectStr.Append(" ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,PLAN_CODE,GH_BENEFIT_CODE,DETAIL_CODE,RELATION,MAX_AGE,MIN_AGE,CREATED_BY,CREATION_DATE) ");
                        selectStr.Append(" VALUES( :ORG_ID,:BRANCH_ID,:PRODUCT_CODE,:SUB_PRODUCT_CODE,:TAKAFUL_TYPE,:DOCUMENT_TYPE,:DOCUMENT_NO,:RECORD_TYPE,:DOCUMENT_YEAR,");
                        selectStr.Append(" :ISSUE_COUNT,:ENDORSEMENT_NO,:APPLICATION_ID,:PLAN_CODE,:GH_BENEFIT_CODE,:DETAIL_CODE,:RELATION,:MAX_AGE,:MIN_AGE,:CREATED_BY,:CREATION_DATE)");
                        DB.ExecuteDML(selectStr.ToString(), parameters.ToArray(), command);
                    }
                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }
        /// <summary>
        /// Returns branch-wise discount rows with business unit descriptions, ordered by branch
        /// code. Units are matched only on code, so the same code under several clients yields
        /// several rows.
        /// </summary>
        public DataTable SetCustomQueryForBranchWiseDiscount(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select a.*,b.BUS_UNIT_DESC ");
            columns.Append(" from BRANCH_WISE_DISCOUNT_T a inner join GLAS_CLIENT_BUS_UNIT_T b on a.branch_code=b.BUS_UNIT_CODE ");
            columns.Append(model.GetWhereCondWithAlias("a",false));
            columns.Append(" order by a.branch_code");
            return DB.ExecuteQuery(columns.ToString(), model.GetWhereParams);
        }
        /// <summary>
        /// Totals commission, gross, net and wakala fee per plan over the insured items of a
        /// document. SUM skips nulls, so contributions of 100, null and 50 total 150.
        /// </summary>
        public DataTable GetPlanWiseContributions(DocumentHeaderModel model)
        {
            StringBuilder columns = new StringBuilder("select p.plan_description,p.plan_code,sum(a.commission_amount)as TOTAL_COMMISSION_AMOUNT,SUM(a.gross_contribution) TOTAL_GROSS_CONTRIBUTION,SUM(a.net_contribution)   TOTAL_NET_CONTRIBUTION,sum(wakala_fee) TOTAL_WAKALA_FEE from GLAS_DOC_INSURED_items_T a join ghas_doc_plans_t p on  a.org_id = p.org_id AND a.branch_id = p.branch_id AND a.product_code = p.product_code AND a.sub_product_code = p.sub_product_code AND a.takaful_type = p.takaful_type AND a.document_type = p.document_type AND a.document_no = p.document_no AND a.record_type = p.record_type AND a.document_year = p.document_year AND a.issue_count = p.issue_count AND a.endorsement_no = p.endorsement_no AND a.application_id = p.application_id AND a.plan_code = p.plan_code ");
            columns.Append(model.GetWhereCondWithAlias("a",false));
            columns.Append(" group by p.plan_description,p.plan_code");
            return DB.ExecuteQuery(columns.ToString());
        }

        /// <summary>
        /// Returns the approval history rows of a document with an action label. The where text
        /// comes from GetWhereCond and nothing is bound.
        /// </summary>
        public DataTable GetApproveHistoryData(DocumentHeaderModel model)
        {
            // 'A' is labelled 'Approved'. 'R' and every other value, including null, are labelled
            // 'REJECTED'.
            StringBuilder columns = new StringBuilder("SERIAL_NO, COMMENTS,case when ACTION='A' then 'Approved' when ACTION='R' THEN 'REJECTED' ELSE 'REJECTED' END AS ACTION,ACTION_TYPE, APPROVER, ACTION_DATE, CREATED_BY ,CREATION_DATE");
            StringBuilder frm = new StringBuilder(" GLAS_DOC_APPROVAL_HISTORY_T a");
            StringBuilder whe = new StringBuilder(" " + DB.GetWhereFromParam(model.GetWhereParams) + "");
            string stSQl = "select " + columns + " from " + frm + model.GetWhereCond ;
            return DB.ExecuteQuery(stSQl);
        }

        #endregion
    }
}
