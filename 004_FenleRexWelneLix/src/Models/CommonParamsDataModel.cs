/*
 * Gathers parameters of many kinds into one flat class: organization and branch ids, document
 * keys, date and code ranges, selection flags, voucher and payroll values, and a DataTable of
 * records. It holds no logic, and every member is an auto-property. Value-type members start at 0,
 * false or '\0'. Most strings start at null, but a few start at the empty string, so 0, null and
 * "" do not mean the same thing from one member to the next.
 */
using System.Data;

namespace FenleRex.WelneLix.Models
{
    /// <summary>
    /// Every member is public and settable with no checks, so an instance can be filled in part and
    /// passed on. Members a caller does not set keep their defaults.
    /// </summary>
    public class CommonParamsDataModel
    {
        /// <summary>
        /// OrgId and OrgIdHRMS are separate ints; setting one leaves the other at 0.
        /// </summary>
        public int OrgId { get; set; }
        public int OrgIdHRMS { get; set; }
        public int BranchId { get; set; }

        /// <summary>
        /// PlanCode is an int, so an unset plan reads as 0 and cannot be told apart from a real
        /// code of 0.
        /// </summary>
        public int PlanCode { get; set; }

        public string GroupCode { get; set; }
        public string LossTypeCode { get; set; }
        public string EffectiveDateCode { get; set; }
        /// <summary>
        /// SP_CODE is used with its name exactly as written; C# matches property names by exact
        /// case.
        /// </summary>
        public string SP_CODE { get; set; }
        public string TaxYear { get; set; }
        public string CategoryCode { get; set; }
        public string BranchCode { get; set; }
        public string BankBranch { get; set; }
        public string AccountCode { get; set; }
        public string EventDate { get; set; }
        public string BankAccountCode { get; set; }
        public string VoucherCode { get; set; }
        /// <summary>
        /// Status and the other plain string members start at null, so a caller that reads them
        /// without setting them must allow for null.
        /// </summary>
        public string Status { get; set; }

        public string SubOrdinatesList { get; set; }
        
        public int AppId { get; set; }

        public int HeaderId { get; set; }

        /// <summary>
        /// ActiveBranch starts as the empty string rather than null, so string calls on it need no
        /// null check unless a caller assigns null.
        /// </summary>
        public string ActiveBranch { get; set; } = "";
        public string PayerSameTag { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }

        public int SerialNo { get; set; }

        public int COMPANYCODE { get; set; }
        public int FUND_ID { get; set; }
        public int KnockoffId { get; set; }
        public string KnockoffDate { get; set; }
        public int FiscalYear { get; set; }
        public int ProcessTypeId { get; set; }

        public string CurrencyCode { get; set; }
        public string User { get; set; }
        public string SubledgerType { get; set; }
        /// <summary>
        /// ValueSetId also starts as the empty string, unlike the strings around it.
        /// </summary>
        public string ValueSetId { get; set; } = "";
        /// <summary>
        /// SL_CODE (int) and Sl_Code (string) are distinct properties that differ only in case and
        /// type; setting one does not change the other.
        /// </summary>
        public int SL_CODE { get; set; }
        public string Sl_Code { get; set; }

        public string AdvicePaymentType { get; set; }

        public string SetupName { get; set; }
        public string DocType { get; set; }

        /// <summary>
        /// DocNo, DocYear, MasterRefNo, EndorsementNo, ItemNo and RefNo are strings, so a value
        /// such as "0042" keeps its leading zeros, which an int member would drop.
        /// </summary>
        public string DocNo { get; set; }
        public string RecordType { get; set; }
        public string DocYear { get; set; }
        public string MasterRefNo { get; set; }
        public string EndorsementNo { get; set; }
        public string ItemNo { get; set; }
        public string RefNo { get; set; }
        
        public int CalculationOrder { get; set; }
        /// <summary>
        /// This PaymentTerm is an int, while CommonLabelsDataModel.PaymentTerm is a label string;
        /// the two share only a name.
        /// </summary>
        public int PaymentTerm { get; set; }
        public string IssueDate { get; set; }
        public string Gender { get; set; }
        public string SmokerTag { get; set; }
        public int RiderCode { get; set; }
        public string ReferenceKey { get; set; }
        public string PrNo { get; set; }
        /// <summary>
        /// DateFrom and DateTo are plain strings; this class does no parsing or range check, so
        /// their format is whatever the caller writes, and DateFormat is a separate member.
        /// </summary>
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public int ClientCode { get; set; }
        public int EmployeeDetailCode { get; set; }
        public string ClientBranchEntityType { get; set; }
        public int BusUnitCode { get; set; }
        public int ClientHeaderId { get; set; }
        public string ClientType { get; set; }
        public string DateType { get; set; }
        public string StatusType { get; set; }
        public int TreatyCode { get; set; }
        public string TreatyType { get; set; }
        public int TariffCode { get; set; }
        public int TreatyDetailCode { get; set; }
        public int DiscountCode { get; set; }
        public int BenefitCode { get; set; }
        public int RateCode { get; set; }
        public int SubBenefitCode { get; set; }
        public string CountryCode { get; set; }
        public string SelectedDepatment { get; set; }
        public string StateCode { get; set; }
        public string TakafulType { get; set; }
        public string SubmitTag { get; set; }
        public string AgencyType { get; set; }
        public string VoucherStatus { get; set; }

        public int PolicyYear { get; set; }
        public string PolicyNo { get; set; }

        public string SLBreakUp { get; set; }

        /// <summary>
        /// The From/To members for voucher type, COA code, cost center, branch and product codes
        /// are independent properties, and nothing here keeps From at or below To.
        /// </summary>
        public string VoucherTypeFrom { get; set; }
        public string VoucherTypeTo { get; set; }
        public string VoucherType { get; set; }
        public string COACodeFrom { get; set; }
        public string COACodeTo { get; set; }
        public string CostCenterFrom { get; set; }
        public string CostCenterTo { get; set; }
        public int BranchFrom { get; set; }
        public int BranchTo { get; set; }
        public string SLFrom { get; set; }
        public int BankCode { get; set; }
        public int MainProductCode { get; set; }
        public int SubProductCode { get; set; }
        /// <summary>
        /// SubProductCodeFrom, MainProductCodeTo and SubProductCodeTo are ints, so an unset bound
        /// reads as 0 rather than as missing.
        /// </summary>
        public int SubProductCodeFrom { get; set; }
        public int MainProductCodeTo { get; set; }
        public int SubProductCodeTo { get; set; }
        public int PolicyTerm { get; set; }
        public int PayrollCalanderID { get; set; }
        public int PayTimePeriodDatesID { get; set; }
        public int LocationId { get; set; }
        public string LocationStr { get; set; }
        public int EmployeeID { get; set; }
        public int ElementID { get; set; }
        public int SettlementId { get; set; }
        public int OccupationGroupCode { get; set; }

        public int IssueCount { get; set; }
        public string DOC_PRINTING_CODE { get; set; }
        public int OrderBySeq { get; set; }
        /// <summary>
        /// age is lower-case, which matters wherever members are matched by exact name.
        /// </summary>
        public int age { get; set; }
        public int ExpenseMarginCode { get; set; }

        public int TotalPerson { get; set; }
        public int ChannelId { get; set; }
        public int ModelId { get; set; }
        public string AgentId { get; set; }
        /// <summary>
        /// AgentId and CommaSeparatedAgentIDs are both plain strings; this class does not split or
        /// check either one.
        /// </summary>
        public string CommaSeparatedAgentIDs { get; set; }
        public int PartnerId { get; set; }
        public int GroupId { get; set; }
        public int RegionId { get; set; }
        public int PartnerBranchId { get; set; }
        /// <summary>
        /// GrossContribution is a double, so amounts are stored in binary floating point; for
        /// example, 0.1 + 0.2 does not equal 0.3 exactly.
        /// </summary>
        public double GrossContribution { get; set; }
        public int DesignationLevel { get; set; }
        public int DesignationId { get; set; }
        
        public string CNIC { get; set; }
        public string NTN { get; set; }
        public string Name1 { get; set; }
        public string ConvertedDocNo { get; set; }
        public string FromDate { get; set; }
        public string DateFormat { get; set; }
        public string ToDate { get; set; }
        public string DecisionCode { get; set; }
        public string FromDateSubmit { get; set; }
        public string ToDateSubmit { get; set; }

        public string AdviceNo { get; set; }
        public string ActivityCode { get; set; }
        public string MoneyTransferSource { get; set; }
        public string REQ_DTL_CODE { get; set; }
        public int BatchNo { get; set; }
        public string SubledgerAccountCode { get; set; }
        public string SubledgerAccountName { get; set; }

        public string HDCode { get; set; }
        public string SlabId { get; set; }
        /// <summary>
        /// The Is...Selected flags all default to false, and each is an independent bool, so any
        /// combination can be set, including all true or none.
        /// </summary>
        public bool IsJobSelected { get; set; }
        public bool IsCandidateSelected { get; set; }
        public bool IsAdviceNoSelected { get; set; }
        public bool IsVoucherDateSelected { get; set; }
        public bool IsSubledgerSelected { get; set; }
        public bool IsSubledgerNameSelected { get; set; }

        public bool IsFromDecisionUpdate { get; set; }
        
        public bool IsFromAgentView { get; set; }

        public bool IsAdviceTypeSelected { get; set; }
        public bool IsAdviceGroupSelected { get; set; }
        public bool IsSlAccountCodeSelected { get; set; }
        public bool IsCnicCodeSelected { get; set; }
        public bool IsNtnCodeSelected { get; set; }
        public bool IsActualAdviceTypeSelected { get; set; }
        public bool IsVoucherReferenceNumberSelected { get; set; }

        /// <summary>
        /// IsEditMode defaults to false, so an instance is in non-edit mode unless a caller sets
        /// it.
        /// </summary>
        public bool IsEditMode { get; set; }
        public string LoggedUserRole { get; set; }

        public string SubledgerBreakUp { get; set; }

        public string EffectiveDate { get; set; }
        public int RequirementCode { get; set; }
        public double SumCovered { get; set; }

        /// <summary>
        /// VoucherHeader, VoucherDetail and VoucherSubDetail are object references that start as
        /// null. VoucherDetail and VoucherSubDetail are two separate properties of the same type.
        /// </summary>
        public GLApp.VoucherHeaderModel VoucherHeader { get; set; }
        public GLApp.VoucherDetailModel VoucherDetail { get; set; }
        public GLApp.VoucherDetailModel VoucherSubDetail { get; set; }
        public string DeleteFlag { get; set; }
        public int TerminationId { get; set; }
        public string TerminationType { get; set; }
        /// <summary>
        /// PRReceiptIL and Dimensions are also references left at null until assigned, so readers
        /// must check them before use.
        /// </summary>
        public GLApp.ProvisionalReceiptILHeaderModel PRReceiptIL { get; set; }
        public GLAS.DimensionDataModel Dimensions { get; set; }

        /// <summary>
        /// The upper-case members are plain properties like the rest. Flags such as LOCK_FLAG,
        /// POST_FLAG and POLICY_HOLD_FLAG are strings, not bools, so their allowed values are
        /// whatever callers agree on.
        /// </summary>
        public int SETT_NO { get; set; }
        public int REINSTATE_ID { get; set; }
        /// <summary>
        /// AGENT_ID is an int and AgentId is a string; they are separate members and are not kept
        /// in step.
        /// </summary>
        public int AGENT_ID { get; set; }
        public string REINSTATE_DATE { get; set; }
        public int REINSTATE_REASON { get; set; }
        public string LOCK_FLAG { get; set; }
        public string ENTITY_TYPE { get; set; }
        public string ENTITY_CODE { get; set; }
        public string LOCKED_DATE { get; set; }
        public string LOCKED_BY { get; set; }
        public string POST_FLAG { get; set; }
        public string POSTED_DATE { get; set; }
        public string POSTED_BY { get; set; }
        public string CREATED_BY { get; set; }
        public string CREATION_DATE { get; set; }
        public string LAST_UPDATED_BY { get; set; }
        public string LAST_UPDATE_DATE { get; set; }
        public string POLICY_HOLD_FLAG { get; set; }
        public int TRANSFER_ID { get; set; }
        public string TRANSFER_DATE { get; set; }
        public int TRANSFER_REASON { get; set; }
        public string TRANSFER_TYPE { get; set; }
        public int PrevAgentId { get; set; }
        public int PROCESS_ID { get; set; }
        public string PROCESS_TYPE { get; set; }
        /// <summary>
        /// IsCostCenter through IsClaimNo are independent bools that default to false; ClaimNo is a
        /// separate string that starts at null whatever IsClaimNo holds.
        /// </summary>
        public bool IsCostCenter { get; set; }
        public bool IsBusinessUnit { get; set; }
        public bool IsLineOfBusiness { get; set; }
        public bool IsLocation { get; set; }
        public bool IsEmployee { get; set; }
        public bool IsPolNo { get; set; }
        public bool IsPolyear { get; set; }
        public bool IsChannel { get; set; }
        public bool IsAgent { get; set; }
        public bool IsClaimNo { get; set; }
        public string ClaimNo { get; set; }
        public int ChangeId { get; set; }
        public int PreviousSupervisorId { get; set; }
        public int NewSupervisorId { get; set; }
        public string ChangeReason { get; set; }
        public string ChangeDate { get; set; }


        public int LevelChangeId { get; set; }
        public int PreviousLevelId { get; set; }
        public int NewLevelId { get; set; }
        public string LevelChangeReason { get; set; }
        public string LevelChangeDate { get; set; }
        public string LevelType { get; set; }
        /// <summary>
        /// dtRecords starts as null, so a caller must assign a DataTable before reading rows from
        /// it. It is the member that needs the System.Data import.
        /// </summary>
        public DataTable dtRecords { get; set; }
        public string PolicyNoFrom { get; set; }
        public string PolicyNoTo { get; set; }
        public string ClearTag { get; set; }
        public string PhoneNo { get; set; }
        public string MontBatchNo { get; set; }


        public string AdviceNoFrom { get; set; }
        public string AdviceNoTo { get; set; }


        public string VoucherNoFrom { get; set; }
        public string VoucherRefNo { get; set; }
        public string VoucherNoTo { get; set; }
        public string VoucherNature { get; set; }
        /// <summary>
        /// EmployeeIDStr here and EmployeeIdStr further down are two distinct string properties
        /// because their names differ in case.
        /// </summary>
        public string EmployeeIDStr { get; set; }
        /// <summary>
        /// The explicit false initializer gives the same value the bool default would.
        /// </summary>
        public bool IsAllSelected { get; set; } = false;
        public string BankAbbreviation { get; set; }
        public int MakeId { get; set; }
        public int ApplicationId { get; set; }
        public int PPSPartyCode { get; set; }
        public string AdviceNature { get; set; }
        public string AdviceType { get; set; }
        public string AdviceGroup { get; set; }

        public string TaskDate { get; set; }
        public string TaskMonth { get; set; }
        public string TaskYear { get; set; }

        public string LoggedUserId { get; set; }
        public string COA_CODE { get; set; }
        public string COA_LEVEL { get; set; }
        public string VoucherDescription { get; set; }
        public int Detail_SR_No { get; set; }

        public int PolicyId { get; set; }
        public bool IsBatchNumberSelected { get; set; }

        public string BatchNumber { get; set; }
        public string ContainerId { get; set; }
        public string Member { get; set; }
        public string LetterReason { get; set; }
        public string LetterRequest { get; set; }

        public string RecipientEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string PlanId { get; set; }
		 public string EmployeeIdStr { get; set; }

        /// <summary>
        /// CommissionCycleId (string) and CommisionCycleId (int), further down, are spelled
        /// differently, so they are separate members with separate types.
        /// </summary>
        public string CommissionCycleId { get; set; }
        public int RegimeId { get; set; }
        public int TaxCode { get; set; }
        public int JurisdictionId { get; set; }
        public int TaxDetailCode { get; set; }
        public int ParentKey { get; set; }
        public string MatrixId { get; set; }
        public int competencyID { get; set; }
        public int TypeCode { get; set; }
        public int EventCode { get; set; }
        public int MenuId { get; set; }
        public int SalaryId { get; set; }
        public int ReceiptNo { get; set; }
        public string PR_YEAR { get; set; }
        public string PR_MONTH { get; set; }
        public string FormId { get; set; }
        public string ManagerID { get; set; }
        public string COA_NATURE { get; set; }

        public string TRANSACTION_TYPE { get; set; }
        /// <summary>
        /// MANUALTAG is a char, so when unset it holds '\0', not a space or a letter.
        /// </summary>
        public char MANUALTAG { get; set; }

        /// <summary>
        /// These lower-case isXSelected flags are separate from the similarly named IsXSelected
        /// flags above; for example, isVoucherDateSelected and IsVoucherDateSelected are two
        /// members.
        /// </summary>
        public bool isCreatedBySelected { get; set; }
        public bool isYearSelected { get; set; }
        public bool isVoucherStatusSelected { get; set; }
        public bool isVoucherDateSelected { get; set; }
        public string ImpactCategory { get; set; }
        public int ApproverOrder { get; set; }
        public int ProcessId { get; set; }

        /// <summary>
        /// SerialNumber and SerialNo are separate int members, and both default to 0.
        /// </summary>
        public int SerialNumber { get; set; }


        public int CommisionCycleId { get; set; }
        /// <summary>
        /// TransferredAmount is a double, so it carries the same binary-rounding behavior as
        /// GrossContribution.
        /// </summary>
        public double TransferredAmount { get; set; }
        public int AllocationId { get; set; }
        public int TransferToAgent { get; set; }
        public int AssigneeCode { get; set; }

        public int Order_No { get; set; }
        public string TradeType { get; set; }
        public string TransactionType { get; set; }
        /// <summary>
        /// Quantity and Price are strings, so any arithmetic needs parsing by the caller, and this
        /// class does not check that they hold numbers.
        /// </summary>
        public string Quantity { get; set; }
        public string Price { get; set; }

        public string OrderDate { get; set; }

        public int JobId { get; set; }
        public string CandidateId { get; set; }

        public string BankRepresentativeName { get; set; }
        public int Loan_Req_Id { get; set; }
        /// <summary>
        /// AsDate starts at null, while AsAtDate and AsONDate start as the empty string; the three
        /// are distinct members.
        /// </summary>
        public string AsDate { get; set; }





        /// <summary>
        /// CommunicationChannel starts as "" and FromUnitSimulator starts as false, so both have a
        /// defined value without being set.
        /// </summary>
        public string CommunicationChannel { get; set; } = "";
        public bool FromUnitSimulator { get; set; } = false;

        /// <summary>
        /// AsAtDate, AgentName and PolicyHolderName start as the empty string, so string operations
        /// on them need no null check unless null is assigned.
        /// </summary>
        public string AsAtDate { get; set; } = "";
        public string AgentName { get; set; } = "";
        public string PolicyHolderName { get; set; } = "";
        public string PersistencyType { get; set; }
        public string ProductionType { get; set; }
        public int BundleId { get; set; }
        /// <summary>
        /// The string arrays start as null, not empty, so a foreach over an unset array throws
        /// NullReferenceException.
        /// </summary>
        public string[] ProductionPartner { get; set; }
        public string[] SelectedChannels { get; set; }
        public string[] SelectedModels { get; set; }
        public string[] SelectedProducts { get; set; }
        /// <summary>
        /// BaseDocNumber uses string.Empty, which is the same value as "".
        /// </summary>
        public string BaseDocNumber { get; set; } = string.Empty;

        public string AsONDate { get; set; } = "";

        /// <summary>
        /// PaymentMode starts as ""; it is a value field, separate from the PaymentMode label in
        /// CommonLabelsDataModel.
        /// </summary>
        public string PaymentMode { get; set; } = "";
    }
}
