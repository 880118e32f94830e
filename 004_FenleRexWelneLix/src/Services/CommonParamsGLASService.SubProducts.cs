/*
 * Reads insurance setup data from Oracle: treaties, payment-mode loadings, document templates, sub
 * products, rating-table rates, the credit shield tag, freeze dates and treaty-benefit limits.
 * Each method builds an OracleParameter array and an SQL string, passes both to DB.ExecuteQuery
 * and returns what it gives back. GetProductCreditShieldTag is the one exception: it reduces that
 * result to a single string. The methods keep no state between calls and can be called in any
 * order. Some inputs are bound as named placeholders, while others are written straight into the
 * SQL text, so a change to one must be matched in the other.
 */
using System;
using System.Linq;
using System.Text;

using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public partial class CommonParamsGLASService
    {

        /// <summary>
        /// Returns reinsurance treaty rows of type 'R'. Each row carries its effective start date
        /// as text in the DateFormats.DD_MM_YYYY pattern. Its abbreviation and description come
        /// from the generic parameter setup named 'TREATY SETUP', matched on ABBREVIATION =
        /// TREATY_CODE.
        /// </summary>
        public DataTable GetStandardTreaty(BaseDTO model)
        {
            // The entries follow the order in which their placeholders appear in the SQL; keep
            // that order when adding placeholders.
            var parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("TREATY_TYPE",   "R"),
                new OracleParameter("SETUP_NAME",   "TREATY SETUP")
            };




            // These are inner joins, so a treaty with no matching 'TREATY SETUP' detail row is
            // dropped from the result rather than returned without a description.
            string query = @"select 
                                c.ORG_ID, c.TREATY_CODE, c.TREATY_DETAIL_CODE 
                                ,to_char(EFFECTIVE_START_DATE,'"+ DateFormats.DD_MM_YYYY + @"') EFFECTIVE_DATE
                                ,b.ABBREVIATION,b.DESCRIPTION
                          from 
                                GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_TREATY_DTL_SETUP_T c " +

                                " where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID " +
                                " and b.ABBREVIATION = c.TREATY_CODE " +
                                " and a.ORG_ID=:ORG_ID and c.TREATY_TYPE=:TREATY_TYPE " +
                                " and a.SETUP_NAME=:SETUP_NAME"
                                ;
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Lists the payment modes of one sub product with their flat amount and loading rate. Each
        /// mode is labelled from the 'PAYMENT MODE' parameter setup of the given application. A
        /// mode missing from that setup is left out, because all joins are inner joins.
        /// </summary>
        public DataTable GetProductPaymentMode(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[] {
              
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("SETUP_NAME",   "PAYMENT MODE"),
                new OracleParameter("APPLICATION_ID", model.AppId)
            };




            // The header and detail setup tables are matched on APPLICATION_ID as well as ORG_ID
            // and SETUP_ID. The loading table c is matched only on ORG_ID and sub product code.
            string query = @"select 
                                c.ORG_ID, c.PAYMENT_MODE, C.FLAT_AMOUNT,  
                                c.LOADING_RATE
                                ,b.ABBREVIATION,b.DESCRIPTION
                          from 
                                GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_SUB_PROD_P_MODE_LOAD_T c " +

                                " where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID= b.APPLICATION_ID  and a.SETUP_ID = b.SETUP_ID " +
                                " and b.ORG_ID = c.ORG_ID " +
                                " and c.SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE" +
                                " and b.ABBREVIATION = c.PAYMENT_MODE " +
                                " and a.ORG_ID=:ORG_ID" +
                                " and a.SETUP_NAME=:SETUP_NAME" +
                                " and a.APPLICATION_ID= :APPLICATION_ID"
                                ;
           
            return DB.ExecuteQuery(query, parameters);

        }


        /// <summary>
        /// Returns the printing templates for a document type as the UNION of two sets. The first
        /// set is templates with no sub-product mapping at all, which apply to every sub product.
        /// The second set is templates mapped to the requested sub product. For example, template A
        /// with no mapping rows appears for any SubProductCode. Template B mapped only to sub
        /// product X appears only when SubProductCode is X. UNION also removes rows that are fully
        /// duplicated.
        /// </summary>
        public DataTable GetDocPrinting(CommonParamsDataModel model)
        {
            // Each filter is repeated with a _1 suffix because both halves of the UNION need their
            // own placeholders. AppId is bound as a string.
            var parameters = new OracleParameter[] {
              
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("DOCTYPE_CODE", model.DocType),
                new OracleParameter("APPLICATION_ID", model.AppId.ToString()),
                new OracleParameter("ORG_ID_1", model.OrgId),
                new OracleParameter("DOCTYPE_CODE_1", model.DocType),
                new OracleParameter("APPLICATION_ID_1", model.AppId.ToString()),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),

            };

            var sb = new StringBuilder("select ");
            sb.Append(" a.ORG_ID,a.DOC_PRINTING_CODE,a.DOC_PRINTING_DESC");
            sb.Append(",a.TEMPLATE_NAME,a.ATTACHMENT,a.TEMPLATE_TYPE");
            sb.Append(",a.SHOW_AFTER_LOCK,a.REPRINTING_TAG ");

            sb.Append(" FROM DOC_PRINTING_SETUP_T a ");
            sb.Append(" INNER JOIN DOC_PRINTING_DOC_MAPPING_T p ON ");
            sb.Append(" p.DOC_PRINTING_CODE = a.DOC_PRINTING_CODE AND a.ORG_ID = p.ORG_ID AND a.APPLICATION_ID = p.APPLICATION_ID ");
            sb.Append(" WHERE a.ORG_ID =:ORG_ID AND p.DOCTYPE_CODE = :DOCTYPE_CODE AND a.APPLICATION_ID = :APPLICATION_ID");
            // The NOT EXISTS keeps the first half to templates absent from
            // DOC_PRINTING_SUB_PRODUCT_MAP_T. This stops a mapped template from leaking to other
            // sub products.
            sb.Append(" AND NOT EXISTS ( SELECT 'x' FROM DOC_PRINTING_SUB_PRODUCT_MAP_T dps WHERE dps.org_id = a.org_id AND dps.APPLICATION_ID = a.APPLICATION_ID AND dps.DOC_PRINTING_CODE = a.DOC_PRINTING_CODE) ");
            sb.Append(" UNION ");
            sb.Append(" SELECT ");
            sb.Append(" a.ORG_ID,a.DOC_PRINTING_CODE, ");
            sb.Append(" a.DOC_PRINTING_DESC,a.TEMPLATE_NAME, ");
            sb.Append(" a.ATTACHMENT,a.TEMPLATE_TYPE, ");
            sb.Append(" a.SHOW_AFTER_LOCK,a.REPRINTING_TAG ");

            sb.Append(" FROM DOC_PRINTING_SETUP_T a ");
            sb.Append(" INNER JOIN DOC_PRINTING_DOC_MAPPING_T p ");
            sb.Append(" ON p.DOC_PRINTING_CODE = a.DOC_PRINTING_CODE AND a.ORG_ID = p.ORG_ID AND a.APPLICATION_ID = p.APPLICATION_ID ");
            // The inner join to the sub-product map makes the second half return only templates
            // that have a mapping row for SUB_PRODUCT_CODE.
            sb.Append(" INNER JOIN DOC_PRINTING_SUB_PRODUCT_MAP_T dps ");
            sb.Append(" ON dps.org_id = a.org_id AND dps.APPLICATION_ID = a.APPLICATION_ID AND dps.DOC_PRINTING_CODE = a.DOC_PRINTING_CODE ");
            sb.Append(" WHERE a.ORG_ID = :ORG_ID_1 ");
            sb.Append(" AND p.DOCTYPE_CODE = :DOCTYPE_CODE_1 ");
            sb.Append(" AND a.APPLICATION_ID = :APPLICATION_ID_1 ");
            sb.Append(" AND dps.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE ");

           

            return DB.ExecuteQuery(sb.ToString(), parameters);

        }

        /// <summary>
        /// Lists the sub products of an organisation and application, with pricing and
        /// configuration columns. Two optional filters can narrow the list: one by distribution
        /// channel and model, one by partner.
        /// </summary>
        public DataTable GetSubProduct(CommonParamsDataModel model)
        {



            var parameters = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID2", model.AppId),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId) };


            // The channel filter is used only when ChannelId and ModelId are both non-zero. The
            // same test at the later check must stay identical, so that the placeholders in the
            // SQL and this array always agree.
            if (model.ChannelId != 0 && model.ModelId != 0)
            {
                parameters = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID2", model.AppId),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId)
            };
            }

            var sb = new StringBuilder("select ");
            sb.Append("a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE");
            // The description is built as main-product description, " - ", then sub-product
            // description. With Oracle's concatenation rules, a sub product whose main product has
            // no setup row gives " - " followed by its own description.
            sb.Append(", b.DESCRIPTION||' - '||a.DESCRIPTION as DESCRIPTION, a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, a.CONT_MARGIN,a.SECOND_LIFE");
            sb.Append(", a.LAST_AGE_INDEX, a.WAKALA_FEES, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME, a.MIN_CONTRIBUTION, a.ACTIVE ");
            sb.Append(", a.MAX_MATURITY_AGE, a.BENEFICIARY_TAG, a.OFFER_SPREAD_RATE BID_OFFER, a.CONTRIBUTION_TYPE_IL, a.PRODUCT_TYPE_IL");
            sb.Append(", a.ALLOW_REVERSE_CALC,a.PAY_TERM,a.AUTO_CALCULATION_TAG ,a.SURRENDER_PROCESSING_FEE,INPUT_BASIS,a.ILLUSTRATION_DETAILS_BASES ");
            // NVL defaults give 0 for missing fund switch charges and 'N' for a missing
            // need-analysis flag, so callers do not receive nulls in these two columns.
            sb.Append(",").Append(DBSyntax.NVL).Append("(a.FUND_SWITCH_CHARGES,0) FUND_SWITCH_CHARGES");
            sb.Append(",").Append(DBSyntax.NVL).Append("(a.NEED_ANALYSIS_REQD,'N') NEED_ANALYSIS_REQD");
            sb.Append(" from ");
            sb.Append(" GLAS_SUB_PRODUCT_SETUP_T a");
            // Left outer joins keep every sub product even when the 'MAIN PRODUCT' setup header or
            // detail row is missing. APPLICATION_ID2 is a separate placeholder for the same AppId,
            // because this join comes before the WHERE clause.
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:APPLICATION_ID2 and c.SETUP_NAME='MAIN PRODUCT' ");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION= to_char(a.MAIN_PRODUCT_CODE)");
            sb.Append(" where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID ");

            if (model.ChannelId != 0 && model.ModelId != 0)
            {

                // Keeps only sub products that have a commission setup row for the given channel
                // and model.
                sb.Append(" and exists (select 'y' ");
                sb.Append("from ILAS_SUB_PROD_COMM_SETUP_T c ");
                sb.Append("where c.ORG_ID=a.ORG_ID and c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE and c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE ");
                sb.Append("and c.DISTRIBUTIN_CHANNEL = :CHANNEL_ID and c.CHANNEL_MODEL = :MODEL_ID) ");
            }

            // Partner filtering is skipped when PartnerId is 0. The PartnerId value is written
            // into the SQL text as a quoted literal rather than bound, so it needs no entry in the
            // parameter array.
            if (model.PartnerId != 0)
            {

                // A sub product passes if its main product is mapped to the partner, or if the
                // partner has no product mappings at all. For example, a partner with mappings
                // only for main product 10 sees only product 10's sub products. A partner with no
                // mappings sees every sub product.
                sb.Append(" and (exists (select 'y' ");
                sb.Append("from AM_PARTNER_PRODUCT_MAP_T c ");
                sb.Append("where c.ORG_ID=a.ORG_ID and c.PRODUCT_ID = a.MAIN_PRODUCT_CODE ");
                sb.Append("and c.PARTNER_ID = '").Append(model.PartnerId).Append("') or ");
                sb.Append("not exists(select 'y' from AM_PARTNER_PRODUCT_MAP_T c ");
                sb.Append("where c.ORG_ID=a.ORG_ID and c.PARTNER_ID = '").Append(model.PartnerId).Append("')) ");
            }


            return DB.ExecuteQuery(sb.ToString(), parameters);
        }

        /// <summary>
        /// Looks up the contribution rate from rating header 1 of the sub product. The row must be
        /// in the sum-covered band and benefit given by the model, and be effective on its
        /// effective date. Each per-dimension flag on the header then decides whether term, age,
        /// policy year, gender, smoker and payment term must match. DISTINCT collapses detail rows
        /// that carry the same rate into one row.
        /// </summary>
        public DataTable GetContributionRate(CommonParamsDataModel model)
        {

            // Only gender and smoker are bound as parameters. The integer values read here, and
            // the sum covered, are written into the SQL text.
            int ageAtEntry = model.age;
            int policyTerm = model.PolicyTerm;
            int policyYear = model.PolicyYear;
            string doctype = model.IssueDate;
            string gender = model.Gender;
            int paymentterm = model.PaymentTerm;
            string smoker = model.SmokerTag;
            int rceode = model.RiderCode;
            var parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE",   model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE",   model.SubProductCode),
                new OracleParameter("GENDER",   (object)gender ?? DBNull.Value),
                new OracleParameter("SMOKER",   (object)smoker ?? DBNull.Value)
            };
            string query = @"SELECT distinct RTD.RATE 
                      FROM IL_RATING_TABLE_HD_T RTH
                           INNER JOIN IL_RATING_TABLE_BANDS_T RTB
                              ON (    RTH.ORG_ID = RTB.ORG_ID
                                  AND RTH.MAIN_PRODUCT_CODE = RTB.MAIN_PRODUCT_CODE
                                  AND RTH.SUB_PRODUCT_CODE = RTB.SUB_PRODUCT_CODE
                                  AND RTH.HD_RATE_ID = RTB.HD_RATE_ID)
                           INNER JOIN IL_RATING_TABLE_DETAIL_T RTD
                              ON (    RTB.ORG_ID = RTD.ORG_ID
                                  AND RTB.MAIN_PRODUCT_CODE = RTD.MAIN_PRODUCT_CODE
                                  AND RTB.SUB_PRODUCT_CODE = RTD.SUB_PRODUCT_CODE
                                  AND RTB.HD_RATE_ID = RTD.HD_RATE_ID
                                  AND RTB.HD_RATE_BAND_ID = RTD.HD_RATE_BAND_ID
                                  AND RTB.BENEFIT_CODE = RTD.BENEFIT_CODE)
                     WHERE     RTH.ORG_ID = :ORG_ID
                           AND RTH.MAIN_PRODUCT_CODE = :MAIN_PRODUCT_CODE
                           AND RTH.SUB_PRODUCT_CODE = :SUB_PRODUCT_CODE
                           AND RTD.RATE is not null
                           AND RTH.HD_RATE_ID = 1
                           AND " + model.SumCovered.ToString() +@" >= RTB.VAL_FROM
                           AND " + model.SumCovered.ToString() + @" <= RTB.VAL_TO
                           AND RTB.BENEFIT_CODE = " + rceode.ToString() + @"
                           AND '" + model.EffectiveDate.ToDateTime("dd/MM/yyyy").Value.ToString("dd-MMM-yyyy").ToString().ToLower() + @"' BETWEEN TRUNC (
                                                       RTB.EFFECTIVE_FROM) AND TRUNC(NVL (RTB.EFFECTIVE_TO,SYSDATE) )
                           AND NVL(RTD.TERM,1) = CASE WHEN IS_TERM ='Y' THEN " + policyTerm.ToString() + @" ELSE NVL(RTD.TERM,1) END 
                        AND NVL(RTD.AGE,1) = CASE WHEN IS_AGE ='Y' THEN " + ageAtEntry.ToString() + @" ELSE NVL(RTD.AGE,1) END 
                        AND NVL(RTD.POLICY_YEAR,1) = CASE WHEN IS_YEAR ='Y' THEN " + policyYear.ToString() + @"  ELSE NVL(RTD.POLICY_YEAR,1) END 
                        AND NVL(RTD.GENDER,'1') = CASE WHEN IS_GENDER ='Y' THEN :GENDER ELSE NVL(RTD.GENDER,'1') END 
                        AND NVL(RTD.SMOKER,'1') = CASE WHEN IS_SMOKER ='Y' THEN :SMOKER ELSE NVL(RTD.SMOKER,'1') END 
                        AND NVL(RTD.PAYMENT_TERM,1) = CASE WHEN IS_PAYMENT_TERM ='Y' THEN " + paymentterm.ToString() + @"  ELSE NVL(RTD.PAYMENT_TERM,1) END";
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Returns the bonus rate from rating header 9 of the sub product. The match uses the band
        /// that contains the numeric value of the payment mode and the row whose TERM equals the
        /// policy term. A null rate is returned as 0.
        /// </summary>
        public DataTable GetBonusRate(CommonParamsDataModel model)
        {



            // A header model is created only to carry PaymentMode into
            // DocHeaderUtilityILAS.GetPaymentModeVal. The value it returns is written into the SQL
            // text twice, as the lower and upper band checks.
            DocumentHeaderModelILAS docHd = new DocumentHeaderModelILAS();
            docHd.PaymentMode = model.PaymentMode;
            var parameters = new OracleParameter[] {
                new OracleParameter("P_ORG_ID", model.OrgId),
                new OracleParameter("P_MAIN_PRODUCT_CODE",   model.MainProductCode),
                new OracleParameter("P_SUB_PRODUCT_CODE",   model.SubProductCode) ,
                  new OracleParameter("P_POLICY_TERM",   model.PolicyTerm)
            };
            // Unlike the contribution-rate query, the join to the detail rows does not include
            // BENEFIT_CODE.
            string query = @" SELECT nvl(RTD.RATE,0)   BONUS_RATE 
                      FROM IL_RATING_TABLE_HD_T RTH
                           INNER JOIN IL_RATING_TABLE_BANDS_T RTB
                              ON (    RTH.ORG_ID = RTB.ORG_ID
                                  AND RTH.MAIN_PRODUCT_CODE = RTB.MAIN_PRODUCT_CODE
                                  AND RTH.SUB_PRODUCT_CODE = RTB.SUB_PRODUCT_CODE
                                  AND RTH.HD_RATE_ID = RTB.HD_RATE_ID)
                           INNER JOIN IL_RATING_TABLE_DETAIL_T RTD
                              ON (    RTB.ORG_ID = RTD.ORG_ID
                                  AND RTB.MAIN_PRODUCT_CODE = RTD.MAIN_PRODUCT_CODE
                                  AND RTB.SUB_PRODUCT_CODE = RTD.SUB_PRODUCT_CODE
                                  AND RTB.HD_RATE_ID = RTD.HD_RATE_ID
                                  AND RTB.HD_RATE_BAND_ID = RTD.HD_RATE_BAND_ID)
                     WHERE     RTH.ORG_ID = :P_ORG_ID
                           AND RTH.MAIN_PRODUCT_CODE = :P_MAIN_PRODUCT_CODE
                           AND RTH.SUB_PRODUCT_CODE = :P_SUB_PRODUCT_CODE
                           AND RTH.HD_RATE_ID = 9
                           AND " + DocHeaderUtilityILAS.GetPaymentModeVal (docHd) + @" >= RTB.VAL_FROM
                           AND " + DocHeaderUtilityILAS.GetPaymentModeVal(docHd) + @"   <= RTB.VAL_TO
                           AND RTD.TERM = :P_POLICY_TERM ";
            return DB.ExecuteQuery(query, parameters);

        }

        /// <summary>
        /// Does the same as GetSubProduct, restricted to one main product and with the same
        /// optional channel and model filter. Some things are left out: the partner filter, the
        /// combined main-product description (a.DESCRIPTION alone is returned) and the SECOND_LIFE,
        /// INPUT_BASIS, ILLUSTRATION_DETAILS_BASES and NEED_ANALYSIS_REQD columns.
        /// </summary>
        public DataTable GetSubProductAgainstMainProduct(CommonParamsDataModel model)
        {



            var parameters = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID2", model.AppId),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode)
                           };


            // Here too, the second array must be chosen under exactly the same condition that adds
            // the channel EXISTS clause to wherec.
            if (model.ChannelId != 0 && model.ModelId != 0)
            {
                parameters = new OracleParameter[] {
                new OracleParameter("APPLICATION_ID2", model.AppId),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                   new OracleParameter("CHANNEL_ID", model.ChannelId),
                new OracleParameter("MODEL_ID", model.ModelId)
            };
            }
            // The query is built in three pieces: sb holds only the FROM clause with its joins,
            // wherec holds the filters and field holds the select list. These are joined in sb1 as
            // "select", then field, "from", sb and wherec.
            var sb = new StringBuilder("GLAS_SUB_PRODUCT_SETUP_T a");
            sb.Append(" left outer join GEN_PARAM_SETUPHD_T c on c.ORG_ID=a.ORG_ID AND c.APPLICATION_ID=:APPLICATION_ID2 and c.SETUP_NAME='MAIN PRODUCT' ");
            sb.Append(" left outer join GEN_PARAM_SETUP_DTL_T b on c.ORG_ID= b.ORG_ID and  c.SETUP_ID=b.SETUP_ID AND c.APPLICATION_ID=b.APPLICATION_ID and b.ABBREVIATION= to_char(a.MAIN_PRODUCT_CODE) ");
            string wherec = " where a.ORG_ID=:ORG_ID and a.APPLICATION_ID=:APPLICATION_ID and a.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ";
            if (model.ChannelId != 0 && model.ModelId != 0)
                wherec += " and exists (select 'y' from ILAS_SUB_PROD_COMM_SETUP_T c where c.ORG_ID=a.ORG_ID and c.MAIN_PRODUCT_CODE = a.MAIN_PRODUCT_CODE and c.SUB_PRODUCT_CODE = a.SUB_PRODUCT_CODE and c.DISTRIBUTIN_CHANNEL = :CHANNEL_ID and c.CHANNEL_MODEL = :MODEL_ID) ";

            string field = @"a.MAIN_PRODUCT_CODE,a.SUB_PRODUCT_CODE, a.DESCRIPTION as DESCRIPTION, a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.WAKALA_FEES, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME, a.MIN_CONTRIBUTION, a.ACTIVE ";
            field += ", a.MAX_MATURITY_AGE, a.BENEFICIARY_TAG, a.OFFER_SPREAD_RATE BID_OFFER, a.CONTRIBUTION_TYPE_IL, a.PRODUCT_TYPE_IL, a.ALLOW_REVERSE_CALC,a.PAY_TERM,a.AUTO_CALCULATION_TAG ,a.SURRENDER_PROCESSING_FEE," + DBSyntax.NVL + "(a.FUND_SWITCH_CHARGES,0) FUND_SWITCH_CHARGES";

            var sb1 = new StringBuilder("select ").Append(field).Append(" from ").Append(sb).Append(" ").Append(wherec);




            return DB.ExecuteQuery(sb1.ToString(), parameters);
        }

        /// <summary>
        /// Returns the credit shield flag of a sub product. It is "N" when no setup row exists, and
        /// also when the column is null, through NVL. When more than one row matches, only the
        /// first row's first column is read.
        /// </summary>
        public string GetProductCreditShieldTag(DocumentHeaderModel model, OracleCommand command = null )
        {
            string accVal = "N";
            var sb1 = new StringBuilder("select " + DBSyntax.NVL + "(CREDIT_SHIELD,'N') CREDIT_SHIELD from GLAS_SUB_PRODUCT_SETUP_T where ");
            sb1.Append("ORG_ID=:ORG_ID AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE AND SUB_PRODUCT_CODE=:SUB_PRODUCT_CODE ");

            var Parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode)
            };

            // The optional command is passed through unchanged to DB.ExecuteQuery, so the caller
            // can supply its own OracleCommand.
            var dt = DB.ExecuteQuery(sb1.ToString(), Parameters, command);

            if (dt.Rows.Count > 0)
            {
                accVal = dt.Rows[0][0].ToString();
            }

            return accVal;
        }

        /// <summary>
        /// Returns the underwriting freeze date of a branch where UNDWT_FREEZE_TAG is 'Y',
        /// formatted with DateFormats.DD_MM_YYYY. An empty table means no such row exists for that
        /// branch.
        /// </summary>
        public DataTable GetFreezedPeriodUnderwriting(CommonParamsDataModel model)
        {

            var parameters = new OracleParameter[] {
             new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId) ,
                  new OracleParameter("BRANCH_ID", model.BranchId) ,
              new OracleParameter("UNDWT_FREEZE_TAG", "Y")
            };
            var sb = new StringBuilder("SELECT ");
            // The same formatted date is returned under two aliases, TO_DATE and TO_DATE_FOR_PR.
            sb.Append(" to_char(UNDWT_FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + @"') TO_DATE  ");
            sb.Append(" ,to_char(UNDWT_FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + @"') TO_DATE_FOR_PR  ");
            sb.Append(" FROM TK_PERIOD_SETUP_T   ");
            sb.Append(" where ORG_ID=:ORG_ID  ");
            sb.Append(" AND APPLICATION_ID=:APPLICATION_ID  ");
            sb.Append(" and BRANCH_ID=:BRANCH_ID  ");
            sb.Append(" and UNDWT_FREEZE_TAG=:UNDWT_FREEZE_TAG ");



            return DB.ExecuteQuery(sb.ToString(), parameters);

        }

        /// <summary>
        /// Returns the claim freeze date of a branch where CLAIM_FREEZE_TAG is 'Y', formatted with
        /// DateFormats.DD_MM_YYYY. It follows the same pattern as the underwriting version but
        /// returns only the TO_DATE column.
        /// </summary>
        public DataTable GetFreezedPeriodClaim(CommonParamsDataModel model)
        {

            var parameters = new OracleParameter[] {
             new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId) ,
                  new OracleParameter("BRANCH_ID", model.BranchId) ,
              new OracleParameter("CLAIM_FREEZE_TAG", "Y")
            };
            var sb = new StringBuilder("SELECT ");
            sb.Append(" to_char(CLAIM_FREEZE_DATE, '" + DateFormats.DD_MM_YYYY + @"') TO_DATE  ");
            sb.Append(" FROM TK_PERIOD_SETUP_T   ");
            sb.Append(" where ORG_ID=:ORG_ID  ");
            sb.Append(" AND APPLICATION_ID=:APPLICATION_ID  ");
            sb.Append(" and BRANCH_ID=:BRANCH_ID  ");
            sb.Append(" and CLAIM_FREEZE_TAG=:CLAIM_FREEZE_TAG ");



            return DB.ExecuteQuery(sb.ToString(), parameters);

        }

        /// <summary>
        /// Returns the quota share, company retention and limit columns mapped to one treaty detail
        /// code and benefit code. The query is assembled from separate field, from and where
        /// strings, and all three filters are bound parameters.
        /// </summary>
        public DataTable GetTreatyBenefitMapping(CommonParamsDataModel model)
        {
            var parameters = new OracleParameter[] {
              
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("TREATY_DETAIL_CODE",   model.TreatyDetailCode),
                new OracleParameter("BENEFIT_CODE",   model.BenefitCode)    
            };




            string field = "QUOTA_SHARE, COMPANY_RETENTION, QUOTA_SHARE_LIMIT,TREATY_LIMIT";
            string from = " GLAS_TREATY_BENEFIT_MAPPING_T";
            string where = " Where ORG_ID=:ORG_ID AND TREATY_DETAIL_CODE =:TREATY_DETAIL_CODE  and BENEFIT_CODE=:BENEFIT_CODE ";


            var sb = new StringBuilder("select ").Append(field).Append(" from ").Append(from).Append(" ").Append(where);
            return DB.ExecuteQuery(sb.ToString(), parameters);

        }
    }
}
