/*
 * Carries the inputs of a posting or document request as one flat object that calling code fills
 * and reads; it has no methods. Beside organisation, branch and reference fields it holds boolean
 * switches, dates kept as strings, underwriting, fund and contribution values, column and value
 * string arrays, and nested ILAS models. Every member except IsGroupHealth is a plain
 * auto-property. A new instance therefore has null strings, arrays and objects, zero numbers and
 * false flags unless an initializer sets another start value.
 */
using System.Collections.Generic;
using System.Web;
using FenleRex.WelneLix.Services.ILAS;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Models.GLAS {
    public class PostingDataModel {

        public int ORG_ID { get; set; }
        public int BRANCH_ID { get; set; }

        public int SUB_PRODUCT_CODE { get; set; }

        public string TAKAFUL_TYPE { get; set; }
        public string MODULE_CODE { get; set; }

        public string REF_NO { get; set; }

        public string MASTER_REF_NO { get; set; }

        public string AML_RISK_PROFILE { get; set; }
        /// <summary>
        /// IssueCount is a string, not an int like the other counters, so it reads as null rather
        /// than zero when it has never been set.
        /// </summary>
        public string IssueCount { get; set; }
        public string REF_NO_KEY { get; set; }

        public string SOURCE_REF_NO { get; set; }

        public string ITEM_NO { get; set; }
        public string PROJECTION { get; set; }
        public string NEW_DOC_TYPE { get; set; }
        public string DOC_TYPE { get; set; }
        public string ALTERATION_TYPE { get; set; }
        public string ALTERATION_TYPE_DESC { get; set; }
        public string NON_FINANCIAL_ACTIVITY { get; set; }
        public string NON_FINANCIAL_SUB_ACTIVITY { get; set; }

        public bool ReviseQuotation { get; set; }
        public bool CloneDocument { get; set; }
        public bool CopyProposal { get; set; }
        public bool ConvertToPolicy { get; set; }
        public bool ConvertToQuotation { get; set; }
        public bool IsAlteration { get; set; }
        public bool CreateZeroRecord { get; set; }
        public bool FromDocEntry { get; set; }
        public string PostingDateSimulator { get; set; }
        public string NewDocNo { get; set; }
        /// <summary>
        /// NewEndorsementNo is an int, so an unset value reads as 0, while the string NewDocNo
        /// reads as null.
        /// </summary>
        public int NewEndorsementNo { get; set; }
        public int PROCESS_ID { get; set; }
        public string NewRecordType { get; set; }

        public string COVER_TYPE { get; set; }
        /// <summary>
        /// Dates such as START_DATE are plain strings with no parsing here, so their format is
        /// whatever the caller supplies and must match what the reader expects.
        /// </summary>
        public string START_DATE { get; set; }
        public string FROM_DATE { get; set; }
        public string TO_DATE { get; set; }
        public string PROCESS_DATE { get; set; }
        public string DOCUMENT_NUMBER { get; set; }
        public int DECISION_CODE { get; set; }
        public int APPLICATION_ID { get; set; }
        public string ContributionType { get; set; }
        public string FundWiseTag { get; set; }
        public string RiskProfile { get; set; }
        public string RiskProfileComments { get; set; }
        public string CustomerProfileComments { get; set; }
        public string ExpectedCommDate { get; set; }
        public string UnderwritingStatus { get; set; }
        public bool IsUnitAllocation { get; set; }
        public int TransactionType { get; set; }
        public int AllocationId { get; set; }
        public int SubSerialNo { get; set; }
        public int FundCode { get; set; }
        public int UnderwritingProcessId { get; set; }
        public int UnderwritingProcessTypeId { get; set; }
        public string FundDesc { get; set; }
        public string TransTypeDesc { get; set; }
        public string AllocationTypeDesc { get; set; }
        public string UNDERWRITING_IL_CREATE { get; set; }
        public string Activity { get; set; }
        public string Benefit { get; set; }
        public int CLIENT_CODE { get; set; }
        public int MonthNo { get; set; }
        public int EFFECTIVE_DATE_CODE { get; set; }
        public string EffectiveDate { get; set; }
        public double SumCoveredIndexation { get; set; }
        public double ContributionIndexation { get; set; }
        public int PolicyYear { get; set; }

        /// <summary>
        /// A service object rather than data; it is null until the caller assigns one, and nothing
        /// in this model creates it.
        /// </summary>
        public UnderwritingEntryNewService ServiceNew { get; set; }
        public string ChecklistKey { get; set; }
        public int Age { get; set; }
        public string Gender { get; set; }
        public double BasicContributionModal { get; set; }
        public double BasicContributionAnnual { get; set; }
        public string PaymentMode { get; set; }

        /// <summary>
        /// COLS and VALS are separate arrays; nothing here checks that they have the same length or
        /// that their entries line up.
        /// </summary>
        public string[] COLS { get; set; }
        public string[] VALS { get; set; }

        public string[] WithSwappingCols { get; set; } //ILAS
        public string[] SwappingCols { get; set; } //ILAS

        public string NewExpiryDate { get; set; }
        public string NewCommencementDate { get; set; }
        /// <summary>
        /// No initializer, so keys is null on a new instance and must be given a dictionary before
        /// entries are added.
        /// </summary>
        public Dictionary<string, string> keys { get; set; }

        public UnderwritingMedicalRequirementsDataModel[] Requirements { get; set; }
        public CommonParamsDataModelForPost ParamsPost { get; set; }  //ILAS

        public DocumentHeaderModelILAS PostingDocILAS { get; set; }  //ILAS

        public IllustrationHeaderDataModel PostingDocIllustration { get; set; }  //ILAS

        public IllustrationLoadingDataModel[] Loadings { get; set; }  //ILAS
        public IllustrationRiderDataModel[] Riders { get; set; }  //ILAS

        public string NewNo { get; set; }
        public bool AfterConfirm { get; set; }
        public string NewRequestDate { get; set; }
        public string UNDWT_NOTES { get; set; }
        public string UNDWT_OTHER_EXCULUSIONS { get; set; }
        public string PR_DATE { get; set; }
        public double PR_AMOUNT { get; set; }

        public double TOTAL_CONTRIBUTION_MODAL { get; set; }

        public string CREATION_DATE { get; set; }
        public string APPROVAL_STATUS { get; set; }
        public string APPROVAL_COMMENTS { get; set; }

        public string ManualDocNo { get; set; }
        public string ManualIssueDate { get; set; }

        public int NewSubProductCode { get; set; }

        public string EMPLOYEE_NO { get; set; }

        /// <summary>
        /// Computed on every read from APPLICATION_ID and ProjectGlobalValues.GHASAppId, with no
        /// setter, so it changes as soon as APPLICATION_ID does and cannot be assigned directly.
        /// </summary>
        public bool IsGroupHealth { get { return APPLICATION_ID == ProjectGlobalValues.GHASAppId; } }

        /// <summary>
        /// Starts true, unlike the flags below, which start false, so this one stays on unless a
        /// caller turns it off.
        /// </summary>
        public bool RunProcessWithAcounting { get; set; } = true;
        public bool FromUnderwriting { get; set; } = false;
        public bool FromPMDUnderwriting { get; set; } = false;
        public bool FromCopyDocument { get; set; } = false;

        /// <summary>
        /// Starts as an empty string rather than null, so string methods can be called on it before
        /// any assignment.
        /// </summary>
        public string CoverMultiple { get; set; } = string.Empty;


        public bool IsRenewalQuotation { get; set; } = false;
        public bool PR_ENABLE { get; set; } = false;

    }
}
