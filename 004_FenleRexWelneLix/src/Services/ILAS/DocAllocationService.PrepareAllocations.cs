/*
 * Builds and inserts the allocation records for one policy installment month, using the Oracle
 * command passed in for every database call. PrepareAndInsertAllocations is the entry point. It
 * picks and orders the allowed transaction types, refreshes the month-wise rates and age on the
 * process model, and creates the regular contribution header. For each type it then calls a
 * type-specific preparer, which inserts one detail row and advances a shared sub-serial number.
 * PrepareAndInsertContribution builds the premium detail with its wakala charge and, when rider
 * allocation is off, rider and loading charge rows. Ad hoc headers for IMC and top-up follow. The
 * process model is changed at each step and read by later calls, so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.ILAS;
using static FenleRex.WelneLix.CalvoVio.ProjectGlobalValues;
using FenleRex.WelneLix.CalvoVio;
using System.Net.Http;
using System.Net.Http.Headers;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Builds the detail for the premium transaction type and inserts it only when DetailFound
        /// returns 0; otherwise the built detail is returned with RecordSaved left false, so
        /// callers must test RecordSaved before using it as saved. Every charge row built here
        /// reuses the same SerialNo as the detail.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertContribution(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel,
        AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            var TransactionType = TRANSACTION_TYPE_PREMIUM;
            // First() throws InvalidOperationException when no transaction type with the premium
            // code is present in ProcessModel.TransTypes.
            var TransType = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            var model_alloc_detail = new AllocationDetailDataModel();
            model_alloc_detail.AllocationId = model_alloc.AllocationId;
            model_alloc_detail.SubSerialNo = SerialNo;
            model_alloc_detail.MonthNo = ProcessModel.MonthNo;
            model_alloc_detail.TransactionType = TransactionType;
            model_alloc_detail.AllocationType = model_alloc.AllocationType;
            model_alloc_detail.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            // Nothing else in this method assigns model_alloc_detail.TransactionDate, yet the
            // rider lookup and the rider and loading charge rows below read it, so this call has
            // to stay before them.
            SetConditionalTransactionDate(model_alloc, ProcessModel, model_alloc_detail, command);
            model_alloc_detail.DueDate = model_alloc.DueDate;
            model_alloc_detail.SumCovered = ProcessModel.SumCovered;
            model_alloc_detail.ContributionPaidAmount = model_alloc.Amount;
            model_alloc_detail.PIARate = ProcessModel.AllocationPercent;
            // The allocated part is the paid amount times the allocation rate, rounded to
            // DECIMALS_NIV places; e.g. 10000 paid at 0.95 gives 9500, leaving 500 for the wakala
            // charge below.
            model_alloc_detail.PIAAmount = RoundingExtensions.Round(model_alloc_detail.ContributionPaidAmount * model_alloc_detail.PIARate, ProjectGlobalValues.DECIMALS_NIV);
            model_alloc_detail.PIANetRate = ProcessModel.NetRate;
            // Not rounded; the yearly net cost is spread over ProcessTypeMonths, e.g. SumCovered
            // 1,200,000 at net rate 0.002 gives 2400, and divided by 12 months gives 200.
            model_alloc_detail.PIANetAmount = (model_alloc_detail.SumCovered * model_alloc_detail.PIANetRate) / ProcessModel.ProcessTypeMonths;
            // The rate is shown as a percentage, so 0.95 prints as 95, followed by the type
            // description and the AddOrdinal text of the policy year; the trailing space is part
            // of the stored narration.
            model_alloc_detail.Narration =
            $"{model_alloc_detail.PIARate * 100}% {TransType.Description} for {AddOrdinal(ProcessModel.PolicyYear)} Year ";
            // Called only after the amounts and rates are set, because the detail itself is passed
            // in for the fund split.
            model_alloc_detail.FundBreakUpDetails = GetFundBreakUp(model, TransType, ProcessModel.OfferSpread, model_alloc_detail, ProcessModel, command).ToArray();
            model_alloc_detail.MemberAge = ProcessModel.Age;
            if (TransType.IsReTakafulAllowed)
                model_alloc_detail.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, model_alloc_detail, command);
            // The first charge row is the complement of the allocation: rate 1 - PIARate and
            // amount paid minus the rounded PIAAmount, so the allocated amount and this charge
            // always add up to the paid amount exactly.
            var model_alloc_charges = new List<AllocationDetailChargesDataModel>();
            var model_alloc_charges_detail = new AllocationDetailChargesDataModel();
            model_alloc_charges_detail.AllocationId = model_alloc_detail.AllocationId;
            model_alloc_charges_detail.SubSerialNo = model_alloc_detail.SubSerialNo;
            model_alloc_charges_detail.MonthNo = ProcessModel.MonthNo;
            model_alloc_charges_detail.TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_WAKALA;
            model_alloc_charges_detail.AllocationType = model_alloc.AllocationType;
            model_alloc_charges_detail.TransactionDate = model_alloc.TransactionDate;
            model_alloc_charges_detail.Rate = 1 - model_alloc_detail.PIARate;
            model_alloc_charges_detail.Amount = model_alloc_detail.ContributionPaidAmount - model_alloc_detail.PIAAmount;
            model_alloc_charges_detail.ChargeNature = "C";
            model_alloc_charges.Add(model_alloc_charges_detail);
            // When rider allocation is enabled, riders get their own detail rows in
            // PrepareAndInsertAllocations instead; here they are attached only as charge rows of
            // nature "R", each followed by its loadings as rows of nature "L". Unlike that other
            // rider loop, rider.Chargable is not tested here.
            if (!ProcessModel.IsRiderAllocationEnabled)
            {
                var Riders = GetRidersEffectiveFrom(model, model_alloc_detail.TransactionDate, command);

                foreach (var rider in Riders)
                {
                    if (rider.IsDecisionDeclinedOrCancelled)
                    {
                        continue;
                    }
                    if (rider.IsRider == true)
                    {
                        // First() throws if the rider charge transaction type is missing from
                        // TransTypes, but only once a rider reaches this point.
                        var RiderTransType = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_OTHER_CHARGES_RIDER).First();
                        var model_alloc_charges_detail_rider = new AllocationDetailChargesDataModel();
                        model_alloc_charges_detail_rider.AllocationId = model_alloc_detail.AllocationId;
                        model_alloc_charges_detail_rider.SubSerialNo = model_alloc_detail.SubSerialNo;
                        model_alloc_charges_detail_rider.MonthNo = ProcessModel.MonthNo;
                        model_alloc_charges_detail_rider.TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_RIDER;
                        model_alloc_charges_detail_rider.AllocationType = model_alloc.AllocationType;
                        model_alloc_charges_detail_rider.TransactionDate = model_alloc_detail.TransactionDate;
                        model_alloc_charges_detail_rider.Rate = rider.RiderRate;
                        model_alloc_charges_detail_rider.Amount = rider.RiderContributionModal;
                        model_alloc_charges_detail_rider.ChargeNature = "R";
                        model_alloc_charges_detail_rider.RiderCode = rider.RiderCode;
                        model_alloc_charges_detail_rider.RiderDetails = rider;
                        model_alloc_charges_detail_rider.SumCovered = rider.RiderSA;
                        model_alloc_charges_detail_rider.PIANetRate = rider.RiderNetRate;
                        model_alloc_charges_detail_rider.PIANetAmount = rider.RiderNetContributionModal;
                        // The retakaful split is computed before the zero-rate rule below, so it
                        // sees the rider's original modal contribution.
                        if (RiderTransType.IsReTakafulAllowed)
                            model_alloc_charges_detail_rider.ReTakafulDetails = GetReTakafulBreakUpForCharges(model, ProcessModel.TreatyInfo, model_alloc_charges_detail_rider, command);
                        // A zero rider rate forces the charge amount to zero even when
                        // RiderContributionModal is not zero.
                        if (model_alloc_charges_detail_rider.Rate == 0)
                            model_alloc_charges_detail_rider.Amount = 0;
                        model_alloc_charges.Add(model_alloc_charges_detail_rider);

                        // Each loading whose benefit code, converted to int, equals this rider's
                        // code becomes a separate charge row; several loadings on one rider give
                        // several rows.
                        foreach (var l in model.Loadings)
                        {
                            if (Convert.ToInt32(l.BenefitCode) == rider.RiderCode)
                            {
                                var model_alloc_charges_detail_loading = new AllocationDetailChargesDataModel();
                                model_alloc_charges_detail_loading.AllocationId = model_alloc_detail.AllocationId;
                                model_alloc_charges_detail_loading.SubSerialNo = model_alloc_detail.SubSerialNo;
                                model_alloc_charges_detail_loading.MonthNo = ProcessModel.MonthNo;
                                model_alloc_charges_detail_loading.TransactionType = GetLoadingTrnasactionType(l);
                                model_alloc_charges_detail_loading.AllocationType = model_alloc.AllocationType;
                                model_alloc_charges_detail_loading.TransactionDate = model_alloc_detail.TransactionDate;
                                // The rate depends on the loading kind. A rating-class loading
                                // uses LoadingPercent. An additional loading uses LoadingCode as
                                // the rate itself. Any other loading divides LoadingCode by 1000,
                                // e.g. a code of "5" gives a rate of 0.005.
                                if (l.IsRatingClass)
                                {
                                    model_alloc_charges_detail_loading.Rate = l.LoadingPercent;
                                    model_alloc_charges_detail_loading.Amount = l.LoadingContributionModal;
                                    model_alloc_charges_detail_loading.PIANetRate = l.LoadingPercentRI;
                                    model_alloc_charges_detail_loading.PIANetAmount = l.LoadingNetContributionModal;
                                }
                                else if (l.IsAdditionalLoading)
                                {
                                    model_alloc_charges_detail_loading.Rate = Convert.ToDouble(l.LoadingCode);
                                    model_alloc_charges_detail_loading.PIANetRate = l.LoadingPercentRI;
                                    model_alloc_charges_detail_loading.Amount = l.LoadingContributionModal;
                                    model_alloc_charges_detail_loading.PIANetAmount = l.LoadingNetContributionModal;

                                }
                                else
                                {
                                    model_alloc_charges_detail_loading.Rate = Convert.ToDouble(l.LoadingCode) / 1000;
                                    model_alloc_charges_detail_loading.PIANetRate = l.LoadingPercentRI;
                                    model_alloc_charges_detail_loading.Amount = l.LoadingContributionModal;
                                    model_alloc_charges_detail_loading.PIANetAmount = l.LoadingNetContributionModal;
                                }
                                model_alloc_charges_detail_loading.ChargeNature = "L";
                                model_alloc_charges_detail_loading.RiderCode = rider.RiderCode;
                                model_alloc_charges_detail_loading.SumCovered = rider.RiderSA;
                                // Uses the rider transaction type's retakaful flag, not a
                                // loading-specific type.
                                if (RiderTransType.IsReTakafulAllowed)
                                    model_alloc_charges_detail_loading.ReTakafulDetails = GetReTakafulBreakUpForCharges(model, ProcessModel.TreatyInfo, model_alloc_charges_detail_loading, command);
                                // Same rule as for riders: a zero rate zeroes the amount, applied
                                // after the retakaful split.
                                if (model_alloc_charges_detail_loading.Rate == 0)
                                    model_alloc_charges_detail_loading.Amount = 0;
                                model_alloc_charges.Add(model_alloc_charges_detail_loading);
                            }
                        }
                    }
                }
            }
            // Charges are attached before the existence check and insert, so InsertDetail receives
            // the complete set.
            model_alloc_detail.ChargesDetails = model_alloc_charges.ToArray();
            // A detail that already exists is not inserted again, which keeps a rerun for the same
            // month from duplicating rows.
            var Found = DetailFound(model, model_alloc_detail, command);
            if (Found == 0)
            {
                InsertDetail(model, model_alloc_detail, ProcessModel.TransTypes, command);
                model_alloc_detail.RecordSaved = true;
            }
            return model_alloc_detail;
        }
        /// <summary>
        /// Only the IMC, fees, tabarru and premium codes pass; every other code is excluded from
        /// allocation processing.
        /// </summary>
        public bool IsAllowedTransType(AllocationTransactionTypeDataModel TransType)
        {
            if (TransType.Code == TRANSACTION_TYPE_IMC || TransType.Code == TRANSACTION_TYPE_FEES
              || TransType.Code == TRANSACTION_TYPE_TABARRU
              || TransType.Code == TRANSACTION_TYPE_PREMIUM)
                return true;

            else
                return false;
        }
        /// <summary>
        /// Filters to the allowed codes and sorts by DisplayOrder; OrderBy is stable, so ties keep
        /// their order in TransTypes. This order decides when the lapse flag set in the premium
        /// branch takes effect, since only types handled after premium see it.
        /// </summary>
        public List<AllocationTransactionTypeDataModel> GetSortedTransTypes(AllocationProcessDataModel ProcessModel)
        {
            List<AllocationTransactionTypeDataModel> TransTypes = new List<AllocationTransactionTypeDataModel>();
            foreach (var TransType in ProcessModel.TransTypes)
            {
                if (IsAllowedTransType(TransType))
                    TransTypes.Add(TransType);
            }
            var sortedTransTypes = TransTypes.OrderBy(x => x.DisplayOrder).ToList();

            return sortedTransTypes;
        }
        /// <summary>
        /// Refreshes the process model for the current MonthNo and returns the possibly reloaded
        /// document header, which callers must use in place of the one they passed.
        /// </summary>
        public DocumentHeaderModelILAS SetMonthWiseValuesForProcessModel(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, OracleCommand command)
        {
            // A header without CommDate is reloaded in full before use.
            if (string.IsNullOrEmpty(model.CommDate))
                model = DocHeaderUtilityILAS.GetDocObj(model.ReferenceKey, model.RecordType, model.DocType, command);
            model = model.GetDocOnIssueCountOne(command, ProcessModel.DueDate);
            // These dates are cleared so values from a previous month do not carry over; the IMC
            // branch sets RegularIMCTransactionDate again when an IMC detail is saved.
            ProcessModel.RegularIMCTransactionDate = null;
            ProcessModel.TransactionDateFromDetail = null;
            ProcessModel.IssueDate = model.CommDate;
            // Policy year is MonthNo / 12 rounded up: months 1 to 12 give 1, month 13 gives 2,
            // month 24 gives 2, month 25 gives 3.
            double policyYear = Convert.ToDouble(ProcessModel.MonthNo) / 12;
            ProcessModel.PolicyYear = (int)Math.Ceiling(policyYear);
            ProcessModel.AdminIndexation = GetAdminIndexation(model, ProcessModel, command);
            ProcessModel.AdminCharges = GetAdminCharges(model, ProcessModel, command);
            ProcessModel.AllocationPercent = GetAllocationPercentage(model, ProcessModel, command);
            ProcessModel.IMCRate = GetIMCRate(model, ProcessModel, command);
            ProcessModel.IMCRateTopUp = GetIMCRateTopUp(model, ProcessModel, command);
            // Age is computed from CommDate in month 1, on surrender, or when it is still 0;
            // otherwise the value carried on the process model is kept.
            if (ProcessModel.MonthNo == 1 || ProcessModel.Surrender || ProcessModel.Age == 0)
            {
                ProcessModel.Age = GetAge(model, model.CommDate);
            }
            // Age increases by one at months 13, 25, 37 and so on. If Age was 0 at month 13, it is
            // first computed from CommDate above and then incremented here.
            if (ProcessModel.MonthNo > 1 && (ProcessModel.MonthNo - 1) % 12 == 0)
            {
                ProcessModel.Age = ProcessModel.Age + 1;
            }
            // These rate lookups run after PolicyYear and Age are updated, so any of them that
            // reads those values gets this month's figures.
            ProcessModel.RiderRate = GetRiderRateForMainPlan(model, ProcessModel, command); //basic benefit rate
            ProcessModel.NetRate = GetRiderNetRate(model, ProcessModel, command);
            ProcessModel.YearWiseLapseRate = GetYearWiseLapseRate(model, ProcessModel, command);
            return model;
        }
        /// <summary>
        /// Entry point for one installment and month. It creates the regular contribution header
        /// and its details unless this is a top-up request, then handles the ad hoc header, the ad
        /// hoc IMC and any top-up. It returns the headers built, in that order.
        /// </summary>
        public List<AllocationHeaderDataModel> PrepareAndInsertAllocations(DocumentHeaderModelILAS model,
            AllocationProcessDataModel ProcessModel, DocInstallmentDataModel installment, OracleCommand command)
        {
            // Sorting reads only ProcessModel.TransTypes, so it can run before the month-wise
            // refresh.
            var SortedTransTypes = GetSortedTransTypes(ProcessModel);
            // The refreshed header replaces model for every later call in this method.
            model = SetMonthWiseValuesForProcessModel(model, ProcessModel, command);
            List<AllocationHeaderDataModel> model_allocs = new List<AllocationHeaderDataModel>();
            // Captured before anything else changes the process model; it blocks the premium
            // branch for an installment that already exists.
            var ExistingInstallment = ProcessModel.Existing;

            ProcessModel.InstallmentNo = installment.SERIAL_NO;
            ProcessModel.PremiumCharged = false;

            var transactionDate = ConversionExtensions.ToDateTime(ProcessModel.MonthAllocationDate, DateFormats.DD_MM_YYYY).Value;
            var installmentDueDate = ConversionExtensions.ToDateTime(installment.DUE_DATE, DateFormats.DD_MM_YYYY).Value;
            // The requested date defaults to the installment due date; a reinstatement after
            // processing overrides it with the alteration effective date.
            if (String.IsNullOrEmpty(ProcessModel.TransactionDateRequested))
                ProcessModel.TransactionDateRequested = installment.DUE_DATE;

            if (IsAlterationTypeReInstatementAfterProcess)
            {
                ProcessModel.TransactionDateRequested = AlterationEffectiveDate;
            }

            var IsIMCFound = false;
            var IsTabarruFound = false;
            // The whole regular contribution block is skipped for top-up requests; only the ad hoc
            // and top-up steps after it run.
            if (FromTopUpRequest == false)
            {
                if (FromPMDPosting)
                {
                    // For PMD posting on a policy that commenced before the posting date, the
                    // transaction date moves to the posting date and the requested date becomes
                    // the commencement date, which can set the lapse flag below.
                    if (ConversionExtensions.ToDateTime(model.CommDate, DateFormats.DD_MM_YYYY).Value.Date
                      < ConversionExtensions.ToDateTime(PostingDatePMD, DateFormats.DD_MM_YYYY).Value.Date)
                    {
                        ProcessModel.TransactionDate = PostingDatePMD;
                        ProcessModel.TransactionDateRequested = model.CommDate;
                    }
                }
                var model_alloc = PrepareAndInsertHeader(model, ProcessModel, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, installment.GROSS_CONTRIBUTION, command);
                var model_allocDetails = new List<AllocationDetailDataModel>();
                // SubSerialNo continues from the header's current maximum and is advanced after
                // each preparer call, even when no record was saved, so skipped inserts still use
                // up a number.
                var SubSerialNo = GetMaxSubSerialNo(model, model_alloc.AllocationId, command);
                foreach (var TransType in SortedTransTypes)
                {
                    // A status listed in TransTypeStatusMapping allows only the codes mapped to
                    // it; a status not in the mapping allows every code.
                    var TransTypeIn = ProcessModel.TransTypeStatusMapping.ContainsKey(model.DocStatus) ? ProcessModel.TransTypeStatusMapping[model.DocStatus].Contains(TransType.Code) : true;
                    var transType = ProcessModel.TransTypes.FindAll(f => f.Code == TransType.Code).First();
                    if (transType.IsActive == false)
                        continue;
                    // Term-based products skip types whose TermWiseTag is "N".
                    if (ProcessModel.IsProductTermBased && transType.TermWiseTag == "N")
                    {
                        continue;
                    }
                    if (!TransTypeIn)
                    {
                        continue;
                    }

                    // Recomputed for each type because the premium branch lowers
                    // TotalSuspenseAmount once it allocates.
                    var SufficientSuspenseAmount = ProcessModel.TotalSuspenseAmount >= model.TotalDueSuspenseAmount(installment);
                    // The premium is charged only when suspense covers the total due, the
                    // installment did not already exist, its due date is on or before the month
                    // allocation date, and it is not yet posted. Otherwise no branch matches the
                    // premium code and nothing is done for it.
                    if (TransType.Code == TRANSACTION_TYPE_PREMIUM && SufficientSuspenseAmount
                     && ExistingInstallment == false
                     && installmentDueDate <= transactionDate
                     && !installment.IsPosted)
                    {
                        // Set before the insert, so commissions below are processed even when the
                        // contribution detail already existed and was not saved again.
                        ProcessModel.PremiumCharged = true;
                        var AllocationDetail = PrepareAndInsertContribution(model, ProcessModel, model_alloc, SubSerialNo, command);
                        if (AllocationDetail.RecordSaved)
                        {
                            // The header is in lapse when either the process model's transaction
                            // date or the requested date falls after the installment due date;
                            // e.g. due 01-03 with a transaction on 05-03 is in lapse. In that case
                            // the loading, rider, fees, IMC and tabarru steps are skipped for this
                            // header.
                            model_alloc.IsInLapsePeriod = false;
                            if (ConversionExtensions.ToDateTime(ProcessModel.TransactionDate, DateFormats.DD_MM_YYYY).Value.Date
                              > installmentDueDate.Date)
                                model_alloc.IsInLapsePeriod = true;
                            if (!String.IsNullOrEmpty(ProcessModel.TransactionDateRequested))
                            {
                                if (ConversionExtensions.ToDateTime(ProcessModel.TransactionDateRequested, DateFormats.DD_MM_YYYY).Value.Date
                              > installmentDueDate.Date)
                                    model_alloc.IsInLapsePeriod = true;
                            }
                            model_allocDetails.Add(AllocationDetail);
                            // Contribution notices by SMS and email are sent only outside PMD
                            // posting, and only for a newly saved detail.
                            if (!FromPMDPosting)
                                DocMessagingService.SendContributionAllocationSMSandEmail(model, installment.DUE_DATE, AllocationDetail.TransactionDate, AllocationDetail.AllocationId, command, PostingDateDayEnd);
                        }
                        SubSerialNo++;
                        // Cash value is refreshed after the contribution step whether or not its
                        // detail was saved.
                        ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, model_alloc.AllocationId, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command);
                        if (model.TotalMainPlanLoadingContributionModal > 0 && !model_alloc.IsInLapsePeriod)
                        {
                            var AllocationLoadingDetail = PrepareAndInsertContributionLoading(model, ProcessModel, model_alloc, SubSerialNo, command);
                            if (AllocationLoadingDetail.RecordSaved)
                                model_allocDetails.Add(AllocationLoadingDetail);
                            SubSerialNo++;
                        }

                        //riders
                        if (ProcessModel.IsRiderAllocationEnabled && !model_alloc.IsInLapsePeriod)
                        {
                            // Riders effective on the contribution detail's transaction date are
                            // allocated as their own details; declined or cancelled riders and
                            // riders not chargeable are skipped.
                            var Riders = GetRidersEffectiveFrom(model, AllocationDetail.TransactionDate, command);
                            foreach (var rider in Riders)
                            {
                                if (rider.IsDecisionDeclinedOrCancelled || !rider.Chargable)
                                {
                                    continue;
                                }
                                if (rider.IsRider == true)
                                {
                                    var model_allocDetailsRider = PrepareAndInsertContributionRider(model, rider, ProcessModel, model_alloc, SubSerialNo, command);
                                    if (model_allocDetailsRider.RecordSaved)
                                        model_allocDetails.Add(model_allocDetailsRider);
                                    SubSerialNo++;
                                }
                            }
                        }
                        // IsAllocated ensures suspense is reduced and the installment marked
                        // posted only once per header.
                        if (!model_alloc.IsAllocated)
                        {
                            ProcessModel.TotalSuspenseAmount -= model.TotalDueSuspenseAmount(installment);
                            UpdateRegularSuspenseAmount(model, ProcessModel.TotalSuspenseAmount, command);
                            //-- update installment allocation
                            var reinstatementAdvanceQry = new StringBuilder("update IL_DOC_INSTALLMENTS_ALLOC_T  ");
                            // The installment allocation row is flagged posted and stamped with
                            // the current user and the contribution's transaction date, parsed
                            // with the DD_MM_YYYY format.
                            reinstatementAdvanceQry.Append(" set POSTING_TAG='Y' ");
                            reinstatementAdvanceQry.Append(" ,POST_USER='" + UserGlobals.GetUserName() + "' ");
                            reinstatementAdvanceQry.Append(" ,POST_DATE=to_date('" + AllocationDetail.TransactionDate + "' ");
                            reinstatementAdvanceQry.Append(" ,'" + DateFormats.DD_MM_YYYY + "') ");
                            reinstatementAdvanceQry.Append(" " + DB.GetWhereFromParam(model.GetWhereParams) + "  ");
                            reinstatementAdvanceQry.Append(" and INSTALLMENT_NO='" + installment.SERIAL_NO + "' ");
                            DB.ExecuteDML(reinstatementAdvanceQry.ToString(), model.GetWhereParams, command);
                            // The in-memory installment is updated to match the row just written.
                            installment.POSTING_TAG = "Y";
                            model_alloc.IsAllocated = true;
                        }
                    }
                    else if (TransType.Code == TRANSACTION_TYPE_FEES && !model_alloc.IsInLapsePeriod)
                    {
                        var AllocationDetail = PrepareAndInsertFees(model, ProcessModel, model_alloc, SubSerialNo, command);
                        if (AllocationDetail.RecordSaved)
                            model_allocDetails.Add(AllocationDetail);
                        SubSerialNo++;
                        //-- no need to update fees record, new transaction posted
                    }
                    else if (TransType.Code == TRANSACTION_TYPE_IMC && !model_alloc.IsInLapsePeriod)
                    {
                        var AllocationDetail = PrepareAndInsertIMC(model, ProcessModel, model_alloc, SubSerialNo, command);
                        if (AllocationDetail.RecordSaved)
                        {
                            model_allocDetails.Add(AllocationDetail);
                            // A saved IMC detail enables the ad hoc IMC step after this loop and
                            // records its date for later use.
                            IsIMCFound = true;
                            ProcessModel.RegularIMCTransactionDate = AllocationDetail.TransactionDate;
                        }
                        SubSerialNo++;
                    }
                    else if (TransType.Code == TRANSACTION_TYPE_TABARRU && !model_alloc.IsInLapsePeriod)
                    {
                        var AllocationDetail = PrepareAndInsertTabarru(model, ProcessModel, model_alloc, SubSerialNo, command);
                        if (AllocationDetail.RecordSaved)
                            model_allocDetails.Add(AllocationDetail);
                        // Unlike IMC, the flag is set even when the tabarru detail was not saved,
                        // so the loading steps below still run on a rerun.
                        IsTabarruFound = true;
                        SubSerialNo++;
                    }
                }
                // Loadings are processed in two passes so that main-plan loadings take the lower
                // sub-serial numbers. Rider loadings follow only when rider allocation is enabled,
                // and rider tabarru details come last.
                if (model_alloc.IsInLapsePeriod == false && IsTabarruFound == true)
                {
                    //----- for Basic end
                    foreach (var l in model.Loadings)
                    {
                        var mainPlan = (Convert.ToInt32(l.BenefitCode) == ProcessModel.BasicBenefitCode);
                        if (mainPlan)
                        {
                            var AllocationDetail = PrepareAndInsertTabarruLoading(model, ProcessModel, model_alloc, SubSerialNo, l, command);
                            if (AllocationDetail.RecordSaved)
                                model_allocDetails.Add(AllocationDetail);
                            SubSerialNo++;
                        }
                    }
                    //-------- for riders
                    foreach (var l in model.Loadings)
                    {
                        var mainPlan = (Convert.ToInt32(l.BenefitCode) == ProcessModel.BasicBenefitCode);
                        if (ProcessModel.IsRiderAllocationEnabled && !mainPlan)
                        {
                            var AllocationDetail = PrepareAndInsertTabarruLoading(model, ProcessModel, model_alloc, SubSerialNo, l, command);
                            if (AllocationDetail.RecordSaved)
                                model_allocDetails.Add(AllocationDetail);
                            SubSerialNo++;
                        }
                    }
                    //--- riders---
                    if (ProcessModel.IsRiderAllocationEnabled && !model_alloc.IsInLapsePeriod)
                    {
                        // This lookup uses the process model's transaction date, whereas the
                        // contribution rider loop uses the contribution detail's date.
                        var Riders = GetRidersEffectiveFrom(model, ProcessModel.TransactionDate, command);
                        foreach (var rider in Riders)
                        {
                            if (rider.IsDecisionDeclinedOrCancelled || !rider.Chargable)
                            {
                                continue;
                            }
                            if (rider.IsRider == true)
                            {
                                var model_allocDetailsRiderTabarru = PrepareAndInsertTabarruRider(model, rider, ProcessModel, model_alloc, SubSerialNo, command);
                                if (model_allocDetailsRiderTabarru.RecordSaved)
                                    model_allocDetails.Add(model_allocDetailsRiderTabarru);
                                SubSerialNo++;
                            }
                        }
                    }
                }
                // Only records built in this call are attached, then the header totals are written
                // back.
                model_alloc.AllocationDetails = model_allocDetails.ToArray();
                model_allocs.Add(model_alloc);
                UpdateAllocationHeader(model, model_alloc, command);
                // When a premium was charged from posting, the document is moved to in-force
                // before commissions are processed.
                if (ProcessModel.PremiumCharged)
                {
                    if (ProcessModel.FromPosting)
                        DocHeaderUtilityILAS.ChangeDocStatus(model, "Status Changed from Posting", DOC_STATUS_INFORCE_INFORCE,
                          ProcessModel.TransactionDate, command);

                    ProcessCommissions(model, model_alloc, ProcessModel, installment, command);
                }
                // The fund check runs only when at least one detail was inserted in this call; an
                // exhausted fund aborts with CustomException.
                var anyAllocationCreated = model_alloc.AllocationDetails.Where(a => a.RecordSaved).ToList().Count > 0;
                if (anyAllocationCreated)
                {
                    if (AnyFundExhausted(model, ProcessModel, command))
                    {
                        throw new CustomException("Funds are Exhausted, Unable to Process");
                    }
                }
            }
            // With no top-up header yet, an ad hoc contribution header of amount 0 is created,
            // with PolicyYear reset to 0 first.
            if (!ProcessModel.TopUpHeaderFound)
            {
                ProcessModel.PolicyYear = 0;
                var model_alloc = PrepareAndInsertHeader(model, ProcessModel, ALLOCATION_TYPE_ADHOC_CONTRIBUTION
                , 0, command);
            }
            // From month 2 onward, a saved regular IMC also triggers the ad hoc IMC, with
            // PolicyYear reset to 0.
            if (ProcessModel.MonthNo > 1 && IsIMCFound)
            {
                ProcessModel.PolicyYear = 0;
                var model_allocDetails = new List<AllocationDetailDataModel>();
                var model_allocAdhoc = new AllocationHeaderDataModel();
                model_allocAdhoc.AllocationType = ALLOCATION_TYPE_ADHOC_CONTRIBUTION;
                model_allocAdhoc = PrepareAndInsertHeader(model, ProcessModel, ALLOCATION_TYPE_ADHOC_CONTRIBUTION
                        , ProcessModel.TopUpSuspenseAmount, command);
                // The ad hoc IMC is added only when that header has an ad hoc transaction date,
                // the call is not a top-up request, and a first ad hoc contribution exists.
                if (!String.IsNullOrEmpty(model_allocAdhoc.TransactionDateAdhoc))
                {
                    if (!FromTopUpRequest && model_allocAdhoc.FirstAdhocContributionFound)
                    {
                        //--- IMC
                        var AllocationDetailIMC = PrepareAndInsertIMCAdhoc(model, ProcessModel, model_allocAdhoc, command);
                        model_allocDetails.Add(AllocationDetailIMC);
                    }
                    model_allocAdhoc.AllocationDetails = model_allocDetails.ToArray();
                    model_allocs.Add(model_allocAdhoc);
                    UpdateAllocationHeader(model, model_allocAdhoc, command);
                }
            }
            // A pending top-up is allocated through ProcessForTopUp. Commissions get the top-up
            // amount before it is zeroed, both on the process model and in TOPUP_AMOUNT of
            // IL_DOC_HEADER_T. The ad hoc cash value is then refreshed.
            if (ProcessModel.TopUpSuspenseAmount > 0)
            {
                ProcessModel.PolicyYear = 0;
                var model_allocDetails = new List<AllocationDetailDataModel>();
                var model_allocAdhoc = ProcessForTopUp(model, ProcessModel, command);
                model_allocAdhoc.AllocationDetails = model_allocDetails.ToArray();
                model_allocs.Add(model_allocAdhoc);
                ProcessCommissionsAdhoc(model, model_allocAdhoc, ProcessModel, ProcessModel.TopUpSuspenseAmount, command);
                ProcessModel.TopUpSuspenseAmount = 0;
                ProcessModel.CurrentCashValueAdhoc = GetCashValue(model, ProcessModel, model_allocAdhoc.AllocationId, ALLOCATION_TYPE_ADHOC_CONTRIBUTION, ProcessModel.MonthNo, command);
                var topupquery = new StringBuilder("update IL_DOC_HEADER_T set TOPUP_AMOUNT = 0, LAST_UPDATED_BY='" + UserGlobals.GetUserName() + "', LAST_UPDATE_DATE=" + DBSyntax.GetSysdateSyntax() + " " + DB.GetWhereFromParam(model.GetWhereParams));
                DB.ExecuteDML(topupquery.ToString(), model.GetWhereParams, command);
                UpdateAllocationHeader(model, model_allocAdhoc, command);
            }
            return model_allocs;
        }
        /// <summary>
        /// Alterations add no commission cycle entry; every other document is passed straight to
        /// InsertInCommissionCycle.
        /// </summary>
        public void ProcessCommissionCycle(DocumentHeaderModelILAS docHeader, int AllocationId,
            int SubSerialNo, int InstallmentNo, OracleCommand command)
        {
            if (docHeader.IsAlteration)
                return;//no commission cycle event added if it is alteration
            InsertInCommissionCycle(docHeader, AllocationId, SubSerialNo, InstallmentNo, command);
        }

    }
}
