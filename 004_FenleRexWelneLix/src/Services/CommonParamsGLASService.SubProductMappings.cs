/*
 * Reads product set-up data from Oracle tables: a sub-product's refund premiums, expense margins,
 * benefits, charges, payment modes, covers, underwriting checks and commission slabs, plus the
 * question and decision mappings for sub-products, benefits and underwriting process types. Each
 * method takes its key values from a ProductDTO or CommonParamsDataModel and wraps them in named
 * OracleParameter objects. It then builds the SELECT in a StringBuilder with matching :NAME
 * placeholders and passes both to DB.ExecuteQuery, returning the DataTable unchanged. Coded
 * columns become display text through CASE expressions or joins to the generic parameter setup
 * tables. These methods keep no state of their own and can be called in any order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;

using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;


namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {
        /// <summary>
        /// Returns the refund premium rows for one sub-product header. Each row pairs an
        /// ATTAINED_PERIOD with a REFUND_PREM_PERCENTAGE and carries its effective date range. All
        /// four of ORG_ID, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE and HD_CODE must match.
        /// </summary>
        public DataTable GetSubProductPremiumDetail(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("HD_CODE", model.HDCode) };

            // The effective dates come back as text formatted with the
            // DateFormats.DD_MON_YYYY_DASH mask, not as DATE values, so callers receive strings in
            // those two columns. The mask is joined into the SQL text rather than bound as a
            // parameter.
            StringBuilder sb = new StringBuilder("select ORG_ID,MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, HD_CODE, DTL_CODE, ATTAINED_PERIOD,REFUND_PREM_PERCENTAGE, to_char(EFFECTIVE_START_DATE, '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_START_DATE,to_char( EFFECTIVE_END_DATE,  '" + DateFormats.DD_MON_YYYY_DASH + "') EFFECTIVE_END_DATE ");

            sb.Append("  ");
            sb.Append(" from GLAS_SUB_PROD_REFUND_PRM_DTL_T a");

            sb.Append(" where ");
            sb.Append(" a.ORG_ID=:ORG_ID ");
            sb.Append(" and a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            sb.Append(" AND HD_CODE= :HD_CODE"); 

            sb.Append(" order by a.HD_CODE");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the expense margin rows mapped to one sub-product header, each with its loading
        /// percentage and the margin description from the expense margin setup.
        /// </summary>
        public DataTable GetSubProductDetailExpense(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("HD_CODE", model.HDCode) };
            StringBuilder sb = new StringBuilder("select a.ORG_ID,MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE, HD_CODE,   EXPENSE_CODE, MARGIN_DESC, a.LOADING_PERCENTAGE");
            sb.Append("  ");
            sb.Append(" from GLAS_SUB_PROD_EXP_MARGIN_DTL_T a, GLAS_EXPENSE_MARGIN_SETUP_T  b ");

            // This comma join works as an inner join. An expense row is returned only if its
            // EXPENSE_CODE equals a MARGIN_CODE in the same org's margin setup, which is where
            // MARGIN_DESC comes from. Expense rows without such a setup entry are absent from the
            // result.
            sb.Append(" where  a.Org_id = b.Org_id and   b.MARGIN_CODE = a.EXPENSE_CODE and ");
            sb.Append(" a.ORG_ID=:ORG_ID ");
            sb.Append(" and a.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE and a.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            sb.Append(" AND HD_CODE= :HD_CODE");
            sb.Append(" order by a.HD_CODE");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the risk-profile questions mapped to a sub-product, with every column of the
        /// mapping and of the question setup, the factor description and a readable question type.
        /// APPLICATION_ID is used only to pick the parameter setup header that holds the question
        /// type descriptions.
        /// </summary>
        public DataTable GetSubProductQuestionMapping(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            StringBuilder sb = new StringBuilder("select b.DESCRIPTION AS QUEST_TYPE_DESC,a.*,RPQ.*,RPF.FACTOR_DESC from GLAS_SUB_PROD_QUESTIONS_T a " +
                                                 " left join PF_RISK_PROF_QUESTION_SETUP_T RPQ on a.ORG_ID=RPQ.ORG_ID AND a.QUESTION_ID=RPQ.QUESTION_ID ");

            // The header row named 'Checklist Type' for this org and application is joined so that
            // its detail rows can translate the question type code.
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:APPLICATION_ID and c.SETUP_NAME='Checklist Type' ");
            // The detail row's SHORT_CODE is matched to the mapping's QUESTION_TYPE, and its
            // DESCRIPTION becomes QUEST_TYPE_DESC. Both joins are outer, so a question type with
            // no setup entry still returns its row, with a null QUEST_TYPE_DESC.
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.SHORT_CODE=a.QUESTION_TYPE ");
            // After the value set outer join, the comma adds the risk profile factor table as a
            // plain cross join. That join is narrowed only by the factor condition in the WHERE
            // clause that follows.
            sb.Append(" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID), PF_RISK_PROFILE_FACTOR_T RPF ");
            // The question setup is left-joined, yet the WHERE clause demands RPQ.ACTIVE='Y' and a
            // factor match. Because of that, mapping rows whose question is missing or inactive
            // are dropped, as with an inner join. MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE are
            // unqualified and resolve to whichever joined table has those columns.
            sb.Append(" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and a.ORG_ID=:ORG_ID and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE And SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Same query shape as GetSubProductQuestionMapping, but against the benefit-level question
        /// table, with BENEFIT_CODE as an extra filter.
        /// </summary>
        public DataTable GetSubProductBenefitQuestionMapping(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("BENEFIT_CODE", model.BenefitCode) };
            StringBuilder sb = new StringBuilder("select b.DESCRIPTION AS QUEST_TYPE_DESC,a.*,RPQ.*,RPF.FACTOR_DESC from GLAS_SUB_PROD_BENF_QUES_T a " +
                                                 " left join PF_RISK_PROF_QUESTION_SETUP_T RPQ on a.ORG_ID=RPQ.ORG_ID AND a.QUESTION_ID=RPQ.QUESTION_ID ");

            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:APPLICATION_ID and c.SETUP_NAME='Checklist Type' ");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.SHORT_CODE=a.QUESTION_TYPE ");
            sb.Append(" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID), PF_RISK_PROFILE_FACTOR_T RPF ");
            // As in the sub-product version, only questions that are set up, active and linked to
            // a risk profile factor are returned.
            sb.Append(" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and a.ORG_ID=:ORG_ID and MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE And SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE And BENEFIT_CODE = :BENEFIT_CODE ");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the risk-profile questions mapped to one underwriting process type. It uses the
        /// same joins, question type lookup and active-question filter as the sub-product question
        /// queries, keyed by PROCESS_TYPE_ID instead of product codes.
        /// </summary>
        public DataTable GetProcessTypeQuestionMapping(CommonParamsDataModel model)
        {
            OracleParameter[] oparams = { new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("PROCESS_TYPE_ID", model.ProcessTypeId) };
            StringBuilder sb = new StringBuilder("select b.DESCRIPTION AS QUEST_TYPE_DESC,a.*,RPQ.*,RPF.FACTOR_DESC  ");
            sb.Append(" from IL_UND_PROCESS_TYPE_QUESTION_T a  ");
            sb.Append(" left join PF_RISK_PROF_QUESTION_SETUP_T RPQ on a.ORG_ID=RPQ.ORG_ID AND a.QUESTION_ID=RPQ.QUESTION_ID ");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:APPLICATION_ID and c.SETUP_NAME='Checklist Type' ");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.SHORT_CODE=a.QUESTION_TYPE ");
            sb.Append(" left outer join PF_VALUESETS_T VS on (RPQ.VALUESET_ID=VS.VALUESET_ID), PF_RISK_PROFILE_FACTOR_T RPF ");
            sb.Append(" where RPQ.RISK_PROFILE_FACTOR_ID=RPF.FACTOR_ID and RPQ.ACTIVE='Y' and a.ORG_ID=:ORG_ID and a.PROCESS_TYPE_ID=:PROCESS_TYPE_ID ");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the underwriting decisions mapped to one process type, each with its description
        /// from the decision setup.
        /// </summary>
        public DataTable GetProcessTypeDecisionMapping(CommonParamsDataModel model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("PROCESS_TYPE_ID", model.ProcessTypeId) };
            StringBuilder sb = new StringBuilder("select a.*, decision.DECISION_DESC  ");
            sb.Append(" from IL_UNDWT_PROC_DECISION_MAP_T a  ");
            // A left join, so a mapped decision code with no setup row is still returned, with a
            // null DECISION_DESC.
            sb.Append(" left join IL_DECISION_SETUP_T decision on (a.ORG_ID=decision.ORG_ID AND a.DECISION_CODE=decision.DECISION_CODE) ");
            sb.Append(" where a.ORG_ID=:ORG_ID and a.PROCESS_TYPE_ID=:PROCESS_TYPE_ID ");
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }


        /// <summary>
        /// Returns the age limit rows for a sub-product benefit, together with the description of
        /// the relation each row applies to.
        /// </summary>
        public DataTable GetProductBenefitMinMaxMapping(CommonParamsDataModel model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId)
                                            , new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                                            , new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode)
                                            , new OracleParameter("APPLICATION_ID", model.AppId)
                                            , new OracleParameter("BENEFIT_CODE", model.BenefitCode) };

            StringBuilder sb = new StringBuilder("select a.*,b.relation_desc from SUB_PROD_BEN_AGE_LIMIT_T a ");
            // A left join, so a row whose relation code has no entry in the relation setup keeps a
            // null relation_desc.
            sb.Append("  left join GLAS_RELATION_SETUP_T b on (a.org_id=b.org_id and a.relation=b.relation_code)");

            // The WHERE clause is generated by DB.GetWhereFromParamWithAlias from the five
            // parameters above, using table alias a, so the placeholders come from the helper
            // rather than from this text.
            sb.Append(DB.GetWhereFromParamWithAlias(oparams, "a"));
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the commission and override rates of one commission slab for a sub-product, with
        /// a description of each agency type.
        /// </summary>
        public DataTable GetSubProductCommissionRatesDetail(CommonParamsDataModel model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode), new OracleParameter("SLAB_ID", model.SlabId) };
            // COMM_TYPE 'O' is shown as 'Override' and 'C' as 'Commission'. Any other value,
            // including null, becomes 'N/A' in the COMMTYPE column. For example, a row with
            // COMM_TYPE 'C' yields COMMTYPE 'Commission'.
            StringBuilder sb = new StringBuilder("select a.ORG_ID,a.APPLICATION_ID, c.DESCRIPTION, a.SLAB_ID,COMM_TYPE, AGENCY_TYPE, a.LEVEL_ID, case a.COMM_TYPE when 'O' then 'Override' when 'C' then 'Commission' else 'N/A' end COMMTYPE, COMM_PERCENTAGE, COMM_TYPE, MAIN_PRODUCT_CODE, SUB_PRODUCT_CODE ");
            sb.Append("  ");
            sb.Append(" from TK_COMM_SLAB_DTL_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c   ");
            // The agency type description comes from the generic parameter setup header named
            // 'AGENCY TYPE'. Its detail rows are tied to the header by org, application and setup
            // id.
            sb.Append(" where  a.Org_Id = b.Org_Id and b.Org_id = c.Org_Id and b.Application_Id = c.Application_Id and b.Setup_id = c.Setup_Id and b.Setup_Name ='AGENCY TYPE' ");
            sb.Append(" and a.ORG_ID= :ORG_ID ");
            sb.Append(" and c.APPLICATION_ID= :APPLICATION_ID ");
            sb.Append(" and a.MAIN_PRODUCT_CODE= :MAIN_PRODUCT_CODE ");
            sb.Append(" and a.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            sb.Append(" and a.SLAB_ID= :SLAB_ID ");
            // Agency types are matched on the detail row's ABBREVIATION. Slab rows whose
            // AGENCY_TYPE has no matching abbreviation under that header are not returned.
            sb.Append(" and c.ABBREVIATION=a.AGENCY_TYPE");
            sb.Append(" order by a.SLAB_ID");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the benefits mapped to a sub-product with their term, sum assured and age
        /// limits, flags and the benefit description. Nullable columns are given defaults before
        /// they reach the caller.
        /// </summary>
        public DataTable GetSubProductBenefitMapping(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId)
                                            , new OracleParameter("APPLICATION_ID", model.AppId)
                                            , new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                                            , new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            StringBuilder sb = new StringBuilder(@"select d.GROUP_CODE,d.WAKALA_PERCENT,d.SAR_ON,d.MIN_PAYMENT_TERM,d.MAX_PAYMENT_TERM");
            sb.Append(",d.INDEXATION_ON,d.LOADING_FACTOR_TYPE,d.LOADING_FACTOR_VALUE,d.BENEFIT_CODE, a.BENEFIT_DESC");
            sb.Append(", d.ORG_ID, d.MAIN_PRODUCT_CODE, d.SUB_PRODUCT_CODE,d.DISPLAY_ORDER,d.ATTACHMENT,d.ATTACHMENT ATTACHMENT_file ");
            sb.Append(" , d.BENEFIT_CODE, d.MAPPING_TYPE, d.DEFAULT_TAG, d.CLASS_TYPE");
            // A MAPPING_TYPE of 'B' reads 'BASIC', and every other value, null included, reads
            // 'RIDER'.
            sb.Append(", case d.MAPPING_TYPE when 'B' then 'BASIC' else 'RIDER' END MAPPING_TYPE_DESC");
            sb.Append(", d.POST_RETIREMENT, d.REMARKS ");
            // DBSyntax.NVL supplies the null-replacement function name, so missing values arrive
            // as defaults. A null MIN_TERM comes back as 0, a null BUILT_IN as 'N', and a null
            // CHARGABLE as 'Y'.
            sb.Append(" , " + DBSyntax.NVL + "(d.MIN_TERM,0) MIN_TERM");
            sb.Append(", " + DBSyntax.NVL + "(d.MAX_TERM,0) MAX_TERM");
            sb.Append(", " + DBSyntax.NVL + "(d.MATURITY_AGE,0) MATURITY_AGE");
            sb.Append("," + DBSyntax.NVL + "(d.BUILT_IN,'N') BUILT_IN");
            sb.Append(", " + DBSyntax.NVL + "(d.CHARGABLE,'Y') CHARGABLE");
            sb.Append(", " + DBSyntax.NVL + "(d.BENEFIT_TERM_TYPE,'N') BENEFIT_TERM_TYPE");
            sb.Append(", MIN_SA, MAX_SA, MIN_AGE, MAX_AGE,TERM_WISE_TAG");
            // Only 'N' and 'Y' are translated in TERM_WISE_TAGE; any other TERM_WISE_TAG value
            // gives null.
            sb.Append(", case TERM_WISE_TAG when 'N' then 'NO' when 'Y' then 'Yes' end TERM_WISE_TAGE");
            sb.Append(", d.CALCULATION_ORDER,d.SA_TYPE,d.MIN_SA_CAP,d.MAX_SA_CAP,a.CALCULATION_TYPE_IL ");
            sb.Append("," + DBSyntax.NVL + "(d.CONT_RATE_BASIS,'N') CONT_RATE_BASIS ");
            sb.Append("," + DBSyntax.NVL + "(d.MAX_DAYS_HCA, 0) MAX_DAYS_HCA ");
            sb.Append(" from GLAS_BENEFIT_SETUP_T a,  GLAS_SUB_PROD_BENEFIT_MAP_T d");
            sb.Append(" where a.org_id = d.org_id and  a.BENEFIT_CODE = d.BENEFIT_CODE ");
            // APPLICATION_ID filters the benefit setup (alias a), while the product keys filter
            // the mapping table (alias d). The parameters are listed in the same order as their
            // placeholders appear here.
            sb.Append(" and d.ORG_ID=:ORG_ID and a.Application_ID = :APPLICATION_ID ");
            sb.Append(" and d.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            sb.Append(" and d.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            sb.Append(" order by a.BENEFIT_CODE");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the charges attached to a sub-product, with the charge description from the
        /// charge setup and defaults for the nullable amount and tag columns.
        /// </summary>
        public DataTable GetSubProductChargesMapping(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId)
                                            , new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                                            , new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            StringBuilder sb = new StringBuilder("select a.ORG_ID, b.MAIN_PRODUCT_CODE, b.SUB_PRODUCT_CODE, b.CHARGE_CODE, a.CHARGE_DESC, b.FREQUENCY_CODE  ");
            // A null flat amount becomes 0, and a null mandatory or chargeable tag becomes 'N'.
            sb.Append(" ,b.CHARGE_RATE, " + DBSyntax.NVL + "(b.CHARGE_FLAT_AMT,0) CHARGE_FLAT_AMT, " + DBSyntax.NVL + "(b.MANDATORY_TAG,'N') MANDATORY_TAG, " + DBSyntax.NVL + "(CHARGEABLE_TAG, 'N') CHARGEABLE_TAG,");
            // APPLY_ON is returned twice. The readable form keeps the name APPLY_ON, and the raw
            // code moves to APPLY_ON_VAL. Codes other than 'C' or 'S' give an empty string, which
            // Oracle stores as NULL.
            sb.Append(" CASE WHEN APPLY_ON='C' THEN 'Contribution' WHEN APPLY_ON='S' THEN 'Sum Covered' ELSE '' END APPLY_ON, APPLY_ON APPLY_ON_VAL ");
            sb.Append(" ,b.DEFAULT_TAG,b.MIN_AMOUNT,b.MAX_AMOUNT from TK_CHARGES_SETUP_T a, GLAS_SUB_PRODUCT_CHARGES_T b ");
            sb.Append(" where a.ORG_ID = b.ORG_ID  and a.CHARGE_CODE = b.CHARGE_CODE ");
            sb.Append(" and b.ORG_ID=:ORG_ID ");
            sb.Append(" and b.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            sb.Append(" and b.SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");
            sb.Append(" order by a.CHARGE_CODE");
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the payment modes allowed for a sub-product, with loading, contribution limits,
        /// grace and renewal day counts, and the mode description.
        /// </summary>
        public DataTable GetSubProductPayments(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("APPLICATION_ID", model.AppId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            StringBuilder sb = new StringBuilder("select c.ORG_ID, c.SUB_PRODUCT_CODE, c.PAYMENT_MODE, c.LOADING_RATE, b.DESCRIPTION, c.FLAT_AMOUNT,MIN_CONTRIBUTION,MAX_CONTRIBUTION,c.GRACE_PERIOD_DAYS,c.DAYS_RENEW_INTIMATION_BEFORE,c.DAYS_RENEW_INTIMATION_AFTER,c.DAYS_AUTO_RENEWAL_TOPUP  ");
            sb.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_SUB_PROD_P_MODE_LOAD_T c ");
            sb.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            sb.Append(" and b.ORG_ID= :ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.APPLICATION_ID = :APPLICATION_ID ");
            // Payment mode codes are matched to the ABBREVIATION of detail rows under the setup
            // header named 'PAYMENT MODE' for this org and application. Modes without a matching
            // setup row are dropped.
            sb.Append(" and a.SETUP_NAME='PAYMENT MODE'   and b.ABBREVIATION = c.PAYMENT_MODE ");
            // Only SUB_PRODUCT_CODE identifies the product here; no main product code is bound.
            sb.Append(" and c.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            sb.Append(" order by c.PAYMENT_MODE");

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the cover codes of a sub-product with the age band and default tag of each,
        /// ordered by cover code.
        /// </summary>
        public DataTable GetSubProductCoverMultiple(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            StringBuilder sb = new StringBuilder("select b.ORG_ID, b.SUB_PRODUCT_CODE, b.COVER_CODE, b.AGE_FROM, b.AGE_TO,  b.DEFAULT_TAG  ");
            sb.Append(" from TK_SUB_PRODUCT_COVER_T b ");
            sb.Append(" where b.ORG_ID= :ORG_ID ");
            sb.Append(" and b.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE");
            sb.Append(" order by b.COVER_CODE");
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the underwriting checks of a sub-product with their standard values and readable
        /// check and value types.
        /// </summary>
        public DataTable GetSubProductUnderwritingChecks(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode) };
            // CHECK_TYPE 1 reads 'AP-AI' and 2 reads 'BMI'. VALUE_TYPE 'S' reads 'Single' and 'R'
            // reads 'Range'. Any other code leaves the matching display column null.
            StringBuilder sb = new StringBuilder("select ORG_ID,SUB_PRODUCT_CODE,MAIN_PRODUCT_CODE,STANDARD_VALUE1,STANDARD_VALUE2,CHECK_TYPE,VALUE_TYPE,case CHECK_TYPE when 1 then 'AP-AI' when 2 then 'BMI' end CHECK_TYPE1,case VALUE_TYPE when 'S' then 'Single' when 'R' then 'Range' end VALUE_TYPE1 ");
            sb.Append(" from GLAS_SUB_PROD_UNDWT_CHECKS_T  ");
            sb.Append(" where ORG_ID= :ORG_ID ");
            sb.Append(" and SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE ");
            sb.Append(" order by CHECK_TYPE");
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Returns the riders mapped to a benefit of a sub-product. Each rider code is joined back
        /// to the benefit setup for its description, and the benefit itself must exist in the
        /// sub-product benefit mapping.
        /// </summary>
        public DataTable SetCustomerQueryForBenfitRiderMapping(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId)
                                        , new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode)
                                        , new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                                        , new OracleParameter("BENEFIT_CODE", model.BenefitCode) };

            System.Text.StringBuilder sb = new System.Text.StringBuilder("	SELECT a.ORG_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.BENEFIT_CODE,a.RIDER_MAPPING_CODE,c.BENEFIT_DESC  ");
            sb.Append(" FROM GLAS_SUB_PROD_BEN_RIDER_MAP_T a INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T b ");
            sb.Append(" ON a.ORG_ID =b.ORG_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.BENEFIT_CODE = b.BENEFIT_CODE ");
            sb.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T C ON b.ORG_ID = c.ORG_ID ");
            // The four product parameters are passed to GetWhereFromParamWithAlias under alias a
            // to form the WHERE clause. The application condition on c is then added as literal
            // SQL.
            sb.Append(" AND a.RIDER_MAPPING_CODE =c.BENEFIT_CODE ").Append(DB.GetWhereFromParamWithAlias(oparams,"a")).Append(" and c.APPLICATION_ID=:APPLICATION_ID");
            // APPLICATION_ID is added only after the WHERE clause has been built, so the helper
            // never turns it into a condition on a. Appending it at the end keeps the array in the
            // same order as the placeholders, with :APPLICATION_ID last.
            oparams = oparams.Concat(new[] { new OracleParameter("APPLICATION_ID", model.AppId) }).ToArray();

            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

        /// <summary>
        /// Same query as SetCustomerQueryForBenfitRiderMapping, but it reads the riders that share
        /// limits with a benefit instead of its rider mapping table.
        /// </summary>
        public DataTable SetCustomerQueryForLoadLimitSharingRiders(ProductDTO model)
        {
            OracleParameter[] oparams = { new OracleParameter("ORG_ID", model.OrgId)
                                        , new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode)
                                        , new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                                        , new OracleParameter("BENEFIT_CODE", model.BenefitCode) };

            StringBuilder sb = new StringBuilder("	SELECT a.ORG_ID,a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE,a.BENEFIT_CODE,a.RIDER_MAPPING_CODE,c.BENEFIT_DESC  ");
            sb.Append(" FROM GLAS_SUB_PROD_LIMIT_SH_RIDER_T a INNER JOIN GLAS_SUB_PROD_BENEFIT_MAP_T b ");
            sb.Append(" ON a.ORG_ID =b.ORG_ID AND a.MAIN_PRODUCT_CODE = b.MAIN_PRODUCT_CODE AND a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE AND a.BENEFIT_CODE = b.BENEFIT_CODE ");
            sb.Append(" INNER JOIN GLAS_BENEFIT_SETUP_T C ON b.ORG_ID = c.ORG_ID ");
            sb.Append(" AND a.RIDER_MAPPING_CODE =c.BENEFIT_CODE " );
            // The clause is generated from the four product parameters with alias a, before
            // APPLICATION_ID exists in the array.
            sb.Append(DB.GetWhereFromParamWithAlias(oparams,"a"));
            sb.Append(" and c.APPLICATION_ID=:APPLICATION_ID");
            // The application parameter is appended last, matching the :APPLICATION_ID placeholder
            // that follows the generated clause.
            oparams = oparams.Concat(new[] { new OracleParameter("APPLICATION_ID", model.AppId) }).ToArray();
            return DB.ExecuteQuery(sb.ToString(), oparams);
        }

    }

}
