
/*
 * Describes a person for proposal entry. PersonalInfoVM holds the core identity fields and builds
 * a display name. PersonalInfoDataModel extends it with client ids, body measurements, identity
 * document dates, family details, and religion and nationality codes. Many fields have an Old twin
 * beside them, and neither class compares or copies values between a field and its twin.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    public class PersonalInfoDataModel : PersonalInfoVM
    {
        public int ClientCode { get; set; }
        public int HeaderId { get; set; }
        public int InfoId { get; set; }

        public string CNICNoOld { get; set; }
        public string GenderOld { get; set; }
        public string DOBOld { get; set; }
         
        public string PolicyHolder { get; set; }
        public string RELATION_WITH_OWNER { get; set; }
        /// <summary>
        /// Height and weight are split into value and unit fields. Weight is a string while Height
        /// and HeightInches are ints, so parsing is left to the caller.
        /// </summary>
        public int AgeOld { get; set; }
        public int Height { get; set; }
        public int HeightOld { get; set; }
        public int HeightInches { get; set; }
        public int HeightInchesOld { get; set; }
        public string HeightScale { get; set; }
        public string Weight { get; set; }
        public string WeightOld { get; set; }
        public string WeightScale { get; set; }
        public string WeightScaleOld { get; set; }
        public double BMI { get; set; }
        public string MaritalStatus { get; set; }
        public string CNICIssueDate { get; set; }
        public string CNICExpiryDate { get; set; }
        public string CountryOfBirth { get; set; }
        public string FatherName { get; set; }
        public string FatherCNICNo { get; set; }
        public string FatherCNICIssueDate { get; set; }
        public string FatherCNICExpiryDate { get; set; }
        public int Waste { get; set; }
        public string WasteScale { get; set; }
        public string MaidenName { get; set; }
        public string MotherName { get; set; }
        public int NationalityCode { get; set; }
        public int NoOfDependents { get; set; }
        public string NRPTag { get; set; }
        public string PassportNo { get; set; }
        public string PlaceOfBirth { get; set; }
        public int ReligionCode { get; set; }
        public string SpouseName { get; set; }
        public string SpouseCNICNo { get; set; }
        public string SpouseCNICIssueDate { get; set; }
        public string SpouseCNICExpiryDate { get; set; }
    }

    public class PersonalInfoVM
    {
        public string CNICNo { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// A space is always inserted between parts, even when one is empty. First X with no middle
        /// name and last Y gives X, two spaces, then Y; all three empty give two spaces.
        /// </summary>
        public string FullName { get { return (string.IsNullOrEmpty(this.FirstName) ? "" : this.FirstName) + " " + (string.IsNullOrEmpty(this.MiddleName)? "" : this.MiddleName) + " " + (string.IsNullOrEmpty(this.LastName)? "" : this.LastName); } }
        public string Gender { get; set; }
        public string TitleCode { get; set; }
        public string TitleDesc { get; set; }
        public string DOB { get; set; }
        public int Age { get; set; }
    }
}
