/*
 * Builds and saves the charge and unit-transaction detail lines for one allocation in a policy's
 * periodic allocation run. It covers tabarru and its loadings, IMC on regular and ad hoc cash
 * values, surrenders and other special unit movements, and checks unit balances before a
 * surrender. Each builder copies keys and dates from the allocation header, derives a base amount
 * and a monthly charge from rates held on ProcessModel, and attaches a fund breakup (plus a
 * retakaful breakup where the transaction type allows it). Most builders then call InsertDetail
 * only when a duplicate check returns 0; the special builders insert every time. ProcessModel is
 * shared state: builders write cash values, SAR and the chosen transaction date into it, and later
 * calls read them. For example, loading lines take their base from the SAR left by
 * PrepareAndInsertTabarru.
 */
using LinqToExcel.Query;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        #region Tabarru
        /// <summary>
        /// Builds one loading line for a benefit, in one of three branches. Rating-class loadings
        /// get their rates from RatingService lookups. Additional loadings and any other kind use
        /// LoadingPercentTotal for the gross rate and LoadingPercentRI for the net rate. The line
        /// is saved only when DetailFoundRider finds no match.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertTabarruLoading(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo,
            IllustrationLoadingDataModel loading, OracleCommand command)
        {
            // First() throws InvalidOperationException when no entry in ProcessModel.TransTypes
            // has this loading's transaction code, so the list must contain it.
            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == GetLoadingTrnasactionType(loading)).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_alloc.AllocationId;
            model_detail.SubSerialNo = SerialNo;
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = GetLoadingTrnasactionType(loading);
            model_detail.AllocationType = model_alloc.AllocationType;
            model_detail.TransactionDate = model_alloc.TransactionDate;
            model_detail.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            // The base is ProcessModel.SAR, the sum at risk stored by the most recent
            // PrepareAndInsertTabarru call, not the raw sum covered.
            model_detail.SumCovered = ProcessModel.SAR;
            SetConditionalTransactionDate(model_alloc, ProcessModel, model_detail, command);
            // Filled only in the rating-class branch; for the other branches the narration has
            // nothing between the description and "for".
            string RatingClassDesc = "";
            if (loading.IsRatingClass)
            {
                // Collects product, age, term and policy-year inputs for the RatingService rate
                // lookups below.
                IllustrationCalculationDataModel model_calc = new IllustrationCalculationDataModel();
                model_calc.OrgId = model.OrgId;
                model_calc.RiderCode = Convert.ToInt32(loading.BenefitCode);
                model_calc.MainProductCode = model.MainProductCode;
                model_calc.SubProductCode = model.SubProductCode;
                model_calc.RiderSA = ProcessModel.SumCovered;
                model_calc.Age = ProcessModel.Age;
                model_calc.Gender = model.Gender1;
                model_calc.IssueDate = model.CommDate;
                model_calc.PolicyTerm = model.PolicyTerm;
                model_calc.PaymentTerm = model.PaymentTerm;
                model_calc.SmokerTag = model.SmokerTag;
                model_calc.EntryAge = model.Age1;
                model_calc.PolicyYear = ProcessModel.PolicyYear;

                RatingClassDesc = CommonParamsILASService.GetRatingClassDesc(loading.LoadingCode,command);

                string TermWise = "N";
                // The cache key joins sub-product and benefit code; sub-product 12 with benefit
                // 305 gives "12-305". A pair already in the cache skips the database lookup.
                StringBuilder sb = new StringBuilder(model.SubProductCode.ToString()).Append("-").Append(loading.BenefitCode);

                if (Cache_TermWiseTag.ContainsKey(sb.ToString()))
                    TermWise = Cache_TermWiseTag[sb.ToString()];
                else
                {
                    TermWise = DocHeaderUtilityILAS.GetTermWiseTag(model, Convert.ToInt32(loading.BenefitCode), command);
                    Cache_TermWiseTag.Add(sb.ToString(), TermWise);
                }

                // The rider term is 1 unless the tag is exactly "Y", in which case the full policy
                // term is used.
                model_calc.RiderTerm = 1;
                if (TermWise == "Y")
                    model_calc.RiderTerm = model.PolicyTerm;

                model_calc.RiderCode = loading.BenefitCode.ToInt32();
                model_detail.LoadingValue = RatingService.GetLoadingRate(model_calc, loading);
                
                
                model_detail.PIARate = loading.LoadingPercentTotal;
                // Spreads the annual rate over the process period. For example, 100000 at a rate
                // of 0.0012 with ProcessTypeMonths 12 gives 100000*0.0012/12 = 10, rounded to
                // DECIMALS_NIV places.
                model_detail.PIAAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIARate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);

                // In SA-only mode the rate-based amount is discarded. The loading's own
                // contribution is scaled by AllocationPercent and OfferSpread and divided by the
                // months: 120*1*1/12 = 10.
                if (ProcessModel.IsTabarruCalculationTypeSAOnly)
                {
                    model_detail.PIAAmount = loading.LoadingContribution;
                    model_detail.PIAAmount = RoundingExtensions.Round(model_detail.PIAAmount * ProcessModel.AllocationPercent * ProcessModel.OfferSpread / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);
                }


                // The net rate has its own lookup and is applied to the sum covered, not to the
                // gross amount, so this net amount does not depend on the SA-only adjustment.
                model_detail.PIANetRate = RatingService.GetLoadingRIRate(model_calc, loading);
                model_detail.PIANetAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIANetRate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);
            }
            else if(loading.IsAdditionalLoading)
            {
                model_detail.PIARate = loading.LoadingPercentTotal;
                model_detail.PIAAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIARate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);

                if (ProcessModel.IsTabarruCalculationTypeSAOnly)
                {
                    // The amount here is already monthly, so this SA-only scaling multiplies by
                    // AllocationPercent and OfferSpread without dividing by ProcessTypeMonths
                    // again.
                    model_detail.PIAAmount = RoundingExtensions.Round(model_detail.PIAAmount * ProcessModel.AllocationPercent * ProcessModel.OfferSpread, ProjectGlobalValues.DECIMALS_NIV);
                }

                model_detail.PIANetRate = loading.LoadingPercentRI;
                // The net amount is a percentage of the gross charge: 40 at a LoadingPercentRI of
                // 60 gives 40*60/100 = 24.
                model_detail.PIANetAmount = RoundingExtensions.Round(model_detail.PIAAmount * model_detail.PIANetRate / 100.00F, ProjectGlobalValues.DECIMALS_NIV);
                loading.LoadingPercentTotal = model_detail.PIARate;
            }
            else
            {
                // Any loading that is neither rating-class nor additional goes through the same
                // calculation as an additional loading.
                model_detail.PIARate = loading.LoadingPercentTotal;
                model_detail.PIAAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIARate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);

                if (ProcessModel.IsTabarruCalculationTypeSAOnly)
                {
                    model_detail.PIAAmount = RoundingExtensions.Round(model_detail.PIAAmount * ProcessModel.AllocationPercent * ProcessModel.OfferSpread, ProjectGlobalValues.DECIMALS_NIV);
                }

                model_detail.PIANetRate = loading.LoadingPercentRI;
                model_detail.PIANetAmount = RoundingExtensions.Round(model_detail.PIAAmount * model_detail.PIANetRate / 100.00F, ProjectGlobalValues.DECIMALS_NIV);
                loading.LoadingPercentTotal = model_detail.PIARate;
            }

            // The rate is shown per thousand, so 0.0012 prints as 1.2. AddOrdinal turns the policy
            // year into its ordinal form for the text.
            model_detail.Narration = string.Format("{0} per mili {1} {2} for {3} Year ", model_detail.PIARate * 1000, transType.Description, RatingClassDesc , AddOrdinal(ProcessModel.PolicyYear));
            // The breakup is built from the finished detail, so it must come after every amount
            // above is set.
            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();
            if (transType.IsReTakafulAllowed)
                model_detail.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, model_detail, command);

            model_detail.RiderCode = Convert.ToInt32(loading.BenefitCode);
            model_detail.LoadingType = loading.LoadingType;
            model_detail.LoadingCode = loading.LoadingCode;
            // After this line, LoadingValue holds the loading's own LoadingPercent, replacing the
            // rate looked up in the rating-class branch.
            model_detail.LoadingValue = loading.LoadingPercent;


            model_detail.MemberAge = model_alloc.MemberAge;

            // When DetailFoundRider returns anything but 0, nothing is written and the model is
            // returned with RecordSaved unchanged.
            int foundRider = DetailFoundRider(model, model_detail, command);
            if (0 == foundRider)
            {
                InsertDetail(model, model_detail, ProcessModel.TransTypes, command);
                model_detail.RecordSaved = true;
            }

            return model_detail;
        }

        /// <summary>
        /// Builds the main tabarru line. The base is the sum covered less the previous and current
        /// regular cash values, or the plain sum covered in SA-only mode. The method also stores
        /// that base as ProcessModel.SAR for later loading lines.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertTabarru(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo,
            OracleCommand command)
        {
            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_TABARRU).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_alloc.AllocationId;
            model_detail.SubSerialNo = SerialNo;
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = TRANSACTION_TYPE_TABARRU;
            model_detail.AllocationType = model_alloc.AllocationType;
            model_detail.TransactionDate = model_alloc.TransactionDate;
            model_detail.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            SetConditionalTransactionDate(model_alloc, ProcessModel, model_detail, command);
            // Stores the date picked for this detail on ProcessModel so later steps in the same
            // run can read it.
            ProcessModel.TransactionDateFromDetail = model_detail.TransactionDate;
            model_detail.MemberAge = ProcessModel.Age;
            // The call with the trailing true flag fills PreviousCashValue and the call without it
            // fills CurrentCashValue. Both are stored on ProcessModel and copied onto the detail
            // below.
            ProcessModel.PreviousCashValue = GetCashValue(model, ProcessModel, 0, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command,true);
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, 0, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command);
            model_detail.DueDate = model_alloc.DueDate;
            // Sum at risk, for example 500000 - 20000 - 5000 = 475000.
            model_detail.SumCovered = ProcessModel.SumCovered - ProcessModel.PreviousCashValue - ProcessModel.CurrentCashValue;
            
            // SA-only calculation ignores cash values and charges on the full sum covered.
            if (ProcessModel.IsTabarruCalculationTypeSAOnly)
                model_detail.SumCovered = ProcessModel.SumCovered;

            // When cash values exceed cover, for example 500000 - 480000 - 30000 = -10000, the
            // base becomes 0, so the charge is never a credit.
            if (model_detail.SumCovered < 0) model_detail.SumCovered = 0;
            model_detail.PreviousCashValue = ProcessModel.PreviousCashValue;
            model_detail.CurrentCashValue = ProcessModel.CurrentCashValue;
            model_detail.ContributionPaidAmount = 0;
            model_detail.PIARate = ProcessModel.RiderRate;
            // Monthly charge: 475000 at 0.0012 over 12 months gives 47.5, rounded to DECIMALS_NIV
            // places.
            model_detail.PIAAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIARate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);
            model_detail.Narration = string.Format("{0} per milli {1} for {2} Year ", model_detail.PIARate * 1000, transType.DeductionTypeDesc, AddOrdinal(ProcessModel.PolicyYear));
            model_detail.PIANetRate = ProcessModel.NetRate;
            model_detail.PIANetAmount = RoundingExtensions.Round(model_detail.SumCovered * model_detail.PIANetRate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);
            // Loading lines built afterwards use this value as their sum covered, including any 0
            // set by the clamp above.
            ProcessModel.SAR = model_detail.SumCovered;
            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();
            if (transType.IsReTakafulAllowed)
                model_detail.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, model_detail, command);

            // The line is written only when DetailFound reports no existing match; otherwise it is
            // returned unsaved.
            int found = DetailFound(model, model_detail, command);
            if (0==found)
            {
                InsertDetail(model, model_detail, ProcessModel.TransTypes, command);
                model_detail.RecordSaved = true;
            }

            return model_detail;
        }
        #endregion

        #region IMC
        /// <summary>
        /// Charges IMC on the ad hoc contribution cash value. The line takes its sub serial number
        /// from the database and its date from ProcessModel.RegularIMCTransactionDate.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertIMCAdhoc(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_adhoc, OracleCommand command)
        {
            // The previous ad hoc cash value is fetched into PreviousCashValueAdhoc, which the
            // charge base below reads.
            ProcessModel.PreviousCashValueAdhoc = GetCashValue(model, ProcessModel, 0, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, 0, command);
            // The current ad hoc value is scoped to this allocation's id and month, while the
            // previous value is fetched with id 0 and month 0.
            ProcessModel.CurrentCashValueAdhoc = GetCashValue(model, ProcessModel, model_adhoc.AllocationId, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel.MonthNo, command);

            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_IMC).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_adhoc.AllocationId;
            // The sub serial comes from GetMaxSubSerialNo for this allocation instead of being
            // passed in by the caller.
            model_detail.SubSerialNo = GetMaxSubSerialNo(model, model_detail.AllocationId, command);
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = TRANSACTION_TYPE_IMC;
            model_detail.AllocationType = model_adhoc.AllocationType;
            // SetConditionalTransactionDate is not applied here; the date always comes from
            // ProcessModel.
            model_detail.TransactionDate = ProcessModel.RegularIMCTransactionDate;
            model_detail.SumCovered = ProcessModel.PreviousCashValueAdhoc + ProcessModel.CurrentCashValueAdhoc;
            model_detail.PreviousCashValue = ProcessModel.PreviousCashValueAdhoc;
            model_detail.CurrentCashValue = ProcessModel.CurrentCashValueAdhoc;
            model_detail.ContributionPaidAmount = 0;
            model_detail.PIARate = ProcessModel.IMCRateTopUp;
            // For example, 60000 at IMCRateTopUp 0.015 over 12 months gives 75.
            model_detail.PIAAmount = model_detail.SumCovered * model_detail.PIARate / ProcessModel.ProcessTypeMonths;

            // A negative base or a reinstatement-after-process alteration sets the charge to 0,
            // but the line is still built and may be inserted.
            if (model_detail.SumCovered < 0 || IsAlterationTypeReInstatementAfterProcess)
                model_detail.PIAAmount = 0;

            // The rate is shown as a percentage with two decimals: 0.015 prints as 1.5.
            model_detail.Narration = string.Format("{0}% {1} for {2} Year ", RoundingExtensions.Round(Convert.ToDouble(model_detail.PIARate) * 100.00, 2), transType.DeductionTypeDesc, AddOrdinal(ProcessModel.PolicyYear));
            model_detail.MemberAge = ProcessModel.Age;
            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();

            int found = DetailFound(model, model_detail, command);
            if (0==found)
                InsertDetail(model, model_detail, ProcessModel.TransTypes, command);

            return model_detail;
        }

        /// <summary>
        /// Charges IMC on the regular contribution cash value for this allocation and saves the
        /// line unless DetailFound reports a match.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertIMC(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            ProcessModel.PreviousCashValue = GetCashValue(model, ProcessModel, 0, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command, true);
            // The current value is restricted to this allocation's id; the previous value uses id
            // 0 and the true flag.
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, model_alloc.AllocationId, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command);

            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_IMC).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_alloc.AllocationId;
            model_detail.SubSerialNo = SerialNo;
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = TRANSACTION_TYPE_IMC;
            model_detail.AllocationType = model_alloc.AllocationType;
            model_detail.TransactionDate = model_alloc.TransactionDate;
            model_detail.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            SetConditionalTransactionDate(model_alloc, ProcessModel, model_detail, command);
            ProcessModel.TransactionDateFromDetail = model_detail.TransactionDate;
            model_detail.MemberAge = ProcessModel.Age;
            model_detail.DueDate = model_alloc.DueDate;
            model_detail.SumCovered = ProcessModel.PreviousCashValue + ProcessModel.CurrentCashValue;
            model_detail.PreviousCashValue = ProcessModel.PreviousCashValue;
            model_detail.CurrentCashValue = ProcessModel.CurrentCashValue;
            model_detail.ContributionPaidAmount = 0;
            model_detail.PIARate = ProcessModel.IMCRate;
            // For example, 80000 at an IMCRate of 0.0125 over 12 months gives 83.33, depending on
            // DECIMALS_NIV.
            model_detail.PIAAmount = RoundingExtensions.Round(model_detail.SumCovered * ProcessModel.IMCRate / ProcessModel.ProcessTypeMonths, ProjectGlobalValues.DECIMALS_NIV);

            // Gross and net amounts are both zeroed, but the detail is still passed to the breakup
            // and may be inserted.
            if (model_detail.SumCovered < 0 || IsAlterationTypeReInstatementAfterProcess)
            {
                model_detail.PIAAmount = 0;
                model_detail.PIANetAmount = 0;

            }
                

            model_detail.Narration = string.Format("{0}% {1} for {2} Year ", RoundingExtensions.Round(Convert.ToDouble(model_detail.PIARate) * 100.00, 2), transType.DeductionTypeDesc, AddOrdinal(ProcessModel.PolicyYear));
            // This replaces the ProcessModel.Age set earlier, so the saved member age comes from
            // the header.
            model_detail.MemberAge = model_alloc.MemberAge;
            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();

            int found = DetailFound(model, model_detail, command);
            if (0== found)
            {
                InsertDetail(model, model_detail, ProcessModel.TransTypes, command);
                model_detail.RecordSaved = true;
            }

            return model_detail;
        }
        #endregion
        #region Special
        /// <summary>
        /// Builds a unit movement of the given transaction type whose amount is the requested
        /// surrender amount at rate 1. There is no duplicate check: every call ends in
        /// InsertDetail. A regular surrender also changes the document status.
        /// </summary>
        public AllocationDetailDataModel InsertUnitAllocationSpecial(int TransactionType, DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo,
            OracleCommand command)
        {
            // Only the current cash value is refreshed. PreviousCashValue is whatever an earlier
            // call left on ProcessModel, and it is added into the base below.
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, 0, model_alloc.AllocationType, 0, command);

            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_alloc.AllocationId;
            model_detail.SubSerialNo = SerialNo;
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = TransactionType;
            model_detail.AllocationType = model_alloc.AllocationType;
            model_detail.TransactionDate = model_alloc.TransactionDate;
            model_detail.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            model_detail.SumCovered = ProcessModel.PreviousCashValue + ProcessModel.CurrentCashValue;
            model_detail.PreviousCashValue = ProcessModel.PreviousCashValue;
            model_detail.CurrentCashValue = ProcessModel.CurrentCashValue;
            model_detail.PIARate = 1;
            

            // Ad hoc allocations take SurrenderAmountAdhoc and all other allocation types take
            // SurrenderAmount.
            if(model_alloc.AllocationType== ALLOCATION_TYPE_ADHOC_CONTRIBUTION)
            {
                model_detail.ContributionPaidAmount = ProcessModel.SurrenderAmountAdhoc;
                model_detail.PIAAmount = ProcessModel.SurrenderAmountAdhoc;
            }
            else
            {
                model_detail.ContributionPaidAmount = ProcessModel.SurrenderAmount;
                model_detail.PIAAmount = ProcessModel.SurrenderAmount;
            }


            model_detail.CommissionUnitProcessId = ProcessModel.CommissionUnitProcessId;
            model_detail.ErrorIfPriceNotFound = model_alloc.ErrorIfPriceNotFound;
            model_detail.SourceRefNo = SourceRefNo;

            // The paid amount is kept only for the listed surrender, fund switch charge, unit
            // adjustment and lapse types; every other type gets 0.
            if (TransactionType != TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER && TransactionType != TRANSACTION_TYPE_SURRENDER && TransactionType != TRANSACTION_TYPE_ADHOC_FULL_SURRENDER
                && TransactionType != TRANSACTION_TYPE_FUND_SWITCH_CHARGES && TransactionType != TRANSACTION_TYPE_UNIT_ADJUSTMENT && TransactionType != TRANSACTION_TYPE_LAPSE)
                model_detail.ContributionPaidAmount = 0;

            if (TransactionType == TRANSACTION_TYPE_SURPLUS)
                model_detail.ContributionPaidAmount = 0;

            // For a partial surrender, a base of 0 or less, or one smaller in size than the
            // amount, throws CustomException. For example, a base of 800 against 1000 throws, and
            // nothing is inserted because insertion comes later.
            if (TransactionType == TRANSACTION_TYPE_REGULAR_PARTIAL_SURRENDER && (model_detail.SumCovered <= 0 || Math.Abs(model_detail.SumCovered) < Math.Abs(model_detail.PIAAmount)))
            {

                model_detail.PIAAmount = 0;
                model_detail.PIANetAmount = 0;

                throw new CustomException("Cash value is Insufficient for this surrender amount)");
            }

            // Reinstatement and PMD release lines carry neither a base nor a paid amount.
            if (TransactionType == TRANSACTION_TYPE_REINSTATEMENT || TransactionType == TRANSACTION_TYPE_PMD_RELEASE)
            {
                model_detail.SumCovered = 0;
                model_detail.ContributionPaidAmount = 0;
            }

            model_detail.Narration = transType.DeductionTypeDesc + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";

            // During a unit adjustment alteration the narration is replaced by the adjustment kind
            // ("U" gives units, any other value gives amount) followed by the request's process
            // comments.
            if(IsAlterationTypeUnitAdjustment)
            {
                model_detail.Narration = "Adjustment Type Amount - ";

                if (UnitAdjustmentRequestObj.ADJUSTMENT_TYPE == "U")
                    model_detail.Narration = "Adjustment Type Units - ";

                model_detail.Narration = model_detail.Narration+" "+UnitAdjustmentRequestObj.PROCESS_COMMENTS;
            }
            model_detail.MemberAge = model_alloc.MemberAge;

            // A lapse charge becomes a single charge row: the lapsed amount times
            // YearWiseLapseRate, rounded by Math.Round to a whole number, so 10000 at 0.05 gives
            // 500. The gross and net amounts are then zeroed, so the charge is carried only in
            // ChargesDetails.
            if (TransactionType == TRANSACTION_TYPE_OTHER_CHARGES_LAPSE)
            {
                List<AllocationDetailChargesDataModel> temp = new List<AllocationDetailChargesDataModel>();
                AllocationDetailChargesDataModel temp_char = new AllocationDetailChargesDataModel();
                temp_char.AllocationId = model_detail.AllocationId;
                temp_char.SubSerialNo = model_detail.SubSerialNo;
                temp_char.MonthNo = ProcessModel.MonthNo;
                temp_char.TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_LAPSE;
                temp_char.AllocationType = model_alloc.AllocationType;
                temp_char.TransactionDate = model_alloc.TransactionDate;
                temp_char.Rate = ProcessModel.YearWiseLapseRate;
                temp_char.Amount = Math.Round(GetLapsedAmount(model, model_alloc.AllocationType, command) * ProcessModel.YearWiseLapseRate);
                temp_char.ChargeNature = "C";
                temp.Add(temp_char);

                model_detail.ChargesDetails = temp.ToArray();

                model_detail.PIAAmount = 0;
                model_detail.PIANetAmount = 0;
            }


            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();

            InsertDetail(model, model_detail, ProcessModel.TransTypes, command);

            // Runs only after the detail is inserted, and only for a full surrender of a regular
            // contribution allocation.
            if (TransactionType == TRANSACTION_TYPE_SURRENDER && model_alloc.AllocationType == ALLOCATION_TYPE_REGULAR_CONTRIBUTION)
                DocHeaderUtilityILAS.ChangeDocStatusFromMonthlyProcess(model, ProjectGlobalValues.DOC_STATUS_SURRENDER, ProcessModel, command);

            return model_detail;
        }

        /// <summary>
        /// The ad hoc surrender variant. The base joins PreviousCashValueAdhoc with the freshly
        /// fetched CurrentCashValue, and the amount is SurrenderAmountAdhoc at rate 1. It inserts
        /// on every call, with no duplicate check and no document status change.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertSurrenderAdhoc(int TransactionType, DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo,
            OracleCommand command)
        {
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, 0, model_alloc.AllocationType, 0, command);

            AllocationTransactionTypeDataModel transType = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            AllocationDetailDataModel model_detail = new AllocationDetailDataModel();
            model_detail.AllocationId = model_alloc.AllocationId;
            model_detail.SubSerialNo = SerialNo;
            model_detail.MonthNo = ProcessModel.MonthNo;
            model_detail.TransactionType = TransactionType;
            model_detail.AllocationType = model_alloc.AllocationType;
            model_detail.TransactionDate = model_alloc.TransactionDate;

            model_detail.SumCovered = ProcessModel.PreviousCashValueAdhoc + ProcessModel.CurrentCashValue;
            model_detail.PreviousCashValue = ProcessModel.PreviousCashValueAdhoc;
            model_detail.CurrentCashValue = ProcessModel.CurrentCashValue;
            model_detail.ContributionPaidAmount = ProcessModel.SurrenderAmountAdhoc;
            model_detail.PIARate = 1;
            model_detail.PIAAmount = ProcessModel.SurrenderAmountAdhoc;
            model_detail.CommissionUnitProcessId = ProcessModel.CommissionUnitProcessId;
            model_detail.ErrorIfPriceNotFound = model_alloc.ErrorIfPriceNotFound;
            model_detail.SourceRefNo = SourceRefNo;

            // The paid amount is kept only for surrender and ad hoc full surrender; every other
            // type gets 0.
            if (TransactionType != TRANSACTION_TYPE_SURRENDER && TransactionType != TRANSACTION_TYPE_ADHOC_FULL_SURRENDER )
                model_detail.ContributionPaidAmount = 0;

            if (TransactionType == TRANSACTION_TYPE_LAPSE)
                model_detail.ContributionPaidAmount = 0;

            // Reinstatement and PMD release clear both the base and the paid amount, as in
            // InsertUnitAllocationSpecial.
            if (TransactionType == TRANSACTION_TYPE_REINSTATEMENT || TransactionType == TRANSACTION_TYPE_PMD_RELEASE)
            {
                model_detail.SumCovered = 0;
                model_detail.ContributionPaidAmount = 0;
            }

            model_detail.Narration = transType.DeductionTypeDesc + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";
            model_detail.MemberAge = model_alloc.MemberAge;
            model_detail.FundBreakUpDetails = GetFundBreakUp(model, transType, ProcessModel.OfferSpread, model_detail, ProcessModel, command).ToArray();

            InsertDetail(model, model_detail, ProcessModel.TransTypes, command);

            return model_detail;
        }

        /// <summary>
        /// Checks that each fund returned by GetFunds has a non-negative unit balance for the
        /// allocation type. It throws on the first fund whose balance is below zero; funds with no
        /// rows pass.
        /// </summary>
        public void ValidateSurrender(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command)
        {
            var funds = DocHeaderUtilityILAS.GetFunds(model, command, false, true);
            foreach (var fund in funds)
            {
                // Sums units per fund, with NVL treating null units as 0, and rounds to
                // DECIMALS_UNIT places. It excludes rows whose REVERSAL_TAG is not 'N' (null
                // counts as 'N') and rows that carry a reversal sub serial.
                StringBuilder sb = new StringBuilder("SELECT round(sum(").Append(DBSyntax.NVL).Append
                    ("(NO_OF_UNITS,0)),").Append(ProjectGlobalValues.DECIMALS_UNIT.ToString()).Append(") NO_OF_UNITS,FUND_CODE ");
                sb.Append(" FROM IL_DOC_ALLOC_DTL_BREAKUP_T ").Append(DB.GetWhereFromParam
                    (model.GetWhereParams)).Append(" and ALLOCATION_TYPE='").Append(AllocationType.ToString()).Append("'  ");
                sb.Append(" and ").Append(DBSyntax.NVL).Append("(REVERSAL_TAG, 'N')='N'  and SUB_SERIAL_NO_REV is null and FUND_CODE='").Append(fund.FundCode.ToString()).Append
        ("'  group by FUND_CODE ");

                // The model's where values go in as parameters, while the allocation type and fund
                // code are written into the SQL text.
                var data = DB.ExecuteQuery(sb.ToString(), model.GetWhereParams, command);
                foreach (DataRow dr in data.Rows)
                {
                    double units = Convert.ToDouble(dr["NO_OF_UNITS"].ToString());
                    // Only a negative balance stops the surrender; a balance of exactly 0 passes.
                    if (units < 0)
                    {
                        throw new CustomException("Not Enough Units for Surrender");
                    }
                }
            }
        }

        #endregion
    }

}
