/*
 * Builds the Oracle queries behind the PSS and product setup reports and returns their rows as
 * DataTables. GetPSSData lists issued, posted policies of one organisation, optionally narrowed by
 * an issue date range and a policy number range. GetProductSetupExtract reads the sub-product
 * setup together with its status, cost centre and treaty descriptions. When at least one setup row
 * exists, it adds the benefit mappings from GetSubProductBenefitMapping as a second table in the
 * same DataSet. Some filters are bound as Oracle parameters and others are written into the SQL
 * from integer fields, and every query runs through DB.ExecuteQuery.
 */
using System;
using System.Text;
using System.Data;
using Microsoft.Reporting.WebForms;
using FenleRex.WelneLix.Models;

using FenleRex.DordaTia.Utils;

using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Models.Reports;

using System.Web.Hosting;


using System.Data.OleDb;
using System.Collections.Generic;

using System.Dynamic;
using System.Web.Script.Serialization;

using Oracle.ManagedDataAccess.Client;



namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Size unit labels, ordered from smallest to largest.
        /// </summary>
        static readonly string[] suffixes = { "Bytes", "KB", "MB", "GB", "TB", "PB" };

        public DataTable GetPSSData(ReportParamDataModel model)
        {
            string orgId = model.OrgId;
            string toPolicy = model.ToPolicy;
            string fromPolicy = model.FromPolicy;
            string toDate = model.ToDate;
            string dateFrom = model.DateFrom;

            // Parameters are added in the same order as their placeholders appear in the text,
            // which keeps them aligned whether the provider binds by name or by position.
            List<OracleParameter> parameters = new List<OracleParameter>();
            StringBuilder query = new StringBuilder();
            query.Append("SELECT a.DOCUMENT_NO, a.ISSUE_COUNT, a.MASTER_REF_NO, a.DOC_REFERENCE_NO, a.ILLUSTRATION_REF_NO_KEY, ");
            query.Append("a.ORG_ID, a.BRANCH_ID, a.DOCUMENT_YEAR, a.DOCUMENT_TYPE, a.SUB_PRODUCT_CODE, a.MAIN_PRODUCT_CODE, a.TAKAFUL_TYPE, ");
            query.Append("a.RECORD_TYPE, a.APPLICATION_ID, a.CLIENT_CODE, a.ENDORSEMENT_NO,");
            query.Append("a.DOC_REFERENCE_KEY,a.ILLUSTRATION_REF_NO,a.BASE_DOC_NO_KEY  ");
            query.Append("FROM IL_DOC_HEADER_T a ");
            query.Append("WHERE a.ORG_ID = :ORG_ID ");
            parameters.Add(new OracleParameter("ORG_ID", (object)orgId ?? DBNull.Value));
            // Only original policy documents (endorsement 0) qualify: posted, not cancelled, not
            // converted, with a reference key, and valid. A NULL VALID_TAG counts as valid, while
            // a NULL POSTING_TAG does not count as posted.
            query.Append("AND a.DOCUMENT_TYPE = 'P' ");
            query.Append("AND a.DOC_REFERENCE_KEY IS NOT NULL ");
            query.Append("AND a.CONVERTED_POLICY_NO IS NULL ");
            query.Append("AND a.CANCEL_TAG IS NULL ");
            query.Append("AND NVL(a.POSTING_TAG, 'N') = 'Y' ");
            query.Append("AND NVL(a.VALID_TAG, 'Y') = 'Y' ");
            query.Append("AND a.ENDORSEMENT_NO = 0 ");

            // The date range applies only when dateFrom is non-empty, and then both bounds are
            // bound as dd/MM/yyyy strings for TO_DATE. TRUNC makes any time on the end day count,
            // and a null toDate becomes NULL, which makes BETWEEN match no row.
            if (!string.IsNullOrEmpty(dateFrom))
            {
                query.Append("AND TRUNC(a.ISSUE_DATE) BETWEEN TO_DATE(:DATE_FROM, 'dd/MM/yyyy') AND TO_DATE(:DATE_TO, 'dd/MM/yyyy') ");
                parameters.Add(new OracleParameter("DATE_FROM", (object)dateFrom ?? DBNull.Value));
                parameters.Add(new OracleParameter("DATE_TO", (object)toDate ?? DBNull.Value));
            }
            // The policy range is switched on by toPolicy alone, so fromPolicy is bound whether or
            // not it was given.
            if (!string.IsNullOrEmpty(toPolicy))
            {
                // This fragment has no trailing space; the ORDER BY text below starts with one,
                // which keeps the SQL valid.
                query.Append("AND a.MASTER_REF_NO BETWEEN :FROM_POLICY AND :TO_POLICY");
                parameters.Add(new OracleParameter("FROM_POLICY", (object)fromPolicy ?? DBNull.Value));
                parameters.Add(new OracleParameter("TO_POLICY", (object)toPolicy ?? DBNull.Value));
            }

            query.Append(" ORDER BY a.MASTER_REF_NO ");
            DataTable policiesIssued = DB.ExecuteQuery(query.ToString(), parameters.ToArray());

            return policiesIssued;
        }


        public DataSet GetProductSetupExtract(CommonParamsDataModel model)
        {

            DataSet ds = new DataSet();
            int orgId = model.OrgId;

            int appId = model.AppId;
            int mainProductCode = model.MainProductCode;
            int subProductCode = model.SubProductCode;


            StringBuilder query = new StringBuilder();
            // Each following fragment starts with spaces, so the pieces join without running words
            // together.
            query.Append("SELECT");
            query.Append("    a.DESCRIPTION as SUB_PRODUCT_DESCRIPTION,");
            query.Append("    a.SHORT_DESC,");
            // Short codes are turned into display text in SQL; in each of these CASE columns any
            // other value, including NULL, shows as "-".
            query.Append("    CASE WHEN a.ACTIVE = 'Y' THEN 'Yes' WHEN a.ACTIVE = 'N' THEN 'No' ELSE '-' END AS Active,");
            query.Append("    CASE WHEN a.AGE_BASIS = 'NA' THEN 'Nearest Age Basis' WHEN a.AGE_BASIS = 'LA' THEN 'Last Age Basis' WHEN a.AGE_BASIS = 'NX' THEN 'Next Age Basis' ELSE '-' END AS AGE_BASIS,");
            query.Append("    nvl(a.STARTING_SEQUENCE_NO, 0) Starting_Seq_No,");
            query.Append("    nvl(a.DEFAULT_COMMISSION_RATE, 0) Default_Comm_Rate,");
            query.Append("    nvl(a.RATE_ROUNDING, 0) Net_Rounding,");
            query.Append("    a.PRODUCT_TYPE_IL Product_Type,");
            query.Append("    a.CONTRIBUTION_TYPE_IL Contribution_Type,");
            query.Append("    CASE WHEN a.ALLOW_REVERSE_CALC = 'Y' THEN 'Yes' WHEN a.ALLOW_REVERSE_CALC = 'N' THEN 'No' ELSE '-' END AS Allow_Reverse_Calculation,");
            query.Append("    CASE WHEN a.AUTO_CALCULATION_TAG = 'Y' THEN 'Yes' WHEN a.AUTO_CALCULATION_TAG = 'N' THEN 'No' ELSE '-' END AS Auto_Calculation,");
            query.Append("    CASE WHEN a.ILLUSTRATION_DETAILS_BASES = 'Y' THEN 'Yearly' WHEN a.ILLUSTRATION_DETAILS_BASES = 'M' THEN 'Monthly' ELSE '-' END AS Illustration_Details_Basis,");
            query.Append("    a.SURRENDER_PROCESSING_FEE,");
            query.Append("    a.ZAKAT_REFUND_DAYS,");
            query.Append("    a.ALLOCATION_NOTES,");
            query.Append("    a.CONT_MARGIN,");
            query.Append("    a.WAKALA_FEES,");
            query.Append("    a.EXPECTED_CLAIM,");
            query.Append("    a.LAST_AGE_INDEX,");
            query.Append("    a.VALIDITY_DAYS,");
            query.Append("    a.MIN_CONTRIBUTION,");
            query.Append("    a.INVESTMENT_INCOME,");
            query.Append("    a.MAX_MATURITY_AGE,");
            query.Append("    a.OFFER_SPREAD_RATE,");
            query.Append("    CASE WHEN a.BID_OFFER_PRICE_SAME = 'Y' THEN 'Yes' WHEN a.BID_OFFER_PRICE_SAME = 'N' THEN 'No' ELSE '-' END AS BID_OFFER_PRICE_SAME,");
            query.Append("    CASE WHEN a.BENEFICIARY_TAG = 'Y' THEN 'Yes' WHEN a.BENEFICIARY_TAG = 'N' THEN 'No' ELSE '-' END AS Beneficiary_Reqd,");
            query.Append("    CASE WHEN a.CBC_TAG = 'Y' THEN 'Yes' WHEN a.CBC_TAG = 'N' THEN 'No' ELSE '-' END AS CBC_Reqd,");
            query.Append("    CASE WHEN a.PAY_TERM = 'Y' THEN 'Yes' WHEN a.PAY_TERM = 'N' THEN 'No' ELSE '-' END AS Pay_Term,");
            query.Append("    a.FUND_SWITCH_CHARGES,");
            query.Append("    a.LAPSE_CHARGES_MONTHS,");
            query.Append("    CASE WHEN a.AUTO_RENEWAL_TOPUP_TAG = 'Y' THEN 'Yes' WHEN a.AUTO_RENEWAL_TOPUP_TAG = 'N' THEN 'No' ELSE '-' END AS AUTO_RENEWAL_TOPUP_TAG,");
            query.Append("    a.LAPSE_DAYS_NO,");
            query.Append("    a.DUPLICATE_PMD_CHARGES,");
            query.Append("    a.FLP_DAYS,");
            query.Append("    CASE WHEN a.INPUT_BASIS = 'F' THEN 'Face Value Based' WHEN a.INPUT_BASIS = 'C' THEN 'Contribution Based' ELSE '-' END AS INPUT_BASIS,");
            query.Append("    CASE WHEN a.AUTO_UNDERWRITING_TAG = 'Y' THEN 'Yes' WHEN a.AUTO_UNDERWRITING_TAG = 'N' THEN 'No' ELSE '-' END AS AUTO_UNDERWRITING,");
            query.Append("    CASE WHEN a.SECOND_LIFE = 'Y' THEN 'Yes' WHEN a.SECOND_LIFE = 'N' THEN 'No' ELSE '-' END AS Joint_LIFE,");
            query.Append("    a.PRODUCT_CATEGORY,");
            query.Append("    CASE WHEN a.TABARRU_CALC_TYPE = 'SAR' THEN 'SAR' WHEN a.TABARRU_CALC_TYPE = 'SA' THEN 'SA Only' ELSE '-' END AS TABARRU_CALC_TYPE,");
            query.Append("    CASE WHEN a.NEED_ANALYSIS_REQD = 'Y' THEN 'Yes' WHEN a.NEED_ANALYSIS_REQD = 'N' THEN 'No' ELSE '-' END AS NEED_ANALYSIS_REQD,");
            query.Append("    a.BUNDLE_AT_ISSUE,");
            query.Append("    a.DUPLICATE_BUNDLE,");
            query.Append("    a.MIN_CONTRIBUTION_ADHOC,");
            query.Append("    a.MAX_CONTRIBUTION_ADHOC,");
            query.Append("    a.TOPUP_ALLOCATION,");
            query.Append("    a.MAX_PARTIAL_SURRENDER,");
            query.Append("    a.MIN_RESIDUAL_VALUE,");
            query.Append("    a.ANF_MONTHS_AFTER_COMM,");
            query.Append("    a.ANF_VALID_MONTHS,");
            // Cost_Center and Profit_Center both come from the same cost-centre description
            // column, so they always hold the same value.
            query.Append("    tccst.COST_CENTER_DESCRIPTION AS Cost_Center,");
            query.Append("    tccst.COST_CENTER_DESCRIPTION AS Profit_Center,");
            query.Append("    a.LAPSE_REINSTATE_YEARS,");
            query.Append("    dss.STATUS_DESC,");
            query.Append("    trt.TREATY_TYPE,");
            query.Append("    trt.DESCRIPTION as TREATY_DETAIL");
            query.Append("    FROM");
            query.Append("    GLAS_SUB_PRODUCT_SETUP_T a");
            // Outer joins keep every setup row even when its status, cost centre or treaty has no
            // match, and the unmatched columns come back NULL. The treaty join needs all four
            // treaty key columns to match.
            query.Append("    LEFT OUTER JOIN IL_DOC_STATUS_SETUP_T dss ON");
            query.Append("    (a.ORG_ID = dss.ORG_ID AND a.NON_PAYMENT_STATUS = dss.STATUS_CODE)");
            query.Append("    LEFT OUTER JOIN TK_COST_CENTER_SETUP_T tccst ON");
            query.Append("    (a.ORG_ID = tccst.ORG_ID AND a.COST_CENTER_CODE = tccst.COST_CENTER_CODE)");
            query.Append("    LEFT OUTER JOIN GLAS_TREATY_DTL_SETUP_T trt ON");
            query.Append("    a.ORG_ID = trt.ORG_ID AND a.TREATY_TYPE = trt.TREATY_TYPE AND a.TREATY_CODE = trt.TREATY_CODE AND a.TREATY_DETAIL_CODE = trt.TREATY_DETAIL_CODE");
            query.Append("    WHERE");
            // These integers are written into the SQL text rather than bound; for example OrgId 3
            // gives "a.ORG_ID = 3".
            query.Append("    a.ORG_ID = " + orgId.ToString());
            query.Append("    AND a.APPLICATION_ID = " + appId.ToString());
            // A sub-product code of 0 selects every sub-product of the main product; the main
            // product filter is always applied.
            if (subProductCode != 0)
            {
                query.Append("    AND a.SUB_PRODUCT_CODE = " + subProductCode.ToString());
            }
            query.Append("    AND a.MAIN_PRODUCT_CODE = " + mainProductCode.ToString());
            query.Append("    ORDER BY a.MAIN_PRODUCT_CODE");







            DataTable dt = DB.ExecuteQuery(query.ToString());
            dt.TableName = "GetData";

            DataTable dt1 = new DataTable();
            // Mappings are fetched only when setup rows exist. The same model is passed on, so a
            // zero sub-product code makes the mapping query list every sub-product's mappings.
            if (dt.Rows.Count > 0)
            {
                dt1 = GetSubProductBenefitMapping(model);

            }
            dt.TableName = "GetData";
            // When no setup row was found, dt1 is still added, empty and without columns, so the
            // DataSet always holds both tables.
            dt1.TableName = "GetSubProductBenefit";
            ds.Tables.Add(dt);
            ds.Tables.Add(dt1);
            return ds;
        }


        /// <summary>
        /// Lists the benefit mappings of one sub-product in display order; a sub-product code of 0
        /// lists all sub-products of the main product. A non-zero benefit code
        /// narrows the list to that benefit.
        /// </summary>
        public DataTable GetSubProductBenefitMapping(CommonParamsDataModel model)
        {

            // The array order matches the order of the placeholders in the WHERE clause below.
            OracleParameter[] objparams = {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID",model.AppId),
                new OracleParameter("MAIN_PRODUCT_CODE" , model.MainProductCode),
                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),

            };

            StringBuilder sql = new StringBuilder("select d.DISPLAY_ORDER,a.BENEFIT_DESC as Benefit");
            // Any mapping type other than 'B', including NULL, shows as RIDER.
            sql.Append(", case d.MAPPING_TYPE when 'B' then 'BASIC' else 'RIDER' END Type");
            sql.Append(", CASE WHEN d.DEFAULT_TAG = 'Y' THEN 'Yes' WHEN d.DEFAULT_TAG = 'N' THEN 'No' ELSE '-' END AS DEFAULT_TAG");
            sql.Append(", CASE WHEN d.CLASS_TYPE = 'A' THEN 'Accident' WHEN d.CLASS_TYPE = 'L' THEN 'Life' ELSE '-' END AS CLASS_TYPE");
            sql.Append(", d.REMARKS, ").Append(DBSyntax.NVL).Append("(d.MIN_TERM,0) MIN_TERM");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(d.MAX_TERM,0) MAX_TERM");
            sql.Append(", d.MIN_PAYMENT_TERM,d.MAX_PAYMENT_TERM, MIN_AGE, MAX_AGE ");
            sql.Append(", ").Append(DBSyntax.NVL).Append("(d.MATURITY_AGE,0) MATURITY_AGE");
            sql.Append(", d.CALCULATION_ORDER,CASE WHEN d.SA_TYPE = 'A' THEN 'Amount' WHEN d.SA_TYPE = 'SAP' THEN 'Main Plan SA Percent' WHEN d.SA_TYPE = 'CP' THEN 'Main Plan Contribution Percent' ELSE '-' END AS SA_TYPE ");
            sql.Append(", MIN_SA, MAX_SA, d.MIN_SA_CAP,d.MAX_SA_CAP,a.CALCULATION_TYPE_IL ");
            // A missing BENEFIT_TERM_TYPE is treated as 'N', and a missing CHARGABLE as 'Y',
            // before mapping to Yes or No.
            sql.Append(", CASE ").Append(DBSyntax.NVL).Append("(d.BENEFIT_TERM_TYPE, 'N') ")
                .Append(" WHEN 'Y' THEN 'Yes' ELSE 'No' END AS BENEFIT_TERM_TYPE_DESC");
            sql.Append(", CASE NVL(d.BUILT_IN, 'N') WHEN 'Y' THEN 'Yes' ELSE 'No' END AS BUILT_IN_DESC")
                .Append(",CASE NVL(d.CHARGABLE, 'Y') WHEN 'Y' THEN 'Yes' ELSE 'No' END AS CHARGABLE_DESC")
                .Append(",CASE NVL(d.BENEFIT_TERM_TYPE, 'N') WHEN 'Y' THEN 'Yes' ELSE 'No' END AS BENEFIT_TERM_TYPE_DESC");
            sql.Append(", CASE ").Append(DBSyntax.NVL).Append("(d.CHARGABLE, 'Y') ")
                .Append(" WHEN 'Y' THEN 'Yes' ELSE 'No' END AS CHARGABLE_DESC");
            // Unlike the other mappings, this CASE has no ELSE, so a value other than 'N' or 'Y'
            // yields NULL.
            sql.Append(", case TERM_WISE_TAG when 'N' then 'NO' when 'Y' then 'Yes' end TERM_WISE_TAGE");
            sql.Append(", CASE d.INDEXATION_ON ")
                .Append(" WHEN 'S' THEN 'Sum Covered' ")
                .Append(" WHEN 'C' THEN 'Contribution' ")
                .Append(" WHEN 'N' THEN 'None' ")
                .Append(" ELSE '-' END AS INDEXATION_ON_DESC");
            sql.Append(", CASE d.CONT_RATE_BASIS ")
                .Append(" WHEN 'R' THEN 'Rate' ")
                .Append(" WHEN 'F' THEN 'Flat Amount' ")
                .Append(" ELSE 'No' END AS CONT_RATE_BASIS_DESC, d.GROUP_CODE");
            sql.Append(", CASE d.SAR_ON ")
                .Append(" WHEN 'I' THEN 'Insured' ")
                .Append(" WHEN 'O' THEN 'Owner' ")
                .Append(" ELSE '-' END AS SAR_On");
            sql.Append(", d.LOADING_FACTOR_TYPE,d.LOADING_FACTOR_VALUE");
            sql.Append(", d.POST_RETIREMENT ");
            sql.Append(",").Append(DBSyntax.NVL).Append("(d.MAX_DAYS_HCA, 0) MAX_DAYS_HCA ,d.WAKALA_PERCENT ");
            // The comma join with its conditions in WHERE works as an inner join, so a mapping
            // whose benefit has no matching setup row for that org and application is dropped.
            sql.Append(" from GLAS_BENEFIT_SETUP_T a,  GLAS_SUB_PROD_BENEFIT_MAP_T d");
            sql.Append(" where a.org_id = d.org_id and  a.BENEFIT_CODE = d.BENEFIT_CODE ");
            sql.Append(" and d.ORG_ID=:ORG_ID and a.Application_ID = :APPLICATION_ID ");
            sql.Append(" and d.MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE ");
            // NULLIF turns 0 into NULL, and NVL then compares the column with itself. Code 0
            // therefore matches every row with a non-null sub-product code, while code 5 matches
            // only sub-product 5.
            sql.Append(" and d.SUB_PRODUCT_CODE= NVL(NULLIF(:SUB_PRODUCT_CODE, 0), d.SUB_PRODUCT_CODE) ");
            if (model.BenefitCode != 0)
            {
                // The benefit code is written into the text rather than bound, and 0 means no
                // benefit filter. The fragment before it ends with a space, so this one needs
                // none.
                sql.Append("AND d.BENEFIT_CODE= " + model.BenefitCode.ToString());
            }
            sql.Append(" order by d.DISPLAY_ORDER");

            return DB.ExecuteQuery(sql.ToString(), objparams);
        }



    }
}
