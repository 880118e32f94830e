/*
 * Builds Oracle SQL text for claim screens: a searchable claim list, matching policy documents,
 * and one claim's required documents, attachments, committee decisions, internal audits, benefits
 * and retakaful shares. It also reads a benefit's claim amount and updates a retakaful claim
 * amount. Each method concatenates its filters into the SQL, running text values through
 * EscapeSqlLiteral, and hands the result to DB.ExecuteQuery. The one exception is the update,
 * which goes through DB.ExecuteDML. CustomQueryForBenefit also calls claimUtilityService once per
 * benefit row and writes the break-up amounts back into the rows it returns.
 */
using System;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using System.Data;
using FenleRex.WelneLix.Models.Claim;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. AB'C
        /// becomes AB''C. A null value returns null, and concatenating null gives an empty string,
        /// so a missing filter becomes the literal '' rather than being dropped.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per claim intimation matching the model's filters, with its benefit
        /// count and display text for its dates. Org, branch, sub product and application are
        /// always required; the other filters apply only when set.
        /// </summary>
        public DataTable GetClaimProcessingLookUp(ClaimModel model)
        {
            // ROW_NUMBER is computed over the grouped rows, numbering claims newest year first and
            // then highest claim number first. For example, claim 5 of year 2 gets a lower SR_NO
            // than claim 9 of year 1.
            var query = new StringBuilder("SELECT  ");

            query.Append(" DISTINCT " );
            query.Append(" row_number() " );
            query.Append(" over (order by " );
            query.Append(" a.claim_year desc,a.claim_no desc) as SR_NO");
            query.Append(" , A.INSURED_NAME_REPORTED");
            // COUNT skips nulls, so a claim with no matching benefit row reports 0 rather than 1
            // from the left join's null row.
            query.Append(" ,COUNT(BEN.BENEFIT_CODE) as BENEFIT_COUNT");
            query.Append(" ,a.reporting_time");
            // The two name parts are joined with no separator. Oracle's || treats a null part as
            // empty, so a missing last name still yields the first name.
            query.Append(" ,(I.FIRST_NAME || I.LAST_NAME) INSURED_PERSON");
            query.Append(" ,a.EMPLOYEE_ID,cl.CLIENT_DESC,a.CLAIM_TYPE,a.CLAIM_PAYMENT_TYPE,a.CLAIM_POOL,a.CLAIM_YEAR,a.EVENT_COUNTRY,a.EVENT_STATE");
            query.Append(" , a.ORG_ID,a.BRANCH_ID,DH.PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.CLAIM_NO,a.CLAIM_REQUEST_NO,a.APPLICATION_ID,a.CLAIM_STATUS,a.TOTAL_DAYS,");
            query.Append(" a.REPORTED_CNIC, a.PROXIMATE_CAUSE,a.district,a.REPORTED_MOB_NM,a.REPORTED_RELATION,dh.TAKAFUL_TYPE,dh.RECORD_TYPE" );
            query.Append(" ,dh.DOCUMENT_TYPE,dh.DOCUMENT_NO,dh.DOCUMENT_YEAR,dh.ISSUE_COUNT,dh.ENDORSEMENT_NO,a.REPORTED_EMAIL,a.INSURED_ADDRESS,a.EVENT_PLACE" );
            // Each date is turned into text with DateFormats.DD_MM_YYYY. Several dates also get a
            // *_DISPLAY column in DD_MON_YYYY_DASH, so callers receive both a plain value and a
            // display value.
            query.Append(" ,TO_CHAR (a.ISSUE_DATE, '" + DateFormats.DD_MM_YYYY + "') ISSUE_DATE");
            query.Append(" ,TO_CHAR (a.ADMISSION_DATE, '" + DateFormats.DD_MM_YYYY + "') ADMISSION_DATE");
            query.Append(" ,TO_CHAR (a.LAST_SALARY_PAID_DATE, '" + DateFormats.DD_MM_YYYY + "') LAST_SALARY_PAID_DATE");
            query.Append(" ,TO_CHAR (a.LAST_ACTIVE_AT_WORK_DATE, '" + DateFormats.DD_MM_YYYY + "') LAST_ACTIVE_AT_WORK_DATE");
            query.Append(" ,TO_CHAR (a.DISCHARGE_DATE, '" + DateFormats.DD_MM_YYYY + "') DISCHARGE_DATE, a.CAUSE_DETAIL");
            query.Append(" ,TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') CREATION_DATE_DISPLAY,");
            query.Append(" a.CLAIM_REFERENCE_NO,a.REPORTED_BY,A.FAX_NO,a.POLICY_HOLDER,(c.DESCRIPTION) C_STATUS");
            query.Append(" ,TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MM_YYYY + "') REPORTING_DATE");
            query.Append(" ,TO_CHAR (REPORTING_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') REPORTING_DATE_DISPLAY");
            query.Append(" ,TO_CHAR (EVENT_DATE, '" + DateFormats.DD_MM_YYYY + "') EVENT_DATE");
            query.Append(" ,TO_CHAR (EVENT_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EVENT_DATE_DISPLAY");
            query.Append(" ,TO_CHAR (a.CREATION_DATE, '" + DateFormats.DD_MM_YYYY + "') CREATION_DATE");
            query.Append(" ,TO_CHAR (a.RE_OPEN_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') RE_OPEN_DATE_DISPLAY");
            query.Append(" ,TO_CHAR (a.RE_OPEN_DATE, '" + DateFormats.DD_MM_YYYY + "') RE_OPEN_DATE");
            query.Append(" ,a.ENDORSEMENT_NO,a.POLICY_NO, a.LOSS_TYPE,a.INSURED_ID,a.LOSS_NATURE,a.CAUSE_OF_LOSS,a.REMARKS,a.CREATED_BY,a.HOSPITAL_TYPE");
            query.Append(" ,a.PANEL_HOSPITAL,a.NON_PANEL_HOSPITAL ");
            query.Append(" FROM TK_CLAIM_INTIMATION_T a  ");
            // Client description comes from the setup row whose client_code equals the claim's
            // POLICY_HOLDER. The left join keeps claims without a client row.
            query.Append(" left join GLAS_CLIENT_SETUP_T cl on a.org_id=cl.org_id and a.POLICY_HOLDER=cl.client_code  ");
            // The status description takes two steps. b picks the CLAIM_STATUS setup header for
            // the org and application, then c picks the detail row whose ABBREVIATION equals the
            // claim's status code, which yields C_STATUS.
            query.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T b ON b.ORG_ID = a.ORG_ID AND b.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_NAME = 'CLAIM_STATUS'");
            query.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T c ON  c.ORG_ID = a.ORG_ID AND c.APPLICATION_ID = a.APPLICATION_ID AND b.SETUP_ID = c.SETUP_ID AND c.ABBREVIATION = A.CLAIM_STATUS");
            // Finds the policy document header in force at the event. For endorsement 0 the record
            // type must be 'O', otherwise 'P'. The event date, truncated to the day, must fall
            // inclusively between the commencement and expiry dates.
            query.Append(" left JOIN TK_DOC_HEADER_T dh ON dh.ORG_ID = a.ORG_ID AND dh.BRANCH_ID = a.BRANCH_ID AND dh.master_ref_no = a.policy_no AND dh.endorsement_no = a.endorsement_no AND dh.record_type= case dh.endorsement_no when  0 then 'O' else 'P' end  and trunc(A.EVENT_DATE) between trunc(dh.gdh_comm_date) and trunc(dh.gdh_expiry_date)  ");
            // The insured item must match the header on every document key column and have ITEM_NO
            // equal to the claim's INSURED_ID. This is where I.FIRST_NAME and I.LAST_NAME come
            // from.
            query.Append(" LEFT OUTER JOIN GLAS_DOC_INSURED_ITEMS_T i ON (i.ORG_ID = dh.ORG_ID AND i.BRANCH_ID = dh.BRANCH_ID AND i.product_code = dh.product_code AND i.sub_product_code = dh.sub_product_code");
            query.Append(" AND i.takaful_type = dh.takaful_type AND i.document_type = dh.document_type AND i.record_type = dh.record_type AND i.document_no = dh.document_no ");
            query.Append(" AND i.document_year = dh.document_year AND i.issue_count = dh.issue_count AND i.endorsement_no = dh.endorsement_no AND i.application_id = dh.application_id");
            query.Append(" AND i.ITEM_NO = a.INSURED_ID)");
            // Benefit rows with status C or D are excluded in the join itself, so they do not add
            // to BENEFIT_COUNT.
            query.Append(" LEFT OUTER JOIN tk_claim_benefits_t BEN ON (A.ORG_ID=BEN.ORG_ID AND A.BRANCH_ID=BEN.BRANCH_ID AND A.CLAIM_YEAR=BEN.CLAIM_YEAR AND ");
            query.Append(" A.CLAIM_NO=BEN.CLAIM_NO AND A.SUB_PRODUCT_CODE=BEN.SUB_PRODUCT_CODE AND A.APPLICATION_ID=BEN.APPLICATION_ID AND BEN.CLAIM_BENEFIT_STATUS NOT IN ('C','D')) ");
            query.Append(" where ");
            query.Append(" a.ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" and a.BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "' ");
            query.Append(" and a.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            query.Append(" and a.APPLICATION_ID ='" + EscapeSqlLiteral(model.AppId) + "'");
            // The claim number filter is compared with CLAIM_REFERENCE_NO, not CLAIM_NO, and is
            // added only for a non-empty value.
            if (!string.IsNullOrEmpty(model.ClaimNo))
            {
                query.Append(" and a.CLAIM_REFERENCE_NO='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            }
            if (!string.IsNullOrEmpty(model.PolicyNo))
            {
                query.Append(" and a.POLICY_NO='" + EscapeSqlLiteral(model.PolicyNo) + "' ");
            }
            // The numeric ids use 0 to mean no filter. A non-zero value is formatted into a quoted
            // literal, e.g. 42 becomes POLICY_HOLDER='42'.
            if (model.PolicyHolderId != 0)
            {
                query.Append(string.Format(" and a.POLICY_HOLDER='{0}' ", model.PolicyHolderId));
            }
            if (model.EmployeeId != 0)
            {
                query.Append(string.Format(" and a.EMPLOYEE_ID='{0}' ", model.EmployeeId));
            }
            if (!string.IsNullOrEmpty(model.INSURED_REPORTED))
            {
                // The name search is a case-insensitive substring match against either the
                // reported name or the insured's joined first and last name. For example, abc
                // becomes LIKE '%ABC%'.
                query.Append(" AND (UPPER(A.INSURED_NAME_REPORTED) LIKE '%").Append(EscapeSqlLiteral(model.INSURED_REPORTED.ToUpper())).Append("%' OR UPPER(I.FIRST_NAME)|| UPPER(I.LAST_NAME) LIKE '%" + EscapeSqlLiteral(model.INSURED_REPORTED.ToUpper()) + "%') ");
            }
            // The date range is applied only when both ends are given; one end alone adds no
            // filter. Both strings are parsed with DD_MM_YYYY, and BETWEEN includes both end days.
            if (!string.IsNullOrEmpty(model.DateFrom) && !string.IsNullOrEmpty(model.DateTo))
                query.Append(" AND trunc(a.CREATION_DATE) between  to_date('" + EscapeSqlLiteral(model.DateFrom) + "','" +
                             DateFormats.DD_MM_YYYY + "') and to_date('" + EscapeSqlLiteral(model.DateTo) + "','" +
                             DateFormats.DD_MM_YYYY + "')  ");

            // Because COUNT makes this an aggregate query, every non-aggregated column used in the
            // SELECT must appear here. A new select column needs a matching entry in this list.
            query.Append(" GROUP BY(I.FIRST_NAME ,I.LAST_NAME,a.REPORTING_TIME,a.EMPLOYEE_ID,cl.CLIENT_DESC,a.CLAIM_TYPE,a.CLAIM_POOL,a.CLAIM_YEAR,a.EVENT_COUNTRY,a.EVENT_STATE, a.ORG_ID,a.BRANCH_ID,DH.PRODUCT_CODE, a.SUB_PRODUCT_CODE,a.CLAIM_NO,a.CLAIM_REQUEST_NO,a.APPLICATION_ID,a.CLAIM_STATUS,a.TOTAL_DAYS,");
            query.Append(" a.REPORTED_CNIC, a.PROXIMATE_CAUSE,a.district,a.REPORTED_MOB_NM,a.REPORTED_RELATION,dh.TAKAFUL_TYPE,dh.RECORD_TYPE,dh.DOCUMENT_TYPE,dh.DOCUMENT_NO,dh.DOCUMENT_YEAR,dh.ISSUE_COUNT,dh.ENDORSEMENT_NO,a.REPORTED_EMAIL");
            query.Append(", a.INSURED_ADDRESS,a.EVENT_PLACE,a.CLAIM_PAYMENT_TYPE,a.ISSUE_DATE,");
            query.Append("a.ADMISSION_DATE,A.LAST_SALARY_PAID_DATE, a.LAST_ACTIVE_AT_WORK_DATE, a.DISCHARGE_DATE, a.CAUSE_DETAIL,a.CREATION_DATE,");
            query.Append("a.CLAIM_REFERENCE_NO,a.REPORTED_BY,A.FAX_NO,a.POLICY_HOLDER,c.DESCRIPTION,A.REPORTING_DATE, A.EVENT_DATE, ");
            query.Append("a.CREATION_DATE,A.INSURED_NAME_REPORTED,a.RE_OPEN_DATE,a.RE_OPEN_DATE, a.ENDORSEMENT_NO,a.POLICY_NO, a.LOSS_TYPE,a.INSURED_ID,a.LOSS_NATURE,a.CAUSE_OF_LOSS,a.REMARKS,a.CREATED_BY,a.HOSPITAL_TYPE,a.PANEL_HOSPITAL,a.NON_PANEL_HOSPITAL)");
            // The finished SQL text goes to DB.ExecuteQuery, and its DataTable is returned as is.
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Looks up posted original policy documents for a party whose cover period contains the
        /// event date. It only considers document type 'P', record type 'O' and endorsement 0. All
        /// arguments are text, and EventDate must be in DD_MM_YYYY form.
        /// </summary>
        public DataTable GetPolicyNumber(
           string OrgId,
           string BranchId,
           string SubProductCode,
           string EventDate,
           string PolicyHolder
           )
        {
            var query = new StringBuilder("SELECT ");
            query.Append(" a.GDH_DOC_REFERENCE_NO,a.DOCUMENT_TYPE,a.MASTER_REF_NO,a.DATA_TYPE,a.ENDORSEMENT_NO,a.ISSUE_COUNT ");
            query.Append(" FROM TK_DOC_HEADER_T a ");
            query.Append(" where ");
            query.Append(" a.BRANCH_ID='" + EscapeSqlLiteral(BranchId) + "' ");
            query.Append(" and a.ORG_ID='" + EscapeSqlLiteral(OrgId) + "' ");
            query.Append(" and a.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(SubProductCode) + "' ");
            // Both bounds are inclusive, so an event on the expiry day still matches.
            query.Append(" and ((to_date('" + EscapeSqlLiteral(EventDate) + "','"+DateFormats.DD_MM_YYYY+"') >= TO_DATE(a.GDH_COMM_DATE) ");
            query.Append(" and to_date('" + EscapeSqlLiteral(EventDate) + "','"+DateFormats.DD_MM_YYYY+"')<= TO_DATE(a.gdh_expiry_date))) ");
            query.Append(" and a.POSTING_TAG='Y' and a.DOCUMENT_TYPE='P' and a.record_type='O' and a.ENDORSEMENT_NO=0  ");
            query.Append(" and a.PPS_PARTY_CODE='"+EscapeSqlLiteral(PolicyHolder)+"'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns one claim's required documents, numbered by attachment code, with a status
        /// description from the REQUIRED DOCUMENT STATUS setup.
        /// </summary>
        public DataTable CustomQueryRequiredDocuments(ClaimModel model)
        {
            var query = new StringBuilder("select ");
            query.Append(" ROW_NUMBER() over (order by ");
            query.Append(" a.ATTACHMENT_CODE asc) AS SR_NO,BG.DESCRIPTION AS DOC_STATUS");
            query.Append(" ,to_char(A.RECEIVE_DATE,'" + DateFormats.DD_MM_YYYY + "') as RECEIVE_DATE");
            query.Append(" ,to_char(A.CREATION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as REQUEST_DATE");
            query.Append(" ,to_char(A.RECEIVE_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as RECEIVE_DATE_FORMATTED");
            // A.* returns every stored column of the document row next to the computed date text
            // and the mapped REQUIRED_DOCUMENT.
            query.Append(" ,A.*,D.REQUIRED_DOCUMENT from TK_CLAIM_REQ_DOCUMENTS_T A ");
            query.Append(" left outer join GEN_PARAM_SETUPHD_T AG on AG.ORG_ID = A.org_id   AND AG.APPLICATION_ID = A.APPLICATION_ID and AG.SETUP_NAME = 'REQUIRED DOCUMENT STATUS' ");
            query.Append(" left outer join GEN_PARAM_SETUP_DTL_T BG on AG.ORG_ID = BG.ORG_ID and  AG.SETUP_ID = BG.SETUP_ID AND AG.APPLICATION_ID = BG.APPLICATION_ID and BG.ABBREVIATION = A.STATUS ");
            // The inner joins drop document rows whose claim is missing from the intimation table.
            // They also drop documents whose requirement map entry does not match the claim's
            // LOSS_TYPE.
            query.Append(" INNER JOIN TK_CLAIM_INTIMATION_T C ON A.ORG_ID = C.ORG_ID AND A.BRANCH_ID = C.BRANCH_ID AND A.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND A.APPLICATION_ID = C.APPLICATION_ID AND A.CLAIM_NO = C.CLAIM_NO and a.claim_year=c.claim_year ");
            query.Append(" INNER JOIN LT_DOCUMENT_REQUIREMENT_MAP_T D ON A.ORG_ID = D.ORG_ID AND A.ATTACHMENT_CODE = D.DOC_REQUIREMENT_CODE AND D.LOSS_TYPE_CODE = C.LOSS_TYPE ");
            query.Append(" WHERE ");
            query.Append(" A.ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" AND A.APPLICATION_ID='" + EscapeSqlLiteral(model.AppId) + "' ");
            query.Append(" AND A.CLAIM_NO='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and a.claim_year='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            query.Append(" and a.BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "' ");
            query.Append(" and a.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns one claim's attachment rows, numbered by attachment code. The inner join keeps
        /// only attachments whose claim has a row in CLAIM_REGISTRATION_T.
        /// </summary>
        public DataTable CustomQueryAttachments(ClaimModel model)
        {
            var query = new StringBuilder("select ");
            query.Append(" ROW_NUMBER() over (order by ");
            query.Append(" a.ATTACHMENT_CODE asc) AS SR_NO,A.* from TK_CLAIM_ATTACHMENT_T A ");
            query.Append(" INNER JOIN CLAIM_REGISTRATION_T C ON A.ORG_ID = C.ORG_ID AND A.BRANCH_ID = C.BRANCH_ID AND A.SUB_PRODUCT_CODE = C.SUB_PRODUCT_CODE AND A.APPLICATION_ID = C.APPLICATION_ID AND A.CLAIM_NO = C.CLAIM_NO and a.claim_year=c.claim_year ");
            query.Append(" WHERE ");
            query.Append(" A.ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" AND A.APPLICATION_ID='" + EscapeSqlLiteral(model.AppId) + "' ");
            query.Append(" AND A.CLAIM_NO='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and a.claim_year='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            query.Append(" and a.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "'");
            query.Append(" and a.BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns committee decisions for one claim, benefit and assessment. The status
        /// description comes through comma joins to the COMMITTE DECISION STATUS setup, matched on
        /// DECISION_STATUS.
        /// </summary>
        public DataTable CustomQueryCommitteDecision(ClaimModel model)
        {
            var query = new StringBuilder("select ");
            query.Append(" distinct cd.ORG_ID,cd.CD_ATTACHMENT_FILE,cd.BRANCH_ID,cd.APPLICATION_ID,cd.BENEFIT_CODE");
            query.Append(" ,to_char(cd.SUBMISSION_DATE,'" + DateFormats.DD_MM_YYYY + "') as SUBMISSION_DATE");
            query.Append(" ,to_char(cd.SUBMISSION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as FORMATTED_SUBMISSION_DATE");
            query.Append(" ,cd.ASSESSMENT_ID,cd.SUB_PRODUCT_CODE,cd.CLAIM_NO,cd.C_DECISION_ID,cd.DECISION_VALUE,cd.DECISION_STATUS");
            query.Append(" ,to_char(cd.DECISION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DECISION_DATE_DISPLAY");
            query.Append(" ,to_char(cd.DECISION_DATE,'" + DateFormats.DD_MM_YYYY + "') DECISION_DATE");
            query.Append(" ,(b.DESCRIPTION) CD_STATUS,CLAIM_YEAR ");
            query.Append(" from  TK_CLAIM_COMMITTE_DECISION_T cd,GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ");
            query.Append(" wHERE a.ORG_ID=b.ORG_ID AND a.APPLICATION_ID=b.APPLICATION_ID AND A.APPLICATION_ID=CD.APPLICATION_ID AND A.SETUP_ID=B.SETUP_ID AND cd.ORG_ID=a.ORG_ID AND a.SETUP_NAME='COMMITTE DECISION STATUS' ");
            query.Append(" and  cd.CLAIM_NO='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and cd.ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" and cd.BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "' ");
            query.Append(" and cd.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            query.Append(" and cd.DECISION_STATUS=b.ABBREVIATION ");
            // BENEFIT_CODE is appended as a bare number with no quotes.
            query.Append(" AND cd.BENEFIT_CODE=" + model.BENEFIT_CODE);
            query.Append(" and cd.ASSESSMENT_ID='" + EscapeSqlLiteral(model.ASSESSMENT_ID) + "' ");
            query.Append(" AND CD.APPLICATION_ID='" + EscapeSqlLiteral(model.AppId) + "' ");
            query.Append(" and cd.claim_year='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns internal audit entries for one claim, benefit and assessment. Its status
        /// description uses the same COMMITTE DECISION STATUS setup as the committee decision
        /// query.
        /// </summary>
        public DataTable CustomQueryInternalAudit(ClaimModel model)
        {
            var query = new StringBuilder("select ");
            query.Append(" distinct cd.ORG_ID,cd.REMARKS,CD.AUDIT_ATTACHMENT_FILE,cd.BRANCH_ID,cd.APPLICATION_ID,cd.BENEFIT_CODE");
            query.Append(" ,to_char(cd.SUBMISSION_DATE,'" + DateFormats.DD_MM_YYYY + "') as SUBMISSION_DATE");
            query.Append(" ,to_char(cd.SUBMISSION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') as FORMATTED_SUBMISSION_DATE");
            query.Append(" ,cd.ASSESSMENT_ID,cd.SUB_PRODUCT_CODE,cd.CLAIM_NO,cd.AUDIT_ID,cd.DECISION_STATUS");
            query.Append(" ,to_char(cd.DECISION_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "') DECISION_DATE_DISPLAY");
            query.Append(" ,to_char(cd.DECISION_DATE,'" + DateFormats.DD_MM_YYYY + "') DECISION_DATE");
            query.Append(" ,(b.DESCRIPTION)CD_STATUS,CLAIM_YEAR ");
            query.Append(" from  TK_CLAIM_INTERNAL_AUDIT_T cd,GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b ");
            query.Append(" wHERE ");
            query.Append(" a.ORG_ID=b.ORG_ID AND a.APPLICATION_ID=b.APPLICATION_ID AND A.APPLICATION_ID=CD.APPLICATION_ID ");
            query.Append(" AND A.SETUP_ID=B.SETUP_ID AND cd.ORG_ID=a.ORG_ID ");
            query.Append(" AND a.SETUP_NAME='COMMITTE DECISION STATUS' ");
            query.Append(" and cd.CLAIM_NO='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and cd.ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" and cd.BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "' ");
            query.Append(" and cd.SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            // BENEFIT_CODE is appended unquoted, the same way as in the committee decision query.
            query.Append(" and cd.DECISION_STATUS=b.ABBREVIATION AND cd.BENEFIT_CODE=" + model.BENEFIT_CODE);
            query.Append(" and cd.ASSESSMENT_ID='" + EscapeSqlLiteral(model.ASSESSMENT_ID) + "' ");
            query.Append(" AND CD.APPLICATION_ID='" + EscapeSqlLiteral(model.AppId) + "' ");
            query.Append(" and cd.claim_year='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns a claim's benefit rows with benefit setup columns and an assessment status
        /// description. SA, RETENTION_SA and QUOTA_SHARE_SA start as empty literals and are filled
        /// per row from the claim break-up afterwards.
        /// </summary>
        public DataTable CustomQueryForBenefit(ClaimModel model)
        {
            var query = new StringBuilder("SELECT DISTINCT '' SA,'' RETENTION_SA,'' QUOTA_SHARE_SA,c.TTDA_FLAG");
            // The number masks add group separators. SUM_INSURED 1234567 shows as 1,234,567, and
            // CLAIM_AMOUNT keeps three decimals.
            query.Append(" ,to_char(I.SUM_INSURED,'9,999,999')SUM_INSURED_display,to_char(I.CLAIM_AMOUNT,'9,999,999.999') CLAIM_AMOUNT_display");
            query.Append(" ,i.*,c.*,(b.DESCRIPTION) STATUS ");
            // Although a and b are left joins, the WHERE conditions on a.APPLICATION_ID and
            // a.SETUP_NAME keep only rows where a matched the ASSESSMENT STATUS header.
            query.Append(" FROM TK_CLAIM_BENEFITS_T i LEFT JOIN GEN_PARAM_SETUPHD_T a ON a.ORG_ID = i.ORG_ID ");
            query.Append(" LEFT JOIN GEN_PARAM_SETUP_DTL_T b  ON b.ABBREVIATION = i.CLAIM_BENEFIT_STATUS AND a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SETUP_ID = b.SETUP_ID ");
            query.Append(" left join GLAS_BENEFIT_SETUP_T c on i.ORG_ID = c.ORG_ID AND i.BENEFIT_CODE = c.BENEFIT_CODE AND i.APPLICATION_ID = c.APPLICATION_ID ");
            query.Append(" left join tk_claim_intimation_t ci on i.org_id=ci.org_id and i.claim_year=ci.claim_year and i.branch_id=ci.branch_id and i.sub_product_code=ci.sub_product_code and i.claim_no=ci.claim_no and i.application_id=ci.application_id  ");
            query.Append(" WHERE ");
            query.Append(" a.APPLICATION_ID ='" + EscapeSqlLiteral(model.AppId) + "'  ");
            query.Append(" AND i.CLAIM_NO = '" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and i.ORG_ID ='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" and i.BRANCH_ID ='" + EscapeSqlLiteral(model.BranchId) + "'  ");
            query.Append(" and i.SUB_PRODUCT_CODE = '" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            query.Append(" and a.SETUP_NAME='ASSESSMENT STATUS' ");
            query.Append(" AND I.CLAIM_YEAR='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            var dt = DB.ExecuteQuery(query.ToString());
            // Each row's BENEFIT_CODE is written into the caller's model before the break-up
            // lookup. After the loop, the model holds the last row's benefit code, or is left
            // unchanged when no rows came back.
            foreach (DataRow drow in dt.Rows)
            {
                model.BENEFIT_CODE = Convert.ToInt32(drow["BENEFIT_CODE"].ToString());
                var dtCB = claimUtilityService.GetClaimBreakUp(model);
                // Only the break-up's first row is read. A null amount there, or an empty
                // break-up, leaves that column as originally selected.
                if (dtCB.Rows.Count > 0)
                {
                    if (dtCB.Rows[0]["APPROVED_SA"] != DBNull.Value) drow["SA"] = dtCB.Rows[0]["APPROVED_SA"].ToString();
                    if (dtCB.Rows[0]["RETENTION_SA"] != DBNull.Value) drow["RETENTION_SA"] = dtCB.Rows[0]["RETENTION_SA"].ToString();
                    if (dtCB.Rows[0]["QUOTA_SHARE_SA"] != DBNull.Value) drow["QUOTA_SHARE_SA"] = dtCB.Rows[0]["QUOTA_SHARE_SA"].ToString();
                }
            }
            return dt;
        }
        
        /// <summary>
        /// Returns the retakaful share rows for one claim benefit, with the retakaful party's
        /// description from the reinsurer setup. The application is filtered by
        /// model.APPLICATION_ID, not model.AppId.
        /// </summary>
        public DataTable CustomQueryForReTakaful(ClaimModel model)
        {
            var query = new StringBuilder("SELECT ");
            query.Append(" a.RI_SHARE,a.RI_CLAIM_AMOUNT, a.RETAKAFUL_CODE,a.BENEFIT_CODE,a.ORG_ID,a.APPLICATION_ID,A.CLAIM_YEAR,a.SUB_PRODUCT_CODE");
            query.Append(" ,a.CLAIM_NO,a.BRANCH_ID,a.TREATY_CODE, b.DESCRIPTION ");
            query.Append(" FROM CLAIM_RETAKAFUL_T a ");
            query.Append(" LEFT JOIN GLAS_REINSURER_SETUP_T b ON a.RETAKAFUL_CODE=b.REINSURER_CODE AND a.ORG_ID=b.ORG_ID");
            query.Append(" WHERE a.APPLICATION_ID ='" + EscapeSqlLiteral(model.APPLICATION_ID) + "'  ");
            query.Append(" AND a.CLAIM_NO = '" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" AND A.CLAIM_YEAR='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "' ");
            query.Append(" and a.ORG_ID ='" + EscapeSqlLiteral(model.OrgId) + "' ");
            query.Append(" and a.BRANCH_ID ='" + EscapeSqlLiteral(model.BranchId) + "' ");
            query.Append(" and a.SUB_PRODUCT_CODE = '" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            // BENEFIT_CODE is appended unquoted, like the committee and audit queries.
            query.Append(" and a.BENEFIT_CODE=" + model.BENEFIT_CODE);
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Returns the stored CLAIM_AMOUNT for one benefit of one claim. BENEFIT_CODE is turned
        /// into text here and quoted, unlike the other benefit filters in this class.
        /// </summary>
        public DataTable GetBenefitClaimAmount(ClaimModel model)
        {
            var query = new StringBuilder("select ");
            query.Append(" CLAIM_AMOUNT ");
            query.Append(" FROM TK_CLAIM_BENEFITS_T ");
            query.Append(" where ORG_ID='" + EscapeSqlLiteral(model.OrgId) + "'  ");
            query.Append(" and BRANCH_ID='" + EscapeSqlLiteral(model.BranchId) + "'");
            query.Append(" and SUB_PRODUCT_CODE='" + EscapeSqlLiteral(model.SubProductCode) + "' ");
            query.Append(" and CLAIM_NO ='" + EscapeSqlLiteral(model.ClaimNo) + "' ");
            query.Append(" and BENEFIT_CODE='" + EscapeSqlLiteral(model.BENEFIT_CODE) + "' ");
            query.Append(" AND APPLICATION_ID='" + EscapeSqlLiteral(model.APPLICATION_ID) + "' ");
            query.Append(" and claim_year='" + EscapeSqlLiteral(model.CLAIM_YEAR) + "'");
            return DB.ExecuteQuery(query.ToString());
        }
        
        /// <summary>
        /// Sets RI_CLAIM_AMOUNT on the retakaful rows matched by model.GetWhereParamsWithBenefits.
        /// The same parameter set builds the WHERE text and is passed with the caller's
        /// OracleCommand to DB.ExecuteDML, so the two must stay in step.
        /// </summary>
        public void UpdateRetakafulQuotaShareAmount(ClaimModel model, double QuotaShareAmount, OracleCommand command)
        {
            var query = new StringBuilder("update ");
            query.Append(" claim_retakaful_t ");
            // The amount is placed inside quotes using double.ToString, e.g. 1500.5 is written as
            // '1500.5' under a culture with a dot decimal separator.
            query.Append(" set RI_CLAIM_AMOUNT='" + QuotaShareAmount + "'" + DB.GetWhereFromParam(model.GetWhereParamsWithBenefits));
            DB.ExecuteDML(query.ToString(), model.GetWhereParamsWithBenefits, command);
        }
    }
}
