/*
 * Reads and writes client records in an Oracle database for the client setup screens and for the
 * flows that update a client from an illustration or a document. The instance methods run
 * read-only joins and return DataTables: directors, family members, addresses, branch mappings,
 * professional info, social accounts and the client list. The static methods work on one client by
 * org id and client code, and they pass the caller's OracleCommand down to every DB call. They
 * look a client up, check CNIC duplication and personal-info agreement, and keep personal info as
 * versions. A personal-info change first sets an end date on the client's header rows, then
 * inserts a new header and an empty info row numbered max+1, and then fills that row from the
 * model. Dates are read back as text through to_char and parsed again with "dd/MM/yyyy", so the
 * read and write formats must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.ILAS;

using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.GLAS
{
    /// <summary>
    /// The instance methods take a model object and run with no command. The static methods take
    /// raw ids plus an OracleCommand, and call one another in the fixed orders described on each
    /// method.
    /// </summary>
    public class ClientSetupService
    {
        /// <summary>
        /// Returns every director row for the model's org and client, sorted by DIRECTOR_ID. The
        /// result holds raw codes plus display columns worked out in SQL.
        /// </summary>
        public DataTable CustomQueryForDirector(DocumentHeaderModelILAS model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CLIENT_CODE", model.ClientCode)
            };

           // The three dates come back as MM/DD/YYYY text, not in the DateFormats.DD_MM_YYYY
           // layout used elsewhere in this class, so any code that parses them must use
           // month-first. Each CASE maps 'Y' to Yes and 'N' to No; any other value, null included,
           // becomes an empty string.
           StringBuilder SBQuery = new StringBuilder("select ORG_ID,CLIENT_CODE,DIRECTOR_ID,DIRECTOR_NAME,DIRECTOR_CNIC,GENDER,COUNTRY_CODE,Father_Husband_Name,ADDRESS,CITY_CODE,STATE_CODE,COUNTRY_CODE,FILE_PATH,TO_CHAR(DIRECTOR_DOB, 'MM/DD/YYYY') AS DIRECTOR_DOB ,TO_CHAR(CNIC_ISSUE_DATE, 'MM/DD/YYYY') AS CNIC_ISSUE_DATE,TO_CHAR(CNIC_EXPIRY_DATE, 'MM/DD/YYYY') AS CNIC_EXPIRY_DATE,DIRECTOR_AGE,DESIGNATION_CODE,AML_SCREENING,ACTIVE,case WHEN AML_SCREENING = 'Y' THEN 'Yes' WHEN AML_SCREENING = 'N' THEN 'No' ELSE '' END AS AMLSCREENING_DESC,CASE WHEN ACTIVE = 'Y' THEN 'Yes' WHEN ACTIVE = 'N' THEN 'No' ELSE '' END AS ACTIVE_DESC ");
            SBQuery.Append(" from CLIENT_DIRECTOR_SETUP_T where ORG_ID=:ORG_ID and CLIENT_CODE=:CLIENT_CODE ");
            SBQuery.Append(" order by DIRECTOR_ID");

            // A null command is passed, so this read is not tied to any command a caller might
            // hold.
            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Lists the family members of one employee detail of a client, each with its relation
        /// description. The rows come in no set order, because the query has no ORDER BY.
        /// </summary>
        public DataTable GetEmpFamily(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("CLIENT_CODE", model.ClientCode),
                new OracleParameter("EMP_DET_CODE", model.EmployeeDetailCode)
            };

            // The date format is joined into the SQL text, not bound, so FAM_DOB comes back as a
            // string in the DateFormats.DD_MM_YYYY layout.
            StringBuilder SBQuery = new StringBuilder("select a.FAM_NAME,to_char(a.FAM_DOB, '" + DateFormats.DD_MM_YYYY + "') FAM_DOB,a.RELATION_CODE, b.RELATION_DESC from GLAS_CLIENT_EMP_FAM_T a, GLAS_RELATION_SETUP_T b ");
            // This is an inner join on org and relation code, so a family row whose RELATION_CODE
            // has no match in GLAS_RELATION_SETUP_T for that org is left out of the result.
            SBQuery.Append(" where a.ORG_ID = b.ORG_ID ");
            SBQuery.Append(" and a.RELATION_CODE=b.RELATION_CODE");
            SBQuery.Append(" and a.ORG_ID=:ORG_ID ");
            SBQuery.Append(" and a.CLIENT_CODE=:CLIENT_CODE ");
            SBQuery.Append(" and a.EMP_DET_CODE=:EMP_DET_CODE ");
            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Returns the addresses of one entity, each joined to its address-type description from
        /// the generic parameter setup, sorted by ADDRESS_TYPE.
        /// </summary>
        public DataTable GetClientAddress(CommonParamsDataModel model)
        {
            // The entity code is bound from ClientCode, so the entity is the client itself, of the
            // type given in model.ENTITY_TYPE.
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("ENTITY_TYPE", model.ENTITY_TYPE),
                new OracleParameter("ENTITY_CODE", model.ClientCode),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId)
            };

            StringBuilder SBQuery = new StringBuilder("select a.SERIAL_NO,a.ORG_ID, a.ENTITY_TYPE, a.ENTITY_CODE, a.ADDRESS_TYPE, a.ADDRESS1, a.ADDRESS2, a.CITY_CODE, a.STATE_CODE, a.COUNTRY_CODE, a.ZIP_CODE, a.PHONE1, a.MOBILE_PHONE, a.HOME_PHONE, a.OFFICE_PHONE");
            SBQuery.Append(" ,a.PHONE2, a.FAX1, a.FAX2, a.EMAIL, a.WEBSITE, c.DESCRIPTION ADDRESS_TYPE_DESC,a.HOUSE_NO,a.UNIT_NO,a.BUILDING ");
            // b is the parameter header and c is its detail rows. Together they turn the
            // ADDRESS_TYPE abbreviation into c.DESCRIPTION.
            SBQuery.Append(" from ENTITY_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
            SBQuery.Append(" where a.ENTITY_TYPE=:ENTITY_TYPE ");
            SBQuery.Append(" and a.ENTITY_CODE=:ENTITY_CODE ");
            SBQuery.Append(" and b.ORG_ID=:ORG_ID ");
            // Only the header named 'ADDRESS TYPE' for the given org and application is used. An
            // address whose type has no matching detail abbreviation drops out, because every join
            // here is inner.
            SBQuery.Append(" and b.SETUP_NAME='ADDRESS TYPE' ");
            SBQuery.Append(" and a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            SBQuery.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
            SBQuery.Append(" and b.APPLICATION_ID = :APPLICATION_ID");
            SBQuery.Append(" order by a.ADDRESS_TYPE");
            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Same query shape as GetClientAddress, but the entity is a branch. The type comes from
        /// ClientBranchEntityType and the code from BusUnitCode, so the same address table serves
        /// both clients and branches.
        /// </summary>
        public DataTable GetClientBranchAddress(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("ENTITY_TYPE", model.ClientBranchEntityType),
                new OracleParameter("ENTITY_CODE", model.BusUnitCode),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId)
            };

            StringBuilder SBQuery = new StringBuilder("select a.SERIAL_NO,a.ORG_ID, a.ENTITY_TYPE, a.ENTITY_CODE, a.ADDRESS_TYPE, a.ADDRESS1, a.ADDRESS2, a.CITY_CODE, a.STATE_CODE, a.COUNTRY_CODE, a.ZIP_CODE, a.PHONE1, a.MOBILE_PHONE, a.HOME_PHONE, a.OFFICE_PHONE");
            // The select list differs from GetClientAddress only by naming OFFICE_PHONE again at
            // the end. Any code that reads the columns by position has to allow for that.
            SBQuery.Append(" ,a.PHONE2, a.FAX1, a.FAX2, a.EMAIL, a.WEBSITE, c.DESCRIPTION ADDRESS_TYPE_DESC,a.HOUSE_NO,a.UNIT_NO,a.BUILDING,a.OFFICE_PHONE  ");
            SBQuery.Append(" from ENTITY_ADDRESS_T a, GEN_PARAM_SETUPHD_T b, GEN_PARAM_SETUP_DTL_T c");
            SBQuery.Append(" where a.ENTITY_TYPE=:ENTITY_TYPE ");
            SBQuery.Append(" and a.ENTITY_CODE=:ENTITY_CODE ");
            SBQuery.Append(" and b.ORG_ID=:ORG_ID ");
            SBQuery.Append(" and b.SETUP_NAME='ADDRESS TYPE' ");
            SBQuery.Append(" and a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and b.SETUP_ID = c.SETUP_ID ");
            SBQuery.Append(" and b.APPLICATION_ID = c.APPLICATION_ID and c.ABBREVIATION = a.ADDRESS_TYPE ");
            SBQuery.Append(" and b.APPLICATION_ID = :APPLICATION_ID");
            SBQuery.Append(" order by a.ADDRESS_TYPE");
            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Lists the branches a client is mapped to, with organization and branch descriptions,
        /// sorted by ORG_ID.
        /// </summary>
        public DataTable GetClientBranchMapping(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("CLIENT_CODE", model.ClientCode),
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder SBQuery = new StringBuilder("select a.ORG_ID,b.ORG_DESC,a.CLIENT_CODE, a.BRANCH_ID, c.BRANCH_DESC ");
            SBQuery.Append(" from GLAS_CLIENT_BRANCH_MAP_T a, tk_organization_setup_t b, TK_BRANCH_SETUP_T c ");
            // The joins are inner, so a mapping whose org or branch is missing from the setup
            // tables is not returned.
            SBQuery.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.BRANCH_ID = c.BRANCH_ID ");
            SBQuery.Append(" and a.CLIENT_CODE = :CLIENT_CODE and a.ORG_ID=:ORG_ID order by a.ORG_ID ");

            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Returns the professional info rows for one client under one record header, picked by
        /// ClientHeaderId.
        /// </summary>
        public DataTable GetProfessionalInfo(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("CLIENT_CODE", model.ClientCode),
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("HEADER_ID", model.ClientHeaderId)
            };

            StringBuilder SBQuery = new StringBuilder("select a.ORG_ID,a.CLIENT_CODE, a.INFO_ID, a.OCCUPATION, a.BAND_CODE, a.ANNUAL_SALARY, a.WORKING_TAG, a.CLIENT_CATEGORY, a.SOURCE_OF_INCOME, a.HEADER_ID, b.OCCUPATION_DESC");
            // This is a left outer join, so rows whose OCCUPATION has no setup entry still come
            // back, with OCCUPATION_DESC null.
            SBQuery.Append(" from GLAS_CLIENT_PROF_INFO_T a left outer join GLAS_OCCUPATION_SETUP_T b  on ( a.ORG_ID = b.ORG_ID AND a.OCCUPATION = b.OCCUPATION_CODE)");
            SBQuery.Append(" where a.CLIENT_CODE = :CLIENT_CODE and a.ORG_ID=:ORG_ID and a.HEADER_ID=:HEADER_ID  order by a.ORG_ID ");

            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Returns the social accounts of one client under one header, each with its account-type
        /// description from the 'SOCIAL ACCOUNT TYPE' parameter setup.
        /// </summary>
        public DataTable GetSocialAccounts(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("ORG_ID", model.OrgId),
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("HEADER_ID", model.ClientHeaderId),
                new OracleParameter("CLIENT_CODE", model.ClientCode)
            };

            StringBuilder SBQuery = new StringBuilder("select c.ORG_ID, c.CLIENT_CODE, c.ACCOUNT_ID, c.ACCOUNT_TYPE, c.ACCOUNT_DESC, c.ACCOUNT_URL, c.HEADER_ID,b.DESCRIPTION ");
            SBQuery.Append(" from GEN_PARAM_SETUPHD_T a, GEN_PARAM_SETUP_DTL_T b, GLAS_CLIENT_SOCIAL_ACCOUNTS_T c ");
            SBQuery.Append(" where a.ORG_ID = b.ORG_ID and b.ORG_ID = c.ORG_ID and a.SETUP_ID = b.SETUP_ID ");
            SBQuery.Append(" and b.ORG_ID=:ORG_ID and a.APPLICATION_ID = :APPLICATION_ID and c.HEADER_ID=:HEADER_ID ");
            // ACCOUNT_TYPE is converted to text so it can match the text ABBREVIATION column. The
            // join is inner, so an account whose type has no detail row is left out.
            SBQuery.Append(" and a.SETUP_NAME='SOCIAL ACCOUNT TYPE'   and b.ABBREVIATION = to_char(c.ACCOUNT_TYPE) ");
            SBQuery.Append(" and c.CLIENT_CODE=:CLIENT_CODE");
            SBQuery.Append(" order by c.CLIENT_CODE");

            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Lists every client of the org, each with the description of its CLIENT_TYPE, sorted by
        /// CLIENT_CODE.
        /// </summary>
        public DataTable GetClientSetup(CommonParamsDataModel model)
        {
            OracleParameter[] query_params = new OracleParameter[]
            {
                new OracleParameter("APPLICATION_ID", model.AppId),
                new OracleParameter("ORG_ID", model.OrgId)
            };

            StringBuilder SBQuery = new StringBuilder("select c.ORG_ID, c.CLIENT_CODE, c.CLIENT_DESC, c.CLIENT_SHORT_DESC, c.ADDRESS, c.EMAIL, c.PHONE, c.ACTIVE,c.AML_TYPE, c.CREATED_BY, c.CLIENT_TYPE, c.VAT_REG_NO,b.DESCRIPTION ");
            SBQuery.Append(" , c.NATURE_OF_BUSINESS, c.NAME_IN_ARABIC, c.CONTACT_PERSON_NAME, c.CONTACT_PERSON_NO, c.COMMUNICATION_CHANNEL ");
            SBQuery.Append(" , c.CONTACT_PERSON_DESIGNATION, c.GROUP_CODE, c.CLIENT_NATURE, c.CLIENT_CATEGORY, c.CREDIT_LIMIT, c.CREDIT_LIMIT_DAYS,c.CREDIT_LIMIT_TAG ");
            // VAT_REG_DATE has no table alias. It resolves to c because it is the only table in
            // the query with that column.
            SBQuery.Append(" , to_char(VAT_REG_DATE, '" + DateFormats.DD_MM_YYYY + "') VAT_REG_DATE,c.RESIDENCEY,c.USCitizen,c.TaxStatus ");
            SBQuery.Append(" from   GLAS_CLIENT_SETUP_T c ");
            // The application and setup-name filters sit in the ON clauses, not in the WHERE
            // clause, so a client with no matching client-type entry is still listed, with
            // DESCRIPTION null.
            SBQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUPHD_T a on ( a.ORG_ID= c.ORG_ID and a.APPLICATION_ID = :APPLICATION_ID and a.SETUP_NAME='CLIENT TYPE' )");
            SBQuery.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b on (b.ORG_ID=a.ORG_ID and b.ORG_ID= c.ORG_ID AND b.ABBREVIATION = to_char(c.CLIENT_TYPE) and a.SETUP_ID = b.SETUP_ID ) ");
            SBQuery.Append(" where ");
            SBQuery.Append(" c.ORG_ID=:ORG_ID ");
            SBQuery.Append(" order by c.CLIENT_CODE");

            return DB.ExecuteQuery(SBQuery.ToString(), query_params, null);
        }

        /// <summary>
        /// Returns the personal info rows of one client, newest first, with DOB as DD_MM_YYYY text.
        /// GetClientInfo reads only row 0, which is the row with the highest INFO_ID.
        /// </summary>
        public static DataTable GetPersonalInfo(int OrgId, int ClientCode, OracleCommand command = null)
        {
            OracleParameter[] where_params = new OracleParameter[] 
            {
                  new OracleParameter("ORG_ID", OrgId)
                , new OracleParameter("CLIENT_CODE", ClientCode)
            };

            StringBuilder SBQuery = new StringBuilder(" select ");
            SBQuery.Append(" CNIC_NO, FIRST_NAME, MIDDLE_NAME, LAST_NAME, GENDER, TITLE, AGE ");
            SBQuery.Append(" ,to_char(DOB, '" + DateFormats.DD_MM_YYYY + "') DOB ");
            SBQuery.Append(" from GLAS_CLIENT_PERS_INFO_T ");
            // The WHERE clause is built by DB.GetWhereFromParam from the same array that is then
            // bound, so the parameter names and the filter always match.
            SBQuery.Append(DB.GetWhereFromParam(where_params));
            // The rows are sorted by INFO_ID alone, without looking at header end dates. The
            // newest version wins even if its header has been ended.
            SBQuery.Append(" order by INFO_ID desc ");

            return DB.ExecuteQuery(SBQuery.ToString(), where_params, command);
        }

        /// <summary>
        /// When a person creates an illustration with new CNIC Number, Duplicate NIC error is thrown if user tries to update the Client Info in Old Client Setup Screen
        /// Instead Of Duplicate error, It should update in the Client Info of the Illustration
        /// This method is used to get the Client Setup Info from Illustration CNIC No
        /// </summary>
        /// <param name="CNICNo"></param>       
        /// <param name="OrgId"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static ClientSetupDataModel GetClientInfoByCNIC(int OrgId, string CNICNo, OracleCommand command = null)
        {
            // The lookup is by CNIC within one org. The search is not limited to a single client,
            // because the client is not yet known.
            OracleParameter[] where_params = new OracleParameter[] 
            {
                  new OracleParameter("ORG_ID", OrgId)
                , new OracleParameter("CNIC_NO", CNICNo)
            };

            StringBuilder SBQuery = new StringBuilder(" select CLIENT_CODE from GLAS_CLIENT_PERS_INFO_T a ");
            SBQuery.Append(DB.GetWhereFromParam(where_params));
            // A personal info row counts only if its header row is still open, meaning
            // EFFECTIVE_END_DATE is null. Versions kept under ended headers cannot match an old
            // CNIC.
            SBQuery.Append(" and exists (select 'y' from GLAS_CLIENT_RECORDS_HEADER_T b ");
            SBQuery.Append(" where a.ORG_ID = b.ORG_ID and a.CLIENT_CODE = b.CLIENT_CODE and a.HEADER_ID = b.HEADER_ID and b.EFFECTIVE_END_DATE is null) ");

            var CLIENT_CODE_DT = DB.ExecuteQuery(SBQuery.ToString(), where_params, command);
            // The query has no ORDER BY. If more than one open version shares the CNIC, the client
            // code comes from whichever row the database returns first.
            if (CLIENT_CODE_DT.Rows.Count > 0)
            {
                int ClientCode = ConversionExtensions.ToInt32(CLIENT_CODE_DT.Rows[0]["CLIENT_CODE"].ToString());
                // GetClientInfo throws CustomException if the client code is missing from
                // GLAS_CLIENT_SETUP_T, so this method either returns a client, returns null when
                // nothing matched, or throws.
                return GetClientInfo(OrgId, ClientCode, command);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Lists the select expressions for one personal info version. GetClientPersonalInfoDT
        /// joins them into its SELECT, so each to_char expression is aliased back to its column
        /// name, letting row lookups by name still work.
        /// </summary>
        public static List<string> GetPersonalInfoUpdateColumnsList()
        {
            // Every date column comes back as DD_MM_YYYY text. UpdateNewPersonalInfo parses those
            // strings again with "dd/MM/yyyy" when it copies a version. PASSING_GPA and
            // SMOKING_STATUS are selected here but never read into the model.
            return new List<string>()
            {
                 "HEADER_ID"
                ,"INFO_ID"
                ,"AGE"
                ,"BMI"
                ,"to_char(CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_EXPIRY_DATE"
                ,"to_char(CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') CNIC_ISSUE_DATE"
                ,"CNIC_NO"
                ,"COUNTRY_OF_BIRTH"
                ,"to_char(DOB,'" + DateFormats.DD_MM_YYYY + "') DOB"
                ,"to_char(FATHER_CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') FATHER_CNIC_EXPIRY_DATE"
                ,"to_char(FATHER_CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') FATHER_CNIC_ISSUE_DATE"
                ,"FATHER_CNIC_NO"
                ,"FATHER_NAME"
                ,"FIRST_NAME"
                ,"GENDER"
                ,"HEIGHT"
                ,"HEIGHT_SCALE"
                ,"LAST_NAME"
                ,"MAIDEN_NAME"
                ,"MARITAL_STATUS"
                ,"MIDDLE_NAME"
                ,"MOTHER_NAME"
                ,"NATIONALITY_CODE"
                ,"NO_OF_DEPENDENTS"
                ,"NRP_TAG"
                ,"ORG_ID"
                ,"PASSING_GPA"
                ,"PASSPORT_NO"
                ,"PLACE_OF_BIRTH"
                ,"RELIGION_CODE"
                ,"SMOKING_STATUS"
                ,"to_char(SPOUSE_CNIC_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') SPOUSE_CNIC_EXPIRY_DATE"
                ,"to_char(SPOUSE_CNIC_ISSUE_DATE,'" + DateFormats.DD_MM_YYYY + "') SPOUSE_CNIC_ISSUE_DATE"
                ,"SPOUSE_CNIC_NO"
                ,"SPOUSE_NAME"
                ,"TITLE"
                ,"WASTE"
                ,"WASTE_SCALE"
                ,"WEIGHT"
                ,"WEIGHT_SCALE"
            };
        }

        /// <summary>
        /// Method To get Basic and Personal Client Info by OrgId and ClientCode
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="ClientCode"></param>
        /// <returns></returns>
        public static ClientSetupDataModel GetClientInfo(int OrgId, int ClientCode, OracleCommand command = null)
        {
            // The client row must exist or a CustomException is thrown. Personal info is then
            // optional: if the client has no GLAS_CLIENT_PERS_INFO_T rows, PersonalInfo keeps
            // whatever value the model's constructor gave it.
            ClientSetupDataModel ClientInfo = new ClientSetupDataModel();

            OracleParameter[] where_params = new OracleParameter[] 
            {  
                 new OracleParameter("ORG_ID", OrgId)
                ,new OracleParameter("CLIENT_CODE",ClientCode) 
            };

            StringBuilder SBQuery = new StringBuilder(" select * from GLAS_CLIENT_SETUP_T ");
            SBQuery.Append(DB.GetWhereFromParam(where_params));

            // The query selects all columns, but only CLIENT_DESC is taken from the row.
            // CLIENT_CODE is filled from the argument.
            var Client_DT = DB.ExecuteQuery(SBQuery.ToString(), where_params, command);
            if (Client_DT.Rows.Count > 0)
            {
                var Client_Row = Client_DT.Rows[0];

                ClientInfo.CLIENT_CODE = ClientCode;
                ClientInfo.CLIENT_DESC = Client_Row["CLIENT_DESC"].ToString();

                // Only the newest version is used, since GetPersonalInfo sorts by INFO_ID
                // descending.
                var Personal_Info_DT = GetPersonalInfo(OrgId, ClientCode, command);
                if (Personal_Info_DT.Rows.Count > 0)
                {
                    var Personal_Info_Row = Personal_Info_DT.Rows[0];
                    // Only eight fields are copied. DOB stays a DD_MM_YYYY string, and AGE goes
                    // through ConversionExtensions.ToInt32.
                    ClientInfo.PersonalInfo = new PersonalInfoVM
                    {
                         CNICNo = Personal_Info_Row["CNIC_NO"].ToString()
                        ,FirstName = Personal_Info_Row["FIRST_NAME"].ToString()
                        ,MiddleName = Personal_Info_Row["MIDDLE_NAME"].ToString()
                        ,LastName = Personal_Info_Row["LAST_NAME"].ToString()
                        ,Gender = Personal_Info_Row["GENDER"].ToString()
                        ,TitleCode = Personal_Info_Row["TITLE"].ToString()
                        ,Age = ConversionExtensions.ToInt32(Personal_Info_Row["AGE"].ToString())
                        ,DOB = Personal_Info_Row["DOB"].ToString()
                    };
                }
            }
            else
                throw new CustomException("Client not found in Client Setup");

            return ClientInfo;
        }

        /// <summary>
        /// Throws if any personal info row holds this CNIC. When ClientCode is given, rows of that
        /// same client are ignored, so a client can keep its own CNIC. When ClientCode is null or
        /// empty, as for a new client, any match at all throws.
        /// </summary>
        public static void CheckForDuplicateCNIC(string ClientCode, string CNICNo, OracleCommand command)
        {
            List<OracleParameter> query_params = new List<OracleParameter>()
            {
                new OracleParameter("CNIC_NO", CNICNo)
            };

            StringBuilder SBQuery = new StringBuilder(" select 'y' from GLAS_CLIENT_PERS_INFO_T  where CNIC_NO = :CNIC_NO ");
            // The client filter is added only when a code is given. This means the parameter list
            // can hold either one or two parameters.
            if (!string.IsNullOrEmpty(ClientCode))
            {
                SBQuery.Append(" and CLIENT_CODE <> :CLIENT_CODE ");
                query_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));
            }
            SBQuery.Append(" order by INFO_ID desc ");
            DataTable dt = DB.ExecuteQuery(SBQuery.ToString(), query_params.ToArray(), command);

            // Checking CNIC Duplication

            if (dt.Rows.Count > 0)
            {
                // All rows are checked, not only current ones, so a CNIC that appears in any old
                // version of another client also counts as a duplicate.
                throw new CustomException("CNIC Number is duplicated. Please Enter different CNIC No");
            }
        }

        /// <summary>
        /// Writes the CNIC and names from the personal info model to the client's
        /// GLAS_CLIENT_SETUP_T row. This keeps the master row in line with the newest personal info
        /// version.
        /// </summary>
        public static void UpdateClientSetup(int OrgId, int ClientCode, PersonalInfoDataModel PersonalInfo, OracleCommand command)
        {
            List<OracleParameter> where_params = new List<OracleParameter>()
            {
                  new OracleParameter("ORG_ID", OrgId)
                , new OracleParameter("CLIENT_CODE", ClientCode)
            };

            // CLIENT_DESC takes FullName and CLIENT_SHORT_DESC takes FirstName. DOB must be a
            // "dd/MM/yyyy" string, such as one read back through the DD_MM_YYYY to_char.
            List<OracleParameter> update_params = new List<OracleParameter>()
            {  
                  new OracleParameter("CNIC_NO", PersonalInfo.CNICNo)
                , new OracleParameter("CLIENT_DESC", PersonalInfo.FullName)

                , new OracleParameter("CLIENT_SHORT_DESC", PersonalInfo.FirstName)
                , new OracleParameter("FIRST_NAME", PersonalInfo.FirstName)
                , new OracleParameter("MIDDLE_NAME", PersonalInfo.MiddleName)
                , new OracleParameter("LAST_NAME", PersonalInfo.LastName)
                , new OracleParameter("GENDER", PersonalInfo.Gender)
                , new OracleParameter("DOB", ConversionExtensions.ToDateTime(PersonalInfo.DOB, "dd/MM/yyyy"))                                          
            };

            // Only the row matching both ORG_ID and CLIENT_CODE is updated.
            DB.UpdateRecord("GLAS_CLIENT_SETUP_T", update_params.ToArray(), where_params.ToArray(), command);
        }

        /// <summary>
        /// Overlays the illustration's identity fields on the client's newest personal info, then
        /// writes a new version and the setup row. Fields the illustration does not carry, such as
        /// father, spouse or passport, are taken from the loaded version, so they carry over into
        /// the new one.
        /// </summary>
        public static void UpdateClientSetupFromIllustration(string ClientCode, IllustrationHeaderDataModel Illustration, OracleCommand command)
        {
            // Getting Client Personal Info from GLAS_CLIENT_PERS_INFO_T
            PersonalInfoDataModel PersonalInfo = GetClientPersonalInfo(Illustration.OrgId, ConversionExtensions.ToInt32(ClientCode), command);

            // Only the first person's fields (Name1, Gender1, Age1) and the shared CNIC, title and
            // DOB are copied. The illustration DOB must be "dd/MM/yyyy" text, because both update
            // calls below parse it that way.
            PersonalInfo.CNICNo = Illustration.CNICNo;
            PersonalInfo.FirstName = Illustration.Name1;
            PersonalInfo.MiddleName = Illustration.MiddleName1;
            PersonalInfo.LastName = Illustration.LastName1;
            PersonalInfo.Gender = Illustration.Gender1;
            PersonalInfo.TitleCode = Illustration.TitleCode;
            PersonalInfo.Age = Illustration.Age1;
            PersonalInfo.DOB = Illustration.DOB;

            // The versioned personal info is written first. It changes PersonalInfo.HeaderId and
            // InfoId to the new ids, which UpdateClientSetup does not read, so the setup row is
            // not affected.
            UpdateClientSetupPersonalInfo(Illustration.OrgId, ConversionExtensions.ToInt32(ClientCode), PersonalInfo, command);
            UpdateClientSetup(Illustration.OrgId, ConversionExtensions.ToInt32(ClientCode), PersonalInfo, command);
        }

        /// <summary>
        /// Same flow as UpdateClientSetupFromIllustration, but the source is an ILAS document
        /// header. The client code arrives as text and is converted on each use.
        /// </summary>
        public static void UpdateClientSetupFromDoc(DocumentHeaderModelILAS doc, OracleCommand command)
        {
            // Getting Client Personal Info from GLAS_CLIENT_PERS_INFO_T
            PersonalInfoDataModel PersonalInfo = GetClientPersonalInfo(doc.OrgId, ConversionExtensions.ToInt32(doc.ClientCode), command);

            // TitleCode is not overwritten here, so the new version keeps the title from the
            // previous one.
            PersonalInfo.CNICNo = doc.CNICNo;
            PersonalInfo.FirstName = doc.FirstName1;
            PersonalInfo.MiddleName = doc.MiddleName1;
            PersonalInfo.LastName = doc.LastName1;
            PersonalInfo.Gender = doc.Gender1;
            PersonalInfo.Age = doc.Age1;
            // DOB1 must be "dd/MM/yyyy" text, because UpdateNewPersonalInfo and UpdateClientSetup
            // both parse it with that format.
            PersonalInfo.DOB = doc.DOB1;

            UpdateClientSetupPersonalInfo(doc.OrgId, ConversionExtensions.ToInt32(doc.ClientCode), PersonalInfo, command);
            UpdateClientSetup(doc.OrgId, ConversionExtensions.ToInt32(doc.ClientCode), PersonalInfo, command);
        }

        /// <summary>
        /// Get Personal Info by OrgId, ClientCode
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="ClientCode"></param>
        /// <param name="command"></param>
        /// <exception cref="CustomException"></exception>
        /// <returns></returns>
        public static PersonalInfoDataModel GetClientPersonalInfo(int OrgId, int ClientCode, OracleCommand command)
        {
            // The filter is org and client only, so the newest version across all headers is
            // returned, not just one under an open header.
            List<OracleParameter> where_params = new List<OracleParameter>()
            {
                 new OracleParameter("ORG_ID", OrgId)
                ,new OracleParameter("CLIENT_CODE", ClientCode)
            };

            var PersonalInfo = GetClientPersonalInfoDT("GLAS_CLIENT_PERS_INFO_T", where_params.ToArray(), command);
            // GetClientPersonalInfoDT returns null when there are no rows. This method turns that
            // into a CustomException, so callers never get null back.
            if (PersonalInfo == null)
                throw new CustomException("Personal Info Not Found in Client Setup");

            return PersonalInfo;
        }

        /// <summary>
        /// Checks whether or not the Personal Info of Existing Client is same with the Illustration Personal Info
        /// </summary>
        /// <param name="Illustration"></param>
        /// <param name="ClientInfo"></param>
        /// <param name="isFromReturnProposal"></param>
        /// <param name="command"></param>
        public static void CheckForPersonalInfoSameWithClientSetup(IllustrationHeaderDataModel Illustration, ClientSetupDataModel ClientInfo, bool isFromReturnProposal, OracleCommand command)
        {
            // ClientInfo.PersonalInfo must already be filled, for example by GetClientInfo. The
            // values read from it are the newest stored version, with DOB as DD_MM_YYYY text.
            string FirstName = ClientInfo.PersonalInfo.FirstName;
            string LastName = ClientInfo.PersonalInfo.LastName;
            string Gender = ClientInfo.PersonalInfo.Gender;
            string DOB = ClientInfo.PersonalInfo.DOB;

            // Counts the customer's documents by org, client code and CNIC. The check below runs
            // only when this count is above 1. For example, a first illustration with a count of 1
            // skips every comparison.
            int DocumentCount = DocHeaderUtilityILAS.GetCustomerDocumentsCount(Illustration.OrgId, Convert.ToInt32(ClientInfo.CLIENT_CODE), Illustration.CNICNo, command);
            // When isFromReturnProposal is true, all comparisons are skipped, whatever the
            // document count.
            if (DocumentCount > 1 && !isFromReturnProposal)
            {
                // Checking Personal Info Fields is same or not. only Check if more than one illustration proposals exist
                if (FirstName != Illustration.Name1)
                    throw new CustomException("First Name not matched with our existing Records. Please Contact Customer Services for correction.");

                if (LastName != Illustration.LastName1)
                    throw new CustomException("Last Name not matched with our existing Records. Please Contact Customer Services for correction.");

                // The stored gender is compared with Illustration.Gender, while the update paths
                // copy Gender1.
                if (Gender != Illustration.Gender)
                    throw new CustomException("Gender not matched with our existing Records. Please Contact Customer Services for correction.");

                // DOB is compared as text, so the illustration value must be in the same layout
                // that to_char with DateFormats.DD_MM_YYYY produces, or equal dates will not
                // match.
                if (DOB != Illustration.DOB)
                    throw new CustomException("Date of Birth not matched with our existing Records. Please Contact Customer Services for correction.");
            }
        }

        /// <summary>
        /// Allows a change only if the CNIC is the same as the stored one, or if no submitted
        /// quotations still point at the client or the new CNIC. In every other case it throws.
        /// </summary>
        public static void CheckForSubmittedProposalsOnClient(int OrgId, int ClientCode, string CNICNo, OracleCommand command)
        {
            bool canAllow = false;

            // Checking CNIC Changes
            ClientSetupDataModel ClientInfo = GetClientInfo(OrgId, ClientCode, command);
            // An unchanged CNIC skips the query entirely and sets canAllow to true.
            if (ClientInfo.PersonalInfo.CNICNo != CNICNo)
            {
                //  Checking for Any Records of Illustrations of same Client and Proposal IS ACTIVE
                OracleParameter[] where_params = new OracleParameter[] 
                {  
                     new OracleParameter("ORG_ID", OrgId)
                    ,new OracleParameter("APPLICATION_ID", ProjectGlobalValues.ILASAppId) 
                };

                // where_params feeds GetWhereFromParam for the ORG_ID and APPLICATION_ID filter.
                // The CNIC is added only to the bound list, because it is used in the hand-written
                // OR clause below.
                OracleParameter[] query_params = where_params.Concat(new OracleParameter[] { new OracleParameter("CNIC_NO", CNICNo) }).ToArray();

                StringBuilder SBQuery = new StringBuilder("select count(distinct DOCUMENT_NO) from IL_DOC_HEADER_T");
                SBQuery.Append(DB.GetWhereFromParam(where_params));
                // The int client code is joined into the SQL text, not bound. A document matches
                // if it belongs to this client or if it carries the new CNIC, under any client.
                SBQuery.Append(" and ((CLIENT_CODE='").Append(ClientCode).Append("') or (CNIC_NO=:CNIC_NO))");
                // Only quotations ('Q') that are submitted and not yet converted are counted.
                SBQuery.Append(" and DOCUMENT_TYPE='Q' and CONVERT_TAG IS NULL AND SUBMIT_TAG='Y'");

                DataTable dt = DB.ExecuteQuery(SBQuery.ToString(), query_params, command);

                // count() returns a single row. canAllow becomes true only when that count is 0.
                // For example, a count of 2 submitted quotations leaves it false. A DBNull cell
                // also leaves it false.
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][0] != DBNull.Value)
                        canAllow = ConversionExtensions.ToInt32(dt.Rows[0][0].ToString()) == 0;
                }
            }
            else
                canAllow = true;

            // A blocked change reaches this throw. That happens when the CNIC differs and any
            // submitted, unconverted quotation matches.
            if (!canAllow)
                throw new CustomException("Unable to Update. Documents Found which are submitted to Underwriter.");
        }

        /// <summary>
        /// Update Only Description For Taking Client Name Change without CNIC Change
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="ClientCode"></param>
        /// <param name="ClientDesc"></param>
        /// <param name="command"></param>
        public static void UpdateDescriptionOnly(int OrgId, int ClientCode, string ClientDesc, OracleCommand command)
        {
            List<OracleParameter> where_params = new List<OracleParameter>()
                {
                    new OracleParameter("ORG_ID", OrgId)
                    ,new OracleParameter("CLIENT_CODE", ClientCode)
                };

            List<OracleParameter> update_params = new List<OracleParameter>()
                {
                    new OracleParameter("CLIENT_DESC", ClientDesc)
                };

            // Only CLIENT_DESC on the setup row changes. No new personal info version is created
            // and the header rows are left as they are.
            DB.UpdateRecord("GLAS_CLIENT_SETUP_T", update_params.ToArray(), where_params.ToArray(), command);
        }

        /// <summary>
        /// The new header and info ids must both exist before the update, because
        /// UpdateNewPersonalInfo finds its row by them. Callers are expected to end the old headers
        /// first, which UpdateClientSetupPersonalInfo does.
        /// </summary>
        public static void UpdatePersonalInfo(int OrgId, int ClientCode, PersonalInfoDataModel PersonalInfo, OracleCommand command)
        {
            // Inserting into GLAS_CLIENT_RECORDS_HEADER_T
            var NewHeaderId = InsertNewHeader(OrgId, ClientCode, command);

            // Inserting into GLAS_CLIENT_PERS_INFO_T
            var NewInfoId = InsertNewPersonalInfo(OrgId, ClientCode, NewHeaderId, command);

            // Updating New Personal Info 
            // Modifying the PersonalInfoDataModel
            PersonalInfo.HeaderId = NewHeaderId;
            // Writing the new ids into the caller's model means the model refers to the new
            // version after the call.
            PersonalInfo.InfoId = NewInfoId;

            UpdateNewPersonalInfo(OrgId, ClientCode, PersonalInfo, command);
        }

        /// <summary>
        /// Adds a new open header row for the client and returns its id. EFFECTIVE_END_DATE is not
        /// set, so the header stays open until the next UpdateEndDateOnRecordsHeader.
        /// </summary>
        private static int InsertNewHeader(int OrgId, int ClientCode, OracleCommand command)
        {
            // For example, if the client's highest HEADER_ID is 2, the new header gets 3.
            int HeaderId = GetMaxHeaderId(OrgId, ClientCode, command);
            List<OracleParameter> insert_params = new List<OracleParameter>();
            insert_params.Add(new OracleParameter("ORG_ID", OrgId));
            insert_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));
            insert_params.Add(new OracleParameter("HEADER_ID", HeaderId));
            // The start and creation timestamps come from separate DateTime.Now calls, so they can
            // differ slightly.
            insert_params.Add(new OracleParameter("EFFECTIVE_START_DATE", DateTime.Now));
            insert_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            insert_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            DB.InsertRecord("GLAS_CLIENT_RECORDS_HEADER_T", insert_params.ToArray(), command);

            return HeaderId;
        }

        /// <summary>
        /// Inserts a personal info row with only keys and audit columns. UpdateNewPersonalInfo
        /// fills the rest afterwards.
        /// </summary>
        private static int InsertNewPersonalInfo(int OrgId, int ClientCode, int HeaderId, OracleCommand command)
        {
            // The id is the highest INFO_ID for the client plus one, counted across all headers.
            // For example, versions 1 to 3 under older headers give 4, so INFO_ID alone orders the
            // versions.
            int InfoId = GetMaxInfoId(OrgId, ClientCode, command);
            List<OracleParameter> insert_params = new List<OracleParameter>();
            insert_params.Add(new OracleParameter("ORG_ID", OrgId));
            insert_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));
            insert_params.Add(new OracleParameter("HEADER_ID", HeaderId));
            insert_params.Add(new OracleParameter("INFO_ID", InfoId));
            insert_params.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
            insert_params.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
            DB.InsertRecord("GLAS_CLIENT_PERS_INFO_T", insert_params.ToArray(), command);

            return InfoId;
        }

        /// <summary>
        /// The rows this updates were just inserted empty. FIRST_NAME, GENDER, TITLE and AGE are
        /// always written, even when empty. PASSING_GPA and SMOKING_STATUS are copied from the
        /// previous version. All other fields are written only when they hold a value, so an empty
        /// string or a zero number leaves that column null in the new version.
        /// </summary>
        private static void UpdateNewPersonalInfo(int OrgId, int ClientCode, PersonalInfoDataModel PersonalInfo, OracleCommand command)
        {
            #region Check For Null Data

            // A null model is rejected even though the empty row was already inserted. What
            // happens to that row then depends on what the caller does with the command's work.
            if (PersonalInfo == null)
                throw new CustomException("Personal Info Not Found in Client Setup");

            #endregion
            List<OracleParameter> update_params = new List<OracleParameter>();

            // These four are always written, even when null or empty, so they match the model
            // exactly.
            update_params.Add(new OracleParameter("FIRST_NAME", PersonalInfo.FirstName));
            update_params.Add(new OracleParameter("GENDER", PersonalInfo.Gender));
            update_params.Add(new OracleParameter("TITLE", PersonalInfo.TitleCode));
            update_params.Add(new OracleParameter("AGE", PersonalInfo.Age));

            // DOB and the CNIC dates are read back through to_char with DateFormats.DD_MM_YYYY
            // and are parsed here with "dd/MM/yyyy". The two formats must agree, or copying a
            // version into a new one breaks.
            if (!string.IsNullOrEmpty(PersonalInfo.DOB))
                update_params.Add(new OracleParameter("DOB", ConversionExtensions.ToDateTime(PersonalInfo.DOB, "dd/MM/yyyy")));


            // Non Mandatory Fields

            if (!string.IsNullOrEmpty(PersonalInfo.MiddleName))
                update_params.Add(new OracleParameter("MIDDLE_NAME", PersonalInfo.MiddleName));

            if (!string.IsNullOrEmpty(PersonalInfo.LastName))
                update_params.Add(new OracleParameter("LAST_NAME", PersonalInfo.LastName));

            if (!string.IsNullOrEmpty(PersonalInfo.CNICNo))
                update_params.Add(new OracleParameter("CNIC_NO", PersonalInfo.CNICNo));

            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICNo))
                update_params.Add(new OracleParameter("FATHER_CNIC_NO", PersonalInfo.FatherCNICNo));

            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICNo))
                update_params.Add(new OracleParameter("SPOUSE_CNIC_NO", PersonalInfo.SpouseCNICNo));

            if (!string.IsNullOrEmpty(PersonalInfo.CNICIssueDate))
                update_params.Add(new OracleParameter("CNIC_ISSUE_DATE", ConversionExtensions.ToDateTime(PersonalInfo.CNICIssueDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.CNICExpiryDate))
                update_params.Add(new OracleParameter("CNIC_EXPIRY_DATE", ConversionExtensions.ToDateTime(PersonalInfo.CNICExpiryDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICIssueDate))
                update_params.Add(new OracleParameter("FATHER_CNIC_ISSUE_DATE", ConversionExtensions.ToDateTime(PersonalInfo.FatherCNICIssueDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.FatherCNICExpiryDate))
                update_params.Add(new OracleParameter("FATHER_CNIC_EXPIRY_DATE", ConversionExtensions.ToDateTime(PersonalInfo.FatherCNICExpiryDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICIssueDate))
                update_params.Add(new OracleParameter("SPOUSE_CNIC_ISSUE_DATE", ConversionExtensions.ToDateTime(PersonalInfo.SpouseCNICIssueDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.SpouseCNICExpiryDate))
                update_params.Add(new OracleParameter("SPOUSE_CNIC_EXPIRY_DATE", ConversionExtensions.ToDateTime(PersonalInfo.SpouseCNICExpiryDate, "dd/MM/yyyy")));

            if (!string.IsNullOrEmpty(PersonalInfo.CountryOfBirth))
                update_params.Add(new OracleParameter("COUNTRY_OF_BIRTH", PersonalInfo.CountryOfBirth));

            // The zero checks treat 0 as "no value". A real height, nationality code or dependents
            // count of 0 therefore cannot be stored and stays null.
            if (PersonalInfo.Height != 0)
                update_params.Add(new OracleParameter("HEIGHT", PersonalInfo.Height));

            if (!string.IsNullOrEmpty(PersonalInfo.HeightScale))
                update_params.Add(new OracleParameter("HEIGHT_SCALE", PersonalInfo.HeightScale));

            // Weight is held as a string on the model, so it is tested for empty, not for zero.
            if (!string.IsNullOrEmpty(PersonalInfo.Weight))
                update_params.Add(new OracleParameter("WEIGHT", PersonalInfo.Weight));

            if (!string.IsNullOrEmpty(PersonalInfo.WeightScale))
                update_params.Add(new OracleParameter("WEIGHT_SCALE", PersonalInfo.WeightScale));

            if (!string.IsNullOrEmpty(PersonalInfo.FatherName))
                update_params.Add(new OracleParameter("FATHER_NAME", PersonalInfo.FatherName));

            if (!string.IsNullOrEmpty(PersonalInfo.MaidenName))
                update_params.Add(new OracleParameter("MAIDEN_NAME", PersonalInfo.MaidenName));

            if (!string.IsNullOrEmpty(PersonalInfo.MotherName))
                update_params.Add(new OracleParameter("MOTHER_NAME", PersonalInfo.MotherName));

            if (!string.IsNullOrEmpty(PersonalInfo.SpouseName))
                update_params.Add(new OracleParameter("SPOUSE_NAME", PersonalInfo.SpouseName));

            if (!string.IsNullOrEmpty(PersonalInfo.MaritalStatus))
                update_params.Add(new OracleParameter("MARITAL_STATUS", PersonalInfo.MaritalStatus));

            if (PersonalInfo.NationalityCode != 0)
                update_params.Add(new OracleParameter("NATIONALITY_CODE", PersonalInfo.NationalityCode));

            if (PersonalInfo.NoOfDependents != 0)
                update_params.Add(new OracleParameter("NO_OF_DEPENDENTS", PersonalInfo.NoOfDependents));

            if (!string.IsNullOrEmpty(PersonalInfo.PassportNo))
                update_params.Add(new OracleParameter("PASSPORT_NO", PersonalInfo.PassportNo));

            if (!string.IsNullOrEmpty(PersonalInfo.PlaceOfBirth))
                update_params.Add(new OracleParameter("PLACE_OF_BIRTH", PersonalInfo.PlaceOfBirth));

            if (PersonalInfo.ReligionCode != 0)
                update_params.Add(new OracleParameter("RELIGION_CODE", PersonalInfo.ReligionCode));

            if (PersonalInfo.BMI != 0)
                update_params.Add(new OracleParameter("BMI", PersonalInfo.BMI));

            if (PersonalInfo.Waste != 0)
                update_params.Add(new OracleParameter("WASTE", PersonalInfo.Waste));

            if (!string.IsNullOrEmpty(PersonalInfo.WasteScale))
                update_params.Add(new OracleParameter("WASTE_SCALE", PersonalInfo.WasteScale));

            if (!string.IsNullOrEmpty(PersonalInfo.NRPTag))
                update_params.Add(new OracleParameter("NRP_TAG", PersonalInfo.NRPTag));

            // Passing GPA and smoking status are not carried on the model, so they are copied
            // from the previous version of this client.
            OracleParameter[] prev_params = new OracleParameter[]
            {
                  new OracleParameter("ORG_ID", OrgId)
                , new OracleParameter("CLIENT_CODE", ClientCode)
                , new OracleParameter("INFO_ID", PersonalInfo.InfoId)
            };
            // The previous version is the highest INFO_ID below the new one. For example, a new
            // INFO_ID of 4 reads row 3. The new row itself is left out, because its columns are
            // still empty. On a client's first version there is no earlier row, and both columns
            // stay null.
            DataTable Prev_DT = DB.ExecuteQuery(" select PASSING_GPA, SMOKING_STATUS from GLAS_CLIENT_PERS_INFO_T where ORG_ID=:ORG_ID and CLIENT_CODE=:CLIENT_CODE and INFO_ID<:INFO_ID order by INFO_ID desc ", prev_params, command);
            if (Prev_DT.Rows.Count > 0)
            {
                // The cell values are passed as they are, so a DBNull in the earlier row stays
                // null in the new one.
                update_params.Add(new OracleParameter("PASSING_GPA", Prev_DT.Rows[0]["PASSING_GPA"]));
                update_params.Add(new OracleParameter("SMOKING_STATUS", Prev_DT.Rows[0]["SMOKING_STATUS"]));
            }

            // Updated Details
            update_params.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            // Audit columns are set on every versioned update.
            update_params.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

            // Where Params
            List<OracleParameter> where_params = new List<OracleParameter>();
            where_params.Add(new OracleParameter("ORG_ID", OrgId));
            where_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));
            where_params.Add(new OracleParameter("HEADER_ID", PersonalInfo.HeaderId));
            where_params.Add(new OracleParameter("INFO_ID", PersonalInfo.InfoId));

            // Filtering by HEADER_ID and INFO_ID together means only the row inserted by
            // InsertNewPersonalInfo is updated. Older versions stay as they were.
            DB.UpdateRecord("GLAS_CLIENT_PERS_INFO_T", update_params.ToArray(), where_params.ToArray(), command);
        }

        /// <summary>
        /// Returns the next header id for the client: the highest HEADER_ID plus one, through the
        /// DBSyntax.NVL function applied to max() with 0.
        /// </summary>
        private static int GetMaxHeaderId(int OrgId, int ClientCode, OracleCommand command)
        {
            List<OracleParameter> where_params = new List<OracleParameter>();
            where_params.Add(new OracleParameter("ORG_ID", OrgId));
            where_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));

            StringBuilder SBQuery = new StringBuilder("select ");
            SBQuery.Append(DBSyntax.NVL).Append("(max(HEADER_ID),0)+1 ");
            SBQuery.Append(" from GLAS_CLIENT_RECORDS_HEADER_T ");
            SBQuery.Append(DB.GetWhereFromParam(where_params.ToArray()));

            // The aggregate always yields one row, so Rows[0][0] exists. Convert.ToInt32 then
            // parses its text.
            return Convert.ToInt32(DB.ExecuteQuery(SBQuery.ToString(), where_params.ToArray(), command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Same pattern as GetMaxHeaderId, but over GLAS_CLIENT_PERS_INFO_T and INFO_ID, for the
        /// org and client only.
        /// </summary>
        private static int GetMaxInfoId(int OrgId, int ClientCode, OracleCommand command)
        {
            List<OracleParameter> where_params = new List<OracleParameter>();
            where_params.Add(new OracleParameter("ORG_ID", OrgId));
            where_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));

            StringBuilder SBQuery = new StringBuilder("select ");
            SBQuery.Append(DBSyntax.NVL).Append("(max(INFO_ID),0)+1 ");
            SBQuery.Append(" from GLAS_CLIENT_PERS_INFO_T ");
            SBQuery.Append(DB.GetWhereFromParam(where_params.ToArray()));

            return Convert.ToInt32(DB.ExecuteQuery(SBQuery.ToString(), where_params.ToArray(), command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Sets the current time as the end date on every header row of the client, including rows
        /// that already had one. It must run before InsertNewHeader, or the new header would be
        /// ended as well.
        /// </summary>
        public static void UpdateEndDateOnRecordsHeader(int OrgId, int ClientCode, OracleCommand command)
        {
            // Update End Date on GLAS_CLIENT_RECORDS_HEADER_T Records 
            List<OracleParameter> where_params = new List<OracleParameter>();
            where_params.Add(new OracleParameter("ORG_ID", OrgId));
            where_params.Add(new OracleParameter("CLIENT_CODE", ClientCode));

            List<OracleParameter> update_params = new List<OracleParameter>();
            // After this, GetClientInfoByCNIC no longer finds the client by any CNIC until a new
            // open header is inserted.
            update_params.Add(new OracleParameter("EFFECTIVE_END_DATE", DateTime.Now));
            update_params.Add(new OracleParameter("LAST_UPDATED_BY", UserGlobals.GetUserName()));
            update_params.Add(new OracleParameter("LAST_UPDATE_DATE", DateTime.Now));

            DB.UpdateRecord("GLAS_CLIENT_RECORDS_HEADER_T", update_params.ToArray(), where_params.ToArray(), command);
        }

        /// <summary>
        /// This Implementation is brought From Entity Setup Update
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="where_params"></param>
        /// <param name="command"></param>
        /// <returns></returns>

        public static PersonalInfoDataModel GetClientPersonalInfoDT(string TableName, OracleParameter[] where_params, OracleCommand command)
        {
            // Selects the aliased column list plus CLIENT_CODE, which the list does not contain.
            // Union keeps the first appearance of each string, so the list order is kept and
            // CLIENT_CODE goes last.
            List<string> Columns = GetPersonalInfoUpdateColumnsList();
            var AllColumns = Columns.Union(new List<string>() { "CLIENT_CODE" });

            StringBuilder SBQuery = new StringBuilder("SELECT ");
            SBQuery.Append(string.Join(",", AllColumns));
            SBQuery.Append(" FROM ");
            // The table name is joined into the SQL as text. The columns in the list must exist in
            // whatever table is passed in.
            SBQuery.Append(TableName);
            SBQuery.Append(DB.GetWhereFromParam(where_params));
            // Sorting newest first makes row 0 the current version.
            SBQuery.Append(" ORDER BY INFO_ID desc ");

            var Personal_Info_DT = DB.ExecuteQuery(SBQuery.ToString(), where_params, command);

            if (Personal_Info_DT.Rows.Count > 0)
            {
                var Personal_Info_DR = Personal_Info_DT.Rows[0];

                // Date fields stay as DD_MM_YYYY strings and numeric fields go through
                // ConversionExtensions. PASSING_GPA and SMOKING_STATUS are read by the query but
                // not mapped, which is why UpdateNewPersonalInfo copies them from the table.
                PersonalInfoDataModel PersonalInfo = new PersonalInfoDataModel()
                {
                    ClientCode = ConversionExtensions.ToInt32(Personal_Info_DR["CLIENT_CODE"].ToString())
                    , HeaderId = ConversionExtensions.ToInt32(Personal_Info_DR["HEADER_ID"].ToString())
                    , InfoId = ConversionExtensions.ToInt32(Personal_Info_DR["INFO_ID"].ToString())
                    , FirstName = Personal_Info_DR["FIRST_NAME"].ToString()
                    , MiddleName = Personal_Info_DR["MIDDLE_NAME"].ToString()
                    , LastName = Personal_Info_DR["LAST_NAME"].ToString()
                    , TitleCode = Personal_Info_DR["TITLE"].ToString()
                    , Gender = Personal_Info_DR["GENDER"].ToString()
                    , Age = ConversionExtensions.ToInt32(Personal_Info_DR["AGE"].ToString())
                    , MaritalStatus = Personal_Info_DR["MARITAL_STATUS"].ToString()
                    , BMI = ConversionExtensions.ToDouble(Personal_Info_DR["BMI"].ToString())
                    , CNICNo = Personal_Info_DR["CNIC_NO"].ToString()
                    , CNICIssueDate = Personal_Info_DR["CNIC_ISSUE_DATE"].ToString()
                    , CNICExpiryDate = Personal_Info_DR["CNIC_EXPIRY_DATE"].ToString()
                    , CountryOfBirth = Personal_Info_DR["COUNTRY_OF_BIRTH"].ToString()
                    , DOB = Personal_Info_DR["DOB"].ToString()
                    , FatherName = Personal_Info_DR["FATHER_NAME"].ToString()
                    , FatherCNICNo = Personal_Info_DR["FATHER_CNIC_NO"].ToString()
                    , FatherCNICIssueDate = Personal_Info_DR["FATHER_CNIC_ISSUE_DATE"].ToString()
                    , FatherCNICExpiryDate = Personal_Info_DR["FATHER_CNIC_EXPIRY_DATE"].ToString()
                    , Height = ConversionExtensions.ToInt32(Personal_Info_DR["HEIGHT"].ToString())
                    , HeightScale = Personal_Info_DR["HEIGHT_SCALE"].ToString()
                    , Waste = ConversionExtensions.ToInt32(Personal_Info_DR["WASTE"].ToString())
                    , WasteScale = Personal_Info_DR["WASTE_SCALE"].ToString()
                    , Weight = Personal_Info_DR["WEIGHT"].ToString()
                    , WeightScale = Personal_Info_DR["WEIGHT_SCALE"].ToString()
                    , MaidenName = Personal_Info_DR["MAIDEN_NAME"].ToString()
                    , MotherName = Personal_Info_DR["MOTHER_NAME"].ToString()
                    , NationalityCode = ConversionExtensions.ToInt32(Personal_Info_DR["NATIONALITY_CODE"].ToString())
                    , NoOfDependents = ConversionExtensions.ToInt32(Personal_Info_DR["NO_OF_DEPENDENTS"].ToString())
                    , NRPTag = Personal_Info_DR["NRP_TAG"].ToString()
                    , PassportNo = Personal_Info_DR["PASSPORT_NO"].ToString()
                    , PlaceOfBirth = Personal_Info_DR["PLACE_OF_BIRTH"].ToString()
                    , ReligionCode = ConversionExtensions.ToInt32(Personal_Info_DR["RELIGION_CODE"].ToString())
                    , SpouseName = Personal_Info_DR["SPOUSE_NAME"].ToString()
                    , SpouseCNICNo = Personal_Info_DR["SPOUSE_CNIC_NO"].ToString()
                    , SpouseCNICIssueDate = Personal_Info_DR["SPOUSE_CNIC_ISSUE_DATE"].ToString()
                    , SpouseCNICExpiryDate = Personal_Info_DR["SPOUSE_CNIC_EXPIRY_DATE"].ToString()
                };

                return PersonalInfo;
            }

            // Null means no personal info row matched. GetClientPersonalInfo turns this into an
            // exception.
            return null;
        }

        /// <summary>
        /// Creates a new personal info version in two steps, and their order matters. First every
        /// existing header is ended, then a new header and info row are inserted and filled.
        /// Swapping the steps would also end the new header.
        /// </summary>
        public static void UpdateClientSetupPersonalInfo(int OrgId, int ClientCode, PersonalInfoDataModel PersonalInfo, OracleCommand command)
        {
            // Updating EndDate on Previous GLAS_CLIENT_RECORDS_HEADER_T
            UpdateEndDateOnRecordsHeader(OrgId, ClientCode, command);

            // Inserting and Updating new Record on GLAS_CLIENT_PERS_INFO_T
            UpdatePersonalInfo(OrgId, ClientCode, PersonalInfo, command);
        }
    }
}
