/*
 * Carries one document's key fields (organisation, branch, document number, type, year, issue
 * count, application, product codes, client and endorsement) plus a BasicInfo array of
 * BeneficiaryInfo entries. Each entry holds a beneficiary's share, identity, contact and relation
 * data, and an optional guardian's matching details. Dates and identity numbers are kept as
 * strings.
 */
using System;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class ILBeneficiaryDataModel
    {

        public int OrgId { get; set; }
        public int BranchId { get; set; }
        public String DocumentNo { get; set; }
        public String DocumentType { get; set; }
        public string DocumentYear { get; set; }
        public string IssueCount { get; set; }
        public string ApplicationId { get; set; }
        public string RecordType { get; set; }
        public int MainProductCode { get; set; }
        public int SubProductCode { get; set; }
        public string ClientCode { get; set; }
        public string EndorsementNo { get; set; }
        public string InsuType { get; set; }
        /// <summary>
        /// One element per beneficiary of the document. It stays null unless it is assigned.
        /// </summary>
        public BeneficiaryInfo[] BasicInfo { get; set; }

    }
    /// <summary>
    /// Percentage and Amount are ints, so fractional shares or amounts cannot be stored here.
    /// </summary>
    public class BeneficiaryInfo
    {
        public int BeneficiaryCode { get; set; }
        public string BeneficiaryName { get; set; }
        public int Percentage { get; set; }
        public int Amount { get; set; }
        public string DOB { get; set; }
        public int Age { get; set; }
        public string CNIC { get; set; }
        public string CNICIssueDate { get; set; }
        public string CNICExpiryDate { get; set; }
        public string MobileNo { get; set; }
        public string BeneficiaryEmail { get; set; }
        public string GuardianName { get; set; }
        public string GuardianDOB { get; set; }
        public string GuardianCNIC { get; set; }
        public string GuardianCNICIssueDate { get; set; }
        public string GuardianCNICExpiryDate { get; set; }
        public string GuardianMobileNo { get; set; }
        public string RelationCode { get; set; }
        /// <summary>
        /// A string flag, not a bool, so callers must compare it against the code value they
        /// expect.
        /// </summary>
        public string IsGuardian { get; set; }
        public string GuardianRelationCode { get; set; }

    }

}
