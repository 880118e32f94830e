
/*
 * Holds a person's employment and income details for a proposal, each paired with an Old property
 * of the same type. The class has no behaviour and never compares current and Old values itself.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class ProfessionalInfoDataModel
    {
        public string Occupation { get; set; }
        public string OccupationOld { get; set; }
        /// <summary>
        /// lengthOfService and the salary figures are doubles and retirementAge is an int, so these
        /// read as 0 when unset, while the string fields read as null.
        /// </summary>
        public double lengthOfService { get; set; }
        public double lengthOfServiceOld { get; set; }
        public int retirementAge { get; set; }
        public int retirementAgeOld { get; set; }
        public string coveredInPensionScheme { get; set; }
        public string coveredInPensionSchemeOld { get; set; }
        public string employmentClass { get; set; }
        public string employmentClassOld { get; set; }
        public string typeOfEmployment { get; set; }
        public string typeOfEmploymentOld { get; set; }
        public string natureOfBusiness { get; set; }
        public string natureOfBusinessOld { get; set; }
        public double annualSalary { get; set; }
        public double annualSalaryOld { get; set; }
        public double averageMonthlySalary { get; set; }
        public double averageMonthlySalaryOld { get; set; }
        public string workingTag { get; set; }
        public string workingTagOld { get; set; }
        public string clientCategory { get; set; }
        public string clientCategoryOld { get; set; }
        public string employerDetail { get; set; }
        public string employerDetailOld { get; set; }
        public string comments { get; set; }
        public string commentsOld { get; set; }
        public string dailyDuties { get; set; }
        public string dailyDutiesOld { get; set; }
    }
}
