/*
 * Runs four lookups for one CNIC value and returns them together as named tables in one DataSet.
 * The first three queries read only unendorsed documents (ENDORSEMENT_NO = 0) that are neither
 * revised nor posted. The first matches the CNIC on the document header and joins the client row
 * of entry type 'CL'. The second matches the CNIC on client rows of entry type 'PY'. The third
 * matches beneficiary rows. The fourth reads the director setup. Each result is renamed before it
 * is added, so callers can fetch the tables by name as well as by position.
 */
using System.Data;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.Setups;

namespace FenleRex.WelneLix.Services.GLAS
{
    public class AMLInquiryService
    {
        public DataSet GetLookUp(CommonParamsDataModel model)
        {
            // Single quotes are doubled so the value can sit inside the quoted SQL literals below.
            // A null CNIC stays null, and StringBuilder.Append of null adds nothing, so each WHERE
            // clause then compares against an empty quoted literal.
            string cnic = model.CNIC == null ? null : model.CNIC.Replace("'", "''");
            DataSet dataSet = new DataSet();

            // EXPIRY_DATE is the commencement date plus POLICY_TERM years, less one day. For
            // example, COMM_DATE 01/03/2020 with a term of 5 gives 01/03/2025 - 1 = 28/02/2025.
            // DOCUMENT_TYPE 'Q' and 'P' map to Proposal and Policy, and any other code maps to
            // Unknown.
            StringBuilder premiumQueryStatement = new StringBuilder(@" SELECT CLIENT.FIRST_NAME, CLIENT.LAST_NAME,CLIENT.MIDDLE_NAME,to_char(CLIENT.DOB,'dd/mm/yyyy') DOB,CLIENT.FATHER_NAME, CLIENT.CNIC_NO, HEAD.DOC_REFERENCE_NO, CASE WHEN HEAD.DOCUMENT_TYPE = 'Q' THEN 'Proposal' WHEN HEAD.DOCUMENT_TYPE = 'P' THEN 'Policy' ELSE 'Unknown' END AS DOCUMENT_TYPE_DESCRIPTION, to_char(HEAD.ISSUE_DATE,'dd/mm/yyyy') ISSUE_DATE, to_char(HEAD.COMM_DATE,'dd/mm/yyyy') COMM_DATE , TO_CHAR(ADD_MONTHS(HEAD.COMM_DATE, HEAD.POLICY_TERM * 12) - 1, 'dd/mm/yyyy') AS EXPIRY_DATE ");
            premiumQueryStatement.Append(" FROM IL_DOC_HEADER_T HEAD INNER JOIN IL_DOC_CLIENT_T CLIENT ");
            // The join uses the full document key plus CLIENT_CODE, so only the client row that
            // the header points at is returned, restricted to entry type 'CL'.
            premiumQueryStatement.Append(" ON HEAD.ORG_ID = CLIENT.ORG_ID AND HEAD.BRANCH_ID = CLIENT.BRANCH_ID AND HEAD.MAIN_PRODUCT_CODE = CLIENT.MAIN_PRODUCT_CODE AND HEAD.SUB_PRODUCT_CODE = CLIENT.SUB_PRODUCT_CODE AND HEAD.TAKAFUL_TYPE = CLIENT.TAKAFUL_TYPE AND HEAD.DOCUMENT_TYPE = CLIENT.DOCUMENT_TYPE AND HEAD.DOCUMENT_NO = CLIENT.DOCUMENT_NO AND HEAD.RECORD_TYPE = CLIENT.RECORD_TYPE AND HEAD.DOCUMENT_YEAR = CLIENT.DOCUMENT_YEAR AND HEAD.ISSUE_COUNT = CLIENT.ISSUE_COUNT AND HEAD.ENDORSEMENT_NO = CLIENT.ENDORSEMENT_NO AND HEAD.APPLICATION_ID = CLIENT.APPLICATION_ID AND HEAD.CLIENT_CODE = CLIENT.CLIENT_CODE AND CLIENT.ENTRY_TYPE = 'CL' ");
            // NVL turns a null REVISED_TAG or POLICY_POSTED into 'N', so rows with unset tags are
            // kept. This query filters on the header's CNIC, not the client's.
            premiumQueryStatement.Append(" WHERE HEAD.ENDORSEMENT_NO = 0 and NVL(HEAD.REVISED_TAG, 'N') <> 'Y' AND NVL(HEAD.POLICY_POSTED, 'N') <> 'Y' AND HEAD.CNIC_NO ='").Append(cnic).Append("' ");

            var MemberInformation = DB.ExecuteQuery(premiumQueryStatement.ToString());
            // DataSet.Tables.Add throws on duplicate table names, so each result gets its own
            // distinct name before the tables are added at the end.
            MemberInformation.TableName = "MemberInformation";

            StringBuilder benefitQueryStatement = new StringBuilder(@" SELECT CLIENT.FIRST_NAME, CLIENT.LAST_NAME,CLIENT.MIDDLE_NAME,to_char(CLIENT.DOB,'dd/mm/yyyy') DOB,CLIENT.FATHER_NAME, CLIENT.CNIC_NO, HEAD.DOC_REFERENCE_NO, CASE WHEN HEAD.DOCUMENT_TYPE = 'Q' THEN 'Proposal' WHEN HEAD.DOCUMENT_TYPE = 'P' THEN 'Policy' ELSE 'Unknown' END AS DOCUMENT_TYPE_DESCRIPTION,to_char(HEAD.ISSUE_DATE,'dd/mm/yyyy') ISSUE_DATE, to_char(HEAD.COMM_DATE,'dd/mm/yyyy') COMM_DATE , TO_CHAR(ADD_MONTHS(HEAD.COMM_DATE, HEAD.POLICY_TERM * 12) - 1, 'dd/mm/yyyy') AS EXPIRY_DATE ");
            benefitQueryStatement.Append(" FROM IL_DOC_HEADER_T HEAD INNER JOIN IL_DOC_CLIENT_T CLIENT ");
            // Same join as the member query, but it selects the client row of entry type 'PY'.
            benefitQueryStatement.Append(" ON HEAD.ORG_ID = CLIENT.ORG_ID AND HEAD.BRANCH_ID = CLIENT.BRANCH_ID AND HEAD.MAIN_PRODUCT_CODE = CLIENT.MAIN_PRODUCT_CODE AND HEAD.SUB_PRODUCT_CODE = CLIENT.SUB_PRODUCT_CODE AND HEAD.TAKAFUL_TYPE = CLIENT.TAKAFUL_TYPE AND HEAD.DOCUMENT_TYPE = CLIENT.DOCUMENT_TYPE AND HEAD.DOCUMENT_NO = CLIENT.DOCUMENT_NO AND HEAD.RECORD_TYPE = CLIENT.RECORD_TYPE AND HEAD.DOCUMENT_YEAR = CLIENT.DOCUMENT_YEAR AND HEAD.ISSUE_COUNT = CLIENT.ISSUE_COUNT AND HEAD.ENDORSEMENT_NO = CLIENT.ENDORSEMENT_NO AND HEAD.APPLICATION_ID = CLIENT.APPLICATION_ID AND HEAD.CLIENT_CODE = CLIENT.CLIENT_CODE AND CLIENT.ENTRY_TYPE = 'PY' ");
            // Unlike the member query, this one matches the CNIC stored on the client row.
            benefitQueryStatement.Append(" WHERE HEAD.ENDORSEMENT_NO = 0 and NVL(HEAD.REVISED_TAG, 'N') <> 'Y' AND NVL(HEAD.POLICY_POSTED, 'N') <> 'Y' AND CLIENT.CNIC_NO ='").Append(cnic).Append("' ");

            var OwnerInformation = DB.ExecuteQuery(benefitQueryStatement.ToString());
            OwnerInformation.TableName = "OwnerInformation";

            StringBuilder inquiryQueryStatement = new StringBuilder(@" SELECT BENEFICIARY.BENEFICIARY_NAME, to_char(BENEFICIARY.DOB,'dd/mm/yyyy') DOB,BENEFICIARY.GUARDIAN_NAME,BENEFICIARY.CNIC_NO, HEAD.DOC_REFERENCE_NO, CASE WHEN HEAD.DOCUMENT_TYPE = 'Q' THEN 'Proposal' WHEN HEAD.DOCUMENT_TYPE = 'P' THEN 'Policy' ELSE 'Unknown' END AS DOCUMENT_TYPE_DESCRIPTION, to_char(HEAD.ISSUE_DATE,'dd/mm/yyyy') ISSUE_DATE, to_char(HEAD.COMM_DATE,'dd/mm/yyyy') COMM_DATE , TO_CHAR(ADD_MONTHS(HEAD.COMM_DATE, HEAD.POLICY_TERM * 12) - 1, 'dd/mm/yyyy') AS EXPIRY_DATE ");
            inquiryQueryStatement.Append(" FROM IL_DOC_HEADER_T HEAD INNER JOIN IL_DOC_BENEFICIARY_T BENEFICIARY ");
            // This join has no CLIENT_CODE or entry-type condition, so every beneficiary row of a
            // matching document is eligible.
            inquiryQueryStatement.Append(" ON HEAD.ORG_ID = BENEFICIARY.ORG_ID AND HEAD.BRANCH_ID = BENEFICIARY.BRANCH_ID AND HEAD.MAIN_PRODUCT_CODE = BENEFICIARY.MAIN_PRODUCT_CODE AND HEAD.SUB_PRODUCT_CODE = BENEFICIARY.SUB_PRODUCT_CODE AND HEAD.TAKAFUL_TYPE = BENEFICIARY.TAKAFUL_TYPE AND HEAD.DOCUMENT_TYPE = BENEFICIARY.DOCUMENT_TYPE AND HEAD.DOCUMENT_NO = BENEFICIARY.DOCUMENT_NO AND HEAD.RECORD_TYPE = BENEFICIARY.RECORD_TYPE AND HEAD.DOCUMENT_YEAR = BENEFICIARY.DOCUMENT_YEAR AND HEAD.ISSUE_COUNT = BENEFICIARY.ISSUE_COUNT AND HEAD.ENDORSEMENT_NO = BENEFICIARY.ENDORSEMENT_NO AND HEAD.APPLICATION_ID = BENEFICIARY.APPLICATION_ID ");
            inquiryQueryStatement.Append(" WHERE HEAD.ENDORSEMENT_NO = 0 and NVL(HEAD.REVISED_TAG, 'N') <> 'Y' AND NVL(HEAD.POLICY_POSTED, 'N') <> 'Y' AND BENEFICIARY.CNIC_NO ='").Append(cnic).Append("' ");

            var BeneficiaryInformation = DB.ExecuteQuery(inquiryQueryStatement.ToString());
            BeneficiaryInformation.TableName = "BeneficiaryInformation";

            // The numeric DIRECTOR_CNIC is formatted to 13 zero-padded digits. Gender M/F and
            // ACTIVE Y/N become words, and any other code becomes an empty string.
            StringBuilder SpouseCheckQueryStatement = new StringBuilder("SELECT a.DIRECTOR_NAME Name,TO_CHAR(a.DIRECTOR_CNIC, '0000000000000') AS CNIC,to_char(a.CNIC_ISSUE_DATE , 'dd/mm/yyyy') CNIC_ISSUE_DATE ,to_char(a.CNIC_EXPIRY_DATE  , 'dd/mm/yyyy') CNIC_EXPIRY_DATE ,a.FATHER_HUSBAND_NAME FatherName,to_char(a.DIRECTOR_DOB , 'dd/mm/yyyy') DOB,con.COUNTRY_DESC Country,t.CITY_NAME City,s.STATE_NAME State, CASE WHEN a.GENDER = 'M' THEN 'Male' WHEN a.GENDER = 'F' THEN 'Female' ELSE '' END AS Gender,a.DESIGNATION_CODE ,to_char(a.DIRECTOR_DOB , 'dd/mm/yyyy') DOB,a.ADDRESS  Address,a.FILE_PATH Attachments ,CASE WHEN a.ACTIVE = 'Y' THEN 'Yes' WHEN a.ACTIVE = 'N' THEN 'No' ELSE '' END AS ACTIVE_DESC ");
            // Outer joins keep a director row even when its country, state or city code has no
            // match; the name columns are then null.
            SpouseCheckQueryStatement.Append(" FROM CLIENT_DIRECTOR_SETUP_T a LEFT OUTER JOIN COUNTRY con ON (con.country_code = a.country_code) LEFT OUTER JOIN COUNTRY_CITY_T t ON (t.STATE_CODE = a.STATE_CODE AND t.CITY_CODE = a.CITY_CODE) LEFT OUTER JOIN COUNTRY_STATE_T s ON (s.STATE_CODE = a.STATE_CODE) WHERE a.DIRECTOR_CNIC = '").Append(cnic).Append("' ");

            var DirectorInformation = DB.ExecuteQuery(SpouseCheckQueryStatement.ToString());
            DirectorInformation.TableName = "DirectorInformation";

            // Tables are added in a fixed order: member, owner, beneficiary, director.
            dataSet.Tables.Add(MemberInformation);
            dataSet.Tables.Add(OwnerInformation);
            dataSet.Tables.Add(BeneficiaryInformation);
            dataSet.Tables.Add(DirectorInformation);
            return dataSet;
        }
    }
}
