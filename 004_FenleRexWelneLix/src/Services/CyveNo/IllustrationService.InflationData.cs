/*
 * Keeps an illustration's rider figures in line with its loadings and POS values, and reads
 * inflation-adjusted projections for an illustration. The two rider update methods write to
 * TK_ILL_DOC_RIDERS for one document and benefit code. They then call DocHeaderUtilityILAS to
 * recompute totals, passing an optional OracleCommand so that every write shares the caller's
 * transaction. PrepareIllustrationHeaderDataModel reduces a calculation model to the key fields
 * the read methods take. Each read method pairs growth rates with inflation rates for the
 * organisation, cross joins them with the last projected row of a detail table, and returns one
 * discounted row per rate pair.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;

using System.Data;

using System.Text;
using FenleRex.BelvaVia.Models;
using System.Linq;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Sets the rider's sum assured and rebuilds its loading totals from TK_ILL_DOC_LOADING,
        /// then refreshes the rider totals on the document. Pass command to run inside the caller's
        /// transaction.
        /// </summary>
        public DocumentHeaderModelILAS UpdateDocRidersAfterLoadingUpdate(IllustrationCalculationDataModel model,OracleCommand command=null)
        {
            // The header object found by the reference key supplies both the WHERE text for the
            // loading sum and the WHERE parameters for the rider update. The loading query and the
            // rider update therefore address the same document.
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ILDocReferenceKey);
      
            // The two sums come back as one row with two columns, read by position below: column 0
            // is the annual total and column 1 is the modal total.
            StringBuilder sbSQL = new StringBuilder("select ");

            // NVL inside SUM counts null loadings as 0. If no loading rows match, SUM still
            // returns one row holding null, so Rows[0] exists.
            sbSQL.Append(" sum(").Append(DBSyntax.NVL).Append("(LOADING_CONTRIBUTION,0)) TOTAL_LOADING_CONTRIBUTION");
            // Both columns are summed over the same filtered rows, so the annual and modal totals
            // always describe the same set of loading records.
            sbSQL.Append(",sum(").Append(DBSyntax.NVL).Append("(LOADING_CONTRIBUTION_MODAL,0)) TOTAL_LOADING_CONT_MODE ");
            sbSQL.Append(" from TK_ILL_DOC_LOADING ");
            // The document condition comes first, so the benefit code is added as an extra AND
            // term rather than as the start of the WHERE clause.
            sbSQL.Append(doc.GetWhereCond);
            // The rider code is the only value spliced in as text. It is quoted with single quotes
            // doubled; the document key goes through parameters.
            sbSQL.Append(" and BENEFIT_CODE='").Append(EscapeSqlText(model.RiderCode.ToString())).Append("'");


            // When command is null the query runs on its own; otherwise it joins the caller's
            // transaction and sees loading rows written earlier in that transaction.
            DataTable dbT = DB.ExecuteQuery(sbSQL.ToString(), command);
            // The columns are read by ordinal, so the order of the two sums in the SELECT must
            // stay as built above.
            double totalLoadContribution = dbT.Rows[0][0].ToString().ToDouble();
            double totalLoadContributionModal = dbT.Rows[0][1].ToString().ToDouble();



            // The new sum assured and both loading totals are written in a single statement, so
            // the row never holds a new sum assured with old loadings.
            StringBuilder sbSQLRider = new StringBuilder("update TK_ILL_DOC_RIDERS ");
            // The numbers are appended as text through StringBuilder.Append, so they enter the SQL
            // as literals and not as bind parameters.
            sbSQLRider.Append(" set SUM_ASSURED=").Append(model.RiderSA)
            .Append(" ")
            .Append(",LOADING_CONTRIBUTION=").Append(totalLoadContribution)
            .Append(" ")
            .Append(", LOADING_CONTRIBUTION_MODAL=").Append(totalLoadContributionModal)
            .Append(" ");


            // The UPDATE reuses the same document WHERE parameters, and the benefit code narrows
            // it to this one rider.
            sbSQLRider.Append(DB.GetWhereFromParam(doc.GetWhereParams)).Append("  ")
           .Append(" and BENEFIT_CODE='").Append(EscapeSqlText(model.RiderCode.ToString())).Append("'");

            // The parameter list passed here is the one GetWhereFromParam was built from, which
            // keeps the placeholders and their values matched.
            DB.ExecuteDML(sbSQLRider.ToString(), doc.GetWhereParams, command);


            // Only the rider code is set on this object, since that is all the totals refresh is
            // given.
            IllustrationRiderDataModel rider = new IllustrationRiderDataModel
            {
                RiderCode = model.RiderCode
            };
            // The totals refresh runs after the UPDATE on the same command, so it reads the
            // loading figures just written.
            DocHeaderUtilityILAS.UpdateRiderTotals(doc, rider, command);

           

            // The returned header is the same object used for the WHERE clauses and handed to the
            // totals refresh.
            return doc;
        }
        /// <summary>
        /// Copies only the key fields that identify the illustration. DocYear, IssueCount and
        /// ApplicationId are turned into strings.
        /// </summary>
        public IllustrationHeaderDataModel PrepareIllustrationHeaderDataModel(IllustrationCalculationDataModel model)
        {
            // The inflation and top-up queries in this class read OrgId and GetWhereParams from a
            // header of this type, so this is how a calculation model reaches them.
            IllustrationHeaderDataModel headerModel = new IllustrationHeaderDataModel();


            headerModel.OrgId = model.OrgId;
            headerModel.BranchId = model.BranchId;
            headerModel.MainProductCode = model.MainProductCode;
            headerModel.SubProductCode = model.SubProductCode;
            headerModel.DocNo = model.DocNo;
            // Only these three fields are converted with ToString; the other fields are assigned
            // as they are.
            headerModel.DocYear = model.DocYear.ToString();
            headerModel.IssueCount = model.IssueCount.ToString();
            headerModel.ApplicationId = model.ApplicationId.ToString();

            // Fields not set above keep their defaults on the new header.
            return headerModel;
        }

        /// <summary>
        /// Copies rider figures from POS into the document rider, then refreshes rider totals
        /// before the header total contribution, which is built from them.
        /// </summary>
        public void UpdateFromPOSRiderToDocRider(DocumentHeaderModelILAS doc, IllustrationRiderDataModel rider, OracleCommand command)
        {
            // Unlike UpdateDocRidersAfterLoadingUpdate, this method does not recompute the
            // loadings. It takes every figure as supplied on the rider, including both loading
            // values.
            StringBuilder sbSQL = new StringBuilder("update TK_ILL_DOC_RIDERS  ");

            // The loading values are written as quoted, escaped text, which leaves Oracle to
            // convert them to the column type. The other amounts go in as bare numeric literals.
            sbSQL.Append(" set SUM_ASSURED=").Append(rider.RiderSA).Append(" ")
                .Append(" , CONTRIBUTION_MODAL=").Append(rider.RiderContributionModal)
            .Append(" , CONTRIBUTION=").Append(rider.RiderContribution).Append(" ")
            .Append(" , LOADING_CONTRIBUTION = '").Append(EscapeSqlText(rider.LoadingContribution.ToString())).Append("' ")
            .Append(" , LOADING_CONTRIBUTION_MODAL = '").Append(EscapeSqlText(rider.LoadingContributionModal.ToString())).Append("' ")
            .Append(" , NET_CONTRIBUTION=").Append(rider.RiderNetContribution).Append(" ")
            .Append(" , NET_CONTRIBUTION_MODAL=").Append(rider.RiderNetContributionModal).Append(" ");
            // A rate of exactly 0 is read as not supplied and leaves the stored rate unchanged, so
            // this path cannot write a zero rate.
            if (rider.RiderRate != 0.0)
                sbSQL.Append(", RIDER_RATE=").Append(rider.RiderRate).Append(" ");
            // The net rate follows the same not-supplied rule as the gross rate, and each is
            // checked on its own, so one rate can change while the other keeps its stored value.
            if (rider.RiderNetRate != 0.0)
                sbSQL.Append(", RIDER_NET_RATE=").Append(rider.RiderNetRate).Append(" ");
            // The rider row is chosen by the document parameters plus the rider's own code, so a
            // rider whose code has no row in the document updates nothing and raises no error.
            sbSQL.Append(DB.GetWhereFromParam(doc.GetWhereParams)).Append(" and BENEFIT_CODE='").Append(EscapeSqlText(rider.RiderCode.ToString())).Append("'");

            // The parameter list passed here must be the same one GetWhereFromParam used, or the
            // placeholders would receive the wrong values.
            DB.ExecuteDML(sbSQL.ToString(), doc.GetWhereParams, command);
            
            // The rider passed on is the full POS rider; the totals refresh gets the same object
            // that supplied the values written above.
            DocHeaderUtilityILAS.UpdateRiderTotals(doc, rider, command);
            // This call comes last because the header total is built from the rider totals
            // refreshed on the line before.
            DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(doc, command);
        }

        /// <summary>
        /// Reads the POS projection with rates that are still open, meaning EFFECTIVE_END_DATE is
        /// null. The last policy year of TK_ILLUSTRATIONDTL_POS is cross joined with each growth
        /// and inflation pair. Example: growth 8% and inflation 3% give a real rate of 1.08/1.03 -
        /// 1, about 0.04854. At policy year 10 the divisor is 1.04854^10, about 1.6065, so a death
        /// benefit of 100,000 becomes about 62,249. An invested contribution of 50,000 is
        /// multiplied once by 1.03/1.08 and becomes 47,685.
        /// </summary>
        public DataTable GetIllustrationInflationData(IllustrationHeaderDataModel model)
        {
            // Growth and inflation rates are each sorted ascending and numbered by rownum, then
            // paired by that position, so the lowest growth rate meets the lowest inflation rate.
            // If the two tables hold a different number of live rates, the extra ones drop out of
            // the join.
            string sql = @"with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR
                            ,round(INVESTED_CONTRIBUTION * (1/((1+GROWTH_RATE/100)/(1+INFLATION_RATE/100)) ) ) INVESTED_CONTRI_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  DEATH_BENEFIT_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN nvl(CASH_VALUE1,0) +  nvl(SV_PAYABLE1,0) WHEN 2 THEN nvl(CASH_VALUE2 ,0) + nvl(SV_PAYABLE2,0) WHEN 3 THEN nvl(CASH_VALUE3,0) + nvl(SV_PAYABLE3,0) END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) ) CASH_VALUE_INFLATION
                            from 
                            (
                            SELECT POLICY_YEAR
                            ,round(CASH_VALUE1, 6) +nvl(DEATH_BENEFIT1, 0)  DEATH_BENEFIT1 
                            ,round(CASH_VALUE2,6) + nvl(DEATH_BENEFIT2,0) DEATH_BENEFIT2 
                            ,round(CASH_VALUE3,6) + nvl(DEATH_BENEFIT3,0) DEATH_BENEFIT3
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE1 THEN SUM_ASSURED ELSE CASH_VALUE1 END DEATH_BENEFIT1
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE2 THEN SUM_ASSURED ELSE CASH_VALUE2 END DEATH_BENEFIT2
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE3 THEN SUM_ASSURED ELSE CASH_VALUE3 END DEATH_BENEFIT3
                            ,CASH_VALUE1
                            ,CASH_VALUE2
                            ,CASH_VALUE3 
                            ,SV_PAYABLE1
                            ,SV_PAYABLE2
                            ,SV_PAYABLE3
                            ,INVESTED_CONTRIBUTION
                            FROM TK_ILLUSTRATIONDTL_POS " + DB.GetWhereFromParam(model.GetWhereParams) + @"  order by POLICY_YEAR desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // The WHERE text inside the subquery and the parameter list come from the same
            // GetWhereParams, so the two must stay paired. If the detail table has no row for the
            // illustration, the cross join returns an empty table.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }


        /// <summary>
        /// The CASE on ROWNUM picks column set 1, 2 or 3 for each row, so only three rate pairs map
        /// to a value, and a fourth row gets null from the CASE. In the POS subquery, a null
        /// CASH_VALUE makes that DEATH_BENEFIT null even when DEATH_BENEFIT itself is set.
        /// </summary>
        public DataTable GetIllustrationInflationData(IllustrationHeaderDataModel model,string illustration_Create_Date)
        {
            // Rates are picked by whether the illustration date, given as DD-MM-YYYY, falls inside
            // their effective window; an open end date counts as running to sysdate. A date in any
            // other format makes TO_DATE fail.
            string sql = @"with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"'  AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR
                           --,round(INVESTED_CONTRIBUTION * (1/((1+GROWTH_RATE/100)/(1+INFLATION_RATE/100)) ) ) INVESTED_CONTRI_INFLATION
                            ,ROUND((BASIC_CONTRIBUTION*(1-power((1/(1+(((1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1))),POLICY_YEAR) ))/ ( (((1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1)/(1+(((1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1)) ) )   INVESTED_CONTRI_INFLATION

                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  DEATH_BENEFIT_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN nvl(CASH_VALUE1,0) +  nvl(SV_PAYABLE1,0) WHEN 2 THEN nvl(CASH_VALUE2 ,0) + nvl(SV_PAYABLE2,0) WHEN 3 THEN nvl(CASH_VALUE3,0) + nvl(SV_PAYABLE3,0) END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) ) CASH_VALUE_INFLATION
                            from 
                            (
                            SELECT POLICY_YEAR,BASIC_CONTRIBUTION
                            ,round(CASH_VALUE1, 6) +nvl(DEATH_BENEFIT1, 0)  DEATH_BENEFIT1 
                            ,round(CASH_VALUE2,6) + nvl(DEATH_BENEFIT2,0) DEATH_BENEFIT2 
                            ,round(CASH_VALUE3,6) + nvl(DEATH_BENEFIT3,0) DEATH_BENEFIT3
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE1 THEN SUM_ASSURED ELSE CASH_VALUE1 END DEATH_BENEFIT1
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE2 THEN SUM_ASSURED ELSE CASH_VALUE2 END DEATH_BENEFIT2
                            --,CASE WHEN SUM_ASSURED > CASH_VALUE3 THEN SUM_ASSURED ELSE CASH_VALUE3 END DEATH_BENEFIT3
                            ,CASH_VALUE1
                            ,CASH_VALUE2
                            ,CASH_VALUE3 
                            ,SV_PAYABLE1
                            ,SV_PAYABLE2
                            ,SV_PAYABLE3
                            ,INVESTED_CONTRIBUTION
                            FROM TK_ILLUSTRATIONDTL_POS " + DB.GetWhereFromParam(model.GetWhereParams) + @"  order by POLICY_YEAR desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // INVESTED_CONTRI_INFLATION here is BASIC_CONTRIBUTION times (1 - v^n)/(1 - v), where
            // v = 1/(1 + r), r is the real rate and n is POLICY_YEAR. Example: r about 0.04854
            // gives v about 0.9537, so n = 2 yields 1 + 0.9537 = 1.9537, and a contribution of
            // 10,000 gives 19,537. When growth equals inflation, r is 0, the divisor is zero, and
            // Oracle raises a divide-by-zero error.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }

        /// <summary>
        /// Reads the monthly projection. Only the latest policy year and, within it, the latest
        /// policy month is used. The death benefit is the larger of SUM_ASSURED and CASH_VALUE.
        /// When either value is null the comparison is not true, so the CASE falls to CASH_VALUE.
        /// </summary>
        public DataTable GetIllustrationInflationDataMonthWise(IllustrationHeaderDataModel model, string illustration_Create_Date)
        {
            // This monthly variant discounts death benefit and cash value by inflation alone. With
            // 4% inflation at policy year 20, a value is divided by 1.04^20, about 2.191. The
            // *_old columns keep the growth-over-inflation factor for comparison.
            string sql = @"with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"'  AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR,EFFECTIVE_AGE AGE
                            ,round(INFLATION_ACCUMULATED_CONTRI ) INVESTED_CONTRI_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) ) DEATH_BENEFIT_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN CASH_VALUE1 WHEN 2 THEN CASH_VALUE2  WHEN 3 THEN CASH_VALUE3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) )  CASH_VALUE_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) ) DEATH_BENEFIT_INFLATION_old
                            ,round(CASE ROWNUM WHEN 1 THEN CASH_VALUE1 WHEN 2 THEN CASH_VALUE2  WHEN 3 THEN CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  CASH_VALUE_INFLATION_old
                            from 
                            (
                            SELECT POLICY_YEAR,EFFECTIVE_AGE
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE1 THEN SUM_ASSURED ELSE CASH_VALUE1 END DEATH_BENEFIT1
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE2 THEN SUM_ASSURED ELSE CASH_VALUE2 END DEATH_BENEFIT2
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE3 THEN SUM_ASSURED ELSE CASH_VALUE3 END DEATH_BENEFIT3
                            ,CASH_VALUE1
                            ,CASH_VALUE2
                            ,CASH_VALUE3 
                            ,INVESTED_CONTRIBUTION,INFLATION_ACCUMULATED_CONTRI
                            FROM TK_ILLUSTRATIONDTL_MONTHLY_T " + DB.GetWhereFromParam(model.GetWhereParams) + @"  order by POLICY_YEAR desc, POLICY_MONTH desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // The contribution column is not discounted here: INFLATION_ACCUMULATED_CONTRI is only
            // rounded, so any inflation adjustment it carries is already in the stored value.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }

        /// <summary>
        /// Same projection as the dated monthly overload, but rates are chosen by an open
        /// EFFECTIVE_END_DATE rather than by the illustration date, so no date string is needed.
        /// </summary>
        public DataTable GetIllustrationInflationDataMonthWise(IllustrationHeaderDataModel model)
        {
            // Apart from the rate filter, this SQL matches the dated overload, and any change to
            // the discount columns needs to be made in both.
            string sql = @"with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR,EFFECTIVE_AGE AGE
                            ,round(INFLATION_ACCUMULATED_CONTRI ) INVESTED_CONTRI_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) ) DEATH_BENEFIT_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN CASH_VALUE1 WHEN 2 THEN CASH_VALUE2  WHEN 3 THEN CASH_VALUE3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) )  CASH_VALUE_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN DEATH_BENEFIT1 WHEN 2 THEN DEATH_BENEFIT2  WHEN 3 THEN DEATH_BENEFIT3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) ) DEATH_BENEFIT_INFLATION_old
                            ,round(CASE ROWNUM WHEN 1 THEN CASH_VALUE1 WHEN 2 THEN CASH_VALUE2  WHEN 3 THEN CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  CASH_VALUE_INFLATION_old
                            from 
                            (
                            SELECT POLICY_YEAR,EFFECTIVE_AGE
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE1 THEN SUM_ASSURED ELSE CASH_VALUE1 END DEATH_BENEFIT1
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE2 THEN SUM_ASSURED ELSE CASH_VALUE2 END DEATH_BENEFIT2
                            ,CASE WHEN SUM_ASSURED > CASH_VALUE3 THEN SUM_ASSURED ELSE CASH_VALUE3 END DEATH_BENEFIT3
                            ,CASH_VALUE1
                            ,CASH_VALUE2
                            ,CASH_VALUE3 
                            ,INVESTED_CONTRIBUTION,INFLATION_ACCUMULATED_CONTRI
                            FROM TK_ILLUSTRATIONDTL_MONTHLY_T " + DB.GetWhereFromParam(model.GetWhereParams) + @"  order by POLICY_YEAR desc, POLICY_MONTH desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // One row is returned for each growth and inflation pair that lines up by position.
            // The result is empty when either rate table has no open rate for the organisation.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }

        /// <summary>
        /// Reads top-up figures from the last month of the monthly projection. The base cash values
        /// are first reduced by the surrender charge rate: a rate of 0.05 keeps 95% of CASH_VALUE,
        /// and a null rate keeps all of it. TOPUP_CV_INFLATION discounts the top-up value alone.
        /// CASH_VALUE_INFLATION discounts the top-up value plus the reduced base value.
        /// </summary>
        public DataTable GetIllustrationTopUpDataMonthWise(IllustrationHeaderDataModel model,string illustration_Create_Date)
        {
            // Rates are selected by the illustration date in DD-MM-YYYY, as in the other dated
            // overloads. The *_old columns discount by the growth-over-inflation factor instead of
            // inflation alone.
            string sql = @"	with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"'  AND TO_DATE('" + EscapeSqlText(illustration_Create_Date) + @"','DD-MM-YYYY') between trunc(EFFECTIVE_START_DATE) and nvl(EFFECTIVE_END_DATE,sysdate)  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR
                            ,round(TOPUP_INFLATION_ACCUMU_CONTRI ) INVESTED_CONTRI_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) )  TOPUP_CV_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1+CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  + CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 + CASH_VALUE3 END * (1/power( ( 1+  INFLATION_RATE/100),POLICY_YEAR) ) )  CASH_VALUE_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  TOPUP_CV_INFLATION_old
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1+CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  + CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 + CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  CASH_VALUE_INFLATION_old
                            from 
                            (
                            SELECT POLICY_YEAR,
                            TOPUP_CASH_VALUE1,TOPUP_CASH_VALUE2,TOPUP_CASH_VALUE3
                            ,CASH_VALUE1 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE1
                            ,CASH_VALUE2 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE2
                            ,CASH_VALUE3 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE3
                            ,TOPUP_CUMULATIVE
                            ,TOPUP_INFLATION_ACCUMU_CONTRI TOPUP_INFLATION_ACCUMU_CONTRI
							FROM TK_ILLUSTRATIONDTL_MONTHLY_T " + DB.GetWhereFromParam(model.GetWhereParams) + @" order by POLICY_YEAR desc, POLICY_MONTH desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // TOPUP_CUMULATIVE is selected in the subquery but is not among the returned columns.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }
        /// <summary>
        /// Undated counterpart of the top-up query: only rates with no EFFECTIVE_END_DATE are
        /// paired.
        /// </summary>
        public DataTable GetIllustrationTopUpDataMonthWise(IllustrationHeaderDataModel model)
        {
            // Apart from the rate filter, this SQL matches the dated top-up overload, so any
            // change to the discount columns belongs in both.
            string sql = @"	with RATES_DATA_T as (select growth_rates.rate growth_rate, inf_rates.rate as inflation_rate from 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_NOMINAL_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) growth_rates, 
                            (select rownum RATE_ID, a.RATE from (SELECT RATE  FROM TK_INFLATION_RATE_SETUP_T WHERE ORG_ID='" + EscapeSqlText(model.OrgId.ToString()) + @"' AND EFFECTIVE_END_DATE IS NULL  ORDER BY RATE)a) inf_rates
                            where growth_rates.RATE_ID=inf_rates.RATE_ID 
                            )
                            select ROWNUM,POLICY_YEAR
                            ,round(TOPUP_INFLATION_ACCUMU_CONTRI ) INVESTED_CONTRI_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 END * (1/power( (1+INFLATION_RATE/100),POLICY_YEAR) ) )  TOPUP_CV_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1+CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  + CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 + CASH_VALUE3 END * (1/power( ( 1+  INFLATION_RATE/100),POLICY_YEAR) ) )  CASH_VALUE_INFLATION
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  TOPUP_CV_INFLATION_old
                            ,round(CASE ROWNUM WHEN 1 THEN TOPUP_CASH_VALUE1+CASH_VALUE1 WHEN 2 THEN TOPUP_CASH_VALUE2  + CASH_VALUE2  WHEN 3 THEN TOPUP_CASH_VALUE3 + CASH_VALUE3 END * (1/power( ( 1+  round( ( (1+GROWTH_RATE/100)/(1+INFLATION_RATE/100))-1,8)),POLICY_YEAR) ) )  CASH_VALUE_INFLATION_old
                            from 
                            (
                            SELECT POLICY_YEAR,
                            TOPUP_CASH_VALUE1,TOPUP_CASH_VALUE2,TOPUP_CASH_VALUE3
                            ,CASH_VALUE1 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE1
                            ,CASH_VALUE2 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE2
                            ,CASH_VALUE3 * (1-NVL(SURRENDER_CHARGE_RATE,0)) CASH_VALUE3
                            ,TOPUP_CUMULATIVE
                            ,TOPUP_INFLATION_ACCUMU_CONTRI TOPUP_INFLATION_ACCUMU_CONTRI
							FROM TK_ILLUSTRATIONDTL_MONTHLY_T " + DB.GetWhereFromParam(model.GetWhereParams) + @" order by POLICY_YEAR desc, POLICY_MONTH desc fetch next 1 rows only)LASTYEAR_ROW_T,
                            RATES_DATA_T
                            ORDER BY INFLATION_RATE";



            // Like the other reads, the result is one row per aligned rate pair, with no rows when
            // the detail table holds nothing for the illustration.
            return DB.ExecuteQuery(sql, model.GetWhereParams);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal. Null passes
        /// through as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Only single quotes are changed, so the result is meant only for the inside of a
            // quoted literal. Example: O'Neil becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
