/*
 * Looks up insurance rates in Oracle tables, writes them onto the rider or loading model it is
 * given, and returns them: rider, reinsurance and extra mortality rates, loading percentages, the
 * wakala percent and product-wise allocation rates. When the product setup's
 * ILLUSTRATION_DETAILS_BASES is "Y", rates come from a banded rating table through
 * GetRateFromRatingTable and are divided by 1000. Otherwise they come from
 * GLAS_SUB_PROD_MORT_RT_T, filtered by age, gender, term and sometimes indexation. The model-level
 * GetLoadingRate first copies smoker, term and age data from a document or illustration header
 * onto the model. It then calls the per-loading GetLoadingRate and GetWakalaPercent for each
 * loading and turns the results into annual and modal contributions. An optional OracleCommand is
 * passed down to DB.ExecuteQuery, but several methods query with null instead.
 */
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Models.GLAS;

namespace FenleRex.WelneLix.Services.ILAS
{
    /// <summary>
    /// All members are static and there are no fields, so each call depends only on its arguments
    /// and on what the database returns; results are also written back onto the passed models,
    /// which later calls may read or overwrite.
    /// </summary>
    public class RatingService
    {
        /// <summary>
        /// Passes a null command and leaves IgnoreException false, so a missing mortality row
        /// raises a CustomException.
        /// </summary>
        public static double GetRiderRate(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider)
        {
            return GetRiderRate(model, rider, null);
        }

        /// <summary>
        /// Finds a base rate, then optionally adds an occupation loading, writing rider.RiderRate
        /// after each stage and returning the final value. With IgnoreException true and no
        /// mortality row, the base rate stays 0 and rider.RiderRate keeps its old value, but the
        /// occupation step still runs. An amount-basis loading can then still make the result
        /// non-zero.
        /// </summary>
        public static double GetRiderRate(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider, OracleCommand command , bool IgnoreException = false   ) {
            double Rate = 0;
            // The tag is read before rider.RiderTerm is used as the M_YEAR filter, because a
            // non-term-wise benefit has its term reset to 1 below.
            string TermWiseTag = DocHeaderUtilityILAS.GetTermWiseTag(model, Convert.ToInt32(rider.RiderCode), command);


            // A description is loaded only when none is set; it is used only in the not-found
            // message.
            if (string.IsNullOrEmpty(rider.RiderDesc))
                rider.RiderDesc = DocHeaderUtilityILAS.GetBenefitDesc(model.OrgId, rider.RiderCode, ProjectGlobalValues.ILASAppId, command);

            // Setting the term to 1 makes the query match the M_YEAR = 1 rows, and it changes the
            // caller's rider object as well.
            if (TermWiseTag != "Y")
            {
                rider.RiderTerm = 1;
            }
            // The product setup is read with a null command rather than the command passed in.
            ProductSetupDataModel InternalRating = ProductSetupService.GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode, null);
            string IsRatingTable = InternalRating.ILLUSTRATION_DETAILS_BASES;
            // On the rating-table path the lookup uses model.RiderCode and model.PolicyYear, not
            // rider.RiderCode or rider.RiderTerm, so the rider's own code and term play no part
            // there.
            if (IsRatingTable == "Y")
            {
                Rate = GetRateFromRatingTable("RATE", "Rate", model, model.PolicyYear, command);
                rider.RiderRate = Rate;
            }
            else
            {
                // The WHERE clause is built from this parameter array, so adding or removing a
                // parameter changes which mortality rows match.
                var parameters = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID",model.OrgId),
                        new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                        new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("BENEFIT_CODE", rider.RiderCode),
                        new OracleParameter("M_AGE", model.Age),
                        new OracleParameter("GENDER", model.Gender),
                        new OracleParameter("M_YEAR", rider.RiderTerm)
                    };
                // "C" filters by the contribution indexation id and "S" by the sum covered one;
                // any other value adds no indexation filter, so rows of every indexation id can
                // match and the first row returned is used.
                if (rider.IndexationOn == "C")
                {
                    parameters.Add(new OracleParameter("INDEXATION_RATE_ID", model.ContributionIndexation));
                }
                else if (rider.IndexationOn == "S")
                {
                    parameters.Add(new OracleParameter("INDEXATION_RATE_ID", model.SumCoveredIndexation));
                }
                // The array is taken only after the optional indexation parameter is added, so
                // that filter is part of the WHERE clause.
                var param = parameters.ToArray();
                var sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(M_RATE,0) from GLAS_SUB_PROD_MORT_RT_T ")
                    .Append(DB.GetWhereFromParam(param));
                // Rows whose M_RATE is null are left out, so a missing rate is reported as not
                // found instead of being read as 0.
                sb.Append(" and M_RATE is not null ");
                // Only the first row is read; when several rows match, which one is used depends
                // on the order the database returns them in.
                var result = DB.ExecuteQuery(sb.ToString(), param, command);
                if (result.Rows.Count > 0)
                {
                    Rate = Convert.ToDouble(result.Rows[0][0].ToString());
                    rider.RiderRate = Rate;
                }
                else
                {
                    // When exceptions are ignored, Rate stays 0 and execution falls through to the
                    // occupation loading step.
                    if ( ! IgnoreException )
                       throw new CustomException(string.Format(" Rider Rate Not found for Rider {0} for Age: {1} and Gender: {2} and Year: {3}", rider.RiderDesc,
                            model.Age, model.Gender, rider.RiderTerm));
                }
            }

            
            // The reserve word is checked after both rate sources, so the occupation loading
            // applies whether the base rate came from the rating table or the mortality table.
            var OCC_ON_ILLUSTRATION = CacheManager.GetReserveWord("OCC_ON_ILLUSTRATION");
            if (OCC_ON_ILLUSTRATION == "Y")
            {
                //Fetch from DB
                var parameters1 = new List<OracleParameter>
                            {
                                new OracleParameter("ORG_ID",model.OrgId),
                                new OracleParameter("OCCUPATION_CODE", model.OccupationCode),
                                new OracleParameter("BENEFIT_CODE", rider.RiderCode)
                            };
                var param1 = parameters1.ToArray();
                // A null CALCULATION_BASIS reads as 1, so the amount basis is the default.
                var sb1 = new StringBuilder("select ")
                    .Append(DBSyntax.NVL).Append("(LOADING_RATE,0)")
                    .Append(" ,").Append(DBSyntax.NVL).Append("(CALCULATION_BASIS,1) ")
                    .Append(" from IL_OC_BENEFIT_MAPPING_T  ")
                    .Append(DB.GetWhereFromParam(param1));
                sb1.Append(" and LOADING_RATE is not null ");
                var result1 = DB.ExecuteQuery(sb1.ToString(), param1, command);
                if (result1.Rows.Count > 0)
                {
                    var row = result1.Rows[0];
                    var LoadingRate = Convert.ToDouble(row[0].ToString());
                    // Basis 1 adds LoadingRate divided by the loading factor amount, or by 1000
                    // when that is 0: a rate 0.002 with loading 1.5 becomes 0.002 + 0.0015 =
                    // 0.0035. Basis 2 multiplies the rate directly: 0.002 × 1.25 = 0.0025. Any
                    // other basis leaves Rate unchanged.
                    var isAmount = row[1].ToString() == "1" ? true : false;
                    var isPercentage = row[1].ToString() == "2" ? true : false;
                    if (isAmount)
                        Rate = Rate + (LoadingRate / (model.LoadingFactorAmount == 0 ? 1000 : model.LoadingFactorAmount));
                    else if (isPercentage)
                        Rate = Rate * LoadingRate;

                    // This is written even when the basis is neither 1 nor 2, and in that case it
                    // just restores the base rate.
                    rider.RiderRate = Rate;

                }
            }

            
            return Rate;
        }

        /// <summary>
        /// Reads the first row of the wakala query and stores it on rider.RiderNetRate, the same
        /// property GetRIRate writes, so the later call's value is the one left. Throws when no row
        /// exists.
        /// </summary>
        public static double GetWakalaPercent(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider, OracleCommand command)
        {
            double WakalaPercent = 0;
            var result = GetWakalaPercentageQueryResult(model, rider, command);
            if (result.Rows.Count > 0)
            {
                WakalaPercent = Convert.ToDouble(result.Rows[0][0].ToString());
                rider.RiderNetRate = WakalaPercent;
            }
            else
            {
                throw new CustomException("Wakala Percent not found for Rider: " + rider.RiderDesc);
            }
            return WakalaPercent;
        }

        /// <summary>
        /// Returns the raw table rather than a number, so a caller can tell "no row" apart from a
        /// stored 0; null WAKALA_PERCENT rows are excluded.
        /// </summary>
        public static DataTable GetWakalaPercentageQueryResult(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider, OracleCommand command = null)
        {
            var parameters = new List<OracleParameter>
                            {
                                new OracleParameter("ORG_ID",model.OrgId),
                                new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                new OracleParameter("BENEFIT_CODE", rider.RiderCode)
                            };
            var param = parameters.ToArray();
            var sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(WAKALA_PERCENT,0) from GLAS_SUB_PROD_BENEFIT_MAP_T  ")
                .Append(DB.GetWhereFromParam(param));

            sb.Append(" and WAKALA_PERCENT is not null ");
            var result = DB.ExecuteQuery(sb.ToString(), param, command);
            return result;
        }

        /// <summary>
        /// Joins rating header, band and detail rows for the fixed header id 2. A band is chosen
        /// when the policy year lies in VAL_FROM..VAL_TO and the issue date lies in its effective
        /// window; an empty EFFECTIVE_TO is replaced by SYSDATE. Each detail dimension (term, age,
        /// year, gender, smoker, payment term) is matched only when the header flag IS_x is 'Y'.
        /// FieldName is spliced in as a column name, so it must be a column of the detail table;
        /// the callers pass RATE, RI_RATE, RI_EM_RATE and EM_RATE. Throws on a missing issue date
        /// or when no row matches.
        /// </summary>
        public static double GetRateFromRatingTable(string FieldName, string FieldLabel, IllustrationCalculationDataModel model, int PolicyYear, OracleCommand command)
        {
            // Values are copied from the model at call time, so the smoker, terms and entry age
            // must already be filled in, as the model-level GetLoadingRate does from the document
            // or illustration header.
            var EntryAge = model.EntryAge;
            var PolicyTerm = model.PolicyTerm;
            var PolicyYearLocal = PolicyYear;
            var ApplicationDate = model.IssueDate;
            var Gender = model.Gender;
            var PaymentTerm = model.PaymentTerm;
            var SmokerTag = model.SmokerTag;
            var RiderCode = model.RiderCode;

            // The issue date is checked before querying, because it is required to select the
            // effective band.
            if(string.IsNullOrEmpty( model.IssueDate ))
                throw new CustomException("Issue Date not found when fetching " + FieldLabel + " from Rating Table ");

            // A null gender or smoker is bound as DBNull; when that dimension's flag is 'Y',
            // comparing with NULL is never true in SQL, so no row matches and the method throws.
            var parameters = new List<OracleParameter>
                        {
                            new OracleParameter("ORG_ID",model.OrgId),
                            new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                            new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                            new OracleParameter("ISSUE_DATE", ApplicationDate),
                            new OracleParameter("GENDER", (object)Gender ?? DBNull.Value),
                            new OracleParameter("SMOKER", (object)SmokerTag ?? DBNull.Value)
                        };

            // When a flag is not 'Y', the CASE returns the column's own NVL value, so the
            // comparison holds for every row and the dimension is ignored. Example: IS_AGE = 'N'
            // lets any AGE match, while IS_AGE = 'Y' with EntryAge 35 keeps only AGE = 35 (or a
            // null AGE when EntryAge is 1). DISTINCT collapses duplicate values, but if differing
            // values remain, only the first is used.
            var Query =
              @"SELECT distinct RTD." + FieldName + @"
           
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
                AND RTH.HD_RATE_ID = 2
                AND RTB.BENEFIT_CODE = " + RiderCode.ToString() + @"
                AND "+ PolicyYearLocal.ToString()+@" >= RTB.VAL_FROM
                AND "+ PolicyYearLocal.ToString() + @" <= RTB.VAL_TO
                AND to_date(:ISSUE_DATE,'dd/mm/yyyy') BETWEEN TRUNC (RTB.EFFECTIVE_FROM)
                                             AND TRUNC (
                                                    NVL (RTB.EFFECTIVE_TO,
                                                         SYSDATE))
                AND NVL(RTD.TERM,1) = CASE WHEN IS_TERM ='Y' THEN " + PolicyTerm.ToString() + @" ELSE NVL(RTD.TERM,1) END 
                AND NVL(RTD.AGE,1) = CASE WHEN IS_AGE ='Y' THEN " + EntryAge.ToString() + @" ELSE NVL(RTD.AGE,1) END 
                AND NVL(RTD.POLICY_YEAR,1) = CASE WHEN IS_YEAR ='Y' THEN " + PolicyYear.ToString() + @"  ELSE NVL(RTD.POLICY_YEAR,1) END 
                AND NVL(RTD.GENDER,'1') = CASE WHEN IS_GENDER ='Y' THEN :GENDER ELSE NVL(RTD.GENDER,'1') END 
                AND NVL(RTD.SMOKER,'1') = CASE WHEN IS_SMOKER ='Y' THEN :SMOKER ELSE NVL(RTD.SMOKER,'1') END 
                AND NVL(RTD.PAYMENT_TERM,1) = CASE WHEN IS_PAYMENT_TERM ='Y' THEN " + PaymentTerm.ToString() + @"  ELSE NVL(RTD.PAYMENT_TERM,1) END";
            var result = DB.ExecuteQuery(Query, parameters.ToArray(), command);
            // Example: a stored 2.5 is returned as 0.0025.
            if (result.Rows.Count > 0)
            {
                //We are dividing by 1000 because in the Data Base Rating has decimal but in the application calculation unit is number.
                return result.Rows[0][0].ToString().ToDouble() / 1000;
            }
            else
                throw new CustomException($"{FieldLabel} not found in Rating Table for date {ApplicationDate} and year {PolicyYear}");
        }

        /// <summary>
        /// Works like the first half of GetRiderRate, with RI_RATE as the column: the term-wise
        /// check, then the rating table or the mortality table. The result goes to
        /// rider.RiderNetRate; there is no occupation loading step and no option to suppress the
        /// not-found exception.
        /// </summary>
        public static double GetRIRate(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider, OracleCommand command)
        {
            double RIRate = 0;
            string TermWiseTag = DocHeaderUtilityILAS.GetTermWiseTag(model, Convert.ToInt32(rider.RiderCode), command);

            // Resets the caller's rider term to 1 for non-term-wise benefits so the M_YEAR = 1
            // rows are matched.
            if (TermWiseTag != "Y")
            {
                rider.RiderTerm = 1;
            }
            //for ILAS if rating is from table.
            ProductSetupDataModel InternalRating = ProductSetupService.GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode, null);
            string IsRatingTable = InternalRating.ILLUSTRATION_DETAILS_BASES;
            if (IsRatingTable == "Y")
            {
                RIRate = GetRateFromRatingTable("RI_RATE", "RI Rate", model, model.PolicyYear, command);
                rider.RiderNetRate = RIRate;
            }
            else
            {
                // The filters are the same as in GetRiderRate, including the optional indexation
                // id, so both methods match the same mortality row and differ only in the column
                // read.
                var parameters = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID",model.OrgId),
                        new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                        new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("BENEFIT_CODE", rider.RiderCode),
                        new OracleParameter("M_AGE", model.Age),
                        new OracleParameter("GENDER", model.Gender),
                        new OracleParameter("M_YEAR", rider.RiderTerm)
                    };
                if (rider.IndexationOn == "C")
                {
                    parameters.Add(new OracleParameter("INDEXATION_RATE_ID", model.ContributionIndexation));
                }
                else if (rider.IndexationOn == "S")
                {
                    parameters.Add(new OracleParameter("INDEXATION_RATE_ID", model.SumCoveredIndexation));
                }
                var param = parameters.ToArray();
                var sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(RI_RATE,0) from GLAS_SUB_PROD_MORT_RT_T  ")
                    .Append(DB.GetWhereFromParam(param));
                sb.Append(" and RI_RATE is not null ");
                var result = DB.ExecuteQuery(sb.ToString(), param, command);
                if (result.Rows.Count > 0)
                {
                    RIRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    rider.RiderNetRate = RIRate;
                }
                else
                    throw new CustomException("RI Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);
            }
            return RIRate;
        }

        /// <summary>
        /// Returns the reinsurance extra mortality rate and stores it on rider.RiderRate,
        /// overwriting any rate GetRiderRate put there. Unlike GetRIRate, there is no term-wise
        /// check and no indexation filter.
        /// </summary>
        public static double GetRIRateforEM(IllustrationCalculationDataModel model, IllustrationRiderDataModel rider, OracleCommand command)
        {
            double RIRate = 0;
            ProductSetupDataModel InternalRating = ProductSetupService.GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode, null);
            string IsRatingTable = InternalRating.ILLUSTRATION_DETAILS_BASES;
            if (IsRatingTable == "Y")
            {
                RIRate = GetRateFromRatingTable("RI_EM_RATE", "RI EM Rate", model, model.PolicyYear, command);
                rider.RiderRate = RIRate;
            }
            else
            {
                // M_YEAR comes from model.RiderTerm here, not from rider.RiderTerm, so the model's
                // term must already be set.
                var parameters = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID",model.OrgId),
                        new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                        new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                        new OracleParameter("BENEFIT_CODE", rider.RiderCode),
                        new OracleParameter("M_AGE", model.Age),
                        new OracleParameter("GENDER", model.Gender),
                        new OracleParameter("M_YEAR", model.RiderTerm)
                    };
                var param = parameters.ToArray();
                var sb = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(RI_EM_RATE,0) from GLAS_SUB_PROD_MORT_RT_T  ")
                    .Append(DB.GetWhereFromParam(param));
                sb.Append(" and RI_EM_RATE is not null ");
                var result = DB.ExecuteQuery(sb.ToString(), param,command);
                if (result.Rows.Count > 0)
                {
                    RIRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    rider.RiderRate = RIRate;
                }
                else
                    throw new CustomException("RI Extra Mortality Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);
            }
            return RIRate;
        }

        /// <summary>
        /// Returns the extra mortality rate for the model's rider code and stores it on the
        /// loading's LoadingEMRate. The rating-table path passes a null command. The
        /// mortality-table path inlines every value into the SQL text except gender, which is
        /// bound.
        /// </summary>
        public static double GetMortalityRate(IllustrationCalculationDataModel model, IllustrationLoadingDataModel rider)
        {
            double EMRate = 0;
            //for ILAS if rating is from table.
            ProductSetupDataModel InternalRating = ProductSetupService.GetProductInfo(model.OrgId, model.MainProductCode, model.SubProductCode,null);
            string IsRatingTable = InternalRating.ILLUSTRATION_DETAILS_BASES;
            if (IsRatingTable == "Y")
            {
                EMRate = GetRateFromRatingTable("EM_RATE", "EM Rate", model, model.PolicyYear, null);
                rider.LoadingEMRate = EMRate;
            }
            else
            {
                // No NVL is applied here, so a null EM_RATE comes back as DBNull and is checked
                // explicitly below.
                StringBuilder query = new StringBuilder("select EM_RATE from GLAS_SUB_PROD_MORT_RT_T ");
                query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
                query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
                query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
                query.Append(" and BENEFIT_CODE='").Append(model.RiderCode).Append("'  ");
                query.Append(" and M_AGE= ").Append(model.Age).Append(" ");
                query.Append(" and GENDER=:GENDER  ");
                query.Append(" and M_YEAR='").Append(model.RiderTerm).Append("' ");

                // The indexation filter is added only when the chosen id is non-zero: IndexationOn
                // "C" with ContributionIndexation 0 adds no filter, so rows of every indexation id
                // can match.
                if (model.IndexationOn == "C" && model.ContributionIndexation != 0)
                {
                    query.Append(" and INDEXATION_RATE_ID= ").Append(model.ContributionIndexation);
                }
                else if (model.IndexationOn == "S" && model.SumCoveredIndexation != 0)
                {
                    query.Append(" and INDEXATION_RATE_ID= ").Append(model.SumCoveredIndexation);
                }
                var param = new[] { new OracleParameter("GENDER", (object)model.Gender ?? DBNull.Value) };
                var result = DB.ExecuteQuery(query.ToString(), param, null);
                if (result.Rows.Count > 0)
                {
                    // Both a missing row and a null EM_RATE throw the same message, so the caller
                    // gets an exception rather than a zero rate in either case.
                    if (result.Rows[0][0] != DBNull.Value)
                        EMRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    else
                        throw new CustomException("EM Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);

                    rider.LoadingEMRate = EMRate;
                }
                else
                    throw new CustomException("EM Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);
            }
            return EMRate;
        }

        /// <summary>
        /// Works out one loading's total rate into LoadingPercentTotal and returns the table
        /// percent for rating-class loadings or 0 for the other kinds. The flags are checked in
        /// order: rating class first, then country-wise or occupational with a non-empty code, then
        /// additional. If none applies, or the rating-class row is missing, nothing is written and
        /// 0 is returned.
        /// </summary>
        public static double GetLoadingRate(IllustrationCalculationDataModel model, IllustrationLoadingDataModel loading)
        {
            double LoadingRate = 0;
            if (loading.IsRatingClass)
            {
                StringBuilder query = new StringBuilder("select LOADING_PERCENT from IL_SUB_PRODUCT_RTC_LOADING_T  ");
                query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
                query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
                query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
                query.Append(" and RATING_CLASS_CODE=:RATING_CLASS_CODE ");
                var param = new[] { new OracleParameter("RATING_CLASS_CODE", (object)loading.LoadingCode ?? DBNull.Value) };
                var result = DB.ExecuteQuery(query.ToString(), param, null);
                if (result.Rows.Count > 0)
                {
                    // The EM rate is fetched first, and GetMortalityRate throws when it is
                    // missing, so a rating-class loading needs both a loading row and an EM rate
                    // row.
                    var EM_Rate = GetMortalityRate(model, loading);
                    LoadingRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    loading.LoadingPercent = LoadingRate;
                    // Example: LOADING_PERCENT 50, LoadingFactorType 0 and EM rate 0.004 give (50
                    // + 0) × 0.004 / 100 = 0.002.
                    var LoadingPercentageTogether = LoadingRate + loading.LoadingFactorType;
                    loading.LoadingPercentTotal = (LoadingPercentageTogether * EM_Rate) / 100; //Before was passsing LoadingRate Only, now it also include Loading Factor
                    loading.LoadingEMRate = EM_Rate;
                }
            }
            else if (!string.IsNullOrEmpty(loading.LoadingCode) && (loading.IsCountryWiseLoading || loading.IsOccupationalClass))
            {
                LoadingRate = loading.LoadingPercent = 0;
                loading.LoadingPercentTotal = Convert.ToDouble(loading.LoadingCode) / (loading.LoadingFactorAmount == 0 ? 1000 : loading.LoadingFactorAmount);
            }
            else if (loading.IsAdditionalLoading)
            {
                // LoadingPercent is not touched here, but the model-level caller overwrites it
                // with the 0 returned.
                LoadingRate = 0;
                loading.LoadingPercentTotal = Convert.ToDouble(loading.LoadingCode) / (loading.LoadingFactorAmount == 0 ? 1000 : loading.LoadingFactorAmount);
            }
            return LoadingRate;
        }

        /// <summary>
        /// Fills loading contributions for every entry in model.Loadings and returns the same model
        /// instance, changed in place. First it copies smoker tag, policy term, payment term and
        /// entry age onto the model, taken from the saved document header or the illustration
        /// header. GetRateFromRatingTable needs those values when GetLoadingRate calls
        /// GetMortalityRate.
        /// </summary>
        public static IllustrationCalculationDataModel GetLoadingRate(IllustrationCalculationDataModel model, OracleCommand command = null )
        {
            // when we are at rider under contract, main get payed, so at that situation we have to remove loading contribution for main
            // for ILAS not all rider is chargable, like at broker confuguration charge for is 1,2,3, so 4 anything is not chargable

            bool IsChargable = DocHeaderUtilityILAS.IsRiderChargable(model, command);

            var model1 = new DocumentHeaderModelILAS(); // order is needed, because DOC_HEADER HAS FIRST 2 FIELD AS REFERENCE KEY AND TYPE ID;
            model1.OrgId = model.OrgId;
            model1.MainProductCode = model.MainProductCode;
            model1.SubProductCode = model.SubProductCode;

            // When FromIllustration is neither empty nor "true", neither branch runs and the
            // model's own term, age and smoker values are used. model1 then keeps only the org and
            // product codes for the basic-benefit and term-wise lookups.
            if (!string.IsNullOrEmpty(model.ReferenceKey) && string.IsNullOrEmpty(model.FromIllustration))
            {
                // Parses the keys from the reference key first, then replaces model1 with the full
                // document loaded by those keys.
                model1 = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ReferenceKey);
                model1 = DocHeaderUtilityILAS.GetDocObj(model1.ReferenceKey, model1.RecordType, model1.DocType, command, false, true, false, false, null);
                model.SmokerTag = model1.GetIllustration().SmokerTag;
                model.PolicyTerm = model1.PolicyTerm;
                model.PaymentTerm = model1.PaymentTerm;
                model.EntryAge = model1.Age1;
            }
            else if (!string.IsNullOrEmpty(model.FromIllustration) && model.FromIllustration == "true")
            {
                //When calculation is called from Illustration.
                var model2 = IllustrationHeaderUtility.GetDocObj(model.ReferenceKey, command);
                model.SmokerTag = model2.SmokerTag;
                model.PolicyTerm = model2.PolicyTerm;
                model.PaymentTerm = model2.PaymentTerm;
                model.EntryAge = model2.Age1;
            }

            int BasicBenefitCode = DocHeaderUtilityILAS.GetBasicBenefitCode(model1, command).BENEFIT_CODE;
            // The main-benefit status decides below whether the full loading is kept instead of
            // only the non-wakala share.
            bool IsMainBenefit = BasicBenefitCode == model.RiderCode;

            string TermWiseTag = DocHeaderUtilityILAS.GetTermWiseTag(model1, Convert.ToInt32(model.RiderCode), command);


            foreach (var loading in model.Loadings)
            {
                // A zero on the loading means "not set", so the model-level factor is inherited;
                // an explicit non-zero value on the loading wins.
                if (loading.LoadingFactorType == 0)
                    loading.LoadingFactorType = model.LoadingFactorType;

                if (loading.LoadingFactorAmount == 0)
                    loading.LoadingFactorAmount = model.LoadingFactorAmount;

                loading.BenefitCode = model.RiderCode.ToString();

                // The tag is the same on every pass; model.RiderTerm must be set before
                // GetLoadingRate, because GetMortalityRate uses it as M_YEAR.
                if (TermWiseTag != "Y")
                    model.RiderTerm = 1;

                // This assignment replaces LoadingPercent with the returned value, so it is the
                // table percent for rating-class loadings and 0 for the other kinds;
                // LoadingPercentTotal is set inside the call.
                loading.LoadingPercent = GetLoadingRate(model, loading);
                //Placed because retakaful not applicable to Extra Mortality charges
           
                var RiderSteup = new IllustrationRiderDataModel() { RiderCode = model.RiderCode, RiderDesc = model.RiderDesc };
                // The reinsured share is what the wakala leaves: wakala 30 gives 70.
                // GetWakalaPercent runs before the main-benefit check, so a missing wakala row
                // throws even for the main benefit, whose share is then forced to 100.
                loading.LoadingPercentRI = 100 - GetWakalaPercent(model, RiderSteup, command);
                if (IsMainBenefit)
                    loading.LoadingPercentRI = 100;

                // Example: total rate 0.002 and RiderSA 100000 give an annual loading of 200; with
                // a 70 share the net contribution is 70 × 200 / 100 = 140.
                loading.LoadingContribution = loading.LoadingPercentTotal * model.RiderSA;
                loading.LoadingNetContribution = (loading.LoadingPercentRI * loading.LoadingContribution) / 100;

                loading.LoadingContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(loading.LoadingContribution, model.PaymentMode);
                loading.LoadingNetContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(loading.LoadingNetContribution, model.PaymentMode);

                //When loading.LoadingPercentTotal is calculated,it results in the Annualised rate, which in turn is the rate chargable for the period till policy is in force
                // For Conventional product, as we charge Annually so that rate is used.For ILAS we charge Mortality, Wakala and Extra Mortality monthly, and for that the Annualised rate has to be converted into monthly rate.
                // This is not done in the GetRiderRate because that rate is already on monthly basis

                if (model.PaymentMode != "A")
                {
                    // For quarterly, half-yearly and monthly modes the annual amounts are rebuilt
                    // from the modal ones (modal × 4, × 2, × 12), so the annual figure always
                    // matches the modal figure times the number of payments. Example: a quarterly
                    // modal 50.5 gives 202. Other non-annual codes keep the original annual
                    // amount.
                    if (model.PaymentMode == "Q")
                    {
                        loading.LoadingContribution = loading.LoadingContributionModal * 4;
                        loading.LoadingNetContribution = loading.LoadingNetContributionModal * 4;
                    }
                    else if (model.PaymentMode == "H")
                    {
                        loading.LoadingContribution = loading.LoadingContributionModal * 2;
                        loading.LoadingNetContribution = loading.LoadingNetContributionModal * 2;
                    }
                    else if (model.PaymentMode == "M")
                    {
                        loading.LoadingContribution = loading.LoadingContributionModal * 12;
                        loading.LoadingNetContribution = loading.LoadingNetContributionModal * 12;
                    }
                }
                // Only the contributions are zeroed; the rates stay set, so a non-chargeable rider
                // still shows its loading rates.
                if ( ! IsChargable )
                {
                    loading.LoadingContribution = 0;
                    loading.LoadingContributionModal = 0;
                    loading.LoadingNetContribution = 0;
                    loading.LoadingNetContributionModal = 0;
                }
            }
            return model;
        }

        /// <summary>
        /// Reads RI_EM_RATE from the mortality table with the same filters as GetMortalityRate but
        /// without the indexation filter and without the rating-table path. Throws when the row is
        /// missing or the value is null; only the rate is returned, and the loading argument is not
        /// written to.
        /// </summary>
        public static double GetMortalityEMRateRI(IllustrationCalculationDataModel model, IllustrationLoadingDataModel rider)
        {
            double EMRate = 0;
            StringBuilder query = new StringBuilder("select RI_EM_RATE from GLAS_SUB_PROD_MORT_RT_T ");
            query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
            query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
            query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
            query.Append(" and BENEFIT_CODE='").Append(model.RiderCode).Append("'  ");
            query.Append(" and M_AGE= ").Append(model.Age).Append(" ");
            query.Append(" and GENDER=:GENDER  ");
            query.Append(" and M_YEAR='").Append(model.RiderTerm).Append("' ");

            var param = new[] { new OracleParameter("GENDER", (object)model.Gender ?? DBNull.Value) };
            var result = DB.ExecuteQuery(query.ToString(), param, null);
            if (result.Rows.Count > 0)
            {
                if (result.Rows[0][0] != DBNull.Value)
                    EMRate = Convert.ToDouble(result.Rows[0][0].ToString());
                else
                    throw new CustomException("RI EM Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);
            }
            else
                throw new CustomException("RI EM Rate Not found for Age: " + model.Age + " and Gender: " + model.Gender + " and Year: " + model.RiderTerm);

            return EMRate;
        }

        /// <summary>
        /// Sets and returns the loading's reinsurance rate, LoadingPercentRI. When no flag applies
        /// or the lookup finds no row, the value already on the loading is returned unchanged.
        /// Country-wise and occupational loadings are looked up in separate tables by matching
        /// LOADING_PERCENT against the loading code.
        /// </summary>
        public static double GetLoadingRIRate(IllustrationCalculationDataModel model, IllustrationLoadingDataModel loading)
        {
            double LoadingRate = 0;
            if (loading.IsRatingClass)
            {
                StringBuilder query = new StringBuilder("select LOADING_PERCENT from IL_SUB_PRODUCT_RTC_LOADING_T  ");
                query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
                query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
                query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
                query.Append(" and RATING_CLASS_CODE=:RATING_CLASS_CODE ");
                var param = new[] { new OracleParameter("RATING_CLASS_CODE", (object)loading.LoadingCode ?? DBNull.Value) };
                var result = DB.ExecuteQuery(query.ToString(), param, null);
                if (result.Rows.Count > 0)
                {
                    var EM_Rate = GetMortalityEMRateRI(model, loading);
                    LoadingRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    // Example: LOADING_PERCENT 50 and RI EM rate 0.003 give 50 × 0.003 / 100 =
                    // 0.0015, rounded to six decimals.
                    loading.LoadingPercentRI = RoundingExtensions.Round((LoadingRate * EM_Rate) / 100, 6);
                    loading.LoadingEMRateRI = EM_Rate;
                }
            }
            else if (loading.IsCountryWiseLoading)
            {
                StringBuilder query = new StringBuilder("select LOADING_RI_PERCENT from IL_SUB_PRODUCT_CTRY_LOADING_T  ");
                query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
                query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
                query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
                query.Append(" and LOADING_PERCENT=:LOADING_PERCENT ");
                var param = new[] { new OracleParameter("LOADING_PERCENT", (object)loading.LoadingCode ?? DBNull.Value) };
                var result = DB.ExecuteQuery(query.ToString(), param, null);
                if (result.Rows.Count > 0)
                {
                    LoadingRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    // The stored RI percent is scaled per thousand: 1.5 becomes 0.0015.
                    loading.LoadingPercentRI = (LoadingRate / 1000);
                }
            }
            else if (loading.IsOccupationalClass)
            {
                StringBuilder query = new StringBuilder("select LOADING_RI_PERCENT from IL_SUB_PRODUCT_OCL_LOADING_T  ");
                query.Append(" where ORG_ID='").Append(model.OrgId).Append("'  ");
                query.Append(" and MAIN_PRODUCT_CODE='").Append(model.MainProductCode).Append("'  ");
                query.Append(" and SUB_PRODUCT_CODE='").Append(model.SubProductCode).Append("'  ");
                query.Append(" and LOADING_PERCENT=:LOADING_PERCENT ");
                var param = new[] { new OracleParameter("LOADING_PERCENT", (object)loading.LoadingCode ?? DBNull.Value) };
                var result = DB.ExecuteQuery(query.ToString(), param, null);
                if (result.Rows.Count > 0)
                {
                    LoadingRate = Convert.ToDouble(result.Rows[0][0].ToString());
                    loading.LoadingPercentRI = (LoadingRate / 1000);
                }
            }
            else if (loading.IsAdditionalLoading)
            {
                LoadingRate = 0;
                // This reads LoadingPercent as it is already stored on the loading, so the result
                // depends on what an earlier call left there.
                loading.LoadingPercentRI = (loading.LoadingPercent / 1000);
            }
            return loading.LoadingPercentRI;
        }

        /// <summary>
        /// Unpacks the org and product codes from the document header; the table is dropped and
        /// only the rate is returned.
        /// </summary>
        public static double GetProductWiseRate(DocumentHeaderModelILAS model,
            AllocationProcessDataModel ProcessModel, int RateTypeId, OracleCommand command)
        {
            return GetProductWiseRate(model.OrgId, model.MainProductCode, model.SubProductCode, ProcessModel, RateTypeId, command);
        }

        /// <summary>
        /// Returns 0 both when the stored rate is 0 and when no row matches; use
        /// GetProductWiseRateWithDT to tell the two apart.
        /// </summary>
        public static double GetProductWiseRate(int OrgId, int MainProductCode, int SubProductCode,
            AllocationProcessDataModel ProcessModel, int RateTypeId, OracleCommand command)
        {

            (var value, var dt) = GetProductWiseRateWithDT(OrgId, MainProductCode, SubProductCode,
                ProcessModel, RateTypeId, command);

            return value;

        }
        /// <summary>
        /// Selects the rate for the basic benefit and rate type whose setup is effective on the
        /// issue date. POLICY_TERM is matched against ProcessModel.PolicyYear. Returns the first
        /// rate, or 0 when nothing matches, together with the raw table. Throws when the issue date
        /// is empty.
        /// </summary>
        public static (double value , DataTable DT) GetProductWiseRateWithDT(int OrgId, int MainProductCode, int SubProductCode,
            AllocationProcessDataModel ProcessModel, int RateTypeId, OracleCommand command = null)
        {
            double RetrivedRate = 0;

            var parameters = new List<OracleParameter>
                        {
                            new OracleParameter("ORG_ID",OrgId),
                            new OracleParameter("MAIN_PRODUCT_CODE", MainProductCode),
                            new OracleParameter("SUB_PRODUCT_CODE", SubProductCode),
                            new OracleParameter("BENEFIT_CODE", ProcessModel.BasicBenefitCode),
                            new OracleParameter("RATE_TYPE_ID", RateTypeId),
                            new OracleParameter("POLICY_TERM", ProcessModel.PolicyYear) //comment this line when terms is not linked
                        };
            // The array is taken before the two date parameters are added, so the generated WHERE
            // clause covers only the six equality filters; the full list, with the dates, is
            // passed to the query below.
            var param = parameters.ToArray();

            if ( string.IsNullOrEmpty( ProcessModel.IssueDate ))
                throw new CustomException("Problem in Fetching Product Wise Rate, Issue Date not Found ");


            //Note : Here the join from ILAS_SUB_PROD_RATES_SETUP_T  with ILAS_SUB_PROD_RATES_SETUP_HD_T  is not done, because
            // ILAS_SUB_PROD_RATES_SETUP_HD_T has additional field like: DPLAN_ID, EMP_CAT_ID, which was to used in other rates
            // like allocation and Expense Management. Since this function is only used for bonus and allocation, it is skiped.
            var sb = new StringBuilder(" select ").Append(DBSyntax.NVL).Append("(RATE,0) from ILAS_SUB_PROD_RATES_SETUP_T  ")
                .Append(DB.GetWhereFromParam(param));
            sb.Append(" and to_date(:ISSUE_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') ");
            // An empty EFFECTIVE_END_DATE is replaced by the issue date itself, so an open-ended
            // setup matches any issue date on or after its start. The same date is bound twice
            // under two names because the SQL text uses two placeholders.
            sb.Append(" Between trunc(EFFECTIVE_START_DATE) and nvl(trunc(EFFECTIVE_END_DATE), to_date(:ISSUE_DATE_END,'").Append(DateFormats.DD_MM_YYYY).Append("')) ");
            parameters.Add(new OracleParameter("ISSUE_DATE", ProcessModel.IssueDate));
            parameters.Add(new OracleParameter("ISSUE_DATE_END", ProcessModel.IssueDate));
            var result = DB.ExecuteQuery(sb.ToString(), parameters.ToArray(), command);

            if (result.Rows.Count > 0)
            {
                RetrivedRate = Convert.ToDouble(result.Rows[0][0].ToString());
                
            }

            return ( RetrivedRate , result);

        }
       
        /// <summary>
        /// Uses the bonus allocation rate type with the same product-wise lookup, so a missing
        /// setup yields 0.
        /// </summary>
        public static double GetAllocationPercentageBonus(DocumentHeaderModelILAS model,
            AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            int rate_type  = ProjectGlobalValues.RATE_TYPE_BONUS_ALLOCATION;
            
            return GetProductWiseRate(model, ProcessModel, rate_type, command);
        }


        /// <summary>
        /// Adds the bonus allocation to the base allocation: 95 and 5 give 100. Each lookup returns
        /// 0 when it finds no row, so a missing setup counts as 0 rather than raising an error.
        /// </summary>
        public static double GetAllocationPercentage(DocumentHeaderModelILAS model,
            AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            int rate_type = ProjectGlobalValues.RATE_TYPE_ALLOCATION_PERCENTAGE;
            var result_Allocation = GetProductWiseRate(model, ProcessModel, rate_type, command);
            var result_Allocation_Bonus = GetAllocationPercentageBonus(model, ProcessModel, command);
            return result_Allocation + result_Allocation_Bonus;
        }
    }
}
