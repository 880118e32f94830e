namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Insured or owner of a policy as the customer API reports it (filled by
    /// CustomerApiService.FillPersonalInfo, FillContactDetails and FillAddressDetails).
    /// </summary>
    public class CustomerApiPolicyOwnerInfoDataModel
    {
        public string Salutation { get; set; }
        public string FullName { get; set; }
        public string CNIC { get; set; }
        public string DOB { get; set; }
        public string Gender { get; set; }
        public int AgeAtCommencement { get; set; }
        public int AttainedAge { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string FullAddress { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
    }

    /// <summary>
    /// The v2 insured or owner: every address of the client instead of the first one.
    /// </summary>
    public class CustomerApiPolicyOwnerInfoDataModelV2
    {
        public string Salutation { get; set; }
        public string FullName { get; set; }
        public string CNIC { get; set; }
        public string DOB { get; set; }
        public string Gender { get; set; }
        public int AgeAtCommencement { get; set; }
        public int AttainedAge { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public CustomerApiPolicyAddressInfoDataModelV2[] AddressDetails { get; set; }
    }

    public class CustomerApiPolicyAddressInfoDataModelV2
    {
        public string FullAddress { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        /// <summary>"Yes" when the address row's CORRESPONDENCE_TAG is "Y", else "No".</summary>
        public string CorresspondenceTag { get; set; }
    }

    /// <summary>
    /// A beneficiary of a policy; a minor's guardian is reported as a nested beneficiary.
    /// </summary>
    public class CustomerApiPolicyBeneficiaryDataModel
    {
        public string Name { get; set; }
        public string Relation { get; set; }
        public string Percentage { get; set; }
        public string CNIC { get; set; }
        public string DOB { get; set; }
        public int Age { get; set; }
        public string Mobile { get; set; }
        public CustomerApiPolicyBeneficiaryDataModel Guardian { get; set; }
    }

    /// <summary>
    /// The primary agent (AGENCY_TYPE "P") of a policy.
    /// </summary>
    public class CustomerApiPolicyAgentInfo
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
    }
}
