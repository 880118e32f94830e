/*
 * Reads a policy document's insured benefits, insured-item details and exclusions, and a claim's
 * stored sub-benefit assessments, from Oracle, and replaces those sub-benefits in one
 * transactional call. Most readers build SQL text with StringBuilder and bind the twelve-column
 * document key from DocKeyParameters, whose values come from the ClaimModel; GetDocEntryPkFields
 * returns exactly those twelve columns for a policy reference number, so a caller can fill the key
 * from it first. AssessmentBenefitKeyParameters feeds both GetSaveClaimBenefits and the delete in
 * SaveClaimSubBenefits, so the reader returns the rows that a save replaced. GetDocEntryPkFields
 * and GetClaims splice their single argument into the SQL as a quoted literal instead of binding
 * it.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.AspNet.Identity;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.Claim;
using FenleRex.DordaTia;
using FenleRex.DordaTia.Utils;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ClaimEntity
{
    public partial class ClaimProcessingService
    {
        /// <summary>The policy's document key, as the queries below name it, followed by any further parameters.</summary>
        private static OracleParameter[] DocKeyParameters(ClaimModel model, params OracleParameter[] more)
        {
            // Entries are listed in the order the placeholders appear in every query below, so a
            // reordering here or in any query text must be mirrored in the other. Endorsement
            // number and application id go in as strings.
            OracleParameter[] key = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("BRANCH_ID", model.BranchId),
                new OracleParameter("PRODUCT_CODE", model.ProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("TAKAFUL_TYPE", model.TakafulType),
                new OracleParameter("DOCUMENT_TYPE", model.DocumentType),
                new OracleParameter("DOCUMENT_NO", model.DocumentNo),
                new OracleParameter("RECORD_TYPE", model.RecordType),
                new OracleParameter("DOCUMENT_YEAR", model.DocumentYear),
                new OracleParameter("ISSUE_COUNT", model.IssueCount),
                new OracleParameter("ENDORSEMENT_NO", model.EndorsmentNo.ToString()),
                new OracleParameter("APPLICATION_ID", model.AppId.ToString())
            };
            // The extra parameters always come after the twelve key entries, which matches queries
            // that place their extra placeholders (such as :ITEM_NO) after the key conditions.
            return key.Concat(more).ToArray();
        }

        /// <summary>The key of a claim benefit's assessment in TK_GH_ASSESSMENT_SUB_BENEFIT, as its select and delete name it.</summary>
        private static OracleParameter[] AssessmentBenefitKeyParameters(ClaimModel claimModel)
        {
            // The entry order matches both the select in GetSaveClaimBenefits and the delete in
            // SaveClaimSubBenefits; the insert builds its own list because its column order
            // differs.
            return new OracleParameter[] {
                new OracleParameter("ORG_ID", claimModel.OrgId),
                new OracleParameter("BRANCH_ID", claimModel.BranchId),
                new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                new OracleParameter("APPLICATION_ID", claimModel.AppId.ToString()),
                new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR),
                new OracleParameter("BENEFIT_CODE", claimModel.BENEFIT_CODE),
                new OracleParameter("ASSESSMENT_ID", claimModel.ASSESSMENT_ID)
            };
        }

        /// <summary>
        /// Returns one row per benefit of one insured on the document from the underwriting benefit
        /// table, joined to the document's benefit list for the benefit type and to the benefit
        /// setup for its description. Beyond GetInsuredBenefits it adds the loading, total, item,
        /// decision and effective-date columns, and it has no DISTINCT.
        /// </summary>
        public DataTable GetInsuredBenefitsUW(ClaimModel model)
        {

         
            StringBuilder strQuery = new StringBuilder("select  ");
            strQuery.Append(" a.BENEFIT_TYPE,b.QUOTA_SHARE_SA, b.RETENTION_CONTRIBUTION, b.RETENTION_SA, b.QUOTA_SHARE_CONTRIBUTION  ");
            // Excess is what remains after retention and quota share; for example a sum assured of
            // 1,000,000 with 300,000 retained and 200,000 quota share gives 500,000. As in any
            // Oracle arithmetic, a null operand makes the whole result null.
            strQuery.Append(" , (b.SUM_ASSURED - b.RETENTION_SA -QUOTA_SHARE_SA) EXCESS_SA   ");
            strQuery.Append(" , (b.NET_CONTRIBUTION - b.RETENTION_CONTRIBUTION - b.QUOTA_SHARE_CONTRIBUTION) EXCESS_CONTRIBUTION   ");
            // Only type 'B' is labelled Basic; any other value, null included, is labelled Rider.
            strQuery.Append(" , CASE a.BENEFIT_TYPE when 'B' then 'Basic' else 'Rider'  end BENEFIT_TYPE_DESC  ");
            strQuery.Append(" , b.BENEFIT_CODE, c.BENEFIT_DESC, b.SUM_ASSURED,b.BASIC_CONTRIBUTION, b.NET_RATE,b.GROSS_CONTRIBUTION, b.NET_CONTRIBUTION  ");
            strQuery.Append(" , b.GROSS_RATE, b.UW_LOADING_RATE, b.UW_LOADING_CONTRIBUTION, b.TOTAL_GROSS_CONTRIBUTION ");
            strQuery.Append(" , b.TOTAL_NET_CONTRIBUTION, b.ITEM_NO, b.DECISION_CODE ");
            // The date comes back as text in the DateFormats pattern, not as a date value, so
            // callers must parse it if they need a date.
            strQuery.Append(" , to_char(b.EFFECTIVE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') EFFECTIVE_DATE  ");
            strQuery.Append(" from GLAS_DOC_BENEFIT_T a, GLAS_DOC_INSURED_BENEFIT_UW_T b, GLAS_BENEFIT_SETUP_T c  ");
            // Tables a and b are joined on the full document key plus benefit code, and c only on
            // benefit code and org; c is further limited to the application below.
            strQuery.Append(" where a.ORG_ID = b.ORG_ID  and a.BRANCH_ID = b.BRANCH_ID  and a.PRODUCT_CODE = b.PRODUCT_CODE  ");
            strQuery.Append(" and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  ");
            strQuery.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO and a.RECORD_TYPE = b.RECORD_TYPE  and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR  ");
            strQuery.Append(" and a.ISSUE_COUNT = b.ISSUE_COUNT and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and a.APPLICATION_ID = b.APPLICATION_ID  ");
            strQuery.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE and b.BENEFIT_CODE = c.BENEFIT_CODE and b.ORG_ID = c.ORG_ID  ");
            strQuery.Append(" and a.ORG_ID=:ORG_ID  ");
            strQuery.Append(" AND a.BRANCH_ID=:BRANCH_ID  ");
            strQuery.Append(" AND a.PRODUCT_CODE=:PRODUCT_CODE  ");
            strQuery.Append(" AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");

            strQuery.Append(" AND a.TAKAFUL_TYPE=:TAKAFUL_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_NO=:DOCUMENT_NO  ");
            strQuery.Append(" AND a.RECORD_TYPE=:RECORD_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_YEAR=:DOCUMENT_YEAR  ");
            strQuery.Append(" AND a.ISSUE_COUNT=:ISSUE_COUNT  ");
            strQuery.Append(" AND a.ENDORSEMENT_NO=:ENDORSEMENT_NO  ");
            strQuery.Append(" AND a.APPLICATION_ID=:APPLICATION_ID  ");
            // The insured is selected by item number, taken from the model's InsuredId.
            strQuery.Append(" and b.ITEM_NO=:ITEM_NO  ");
            // The benefit setup table is filtered on the same application id under a second name,
            // which has its own array entry after :ITEM_NO.
            strQuery.Append(" and c.APPLICATION_ID=:APPLICATION_ID2   ");
            // Rows are grouped by benefit type; the order within a type is left to the database.
            strQuery.Append(" order by a.BENEFIT_TYPE asc");



            // ITEM_NO and APPLICATION_ID2 are appended in the order their placeholders follow the
            // key conditions.
            OracleParameter[] objOraParameters = DocKeyParameters(model, new OracleParameter("ITEM_NO", model.InsuredId), new OracleParameter("APPLICATION_ID2", model.AppId.ToString()));

            // An insured with no underwriting benefit rows gives an empty table.
            return DB.ExecuteQuery(strQuery.ToString(), objOraParameters);
        }

        /// <summary>
        /// Same join and filter as GetInsuredBenefitsUW but against the plain insured benefit
        /// table, with fewer columns and DISTINCT, so rows that are identical in every selected
        /// column collapse into one.
        /// </summary>
        public DataTable GetInsuredBenefits(ClaimModel model)
        {
            StringBuilder strQuery = new StringBuilder("select  ");
            strQuery.Append(" distinct a.BENEFIT_TYPE,b.QUOTA_SHARE_SA, b.RETENTION_CONTRIBUTION, b.RETENTION_SA, b.QUOTA_SHARE_CONTRIBUTION ");
            // The excess columns follow the same subtraction and null rule as in
            // GetInsuredBenefitsUW.
            strQuery.Append(" , (b.SUM_ASSURED - b.RETENTION_SA - QUOTA_SHARE_SA) EXCESS_SA ");
            strQuery.Append(" , (b.NET_CONTRIBUTION - b.RETENTION_CONTRIBUTION - b.QUOTA_SHARE_CONTRIBUTION) EXCESS_CONTRIBUTION  ");
            strQuery.Append(" , CASE a.BENEFIT_TYPE when 'B' then 'Basic' else 'Rider'  end BENEFIT_TYPE_DESC, b.BENEFIT_CODE ");
            strQuery.Append(" , c.BENEFIT_DESC, b.SUM_ASSURED,b.BASIC_CONTRIBUTION, b.NET_RATE,b.GROSS_CONTRIBUTION, b.NET_CONTRIBUTION, b.GROSS_RATE  ");
            strQuery.Append(" from GLAS_DOC_BENEFIT_T a, GLAS_DOC_INSURED_BENEFIT_T b, GLAS_BENEFIT_SETUP_T c  ");
            strQuery.Append(" where a.ORG_ID = b.ORG_ID and a.BRANCH_ID = b.BRANCH_ID  and a.PRODUCT_CODE = b.PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE  ");
            strQuery.Append(" and a.DOCUMENT_NO = b.DOCUMENT_NO  and a.RECORD_TYPE = b.RECORD_TYPE  and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR and a.ISSUE_COUNT = b.ISSUE_COUNT and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and a.APPLICATION_ID = b.APPLICATION_ID  ");
            strQuery.Append(" and a.BENEFIT_CODE = b.BENEFIT_CODE and b.BENEFIT_CODE = c.BENEFIT_CODE and b.ORG_ID = c.ORG_ID  ");

            strQuery.Append(" AND a.ORG_ID=:ORG_ID  ");
            strQuery.Append(" AND a.BRANCH_ID=:BRANCH_ID ");
            strQuery.Append(" AND a.PRODUCT_CODE=:PRODUCT_CODE  ");
            strQuery.Append(" AND a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE  ");
            strQuery.Append(" AND a.TAKAFUL_TYPE=:TAKAFUL_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_TYPE=:DOCUMENT_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_NO=:DOCUMENT_NO  ");
            strQuery.Append(" AND a.RECORD_TYPE=:RECORD_TYPE  ");
            strQuery.Append(" AND a.DOCUMENT_YEAR=:DOCUMENT_YEAR  ");
            strQuery.Append(" AND a.ISSUE_COUNT=:ISSUE_COUNT  ");
            strQuery.Append(" AND a.ENDORSEMENT_NO=:ENDORSEMENT_NO  ");
            strQuery.Append(" AND a.APPLICATION_ID=:APPLICATION_ID  ");
            strQuery.Append(" and b.ITEM_NO=:ITEM_NO  ");
            strQuery.Append(" and c.APPLICATION_ID=:APPLICATION_ID2  ");
            strQuery.Append(" order by a.BENEFIT_TYPE asc");



            // Binds the same parameter list in the same order as GetInsuredBenefitsUW, since the
            // placeholder sequence is identical.
            OracleParameter[] objOraParameters = DocKeyParameters(model, new OracleParameter("ITEM_NO", model.InsuredId), new OracleParameter("APPLICATION_ID2", model.AppId.ToString()));

            return DB.ExecuteQuery(strQuery.ToString(), objOraParameters);
        }

        /// <summary>
        /// Returns the insured item row for one insured on the document, with its details, dates in
        /// two text formats, designation, plan and relation descriptions, and its DECISION_CODE.
        /// </summary>
        public DataTable GetUnderwritingDecision(ClaimModel model)
        {

            var insuredQuery = new StringBuilder();
            insuredQuery.Append("SELECT   ");
            insuredQuery.Append(" a.ORG_ID, a.BRANCH_ID,a.CNIC_NO, a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION,  a.ITEM_NO, a.AGE, a.FCL, a.FIRST_NAME ");
            insuredQuery.Append(" , a.PRODUCT_CODE, a.OVER_AGE_TAG, a.OVER_FCL_TAG,     a.SUB_PRODUCT_CODE, a.SMOKER_TYPE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE ");
            insuredQuery.Append(" , a.SUM_INSURED, a.DOCUMENT_NO, a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID, ITEM_NO ");
            insuredQuery.Append(" , ITEM_TYPE, PERSONAL_ID, a.INSURED_ID , FATHER_NAME, a.GENDER, NATIONALITY_CODE ");
            // Each date is returned twice: once in the DD_MM_YYYY pattern and once in the
            // DD_MON_YYYY_DASH pattern under a _FORMATTED alias.
            insuredQuery.Append(" , to_char(RETIREMENT_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') RETIREMENT_DATE ");
            insuredQuery.Append(" ,to_char(RETIREMENT_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') RETIREMENT_DATE_FORMATTED ");
            insuredQuery.Append(" ,to_char(DATE_OF_BIRTH, '").Append(DateFormats.DD_MM_YYYY).Append("')  DATE_OF_BIRTH ");
            insuredQuery.Append(" ,to_char(DATE_OF_BIRTH, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("')  DATE_OF_BIRTH_FORMATTED ");
            insuredQuery.Append(" , to_char(JOINING_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') JOINING_DATE ");
            insuredQuery.Append(" , to_char(JOINING_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("') JOINING_DATE_FORMATTED ");
            insuredQuery.Append(" ,to_char(EFFECTIVE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("')  EFFECTIVE_DATE ");
            insuredQuery.Append(" ,to_char(EFFECTIVE_DATE, '").Append(DateFormats.DD_MON_YYYY_DASH).Append("')  EFFECTIVE_DATE_FORMATTED ");
            insuredQuery.Append(" , b.DESIGNATION_CODE, DESIGNATION_DESC, a.CATEGORY_CODE, SALARY, a.ITEM_BRANCH_ID,ACCOUNT_NO ");
            insuredQuery.Append(" , a.REMARKS, a.OVER_FCL_TAG, a.BELOW_AGE_TAG, a.OVER_AGE_TAG,a.EMPLOYEE_CONTACT,a.EMPLOYEE_EMAIL_ADDRESS ");
            insuredQuery.Append(" , a.PLAN_CODE,a.RELATION_CODE, f.PLAN_DESCRIPTION,g.RELATION_DESC,a.IS_OVER_AGE ");
            insuredQuery.Append(" , to_char(a.CNIC_ISSUE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE ");
            insuredQuery.Append(" , to_char(a.CNIC_EXPIRY_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE, a.DECISION_CODE ");

            // The item is inner-joined to the document header on the full key, so an item without
            // a matching header row is not returned.
            insuredQuery.Append(" from GLAS_DOC_INSURED_ITEMS_T a, GLAS_CLIENT_DESIGNATION_T b ");
            insuredQuery.Append(" ,  TK_DOC_HEADER_T e, GHAS_DOC_PLANS_T f, GLAS_RELATION_SETUP_T g ");
            insuredQuery.Append(" WHERE ");
            insuredQuery.Append(" a.ORG_ID = e.ORG_ID ");
            insuredQuery.Append(" and a.BRANCH_ID = e.BRANCH_ID ");
            insuredQuery.Append(" and a.PRODUCT_CODE = e.PRODUCT_CODE ");
            insuredQuery.Append(" and a.SUB_PRODUCT_CODE = e.SUB_PRODUCT_CODE ");
            insuredQuery.Append(" and a.TAKAFUL_TYPE = e.TAKAFUL_TYPE ");
            insuredQuery.Append(" and a.DOCUMENT_TYPE = e.DOCUMENT_TYPE ");
            insuredQuery.Append(" and a.DOCUMENT_NO = e.DOCUMENT_NO ");
            insuredQuery.Append(" and a.RECORD_TYPE = e.RECORD_TYPE ");
            insuredQuery.Append(" and a.DOCUMENT_YEAR = e.DOCUMENT_YEAR ");
            insuredQuery.Append(" AND a.ENDORSEMENT_NO = e.ENDORSEMENT_NO ");
            insuredQuery.Append(" AND a.ISSUE_COUNT = e.ISSUE_COUNT ");
            insuredQuery.Append(" AND a.APPLICATION_ID = e.APPLICATION_ID and ");
            // The (+) marks make designation, plan and relation outer joins: an item with no match
            // still comes back, with those description columns null. Designation is matched
            // through the header's PPS_PARTY_CODE as client code.
            insuredQuery.Append(" b.DESIGNATION_CODE(+) = a.DESIGNATION_CODE  and b.org_id(+) = a.org_id and b.CLIENT_CODE(+) = e.PPS_PARTY_CODE ");
            insuredQuery.Append(" AND f.PLAN_CODE(+) = a.PLAN_CODE AND f.ORG_ID(+) = a.ORG_ID ");
            insuredQuery.Append(" AND g.RELATION_CODE(+) = a.RELATION_CODE AND G.ORG_ID(+) = a.ORG_ID ");

            insuredQuery.Append(" and a.ORG_ID = :ORG_ID  ");
            insuredQuery.Append(" AND a.BRANCH_ID = :BRANCH_ID  ");
            insuredQuery.Append(" AND a.PRODUCT_CODE = :PRODUCT_CODE  ");
            insuredQuery.Append(" AND a.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE  ");
            insuredQuery.Append(" AND a.TAKAFUL_TYPE = :TAKAFUL_TYPE  ");
            insuredQuery.Append(" AND a.DOCUMENT_TYPE = :DOCUMENT_TYPE  ");
            insuredQuery.Append(" AND a.DOCUMENT_NO = :DOCUMENT_NO  ");
            insuredQuery.Append(" AND a.RECORD_TYPE = :RECORD_TYPE  ");
            insuredQuery.Append(" AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR  ");
            insuredQuery.Append(" AND a.ISSUE_COUNT = :ISSUE_COUNT  ");
            insuredQuery.Append(" AND a.ENDORSEMENT_NO = :ENDORSEMENT_NO  ");
            insuredQuery.Append(" AND a.APPLICATION_ID = :APPLICATION_ID ");
            insuredQuery.Append(" and a.ITEM_NO = :ITEM_NO   ");
            // NVL maps a null item type to 'N', so items with no type are kept and only type 'D'
            // is excluded.
            insuredQuery.Append(" and  NVL(a.ITEM_TYPE,'N') <> 'D' ");
            // Within a personal id, 'Self' sorts first and 'Spouse' second; DECODE yields null for
            // any other relation, and Oracle sorts nulls last in ascending order, so those rows
            // follow, each group ordered by age.
            insuredQuery.Append(" ORDER BY a.PERSONAL_ID, DECODE(RELATION_DESC, 'Self', 1, 'Spouse', 2),a.AGE");

            // Only ITEM_NO is appended; this query has no second application id placeholder.
            OracleParameter[] objOraParameters = DocKeyParameters(model, new OracleParameter("ITEM_NO", model.InsuredId));

            return DB.ExecuteQuery(insuredQuery.ToString(), objOraParameters);
        }

        /// <summary>
        /// Returns the exclusions mapped to the policy document, each with its code, its
        /// description from the exclusion setup and the mapping's DEFAULT_TAG.
        /// </summary>
        public DataTable GetDocExclusionMapping(ClaimModel model)
        {
            var exQuery = new StringBuilder();
            exQuery.Append("select  ");
            exQuery.Append(" a.ORG_ID, a.BRANCH_ID, b.EX_CODE, a.PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.TAKAFUL_TYPE, a.DOCUMENT_TYPE, a.DOCUMENT_NO ");
            exQuery.Append(" , a.RECORD_TYPE, a.DOCUMENT_YEAR, a.ISSUE_COUNT, a.ENDORSEMENT_NO, a.APPLICATION_ID  ");
            // The header is inner-joined to the mapping on the full document key and the mapping
            // to the setup on org and exclusion code, so a mapped code with no setup row is
            // dropped.
            exQuery.Append(" , c.EX_DESC, b.DEFAULT_TAG from TK_DOC_HEADER_T a, GLAS_DOC_EXCULUSION_MAP_T b, TK_EXCLUSION_SETUP_T c ");
            exQuery.Append(" where a.ORG_ID = b.ORG_ID and a.BRANCH_ID = b.BRANCH_ID and a.PRODUCT_CODE = b.PRODUCT_CODE and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE ");
            exQuery.Append(" and a.TAKAFUL_TYPE = b.TAKAFUL_TYPE and a.DOCUMENT_TYPE = b.DOCUMENT_TYPE and a.DOCUMENT_NO = b.DOCUMENT_NO  and a.RECORD_TYPE = b.RECORD_TYPE ");
            exQuery.Append(" and a.DOCUMENT_YEAR = b.DOCUMENT_YEAR and a.ISSUE_COUNT = b.ISSUE_COUNT and a.ENDORSEMENT_NO = b.ENDORSEMENT_NO and a.APPLICATION_ID = b.APPLICATION_ID ");
            exQuery.Append(" and b.ORG_ID = c.ORG_ID and b.EX_CODE = c.EX_CODE ");

            exQuery.Append(" and a.ORG_ID = :ORG_ID  ");
            exQuery.Append(" AND a.BRANCH_ID = :BRANCH_ID  ");
            exQuery.Append(" AND a.PRODUCT_CODE = :PRODUCT_CODE  ");
            exQuery.Append(" AND a.SUB_PRODUCT_CODE =:SUB_PRODUCT_CODE  ");
            exQuery.Append(" AND a.TAKAFUL_TYPE =:TAKAFUL_TYPE  ");
            exQuery.Append(" AND a.DOCUMENT_TYPE = :DOCUMENT_TYPE  ");
            exQuery.Append(" AND a.DOCUMENT_NO = :DOCUMENT_NO  ");
            exQuery.Append(" AND a.RECORD_TYPE = :RECORD_TYPE  ");
            exQuery.Append(" AND a.DOCUMENT_YEAR = :DOCUMENT_YEAR  ");
            exQuery.Append(" AND a.ISSUE_COUNT = :ISSUE_COUNT  ");
            exQuery.Append(" AND a.ENDORSEMENT_NO = :ENDORSEMENT_NO  ");
            exQuery.Append(" AND a.APPLICATION_ID = :APPLICATION_ID ");
            // A document with no mapped exclusions gives an empty table.
            exQuery.Append(" order by b.EX_CODE");


            // No extra parameters: the twelve key placeholders are the only ones in this query.
            OracleParameter[] objOraParameters = DocKeyParameters(model);

            return DB.ExecuteQuery(exQuery.ToString(), objOraParameters);
        }

        /// <summary>
        /// Looks up the document header by its reference number and returns the twelve key columns
        /// that DocKeyParameters binds, so its result can fill a ClaimModel's key. Zero matches
        /// give an empty table, and nothing here limits the result to one row.
        /// </summary>
        public DataTable GetDocEntryPkFields(String PolicyNO)
        {
            // The reference number is passed through EscapeSqlLiteral and placed between single
            // quotes in the SQL text rather than bound as a parameter.
            var key_select = @"select ORG_ID,BRANCH_ID,PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID from TK_DOC_HEADER_T 
            where GDH_DOC_REFERENCE_NO='" + EscapeSqlLiteral(PolicyNO) + "'";

            return DB.ExecuteQuery(key_select);
        }

        /// <summary>
        /// Lists claim intimations for one org, with the fields that make up a claim's key.
        /// </summary>
        public DataTable GetClaims(String orgId)
        {
            // The org id is placed into the SQL as a quoted literal after EscapeSqlLiteral; rows
            // come back in descending claim reference order.
            var key_select = @"select CLAIM_REFERENCE_NO,LOSS_NATURE,INSURED_ID,APPLICATION_ID,CLAIM_NO,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_YEAR from tk_claim_intimation_t where org_id='" + EscapeSqlLiteral(orgId) + "' order by CLAIM_REFERENCE_NO desc";
            return DB.ExecuteQuery(key_select);
        }

        /// <summary>
        /// Returns every stored sub-benefit row for one benefit of one claim assessment, keyed the
        /// same way as the delete in SaveClaimSubBenefits.
        /// </summary>
        public DataTable GetSaveClaimBenefits(ClaimModel claimModel)
        {
            StringBuilder sb = new StringBuilder("select * from TK_GH_ASSESSMENT_SUB_BENEFIT ");
            sb.Append(" where org_id=:ORG_ID ");
            sb.Append(" and branch_id=:BRANCH_ID ");
            sb.Append(" and sub_product_code=:SUB_PRODUCT_CODE ");
            sb.Append(" and claim_no=:CLAIM_NO ");
            sb.Append(" and application_id=:APPLICATION_ID ");
            sb.Append(" AND CLAIM_YEAR=:CLAIM_YEAR ");
            sb.Append(" AND BENEFIT_CODE=:BENEFIT_CODE ");
            sb.Append(" and assessment_id=:ASSESSMENT_ID");
            // The placeholder order matches the shared key builder's entry order.
            OracleParameter[] objOraParameters = AssessmentBenefitKeyParameters(claimModel);
            return DB.ExecuteQuery(sb.ToString(), objOraParameters);
        }

        /// <summary>
        /// Replaces the stored sub-benefits of one claim benefit assessment with the model's
        /// SelectedBenefitList: it deletes every row under the assessment key, then inserts one row
        /// per list item, both through the command that ExecuteTransaction passes to the body.
        /// </summary>
        public void SaveClaimSubBenefits(ClaimModel claimModel)
        {

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (Oracle.ManagedDataAccess.Client.OracleCommand command)
            {
                // With a null or empty claim number the body issues no statement at all, so
                // nothing is deleted or inserted.
                if (!string.IsNullOrEmpty(claimModel.ClaimNo))
                {
                    StringBuilder sb = new StringBuilder("delete from TK_GH_ASSESSMENT_SUB_BENEFIT  ");
                    sb.Append(" where org_id=:ORG_ID  ");
                    sb.Append(" and branch_id=:BRANCH_ID  ");
                    sb.Append(" and sub_product_code=:SUB_PRODUCT_CODE ");
                    sb.Append(" and claim_no=:CLAIM_NO  ");
                    sb.Append(" and application_id=:APPLICATION_ID  ");
                    sb.Append(" AND CLAIM_YEAR=:CLAIM_YEAR  ");
                    sb.Append(" AND BENEFIT_CODE=:BENEFIT_CODE  ");
                    sb.Append(" and assessment_id=:ASSESSMENT_ID");
                    OracleParameter[] objOraParameters = AssessmentBenefitKeyParameters(claimModel);
                    // The delete runs before any insert, so rows for sub-benefits no longer in the
                    // list are removed; an empty list leaves the assessment with no sub-benefit
                    // rows. A null list throws at the loop after this delete has run.
                    DB.ExecuteDML(sb.ToString(), objOraParameters, command);


                    // Each list entry gives one insert, so duplicate entries are written twice
                    // unless a table constraint rejects them.
                    foreach (var item in claimModel.SelectedBenefitList)
                    {
                        // Each row pairs the claim's own BENEFIT_CODE with the list item's
                        // BENEFIT_CODE, which is stored as SUB_BENEFIT_CODE.
                        sb = new StringBuilder("INSERT INTO TK_GH_ASSESSMENT_SUB_BENEFIT(ORG_ID,CLAIM_YEAR,BRANCH_ID,SUB_PRODUCT_CODE,CLAIM_NO,BENEFIT_CODE,ASSESSMENT_ID,APPLICATION_ID,");
                        sb.Append("SUB_BENEFIT_CODE,TOTAL_DAYS, CLAIM_AMOUNT,APPROVED_AMOUNT, CREATION_DATE,CREATED_BY) values(");
                        sb.Append(":ORG_ID,:CLAIM_YEAR,:BRANCH_ID,:SUB_PRODUCT_CODE,:CLAIM_NO,:BENEFIT_CODE,:ASSESSMENT_ID,:APPLICATION_ID,");

                        sb.Append(":SUB_BENEFIT_CODE,:TOTAL_DAYS,:CLAIM_AMOUNT,:APPROVED_AMOUNT");
                        // The creation date is the database's current date, spliced in as SQL from
                        // DBSyntax rather than bound as a value.
                        sb.Append(",").Append(DBSyntax.GetSysdateSyntax());
                        sb.Append(",:CREATED_BY)");
                        // Listed in the order of the insert's placeholders; the application id is
                        // bound as AppId itself here, not as its string form, and the creator is
                        // the current user name from UserGlobals.
                        OracleParameter[] insertParameters = new OracleParameter[]{
                                                                 new OracleParameter("ORG_ID", claimModel.OrgId),
                                                                 new OracleParameter("CLAIM_YEAR", claimModel.CLAIM_YEAR),
                                                                 new OracleParameter("BRANCH_ID", claimModel.BranchId),
                                                                 new OracleParameter("SUB_PRODUCT_CODE", claimModel.SubProductCode),
                                                                 new OracleParameter("CLAIM_NO", claimModel.ClaimNo),
                                                                 new OracleParameter("BENEFIT_CODE", claimModel.BENEFIT_CODE),
                                                                 new OracleParameter("ASSESSMENT_ID", claimModel.ASSESSMENT_ID),
                                                                 new OracleParameter("APPLICATION_ID", claimModel.AppId),
                                                                 new OracleParameter("SUB_BENEFIT_CODE", item.BENEFIT_CODE),
                                                                 new OracleParameter("TOTAL_DAYS", item.TotalDays),
                                                                 new OracleParameter("CLAIM_AMOUNT", item.ClaimAmount),
                                                                 new OracleParameter("APPROVED_AMOUNT", item.ApprovedAmount),
                                                                 new OracleParameter("CREATED_BY", UserGlobals.GetUserName())
                                                            };
                        // Uses the same command as the delete, so every insert runs inside the
                        // transaction that ExecuteTransaction controls.
                        DB.ExecuteDML(sb.ToString(), insertParameters, command);

                    }
                }
            };

            // The delete and inserts run only when this call executes the body; building the
            // delegate above issues no statement.
            transactionHandler.ExecuteTransaction(transactionBody);
        }
    }

}
