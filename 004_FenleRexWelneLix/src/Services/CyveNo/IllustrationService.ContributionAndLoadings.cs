/*
 * Saves and calculates parts of an illustration: top-up (FAP) rows, occupation fields, client
 * copies, loadings and adhoc client records. It also computes the basic contribution for a sum
 * covered. The public Save methods each wrap their SQL in a TransactionHandler delegate that
 * receives one OracleCommand. The methods that take a command run inside a caller's transaction
 * and must be given that caller's command. Row keys come from the header model through
 * GetWhereCond, GetWhereParams or IllustrationHeaderUtility's key helpers, so the header must
 * already be identified before any detail is saved. CheckAndSaveOccupationalLoading chains a rate
 * lookup, RatingService, SaveLoadings and a header total update, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Replaces the FAP rows of the illustration: existing rows are deleted first, then each
        /// model.FAP entry is validated and inserted in list order. The limit check throws inside
        /// the loop, so an out-of-range entry stops the delegate after the earlier entries'
        /// statements were already passed on. The model is returned as the same instance,
        /// unchanged.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationTopUps(IllustrationHeaderDataModel model)
        {
            TransactionHandler objFactory = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = delegate (OracleCommand command)
            {
                #region Delete Detail
                // Removing the existing FAP rows first lets SERIAL_NO restart at 1 and keeps a
                // resave from adding a second set of years.
                IllustrationHeaderUtility.DeleteFAP(model, command);
                #endregion
                #region Insert FAP

                // This is a database-specific current-date expression. It is placed unquoted in
                // VALUES as an expression, not as a literal.
                string syssqlTime = DBSyntax.GetSysdateSyntax();

                // Both limits default to 0. With no setup row, a Min of 0 rejects only negative
                // amounts. A Max of 0 means no upper limit, because the check below skips Max when
                // it is 0.
                double Max = 0;
                double Min = 0;

                int iCounter = 0;
                // Reads the adhoc contribution limits for the org, main product and sub product;
                // only the first returned row is read.
                string query1 = "select MAX_CONTRIBUTION_ADHOC,MIN_CONTRIBUTION_ADHOC from  GLAS_SUB_PRODUCT_SETUP_T where org_id=" + model.OrgId.ToString() + " AND MAIN_PRODUCT_CODE ='" + model.MainProductCode.ToString() + "' and SUB_PRODUCT_CODE='" + model.SubProductCode.ToString() + "'";
                DataTable tblMaxMin = DB.ExecuteQuery(query1, command);

                if (tblMaxMin.Rows.Count > 0)
                {
                    DataRow dr = tblMaxMin.Rows[0];
                    // NULL columns keep the 0 default instead of failing the conversion.
                    if (dr["MAX_CONTRIBUTION_ADHOC"] != DBNull.Value)
                    {
                        Max = Convert.ToDouble(dr["MAX_CONTRIBUTION_ADHOC"].ToString());
                    }
                    if (dr["MIN_CONTRIBUTION_ADHOC"] != DBNull.Value)
                    {
                        Min = Convert.ToDouble(dr["MIN_CONTRIBUTION_ADHOC"].ToString());
                    }
                }


                StringBuilder sbInsert = new StringBuilder("");
                // Key column names and their matching value list are computed once and reused for
                // every row, so each FAP row carries the same header key.
                string cols = string.Join(",", IllustrationHeaderUtility.GetPKCols());
                string vals = IllustrationHeaderUtility.GetPKValsForInsert(model);

                foreach (var fapmodel in model.FAP)
                {



                    int Year = fapmodel.Year;
                    double Amount = fapmodel.Amount;



                    // Example with Min 5000 and Max 100000: an amount of 4000 throws here, 150000
                    // throws at the next check, and 20000 passes both.
                    if (Convert.ToDouble(Amount) < Min)
                    {
                        throw new CustomException(string.Format("FAP Amount {0} cannot be Less than Min Adhoc Contribution {1}", Amount, Min));
                    }

                    if (Max != 0 && Convert.ToDouble(Amount) > Max)
                    {
                        throw new CustomException(string.Format("FAP Amount {0} cannot be Greater than Max Adhoc Contribution {1}", Amount, Max));
                    }




                    // A new builder is created per row so each statement contains exactly one
                    // insert.
                    sbInsert = new StringBuilder("insert into TK_ILL_POS_FAP (");
                    sbInsert.Append(cols);
                    sbInsert.Append(",SERIAL_NO");

                    sbInsert.Append(",FAP_YEAR");
                    sbInsert.Append(",FAP_AMOUNT");

                    sbInsert.Append(",CREATION_DATE");
                    sbInsert.Append(",CREATED_BY");
                    sbInsert.Append(") values (");
                    sbInsert.Append(vals);
                    // SERIAL_NO is the 1-based position in model.FAP, so three entries get 1, 2
                    // and 3. iCounter advances only after the row's statement has been built.
                    sbInsert.Append(", '").Append((iCounter + 1).ToString() ?? "").Append("'");
                    sbInsert.Append(", '").Append(Year.ToString() ?? "").Append("'");
                    sbInsert.Append(", '").Append(Amount.ToString() ?? "").Append("'");

                    sbInsert.Append(", ").Append(syssqlTime);
                    // CREATED_BY is the current user name from UserGlobals, written as a quoted
                    // literal.
                    sbInsert.Append(", '").Append(UserGlobals.GetUserName()).Append("'");
                    sbInsert.Append(")");
                    iCounter++;

                    DB.ExecuteDML(sbInsert.ToString(), command);
                }
                #endregion

            };
            // The delegate runs through ExecuteTransaction with the command it supplies. The
            // method then returns the model it was given.
            objFactory.ExecuteTransaction(objTransactionBody);
            return model;

        }


        /// <summary>
        /// Writes the occupational industry and occupation onto the header rows selected by
        /// model.GetWhereCond. Single quotes are doubled by EscapeSql. A null value becomes an
        /// empty literal, because StringBuilder.Append writes nothing for null.
        /// </summary>
        public IllustrationHeaderDataModel SaveIllustrationOccupation(IllustrationHeaderDataModel model)
        {
            TransactionHandler objFactory = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = delegate (OracleCommand command)
            {
                StringBuilder sbInsertILL = new StringBuilder("UPDATE TK_ILLUSTRATIONHD_POS SET OCCUPATIONAL_INDUSTRY='").Append(EscapeSql(model.OccupationalIndustry)).Append("',");
                sbInsertILL.Append("OCCUPATION='").Append(EscapeSql(model.Occupation)).Append("' ").Append(model.GetWhereCond);
                DB.ExecuteDML(sbInsertILL.ToString(), command);
            };
            objFactory.ExecuteTransaction(objTransactionBody);
            return model;

        
        }

        /// <summary>
        /// Copies the first-life details of the matching header rows into IL_DOC_CLIENT_T with one
        /// INSERT ... SELECT. One client row is added per header row the where condition matches,
        /// and none if it matches nothing. The insert column list and the SELECT list must stay
        /// aligned position by position.
        /// </summary>
        public void SaveClientInfoAfterConvert(IllustrationHeaderDataModel ReqModel)
        {

            TransactionHandler objFactory = new TransactionHandler();
            TransactionHandler.TransactionBody objTransactionBody = delegate (OracleCommand command)
            {
                #region Insert IL_DOC
                StringBuilder sbInsertILL = new StringBuilder("INSERT INTO IL_DOC_CLIENT_T (ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,");
                sbInsertILL.Append("ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,CLIENT_CODE,CLIENT_DESC,CLIENT_SHORT_DESC,CLIENT_NATURE,FIRST_NAME,MIDDLE_NAME,GENDER,CNIC_NO,DOB,AGE)");
                sbInsertILL.Append(" SELECT ORG_ID,BRANCH_ID,MAIN_PRODUCT_CODE,SUB_PRODUCT_CODE,TAKAFUL_TYPE,DOCUMENT_TYPE,DOCUMENT_NO,RECORD_TYPE,DOCUMENT_YEAR,ISSUE_COUNT,ENDORSEMENT_NO,APPLICATION_ID,");
                // CLIENT_CODE is the constant text 'MAXID' and CLIENT_NATURE is 'CL'. The
                // description joins name, middle and last name with single spaces, and COALESCE
                // turns NULL parts into empty strings. For example, name A, middle NULL and last B
                // give 'A  B' with two spaces.
                sbInsertILL.Append("'MAXID' CLIENT_CODE,COALESCE(NAME1,'')||' '||COALESCE(MIDDLE_NAME1, '')||' '||COALESCE(LAST_NAME1, '') CLIENT_DESCRIPTION,NAME1 CLIENT_SHORT_DESC,'CL' CLIENT_NATURE,NAME1,");
                sbInsertILL.Append("MIDDLE_NAME1,GENDER1,CNIC_NO,DOB1,AGE1 FROM TK_ILLUSTRATIONHD_POS ").Append(ReqModel.GetWhereCond);
                DB.ExecuteDML(sbInsertILL.ToString(), command);
                #endregion

            };
            objFactory.ExecuteTransaction(objTransactionBody);
        }

        /// <summary>
        /// Computes the annual and per-instalment basic contribution for a sum covered, from the
        /// product rating table, policy fee, payment-mode loading and mode split. The steps must
        /// stay in order: adjust the rate, compute the base, add the fee into ModalAmount, apply
        /// the loading to both, split by mode, then multiply back. Because of that last step, the
        /// annual figures equal the rounded instalment times the number of instalments.
        /// Contribution values exclude the policy fee; ModalAmount values include it.
        /// </summary>
        public static ProductContributionRateDataModel CalculateContributionOnSA(CommonParamsDataModelForPost record)
        {
            ProductContributionRateDataModel output = new ProductContributionRateDataModel();
            CommonParamsDataModel progRate = new CommonParamsDataModel();
            // The record's short-named fields are mapped onto progRate: p1 to MainProductCode, p2
            // to SubProductCode and p12 to ApplicationId. PolicyYear is fixed at 1, and an empty
            // p8 is replaced with today's date in dd/MM/yyyy.
            progRate.OrgId = Convert.ToInt32(record.o);
            progRate.MainProductCode = ConversionExtensions.ToInt32(record.p1);
            progRate.SubProductCode = ConversionExtensions.ToInt32(record.p2);
            progRate.PolicyTerm = ConversionExtensions.ToInt32(record.p3);
            progRate.age = ConversionExtensions.ToInt32(record.p4);
            progRate.SumCovered = ConversionExtensions.ToDouble(record.p5);
            progRate.ApplicationId = ConversionExtensions.ToInt32(record.p12.ToString());
            // The payment mode is required because every later branch on paymentMode reads it.
            if (string.IsNullOrEmpty(record.p6))
                throw new CustomException("Please Select Payment Mode");
            progRate.PaymentMode = record.p6.ToString();
            progRate.PaymentTerm = ConversionExtensions.ToInt32(record.p9.ToString());
            progRate.SmokerTag = record.p10.ToString();
            progRate.Gender = record.p11.ToString();
            progRate.PolicyYear = 1;
            string paymentMode = record.p6.ToString();
            string modalTag = record.p7;
            progRate.EffectiveDate = record.p8;
            if (string.IsNullOrEmpty(progRate.EffectiveDate))
                progRate.EffectiveDate = System.DateTime.Now.ToString("dd/MM/yyyy");
            // The product's basic benefit code becomes the rider code, so that the main plan's SA
            // caps can be loaded into rider below.
            int riderCode = IllustrationHeaderUtility.GetBasicBenefitCode(progRate.OrgId, progRate.MainProductCode, progRate.SubProductCode);
            progRate.RiderCode = riderCode;
            // The product flags read later decide the policy fee, single-contribution and rounding
            // branches.
            ProductSetupDataModel productSetup = ProductSetupService.GetProductInfo(progRate.OrgId, progRate.MainProductCode, progRate.SubProductCode);
            double ContributionRate = 0;

            DataTable tblProductContribution = new CommonParamsGLASService().GetContributionRate(progRate);
            // Only the first RATE row is used. If no row exists for the term and age, the method
            // throws.
            if (tblProductContribution.Rows.Count == 0)
                throw new CustomException(string.Format("Contribution Rate not found in Rating Table on Term: {0}  And Age: {1} ", progRate.PolicyTerm, progRate.age));
            ContributionRate = ConversionExtensions.ToDouble(tblProductContribution.Rows[0]["RATE"].ToString());

            IllustrationRiderDataModel rider = new IllustrationRiderDataModel()
            {
                RiderCode = riderCode
            };
            DocHeaderUtilityILAS.SetRiderValuesFromProduct(progRate.OrgId, progRate.ApplicationId.ToString(), progRate.SubProductCode, rider);
            string sumCovered = new CommonLabelsDataModel().SumCovered;
            // A cap of 0 disables that side of the check. Example with MinSACap 100000 and
            // MaxSACap 0: a SumCovered of 80000 throws, and any value of 100000 or more passes.
            if (rider.MinSACap != 0 && progRate.SumCovered < rider.MinSACap)
                throw new CustomException(string.Format("{0} cannot be less than Product Setup Main Plan Min SA {1}", sumCovered, (rider.MinSACap)));
            if (rider.MaxSACap != 0 && progRate.SumCovered > rider.MaxSACap)
                throw new CustomException(string.Format("{0} cannot be greater than Product Setup Main Plan Max SA {1}", sumCovered, (rider.MaxSACap)));

            double Contribution = 0;
            double Contribution_Modal = 0;
            double Contribution_ModalBefore = 0;
            double ModalAmount = 0;
            double PolicyFeeRate = 0;
            double DiscountingFactor = 0;
            double PolicyFeeAmount = 0;
            ProductSetupPaymentModeDataModel PaymentModeInfo;
            // Only products where IsTermBased is true get the discounting factor and policy fee.
            // For others both stay 0, and ModalAmount equals Contribution before loading.
            if (productSetup.IsTermBased)
            {
                DiscountingFactor = productSetup.DISCOUNTING_FACTOR;
                // The factor is subtracted from the per-thousand rate itself, so it also changes
                // the reported ContributionRate: a rate of 3.2 with a factor of 0.2 gives 3.
                ContributionRate -= DiscountingFactor;

                #region Calculate Policy Fee
                ProductDTO dtoForSearch = new ProductDTO()
                {
                    OrgId = progRate.OrgId,
                    MainProductCode = progRate.MainProductCode,
                    SubProductCode = progRate.SubProductCode
                };
                DataTable dtblCharges = new CommonParamsGLASService().GetSubProductChargesMapping(dtoForSearch);
                foreach (DataRow dr in dtblCharges.Rows)
                {
                    // Only charge rows whose code equals the CHARGES_POLICY_FEE reserve word
                    // count. If several rows match, the last one wins.
                    if (dr["CHARGE_CODE"].ToString() == CacheManager.GetReserveWord("CHARGES_POLICY_FEE"))
                    {
                        double Min = ConversionExtensions.ToDouble(dr["MIN_AMOUNT"].ToString());
                        double Max = ConversionExtensions.ToDouble(dr["MAX_AMOUNT"].ToString());
                        PolicyFeeRate = ConversionExtensions.ToDouble(dr["CHARGE_RATE"].ToString());
                        // The fee is SumCovered times the rate per thousand, raised to Min and
                        // capped at Max unless Max is 0. Example: SumCovered 400000 at rate 1.5
                        // gives Round(600000)/1000 = 600; with Min 750 the fee becomes 750.
                        PolicyFeeAmount = RoundingExtensions.Round((progRate.SumCovered * PolicyFeeRate), 0) / 1000;
                        if (PolicyFeeAmount < Min)
                            PolicyFeeAmount = Min;
                        if (PolicyFeeAmount > Max && Max != 0)
                            PolicyFeeAmount = Max;
                    }

                }
                #endregion
            }
            // The rate is per thousand of sum covered, so 400000 at rate 3 gives 1200 before
            // product rounding.
            Contribution = ProductSetupService.Round(productSetup, ((progRate.SumCovered) * (ContributionRate / 1000)));
            // With a flat-amount rate basis, the rate itself becomes the contribution and replaces
            // the per-thousand result.
            if (rider.IsContributionRateBasisFlatAmount)
                Contribution = ContributionRate;
            // Single-contribution products are charged for the whole term at once, reduced by the
            // first bonus rate percent if one exists. Example: 1200 over a 10-year term with bonus
            // 5 gives 1200 * 10 * 0.95 = 11400.
            if (productSetup.IsContributionTypeSingle)
            {
                double baseLineBonusRate = 0;
                DataTable tblBonus = new CommonParamsGLASService().GetBonusRate(progRate);
                if (tblBonus.Rows.Count > 0)
                    baseLineBonusRate = ConversionExtensions.ToDouble(tblBonus.Rows[0]["BONUS_RATE"].ToString());
                Contribution = ProductSetupService.Round(productSetup, Contribution * progRate.PolicyTerm * (1 - baseLineBonusRate / 100));
            }

            // ModalAmount adds the policy fee: 1200 + 600 = 1800.
            ModalAmount = RoundingExtensions.Round(Contribution + PolicyFeeAmount, 0);

            // The loading setup is looked up by the raw paymentMode code.
            PaymentModeInfo = ProductSetupService.GetPaymentModeInfo(progRate.OrgId, progRate.MainProductCode, progRate.SubProductCode, paymentMode);
            // The payment-mode loading percent is applied to each figure separately. Example: a
            // loading of 10 turns 1200 into 1320 and 1800 into 1980, and each result then goes
            // through product rounding.
            if (PaymentModeInfo.LOADING_RATE != 0)
            {
                double Loading = Contribution * PaymentModeInfo.LOADING_RATE / 100;
                double LoadingModalAmount = ModalAmount * PaymentModeInfo.LOADING_RATE / 100;
                Contribution = ProductSetupService.Round(productSetup, Contribution + Loading);
                ModalAmount = ProductSetupService.Round(productSetup, ModalAmount + LoadingModalAmount);
            }



            Contribution_Modal = ModalAmount;
            Contribution_ModalBefore = Contribution;




            // Splits the figures into per-instalment amounts: Q divides by 4, H by 2 and M by 12.
            // A, and any other code, keep the annual figures as the instalment. Monthly example:
            // 1980 / 12 = 165 and 1320 / 12 = 110.
            if (paymentMode != "A")
            {
                if (paymentMode == "Q")
                {
                    Contribution_ModalBefore = Contribution / 4;
                    Contribution_Modal = ModalAmount / 4;
                }
                else if (paymentMode == "H")
                {
                    Contribution_ModalBefore = Contribution / 2;
                    Contribution_Modal = ModalAmount / 2;
                }
                else if (paymentMode == "M")
                {
                    Contribution_ModalBefore = Contribution / 12;
                    Contribution_Modal = ModalAmount / 12;
                }

            }
            // Product rounding is applied to the instalments only for single-contribution or
            // term-based products. The output fields are then rounded to whole numbers in every
            // case.
            if (productSetup.IsContributionTypeSingle || productSetup.IsProductTermBased)
            {
                Contribution_ModalBefore = ProductSetupService.Round(productSetup, Contribution_ModalBefore);
                Contribution_Modal = ProductSetupService.Round(productSetup, Contribution_Modal);
            }
            // BasicContributionModalBefore excludes the policy fee, while BasicContributionModal
            // includes it.
            output.BasicContributionModalBefore = RoundingExtensions.Round(Contribution_ModalBefore, 0);
            output.BasicContributionModal = RoundingExtensions.Round(Contribution_Modal, 0);
           
            // The annual figures are rebuilt from the instalments rather than kept from before the
            // split. Example: a monthly instalment of 165.4 that product rounding takes to 165
            // gives an annual of 1980. Where that rounding branch is skipped, 165.4 * 12 = 1984.8
            // and the output rounds to 1985.
            if (paymentMode != "A")
            {
                if (paymentMode == "Q")
                {
                    Contribution = Contribution_ModalBefore * 4;
                    ModalAmount = Contribution_Modal * 4;
                }
                else if (paymentMode == "H")
                {
                    Contribution = Contribution_ModalBefore * 2;
                    ModalAmount = Contribution_Modal * 2;
                }
                else if (paymentMode == "M")
                {
                    Contribution = Contribution_ModalBefore * 12;
                    ModalAmount = Contribution_Modal * 12;
                }

            }
            if (productSetup.IsContributionTypeSingle || productSetup.IsProductTermBased)
            {
                Contribution = ProductSetupService.Round(productSetup, Contribution);
                ModalAmount = ProductSetupService.Round(productSetup, ModalAmount);
            }
            output.BasicContributionAnnualBefore = RoundingExtensions.Round(Contribution, 0);
            output.BasicContributionAnnual = RoundingExtensions.Round(ModalAmount, 0);
            // ContributionRate is reported after any discounting factor was subtracted, not as the
            // raw table value.
            output.ContributionRate = ContributionRate;
            output.PolicyFeeRate = PolicyFeeRate;
            output.PolicyFeeAmount = PolicyFeeAmount;
            output.DiscountingFactor = DiscountingFactor;
            return output;

        }

        /// <summary>
        /// Runs inside the caller's transaction. When the OCC_ON_ILLUSTRATION reserve word is Y, it
        /// looks up an occupation loading rate for the basic benefit and calls
        /// CheckRatingfromOccupatioSetup with a reduced copy of the header. Any other setting
        /// leaves LoadingRate at 0, and nothing is saved. A non-zero rate is sent to RatingService
        /// as one OC loading, the returned loadings replace the stored ones, and the header total
        /// is recomputed afterwards so it includes them.
        /// </summary>
        public static void CheckAndSaveOccupationalLoading(IllustrationHeaderDataModel model, OracleCommand command)
        {
            double LoadingRate = 0;
            string occMappingSetting = CacheManager.GetReserveWord("OCC_ON_ILLUSTRATION");
            if (occMappingSetting == "Y")
            {
                #region getMapping
                List<OracleParameter> wherePMapping = new List<OracleParameter>();
                wherePMapping.Add(new OracleParameter("ORG_ID", model.OrgId));
                wherePMapping.Add(new OracleParameter("OCCUPATION_CODE", model.Occupation));
                wherePMapping.Add(new OracleParameter("BENEFIT_CODE", model.BasicBenefitCode));


                OracleParameter[] wherePMappingArr = wherePMapping.ToArray();

                // The query filters by org, occupation code and benefit code through the
                // parameters and drops rows without a loading rate. Only the first row's value is
                // taken.
                StringBuilder sbGetMappinOcc = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(LOADING_RATE,0) from IL_OC_BENEFIT_MAPPING_T  ");
                sbGetMappinOcc.Append(DB.GetWhereFromParam(wherePMappingArr));
                sbGetMappinOcc.Append(" and LOADING_RATE is not null ");
                DataTable dtblOccMapping = DB.ExecuteQuery(sbGetMappinOcc.ToString(), wherePMappingArr);
                if (dtblOccMapping.Rows.Count>0)
                {
                    LoadingRate = Convert.ToDouble(dtblOccMapping.Rows[0][0].ToString());
                }
                // Only key, product and occupation fields are copied; AppId is converted from the
                // string ApplicationId.
                IllustrationHeaderDataModel mymodel = new IllustrationHeaderDataModel()
                {
                    OrgId= model.OrgId,
                    AppId= ConversionExtensions.ToInt32(model.ApplicationId),
                    BasicBenefitCode= model.BasicBenefitCode,
                    OccupationalIndustry= model.OccupationalIndustry,
                    Occupation= model.Occupation,
                    RefNo= model.RefNo,
                    MainProductCode= model.MainProductCode,
                    SubProductCode= model.SubProductCode
            };

                new IllustrationService().CheckRatingfromOccupatioSetup(mymodel, command);
                #endregion
            }
              
            // A zero rate, including a mapping row whose rate is 0, skips the rating call and
            // leaves the existing loading rows as they are.
            if (LoadingRate != 0)
            {
                IllustrationCalculationDataModel calcRequest = new IllustrationCalculationDataModel()
                {
                    OrgId = model.OrgId,
                    BranchId = model.BranchId,
                    MainProductCode = model.MainProductCode,
                    SubProductCode = model.SubProductCode,
                    RiderSA = model.SumCoveredModal,
                    Age = model.Age1,
                    Gender = model.Gender1,
                    RiderCode = model.BasicBenefitCode,
                    RiderDesc = "Main Plan",
                    RiderTerm = model.PolicyTerm,

                    Loadings = new IllustrationLoadingDataModel[]{ new IllustrationLoadingDataModel
                    {
                         // The loading code carries the rate as text, so 7.5 becomes "7.5".
                         // SaveLoadings later stores that text in both LOADING_CODE and
                         // LOADING_VALUE. The amounts start at 0 for RatingService to fill.
                         LoadingType = "OC",
                         LoadingCode = LoadingRate.ToString(),
                         LoadingPercent = LoadingRate,
                         LoadingContribution = 0,
                         LoadingContributionModal = 0,
                         LoadingPercentRI =0,

                         LoadingNetContribution = 0,
                         LoadingNetContributionModal = 0,

                         LoadingFactorType = 0,
                         LoadingFactorAmount = 0,
                         BenefitCode = model.BasicBenefitCode.ToString()
                     }},

                    IndexationOn = "N",
                    SumCoveredIndexation = 0,
                    ContributionIndexation = 0,
                    PaymentMode = model.PaymentMode,
                    IssueDate= model.IllustrationEntryDate,
                    ReferenceKey=model.ReferenceKey,
                    FromIllustration="true"
                };
               
                
                // The Loadings array of the returned result, not the one on calcRequest, is what
                // gets saved.
                IllustrationCalculationDataModel result = RatingService.GetLoadingRate(calcRequest, command);

                SaveLoadings(model,result.Loadings, command);
                #region UpdateTotalContribution on Header
                IllustrationHeaderUtility.UpdateTotalContributionOnHeader(model, command);
                #endregion
            }
        }

        /// <summary>
        /// Replaces all loading rows of the header. Every TK_ILL_POS_LOADING row matching
        /// model.GetWhereParams is deleted first. Then one row per entry is inserted with the
        /// header key parameters plus the loading fields. An empty array just clears the rows, and
        /// a null array throws at foreach after the delete. A fresh list is copied from
        /// GetWhereParams for each row, so parameters never carry over between rows.
        /// </summary>
        public static void SaveLoadings(IllustrationHeaderDataModel model, IllustrationLoadingDataModel[] Loadings, OracleCommand command)
        {
            #region Delete Loadings Before 
            DB.DeleteRecord("TK_ILL_POS_LOADING", model.GetWhereParams, command);
            #region Insert Records
            foreach (var item in Loadings)
            {
                List<OracleParameter> para = model.GetWhereParams.ToList();
                para.Add(new OracleParameter("LOADING_TYPE", item.LoadingType));
                para.Add(new OracleParameter("BENEFIT_CODE", item.BenefitCode));
                para.Add(new OracleParameter("LOADING_CODE", item.LoadingCode));
                para.Add(new OracleParameter("LOADING_VALUE", item.LoadingCode));
                para.Add(new OracleParameter("LOADING_CONTRIBUTION_MODAL", item.LoadingContributionModal));
                para.Add(new OracleParameter("LOADING_CONTRIBUTION", item.LoadingContribution));
                para.Add(new OracleParameter("NET_CONTRIBUTION_MODAL", item.LoadingNetContributionModal));
                para.Add(new OracleParameter("LOADING_NET_CONTRIBUTION", item.LoadingNetContribution));
                para.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                para.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                DB.InsertRecord("TK_ILL_POS_LOADING", para.ToArray(), command);
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Returns an empty string when CalculationType is A or when the instalment lies within the
        /// payment mode's limits. Otherwise it returns messages that each start with "| ", so they
        /// can be concatenated. Example with min 1000 and max 50000: a BasicContributionModal of
        /// 800 yields only the less-than message.
        /// </summary>
        public string CheckMinMaxContribution(IllustrationHeaderDataModel record, OracleCommand command)

        {
            string message = string.Empty;
            string calcType = record.CalculationType;
            if (calcType == "A")
                return message;
            string PaymentMode = record.PaymentMode;
            int OrgId = record.OrgId;
            double ModalAmount = Convert.ToDouble(record.BasicContributionModal);

            // The limits come from the payment-mode setup for the sub product and mode, looked up
            // on the caller's command.
            ProductSetupPaymentModeDataModel paymentModeInfo = ProductSetupService.GetPaymentModeInfo(OrgId, 0, record.SubProductCode, PaymentMode, command);
            double maxContributionAmount = paymentModeInfo.MAX_CONTRIBUTION;
            double minContributionAmount = paymentModeInfo.MIN_CONTRIBUTION;
            if (ModalAmount > maxContributionAmount)
            {

                message = message + "| Basic Contribution cannot be Greater Than Payment Mode wise Max Contribution (" + maxContributionAmount + ")";
            }
            if (ModalAmount < minContributionAmount)
            {

                message = message + "| Basic Contribution cannot be Less Than Payment Mode wise Min Contribution (" + minContributionAmount + ") ";

            }


            return message;
        }

        /// <summary>
        /// Returns a "| "-prefixed message, using the configured labels, for a zero policy term and
        /// another for a zero payment term. Both zero gives two messages; neither zero gives an
        /// empty string.
        /// </summary>
        public string CheckPolicyAndPaymentTerm(IllustrationHeaderDataModel record, OracleCommand command)

        {
            string message = string.Empty;

            CommonLabelsDataModel IllustrationLables = new CommonLabelsDataModel();

            string paymentTermLabel = IllustrationLables.PaymentTerm;
            string policyTermLabel = IllustrationLables.PolicyTerm;
            int pt = Convert.ToInt32(record.PolicyTerm);
            int bt = Convert.ToInt32(record.PaymentTerm);
            if (pt == 0)
            {

                message = message + "| " + policyTermLabel + " must not be 0.";
            }
            if (bt == 0)
            {

                message = message + "| " + paymentTermLabel + " must not be 0.";
            }

            return message;
        }

        /// <summary>
        /// Inserts or updates the adhoc client, keyed by org and CNIC. If no row exists, it inserts
        /// one built through DBService, with CLIENT_CODE as the serial field and the CNIC dates and
        /// DOB marked as date fields. Otherwise it calls UpdateAdhocClient. It runs on the caller's
        /// command, so it joins the header save.
        /// </summary>
        public void CheckAndInsertAdhocClient(IllustrationHeaderDataModel record, OracleCommand command)
        {

            string TITLE = record.TitleCode;
            
            string GENDER = record.Gender1;
            string MOBILE_NO = record.MobileNo;
            string OrgID = record.OrgId.ToString();
            string CNIC_NO = record.CNICNo;
            string CNIC_ISSUE_DATE = record.CNIC_ISSUE_DATE;
            string CNIC_EXPIRY_DATE = record.CNIC_EXPIRY_DATE;
            string NAME = record.Name1;
            string MIDDLE_NAME = record.MiddleName1;
            string LAST_NAME = record.LastName1;
            string DOB = record.DOB;
            // Any matching row counts; only the row count is used, not the selected value.
            string getQuery = "select 'y' from TK_ILL_ADHOC_CLIENT_T where ORG_ID='" + OrgID + "' and CNIC_NO='" + EscapeSql(CNIC_NO) + "' ";
            DataTable dt = DB.ExecuteQuery(getQuery, command);
            if (dt.Rows.Count == 0)
            {

                DBService dbService = new DBService();

                #region Get Max Cid against org_id from sequence
                SaveDataModel client = new SaveDataModel();

                client.Columns = new string[] { "ORG_ID", "CLIENT_CODE", "CNIC_NO", "CNIC_ISSUE_DATE", "CNIC_EXPIRY_DATE", "NAME", "MIDDLE_NAME", "LAST_NAME", "DOB", "TITLE", "GENDER", "MOBILE_NO" };
                // Values line up with Columns by position. CLIENT_CODE is left empty here, while
                // snofield names it and MaxValue is set from GetMaxValue before the insert is
                // built.
                client.Values = new string[] { OrgID, "", CNIC_NO, CNIC_ISSUE_DATE, CNIC_EXPIRY_DATE, NAME, MIDDLE_NAME, LAST_NAME, DOB, TITLE, GENDER, MOBILE_NO };
                client.TableName = "TK_ILL_ADHOC_CLIENT_T";
                client.snofield = "CLIENT_CODE";
                client.datefields = "CNIC_ISSUE_DATE,CNIC_EXPIRY_DATE,DOB";
                client.MaxValue = dbService.GetMaxValue(client, command);
                #endregion

                getQuery = dbService.PrepareInsertQuery(client);
                DB.ExecuteDML(getQuery, command);
            }
            else
            {
                // An existing client is updated instead of a second row being added.
                UpdateAdhocClient(record,command);
            }
        }
        /// <summary>
        /// Overwrites the title, gender, mobile number, CNIC dates and names of the row keyed by
        /// CNIC and org. DOB is not in the SET list, so it keeps its inserted value. All values are
        /// quote-doubled and written as text literals, including the CNIC dates.
        /// </summary>
        public void UpdateAdhocClient(IllustrationHeaderDataModel record , OracleCommand command)
        {
            #region Fill_Header
            string TITLE = EscapeSql(record.TitleCode);
            
            string GENDER = EscapeSql(record.Gender1);
            string MOBILE_NO = EscapeSql(record.MobileNo);
            string OrgID = record.OrgId.ToString();
            string CNIC_NO = EscapeSql(record.CNICNo);
            string CNIC_ISSUE_DATE = EscapeSql(record.CNIC_ISSUE_DATE);
            string CNIC_EXPIRY_DATE = EscapeSql(record.CNIC_EXPIRY_DATE);
            string NAME = EscapeSql(record.Name1);
            string MIDDLE_NAME = EscapeSql(record.MiddleName1);
            string LAST_NAME = EscapeSql(record.LastName1);
            string DOB = record.DOB;
            #endregion
            StringBuilder sbHead1 = new StringBuilder("update TK_ILL_ADHOC_CLIENT_T ");
            sbHead1.Append("set TITLE='" + TITLE + "',GENDER='" + GENDER + "', MOBILE_NO='" + MOBILE_NO + "',CNIC_ISSUE_DATE='" + CNIC_ISSUE_DATE + "',");
            sbHead1.Append("CNIC_EXPIRY_DATE='" + CNIC_EXPIRY_DATE + "',NAME='" + NAME + "', MIDDLE_NAME='" + MIDDLE_NAME + "',LAST_NAME='" + LAST_NAME + "' ");
            sbHead1.Append("where CNIC_NO='" + CNIC_NO + "' AND ORG_ID=" + OrgID);
            DB.ExecuteDML(sbHead1.ToString(), command);
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. Null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
