/*
 * Holds one ILAS document header, either a policy (DocType "P") or a quotation ("Q"), as a model
 * built on TakafulDocDataModel, with paired "Old" fields that keep a prior value next to the
 * current one. Tag strings such as PostingTag or CancelTag become boolean properties, and
 * AlterationType and NonFinancialSubActivityCode are matched against ProjectGlobalValues constants
 * to classify an alteration. Navigation methods load the linked illustration, proposal or policy
 * through IllustrationHeaderUtility and DocHeaderUtilityILAS, optionally on the caller's
 * OracleCommand. Totals over the Riders and Loadings lists add up contributions of entries that
 * are still live. Where-clause builders, matching OracleParameter arrays and a reflection indexer
 * expose the document key and properties to other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// One header row of IL_DOC_HEADER_T plus its derived flags. OrgId, BranchId, RecordType,
    /// DocumentNo and DocumentYear are not declared here; they are inherited, and DocNo and Year
    /// only forward to the last two. Riders, Loadings, Funds and FAP stay null until a caller fills
    /// them, so every total below checks for null before it reads them.
    /// </summary>
    public class DocumentHeaderModelILAS : TakafulDocDataModel
    {
        /// <summary>
        /// Plain flag with no logic in this class; it starts false.
        /// </summary>
        public bool FromPMDUnderwriting { get; set; } = false;
        /// <summary>
        /// Starts true, unlike the other flags, so it stays set unless a caller clears it.
        /// </summary>
        public bool FromApproveProposal { get; set; } = true;
        public int SerialNo { get; set; } = 0;
        /// <summary>
        /// Each name field and its Old twin start as empty strings rather than null, so comparing a
        /// current name with its Old value on a fresh model never meets a null.
        /// </summary>
        public string FirstName1 { get; set; } = "";
        public string FirstName1Old { get; set; } = "";

        public string MiddleName1 { get; set; } = "";
        public string MiddleName1Old { get; set; } = "";

        public string LastName1 { get; set; } = "";
        public string LastName1Old { get; set; } = "";

        public string RevisedTagIllustration { get; set; } = "";


        /// <summary>
        /// Plain caller-set flags; nothing in this class reads them.
        /// </summary>
        public bool IsFromDecisionUpdateSection { get; set; } = false;
        public bool FromUnderwritingEntryIllustrationRevision { get; set; } = false;


        /// <summary>
        /// The product codes are ints, but every where clause below writes them inside quotes, so
        /// MainProductCode 12 becomes MAIN_PRODUCT_CODE='12'.
        /// </summary>
        public int MainProductCode { get; set; }
        public int SubProductCode { get; set; }
        public int RateTypeId { get; set; }

        public string Product_Code { get; set; }

        public string Settlement_tag { get; set; }
        public int TopUp_id { get; set; }
        public string TopUp_tag { get; set; }
        public string BundleCode { get; set; }

        public int Sett_no { get; set; }
        public string InsuType { get; set; }

        /// <summary>
        /// P-Policy
        /// Q-Qoutation
        /// </summary>
        public string DocType { get; set; }
        /// <summary>
        /// Description text only; DocType itself decides IsPolicy and IsQuotation.
        /// </summary>
        public string DocTypeDesc { get; set; }
        /// <summary>
        /// DocumentNo
        /// </summary>
        public string DocNo { get { return DocumentNo; } set { DocumentNo = value; } }
        /// <summary>
        ///  DocumentYear
        /// </summary>
        public string Year
        {
            // Year stores nothing of its own: it reads and writes the inherited DocumentYear, and
            // every where clause below uses it for DOCUMENT_YEAR.
            get { return DocumentYear; }
            set { DocumentYear = value; }
        }



        /// <summary>
        /// Kept as text and written as ISSUE_COUNT in the key; GetDocOnIssueCountOne loads a
        /// version of the document by ReferenceKey rather than by this value.
        /// </summary>
        public string IssueCount { get; set; }

        public string ApplicationId { get; set; }
        /// <summary>
        /// Only GetWhereCondWithAllocationId puts this into a filter.
        /// </summary>
        public string AllocationId { get; set; }
        /// <summary>
        /// Stored as text but read as a number by IsAlteration: "0" or empty means no alteration,
        /// and any value above zero marks one.
        /// </summary>
        public string EndorsementNo { get; set; }
        public string RefNo { get; set; }
        public string DOC_REFERENCE_NO { get; set; }

        public string ClientCode { get; set; }
        public string AgentCode { get; set; }

        public string PersonId { get; set; }
        public string DOB1 { get; set; }
        public string ToDateStatement { get; set; }
        public string FolioCode { get; set; }
        /// <summary>
        /// dd/MM/yyyy
        /// </summary>
        public string IssueDate { get; set; }
        /// <summary>
        /// dd/MM/yyyy
        /// </summary>
        public string CommDate { get; set; }
        /// <summary>
        ///dd/MM/yyyy
        /// </summary>
        public string ExpiryDate { get; set; }
        /// <summary>
        /// Amount fields are doubles; sums built from them in the totals below follow
        /// floating-point rounding.
        /// </summary>
        public double SumInsured { get; set; }
        public double GrossPremium { get; set; }
        public double NetPremium { get; set; }
        public double PolicyCharges { get; set; }

        public string Occupation_Class { get; set; }
        public string PeriodType { get; set; }
        public string PaymentMode { get; set; }
        public string PaymentModeDesc { get; set; }
        public string OccupationalClassBasedOn { get; set; }       
        public string CostCenterCode { get; set; }
        public string ConvertTag { get; set; }
        public string ReviseTag { get; set; }
        public string ConvertProposalTag { get; set; }
        /// <summary>
        /// Separate from Occupation_Class above; both are plain caller-set strings.
        /// </summary>
        public string OccupationalClass { get; set; }
        public string MasterRefNo { get; set; }
        /// <summary>
        /// Its meaning depends on DocType: GetIllustration uses it as the illustration key for a
        /// quotation, while GetProposal uses it as the proposal key for a policy.
        /// </summary>
        public string BaseDocNo { get; set; }
        public string BaseDocNoKey { get; set; }
        /// <summary>
        /// Compared by exact, case-sensitive equality in every IsAlterationType property; null or
        /// empty matches none of them.
        /// </summary>
        public string AlterationType { get; set; }
        /// <summary>
        /// dd/MM/yyyy
        /// </summary>
        public string AlterationDate { get; set; }
        /// <summary>
        /// Only the exact value "Y" counts as posted in IsPosted and Status.
        /// </summary>
        public string PostingTag { get; set; }
        /// <summary>
        /// "Y" drives both IsSubmittedToUnderWriter and the "Submitted to Underwriter" branch of
        /// Status.
        /// </summary>
        public string SubmitTag { get; set; }
        public string ProductDesc { get; set; }
        public string ProductCategory { get; set; }
        public string Gender1 { get; set; }
        public string IllustrationRefNo { get; set; }
        /// <summary>
        /// Key GetIllustration uses for a policy; IsDataCurrupted reports true when a policy lacks
        /// it.
        /// </summary>
        public string IllustrationRefNoKey { get; set; }
        public double SuspenseAmountRegular { get; set; }
        public double SuspenseAmountTopUp { get; set; }
        public double SumCoveredModal { get; set; }
        public double SumCoveredAnnual { get; set; }
        public double BasicContributionAnnual { get; set; }
        public double BasicContributionModal { get; set; }
        public double ContributionIndexation { get; set; }
        public double SumCoveredIndexation { get; set; }
        public double TotalContributionModal { get; set; }
        public double OfferSpread { get; set; }

        /// <summary>
        /// Age1 and the fields below pair with the Old set further down, which holds values to
        /// compare with during an alteration.
        /// </summary>
        public int Age1 { get; set; }

        public int BenefitCode { get; set; }
        /// <summary>
        /// Compared against ProjectGlobalValues status constants in IsStatusLapsed, IsStatusHold
        /// and IsCancelled.
        /// </summary>
        public int DocStatus { get; set; }

        public string DocStatusDesc { get; set; }
        public string MembershipType { get; set; }
        /// <summary>
        /// One value of this code alone makes IsCancelled true, whatever DocStatus and CancelTag
        /// say.
        /// </summary>
        public int DecisionCode { get; set; }
        public int DecisionCodeSystem { get; set; }
        public string DecisionReason { get; set; }
        public int PolicyTerm { get; set; }
        public int CoverMultiple { get; set; }
        public int RiderTerm { get; set; }
        public int PaymentTerm { get; set; }
        public int ChannelId { get; set; }
        public int ModelId { get; set; }
        public int AgentIdOnHeader { get; set; }
        /// <summary>
        /// Both AgentId and AgentIdOnHeader are plain ints that this class never reads.
        /// </summary>
        public int AgentId { get; set; }
        public int PartnerId { get; set; }
        public string AgentBranchId { get; set; }
        public int CancellationType { get; set; }
        public int ChargeableFrom { get; set; }
        public double ChargeableAmount { get; set; }
        public int BasicBenefitCode { get; set; }
        public string RiskProfile { get; set; }
        public string RiskProfileComments { get; set; }
        public string ContributionType { get; set; }
        public string CustomerProfileComments { get; set; }
        public string DecisionDesc { get; set; }
        public string DecisionDescSystem { get; set; }
        public string StatusDesc { get; set; }
        public string CNICNo { get; set; }
        public string CNICNoOld { get; set; }
        public string ConvertedDocNo { get; set; }
        /// <summary>
        /// Key that GetPolicy follows from a quotation to the policy it became.
        /// </summary>
        public string ConvertedDocNoKey { get; set; }
        public string CurrencyCode { get; set; }
        public string ClientDesc { get; set; }
        /// <summary>
        /// Null or empty is read as "payer same" by IsPayerSame; only a non-empty value other than
        /// "Y" means a separate payer.
        /// </summary>
        public string PayerSameTag { get; set; }
        public string PayerCode { get; set; }
        public string PayerDesc { get; set; }
        /// <summary>
        /// CancelTag is only one of several inputs to IsCancelled; RejectTag alone decides
        /// IsRejected.
        /// </summary>
        public string CancelTag { get; set; }
        public string RejectTag { get; set; }
        public string DocDispatchDate { get; set; }
        public string DocReceivingDate { get; set; }
        public string DocReceivingAcknowledgementDate { get; set; }
        public string CancellationRequestDate { get; set; }
        public string ConsignmentNo { get; set; }
        /// <summary>
        /// Any non-empty value, even whitespace, makes IsApproved true.
        /// </summary>
        public string ApprovedBy { get; set; }
        /// <summary>
        /// Both codes are text; the sub-activity one is parsed to an int by the non-financial
        /// properties, which throw on non-numeric text.
        /// </summary>
        public string NonFinancialActivityCode { get; set; }
        public string NonFinancialSubActivityCode { get; set; }
        public string ReportType { get; set; }
        public string ReportName { get; set; }

        /// <summary>
        /// Old values sit next to the current ones; only BasicContributionModalOld is read in this
        /// class, by IsAlterationTypeValidForFaceValueChange.
        /// </summary>
        public int Age1Old { get; set; }
        public string DOB1Old { get; set; }
        public string Gender1Old { get; set; }
        public string PaymentModeOld { get; set; }
        public int PaymentTermOld { get; set; }
        public int PolicyTermOld { get; set; }
        public int CoverMultipleOld { get; set; }
        public double SumCoveredModalOld { get; set; }
        public double SumCoveredOriginal { get; set; }
        /// <summary>
        /// If left at its default 0, a positive BasicContributionModal is never below it, so the
        /// reduction test in IsAlterationTypeValidForFaceValueChange stays false.
        /// </summary>
        public double BasicContributionModalOld { get; set; }
        public double ContributionIndexationOld { get; set; }
        public double SumCoveredIndexationOld { get; set; }
        public double FundSwitchCharges { get; set; }
        public string FundSwitchChargesTag { get; set; }
        public string IllustrationRevisedTag { get; set; }
        public int ReferenceProcessId { get; set; }

        /// <summary>
        /// Approval is read from ApprovedBy being filled, not from a tag or status.
        /// </summary>
        public bool IsApproved
        {
            get { return !string.IsNullOrEmpty(ApprovedBy); }
        }


        public bool IsPosted
        {
            // Exact, case-sensitive compare: "y", null or empty all read as not posted.
            get { return PostingTag == "Y"; }
        }

        public bool IsPayerSame
        {
            get
            {
                // Missing data defaults to true: only an explicit value such as "N" makes the
                // payer different.
                return (string.IsNullOrEmpty(PayerSameTag) || PayerSameTag == "Y");
            }
        }

        public bool IsStatusLapsed
        {
            get
            {
                // True for any of the three lapse statuses; any other DocStatus, including 0 on a
                // fresh model, gives false.
                return (DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_CHARGED ||
                    DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_NON_PAYMENT) ||
                    DocStatus == ProjectGlobalValues.DOC_STATUS_LAPSE_FORFEITED;
            }
        }

        public bool IsStatusHold
        {
            get
            {
                // Based on DocStatus only; IsPolicyOnHold below reads PolicyHoldFlag, so the two
                // can differ.
                return DocStatus == ProjectGlobalValues.DOC_STATUS_PMD_HOLD;
            }
        }


        public string AutoRenewalTopupTag { get; set; }
        public string AutoRenewalTopupEffectiveDate { get; set; }
        public string AutoRenewalTopupTagOld { get; set; }
        /// <summary>
        /// "Y" here alone is enough to make IsAlterationTypeValidForFaceValueChange true.
        /// </summary>
        public string FaceValueIncreaseFromContributionAlteration { get; set; }

        public string SmokerTag { get; set; }
        public string PrDate { get; set; }
        public string CreationDate { get; set; }

        public double PrAmount { get; set; }
        public int TotalScore { get; set; }

        public double NIVAdjustmentAmountRegular { get; set; }

        public double NIVAdjustmentAmountAdhoc { get; set; }
        public string FirstSubmissionDate { get; set; }
        public string PolicyHoldFlag { get; set; }
        /// <summary>
        /// Exact "Y" only, independent of DocStatus and IsStatusHold.
        /// </summary>
        public bool IsPolicyOnHold { get { return PolicyHoldFlag == "Y"; } }

        public string AssighneeTag { get; set; }

        /// <summary>
        /// Member and owner details are separate object references; this class only holds them and
        /// never fills or reads them.
        /// </summary>
        public PersonalInfoDataModel PersonalInfoMember { get; set; }
        public PersonalInfoDataModel PersonalInfoOwner { get; set; }
        public ProfessionalInfoDataModel ProfessionalInfoMember { get; set; }
        public ProfessionalInfoDataModel ProfessionalInfoOwner { get; set; }


        /// <summary>
        /// Shorthand that passes a null command to the overload below.
        /// </summary>
        public IllustrationHeaderDataModel GetIllustration()
        {
            return GetIllustration(null);
        }

        /// <summary>
        /// Picks the key by document kind: a policy follows IllustrationRefNoKey, a quotation
        /// follows BaseDocNoKey. Any other DocType, including null, throws a plain Exception before
        /// anything is loaded. The command is passed through unchanged, so the lookup can run
        /// inside the caller's transaction.
        /// </summary>
        public IllustrationHeaderDataModel GetIllustration(OracleCommand command)
        {
            IllustrationHeaderDataModel illustration = null;

            if (IsPolicy)
                illustration = IllustrationHeaderUtility.GetDocObj(IllustrationRefNoKey, command);
            else if (IsQuotation)
                illustration = IllustrationHeaderUtility.GetDocObj(BaseDocNoKey, command);
            else
                throw new Exception("Not a valid Document");

            return illustration;
        }

        /// <summary>
        /// Checks exactly the keys the navigation methods depend on: a policy needs
        /// IllustrationRefNoKey and BaseDocNoKey, a quotation needs BaseDocNoKey. Any other DocType
        /// returns false, although GetIllustration throws for such a document.
        /// </summary>
        public bool IsDataCurrupted
        {
            get
            {
                if (IsPolicy)
                {
                    if (string.IsNullOrEmpty(IllustrationRefNoKey) || string.IsNullOrEmpty(BaseDocNoKey))
                        return true;
                }
                else if (IsQuotation)
                {
                    if (string.IsNullOrEmpty(BaseDocNoKey))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only a policy can go back to its proposal: BaseDocNoKey is loaded with record type "O"
        /// and DOC_TYPE_PROPOSAL. A quotation or any other DocType throws.
        /// </summary>
        public DocumentHeaderModelILAS GetProposal(OracleCommand command = null)
        {
            DocumentHeaderModelILAS doc = null;
            if (IsPolicy)
                doc = DocHeaderUtilityILAS.GetDocObj(BaseDocNoKey, "O", ProjectGlobalValues.DOC_TYPE_PROPOSAL, command);
            else
                throw new Exception("Not a valid Document");

            return doc;
        }


        /// <summary>
        /// Reverse of GetProposal for a quotation: ConvertedDocNoKey is loaded as a policy with
        /// record type "O". Unlike GetProposal, the command has no default and must be passed, even
        /// as null.
        /// </summary>
        public DocumentHeaderModelILAS GetPolicy(OracleCommand command)
        {
            DocumentHeaderModelILAS doc = null;
            if (IsQuotation)
                doc = DocHeaderUtilityILAS.GetDocObj(ConvertedDocNoKey, "O", ProjectGlobalValues.DOC_TYPE_POLICY, command);
            else
                throw new Exception("Not a valid Document");

            return doc;
        }

        /// <summary>
        /// Worked out again by DocHeaderUtilityILAS on every read, so it follows the current field
        /// values; GetDocOnIssueCountOne feeds it to the loader.
        /// </summary>
        public string ReferenceKey
        {
            get
            {
                return DocHeaderUtilityILAS.GetReferenceKey(this);
            }
        }

        /// <summary>
        /// Also recomputed on each read by the utility; nothing in this class uses it.
        /// </summary>
        public string ApiReferenceKey
        {
            get
            {
                return DocHeaderUtilityILAS.GetApiReferenceKey(this);
            }
        }

        /// <summary>
        /// Reloads the document through DocHeaderUtilityILAS.GetDocObj using this header's
        /// ReferenceKey and DocType with record type "O", four true flags and an effective date. A
        /// "Document Not Found" error is swallowed only when DocumentNo is "000298", and then the
        /// current instance is returned. Every other failure is rethrown.
        /// </summary>
        public DocumentHeaderModelILAS GetDocOnIssueCountOne(OracleCommand command = null, string EffectiveDate = null)
        {
            // A missing date becomes today's local date in the same dd/MM/yyyy text form the date
            // fields use.
            if (string.IsNullOrEmpty(EffectiveDate))
                EffectiveDate = DateTime.Now.ToString("dd/MM/yyyy");
            try
            {
                return DocHeaderUtilityILAS.GetDocObj(this.ReferenceKey, "O", this.DocType, command, true, true, true, true, EffectiveDate);
            }
            catch (Exception ex)
            {
                // The match is a substring test on the message text, so a changed message wording
                // changes which branch runs.
                if (ex.Message.Contains("Document Not Found"))
                {
                    if (DocumentNo != "000298")
                        throw ex;
                }
                else
                    throw;
            }
            
            // Reached only through the swallowed not-found case, so the caller gets this unchanged
            // header back, not a reloaded one.
            return this;
        }

        /// <summary>
        /// The order of tests matters: a header that is not posted reads "Un-Posted" even if it was
        /// submitted. A posted header with SubmitTag "Y" that is a quotation or a reinstatement
        /// alteration reads "Submitted to Underwriter". Every other posted header reads "Active",
        /// including cancelled or lapsed ones, since those flags are not checked here.
        /// </summary>
        public string Status
        {
            get
            {
                if (PostingTag != "Y")
                    return "Un-Posted";
                else if (SubmitTag == "Y" && (IsQuotation || IsAlterationTypeReinstatement))
                    return "Submitted to Underwriter";
                else
                    return "Active";
            }
        }

        #region SHARED METHODS

        /// <summary>
        /// Returns the static DocHeaderUtilityILAS.DocNoKey, so every instance gives the same value
        /// whatever its own fields hold.
        /// </summary>
        public override string DocNoKey
        {
            get
            {
                return DocHeaderUtilityILAS.DocNoKey;
            }
        }


        /// <summary>
        /// These overrides give the base model the column and table names, IL_DOC_HEADER_T with
        /// DOCUMENT_NO and DOCUMENT_TYPE, that ILAS headers live in.
        /// </summary>
        public override string DocNoFieldName
        {
            get { return "DOCUMENT_NO"; }
        }

        public override string TableName
        {
            get { return "IL_DOC_HEADER_T"; }
        }

        public override string DocTypeFieldName
        {
            get
            {
                return "DOCUMENT_TYPE";
            }
        }



        #endregion

        #region property methods
        /// <summary>
        /// Payment mode and period type are single-letter codes compared case-sensitively: A, M, Q,
        /// F and H. Null, empty or lowercase values make all of them false.
        /// </summary>
        public bool IsPaymentModeAnnual
        {
            get
            {
                return (!string.IsNullOrEmpty(PaymentMode) && PaymentMode == "A");
            }
        }
        /// <summary>
        /// Checks PeriodType, not PaymentMode, against the same "A" code.
        /// </summary>
        public bool IsPeriodTypeAnnual
        {
            get
            {
                return (!string.IsNullOrEmpty(PeriodType) && PeriodType == "A");
            }
        }
        public bool IsPaymentModeMonthly
        {
            get
            {
                return (!string.IsNullOrEmpty(PaymentMode) && PaymentMode == "M");
            }
        }
        public bool IsPaymentModeQuarterly
        {
            get
            {
                return (!string.IsNullOrEmpty(PaymentMode) && PaymentMode == "Q");
            }
        }
        public bool IsPaymentModeFull
        {
            get
            {
                return (!string.IsNullOrEmpty(PaymentMode) && PaymentMode == "F");
            }
        }
        public bool IsPaymentModeHalfYearly
        {
            get
            {
                return (!string.IsNullOrEmpty(PaymentMode) && PaymentMode == "H");
            }
        }

        /// <summary>
        /// An endorsement number above zero marks an alteration, so "0", "" and null give false. A
        /// non-numeric value makes Convert.ToInt32 throw FormatException, and one beyond int range
        /// throws OverflowException.
        /// </summary>
        public bool IsAlteration
        {
            get
            {
                return (!string.IsNullOrEmpty(EndorsementNo) && Convert.ToInt32(EndorsementNo) > 0);
            }
        }
        /// <summary>
        /// IsQuotation and IsPolicy are exclusive; a DocType that is neither makes GetIllustration,
        /// GetProposal and GetPolicy throw.
        /// </summary>
        public bool IsQuotation
        {
            get
            {
                return (!string.IsNullOrEmpty(DocType) && DocType == "Q");
            }
        }
        public bool IsPolicy
        {
            get
            {
                return (!string.IsNullOrEmpty(DocType) && DocType == "P");
            }
        }


        /// <summary>
        /// Any one of five conditions is enough: CancelTag "Y", one of three cancel statuses in
        /// DocStatus, or the underwriter cancel decision code. So a document whose CancelTag was
        /// never set can still read as cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return ((!string.IsNullOrEmpty(CancelTag) && CancelTag == "Y") ||
                    (DocStatus == ProjectGlobalValues.DOC_STATUS_NTU_CANCEL ||
                    DocStatus == ProjectGlobalValues.DOC_STATUS_CANCELLED ||
                    DocStatus == ProjectGlobalValues.DOC_STATUS_CANCELLED_BY_UNDERWRITER)) ||
                    DecisionCode == ProjectGlobalValues.UNDWT_DECISION_CANCEL_BY_UNDERWRITER;
            }
        }


        /// <summary>
        /// The four tags below need the exact value "Y"; null, empty or "N" all read as false.
        /// </summary>
        public bool IsRejected
        {
            get
            {
                return (!string.IsNullOrEmpty(RejectTag) && RejectTag == "Y");
            }
        }


        public bool IsSubmittedToUnderWriter
        {
            get
            {
                return (!string.IsNullOrEmpty(SubmitTag) && SubmitTag == "Y");
            }
        }


        public bool IsConvertedToPolicy
        {
            get
            {
                return (!string.IsNullOrEmpty(ConvertTag) && ConvertTag == "Y");
            }
        }
        public bool IsRevised
        {
            get
            {
                return (!string.IsNullOrEmpty(ReviseTag) && ReviseTag == "Y");
            }
        }

        /// <summary>
        /// Each alteration test below is an exact equality between AlterationType and one
        /// ProjectGlobalValues constant, so at most one of the constant-based tests with a distinct
        /// constant is true at a time.
        /// </summary>
        public bool IsAlterationTypeCancellation
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CANCELLATION);
            }
        }
        public bool IsAlterationTypeReinstatement
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_REINSTATEMENT);
            }
        }
        public bool IsAlterationTypePMDRelease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PMD_RELEASE);
            }
        }
        public bool IsAlterationTypeFundChange
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_FUND_CHANGE);
            }
        }
        public bool IsAlterationTypeAdditionOfRider
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_ADDITION_OF_RIDER);
            }
        }
        public bool IsAlterationTypeChangeInRiderTerm
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CHANGE_IN_RIDER_TERM);
            }
        }
        public bool IsAlterationTypeIncreaseInRiderTerm
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_INCREASE_IN_RIDER_TERM);
            }
        }
        public bool IsAlterationTypeDecreaseInRiderTerm
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_DECREASE_IN_RIDER_TERM);
            }
        }
        public bool IsAlterationTypeDeletionOfRider
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_DELETION_OF_RIDER);
            }
        }
        /// <summary>
        /// This test and the next compare against literal strings rather than ProjectGlobalValues
        /// constants, so a change to the constants leaves them as they are.
        /// </summary>
        public bool IsAlterationTypePaidUpRequested
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == "ALT_PAID_UP_REQ");
            }
        }

        public bool IsAlterationAddRemoveExclusionCondition
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == "ADD_REM_EX");
            }
        }

        /// <summary>
        /// Compares the same constant as IsAlterationTypeContributionIncrease further down, so the
        /// two always agree; the same holds for the two decrease properties.
        /// </summary>
        public bool IsAlterationTypeIncreaseInContribution
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_INCREASE);
            }
        }
        public bool IsAlterationTypeChangeInPaymentMode
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_MODE);
            }
        }
        public bool IsAlterationTypeDecreaseInContribution
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_DECREASE);
            }
        }
        public bool IsAlterationTypeNonFinancialChange
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_NON_FINANCIAL);
            }
        }
        public bool IsAlterationTypePaymentTermIncrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_TERM_INCREASE);
            }
        }
        public bool IsAlterationTypePaymentTermDecrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_PAYMENT_TERM_DECREASE);
            }
        }
        public bool IsAlterationTypePolicyTermIncrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_POLICY_TERM_INCREASE);
            }
        }
        public bool IsAlterationTypePolicyTermDecrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_POLICY_TERM_DECREASE);
            }
        }
        public bool IsAlterationTypeContributionIncrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_INCREASE);
            }
        }
        public bool IsAlterationTypeContributionDecrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_CONTRIBUTION_DECREASE);
            }
        }
        public bool IsAlterationTypeFaceValueIncrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_FACE_VALUE_INCREASE);
            }
        }
        public bool IsAlterationTypeFaceValueDecrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_FACE_VALUE_DECREASE);
            }
        }
        public bool IsAlterationTypeAddLoading
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_LOADING_ADD);
            }
        }

        public bool IsAlterationTypeDeleteLoading
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_LOADING_DELETE);
            }
        }

        /// <summary>
        /// The five sub-activity tests below parse NonFinancialSubActivityCode without checking
        /// AlterationType, so they can be true for any alteration type whose sub-activity code
        /// matches. Non-numeric text throws FormatException.
        /// </summary>
        public bool IsAlterationTypeChangeInGender
        {
            get { return (!string.IsNullOrEmpty(NonFinancialSubActivityCode) && Convert.ToInt32(NonFinancialSubActivityCode) == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_GENDER_MEMBER); }
        }

        public bool IsAlterationTypeChangeInAge
        {
            get { return (!string.IsNullOrEmpty(NonFinancialSubActivityCode) && Convert.ToInt32(NonFinancialSubActivityCode) == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_AGE_MEMBER); }
        }

        public bool IsAlterationTypeChangeInHeightWeight
        {
            get { return (!string.IsNullOrEmpty(NonFinancialSubActivityCode) && Convert.ToInt32(NonFinancialSubActivityCode) == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_HEIGHT_WEIGHT); }
        }

        public bool IsAlterationTypeChangeInOccupation
        {
            get { return (!string.IsNullOrEmpty(NonFinancialSubActivityCode) && Convert.ToInt32(NonFinancialSubActivityCode) == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_OCCUPATION_MEMBER); }
        }

        public bool IsAlterationTypeChangeInOwnerOccupation
        {
            get { return (!string.IsNullOrEmpty(NonFinancialSubActivityCode) && Convert.ToInt32(NonFinancialSubActivityCode) == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_OCCUPATION_OWNER); }
        }

        public bool IsAlterationTypeIndexationIncrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_INC_INDEX);
            }
        }

        public bool IsAlterationTypeAssigneeInformationChange
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_ADD_REM_ASSIGNEE_INFO);
            }
        }

        /// <summary>
        /// Unlike the sub-activity tests above, this one and the next also require a non-financial
        /// alteration. Because &amp;&amp; short-circuits, ToInt32 runs only when that first test
        /// passes.
        /// </summary>
        public bool IsAlterationTypeCNICChange
        {
            get
            {
                return this.IsAlterationTypeNonFinancialChange && this.NonFinancialSubActivityCode.ToInt32() == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_CNIC;
            }
        }

        public bool IsAlterationTypeMemberNameChange
        {
            get
            {
                return this.IsAlterationTypeNonFinancialChange && this.NonFinancialSubActivityCode.ToInt32() == ProjectGlobalValues.NON_FINANCIAL_SUB_ACTIVITY_MEMBER_NAME;
            }
        }

        public bool IsAlterationTypeAssigneeInformationDelete
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_DELETE_ASSIGNEE_INFO);
            }
        }



        /// <summary>
        /// Constant-based counterpart of the literal "ADD_REM_EX" test above; the two give the same
        /// result only if the constant holds that same text.
        /// </summary>
        public bool IsAlterationTypeAddRemoveExclusionOrCondition
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_ADD_REMOVE_EXCLUSION_INFORMATION);
            }
        }

        public bool IsAlterationTypeRenewalTopupAddition
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_ADD_RNW_TOPUP);
            }
        }

        public bool IsAlterationTypeRenewalTopupRemoval
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_REM_RNW_TOPUP);
            }
        }


        public bool IsAlterationTypeIndexationDecrease
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_DEC_INDEX);
            }
        }

        /// <summary>
        /// Last of the plain AlterationType equality tests; the region below combines these with
        /// amounts.
        /// </summary>
        public bool IsAlterationTypeUnitAdjustment
        {
            get
            {
                return (!string.IsNullOrEmpty(AlterationType) && AlterationType == ProjectGlobalValues.ALTERATION_TYPE_UNIT_NAV_ADJUSTMENT);
            }
        }

        #endregion

        #region Non-Insurance properties
        /// <summary>
        /// Set by callers; no logic here reads it.
        /// </summary>
        public DimensionDataModel Dimensions { get; set; }
        #endregion

        #region Illustration related information get from IllustrationHeader
        /// <summary>
        /// Copied in from the illustration header and null until then; the totals below read Riders
        /// and Loadings and return 0 when they are missing.
        /// </summary>
        public List<IllustrationFundsDataModel> Funds { get; set; }
        public List<IllustrationFAPDataModel> FAP { get; set; }
        public List<IllustrationRiderDataModel> Riders { get; set; }
        public List<IllustrationLoadingDataModel> Loadings { get; set; }
        #endregion


        #region Calculated Properties


        /// <summary>
        /// True when the alteration type is a face value or contribution increase or decrease, when
        /// FaceValueIncreaseFromContributionAlteration is "Y", or when the modal contribution
        /// dropped. For example, BasicContributionModal 900 against an Old value of 1000 gives true
        /// even for an unrelated alteration type.
        /// </summary>
        public bool IsAlterationTypeValidForFaceValueChange
        {
            get {
                bool IsParameterIncrement = this.IsAlterationTypeFaceValueIncrease || this.IsAlterationTypeFaceValueDecrease || this.IsAlterationTypeContributionIncrease || this.IsAlterationTypeContributionDecrease;
                bool IsOperationValueReduced = this.BasicContributionModal < this.BasicContributionModalOld;
                return (IsParameterIncrement || FaceValueIncreaseFromContributionAlteration == "Y") || IsOperationValueReduced;
            }
        }



        /// <summary>
        /// Returns 0 when Riders or Loadings is null or Loadings is empty. Otherwise it takes the
        /// first main-plan rider that is not declined or cancelled and sums
        /// LoadingContributionModal over loadings whose BenefitCode text equals that rider's code.
        /// For example, with RiderCode 101, loadings of 50 and 25 under BenefitCode "101" give 75.
        /// The loadings themselves are not filtered for declined or deleted entries.
        /// </summary>
        public double TotalMainPlanLoadingContributionModal
        {
            get
            {
                double LoadingContribution = 0.0;

                if (this.Riders == null || this.Loadings == null || this.Loadings.Count == 0)
                    return LoadingContribution;

                // First() throws InvalidOperationException when no live main-plan rider exists,
                // which includes an empty, non-null Riders list.
                var MainPlanRiderCode = this.Riders.FindAll(r => r.IsMainPlan && !r.IsDecisionDeclinedOrCancelled).First().RiderCode;

                return this.Loadings
                    .FindAll(a =>
                        a.BenefitCode == MainPlanRiderCode.ToString()
                    )
                    .Select(a => a.LoadingContributionModal)
                    .Sum();
            }
        }

        /// <summary>
        /// Uses the same null and empty guards as the modal total, then sums LoadingContribution
        /// over loadings that are themselves flagged main plan and not declined or cancelled. The
        /// match comes from the loading's own flags, not from the BenefitCode match the modal total
        /// uses.
        /// </summary>
        public double TotalMainPlanLoadingContributionAnnual
        {
            get
            {
                double LoadingContribution = 0.0;

                if (this.Riders == null || this.Loadings == null || this.Loadings.Count == 0)
                    return LoadingContribution;

                // First() throws InvalidOperationException when Riders holds no main-plan entry,
                // so this total also needs one to be present before it can return.
                var MainPlanRiderCode = this.Riders.FindAll(r => r.IsMainPlan).First().RiderCode;

                return this.Loadings
                    .FindAll(a =>
                        a.IsMainPlan &&
                        !a.IsDecisionDeclinedOrCancelled
                    )
                    .Select(a => a.LoadingContribution)
                    .Sum();
            }
        }

        /// <summary>
        /// Needs only Loadings, not Riders. It sums LoadingContributionModal over rider loadings
        /// that are neither declined nor cancelled nor deleted; with no such loadings the sum is 0.
        /// </summary>
        public double TotalRidersLoadingContributionModal
        {
            get
            {
                double LoadingContribution = 0.0;
                if (this.Loadings == null || this.Loadings.Count == 0)
                    return LoadingContribution;

                return this.Loadings
                    .FindAll(a =>
                        a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted
                    )
                    .Select(a => a.LoadingContributionModal)
                    .Sum();
            }
        }

        /// <summary>
        /// Same filter as the modal rider loading total, but sums the annual LoadingContribution
        /// field.
        /// </summary>
        public double TotalRidersLoadingContributionAnnual
        {
            get
            {
                double LoadingContribution = 0.0;

                if (this.Loadings == null || this.Loadings.Count == 0)
                    return LoadingContribution;

                return this.Loadings
                    .FindAll(a => a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted)
                    .Select(a => a.LoadingContribution)
                    .Sum();                   
            }
        }

        /// <summary>
        /// Returns 0 for a null or empty Riders list. Without DueDate it sums RiderContribution
        /// over riders that are live and not deleted. With DueDate, both dates are parsed as
        /// dd/MM/yyyy and only riders expiring on or after the due date count, boundary included.
        /// For example, riders of 500 and 300 where only the first is still running on the due date
        /// give 500.
        /// </summary>
        public double TotalRiderContributionAnnual(string DueDate = null)
        {
            double TotalRiderContribution = 0.0;

            if (this.Riders == null || this.Riders.Count == 0)
                return TotalRiderContribution;

            if (string.IsNullOrEmpty(DueDate))
                TotalRiderContribution = (from a in Riders where a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted select a.RiderContribution).Sum();
            else
                TotalRiderContribution = (from a in Riders 
                                          where 
                                            a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted &&
                                            DueDate.ToDateTime("dd/MM/yyyy").Value <= a.ExpiryDate.ToDateTime("dd/MM/yyyy").Value
                                          select a.RiderContribution).Sum();


            return TotalRiderContribution;
        }
        /// <summary>
        /// Same selection as TotalRiderContributionAnnual, but sums RiderContributionModal, the
        /// per-instalment amount.
        /// </summary>
        public double TotalRiderContributionModal(string DueDate = null)
        {
            double TotalRiderContribution = 0.0;

            if (this.Riders == null || this.Riders.Count == 0)
                return TotalRiderContribution;

            if (string.IsNullOrEmpty(DueDate))
                TotalRiderContribution = (from a in Riders where a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted select a.RiderContributionModal).Sum();
            else
                TotalRiderContribution = (from a in Riders 
                                          where 
                                            a.IsRider && !a.IsDecisionDeclinedOrCancelled && !a.IsDeleted &&
                                            DueDate.ToDateTime("dd/MM/yyyy").Value <= a.ExpiryDate.ToDateTime("dd/MM/yyyy").Value
                                          select a.RiderContributionModal).Sum();


            return TotalRiderContribution;
        }
        #endregion
        /// <summary>
        /// Uses only the instalment passed in, not this header. An unposted instalment, or any call
        /// with FromCommission true, returns gross plus rider modal contribution; a posted one
        /// returns 0. For example, gross 1000 plus rider 200 gives 1200. A null installment throws
        /// NullReferenceException.
        /// </summary>
        public double TotalDueSuspenseAmount(DocInstallmentDataModel installment, bool FromCommission = false)
        {
            if (!installment.IsPosted || FromCommission)
                return (installment.GROSS_CONTRIBUTION + installment.RIDER_CONTRIBUTION_MODAL);
            else
                return 0.0;
        }

        #region For Plan Related Tables
        /// <summary>
        /// Doubles every single quote so a value fits inside a quoted SQL literal: ab'c becomes
        /// ab''c. Null stays null, which StringBuilder.Append writes as nothing, giving an empty
        /// literal such as BRANCH_ID=''.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Builds the full twelve-column key of this header as text: " where  ORG_ID='…' and
        /// BRANCH_ID='…' …". String values pass through SqlLiteral, while the int product codes go
        /// in as digits inside quotes. The result starts with " where ", so callers append it
        /// directly after their table name.
        /// </summary>
        public string GetWhereCond
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and RECORD_TYPE='").Append(SqlLiteral(RecordType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                WhereCond.Append(" and ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                return WhereCond.ToString();
            }
        }

        /// <summary>
        /// Same twelve key columns as OracleParameter objects named after the columns, in the same
        /// order as GetWhereCond. A new array is built on each read.
        /// </summary>
        public OracleParameter[] GetWhereParams
        {
            get
            {
                 OracleParameter[] WhereParams = {
                new OracleParameter("ORG_ID",  OrgId),             
                new OracleParameter("BRANCH_ID",  BranchId),                
                new OracleParameter("MAIN_PRODUCT_CODE",  MainProductCode),                
                new OracleParameter("SUB_PRODUCT_CODE",  SubProductCode),                
                new OracleParameter("TAKAFUL_TYPE",  InsuType),                
                new OracleParameter("DOCUMENT_TYPE",  DocType),                
                new OracleParameter("DOCUMENT_NO",  DocNo),                
                new OracleParameter("RECORD_TYPE",  RecordType),                
                new OracleParameter("DOCUMENT_YEAR",  Year),  
                new OracleParameter("ISSUE_COUNT",  IssueCount),               
                new OracleParameter("ENDORSEMENT_NO",  EndorsementNo),                
                new OracleParameter("APPLICATION_ID",  ApplicationId)                
            };

                return WhereParams;
            }
        }

        /// <summary>
        /// Same as GetWhereCond except RECORD_TYPE is always 'P', whatever RecordType holds on this
        /// instance.
        /// </summary>
        public string GetOriginalWhereCond
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and RECORD_TYPE='P' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                WhereCond.Append(" and ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                return WhereCond.ToString();
            }
        }

        /// <summary>
        /// Parameter twin of GetOriginalWhereCond, with RECORD_TYPE fixed to "P".
        /// </summary>
        public OracleParameter[] GetOriginalWhereParams
        {
            get
            {
                OracleParameter[] WhereParams = {
                new OracleParameter("ORG_ID",  OrgId),             
                new OracleParameter("BRANCH_ID",  BranchId),                
                new OracleParameter("MAIN_PRODUCT_CODE",  MainProductCode),                
                new OracleParameter("SUB_PRODUCT_CODE",  SubProductCode),                
                new OracleParameter("TAKAFUL_TYPE",  InsuType),                
                new OracleParameter("DOCUMENT_TYPE",  DocType),                
                new OracleParameter("DOCUMENT_NO",  DocNo),                
                new OracleParameter("RECORD_TYPE",  "P"),                
                new OracleParameter("DOCUMENT_YEAR",  Year),  
                new OracleParameter("ISSUE_COUNT",  IssueCount),               
                new OracleParameter("ENDORSEMENT_NO",  EndorsementNo),                
                new OracleParameter("APPLICATION_ID",  ApplicationId)                
            };

                return WhereParams;
            }
        }

        /// <summary>
        /// Leaves out RECORD_TYPE, so it matches this document's rows of every record type;
        /// ISSUE_COUNT is moved to the end.
        /// </summary>
        public string GetWhereCondWihoutRecordType
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                return WhereCond.ToString();
            }
        }

        /// <summary>
        /// Parameter twin of GetWhereCondWihoutRecordType: the same eleven keys with RECORD_TYPE
        /// left out.
        /// </summary>
        public OracleParameter[] GetWhereParamsWihoutRecordType
        {
            get
            {
                OracleParameter[] WhereParams = {
                new OracleParameter("ORG_ID",  OrgId),             
                new OracleParameter("BRANCH_ID",  BranchId),                
                new OracleParameter("MAIN_PRODUCT_CODE",  MainProductCode),                
                new OracleParameter("SUB_PRODUCT_CODE",  SubProductCode),                
                new OracleParameter("TAKAFUL_TYPE",  InsuType),                
                new OracleParameter("DOCUMENT_TYPE",  DocType),                
                new OracleParameter("DOCUMENT_NO",  DocNo),                
                new OracleParameter("DOCUMENT_YEAR",  Year),                
                new OracleParameter("ISSUE_COUNT",  IssueCount),               
                new OracleParameter("ENDORSEMENT_NO",  EndorsementNo),                
                new OracleParameter("APPLICATION_ID",  ApplicationId)                
            };

                return WhereParams;
            }
        }


        /// <summary>
        /// Leaves out ISSUE_COUNT and ENDORSEMENT_NO, so it matches every issue and endorsement of
        /// this document within its record type.
        /// </summary>
        public string GetWhereCondWihoutIssueCountAndEndorsement
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and RECORD_TYPE='").Append(SqlLiteral(RecordType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                return WhereCond.ToString();
            }
        }


        /// <summary>
        /// Same ten keys as GetWhereCondWihoutIssueCountAndEndorsement, each prefixed with the
        /// given alias. For example, alias "h" gives " where h.ORG_ID='…' and h.BRANCH_ID='…'". The
        /// alias is inserted as given.
        /// </summary>
        public string GetWhereCondWihoutIssueCountAndEndorsementWithAlias(string alias)
        {
            StringBuilder WhereCond = new StringBuilder(" where ");

            WhereCond.Append(alias).Append(".").Append("ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("RECORD_TYPE='").Append(SqlLiteral(RecordType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
            return WhereCond.ToString();
        }

        /// <summary>
        /// Parameter twin of the ten-key clause without issue count and endorsement; RECORD_TYPE
        /// sits before DOCUMENT_NO in this array.
        /// </summary>
        public OracleParameter[] GetWhereParamsWihoutIssueCountAndEndorsement
        {
            get
            {
                OracleParameter[] WhereParams = {
                new OracleParameter("ORG_ID",  OrgId),             
                new OracleParameter("BRANCH_ID",  BranchId),                
                new OracleParameter("MAIN_PRODUCT_CODE",  MainProductCode),                
                new OracleParameter("SUB_PRODUCT_CODE",  SubProductCode),                
                new OracleParameter("TAKAFUL_TYPE",  InsuType),                
                new OracleParameter("DOCUMENT_TYPE",  DocType),     
                new OracleParameter("RECORD_TYPE",  RecordType),                         
                new OracleParameter("DOCUMENT_NO",  DocNo),                
                new OracleParameter("DOCUMENT_YEAR",  Year),                              
                new OracleParameter("APPLICATION_ID",  ApplicationId)                
            };

                return WhereParams;
            }
        }


        /// <summary>
        /// Leaves out only ENDORSEMENT_NO, so all endorsements of this issue match; ISSUE_COUNT
        /// comes last.
        /// </summary>
        public string GetWhereCondWihoutEndorsement
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and RECORD_TYPE='").Append(SqlLiteral(RecordType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                return WhereCond.ToString();
            }
        }


        /// <summary>
        /// Parameter twin of GetWhereCondWihoutEndorsement: eleven keys, with ENDORSEMENT_NO left
        /// out.
        /// </summary>
        public OracleParameter[] GetWhereParamsWihoutEndorsement
        {
            get
            {
                OracleParameter[] WhereParams = {
                new OracleParameter("ORG_ID",  OrgId),             
                new OracleParameter("BRANCH_ID",  BranchId),                
                new OracleParameter("MAIN_PRODUCT_CODE",  MainProductCode),                
                new OracleParameter("SUB_PRODUCT_CODE",  SubProductCode),                
                new OracleParameter("TAKAFUL_TYPE",  InsuType),                
                new OracleParameter("DOCUMENT_TYPE",  DocType),                
                new OracleParameter("DOCUMENT_NO",  DocNo),                
                new OracleParameter("RECORD_TYPE",  RecordType),                
                new OracleParameter("DOCUMENT_YEAR",  Year),                
                new OracleParameter("ISSUE_COUNT",  IssueCount),                
                new OracleParameter("APPLICATION_ID",  ApplicationId)                
            };

                return WhereParams;
            }
        }


        /// <summary>
        /// Full twelve-key clause like GetWhereCond, with every column prefixed by the alias, for
        /// use in joins where column names would clash.
        /// </summary>
        public string GetWhereCondWithAlias(string alias)
        {
            StringBuilder WhereCond = new StringBuilder(" where ");

            WhereCond.Append(alias).Append(".").Append("ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("RECORD_TYPE='").Append(SqlLiteral(RecordType)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
            WhereCond.Append(" and ").Append(alias).Append(".").Append("APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
            return WhereCond.ToString();
        }

        /// <summary>
        /// Drops RECORD_TYPE and adds ALLOCATION_ID, so it narrows to one allocation across all
        /// record types.
        /// </summary>
        public string GetWhereCondWithAllocationId
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                WhereCond.Append(" and ALLOCATION_ID='").Append(SqlLiteral(AllocationId)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                return WhereCond.ToString();
            }
        }


        /// <summary>
        /// Full key with RECORD_TYPE fixed to 'O', the same record type the GetDocObj calls above
        /// request.
        /// </summary>
        public string GetWhereCondForQoutation
        {
            get
            {
                StringBuilder WhereCond = new StringBuilder(" where ");

                WhereCond.Append(" ORG_ID='").Append(SqlLiteral(OrgId)).Append("' ");
                WhereCond.Append(" and BRANCH_ID='").Append(SqlLiteral(BranchId)).Append("' ");
                WhereCond.Append(" and MAIN_PRODUCT_CODE='").Append(MainProductCode).Append("' ");
                WhereCond.Append(" and SUB_PRODUCT_CODE='").Append(SubProductCode).Append("' ");
                WhereCond.Append(" and TAKAFUL_TYPE='").Append(SqlLiteral(InsuType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_TYPE='").Append(SqlLiteral(DocType)).Append("' ");
                WhereCond.Append(" and DOCUMENT_NO='").Append(SqlLiteral(DocNo)).Append("' ");
                WhereCond.Append(" and RECORD_TYPE='O' ");
                WhereCond.Append(" and DOCUMENT_YEAR='").Append(SqlLiteral(Year)).Append("' ");
                WhereCond.Append(" and ISSUE_COUNT='").Append(SqlLiteral(IssueCount)).Append("' ");
                WhereCond.Append(" and ENDORSEMENT_NO='").Append(SqlLiteral(EndorsementNo)).Append("' ");
                WhereCond.Append(" and APPLICATION_ID='").Append(SqlLiteral(ApplicationId)).Append("' ");
                return WhereCond.ToString();
            }
        }

        #endregion
        /// <summary>
        /// Reads or writes any public property of this type by its exact, case-sensitive name
        /// through reflection; inherited public properties are found too. Because the lookup uses
        /// typeof(DocumentHeaderModelILAS), properties declared only on a subclass are not found.
        /// An unknown name gives a null PropertyInfo and a NullReferenceException.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                Type myType = typeof(DocumentHeaderModelILAS);
                PropertyInfo myPropInfo = myType.GetProperty(propertyName);
                return myPropInfo.GetValue(this, null);
            }
            set
            {
                Type myType = typeof(DocumentHeaderModelILAS);
                PropertyInfo myPropInfo = myType.GetProperty(propertyName);
                // No conversion is done: assigning a string to an int property, or writing a
                // read-only property such as IsPosted, makes SetValue throw ArgumentException.
                myPropInfo.SetValue(this, value, null);
            }
        }
    }
}
