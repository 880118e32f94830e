/*
 * Mutable data holders for a unit-based allocation process and its results, plus request models
 * for changing a document's decision or status and for asking for an account statement. An
 * allocation header carries an array of details, and each detail in turn holds arrays of charges,
 * fund breakups and commission lines plus one re-takaful breakup; charge lines can also nest their
 * own commission and re-takaful records. AllocationProcessDataModel gathers the rates, dates,
 * flags and lookup tables that a process run reads and updates, and AllocationResultDataModel
 * returns the headers with the remaining suspense totals. Several classes turn single-letter codes
 * into boolean flags, and CashValueDataModel derives allocated units and cash values from unit
 * counts and the bid price.
 */
using System.Collections.Generic;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;


namespace FenleRex.WelneLix.Models.ILAS;

/// <summary>
/// One commission line under a detail or a charge. PKSerialNo and ChargeSerialNo are plain
/// integers, and nothing in this class checks that they match any charge's SerialNo.
/// </summary>
public class AllocationDetailCommissionBreakupDataModel : DocAllocationCommonModel
{
    public string CommissionType { get; set; }
    public string DeferredTag { get; set; }
    public double InstallmentAmount { get; set; }
    public double CommissionAmount { get; set; }
    /// <summary>
    /// Dates here and in the sibling classes are strings, so no format or range is enforced by the
    /// model.
    /// </summary>
    public string TransactionDate { get; set; }
    public int PKSerialNo { get; set; }
    public int ChargeSerialNo { get; set; }
    public int RiderCode { get; set; }
    public int InstallmentNo { get; set; }
    public DocCommissionDataModel Commission { get; set; }
}

/// <summary>
/// One fund's share of an allocation, with its unit price, the number of units and the resulting
/// amounts; every value is stored as given and none is computed from the others.
/// </summary>
public class AllocationDetailFundBreakupDataModel: DocAllocationCommonModel
{
    public int FundCode { get; set; }
    public string UnitProcessDate { get; set; }
    public string TransactionDate { get; set; }
    public string DueDate { get; set; }
    public string TransactionDateRequested { get; set; }
    public double FundShare { get; set; }
    public double PIAAmount { get; set; }
    public double TotalNetAmountNIV { get; set; }
    public double UnitPrice { get; set; }
    public double NoOfUnits { get; set; }
    public double CashValue { get; set; }
    public double BidOfferSpreadRate { get; set; }
    public double BidOfferSpreadAmount { get; set; }
    public double RINetAmount { get; set; }
}

public class AllocationDetailChargesDataModel : DocAllocationCommonModel
{
    public int SerialNo { get; set; }
    public int ChargesCode { get; set; }
    public double Rate { get; set; }
    public double EMRate { get; set; }
    public double Amount { get; set; }
    public double SumCovered { get; set; }
    public double PIANetRate { get; set; }
    public double PIANetAmount { get; set; }
    public string TransactionDate { get; set; }
    public string ChargeNature { get; set; }
    public int RiderCode { get; set; }
    /// <summary>
    /// IsCharge, IsRider and IsLoading each compare ChargeNature case-sensitively against one
    /// letter, so at most one of them is true, and all three are false for null or any other code
    /// such as "c".
    /// </summary>
    public bool IsCharge { get { return ChargeNature == "C"; } }
    public bool IsRider { get { return ChargeNature == "R"; } }
    public bool IsLoading { get { return ChargeNature == "L"; } }
    /// <summary>
    /// This array and the two records below stay null unless assigned, so code walking a charge
    /// must check them before reading.
    /// </summary>
    public AllocationDetailCommissionBreakupDataModel[] CommissionDetails { get; set; }
    public AllocationDetailReTakafulBreakupDataModel ReTakafulDetails { get; set; }
    public IllustrationRiderDataModel RiderDetails { get; set; }
   
}

/// <summary>
/// One line of an allocation header, grouping its charges, fund breakups, commission lines and
/// re-takaful breakup.
/// </summary>
public class AllocationDetailDataModel : DocAllocationCommonModel
{
	public string LoadingType { get; set; }
	public double SumCovered { get; set; }
	/// <summary>
	/// The only member here with an initializer: a new detail starts with "N", while every other
	/// string starts as null.
	/// </summary>
	public string CommissionProcessTag { get; set; } = "N";
    public double ContributionPaidAmount { get; set; }
    public bool RecordSaved { get; set; }
    public double InstallmentAmount { get; set; }
	public double PIARate { get; set; }
	public double PIAAmount { get; set; }
	public double PIANetRate { get; set; }
	public double PIANetAmount { get; set; }
	public string Narration { get; set; }
	public string TransactionDate { get; set; }
	public string DueDate { get; set; }
	public string TransactionDateRequested { get; set; }
	public double PreviousCashValue { get; set; }
	public double CurrentCashValue { get; set; }
	public int RiderCode { get; set; }
	public string LoadingCode { get; set; }
	public double LoadingValue { get; set; }
	public int MemberAge { get; set; }
	public int CommissionUnitProcessId { get; set; }
	public bool ErrorIfPriceNotFound { get; set; }
	public string SourceRefNo { get; set; }
    /// <summary>
    /// Arrays are null until filled; no empty array is created by default.
    /// </summary>
    public AllocationDetailChargesDataModel[] ChargesDetails { get; set; }
	public AllocationDetailFundBreakupDataModel[] FundBreakUpDetails { get; set; }
	public AllocationDetailCommissionBreakupDataModel[] CommissionDetails { get; set; }
	public AllocationDetailReTakafulBreakupDataModel ReTakafulDetails { get; set; }
}

/// <summary>
/// Re-takaful split for one charge or detail, holding retention, quota share, surplus and treaty
/// limit figures side by side; nothing here checks that retention and quota share add up to
/// SumCovered.
/// </summary>
public class AllocationDetailReTakafulBreakupDataModel : DocAllocationCommonModel
{
	public int RISerialNo { get; set; }
	public int ChargeSerialNo { get; set; }
	public int RiderCode { get; set; }
	public double CommissionAmount { get; set; }
	public string TransactionDate { get; set; }
	public string TransactionDateRequested { get; set; }
	public double CompanyRetention { get; set; }
	public double RetentionSA { get; set; }
	public double RetentionContribution { get; set; }
	public double QuotaShare { get; set; }
	public double Surplus { get; set; }
	public double QuotaShareSA { get; set; }
	public double QuotaShareContribution { get; set; }
	public double QuotaShareLimit { get; set; }
	public double TreatyLimit { get; set; }
	public double SumCovered { get; set; }
	public double NetContribution { get; set; }
	public double NetRate { get; set; }
}

/// <summary>
/// One allocation event for a policy, with the period values it was computed at and its detail
/// lines.
/// </summary>
public class AllocationHeaderDataModel
{
	public int AllocationId { get; set; }
	public string TransactionDate { get; set; }
	public string TransactionDateAdhoc { get; set; }
	public int AllocationType { get; set; }
	public double Amount { get; set; }
	public string DueDate { get; set; }
	public int PolicyYear { get; set; }
	public int MonthNo { get; set; }
	public int MemberAge { get; set; }
	public int InstallmentNo { get; set; }
	public double PreviousCashValue { get; set; }
	public double AdminCharges { get; set; }
	public double AdminIndexation { get; set; }
	public double IMCRate { get; set; }
	public double IMCRateTopUp { get; set; }
	public double DiscountRateTabarru { get; set; }
	public double DiscountNetRateTabarru { get; set; }
	/// <summary>
	/// Each flag defaults to false, so a header built without setting IsHeaderFound reads as not
	/// found.
	/// </summary>
	public bool IsHeaderFound { get; set; }
	public bool IsAllocated { get; set; }
	public bool IsReversal { get; set; }
	public bool ErrorIfPriceNotFound { get; set; }
	public bool IsInLapsePeriod { get; set; }
	public bool FirstAdhocContributionFound { get; set; }
	/// <summary>
	/// Null until assigned.
	/// </summary>
	public AllocationDetailDataModel[] AllocationDetails { get; set; }
}

/// <summary>
/// Running state and configuration for one allocation run: the cash values and suspense amounts
/// before and after the run, product and treaty setup, the current period dates, and the many flags
/// that select which branch of the process applies. All members are settable, so any step that
/// reads a value depends on an earlier step having set it.
/// </summary>
public class AllocationProcessDataModel
{
	public double RiderRate { get; set; }
	public double NetRate { get; set; }
	public double OfferSpread { get; set; }
	public double TotalSuspenseAmount { get; set; }
	public double PreviousCashValue { get; set; }
	public double PreviousCashValueAdhoc { get; set; }
	public double TopUpSuspenseAmount { get; set; }
	public double TopUpSuspenseAmountAfterWakala { get; set; }
	public double CurrentCashValue { get; set; }
	public double CurrentCashValueAdhoc { get; set; }
	public double SurrenderUnits { get; set; }
	public double SurrenderAmount { get; set; }
	public double SurrenderAmountAdhoc { get; set; }
	public double SurrenderUnitsAdhoc { get; set; }
	public double TopUpAllocationPercentage { get; set; }
	public double TopUpWakalaAmount { get; set; }
	public double YearWiseLapseRate { get; set; }
	public int PolicyTerm { get; set; }
	public int MonthNo { get; set; }

	public int BasicBenefitCode { get; set; }
	public int GracePeriodDays { get; set; }
	public int CommissionUnitProcessId { get; set; }
	public double AdminIndexation { get; set; }
	public double AdminCharges { get; set; }
	public double AllocationPercent { get; set; }
	public double IMCRate { get; set; }
	public double IMCRateTopUp { get; set; }
	public double DiscountRateTabarru { get; set; }
	public double DiscountNetRateTabarru { get; set; }
	/// <summary>
	/// TransTypes and both dictionaries have no initializer and stay null until the caller fills
	/// them.
	/// </summary>
	public List<AllocationTransactionTypeDataModel> TransTypes { get; set; }
	/// <summary>
	/// Reading a key that is absent through the indexer throws KeyNotFoundException, so lookups on
	/// either dictionary should use TryGetValue or ContainsKey.
	/// </summary>
	public Dictionary<int, List<int>> TransTypeStatusMapping { get; set; }
	public Dictionary<int, bool> DocStatusValidForMonthlyProcess { get; set; }
	public int PolicyYear { get; set; }
	public string DueDate { get; set; }
	public int InstallmentNo { get; set; }
	public string TransactionDate { get; set; }
	public string TransactionDateFromDetail { get; set; }
	public string TransactionDateRequested { get; set; }
	public string CurrentPaymentDate { get; set; }
	public string MonthAllocationDate { get; set; }
	public bool PartialSurrenderExists { get; set; }
	public string IssueDate { get; set; }
	public int Age { get; set; }
	public int ProcessTypeMonths { get; set; }
	public double SumCovered { get; set; }
	public double SAR { get; set; }
	public bool Existing { get; set; }
	public bool Surrender { get; set; }
	public bool AllocateTupUp { get; set; }
	public bool SuspenseDeducted { get; set; }
	public bool PremiumCharged { get; set; }
	public bool InstallmentIsDue { get; set; }
	public bool FromPosting { get; set; }
	public bool IsAlterationTypePaidUpRequested { get; set; }
	public bool IsAlterationTypeReInstatement { get; set; }
	public bool IsAlterationTypePMDRelease { get; set; }
	public bool ReinstatementEntered { get; set; }
	public bool FromSeparateTopupAllocation { get; set; }
	public ProductSetupDataModel ProductInfo { get; set; }
	public BenefitDataModel TreatyInfo { get; set; }
	public DocumentHeaderModelILAS AlterationObj { get; set; }

	public bool IsPartialSurrender { get; set; }
	public bool IsFullSurrender { get; set; }
	public bool IsTopUpRequest { get; set; }
	public bool TopUpHeaderFound { get; set; }
	public bool IsProductTermBased { get; set; }
	public bool IsBidOfferPriceSame { get; set; }
	public string RegularIMCTransactionDate { get; set; }
	public bool IsRiderAllocationEnabled { get; set; }
	public string TabarruCalculationType { get; set; }
	/// <summary>
	/// True only for the exact string "SA"; "sa", null and any other value give false.
	/// </summary>
	public bool IsTabarruCalculationTypeSAOnly { get { return TabarruCalculationType == "SA"; } }
}

/// <summary>
/// What an allocation run returns: the headers it produced together with the suspense amounts left
/// afterwards.
/// </summary>
public class AllocationResultDataModel
{
	/// <summary>
	/// Lower-case name and null unless assigned.
	/// </summary>
	public List<AllocationHeaderDataModel> allocations { get;set;}
	public double TotalSuspenseAmount { get; set; }
	public double TopUpSuspenseAmount { get; set; }
	public bool SuspenseDeducted { get; set; }
}

/// <summary>
/// A transaction type whose single-letter tags decide how it is processed; the Is properties read
/// them.
/// </summary>
public class AllocationTransactionTypeDataModel
{
	public int Code { get; set; }
	public string Description { get; set; }
	public string DeductionType { get; set; }
	public string CalculationType { get; set; }
	public string ReTakafulTag { get; set; }
	public string CommissionTag { get; set; }
	public string TermWiseTag { get; set; }
	public string ReversalTag { get; set; }
	public string ActiveTag { get; set; }
	public int CodeReversal { get; set; }
	public int DisplayOrder { get; set; }

	/// <summary>
	/// Every Is flag is a case-sensitive match on one exact letter, so null or lower-case tags make
	/// each flag false.
	/// </summary>
	public bool IsActive { get { return ActiveTag == "Y"; } }
	public bool IsTypeAllocation { get { return DeductionType == "A"; } }
	public bool IsTypeDeduction { get { return DeductionType == "D"; } }
	public bool IsCalculationOnBidPrice { get { return CalculationType == "B"; } }
	public bool IsCalculationOnOfferPrice { get { return CalculationType == "O"; } }
	public bool IsCommissionAllowed { get { return CommissionTag == "Y"; } }
	public bool IsReTakafulAllowed { get { return ReTakafulTag == "Y"; } }
	public bool IsReversalType { get { return ReversalTag == "Y"; } }
	/// <summary>
	/// Returns "Allocation" only for "A" and "Deduction" for anything else, null included, so for a
	/// code such as "X" IsTypeDeduction is false while this reads "Deduction".
	/// </summary>
	public string DeductionTypeDesc { get { return DeductionType == "A" ? "Allocation" : "Deduction"; } }
}

/// <summary>
/// Totals for a cancellation, each a plain settable double; none is derived from the others here.
/// </summary>
public class CancellationChargeableDataModel
{
	public double TotalPaidORWaivedAmount { get; set; }
	public double TotalDueInstallmentAmount { get; set; }
	public double NetRefundableAmount { get; set; }
	public double TotalPaidContribution { get; set; }
	public double TotalDueContribution { get; set; }
	public double TotalDueContributionWithinGracePeriod { get; set; }
    public double TotalWaivedContribution { get; set; }
    public double TotalPendingContribution { get; set; }
    public double TotalPendingContributionNew { get; set; }
    public double TotalMedicalCharges { get; set; }
	public double TotalChargableToAgent { get; set; }
	public double TotalChargableToOwner { get; set; }
	public double TotalChargable { get; set; }
    public double StampDuty { get; set; }

}

/// <summary>
/// Unit holding of one fund, priced at the stored bid and offer prices, from which allocated units
/// and cash values are derived on every read.
/// </summary>
public class CashValueDataModel
{
	public int FundCode { get; set; }
	public double OfferPrice { get; set; }
	public double BidPrice { get; set; }
	public string OfferPriceLastDate { get; set; }
	public string LastPriceDate { get; set; }
	public double TotalNoOfUnits { get; set; }
	/// <summary>
	/// Example: TotalNoOfUnits 100, unallocated allocations 15 and unallocated deductions 5 give 20
	/// unallocated and 80 allocated units; the result goes negative if the unallocated counts
	/// exceed the total.
	/// </summary>
	public double TotalNoOfUnitsAllocated { get { return TotalNoOfUnits - TotalNoOfUnitsUnAllocated; } }
	/// <summary>
	/// Sums the two unallocated counts as stored, without any sign handling.
	/// </summary>
	public double TotalNoOfUnitsUnAllocated { get { return TotalNoOfUnitsUnAllocatedAllocations + TotalNoOfUnitsUnAllocatedDeductions; } }
	public double TotalNoOfUnitsUnAllocatedAllocations { get; set; }
	public double TotalNoOfUnitsUnAllocatedDeductions { get; set; }
	public double TotalNIVUnAllocatedDeductions { get; set; }
	public double TotalNIVUnAllocatedAllocations { get; set; }
	/// <summary>
	/// Sums the two stored unallocated NIV amounts; unlike TotalNIVAllocated, this sum is not
	/// rounded.
	/// </summary>
	public double TotalNIVUnAllocated { get { return TotalNIVUnAllocatedAllocations + TotalNIVUnAllocatedDeductions; } }
	/// <summary>
	/// Valued at bid price and rounded to 4 places, e.g. 80 units at 12.3456 gives 987.648. It uses
	/// only allocated units.
	/// </summary>
	public double TotalNIVAllocated { get { return RoundingExtensions.Round(TotalNoOfUnitsAllocated * BidPrice,ProjectGlobalValues.DECIMALS_NIV); } }
	/// <summary>
	/// Adds the NIV of the unallocated units to TotalNIVAllocated.
	/// </summary>
	public double TotalCashValue { get { return TotalNIVAllocated + TotalNIVUnAllocated; } }
	
	/// <summary>
	/// A settable value that is not computed from TotalCashValue or any other member, so it changes
	/// only when assigned.
	/// </summary>
	public double GrandTotalCashValue { get; set; }
}

/// <summary>
/// Request to record a decision on a document, with remarks and a status date kept as a string.
/// </summary>
public class ChangeDocDecisionDataModel
{
	public DocumentHeaderModelILAS doc { get; set; }
	public string Remarks { get; set; }
	public int DecisionCode { get; set; }
	public int ProcessId { get; set; }
    public bool SystemDecision { get; set; }  
    public string DecisionRemarks { get; set; }
    public string StatusDate { get; set; }
    public bool FromNewUnderwriting { get; set; }
}

/// <summary>
/// Request to move a document to a new status; it may carry an AllocationProcessDataModel for a
/// process run tied to the change.
/// </summary>
public class ChangeDocStatusDataModel
{
	public DocumentHeaderModelILAS doc { get; set; }
	public string Remarks { get; set; }
	public int StatusId { get; set; }
	public int ProcessId { get; set; }
	public string ProcessIdRef { get; set; }
	public int ProcessTypeId { get; set; }
	public string StatusDate { get; set; }
	public AllocationProcessDataModel ProcessModel { get; set; }
	public bool FromApprove { get; set; }
	public bool FromNewUnderwriting { get; set; }
}

/// <summary>
/// Input for an account statement request; the date range is given as strings and is not checked
/// for order or format here.
/// </summary>
public class CustomerApiAccountStatementInputModel
{
	public string AllocationType { get; set; }
	public string DateFrom { get; set; }
	public string DateTo { get; set; }
	public string PMDNo { get; set; }
	public bool SendSms { get; set; }
}
