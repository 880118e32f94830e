/*
 * A job candidate's application record: identity, contact details, family and work references,
 * declarations and bank details. Every field is settable and nearly all are strings, dates and
 * salaries included, so no format, range or required value is enforced. CANDIDATE_ID is the
 * integer that the attachment, experience and qualification records in this namespace also carry,
 * which is how a candidate's other records can be matched to this form.
 */
namespace FenleRex.WelneLix.Models.JobOpening;
public class ApplicationForm
{
    public string ORG_ID { get; set; }
    /// <summary>
    /// Defaults to 0 until assigned, like APPLIED_FOR.
    /// </summary>
    public int CANDIDATE_ID { get; set; }
    public int APPLIED_FOR { get; set; }
    public string TITLE { get; set; }
    public string MARITAL_STATUS { get; set; }
    public string FIRSTNAME { get; set; }
    public string MIDDLE_NAME { get; set; }
    public string LAST_NAME { get; set; }
    public string COUNTRY { get; set; }
    public string STATE_PROVINCE { get; set; }
    public string CITY { get; set; }
    public string GENDER { get; set; }
    public string CNIC { get; set; }
    /// <summary>
    /// Stored as text, so issue, expiry and birth dates are neither parsed nor compared with each
    /// other here.
    /// </summary>
    public string CNIC_ISSUE_DATE { get; set; }
    public string CNIC_EXPIRY_DATE { get; set; }
    public string DOB { get; set; }
    public string INSURANCE_ID { get; set; }
    public string BIRTH_COUNTRY { get; set; }
    public string CANDIDATE_STATUS { get; set; }
    public string LINKED_IN_ADDRESS { get; set; }
    public string OFFICIL_ADDRESS { get; set; }
    public string OFFICL_CELL_NO { get; set; }
    public string WHATSAPP { get; set; }
    public string SKYPE { get; set; }
    public string PERSNL_CEL2 { get; set; }
    public string PERSNL_CELL { get; set; }
    public string EXTENSION { get; set; }
    public string LANDLINE { get; set; }
    public string NATIONALITY { get; set; }
    public string PERSNL_EMAIL { get; set; }
    public string CANDIDATE_SOURCE { get; set; }
    public string CURRENT_ADDRESS { get; set; }
    public string PERMANENT_ADDRESS { get; set; }
    public string BLOOD { get; set; }
    public string RELIGION { get; set; }
    public string FATHERNAME { get; set; }
    public string MOTHERNAME { get; set; }
    /// <summary>
    /// Salaries are strings, so any arithmetic or comparison needs parsing first.
    /// </summary>
    public string CURRENT_SALARY { get; set; }
    public string DRIVING_LICENSE { get; set; }
    public string EXPECTED_SALARY { get; set; }
    public string REF_WORK_NAME { get; set; }
    public string REF_WORK_TITLE { get; set; }
    public string REF_WORK_EMAIL { get; set; }
    public string REF_WORK_NUMBER { get; set; }
    public string REF_FAMILY_NAME { get; set; }
    public string REF_FAMILY_TITLE { get; set; }
    public string REF_FAMILY_RELATIONSHIP { get; set; }
    public string REF_FAMILY_EMAIL { get; set; }
    public string REF_FAMILY_NUMBER { get; set; }
    /// <summary>
    /// These declaration answers are free strings with no fixed set of values.
    /// </summary>
    public string Service_Bond { get; set; }
    public string Dismissed { get; set; }
    public string Criminal_Conviction { get; set; }
    public string disability { get; set; }
    public string Disability_Reason { get; set; }
    /// <summary>
    /// Bank details are held as given; IBAN and account number are not validated in this class.
    /// </summary>
    public string ACCOUNT_TITLE { get; set; }
    public string ACCOUNT_NUMBER { get; set; }
    public string IBAN { get; set; }
    public string BANK_NAME { get; set; }
    public string BRANCH_NAME { get; set; }
    public string BRANCH_CODE { get; set; }
}
