/*
 * Builds Oracle SQL for insurance illustrations and runs it through DB, returning DataTables for a
 * year-wise summary, year-wise and monthly exports, and a filtered look-up list.
 * GetIllustrationDetailYearWise first calls ValidateNegativeIllustrationValues, which reads the
 * monthly table and stops the request when a projected cash value is negative. GetLookUpQuery
 * builds the look-up SQL as text. GetLookUp runs that text directly, and GetLookUpPaged wraps it
 * in a count query and a rownum window. The look-up inlines every filter value as a literal with
 * single quotes doubled, so those queries pass no bind parameters.
 */
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.DordaTia.Utils;
using System.Data;
using System.Text;
using System;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models;
using IllustrationDataModel = FenleRex.WelneLix.Models.ILAS.IllustrationDataModel;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Returns one row per selected policy year, joining the year-wise detail, its header and
        /// the monthly contributions summed per year; the header and detail key values come from
        /// model.GetWhereParams.
        /// </summary>
        public DataTable GetIllustrationDetailYearWise(IllustrationHeaderDataModel model)
        {
            // This runs before any query is built, so an illustration with a negative projected
            // cash value throws a CustomException and never produces a year-wise table.
            ValidateNegativeIllustrationValues(model);

            StringBuilder query = new StringBuilder("select ");
            // AGE1 is the age in whole years at the start of each policy year, counted from today
            // rather than from an issue date; with policy year 3 and a Dob1 30 years before today,
            // add_months adds 24 months, months_between gives about 384 and 384/12 rounds to 32.
            query.Append("Round(months_between(TRUNC(add_months(")
                .Append(DBSyntax.GetSysdateSyntax()).Append(" ");
            query.Append(", (a.POLICY_YEAR-1)*12)), i.Dob1)/12) as AGE1 ");
            query.Append(", a.POLICY_YEAR ");
            query.Append(", round(b.CONTRIBUTION,6) CONTRIBUTION ");
            query.Append(", round(a.INVESTED_CONTRIBUTION,6) INVESTED_CONTRIBUTION ");
            // Each cash value is net of the surrender charge plus any surrender value payable,
            // with nulls read as 0; a cash value of 1000 with rate 0.05 and SV_PAYABLE1 of 20
            // gives 1000*0.95+20 = 970.
            query.Append(", round(a.CASH_VALUE1,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) + nvl(SV_PAYABLE1,0) CASH_VALUE1 ");
            query.Append(", round(a.CASH_VALUE2,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) + nvl(SV_PAYABLE2,0) CASH_VALUE2 ");
            query.Append(", round(a.CASH_VALUE3,6) * (1-NVL(SURRENDER_CHARGE_RATE,0)) + nvl(SV_PAYABLE3,0) CASH_VALUE3 ");
            // Death benefits add DEATH_BENEFITn to the rounded cash value with no surrender charge
            // taken off.
            query.Append(",round(a.CASH_VALUE1,6) + nvl(DEATH_BENEFIT1,0)  DEATH_BENEFIT1");
            query.Append(",round(a.CASH_VALUE2,6) + nvl(DEATH_BENEFIT2,0) DEATH_BENEFIT2");
            query.Append(",round(a.CASH_VALUE3,6) + nvl(DEATH_BENEFIT3,0) DEATH_BENEFIT3");
            query.Append(" from ");
            // Detail and header rows must match on all seven key columns, so a detail row with no
            // header drops out of the result.
            query.Append("TK_ILLUSTRATIONDTL_POS a INNER JOIN TK_ILLUSTRATIONHD_POS i ");
            query.Append("ON (a.ORG_ID = i.ORG_ID ");
            query.Append("AND a.BRANCH_ID = i.BRANCH_ID ");
            query.Append("AND a.sub_product_code = i.sub_product_code ");
            query.Append("AND a.document_no = i.document_no ");
            query.Append("AND a.document_year = i.document_year ");
            query.Append("AND a.issue_count = i.issue_count ");
            query.Append("AND a.application_id = i.application_id), ");
            // Subquery b sums BASIC_CONTRIBUTION over the months of each policy year and rounds to
            // 2 places; the outer round to 6 places leaves that value as it is.
            query.Append("(SELECT POLICY_YEAR, round(sum(BASIC_CONTRIBUTION),2) CONTRIBUTION ");
            query.Append("FROM TK_ILLUSTRATIONDTL_MONTHLY_T ").Append(model.GetWhereCond).Append(" ");
            query.Append("group by POLICY_YEAR) b ");
            // GetWhereFromParamWithAlias has to produce the WHERE clause, because the year join
            // right after it begins with and.
            query.Append(DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a")).Append(" ");
            query.Append("and a.policy_year=b.policy_year  ");
            // Keeps years 1 to 9, every fifth year and the final term year; with a policy term of
            // 23 and rows for every year this gives 1 to 9, 10, 15, 20 and 23.
            query.Append("AND  (MOD(a.POLICY_YEAR ,5) = 0 ");
            query.Append("OR a.POLICY_YEAR < 10 ");
            // PolicyTerm is written in as a quoted literal with any single quotes doubled, so
            // Oracle converts it before comparing it with the numeric POLICY_YEAR.
            query.Append("or a.POLICY_YEAR = '").Append(Convert.ToString(model.PolicyTerm).Replace("'", "''")).Append("') ");
            query.Append("ORDER BY a.POLICY_YEAR");

            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetWhereParams);

            return dt;
        }

        /// <summary>
        /// Throws a CustomException when any month in the monthly projection has a negative cash
        /// value on any of the three bases, and returns without throwing otherwise.
        /// </summary>
        public void ValidateNegativeIllustrationValues(IllustrationHeaderDataModel model)
        {
            ProductSetupDataModel productInfo = ProductSetupService.GetProductInfo(model, null);
            // Term-based and face-value-based products skip the check entirely.
            if (productInfo.IsTermBased || productInfo.IsProductFaceValueBased) return;

            StringBuilder sqlQuery = new StringBuilder("select ");
            // The WHERE clause below already limits rows to negative cash values, so any row that
            // comes back reads 'invalid'.
            sqlQuery.Append(" case when CASH_VALUE1 <0 or CASH_VALUE2 < 0 or  CASH_VALUE3 <0  then 'invalid' else 'valid' end status ");
            sqlQuery.Append(" from ");
            sqlQuery.Append(" TK_ILLUSTRATIONDTL_MONTHLY_T ");
            // model.GetWhereCond must start with the WHERE keyword, since the next fragment opens
            // with and; this query passes no parameters, so that condition has to hold its values
            // inline.
            sqlQuery.Append(model.GetWhereCond).Append(" ");
            sqlQuery.Append(" and  (CASH_VALUE1 <0 or CASH_VALUE2 < 0 ");
            sqlQuery.Append("or  CASH_VALUE3 <0 ) ");
            // Only the latest offending month, by year and then month, is fetched, because one row
            // is enough to reject the illustration.
            sqlQuery.Append("order by POLICY_YEAR desc,POLICY_MONTH desc fetch next 1 rows only");
            DataTable dt = DB.ExecuteQuery(sqlQuery.ToString());
            // An empty result means no negative values were found, so the method returns and the
            // caller goes on.
            if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString() == "invalid")
            {
                throw new CustomException("The illustration cash values are invalid. Please change the illustration parameters and try again.");
            }
        }

        /// <summary>
        /// Exports every year-wise detail row for the illustration keys in model.GetWhereParams,
        /// ordered by policy year, with document_no renamed ILLUSTRATION_ID.
        /// </summary>
        public DataTable GetExportData(IllustrationHeaderDataModel model)
        {
            string tableName = " TK_ILLUSTRATIONDTL_POS";
            string whereString = DB.GetWhereFromParam(model.GetWhereParams) + " order by policy_year";

            // The cash values here are net of the surrender charge only and are not rounded;
            // unlike GetIllustrationDetailYearWise, SV_PAYABLE is not added and appears as
            // separate columns.
            string selectQuery = new StringBuilder(
                "document_no as ILLUSTRATION_ID ,EFFECTIVE_AGE,POLICY_YEAR ,SUM_ASSURED, BASIC_CONTRIBUTION,INVESTED_CONTRIBUTION ")
                .Append(",ALLOCATION_PERCENTAGE ,ALLOCATION_CONTRIBUTION")
                .Append(", MORTALITY_RATE1, MORTALITY_RATE2, ADMIN_CHARGES, bid_offer,")
                .Append("sum_assured_at_risk1, mortality_charges1, investment_income1, im_charges1, cash_value1 * (1-NVL(SURRENDER_CHARGE_RATE,0)) cash_value1,")
                .Append("sum_assured_at_risk2, mortality_charges2, investment_income2, im_charges2, cash_value2 * (1-NVL(SURRENDER_CHARGE_RATE,0)) cash_value2,")
                .Append("sum_assured_at_risk3, mortality_charges3, investment_income3, im_charges3, cash_value3 * (1-NVL(SURRENDER_CHARGE_RATE,0)) cash_value3")
                .Append(", PAIDUP_VALUE, SV_RATE_OF_SA, SURRENDER_VALUE, SV_RATE_OF_BONUS")
                .Append(", BONUS_RATE1, BONUS_SV1, BONUS_AMOUNT1")
                .Append(", BONUS_RATE2, BONUS_SV2, BONUS_AMOUNT2")
                .Append(", BONUS_RATE3, BONUS_SV3, BONUS_AMOUNT3")
                .Append(", SV_PAYABLE1, DEATH_BENEFIT1")
                .Append(", SV_PAYABLE2, DEATH_BENEFIT2")
                .Append(", SV_PAYABLE3, DEATH_BENEFIT3")
                .ToString();
            // The table name starts with a space and the WHERE text comes from the same parameters
            // passed to ExecuteQuery, so the fragments join into one statement.
            string query = new StringBuilder("select ").Append(selectQuery)
                .Append(" from ").Append(tableName).Append(" ").Append(whereString).ToString();
            return DB.ExecuteQuery(query, model.GetWhereParams);
        }

        /// <summary>
        /// Exports the month-by-month projection for the illustration keys in model.GetWhereParams,
        /// ordered by policy year and then month.
        /// </summary>
        public DataTable GetExportDataMonthly(IllustrationHeaderDataModel model)
        {
            string tableName = " TK_ILLUSTRATIONDTL_MONTHLY_T";
            string whereString = DB.GetWhereFromParam(model.GetWhereParams) + " order by policy_year,POLICY_MONTH";

            // Every numeric column is read through DBSyntax.NVL with 0 and rounded to 6 places, so
            // the export has no nulls in its amounts.
            var query = new StringBuilder(
                "document_no as ILLUSTRATION_ID ,EFFECTIVE_AGE,POLICY_YEAR ,round(").Append(DBSyntax.NVL)
                .Append("(SUM_ASSURED,0),6) SUM_ASSURED, ");
            query.Append("round(").Append(DBSyntax.NVL).Append("(BASIC_CONTRIBUTION,0),6) BASIC_CONTRIBUTION,round(")
                .Append(DBSyntax.NVL)
                .Append("(INVESTED_CONTRIBUTION,0),6) INVESTED_CONTRIBUTION ")
                .Append(",round(").Append(DBSyntax.NVL)
                .Append("(ALLOCATION_PERCENTAGE,0),6) ALLOCATION_PERCENTAGE ,round(").Append(DBSyntax.NVL)
                .Append("(ALLOCATION_CONTRIBUTION,0),6) ALLOCATION_CONTRIBUTION, POLICY_MONTH");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(MORTALITY_RATE1,0),6) MORTALITY_RATE1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(MORTALITY_RATE2,0),6) MORTALITY_RATE2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(ADMIN_CHARGES,0),6) ADMIN_CHARGES");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(bid_offer,0),6) bid_offer");

            query.Append(", round(").Append(DBSyntax.NVL).Append("(sum_assured_at_risk1,0),6) sum_assured_at_risk1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(sum_assured_at_risk2,0),6) sum_assured_at_risk2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(sum_assured_at_risk3,0),6) sum_assured_at_risk3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(mortality_charges1,0),6) mortality_charges1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(mortality_charges2,0),6) mortality_charges2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(mortality_charges3,0),6) mortality_charges3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(investment_income1,0),6) investment_income1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(investment_income2,0),6) investment_income2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(investment_income3,0),6) investment_income3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(im_charges1,0),6) im_charges1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(im_charges2,0),6) im_charges2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(im_charges3,0),6) im_charges3");
            // The surrender charge is taken off inside the rounding; a cash value of 500.1234567
            // with rate 0.1 gives 450.111111.
            query.Append(", round(").Append(DBSyntax.NVL).Append("(cash_value1,0)* (1-NVL(SURRENDER_CHARGE_RATE,0)),6) cash_value1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(cash_value2,0)* (1-NVL(SURRENDER_CHARGE_RATE,0)),6) cash_value2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(cash_value3,0)* (1-NVL(SURRENDER_CHARGE_RATE,0)),6) cash_value3");
            // The top-up columns follow the same null-to-zero and 6-place rounding as the basic
            // columns, with their names kept as the table spells them.
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_CONTRIBUTON,0),6) TOPUP_CONTRIBUTON");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_CUMULATIVE,0),6) TOPUP_CUMULATIVE");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_BID_OFFER,0),6) TOPUP_BID_OFFER");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_NET_INVESTMENT1,0),6) TOPUP_NET_INVESTMENT1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_INVESTMENT_INCOME1,0),6) TOPUP_INVESTMENT_INCOME1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_IM_CHARGES1,0),6) TOPUP_IM_CHARGES1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_CASH_VALUE1,0),6) TOPUP_CASH_VALUE1");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_NET_INVESTMENT2,0),6) TOPUP_NET_INVESTMENT2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_INVESTMENT_INCOME2,0),6) TOPUP_INVESTMENT_INCOME2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_IM_CHARGES2,0),6) TOPUP_IM_CHARGES2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_CASH_VALUE2,0),6) TOPUP_CASH_VALUE2");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_NET_INVESTMENT3,0),6) TOPUP_NET_INVESTMENT3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_INVESTMENT_INCOME3,0),6) TOPUP_INVESTMENT_INCOME3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_IM_CHARGES3,0),6) TOPUP_IM_CHARGES3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_CASH_VALUE3,0),6) TOPUP_CASH_VALUE3");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_ALLOCATION_CONTRIBUTION,0),6) TOPUP_ALLOCATION_CONTRIBUTION");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_INFLATION_ADJ_CONTRI,0),6) TOPUP_INFLATION_ADJ_CONTRI");
            query.Append(", round(").Append(DBSyntax.NVL).Append("(TOPUP_INFLATION_ACCUMU_CONTRI,0),6) TOPUP_INFLATION_ACCUMU_CONTRI");

            string selectQuery = query.ToString();

            string queryString = new StringBuilder("select ").Append(selectQuery).Append(" from ").Append(tableName).Append(" ")
                .Append(whereString).ToString();
            // Bind values come from model.GetWhereParams and match the WHERE text built from the
            // same list above.
            return DB.ExecuteQuery(queryString, model.GetWhereParams);
        }

        /// <summary>
        /// Returns the look-up SQL as text without running it; GetLookUp and GetLookUpPaged execute
        /// it. Every filter value is inlined as a literal, which is why those callers pass no
        /// parameters.
        /// </summary>
        public string GetLookUpQuery(IllustrationDataModel model)
        {
            StringBuilder fromString = new StringBuilder("TK_ILLUSTRATIONHD_POS a ");
            // The partner branch is a left join, so illustrations with no partner branch still
            // appear with a null PARTNER_BRANCH_NAME.
            fromString.Append(" LEFT OUTER JOIN AM_PARTNER_BRANCHES_T PB ON a.ORG_ID = PB.ORG_ID AND a.PARTNER_ID = PB.PARTNER_ID AND a.PARTNER_BRANCH_ID = PB.PARTNER_BRANCH_ID, ");
            fromString.Append("  GLAS_SUB_PRODUCT_SETUP_T b ");
            // The two parameter-setup joins look up the 'MAIN PRODUCT' entry whose ABBREVIATION
            // equals the sub product's MAIN_PRODUCT_CODE as text, and that entry supplies the main
            // product description.
            fromString.Append(" left outer join GEN_PARAM_SETUPHD_T gen_paramhd on gen_paramhd.ORG_ID=b.ORG_ID AND gen_paramhd.APPLICATION_ID=b.APPLICATION_ID and gen_paramhd.SETUP_NAME='MAIN PRODUCT' ");
            fromString.Append(" left outer join GEN_PARAM_SETUP_DTL_T gen_paramdtl on gen_paramhd.ORG_ID= gen_paramdtl.ORG_ID and  gen_paramhd.SETUP_ID=gen_paramdtl.SETUP_ID AND gen_paramhd.APPLICATION_ID=gen_paramdtl.APPLICATION_ID and gen_paramdtl.ABBREVIATION= to_char(b.MAIN_PRODUCT_CODE) ");
            fromString.Append(" , AM_AGENT_T agt ");

            // The sub product and agent tables are joined here in the WHERE clause, so an
            // illustration with no matching sub product setup or agent row is left out of the
            // look-up.
            StringBuilder whereString = new StringBuilder(" where a.ORG_ID = b.ORG_ID and a.APPLICATION_ID = b.APPLICATION_ID and a.SUB_PRODUCT_CODE = b.SUB_PRODUCT_CODE  and a.ORG_ID=agt.ORG_ID and a.AGENT_ID=agt.AGENT_ID");
            // ORG_ID and APPLICATION_ID are always filtered; the other conditions are added only
            // when their values are set.
            whereString.Append(" and a.ORG_ID='").Append(Convert.ToString(model.ORG_ID).Replace("'", "''")).Append("' ");
            whereString.Append(" and a.APPLICATION_ID='").Append(Convert.ToString(model.APPLICATION_ID).Replace("'", "''")).Append("' ");
            // The name filter applies only when the request comes from the illustration page.
            if (model.IsFromIllustrationPage)
            {
                if (!string.IsNullOrEmpty(model.NAME1))
                {
                    // The three name parts are joined with no spaces between them, so names "A",
                    // "B" and "C" match only the trimmed input "ABC".
                    whereString.Append(" and a.name1 || a.middle_name1 || a.last_name1 ='").Append(model.NAME1.Trim().Replace("'", "''")).Append("' ");
                }
            }
            if (!string.IsNullOrEmpty(model.CNICNO))
            {
                whereString.Append(" and a.CNIC_NO='").Append(model.CNICNO.Replace("'", "''")).Append("' ");
            }
            if (!string.IsNullOrEmpty(model.DOC_REFERENCE_NO))
            {
                // The reference number matches as a substring.
                whereString.Append(" and a.DOC_REFERENCE_NO like '%").Append(model.DOC_REFERENCE_NO.Replace("'", "''")).Append("%' ");
            }
            // A SUB_PRODUCT_CODE of 0 means no sub product filter.
            if (model.SUB_PRODUCT_CODE != 0)
            {
                whereString.Append(" and a.SUB_PRODUCT_CODE=").Append(model.SUB_PRODUCT_CODE).Append(" ");
            }

            // Channel and model ids of 0 mean no filter; the numbers are written in quotes and
            // Oracle converts them when comparing.
            if (model.ChannelId != 0) whereString.Append(" and a.CHANNEL_ID='").Append(model.ChannelId).Append("' ");
            if (model.ModelId != 0) whereString.Append(" and a.MODEL_ID='").Append(model.ModelId).Append("' ");
            // For partner and partner branch ids, both empty and "0" mean no filter.
            if (!string.IsNullOrEmpty(model.PartnerId) && model.PartnerId != "0") whereString.Append(" and a.PARTNER_ID='").Append(model.PartnerId.Replace("'", "''")).Append("' ");
            if (!string.IsNullOrEmpty(model.PartnerBranchId) && model.PartnerBranchId != "0") whereString.Append(" and a.PARTNER_BRANCH_ID='").Append(model.PartnerBranchId.Replace("'", "''")).Append("' ");
            // AgentId may hold several comma-separated ids, which become an IN list.
            if (!string.IsNullOrEmpty(model.AgentId) && model.AgentId != "0") whereString.Append(" and a.AGENT_ID in (").Append(ToQuotedInList(model.AgentId)).Append(") ");
            // The date range applies only when both dates are given; both ends count, since
            // CREATION_DATE is truncated to the day and both strings are parsed with the
            // DD_MM_YYYY format.
            if (!string.IsNullOrEmpty(model.FromDate) && !string.IsNullOrEmpty(model.ToDate)) whereString.Append(" AND trunc(a.CREATION_DATE) between  to_date('" + model.FromDate.Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') and to_date('" + model.ToDate.Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') ");
            // The newest document and its latest issue come first, and GetLookUpPaged depends on
            // this order when it numbers rows.
            whereString.Append(" order by DOCUMENT_NO desc, ISSUE_COUNT desc");
            StringBuilder selectString = new StringBuilder("a.ORG_ID,nvl(a.CANCEL_TAG,'N') CANCEL_TAG, a.MAIN_PRODUCT_CODE, a.SUB_PRODUCT_CODE, a.ISSUE_COUNT, a.BRANCH_ID, a.APPLICATION_ID, a.DOCUMENT_YEAR, a.DOCUMENT_NO, a.DOC_REFERENCE_NO, a.CREATED_BY,a.OCCUPATIONAL_INDUSTRY,a.OCCUPATION ");
            // DESCRIPTION joins the main product description and the sub product description with
            // " - ", and the tags default to 'N' when null.
            selectString.Append(",a.POSTING_TAG, a.SEND_TO_QUOTATION, gen_paramdtl.DESCRIPTION||' - '||b.DESCRIPTION as DESCRIPTION,a.MIDDLE_NAME1,a.LAST_NAME1, a.CONVERTED_DOC_NO, " + DBSyntax.NVL + "(a.REVISED_TAG,'N')REVISED_TAG, " + DBSyntax.NVL + "(a.CONVERT_TAG,'N')CONVERT_TAG, a.PAYMENT_TERM, a.PAYMENT_MODE, a.CNIC_NO,b.VALIDITY_DAYS,a.TAXSTATUS,a.TITLE");
            // Each date appears twice, a display form under a _DISPLAY name and a DD_MM_YYYY form
            // under the plain column name.
            selectString.Append(",to_char(ISSUE_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') ISSUE_DATE_DISPLAY");
            selectString.Append(",to_char(ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ISSUE_DATE");
            selectString.Append(",to_char(COMM_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') COMM_DATE_DISPLAY");
            selectString.Append(",to_char(COMM_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') COMM_DATE");
            selectString.Append(",to_char(EXPIRY_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') EXPIRY_DATE_DISPLAY");
            selectString.Append(",to_char(EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') EXPIRY_DATE");
            selectString.Append(",to_char(DOB1,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DOB1_DISPLAY");
            selectString.Append(",to_char(DOB1,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB1");
            selectString.Append(",to_char(DOB2,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') DOB2_DISPLAY");
            selectString.Append(",to_char(DOB2,'").Append(DateFormats.DD_MM_YYYY).Append("') DOB2");
            selectString.Append(",to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') CREATION_DATE_DISPLAY");
            selectString.Append(",to_char(a.CREATION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CREATION_DATE");
            selectString.Append(",to_char(a.CNIC_ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE");
            selectString.Append(",to_char(a.CNIC_EXPIRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE");
            selectString.Append(",to_char(a.CNIC_ISSUE_DATE2,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE2");
            selectString.Append(",to_char(a.CNIC_EXPIRY_DATE2,'").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE2");
            selectString.Append(",to_char(a.PROPOSAL_ENTRY_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') PROPOSAL_ENTRY_DATE");
            selectString.Append(",a.SECOND_LIFE,a.SMOKER_TAG,a.NAME1, a.NAME2, a.AGE1, a.AGE2, a.GENDER1, a.GENDER2,a.CNIC_NO2,a.RELATION_CODE, a.POLICY_TERM");
            selectString.Append(", a.REVISED_FROM_PROPOSAL, a.SUM_COVERED,PB.PARTNER_BRANCH_NAME , a.SUM_COVERED_INDEX, a.CONTRIBUTION_INDEX");
            selectString.Append(", a.BASIC_CONTRIBUTION, a.GROSS_CONTRIBUTION, a.NET_CONTRIBUTION");
            selectString.Append(",a.COVER_MULTIPLE, a.CONT_MARGIN, a.LAST_AGE_INDEX, a.WAQALA_FEE, a.EXPECTED_CLAIM, a.INVESTMENT_INCOME");
            selectString.Append(",A.BID_OFFER, a.BASIC_CONTRIBUTION_MODAL, a.SUM_COVERED_MODAL, a.TOTAL_CONTRIBUTION_MODAL,a.MOBILE_NO,a.NO_OF_PERSONS  ");
            selectString.Append(",a.CHANNEL_ID, a.MODEL_ID, a.AGENT_ID, a.PARTNER_ID, a.TARGET_VALUE, a.CALCULATION_TYPE");
            // fullName separates the name parts with single spaces, unlike the name filter above.
            selectString.Append(",a.NAME1 ||' '|| a.MIDDLE_NAME1 ||' '|| a.LAST_NAME1 fullName");
            selectString.Append(",agt.AGENT_NAME,a.CURRENCY_CODE, a.PARTNER_BRANCH_ID,a.AGENT_BRANCH_ID");
            selectString.Append("," + DBSyntax.NVL + "(a.PROJECTION_TAG,'N') PROJECTION_TAG ");
            // POLICY_POSTED comes from the quotation document header ('Q', endorsement 0) that
            // this illustration was converted into, and only once that quotation has a converted
            // policy number; it is 'N' when no such header exists. The subquery must give at most
            // one distinct value, otherwise Oracle raises an error.
            selectString.Append("," + DBSyntax.NVL + "((select distinct POLICY_POSTED ");
            selectString.Append("from  IL_DOC_HEADER_T dh");
            selectString.Append(" inner join TK_ILLUSTRATIONHD_POS pos on pos.ORG_ID = dh.ORG_ID AND pos.CONVERTED_DOC_NO = dh.DOC_REFERENCE_NO where dh.DOCUMENT_TYPE = 'Q' ");
            selectString.Append("AND dh.ENDORSEMENT_NO =0 and a.ORG_ID = POS.ORG_ID and a.BRANCH_ID = POS.BRANCH_ID and a.MAIN_PRODUCT_CODE = POS.MAIN_PRODUCT_CODE ");
            selectString.Append("and a.SUB_PRODUCT_CODE = POS.SUB_PRODUCT_CODE and ");
            selectString.Append("a.DOCUMENT_NO = pos.DOCUMENT_NO and a.DOCUMENT_YEAR = pos.DOCUMENT_YEAR and a.APPLICATION_ID = pos.APPLICATION_ID ");
            selectString.Append("AND POS.CONVERTED_DOC_NO is not null AND dh.CONVERTED_POLICY_NO IS NOT NULL ), 'N') POLICY_POSTED,POLICY_FEE,BASIC_CONT_MOD_BEFORE_FEE,BASIC_CONT_ANN_BEFORE_FEE,DAILY_AMOUNT ");
            // The ORDER BY is already at the end of whereString, so the returned query ends with
            // it.
            string query = "select " + selectString.ToString() + " from "
                + fromString.ToString() + " " + whereString.ToString();
            return query;
        }

        /// <summary>
        /// Turns a comma-separated list into quoted SQL literals, so "A1, 'B2',,C'3" becomes
        /// 'A1','B2','C''3'. Blank items are dropped, and if every item is blank the result is an
        /// empty string.
        /// </summary>
        private static string ToQuotedInList(string values)
        {
            return string.Join(",", values.Split(',')
                .Select(v => v.Trim())
                .Where(v => v.Length > 0)
                .Select(v =>
                {
                    // Items that already arrive in single quotes are unwrapped and their doubled
                    // quotes restored first, so they are not quoted twice.
                    if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                        v = v.Substring(1, v.Length - 2).Replace("''", "'");
                    // Any single quote inside the value is doubled before the value is wrapped.
                    return "'" + v.Replace("'", "''") + "'";
                }));
        }

        public DataTable GetLookUp(IllustrationDataModel model)
        {
            string query = GetLookUpQuery(model);
            // No parameters are passed, because GetLookUpQuery inlines all of its values.
            DataTable dt = DB.ExecuteQuery(query);
            return dt;
        }

        /// <summary>
        /// Returns one page of the look-up together with the total row count, passing draw back
        /// unchanged.
        /// </summary>
        public DataTablePaged GetLookUpPaged(IllustrationDataModel model, int draw, int StartingRecord, int PageSize)
        {
            string query = GetLookUpQuery(model);
            // The count wraps the same filtered query, so recordsTotal and recordsFiltered both
            // equal the filtered count.
            string countQuery = "select count(*) from (" + query + ")";
            int totalRecords = Convert.ToInt32(DB.ExecuteQuery(countQuery).Rows[0][0].ToString());
            int totalPages = (int)Math.Ceiling((double)totalRecords / (double)PageSize);

            // StartingRecord is turned into a 1-based page number; with PageSize 10,
            // StartingRecord 0 or 1 gives page 1, 10 or 11 gives page 2 and 21 gives page 3.
            int page = (int)Math.Ceiling((double)(StartingRecord - 1) / PageSize) + 1;

            // rownum is assigned after the inner ORDER BY has run, so the row numbers follow the
            // look-up's ordering.
            StringBuilder pageQuery = new StringBuilder("SELECT * FROM ( SELECT a.*, rownum r__ FROM ");
            pageQuery.Append(" (").Append(query).Append(" ) a  WHERE rownum < (("
                ).Append(page.ToString()).Append(" * ").Append(PageSize.ToString()).Append(")+1) ");
            // For page 3 with PageSize 10, the inner filter keeps rownum < 31 and this keeps r__
            // >= 21, which gives rows 21 to 30.
            pageQuery.Append(") WHERE r__ >= ((("
                ).Append(page.ToString()).Append(" - 1) * ").Append(PageSize.ToString()).Append(")+1)");
            DataTable dt = DB.ExecuteQuery(pageQuery.ToString());

            // Rows in data carry an extra r__ column holding each row's position in the full
            // result.
            DataTablePaged result = new DataTablePaged
            {
                draw = draw,
                recordsTotal = totalRecords,
                recordsFiltered = totalRecords,
                data = dt
            };
            return result;
        }
    }
}
