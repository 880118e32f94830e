/*
 * One insured person (item) on a group policy, held as a flat record. It links to a document
 * header, carries benefit, sum-assured and loading values, and holds the personal, employment,
 * contact and underwriting-tag fields that are captured for the member.
 */
namespace FenleRex.WelneLix.Models.GLAS
{
    public class InsuredPersonDataModel
    {
        /// <summary>
        /// The header type comes from the CyveNo models namespace, not from this GLAS namespace.
        /// </summary>
        public Models.CyveNo.DocumentHeaderModel Header { get; set; }
        public int ITEM_NO { get; set; }
        public string DECISION_CODE { get; set; }
        public int BENEFIT_CODE { get; set; }
        public double UW_LOADING_RATE { get; set; }
        public double ITEM_OVERAGE_WAKALA_RATE { get; set; }
        /// <summary>
        /// ACTUAL_SA and CHANGED_SA are numeric, while SumCovered further down is a string. Each
        /// field is set on its own, so they do not mirror one another.
        /// </summary>
        public double ACTUAL_SA { get; set; }
        public double CHANGED_SA { get; set; }
        /// <summary>
        /// SMOKER_TYPE and SmokerType are two distinct properties; writing one does not change the
        /// other.
        /// </summary>
        public string SMOKER_TYPE { get; set; }
        public int ITEM_AGE { get; set; }
        public string FOLIO_NO { get; set; }
        public string Existing_item { get; set; }
        public string PlanCode { get; set; }
        public string BankName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FatherName { get; set; }
        public string Gender { get; set; }
        public string NationalityCode { get; set; }
        /// <summary>
        /// Dates from here on are strings with no format enforced in this class.
        /// </summary>
        public string JoiningDate { get; set; }
        public string DateOfBirth { get; set; }
        public string EffectiveDate { get; set; }
        public string DesignationCode { get; set; }
        public string CategoryCode { get; set; }
        public string ItemBranchId { get; set; }
        /// <summary>
        /// Salary, sum covered and the contribution amounts are strings, so a consumer must parse
        /// them before doing arithmetic.
        /// </summary>
        public string Salary { get; set; }
        public string SumCovered { get; set; }
        public string Relation { get; set; }
        public string AccountNumber { get; set; }
        public string PersonalId { get; set; }
        public string SmokerType { get; set; }
        public string RetirementDate { get; set; }
        public string CNICIssueDate { get; set; }
        public string CNICExpiryDate { get; set; }
        public string EmailAddress { get; set; }
        public string MaritalStatus { get; set; }
        public string ContactNo { get; set; }
        public string ItemStatus { get; set; }
        public string CNICNo { get; set; }
        public string BasicContribution { get; set; }
        public string GrossContribution { get; set; }
        /// <summary>
        /// The age, FCL and underwriting markers are free strings; no boolean views are derived
        /// from them here.
        /// </summary>
        public string IsOverAge { get; set; }
        public string OverAgeTag { get; set; }
        public string BelowAgeTag { get; set; }
        public string FCL { get; set; }
        public string OverFCLTag { get; set; }
        public string BusinessUnit { get; set; }
        public string OccupationalClass { get; set; }
        public string UWMandatoryFlag { get; set; }
        public string Observation { get; set; }
        public string POLICY_ITEM { get; set; }
    }
}
