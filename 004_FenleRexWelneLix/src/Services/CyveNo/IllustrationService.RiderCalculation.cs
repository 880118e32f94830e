/*
 * Works out the sums covered and contributions of an illustration's riders, and provides related
 * client lookups, running totals and loading updates. CalculationProcess opens a transaction and
 * passes its command to the worker overload. That overload loads the saved illustration header
 * and, when an underwriting document key is set, the document. It deletes the stored riders, then
 * runs CalculationProcessInternal for each rider, and calculates the contribution-based riders
 * again in a second pass. Each rider pass bounds the sum covered with CheckAndSetRiderMinMaxSA and
 * GetLimitSharingRidersSA, prices it, converts it to modal and annual figures, applies document
 * loading and inserts the rider row. The shared IllustrationCalculationDataModel is overwritten on
 * every pass, so its rider fields hold the values of the last rider processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.ILAS;
using IllustrationDataModel = FenleRex.WelneLix.Models.ILAS.IllustrationDataModel;
using FenleRex.WelneLix.Services.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.CalvoVio;
using TeldaNex;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.CyveNo
{
    public partial class IllustrationService
    {
        /// <summary>
        /// Returns active individual ('ID') clients of the model's organisation, filtered by CNIC
        /// when one is given. If that search finds no row, it searches the ad hoc client table
        /// instead, so the caller gets rows from one source or the other, never both.
        /// </summary>
        public DataTable GetAdhocClient(IllustrationDataModel model)
        {
            // ORG_ID is always bound; CNIC_NO is added to this list only when the filter is
            // appended, so the parameters always match the placeholders in the text.
            List<OracleParameter> oParams = new List<OracleParameter> { new OracleParameter("ORG_ID", model.ORG_ID) };
            StringBuilder sqlStr = new StringBuilder("SELECT ");
            sqlStr.Append(" b.INFO_ID,");
            sqlStr.Append(@" 	b.CNIC_NO,");
            sqlStr.Append(@" 	b.FIRST_NAME NAME ,");
            sqlStr.Append(@" 	b.TITLE,");
            sqlStr.Append(@" 	b.GENDER,");
            sqlStr.Append(@" 	b.MIDDLE_NAME,");
            sqlStr.Append(@" 	b.LAST_NAME ,");
            // A missing name part becomes a space here, so FullName always has both separators.
            // Code joins the same parts with no separator.
            sqlStr.Append(@" 	nvl(b.FIRST_NAME, ' ') || ' ' || nvl(b.MIDDLE_NAME, ' ') || ' ' || nvl(b.LAST_NAME, ' ') FullName,");
            sqlStr.Append(@" 	nvl(b.FIRST_NAME, '') || nvl(b.MIDDLE_NAME, '') || nvl(b.LAST_NAME, '') Code,");
            // The date format is written into the SQL text rather than bound, so all three date
            // columns come back as text in that one format.
            sqlStr.Append(@" 	to_char(b.CNIC_ISSUE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE ,");
            sqlStr.Append(@" 	to_char(b.CNIC_EXPIRY_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE ,");
            sqlStr.Append(@" 	to_char(b.DOB, '").Append(DateFormats.DD_MM_YYYY).Append("') DOB");
            sqlStr.Append(@" FROM");
            sqlStr.Append(@" 	GLAS_CLIENT_SETUP_T a,");
            sqlStr.Append(@" 	GLAS_CLIENT_PERS_INFO_T b");
            sqlStr.Append(" 	WHERE a.ORG_ID = b.ORG_ID AND a.CLIENT_CODE = b.CLIENT_CODE AND a.CLIENT_TYPE='ID'");
            sqlStr.Append(" and b.ORG_ID = :ORG_ID and a.ACTIVE='Y' ");
            // With no CNIC given, every active individual client of the organisation is returned.
            if (!string.IsNullOrEmpty(model.CNICNO))
            {
                sqlStr.Append("and b.CNIC_NO=:CNIC_NO ");
                oParams.Add(new OracleParameter("CNIC_NO", model.CNICNO));
            }
            // Sorting on INFO_ID descending puts the highest INFO_ID first, and the names break
            // ties.
            sqlStr.Append("ORDER BY b.INFO_ID desc, b.FIRST_NAME,b.MIDDLE_NAME,b.LAST_NAME");
            DataTable dt = DB.ExecuteQuery(sqlStr.ToString(), oParams.ToArray(), null);

			// The fallback rebuilds both the parameter list and the SQL from scratch, so nothing
			// from the first query carries over.
			if (dt.Rows.Count==0)
			{
				oParams = new List<OracleParameter> { new OracleParameter("ORG_ID", model.ORG_ID) };
				sqlStr = new StringBuilder("SELECT ");
				sqlStr.Append(" b.CNIC_NO,");
				// This table's NAME column matches the alias given to FIRST_NAME in the first
				// query, so callers can read NAME from either result. These rows have no INFO_ID
				// column.
				sqlStr.Append(@" 	b.NAME ,");
				sqlStr.Append(@" 	b.TITLE,");
				sqlStr.Append(@" 	b.GENDER,");
				sqlStr.Append(@" 	b.MIDDLE_NAME,");
				sqlStr.Append(@" 	b.LAST_NAME ,");
				sqlStr.Append(@" 	nvl(b.NAME, ' ') || ' ' || nvl(b.MIDDLE_NAME, ' ') || ' ' || nvl(b.LAST_NAME, ' ') FullName,");
				sqlStr.Append(@" 	nvl(b.NAME, '') || nvl(b.MIDDLE_NAME, '') || nvl(b.LAST_NAME, '') Code,");
				sqlStr.Append(@" 	to_char(b.CNIC_ISSUE_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_ISSUE_DATE ,");
				sqlStr.Append(@" 	to_char(b.CNIC_EXPIRY_DATE, '").Append(DateFormats.DD_MM_YYYY).Append("') CNIC_EXPIRY_DATE ,");
				sqlStr.Append(@" 	to_char(b.DOB, '").Append(DateFormats.DD_MM_YYYY).Append("') DOB");
				sqlStr.Append(@" FROM");
				sqlStr.Append(@" 	TK_ILL_ADHOC_CLIENT_T b");
				sqlStr.Append(" 	WHERE b.ORG_ID = :ORG_ID ");
				if (!string.IsNullOrEmpty(model.CNICNO))
				{
					sqlStr.Append("and b.CNIC_NO=:CNIC_NO ");
					oParams.Add(new OracleParameter("CNIC_NO", model.CNICNO));
				}
				sqlStr.Append("ORDER BY b.NAME,b.MIDDLE_NAME,b.LAST_NAME");
				dt = DB.ExecuteQuery(sqlStr.ToString(), oParams.ToArray(), null);
			}
			return dt;
        }

        /// <summary>
        /// Adds up the annual contribution of every rider whose DISPLAY_ORDER is strictly lower
        /// than the given one. Each rider's modal contribution is converted with
        /// GetModeWiseAmountAnnual for the given payment mode. Loading is not included here, unlike
        /// in GetModeWiseRunningContribution.
        /// </summary>
        public double GetRunningContribution(IllustrationRiderDataModel[] riders, int DisplayOrder, string PaymentMode)
        {
            double runningContribution = 0;
            foreach (IllustrationRiderDataModel rider in riders)
            {
                if (rider.DISPLAY_ORDER < DisplayOrder)
                {
                    runningContribution += DocHeaderUtilityILAS.GetModeWiseAmountAnnual(rider.RiderContributionModal, PaymentMode, 0);
                }
            }

            return runningContribution;
        }

        /// <summary>
        /// Adds up modal rider contribution plus modal loading for riders shown before
        /// DisplayOrder, multiplied by each rider's PaymentTerm unless includeTerm is false. For
        /// example, a rider with modal contribution 100, loading 10 and term 5 adds 550, or 110
        /// without the term.
        /// </summary>
        public double GetModeWiseRunningContribution(IllustrationRiderDataModel[] riders, int DisplayOrder, string PaymentMode, bool includeTerm = true)
        {
            double runningContribution = 0;
            foreach (IllustrationRiderDataModel rider in riders)
            {
                if (rider.DISPLAY_ORDER < DisplayOrder)
                {
                    if (includeTerm)
                    {
                        runningContribution += rider.RiderContributionModal * rider.PaymentTerm;
                        runningContribution += rider.LoadingContributionModal * rider.PaymentTerm;
                    }
                    else
                    {
                        runningContribution += rider.RiderContributionModal;
                        runningContribution += rider.LoadingContributionModal;
                    }
                }
            }

            return runningContribution;
        }

        /// <summary>
        /// Runs the command-taking overload inside a transaction from TransactionHandler and
        /// returns the model that overload produced.
        /// </summary>
        public IllustrationCalculationDataModel CalculationProcess(IllustrationCalculationDataModel model, bool fromPOS = false)
        {
            IllustrationCalculationDataModel CalcModel = new IllustrationCalculationDataModel();
            // The body receives the transaction's command and replaces CalcModel, so the value
            // returned below is the one set inside the transaction.
            var TransactionHandler = new TransactionHandler(); var TransactionBody = new TransactionHandler.TransactionBody((command) =>
            {
                CalcModel = CalculationProcess(model, command, fromPOS);
            });
            TransactionHandler.ExecuteTransaction(TransactionBody);

            return CalcModel;
        }

        /// <summary>
        /// Returns the total sum assured already saved on this illustration for the riders that
        /// share a limit with RiderCode. The riders are found through the product's limit-sharing
        /// mapping. Returns 0 when the rider has no mapping rows or none of the mapped riders is
        /// saved.
        /// </summary>
        public double GetLimitSharingRidersSA(int RiderCode, IllustrationHeaderDataModel model, OracleCommand command)
        {
            double LimitSharingRidersSA = 0;
            List<int> LimitSharingRidersSACodes = new List<int>();
            OracleParameter[] oParamsAsPerKey = { new OracleParameter("ORG_ID", model.OrgId),
                                                        new OracleParameter("MAIN_PRODUCT_CODE", model.MainProductCode),
                                                        new OracleParameter("SUB_PRODUCT_CODE", model.SubProductCode),
                                                        new OracleParameter("BENEFIT_CODE", RiderCode)
                                                        };

            StringBuilder strGetLimitSharingRidersSACodes = new StringBuilder("select RIDER_MAPPING_CODE from GLAS_SUB_PROD_LIMIT_SH_RIDER_T ");
            // The WHERE clause is built from the four key parameters, so the lookup is keyed by
            // organisation, main product, sub product and benefit code.
            strGetLimitSharingRidersSACodes.Append(DB.GetWhereFromParam(oParamsAsPerKey));
            DataTable DTLimitSharingRidersSACodes = DB.ExecuteQuery(strGetLimitSharingRidersSACodes.ToString(), oParamsAsPerKey, command);

            if (DTLimitSharingRidersSACodes.Rows.Count > 0)
            {
                foreach (DataRow dataRow in DTLimitSharingRidersSACodes.Rows)
                {
                    // Each mapping code is parsed to an int, so the IN list below is made only of
                    // numbers rather than raw column text.
                    LimitSharingRidersSACodes.Add(dataRow[0].ToString().ToInt32());
                }

                // nvl turns an empty sum into 0, so a mapping whose riders are not yet saved gives
                // 0.
                strGetLimitSharingRidersSACodes = new StringBuilder("select nvl(sum(SUM_ASSURED),0) from TK_ILL_POS_RIDERS ");
                strGetLimitSharingRidersSACodes.Append(DB.GetWhereFromParam(model.GetWhereParams));
                strGetLimitSharingRidersSACodes.Append(" and BENEFIT_CODE in (").Append(string.Join(",", LimitSharingRidersSACodes)).Append(")");
                DTLimitSharingRidersSACodes = DB.ExecuteQuery(strGetLimitSharingRidersSACodes.ToString(), model.GetWhereParams, command);

                if (DTLimitSharingRidersSACodes.Rows.Count > 0)
                {
                    LimitSharingRidersSA = DTLimitSharingRidersSACodes.Rows[0][0].ToString().ToDouble();
                }

            }

            return LimitSharingRidersSA;
        }

        /// <summary>
        /// Equal values return val2, as does any comparison with NaN, since it is false.
        /// </summary>
        public double GetMin(double val1, double val2)
        {
            if (val1 < val2) return val1;
            else return val2;
        }

        public double GetMax(double val1, double val2)
        {
            if (val1 > val2) return val1;
            else return val2;
        }

        /// <summary>
        /// Turns the rider's MinSA and MaxSA, given as percentages of BaseVal, into rounded
        /// amounts, then applies the caps and the shared limit. The values are overwritten in
        /// place, so a second call on the same rider without resetting them would read amounts as
        /// percentages. Example: BaseVal 1,000,000, MaxSA 50 gives 500,000; MaxSACap 300,000 lowers
        /// it to 300,000. With MinSA 10 (100,000) and a shared 120,000 already used, MaxSA and
        /// RemainingSA both end at 180,000.
        /// </summary>
        public void CheckAndSetRiderMinMaxSA(double BaseVal, double LimitSharingRidersSA, IllustrationRiderDataModel rider)
        {
            // The uncapped amount is kept in realRiderMaxSA so the limit-sharing step can compare
            // against it after MaxSA has changed.
            double realRiderMaxSA = BaseVal * rider.MaxSA / 100;
            realRiderMaxSA = RoundingExtensions.Round(realRiderMaxSA, 0);
            rider.MaxSA = realRiderMaxSA;

            if (rider.MaxSACap != 0 && rider.MaxSA > rider.MaxSACap)
            {
                rider.MaxSA = rider.MaxSACap;
            }

            // Under a shared limit, MaxSA is also held to no more than the cap and the uncapped
            // amount.
            if (LimitSharingRidersSA != 0)
            {
                rider.MaxSA = GetMin(rider.MaxSA, rider.MaxSACap);
                rider.MaxSA = GetMin(rider.MaxSA, realRiderMaxSA);
            }

            double realRiderMinSA = BaseVal * rider.MinSA / 100;
            realRiderMinSA = RoundingExtensions.Round(realRiderMinSA, 0);
            rider.MinSA = realRiderMinSA;

            if (rider.MinSACap != 0 && rider.MinSA < rider.MinSACap)
            {
                rider.MinSA = rider.MinSACap;
            }

            if (LimitSharingRidersSA != 0)
            {
                // Under a shared limit, the maximum is raised to at least the minimum before the
                // shared usage is taken off, so it starts from no less than MinSA.
                rider.MaxSA = GetMax(rider.MaxSA, rider.MinSA);
                rider.MaxSA = GetMax(rider.MaxSA, realRiderMinSA);
            }

            if (LimitSharingRidersSA != 0)
            {
                double updatedRiderMaxSA = rider.MaxSA;
                // The shared limit already used by mapped riders is subtracted. The result can be
                // zero or negative, and callers then set the amount to 0.
                rider.MaxSA = updatedRiderMaxSA - LimitSharingRidersSA;
                rider.RemainingSA = updatedRiderMaxSA - LimitSharingRidersSA;
            }
        }

        /// <summary>
        /// Calculates one rider and stores it. It validates the term, takes the rate and net rate,
        /// and derives the sum covered by calculation type. It then prices the contribution,
        /// converts it to modal and annual figures, and applies document loading when a document
        /// key is set. Finally it inserts the rider row and, if a document is linked, syncs the
        /// rider with it.
        /// </summary>
        private void CalculationProcessInternal(IllustrationCalculationDataModel model, DocumentHeaderModelILAS doc, IllustrationHeaderDataModel Illustration, IllustrationRiderDataModel rider, ProductSetupDataModel ProductInfo, OracleCommand command, bool fromPOS = false)
        {
            model.RiderCode = rider.RiderCode;
            model.PolicyTerm = rider.RiderTerm;
            model.PaymentTerm = rider.PaymentTerm;

            // Saved so the rider row is inserted with its original term whatever the rating and
            // loading calls below do to RiderTerm.
            int oldRiderTerm = rider.RiderTerm;

            if (rider.RiderTerm == 0)
                throw new CustomException("Problem in Rider " + rider.RiderDesc + ": Rider Term for any rider can not be 0");

            if (rider.IsBenefitTermLessThanOrEqualToMainPlanTerm && rider.RiderTerm > Illustration.PolicyTerm)
                throw new CustomException("Problem in Rider " + rider.RiderDesc + ": Rider Term must be less than or equals Membership Term");

            // A non-chargeable rider keeps the rate it already carries.
            if (rider.Chargable) //if not chargable then the rate taken from db is kept
                rider.RiderRate = RatingService.GetRiderRate(model, rider);

            // Net rate is the share left after wakala; for example, a 30% wakala gives a net rate
            // of 70.
            rider.RiderNetRate = 100 - RatingService.GetWakalaPercent(model, rider, command);

            // If no calculation-type branch below applies, the rider's MinSA as it stands becomes
            // the sum covered.
            double realRiderSA = rider.MinSA;
            double LimitSharingRidersSA = GetLimitSharingRidersSA(rider.RiderCode, Illustration, command);

            // Monthly-income riders, and sum-basis riders whose amount is entered directly
            // (InputBasis "A"), both need a non-zero MonthlyAmount. The error message names
            // whichever of the two it is.
            if (rider.IsCalculationTypeMonthlyIncome || (rider.InputBasis == "A" && rider.IsCalculationTypeSABasis))//Monthly income or SA Basis
            {
                string amtName = "Monthly Amount";
                if (rider.InputBasis == "A" && rider.IsCalculationTypeSABasis)
                {
                    amtName = "Sum Covered";
                }
                if (rider.MonthlyAmount == 0) throw new CustomException(amtName + " not found on rider " + rider.RiderDesc + ", please re-check");

                // For direct-entry sum basis, the entered amount is the sum covered as is;
                // otherwise it is a monthly benefit that is bounded and annualised below.
                double amount = 0;
                if (rider.InputBasis == "A" && rider.IsCalculationTypeSABasis)
                {
                    amount = rider.MonthlyAmount;
                }
                else
                {
                    // SAType chooses the base for the percentage limits: "SAP" uses the main plan
                    // sum, "CP" the annual basic contribution, and "ESA" the main plan sum with
                    // the maximum fixed at 100% of it.
                    if (rider.SAType == "SAP") CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                    if (rider.SAType == "CP") CheckAndSetRiderMinMaxSA(model.BasicContributionAnnual, LimitSharingRidersSA, rider);
                    if (rider.SAType == "ESA")
                    {
                        rider.MaxSA = 100;
                        CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                    }

                    // The maximum is applied first, then the minimum, so if MinSA is above MaxSA
                    // the amount ends at MinSA. A zero limit is ignored.
                    if (rider.MaxSA != 0 && rider.MonthlyAmount > rider.MaxSA) rider.MonthlyAmount = rider.MaxSA;
                    if (rider.MinSA != 0 && rider.MonthlyAmount < rider.MinSA) rider.MonthlyAmount = rider.MinSA;

                    if (LimitSharingRidersSA != 0)
                    {
                        // When the shared limit is used up (MaxSA at or below 0) the benefit
                        // becomes 0; otherwise it is held to what remains.
                        if (rider.MaxSA <= 0) rider.MonthlyAmount = 0;
                        else rider.MonthlyAmount = GetMin(rider.MonthlyAmount, rider.MaxSA);
                    }

                    // Example: 5,000 a month gives 60,000 a year; with IncludeTerm "Y" and
                    // PaymentTerm 10 the sum covered is 600,000.
                    amount = rider.MonthlyAmount * 12;
                    if (rider.IncludeTerm == "Y") amount = amount * rider.PaymentTerm;
                }

                realRiderSA = amount;
            }
            else if (rider.IsCalculationTypeSABasis)
            {
                // Sum-basis riders need a Sum Covered % to derive their amount.
                if (rider.InputBasis != "A" && rider.SAPercent == 0) throw new CustomException("Sum Covered % not found on rider " + rider.RiderDesc + ", please re-check");

                if (rider.SAType == "SAP") CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                if (rider.SAType == "CP") CheckAndSetRiderMinMaxSA(model.BasicContributionAnnual, LimitSharingRidersSA, rider);
                if (rider.SAType == "ESA")
                {
                    rider.MaxSA = 100;
                    CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                }

                // The limits above are left on the rider, while the sum covered comes from the
                // percentage: 25% of a 2,000,000 main plan sum gives 500,000.
                realRiderSA = rider.SAPercent * model.MainPlanSA / 100;
            }
            else if (rider.IsCalculationTypeBasedOnContribution)
            {
                CommonParamsGLASService cPS = new CommonParamsGLASService();
                CommonParamsDataModel CPModel = new CommonParamsDataModel();
                CPModel.OrgId = model.OrgId;
                CPModel.AppId = model.ApplicationId;
                CPModel.MainProductCode = model.MainProductCode;
                CPModel.SubProductCode = model.SubProductCode;
                CPModel.CalculationOrder = rider.CalculationOrder;
                CPModel.BenefitCode = rider.RiderCode;

                // For contribution-based riders the sum covered is the total of contributions
                // already saved for the riders tied to this benefit, read through the "pos"
                // aliased illustration key.
                double TotalBasedOnContributionRidersContribution = cPS.GetSavedBenefitWiseRidersContribution(CPModel, Illustration.GetWhereCondWithAlias("pos"), command);
                realRiderSA = TotalBasedOnContributionRidersContribution;

                if (rider.SAType == "SAP") CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                if (rider.SAType == "CP") CheckAndSetRiderMinMaxSA(model.BasicContributionAnnual, LimitSharingRidersSA, rider);
                if (rider.SAType == "ESA")
                {
                    rider.MaxSA = 100;
                    CheckAndSetRiderMinMaxSA(model.MainPlanSA, LimitSharingRidersSA, rider);
                }

                // Only under a shared limit is the total cut to the remaining maximum, or to 0
                // once that is used up.
                if (LimitSharingRidersSA != 0)
                {
                    if (rider.MaxSA <= 0) realRiderSA = 0;
                    else realRiderSA = GetMin(realRiderSA, rider.MaxSA);
                }
            }

            if (!rider.IsCalculationTypeMonthlyIncome)
            {
                if (rider.InputBasis == "A" && rider.IsCalculationTypeSABasis)
                    rider.MonthlyAmount = realRiderSA;
            }


            // RiderSA is set after every branch, so the value derived above is what the
            // contribution is priced on.
            rider.RiderSA = realRiderSA;

            if (rider.IsDecisionDeclinedOrCancelled)
            {
                rider.RiderContribution = 0;
                rider.RiderNetContribution = 0;
            }
            else
            {
                // Declined or cancelled riders cost nothing. A flat-amount rider's rate is the
                // contribution itself; otherwise the rate is multiplied by the sum covered.
                // Example: SA 500,000 at rate 0.002 gives 1,000, and a net rate of 70 gives a net
                // contribution of 700.
                if (rider.IsContributionRateBasisFlatAmount)
                {
                    rider.RiderContribution = rider.RiderRate;
                    rider.RiderNetContribution = RoundingExtensions.Round((rider.RiderContribution * rider.RiderNetRate) / 100, ProjectGlobalValues.DECIMALS_NIV);
                }
                else
                {
                    rider.RiderContribution = rider.RiderSA * rider.RiderRate;
                    rider.RiderNetContribution = RoundingExtensions.Round((rider.RiderContribution * rider.RiderNetRate) / 100, ProjectGlobalValues.DECIMALS_NIV);
                }
            }

            // These copies let later steps that receive the model read the current rider's values.
            model.DecisionCode = rider.DecisionCode;
            model.RiderCode = rider.RiderCode;
            model.RiderSA = rider.RiderSA;
            model.LoadingFactorType = rider.LoadingFactorType;
            model.LoadingFactorAmount = rider.LoadingFactorAmount;
            model.WakalaPercent = rider.WakalaPercent;
            model.RiderTerm = rider.RiderTerm;

            // The minimum contribution raises only the gross figure. It applies only to a priced
            // rider (non-zero rate) that is not declined. The net figure was computed above and is
            // not changed here.
            if (model.MinContribution != 0 && rider.RiderRate != 0 && rider.RiderContribution < model.MinContribution && !rider.IsDecisionDeclinedOrCancelled)
                rider.RiderContribution = model.MinContribution;

            // Annual figures are converted to the payment mode first. Gross uses 0 decimals and
            // the product's rounding type; net uses the NIV decimals with "R".
            rider.RiderContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(rider.RiderContribution, model.PaymentMode, 0, ProductInfo.TERM_CONT_ROUNDING_TYPE);
            rider.RiderNetContributionModal = DocHeaderUtilityILAS.GetModeWiseAmount(rider.RiderNetContribution, model.PaymentMode, ProjectGlobalValues.DECIMALS_NIV, "R");
            // The annual figures are then rebuilt from the rounded modal figures, so both figures
            // come from the same rounded value.
            rider.RiderContribution = DocHeaderUtilityILAS.GetModeWiseAmountAnnual(rider.RiderContributionModal, model.PaymentMode, 0);
            rider.RiderNetContribution = DocHeaderUtilityILAS.GetModeWiseAmountAnnual(rider.RiderNetContributionModal, model.PaymentMode, ProjectGlobalValues.DECIMALS_NIV);

            // Loading totals are refreshed only for riders valid for loading. Without a document
            // key they copy whatever loading the rider already carries.
            if (rider.IsValidForLoading) //Load assignment not required for base product and system based riders
            {
                if (!string.IsNullOrEmpty(model.ILDocReferenceKey))
                {

                    //---for saved coverages in doc
                    UnderwritingEntryService loadingService = new UnderwritingEntryService();
                    loadingService.ReCalculateLoadingOnRider(rider, ProductInfo, doc, Illustration, command, true);//Load assigned amounts are loaded with doc ref key here with ReCalculateLoadingOnRider function
                    //---for saved coverages in doc
                    

                    (rider.LoadingContribution, rider.LoadingContributionModal) = DocHeaderUtilityILAS.GetRiderTotalLoading(doc, rider.RiderCode, command);

                }
                // Annual and mode loading totals are taken from the rider's loading fields, which
                // the document read above refreshes when a key is set.
                rider.TotalAnnualLoadingContribution = rider.LoadingContribution;
                rider.TotalModeLoadingContribution = rider.LoadingContributionModal;
            }

            // Restores the term saved at the start before the row is written.
            rider.RiderTerm = oldRiderTerm;

            // Inserted after all figures are final; the caller has already deleted the rider's
            // earlier row.
            IllustrationHeaderUtility.InsertRider(Illustration, rider, command);

            // Syncing with the document happens only for a non-zero sum covered on a loadable
            // rider, and only after the insert, so the saved rider row exists first.
            if(model.RiderSA!=0 && rider.IsValidForLoading)
            {
                if (!string.IsNullOrEmpty(model.ILDocReferenceKey))
                {
                    //---load coverage===== load saved riders to doc rider and doc rider to saved riders, with loading after calculation, block further loading entry
                    doc.FromPMDUnderwriting = model.FromPMDUnderwriting;
                    UnderwritingEntryService loadingService = new UnderwritingEntryService();
                    loadingService.UpdateSelectedIllustrationRiderFromUWRider(doc, Illustration, rider, command);
                    UpdateFromPOSRiderToDocRider(doc, rider, command);
                    //---load coverage
                }
            }
        }

        /// <summary>
        /// Recalculates every rider of an illustration on the given command. The first pass covers
        /// each rider that is neither deleted nor the main plan, contribution-based ones included.
        /// A second pass recalculates the contribution-based riders after the others have been
        /// inserted.
        /// </summary>
        public IllustrationCalculationDataModel CalculationProcess(IllustrationCalculationDataModel model, OracleCommand command, bool fromPOS = false)
        {
            IllustrationHeaderDataModel Illustration = PrepareIllustrationHeaderDataModel(model);
            // The header is reloaded from the database by its reference key, and only the rider
            // list comes from the incoming model.
            Illustration = IllustrationHeaderUtility.GetDocObj(Illustration.ReferenceKey, command);
            Illustration.Riders = model.Riders.ToList<IllustrationRiderDataModel>();

            DocumentHeaderModelILAS doc = new DocumentHeaderModelILAS();
            // Without a document key, doc stays a new empty object and the loading steps in each
            // rider pass are skipped.
            if (!string.IsNullOrEmpty(model.ILDocReferenceKey))
            {
                doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ILDocReferenceKey);
                doc = DocHeaderUtilityILAS.GetDocObj(doc.ReferenceKey, doc.RecordType, doc.DocType, command, false, true, false, false, null);
            }

            // The entry date is the issue date when present, otherwise the creation date; rating
            // reads these header values from the model at policy year 1.
            model.IssueDate = string.IsNullOrEmpty(Illustration.IllustrationEntryDate) ? Illustration.CreationDate : Illustration.IllustrationEntryDate;
            model.PolicyTerm = Illustration.PolicyTerm;
            model.PaymentTerm = Illustration.PaymentTerm;
            model.SmokerTag = Illustration.SmokerTag;
            model.EntryAge = Illustration.Age1;
            model.PolicyYear = 1;

            ValidateFinancialValuesFromProduct(Illustration, command, fromPOS, true);

            // Every stored rider is deleted before the loop re-inserts them, so riders skipped by
            // the loop are not written back by this method.
            IllustrationHeaderUtility.DeleteAllRiders(Illustration, command);
            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(Illustration, command);

            //Calculation process - main plan and no contribution based riders
            foreach (IllustrationRiderDataModel rider in model.Riders)
            {
                if (rider.IsDeleted || rider.IsMainPlan)
                {
                    continue;
                }
                //fill rider info for loading
                DocHeaderUtilityILAS.SetRiderValuesFromProduct(model.OrgId, model.ApplicationId.ToString(), model.SubProductCode, rider, command);

                // Rider values are reset from the product setup just before each calculation, so
                // loading figures start from the product's settings.
                CalculationProcessInternal(model, doc, Illustration, rider, ProductInfo, command, fromPOS);
            }
            //Calculation process - main plan and no contribution based riders

            //Calculation process - based on contribution riders
            CalculationProcessForContributionBasedRiders(model, doc, command, fromPOS);
            //Calculation process - based on contribution riders

            if (string.IsNullOrEmpty(model.ILDocReferenceKey))
                IllustrationHeaderUtility.UpdateTotalContributionOnHeader(Illustration, command);

            // By here the illustration header's total contribution has been refreshed only when no
            // document key is set.
            return model;
        }

        /// <summary>
        /// Recalculates only contribution-based riders. It reloads the header, sets the same model
        /// values and runs the same validation, and each such rider's row is deleted and inserted
        /// again. Their sum covered reads the contributions saved during the first pass.
        /// </summary>
        public IllustrationCalculationDataModel CalculationProcessForContributionBasedRiders(IllustrationCalculationDataModel model, DocumentHeaderModelILAS doc, OracleCommand command, bool fromPOS = false)
        {
            IllustrationHeaderDataModel Illustration = PrepareIllustrationHeaderDataModel(model);
            // A fresh header is loaded here, so riders inserted by the first pass on this command
            // are visible.
            Illustration = IllustrationHeaderUtility.GetDocObj(Illustration.ReferenceKey, command);
            Illustration.Riders = model.Riders.ToList<IllustrationRiderDataModel>();

            model.IssueDate = string.IsNullOrEmpty(Illustration.IllustrationEntryDate) ? Illustration.CreationDate : Illustration.IllustrationEntryDate;
            model.PolicyTerm = Illustration.PolicyTerm;
            model.PaymentTerm = Illustration.PaymentTerm;
            model.SmokerTag = Illustration.SmokerTag;
            model.EntryAge = Illustration.Age1;
            model.PolicyYear = 1;

            ValidateFinancialValuesFromProduct(Illustration, command, fromPOS, true);

            ProductSetupDataModel ProductInfo = ProductSetupService.GetProductInfo(Illustration, command);

            //Calculation process - based on contribution riders
            foreach (IllustrationRiderDataModel rider in model.Riders)
            {
                //fill rider info for loading
                DocHeaderUtilityILAS.SetRiderValuesFromProduct(model.OrgId, model.ApplicationId.ToString(), model.SubProductCode, rider, command);

                // Product values are reset for every rider, including ones skipped below, before
                // the skip check runs.
                if (rider.IsDeleted || rider.IsMainPlan || !rider.IsCalculationTypeBasedOnContribution)
                {
                    continue;
                }
                // Only this rider's row is removed before it is recalculated, so the other saved
                // riders stay in place for the sum lookup.
                IllustrationHeaderUtility.DeletetRider(Illustration, rider, command);
                CalculationProcessInternal(model, doc, Illustration, rider, ProductInfo, command, fromPOS);
            }
            //Calculation process - based on contribution riders

            return model;
        }

        /// <summary>
        /// Reads the mode loading contribution from the illustration's POS header row. Returns 0 if
        /// there is no row or the value is null.
        /// </summary>
        public double GetBasicModalLoadingContributionOfIllustration(IllustrationHeaderDataModel illustrationHeaderDataModel, OracleCommand command)
        {
            StringBuilder getBasicModalLoadingContributionStr = new StringBuilder("select " + DBSyntax.NVL + "(MODE_LOADING_CONTRIBUTION,0) MODE_LOADING_CONTRIBUTION from TK_ILLUSTRATIONHD_POS ");
            getBasicModalLoadingContributionStr.Append(illustrationHeaderDataModel.GetWhereCond);
            double basicModalLoadingContribution = 0;
            DataTable dataTable = DB.ExecuteQuery(getBasicModalLoadingContributionStr.ToString(), command);
            if (dataTable.Rows.Count > 0)
            {
                // nvl already maps a null column to 0; this check also covers a DBNull returned in
                // the first cell.
                if (dataTable.Rows[0][0] != DBNull.Value)
                    basicModalLoadingContribution = dataTable.Rows[0][0].ToString().ToDouble();
            }
            return basicModalLoadingContribution;
        }

        /// <summary>
        /// Recomputes the loading amounts stored for one benefit on the linked document from the
        /// model's sum covered, then refreshes the document header totals.
        /// </summary>
        public void ReCalculateLoadingOnDocLoading(IllustrationCalculationDataModel model, OracleCommand command = null)
        {
            // Only the reference key is parsed into the document; its key fields are enough to
            // build the WHERE clause.
            DocumentHeaderModelILAS doc = DocHeaderUtilityILAS.GetDocObjFromReferenceKey(model.ILDocReferenceKey);

            // The model's payment mode is set on the document before GetPaymentModeVal reads it.
            doc.PaymentMode = model.PaymentMode;
            doc.FromPMDUnderwriting = model.FromPMDUnderwriting;

            StringBuilder riderWhereCond = new StringBuilder(doc.GetWhereCond);
            // The benefit code is appended as a literal to the document's key condition, limiting
            // both updates to this rider's loading rows.
            riderWhereCond.Append(" and BENEFIT_CODE=").Append(model.RiderCode);

            int ModeVal = DocHeaderUtilityILAS.GetPaymentModeVal(doc);


            StringBuilder str = new StringBuilder("update TK_ILL_DOC_LOADING ");
            // Rate ('RT') loadings multiply the sum directly; other types are divided by the
            // loading factor, or by 1000 when that factor is 0. Example: value 2, sum 500,000 and
            // factor 0 give 1,000 a year. The modal figure is computed separately, so with a mode
            // value of 12 it gives 83, not 1,000 / 12.
            str.Append(" set LOADING_CONTRIBUTION=(round(LOADING_VALUE* (").Append(model.RiderSA).Append(") / CASE WHEN LOADING_TYPE='RT' THEN 1 ELSE ").Append(model.LoadingFactorAmount == 0 ? 1000 : model.LoadingFactorAmount).Append(" END,0)) ");
            str.Append(", LOADING_CONTRIBUTION_MODAL=round(LOADING_VALUE* (").Append(model.RiderSA).Append("/").Append(ModeVal).Append(") / CASE WHEN LOADING_TYPE='RT' THEN 1 ELSE ").Append(model.LoadingFactorAmount == 0 ? 1000 : model.LoadingFactorAmount).Append(" END,0) ");
            str.Append(riderWhereCond);
            DB.ExecuteDML(str.ToString(), command);

            // Runs after the first update because it reads the loading contributions that update
            // just wrote; each net value is rounded to a whole number.
            str = new StringBuilder("update TK_ILL_DOC_LOADING ");
            str.Append(" set LOADING_NET_CONTRIBUTION = (round(LOADING_CONTRIBUTION * LOADING_NET_RATE/100 )) ");
            str.Append(", NET_CONTRIBUTION_MODAL = (round(LOADING_CONTRIBUTION_MODAL * LOADING_NET_RATE/100)) ");
            str.Append(riderWhereCond);
            DB.ExecuteDML(str.ToString(), command);

            // Header totals are refreshed last so they include the rewritten loading rows.
            DocHeaderUtilityILAS.UpdateTotalContributionOnHeader(doc, command);
        }

        /// <summary>
        /// Builds a loading model from one loading row. The loading factor type and amount and the
        /// wakala percent come from the calculation model, not from the row.
        /// </summary>
        public IllustrationLoadingDataModel PrepareLoadingModel(DataRow row, IllustrationCalculationDataModel model)
        {
            IllustrationLoadingDataModel loadingModel = new IllustrationLoadingDataModel();

            // A null type or code becomes an empty string rather than failing on the conversion.
            loadingModel.LoadingType = row["LOADING_TYPE"] != DBNull.Value ? row["LOADING_TYPE"].ToString() : string.Empty;
            loadingModel.LoadingCode = row["LOADING_CODE"] != DBNull.Value ? row["LOADING_CODE"].ToString() : string.Empty;
            loadingModel.LoadingPercent = row["LOADING_VALUE"].ToString().ToDouble();
            loadingModel.LoadingContribution = row["LOADING_CONTRIBUTION"].ToString().ToDouble();
            loadingModel.LoadingContributionModal = row["LOADING_CONTRIBUTION_MODAL"].ToString().ToDouble();
            // These three values are the same for every row built from the same model.
            loadingModel.LoadingFactorType = model.LoadingFactorType;
            loadingModel.LoadingFactorAmount = model.LoadingFactorAmount;
            loadingModel.WakalaPercent = model.WakalaPercent;

            return loadingModel;
        }

    }
}
