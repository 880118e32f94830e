/*
 * Models for customer policy lookups: a request model, a generic envelope whose data is an object,
 * and policy documents built on one shared base. That base carries the policy's figures, funds,
 * riders, projections, beneficiaries, agent details, commission hierarchy and requirements. The
 * owner and insured views nest each other: the owner view lists policies that carry insured info,
 * and the insured view lists policies that carry owner info, while the V2 variants swap only the
 * person type. Three projection fields are renamed in JSON through Newtonsoft attributes. The file
 * also holds customer profile, family member, day-end log, digital consent, post-result and
 * allocation models.
 */
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// One reportee row under an agent, with AgentLevel held as an int.
    /// </summary>
    public class CustomerApiPolicyAgentReporteesInfo
    {
        public string AgentCode { get; set; }
        public string AgentName { get; set; }
        public string AgentCNIC { get; set; }
        public int AgentLevel { get; set; }
    }

    /// <summary>
    /// One entry of the commission hierarchy on a policy; JumpingTag and DefferedTag are plain
    /// strings, not bools.
    /// </summary>
    public class CustomerApiPolicyCommissionHierarchyInfo
    {
        public string Channel { get; set; }
        public string Model { get; set; }
        public string Designation { get; set; }
        public int Level { get; set; }
        public string JumpingTag { get; set; }
        public string DefferedTag { get; set; }
        public string Agent { get; set; }
    }


    /// <summary>
    /// Insured view: InsuredInfo sits at the top and Policies is typed ForOwner, so each policy
    /// carries its owner's details. Unlike the owner view, this one also has agent and partner
    /// info.
    /// </summary>
    public class CustomerApiPolicyDataModelForInsured
     
    {
        public CustomerApiPolicyOwnerInfoDataModel InsuredInfo { get; set; }
        public CustomerApiAgentInfoDataModel AgentInfo { get; set; }
        public CustomerApiAgentPartnerInfoDataModel AgentPartnerInfo { get; set; }
        public CustomerApiPolicyDocDataModelForOwner[] Policies { get; set; }
    }


    /// <summary>
    /// V2 of the insured view. Only the person and policy types change to their V2 forms; AgentInfo
    /// and AgentPartnerInfo keep the same types as the first version.
    /// </summary>
    public class CustomerApiPolicyDataModelForInsuredV2

    {
        public CustomerApiPolicyOwnerInfoDataModelV2 InsuredInfo { get; set; }
        public CustomerApiAgentInfoDataModel AgentInfo { get; set; }
        public CustomerApiAgentPartnerInfoDataModel AgentPartnerInfo { get; set; }
        public CustomerApiPolicyDocDataModelForOwnerV2[] Policies { get; set; }
    }

    /// <summary>
    /// Owner view: OwnerInfo at the top, with Policies typed ForInsured so each policy carries its
    /// insured's details. It has no agent or partner members.
    /// </summary>
    public class CustomerApiPolicyDataModelForOwner
       
    {
        public CustomerApiPolicyOwnerInfoDataModel OwnerInfo { get; set; }
        public CustomerApiPolicyDocDataModelForInsured[] Policies { get; set; }
    }

    /// <summary>
    /// V2 of the owner view, using the V2 person and policy types.
    /// </summary>
    public class CustomerApiPolicyDataModelForOwnerV2

    {
        public CustomerApiPolicyOwnerInfoDataModelV2 OwnerInfo { get; set; }
        public CustomerApiPolicyDocDataModelForInsuredV2[] Policies { get; set; }
    }


    /// <summary>
    /// Fields shared by all four policy document variants. Money is held as double and every date
    /// as a string, so this type enforces no date format. Derived or summed figures, such as the
    /// total remaining contribution, are stored as given and not computed here.
    /// </summary>
    public class CustomerApiPolicyDocDataModelBase
    {
        public string PolicyNo { get; set; }
        public int SubProductCode { get; set; }
        public string DocumentType { get; set; }
        public string Status { get; set; }
        public string Product { get; set; }
        public string Plan { get; set; }
        public string UWDecision { get; set; }
        public string PartnerName { get; set; }
        public string ProductCategory { get; set; }
        public string Channel { get; set; }
        public string ChannelModel { get; set; }
        public double CashValue { get; set; }
        public string CashValueDate { get; set; }
        public string IssueDate { get; set; }
        public string CommencementDate { get; set; }
        public double TotalModeContribution { get; set; }
        public double RegularModeContribution { get; set; }
        public string Mode { get; set; }
        public double FaceValue { get; set; }
        public int PlanTerm { get; set; }
        public int PayTerm { get; set; }
        public int CoverMultiple { get; set; }
        public double RegularSuspense { get; set; }
        public double TopupSuspense { get; set; }
        public double TotalRegularPaidContribution { get; set; }
        public double TotalTopupPaidContribution { get; set; }
        public double TotalRemainingContribution { get; set; }
        public string NextDueDate { get; set; }
        public string MaturityDate { get; set; }
        public double NextDueAmount { get; set; }
        public double OverDueAmount { get; set; }
        public int CurrentPolicyYear { get; set; }

        public CustomerApiPolicyFundDataModel[] Funds { get; set; }
        public CustomerApiPolicyRiderDataModel[] Riders { get; set; }
        public CustomerApiPolicyProjectionInfo[] FundStats { get; set; }
        public CustomerApiPolicyBeneficiaryDataModel[] Beneficiary { get; set; }
        /// <summary>
        /// DocAgents is a single object, while AgentHierarchy and AgentReportees are arrays.
        /// </summary>
        public CustomerApiPolicyAgentInfo DocAgents { get; set; }
        public CustomerApiPolicyCommissionHierarchyInfo[] AgentHierarchy { get; set; }
        public CustomerApiPolicyAgentReporteesInfo[] AgentReportees { get; set; }
        public CustomerApiPolicyRequirementsDataModel[] Requirements { get; set; }
    }

    /// <summary>
    /// Adds the insured person to the shared policy fields; the owner view uses it.
    /// </summary>
    public class CustomerApiPolicyDocDataModelForInsured
        :CustomerApiPolicyDocDataModelBase
    {
        public CustomerApiPolicyOwnerInfoDataModel InsuredInfo { get; set; }
    }


    public class CustomerApiPolicyDocDataModelForInsuredV2
       : CustomerApiPolicyDocDataModelBase
    {
        public CustomerApiPolicyOwnerInfoDataModelV2 InsuredInfo { get; set; }
    }



    /// <summary>
    /// Adds the owner person to the shared policy fields; the insured view uses it.
    /// </summary>
    public class CustomerApiPolicyDocDataModelForOwner
     : CustomerApiPolicyDocDataModelBase
    {
        public CustomerApiPolicyOwnerInfoDataModel OwnerInfo { get; set; }
    }

    public class CustomerApiPolicyDocDataModelForOwnerV2
      : CustomerApiPolicyDocDataModelBase
    {
        public CustomerApiPolicyOwnerInfoDataModelV2 OwnerInfo { get; set; }
    }

    /// <summary>
    /// One fund holding on a policy, with units and cash value each split into Regular and Adhoc
    /// parts, and the fund's price nested in Price.
    /// </summary>
    public class CustomerApiPolicyFundDataModel
    {
        public string FundName { get; set; }
        public string FundCode { get; set; }
        public string FundProfile { get; set; }
        public double UnitsRegular { get; set; }
        public double UnitsAdhoc { get; set; }
        public double Distribution { get; set; }
        public double CashValueRegular { get; set; }
        public double CashValueAdhoc { get; set; }
        public CustomerApiPolicyFundPriceDataModel Price { get; set; }
    }

    /// <summary>
    /// Fund price: the bid and offer prices as doubles and the price date as a string.
    /// </summary>
    public class CustomerApiPolicyFundPriceDataModel
    {
        public double BidPrice { get; set; }
        public string Date { get; set; }
        public double Offer { get; set; }
    }

    /// <summary>
    /// Lookup request holding several possible keys (CNIC, policy number, mobile, id, email) and a
    /// SearchType string; this type does not decide which keys are read.
    /// </summary>
    public class CustomerApiInputDataModel
    {

        public string CustomerCNIC { get; set; }
        public string CustomerPolicyNo { get; set; }
        public string CustomerMobileNumber { get; set; }
        public int CustomerId { get; set; }
        public string Email { get; set; }
        public string SearchType { get; set; }
    }

    /// <summary>
    /// Generic envelope with data typed as object, so any payload can be returned; Newtonsoft
    /// writes it using the payload's runtime type.
    /// </summary>
    public class CustomerApiOutputDataModel
    {
        public string message { get; set; }
        public object data { get; set; }
        public string status { get; set; }
        public string status_code { get; set; }
    }
    
    
    public class CustomerApiPolicyProjectionInfo
    {
        /// <summary>
        /// The JSON name differs from the C# name: this value is written to and read from
        /// "Illustration6", and the two below map in the same way to Illustration9 and
        /// Illustration12. Renaming the attribute changes the wire format, while renaming the
        /// property does not.
        /// </summary>
        [JsonProperty("Illustration6")]
        public double CashValue1 { get; set; }
        
        [JsonProperty("Illustration9")]
        public double CashValue2 { get; set; }
        
        [JsonProperty("Illustration12")]
        public double CashValue3 { get; set; }
        
        public double TotalPaid { get; set; }
        public int Year { get; set; }
        public double ClosingCV { get; set; }
    }

    /// <summary>
    /// One underwriting requirement, with int codes alongside their text, and its own sub-details
    /// nested in RequirementsDetails.
    /// </summary>
    public class CustomerApiPolicyRequirementsDataModel
    {
        public int ItemNo { get; set; }
        public int ReqTypeCode { get; set; }
        public string RequirementType { get; set; }
        public int UWCode { get; set; }
        public int SerialNo { get; set; }
        public string Description { get; set; }
        public string RequirementNotes { get; set; }
        public string MedicalBody { get; set; }
        public string UnderwritingStatus { get; set; }
        public string Completion { get; set; }
        public CustomerApiPolicyRequirementSubDetailDataModel[] RequirementsDetails { get; set; }
    }

    /// <summary>
    /// One sub-detail of a requirement; its dates and FilePath are plain strings.
    /// </summary>
    public class CustomerApiPolicyRequirementSubDetailDataModel
    {
        public int SerialNo { get; set; }
        public string Description { get; set; }
        public string Remarks { get; set; }
        public string TestDate { get; set; }
        public string ReceiveDate { get; set; }
        public string CompletionDate { get; set; }
        public string Status { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>
    /// One rider row; IsBasic is the only flag, and it marks a row apart from the others in the
    /// same list.
    /// </summary>
    public class CustomerApiPolicyRiderDataModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public int Term { get; set; }
        public double FaceValue { get; set; }
        public int Cover { get; set; }
        public int CoverType { get; set; }
        public double Contribution { get; set; }
        public double LoadingContribution { get; set; }
        public string MaturityDate { get; set; }
        public bool IsBasic { get; set; }

    }


    /// <summary>
    /// Illustration summary. PolicyTerm, ContributionTerm and CoverMultiple are doubles here,
    /// whereas the policy base holds PlanTerm and CoverMultiple as ints, so copying between the two
    /// needs a cast.
    /// </summary>
    public class CustomerIllsutrationInfoDataModel
    {
        public string IllustrationReferenceNo { get; set; }
        public int VersionNo { get; set; }
        public int SubProductCode { get; set; }
        public int MainProductCode { get; set; }

        public string SubProduct { get; set; }
        public string Name { get; set; }
        public string DOB { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNo { get; set; }
        public string Gender { get; set; }
        public string Title { get; set; }
        public string CustomerName { get; set; }
        public string CNICNo { get; set; }
        public string AgentName { get; set; }
        public double BasicSumCovered { get; set; }
        public double GrossContribution { get; set; }
        public string CreatedBy { get; set; }
        public string CreationDate { get; set; }
        public double PolicyTerm { get; set; }
        public double BasicContribution { get; set; }
        public double ContributionTerm { get; set; }
        public string PaymentMode { get; set; }
        public double CoverMultiple { get; set; }
        public double ContributionIndexation { get; set; }
        public double FaceValueIndexation { get; set; }
        public string PartnerBranchName { get; set; }

    }


    /// <summary>
    /// Customer profile. Dependents and Beneficiaries share one family member type, and
    /// ExistingRecords and ExistingRecordsOwner are separate arrays of document headers.
    /// </summary>
    public class CustomerProfileDataModel
    {
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string CNICNo { get; set; }

        public string CNICIssueDate { get; set; }

        public string CNICExpiryDate { get; set; }

        public int CoveredAge { get; set; }

        public double BMI { get; set; }

        public string Occupation { get; set; }

        public string SourceOfIncome { get; set; }

        public string FatherName { get; set; }

        public string MotherName { get; set; }

        public string ClientDesc { get; set; }

        public string BasicPlan { get; set; }

        public string DailyDuties { get; set; }

        public string PaymentMode { get; set; }

        public double BasicSA { get; set; }

        public double TotalContributionModal { get; set; }

        public double Share { get; set; }

        public double TSAR { get; set; }

        public double NAR { get; set; }

        public double AP_AI { get; set; }

        public double TotalInforce { get; set; }

        public double TotalExisting { get; set; }

        public double TotalNew { get; set; }

        public double AnnualIncome { get; set; }

        public string OccupationInfoComments { get; set; }

        public CustomerProfileFamilyMemberDataModel[] Dependents { get; set; }

        public CustomerProfileFamilyMemberDataModel[] Beneficiaries { get; set; }

        public DocumentHeaderModelILAS[] ExistingRecords { get; set; }
        public DocumentHeaderModelILAS[] ExistingRecordsOwner { get; set; }


    }

    /// <summary>
    /// A family member. Yes/no fields such as IS_DIED and IS_GUARDIAN are strings, and Guardian
    /// points to another instance of this same type, so the nesting can go to any depth.
    /// </summary>
    public class CustomerProfileFamilyMemberDataModel
    {
        public string NAME { get; set; }
        public string RELATION { get; set; }
        public int AGE { get; set; }
        public string IS_DIED { get; set; }
        public string HEALTH_STATUS { get; set; }
        public string CAUSE_OF_DEATH { get; set; }
        public string OCCUPATION { get; set; }
        public int INDIVIDUAL_INCOME { get; set; }
        public string AGE_AT_DEATH { get; set; }
        public string DATE_OF_BIRTH { get; set; }
        public string CNIC_NO { get; set; }
        public string CNIC_ISSUE_DATE { get; set; }
        public string CNIC_EXPIRY_DATE { get; set; }
        public string MOBILE_NO { get; set; }
        public string EMAIL { get; set; }
        public string IS_GUARDIAN { get; set; }
        public double SHARE { get; set; }

        public CustomerProfileFamilyMemberDataModel Guardian { get; set; }
    }

    /// <summary>
    /// Log entry for one document in day-end processing: a status and message, the posting date as
    /// a string, and the document header in doc.
    /// </summary>
    public class DayEndProcessLogDataModel
    {
        public int OrgId { get; set; }

        public string DocReferenceKey { get; set; }

        public string ProcessStatus { get; set; }

        public string ProcessMessage { get; set; }

        public string PostingDate { get; set; }

        public DocumentHeaderModelILAS doc { get; set; }
    }

    /// <summary>
    /// Digital consent link and checklist state for a proposal; UrlTimer and CheckListStatus are
    /// plain ints.
    /// </summary>
    public class DigitalConsentModel
    {
        public int OrgId { get; set; }

        /// <summary>
        /// When a caller leaves this field unset it stays null, so each instance carries only the
        /// reference number its caller supplies.
        /// </summary>
        public string ProposalMasterRefNo { get; set; }

        public int HeaderRecId { get; set; }

        public string UrlAuthCode { get; set; }

        public string UrlStatus { get; set; }

        public int UrlTimer { get; set; }


        public int CheckListId { get; set; }


        public int CheckListStatus { get; set; }

        
        public string ClientIpAddress { get; set; }
    }

    

    /// <summary>
    /// Result returned after posting a document, with two DataSets: the posted data and the unit
    /// allocations.
    /// </summary>
    public class DocAfterPostDataModel
    {
        public string message { get; set; }

        public System.Data.DataSet data { get; set; }
        
        public System.Data.DataSet UnitAllocations { get; set; }

        /// <summary>
        /// The initializer makes every new instance report "success" until a caller assigns another
        /// status.
        /// </summary>
        public string status { get; set; } = "success";
    }

    /// <summary>
    /// Fields shared by allocation rows. IsReversal marks a reversing row, and SubSerialNoReversal
    /// is held beside SubSerialNo.
    /// </summary>
    public class DocAllocationCommonModel
    {
        public int AllocationId { get; set; }

        public int SubSerialNo { get; set; }

        public int AllocationType { get; set; }

        public int TransactionType { get; set; }

        public int MonthNo { get; set; }

        public bool IsReversal { get; set; }

        public int SubSerialNoReversal { get; set; }
    }
}
