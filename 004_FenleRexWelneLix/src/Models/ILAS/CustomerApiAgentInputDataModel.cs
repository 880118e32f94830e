/*
 * Plain data classes that receive the JSON body of the agent-creation customer API. They hold
 * personal fields as strings plus arrays of education, bank, employment and address details.
 * Nothing is validated or converted here, so dates, codes and flags stay as text for the service
 * to check.
 */
namespace FenleRex.WelneLix.Models.ILAS
{
    /// <summary>
    /// Posted body of the CreateAgent customer API call (CustomerApiService.CreateAgent):
    /// dates are dd/MM/yyyy strings.
    /// </summary>
    public class CustomerApiAgentInputDataModel
    {
        public string SalutationId { get; set; }
        public string FirstName { get; set; }
        public string FatherOrHusbandName { get; set; }
        public string MotherName { get; set; }
        /// <summary>
        /// Arrives as text; this class does not enforce the dd/MM/yyyy form.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string Cnic { get; set; }
        public string CnicExpiryDate { get; set; }
        public string MaritalStatus { get; set; }
        public string Religion { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Any of these arrays is null when the body omits it, so readers must handle a missing
        /// list as well as an empty one.
        /// </summary>
        public CustomerApiAgentEducationDetailDataModel[] EducationDetails { get; set; }
        public CustomerApiAgentBankDetailDataModel[] BankDetails { get; set; }
        public CustomerApiAgentEmploymentDetailDataModel[] EmploymentDetails { get; set; }
        public CustomerApiAgentAddressDetailDataModel[] AddressDetails { get; set; }
    }

    /// <summary>
    /// One bank account of the agent, with Active kept as the text that was posted.
    /// </summary>
    public class CustomerApiAgentBankDetailDataModel
    {
        public string BankCode { get; set; }
        public string BankBranchCode { get; set; }
        public string AccountNumber { get; set; }
        public string IBAN { get; set; }
        public string Active { get; set; }
    }

    /// <summary>
    /// An address row of ENTITY_ADDRESS_T; EntityCode is set to the new agent's id.
    /// </summary>
    public class CustomerApiAgentAddressDetailDataModel
    {
        public string EntityType { get; set; }
        public string EntityCode { get; set; }
        /// <summary>
        /// The only non-string field here: a missing value binds as 0, and a non-numeric value
        /// cannot bind.
        /// </summary>
        public int AddressType { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string CityCode { get; set; }
        public string StateCode { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax1 { get; set; }
        public string Fax2 { get; set; }
        public string Website { get; set; }
        public string PhoneMobile { get; set; }
        public string PhoneHome { get; set; }
        public string PhoneOffice { get; set; }
        public string HouseNo { get; set; }
        public string UnitNo { get; set; }
        public string Building { get; set; }
    }
}
