/*
 * Builds and stores allocation records for one policy document, all through the Oracle command the
 * caller passes in: a header per allocation, plus detail rows for rider contributions, loadings,
 * tabarru charges, fees, ad hoc top-ups and top-up partial surrenders. PrepareAndInsertHeader runs
 * first and either reuses an existing header or inserts one; its result then feeds the detail
 * builders as model_alloc. Each builder finds its transaction type in ProcessModel.TransTypes,
 * fills an AllocationDetailDataModel from the header, the shared process model and any rider,
 * attaches a fund break-up and an optional retakaful break-up, and inserts the row. Most builders
 * insert only when no matching detail exists and then mark it RecordSaved. Several of them write
 * back into ProcessModel (cash values, TransactionDateFromDetail), so later steps see those
 * values.
 */
using LinqToExcel;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Security.Cryptography;
using System.Collections.Generic;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.ILAS
{
    public partial class DocAllocationService
    {
        /// <summary>
        /// Records a partial surrender against top-up money. The cash value is refreshed before the
        /// row is built because the affordability check below depends on it. On success the row is
        /// always inserted, with no existence check first.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertTopUpSurrender(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            // Stores the cash value for this allocation and month on the shared process model, so
            // that callers also see the refreshed figure after this returns.
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, model_alloc.AllocationId, model_alloc.AllocationType, ProcessModel.MonthNo, command);
            // FindAll(...).First() throws InvalidOperationException if TransTypes has no entry for
            // this code, so the transaction type list must be loaded before any builder runs.
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_TOPUP_PARTIAL_SURRENDER).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TRANSACTION_TYPE_TOPUP_PARTIAL_SURRENDER;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            // Available value is the previous ad hoc cash value plus the current one. For example,
            // 300 + 200 gives 500.
            Details.SumCovered = ProcessModel.PreviousCashValueAdhoc + ProcessModel.CurrentCashValue;
            Details.PreviousCashValue = ProcessModel.PreviousCashValueAdhoc;
            Details.CurrentCashValue = ProcessModel.CurrentCashValue;
            Details.ContributionPaidAmount = 0;
            // A rate of 1 means the full surrender amount is taken as the PIA amount.
            Details.PIARate = 1;
            Details.PIAAmount = ProcessModel.SurrenderAmountAdhoc;
            Details.SourceRefNo = SourceRefNo;
            // Rejects the surrender when available value is zero or negative, or when it is
            // smaller than the requested amount in absolute terms. For example, SumCovered 500
            // against a surrender of 600 gives 500 < 600, so the method throws and nothing is
            // inserted.
            if (Details.SumCovered <= 0 || Math.Abs(Details.SumCovered) < Math.Abs(Details.PIAAmount))
            {
                // Zeroes the amounts on the local object before the exception is thrown. Because
                // of the throw, the object never reaches InsertDetail or the caller.
                Details.PIAAmount = 0;
                Details.PIANetAmount = 0;
                throw new CustomException("Cash value is Insufficient for this surrender amount)");
            }
            Details.Narration = TT.DeductionTypeDesc + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";
            Details.MemberAge = model_alloc.MemberAge;
            // The fund break-up is computed from the finished detail, so every amount must be set
            // before this call.
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            InsertDetail(model, Details, ProcessModel.TransTypes, command);
            return Details;
        }

        /// <summary>
        /// Records the periodic administration fee for this month. Both cash values are recomputed
        /// on ProcessModel first, and the row is inserted only if no matching detail already
        /// exists.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertFees(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            // The previous value is requested with allocation id 0 and month 0, while the current
            // value uses this allocation and month. Both are for the regular contribution type,
            // whatever model_alloc.AllocationType is.
            ProcessModel.PreviousCashValue = GetCashValue(model, ProcessModel, 0, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, 0, command);
            ProcessModel.CurrentCashValue = GetCashValue(model, ProcessModel, model_alloc.AllocationId, ALLOCATION_TYPE_REGULAR_CONTRIBUTION, ProcessModel.MonthNo, command);
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_FEES).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TRANSACTION_TYPE_FEES;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            Details.DueDate = model_alloc.DueDate;
            Details.SumCovered = ProcessModel.SumCovered;
            Details.ContributionPaidAmount = 0;
            Details.PIARate = 0;
            // Spreads the annual admin charge over the processing period. For example, 1200 / 12
            // months gives 100 per installment. A ProcessTypeMonths of zero would divide by zero.
            Details.PIAAmount = ProcessModel.AdminCharges / ProcessModel.ProcessTypeMonths;
            Details.Narration = $"{Details.PIAAmount} Amount {TT.DeductionTypeDesc} for {AddOrdinal(ProcessModel.PolicyYear)} Year ";
            Details.MemberAge = model_alloc.MemberAge;
            Details.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            // Must run before the value is copied into TransactionDateFromDetail, because it may
            // replace the transaction date.
            SetConditionalTransactionDate(model_alloc, ProcessModel, Details, command);
            ProcessModel.TransactionDateFromDetail = Details.TransactionDate; //Saved Header Transaction date (first unpaid)
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            // A count of zero means no matching detail row exists yet. Otherwise nothing is
            // written, and RecordSaved keeps its initial value so callers can tell the row was
            // skipped.
            int FoundCount = DetailFound(model, Details, command);
            if (FoundCount == 0)
            {
                InsertDetail(model, Details, ProcessModel.TransTypes, command);
                Details.RecordSaved = true;
            }
            return Details;
        }

        /// <summary>
        /// Assembles the allocation header from the shared process values. It then returns the id
        /// of an existing matching header, or creates a new one when a new installment or separate
        /// top-up allows it.
        /// </summary>
        public AllocationHeaderDataModel PrepareAndInsertHeader(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, int AllocationType, double Amount, OracleCommand command)
        {
            AllocationHeaderDataModel model_alloc = new AllocationHeaderDataModel();
            model_alloc.TransactionDate = ProcessModel.TransactionDate;
            model_alloc.TransactionDateAdhoc = ProcessModel.TransactionDate;//To hold alignment types: correct if premium is there
            model_alloc.AllocationType = AllocationType;
            model_alloc.Amount = Amount; //To hold Premium Allocated Amount or Surrender Amount
            model_alloc.DueDate = ProcessModel.DueDate;
            model_alloc.PolicyYear = ProcessModel.PolicyYear;
            model_alloc.MonthNo = ProcessModel.MonthNo;
            model_alloc.MemberAge = ProcessModel.Age;

            // These rates and charges are copied onto the header so the stored header carries the
            // figures used for this allocation.
            model_alloc.PreviousCashValue = ProcessModel.PreviousCashValue;
            model_alloc.IMCRate = ProcessModel.IMCRate;
            model_alloc.IMCRateTopUp = ProcessModel.IMCRateTopUp;
            model_alloc.AdminCharges = ProcessModel.AdminCharges;
            model_alloc.AdminIndexation = ProcessModel.AdminIndexation;
            model_alloc.InstallmentNo = ProcessModel.InstallmentNo;
            model_alloc.DiscountRateTabarru = ProcessModel.DiscountRateTabarru;
            model_alloc.DiscountNetRateTabarru = ProcessModel.DiscountNetRateTabarru;


            // HeaderFound returns the id of a matching header, and 0 means none was found.
            model_alloc.AllocationId = HeaderFound(model, model_alloc, command);

            if (model_alloc.AllocationId == 0) //If Header not found insert a new header
            {
                // When no header exists and neither condition holds, nothing is inserted and the
                // model is returned with AllocationId 0.
                if (IsNewInstallment(model, model_alloc.MonthNo) || ProcessModel.FromSeparateTopupAllocation) //Enabled for Partial Surr also.DevNote:
                {
                    // The new header id comes from GetMaxSerialNo for this allocation type and is
                    // set before InsertHeader, so the insert uses that id.
                    model_alloc.AllocationId = GetMaxSerialNo(model, model_alloc.AllocationType, command);
                    InsertHeader(model, model_alloc, command);
                }
            }
            else
            {
                // For an existing ad hoc header, finds the date of its earliest ad hoc premium
                // detail, so that later alignment can use it instead of the process date.
                if (AllocationType == ALLOCATION_TYPE_ADHOC_CONTRIBUTION) //Adhoc Proc Only, To Fetch transaction Date from first record(model_alloc variable).
                {
                    // The date is selected as text in the DD_MM_YYYY pattern, so
                    // TransactionDateAdhoc is given a formatted string rather than a date value.
                    StringBuilder SqlText = new StringBuilder("select to_char(TRANSACTION_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("') from IL_DOC_ALLOCATIONDTL_T ");
                    SqlText.Append(DB.GetWhereFromParam(model.GetWhereParams));
                    SqlText.Append(" and ALLOCATION_ID='").Append(model_alloc.AllocationId).Append("' ");
                    SqlText.Append(" and TRANSACTION_TYPE='").Append(TRANSACTION_TYPE_PREMIUM).Append("' ");
                    SqlText.Append(" and ALLOCATION_TYPE='").Append(ALLOCATION_TYPE_ADHOC_CONTRIBUTION).Append("' ");
                    // Ascending sub serial order makes row 0 the first ad hoc premium recorded
                    // under this header.
                    SqlText.Append(" order by SUB_SERIAL_NO "); //Order for Adhoc -Ascending
                    DataTable MyData = DB.ExecuteQuery(SqlText.ToString(), model.GetWhereParams, command);
                    // With no rows, TransactionDateAdhoc keeps the process transaction date and
                    // FirstAdhocContributionFound is left unset.
                    if (MyData.Rows.Count > 0)
                    {
                        model_alloc.TransactionDateAdhoc = MyData.Rows[0][0].ToString();
                        model_alloc.FirstAdhocContributionFound = true;
                    }
                }
            }
            return model_alloc;
        }
        /// <summary>
        /// Returns the BENEFIT_CODE of the detail row with the given allocation id and sub serial
        /// number, or 0 when no such row exists.
        /// </summary>
        public int GetRiderCodeFromAllocationDetail(DocumentHeaderModelILAS model, int AllocationId, int SubSerialNo, OracleCommand command)
        {
            StringBuilder SqlText = new StringBuilder("select BENEFIT_CODE from IL_DOC_ALLOCATIONDTL_T ");
            SqlText.Append(DB.GetWhereFromParam(model.GetWhereParams));
            SqlText.Append(" and ALLOCATION_ID='").Append(AllocationId).Append("' ");
            SqlText.Append(" and SUB_SERIAL_NO='").Append(SubSerialNo).Append("' ");
            DataTable MyData = DB.ExecuteQuery(SqlText.ToString(), model.GetWhereParams, command);
            if (MyData.Rows.Count > 0)
            {
                // If several rows match, only the first returned row is used.
                return MyData.Rows[0][0].ToString().ToInt32();
            }
            return 0;
        }
        /// <summary>
        /// Records an ad hoc top-up premium as a new detail under the ad hoc header. The sub serial
        /// number is taken from GetMaxSubSerialNo, and the row is inserted on every call with no
        /// existence check.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertContributionAdhoc(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_adhoc, OracleCommand command)
        {
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_PREMIUM).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_adhoc.AllocationId;
            Details.SubSerialNo = GetMaxSubSerialNo(model, Details.AllocationId, command);
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TRANSACTION_TYPE_PREMIUM;
            Details.AllocationType = model_adhoc.AllocationType;
            Details.TransactionDate = model_adhoc.TransactionDate;
            Details.DueDate = model_adhoc.DueDate;
            Details.SumCovered = ProcessModel.SumCovered;
            // The paid amount is the gross amount stored on the header, while the PIA amount below
            // is the portion left after the wakala deduction.
            Details.ContributionPaidAmount = model_adhoc.Amount;
            Details.PIARate = 0;
            Details.PIAAmount = (ProcessModel.TopUpSuspenseAmountAfterWakala).Round(ProjectGlobalValues.DECIMALS_NIV);
            // A zero allocation percentage is shown as 100% in the narration. For example, 95
            // gives "95% ..." and 0 gives "100% ...".
            if (ProcessModel.TopUpAllocationPercentage != 0) Details.Narration = $"{ProcessModel.TopUpAllocationPercentage}% {TT.Description} for {AddOrdinal(ProcessModel.PolicyYear)} Year ";
            else Details.Narration = "100% " + TT.Description + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";
            Details.MemberAge = model_adhoc.MemberAge;
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            if (TT.IsReTakafulAllowed) Details.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, Details, command);
            // A wakala charge row is attached only when a wakala amount exists. It shares the
            // detail's allocation id, sub serial number and month, so it is stored against the
            // same detail.
            if (ProcessModel.TopUpWakalaAmount != 0)
            {
                List<AllocationDetailChargesDataModel> AllocationChargeDetails = new List<AllocationDetailChargesDataModel>();
                AllocationDetailChargesDataModel ChargesDetails = new AllocationDetailChargesDataModel();
                ChargesDetails.AllocationId = Details.AllocationId;
                ChargesDetails.SubSerialNo = Details.SubSerialNo;
                ChargesDetails.MonthNo = ProcessModel.MonthNo;
                ChargesDetails.TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_WAKALA;
                ChargesDetails.AllocationType = model_adhoc.AllocationType;
                ChargesDetails.TransactionDate = model_adhoc.TransactionDate;
                // The charge rate is whatever the allocation percentage leaves over. For example,
                // an allocation of 95 gives a rate of 5, and 0 gives 100.
                ChargesDetails.Rate = 100 - ProcessModel.TopUpAllocationPercentage;
                ChargesDetails.Amount = ProcessModel.TopUpWakalaAmount;
                ChargesDetails.ChargeNature = "C";
                AllocationChargeDetails.Add(ChargesDetails);
                Details.ChargesDetails = AllocationChargeDetails.ToArray();
            }
            InsertDetail(model, Details, ProcessModel.TransTypes, command);
            return Details;
        }
        /// <summary>
        /// Records the main plan loading contribution. The same modal loading amount is used as
        /// paid, gross and net figure, and the row is inserted only if DetailFound reports no
        /// match.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertContributionLoading(DocumentHeaderModelILAS model, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            UnderwritingEntryService UnderwritingEntryService = new UnderwritingEntryService();
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TRANSACTION_TYPE_PREMIUM_LOADING).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TRANSACTION_TYPE_PREMIUM_LOADING;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            Details.DueDate = model_alloc.DueDate;
            Details.SumCovered = ProcessModel.SumCovered;
            Details.ContributionPaidAmount = model.TotalMainPlanLoadingContributionModal;
            Details.PIARate = 0;
            Details.PIAAmount = model.TotalMainPlanLoadingContributionModal;
            Details.PIANetRate = 0;
            Details.PIANetAmount = model.TotalMainPlanLoadingContributionModal;
            Details.Narration = "100% " + TT.Description + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";
            // Unlike the fees builder, the break-up here is computed before
            // SetConditionalTransactionDate, so it sees the header's transaction date rather than
            // any adjusted one.
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            Details.MemberAge = model_alloc.MemberAge;
            Details.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            SetConditionalTransactionDate(model_alloc, ProcessModel, Details, command);
            // A retakaful break-up is built only for transaction types that allow it, using the
            // treaty information held on the process model.
            if (TT.IsReTakafulAllowed) Details.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, Details, command);
            int FoundCount = DetailFound(model, Details, command);
            if (FoundCount == 0)
            {
                InsertDetail(model, Details, ProcessModel.TransTypes, command);
                Details.RecordSaved = true;
            }
            return Details;
        }

        /// <summary>
        /// Records one rider's contribution using the rider's own sum assured and rates. The
        /// existence check goes through DetailFoundRider, which receives the detail with RiderCode
        /// already set.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertContributionRider(DocumentHeaderModelILAS model, IllustrationRiderDataModel rider, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            UnderwritingEntryService UnderwritingEntryService = new UnderwritingEntryService();
            int TransactionType = TRANSACTION_TYPE_PREMIUM_RIDER;
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TransactionType;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            Details.DueDate = model_alloc.DueDate;
            Details.SumCovered = rider.RiderSA;
            Details.ContributionPaidAmount = rider.TotalContributionModal;
            Details.PIARate = rider.RiderRate;
            Details.PIAAmount = rider.TotalContributionModal;
            Details.PIANetRate = rider.RiderNetRate;
            // The net amount is sum assured times net rate, spread over the processing months and
            // rounded. For example, 100000 × 0.0012 / 12 gives 10.
            Details.PIANetAmount = (Details.SumCovered * Details.PIANetRate / ProcessModel.ProcessTypeMonths).Round(ProjectGlobalValues.DECIMALS_NIV);
            Details.Narration = "100% " + TT.Description + " for " + AddOrdinal(ProcessModel.PolicyYear) + " Year ";
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            Details.MemberAge = model_alloc.MemberAge;
            Details.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            // RiderCode must be set before DetailFoundRider and InsertDetail are called, because
            // the detail passed to them includes it.
            Details.RiderCode = Convert.ToInt32(rider.RiderCode);
            SetConditionalTransactionDate(model_alloc, ProcessModel, Details, command);
            if (TT.IsReTakafulAllowed) Details.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, Details, command);
            int DetailFound = DetailFoundRider(model, Details, command);
            if (DetailFound == 0)
            {
                InsertDetail(model, Details, ProcessModel.TransTypes, command);
                Details.RecordSaved = true;
            }
            return Details;
        }
        /// <summary>
        /// Records the tabarru charge for a rider. The annual rider contribution is scaled to one
        /// installment, and the paid amount is 0 because this is a deduction rather than a payment.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertTabarruRider(DocumentHeaderModelILAS model, IllustrationRiderDataModel rider, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            UnderwritingEntryService UnderwritingEntryService = new UnderwritingEntryService();
            int TransactionType = TRANSACTION_TYPE_OTHER_CHARGES_RIDER;
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TransactionType;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            Details.DueDate = model_alloc.DueDate;
            Details.SumCovered = rider.RiderSA;
            Details.ContributionPaidAmount = 0;
            Details.PIARate = rider.RiderRate;
            Details.PIAAmount = rider.TotalContributionAnnual;
            // Replaces the annual figure with the installment share. For example, 1200 ×
            // AllocationPercent 1 × OfferSpread 1 / 12 gives 100 before rounding.
            Details.PIAAmount = (Details.PIAAmount * ProcessModel.AllocationPercent * ProcessModel.OfferSpread / ProcessModel.ProcessTypeMonths).Round(ProjectGlobalValues.DECIMALS_NIV);

            Details.PIANetRate = rider.RiderNetRate;
            Details.PIANetAmount = (Details.SumCovered * Details.PIANetRate / ProcessModel.ProcessTypeMonths).Round(ProjectGlobalValues.DECIMALS_NIV);

            // The narration shows the rate as a percentage. For example, PIARate 0.05 gives "5 %
            // ...".
            Details.Narration = $"{Details.PIARate * 100} % {TT.Description} for {AddOrdinal(ProcessModel.PolicyYear)} Year ";
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            Details.MemberAge = model_alloc.MemberAge;
            Details.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            Details.RiderCode = Convert.ToInt32(rider.RiderCode);
            SetConditionalTransactionDate(model_alloc, ProcessModel, Details, command);
            if (TT.IsReTakafulAllowed) Details.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, Details, command);
            int DetailFound = DetailFoundRider(model, Details, command);
            if (DetailFound == 0)
            {
                InsertDetail(model, Details, ProcessModel.TransTypes, command);
                Details.RecordSaved = true;
            }
            return Details;
        }
        /// <summary>
        /// Records the loading on a rider's contribution. The existence check uses
        /// DetailFoundRider, as in the other rider builders.
        /// </summary>
        public AllocationDetailDataModel PrepareAndInsertContributionRiderLoading(DocumentHeaderModelILAS model, IllustrationRiderDataModel rider, AllocationProcessDataModel ProcessModel, AllocationHeaderDataModel model_alloc, int SerialNo, OracleCommand command)
        {
            UnderwritingEntryService UnderwritingEntryService = new UnderwritingEntryService();
            int TransactionType = TRANSACTION_TYPE_PREMIUM_LOADING_RIDER;
            var TT = ProcessModel.TransTypes.FindAll(f => f.Code == TransactionType).First();
            AllocationDetailDataModel Details = new AllocationDetailDataModel();
            Details.AllocationId = model_alloc.AllocationId;
            Details.SubSerialNo = SerialNo;
            Details.MonthNo = ProcessModel.MonthNo;
            Details.TransactionType = TransactionType;
            Details.AllocationType = model_alloc.AllocationType;
            Details.TransactionDate = model_alloc.TransactionDate;
            Details.DueDate = model_alloc.DueDate;
            Details.SumCovered = rider.RiderSA;
            Details.ContributionPaidAmount = rider.LoadingContributionModal;
            Details.PIARate = rider.RiderRate;
            // The PIA amount is calculated only for the SA-only tabarru calculation type. In that
            // case it is the modal loading times AllocationPercent and OfferSpread, with no
            // division by the processing months.
            if (ProcessModel.IsTabarruCalculationTypeSAOnly)
            {
                Details.PIAAmount = rider.LoadingContributionModal;
                Details.PIAAmount = (Details.PIAAmount * ProcessModel.AllocationPercent * ProcessModel.OfferSpread).Round(ProjectGlobalValues.DECIMALS_NIV);
            }
            Details.PIANetRate = rider.RiderNetRate;
            // The net amount uses the same formula as the rider contribution: sum assured × net
            // rate / processing months, rounded.
            Details.PIANetAmount = (Details.SumCovered * Details.PIANetRate / ProcessModel.ProcessTypeMonths).Round(ProjectGlobalValues.DECIMALS_NIV);
            Details.Narration = $"{Details.PIARate * 100}% {TT.Description} for {AddOrdinal(ProcessModel.PolicyYear)} Year ";
            Details.FundBreakUpDetails = GetFundBreakUp(model, TT, ProcessModel.OfferSpread, Details, ProcessModel, command).ToArray();
            Details.MemberAge = model_alloc.MemberAge;
            Details.TransactionDateRequested = ProcessModel.TransactionDateRequested;
            Details.RiderCode = Convert.ToInt32(rider.RiderCode);
            SetConditionalTransactionDate(model_alloc, ProcessModel, Details, command);
            if (TT.IsReTakafulAllowed) Details.ReTakafulDetails = GetReTakafulBreakUp(model, ProcessModel.TreatyInfo, Details, command);
            int DetailFound = DetailFoundRider(model, Details, command);
            if (DetailFound == 0)
            {
                InsertDetail(model, Details, ProcessModel.TransTypes, command);
                Details.RecordSaved = true;
            }
            return Details;
        }
        /// <summary>
        /// Decides which transaction date a detail is stored under. The decision depends on the
        /// class-level alteration and date-basis flags and on whether the header was found. It must
        /// run before the existence check and insert, which use the resulting date.
        /// </summary>
        public void SetConditionalTransactionDate(AllocationHeaderDataModel model_alloc, AllocationProcessDataModel ProcessModel, AllocationDetailDataModel Details, OracleCommand command)
        {
            //If it is Re-instatement:DevNote:
            if (IsAlterationTypeReInstatement || IsAlterationTypeReInstatementAfterProcess || IsAlterationTypePMDRelease)
            {
                // For reinstatement or PMD release, the two dates are swapped. The detail takes
                // the requested date from the process model, and the header's date is kept in
                // TransactionDateRequested.
                Details.TransactionDate = ProcessModel.TransactionDateRequested;
                Details.TransactionDateRequested = model_alloc.TransactionDate;
            }
            else
            {
                // Without a found header, the detail keeps the header's transaction date.
                if (!model_alloc.IsHeaderFound)
                {
                    Details.TransactionDate = model_alloc.TransactionDate;
                }
                else
                {
                    // With a found header, BasedOnUpToDate selects the current payment date.
                    // Otherwise the header's transaction date is kept.
                    if (BasedOnUpToDate)
                        Details.TransactionDate = ProcessModel.CurrentPaymentDate;
                    else
                    {
                        Details.TransactionDate = model_alloc.TransactionDate;
                    }
                }
            }

        }
    }
}
