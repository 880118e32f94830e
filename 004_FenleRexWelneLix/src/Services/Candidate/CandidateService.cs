/*
 * Builds Oracle SQL text for recruitment candidates and for the signed-in employee's own records,
 * runs it through DB, and returns the results as DataTables. Every value taken from a model goes
 * through SqlLiteral before it is concatenated into the query, and most descriptive columns come
 * from joins against the GEN_PARAM_SETUPHD_T / GEN_PARAM_SETUP_DTL_T lookup pair keyed by
 * SETUP_NAME. MarkCandidateRelevant copies a screened applicant and its qualifications, experience
 * and attachments into the candidate tables inside one TransactionHandler body. The
 * employee-profile readers all resolve the employee through GetEmployeeId from the current user
 * name. GetOrgParameterNew dispatches to those readers by a setup name string.
 */
using System;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;
using FenleRex.WelneLix.Models.Candidate;
using EPPlus = OfficeOpenXml;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using FenleRex.BelvaVia.Utils;
using Newtonsoft.Json;

namespace FenleRex.WelneLix.Services.Candidate
{
    /// <summary>
    /// Holds no fields, so every call is independent; the only shared inputs are the model passed
    /// in, the current user from UserGlobals and the ProjectGlobalValues / DateFormats settings
    /// read while building SQL.
    /// </summary>
    public class CandidateService
    {
        /// <summary>
        /// Turns any value into a quoted SQL string literal by wrapping it in single quotes and
        /// doubling each embedded quote. For example, ab'c becomes 'ab''c', so the quote stays part
        /// of the value. Numeric ids are therefore compared as quoted strings, and Oracle converts
        /// them implicitly.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }
        /// <summary>
        /// Static pass-through to UploadService.GetCandidateUploadPath, so the candidate folder
        /// layout is decided there and not here.
        /// </summary>
        public static string GetUploadPath(string candidateId, string FileName)
        {
            return UploadService.GetCandidateUploadPath(candidateId, FileName);
        }
        /// <summary>
        /// Returns the CAND_ATTACH rows for one candidate in one org, each with the lookup
        /// description of its ATTACHMENT_TYPE.
        /// </summary>
        public DataTable GetAttachmentType(CandidateModel model)
        {
            // Attachment type codes are matched to lookup detail rows as text on both sides, so
            // numeric and character codes compare the same way.
            string QueryString = "SELECT a.*,c.DESCRIPTION AS ATTACHMENT_TYPE_DESCRIPTION FROM CAND_ATTACH a ";
            QueryString += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            QueryString += "left join GEN_PARAM_SETUP_DTL_T c ON to_char(a.ATTACHMENT_TYPE) = to_char(c.ABBREVIATION) ";
            QueryString += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            // The conditions on b.APPLICATION_ID and b.SETUP_NAME sit in the WHERE clause rather
            // than the join, so only rows that joined a 'Cand_Attach' header of the global
            // parameter application are returned.
            QueryString += "WHERE a.ORG_ID=" + SqlLiteral(model.ORG_ID) + " and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId + "' and b.SETUP_NAME='Cand_Attach' ";
            QueryString += " and CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID) + " ";
            return DB.ExecuteQuery(QueryString);
        }
        /// <summary>
        /// Same query shape as GetAttachmentType, but it reads APPLICANT_ATTACHMENT_T, the
        /// screening-stage table that MarkCandidateRelevant copies into CAND_ATTACH.
        /// </summary>
        public DataTable GetApplicationAttachment(CandidateModel model)
        {
            string QueryString = "SELECT a.*,c.DESCRIPTION AS ATTACHMENT_TYPE_DESCRIPTION FROM APPLICANT_ATTACHMENT_T a ";
            QueryString += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            QueryString += "left join GEN_PARAM_SETUP_DTL_T c ON to_char(a.ATTACHMENT_TYPE) = to_char(c.ABBREVIATION) ";
            QueryString += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            QueryString += "WHERE a.ORG_ID=" + SqlLiteral(model.ORG_ID) + " and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId + "' and b.SETUP_NAME='Cand_Attach' ";
            QueryString += " and CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID) + " ";
            return DB.ExecuteQuery(QueryString);
        }
        /// <summary>
        /// Lists active users mapped to the given org. The mapping table's USERID column is matched
        /// to the user's USERNAME, and the results are sorted by USERID.
        /// </summary>
        public DataTable GetEmployees(BaseDTO model)
        {
            string QueryString = "select b.USERID,b.USERNAME from ";
            QueryString += "SM_USERS_T  b inner join SM_USER_ORG_MAPPING_T tk on (b.USERNAME=tk.USERID)  ";
            QueryString += "where b.ACTIVE='1' and tk.org_id=" + SqlLiteral(model.OrgId) + " order by b.USERID";
            return DB.ExecuteQuery(QueryString);
        }
        /// <summary>
        /// Returns every employee in the org with a display label of the form number, "- ", then
        /// first, middle and last name separated by spaces. For example, number 105 with names A,
        /// B, C gives "105- A B C".
        /// </summary>
        public DataTable GetEmployeeList(CandidateModel model)
        {
            string QueryString = "select a.EMPLOYEENUMBER || '- ' || a.FirstName || ' ' || a.MiddleName || ' ' || a.LastName EMPLOYEE_FULLNAME,a.* from employee a ";
            QueryString += "where a.org_id=" + SqlLiteral(model.ORG_ID) + " ";
            return DB.ExecuteQuery(QueryString);
        }
        /// <summary>
        /// Finds the direct reports of the signed-in user's employee record by matching
        /// assignments.supervisorno to that employee id. It throws CustomException when nobody
        /// reports to that employee.
        /// </summary>
        public DataTable GetEmployeeSubordinates(string OrgId)
        {
            // GetEmployeeId throws first if the current user has no matching employee, so this
            // method never queries with an unresolved id.
            string Id = GetEmployeeId();

            // The id is inserted without quotes, unlike OrgId. The label joins EMPLOYEEID, a dot
            // and the three name parts.
            string Query = "  select (e.EMPLOYEEID||'.'||e.firstname||' '||e.MIDDLENAME||' '||e.lastname) EMPLOYEE_FULLNAME,e.employeeid from assignments a join  employee e on a.EMPLOYEEID=e.EMPLOYEEID and A.ORG_ID=E.ORG_ID where a.supervisorno=" + Id + " and a.ORG_ID=" + SqlLiteral(OrgId);
            DataTable dtGetEmplpoyees = DB.ExecuteQuery(Query);
            if (dtGetEmplpoyees.Rows.Count == 0)
                throw new CustomException("Employee has no subordinates");

            return dtGetEmplpoyees;
        }
        /// <summary>
        /// Promotes a screened applicant to a full candidate in one transaction. It flags the
        /// screening header valid, creates a CANDIDATE row under a new id, copies the
        /// qualifications, experience and attachments under that id, and opens a REC_APPLICATION
        /// row for it. Every statement uses the same command, so a failure in any step rolls back
        /// through ExecuteTransaction.
        /// </summary>
        public void MarkCandidateRelevant(CandidateModel model)
        {
            TransactionHandler tr = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                // Marks the screening header as accepted. IS_VALID is the column GetScreeningGrid
                // returns, so the screening grid reflects this choice.
                string query = "update APPLICANT_SCREENING_HEADER_T set IS_VALID='1' WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);
                // The new candidate id is the org's current maximum plus one: with a maximum of 41
                // the new id is 42. When the org has no candidates, nvl turns the null maximum
                // into 0 and the first id is 1.
                query = "select nvl(max(candidate_id),0) from CANDIDATE WHERE ORG_ID=" + SqlLiteral(model.ORG_ID);
                int newCandidateId = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString()) + 1;
                // Today's date is formatted as yyyy-MM-dd and parsed back with the matching
                // TO_DATE mask. CREATION_DATE therefore holds a date with no time part, which the
                // CREATION_DATE range filters in the grid queries compare against.
                string datetime = System.DateTime.Now.ToString("yyyy-MM-dd");

                // Copies the header column by column. Several source and target names differ
                // (CNIC_ISSUE_DATE to CN_ISSUE_DATE, PRSNL_CEL2 to PRSNL_CEL_2, OFFICL_ADDRESS to
                // OFFICL_ADDRS), so both column lists must stay in the same order. The applicant's
                // own CANDIDATE_ID goes into APP_CANDIDATE_ID, which is the link GetGridData uses
                // to join back to the screening header.
                query = @"INSERT INTO CANDIDATE(
                    ORG_ID,CANDIDATE_ID,TITLE,FIRSTNAME,MIDDLE_NAME,LAST_NAME,GENDER,CNIC,CN_ISSUE_DATE,CNI_EXPIRY_DATE,DOB,BIRTH_COUNTRY,CURRENT_ADDRESS,PERMANENT_ADDRESS,
                    FATHER_NAME,MOTHER_NAME,RELIGION,BLOOD,NATIONALITY,MARITAL_STATUS,INSURANCE_ID,PERSNL_EMAIL,LANDLINE,EXTENSION,PERSNL_CELL,PRSNL_CEL_2,SKYPE,
                    WHATSAPP,OFFICIL_CELL_NO,OFFICL_ADDRS,LINKD_IN_ADDRESS,CANDIDATE_STATUS,CANDIDATE_SOURCE,CITY,COUNTRY,STATE_PROVINCE,APP_CANDIDATE_ID
                    ,REF_WORK_NAME,REF_WORK_TITLE,REF_WORK_EMAIL,REF_WORK_NUMBER,REF_FAMILY_NAME,REF_FAMILY_TITLE,REF_FAMILY_RELATIONSHIP,REF_FAMILY_EMAIL,REF_FAMILY_NUMBER, 
                    SERVICE_BOND,DISMISSED,CRIMINAL_CONVICTION,DISABILITY,DISABILITY_REASON,ACCOUNT_TITLE,ACCOUNT_NUMBER,IBAN,BANK_NAME,BRANCH_NAME,BRANCH_CODE,DRIVING_LICENSE,CREATION_DATE)
                    select ORG_ID, '" + newCandidateId + @"', TITLE, FIRSTNAME, MIDDLE_NAME, LAST_NAME, GENDER, CNIC, CNIC_ISSUE_DATE, CNIC_EXPIRY_DATE, DOB, BIRTH_COUNTRY, CURRENT_ADDRESS, PERMANENT_ADDRESS,
                    FATHER_NAME, MOTHER_NAME, RELIGION, BLOOD, NATIONALITY, MARITAL_STATUS, INSURANCE_ID, PERSNL_EMAIL, LANDLINE, EXTENSION, PERSNL_CELL, PRSNL_CEL2, SKYPE,
                    WHATSAPP, OFFICL_CELL_NO, OFFICL_ADDRESS, LINKD_IN_ADDRESS, CANDIDATE_STATUS, CANDIDATE_SOURCE, CITY, COUNTRY, STATE_PROVINCE,CANDIDATE_ID
                    ,REF_WORK_NAME,REF_WORK_TITLE,REF_WORK_EMAIL,REF_WORK_NUMBER,REF_FAMILY_NAME,REF_FAMILY_TITLE,REF_FAMILY_RELATIONSHIP,REF_FAMILY_EMAIL,REF_FAMILY_NUMBER, 
                    SERVICE_BOND,DISMISSED,CRIMINAL_CONVICTION,DISABILITY,DISABILITY_REASON,ACCOUNT_TITLE,ACCOUNT_NUMBER,IBAN,BANK_NAME,BRANCH_NAME,BRANCH_CODE,DRIVING_LICENSE,TO_DATE('" + datetime + @"', 'YYYY-MM-DD')
                    from APPLICANT_SCREENING_HEADER_T WHERE ORG_ID =" + SqlLiteral(model.ORG_ID) + @"  AND CANDIDATE_ID =  " + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);

                // Copies every screening qualification row, keeping its QUALIFICATION_ID and
                // replacing only the candidate id with newCandidateId. If the applicant has none,
                // nothing is inserted and the transaction continues.
                query = @"INSERT INTO REC_CANDIDATE_QUALIFICATION_T (ORG_ID,QUALIFICATION_ID,CANDIDATE_ID,DEGREE,INSTITUTE,MAJORSUBJECTS,GRADE,STARTDATE,COMPLETIONDATE,OTHER_DEGREE,OTHER_INSTITUTE) 
                    SELECT ORG_ID,QUALIFICATION_ID,'" + newCandidateId + @"',DEGREE,INSTITUTE,MAJORSUBJECTS,GRADE,STARTDATE,COMPLETIONDATE,OTHER_DEGREE,OTHER_INSTITUTE FROM APP_SCREENING_QUALIFICATION_T WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);

                // Copies the experience rows the same way, keeping EXP_ID. GetExportToExcelData
                // later orders its experience lists by that EXP_ID.
                query = @"INSERT INTO REC_CANDIDATE_EXPERIENCE_T(ORG_ID,EXP_ID,CANDIDATE_ID,EMPLOYER,EMPLOYERCONTACT,EMPJOBTITLE,EXP_START_DATE,EXP_END_DATE,EXPERIENCE,EMP_COUNTRY,REASON_OF_LEAVING,JOB_DESCRIPTION,CURRENTLY_WORKING)
                      SELECT ORG_ID,EXP_ID,'" + newCandidateId + @"',EMPLOYER,EMPLOYERCONTACT,EMPJOBTITLE,EXP_START_DATE,EXP_END_DATE,EXPERIENCE,EMP_COUNTRY,REASON_OF_LEAVING,JOB_DESCRIPTION ,CURRENTLY_WORKING
                      FROM APP_SCREENING_EXPERIENCE_T  WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);

                // Attachments keep their SERIAL_NO and ATTACHMENT_LINK, so the stored link still
                // points where the applicant's upload pointed. The new CAND_ATTACH rows are what
                // GetAttachmentType reads.
                query = @"INSERT INTO cand_attach (ORG_ID,CANDIDATE_ID,SERIAL_NO,ATTACHMENT_TYPE,ATTACHMENT_LINK) 
                         SELECT ORG_ID, '" + newCandidateId + @"', SERIAL_NO, ATTACHMENT_TYPE, ATTACHMENT_LINK FROM APPLICANT_ATTACHMENT_T 
                         WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);

                // The application serial number uses the same max-plus-one rule, counted per org
                // over REC_APPLICATION.
                query = "select nvl(max(SERIAL_NO),0) from REC_APPLICATION WHERE ORG_ID=" + SqlLiteral(model.ORG_ID);
                int newSerialNoId = Convert.ToInt32(DB.ExecuteQuery(query).Rows[0][0].ToString()) + 1;
                // The new application stores the candidate id in CAND_NAME and the screening
                // APPLIED_FOR value in JOB_NAME. It also carries both salary figures and starts in
                // status 'INSCH'.
                query = @"INSERT INTO REC_APPLICATION(ORG_ID,SERIAL_NO,APPLICATION_STATUS,CAND_NAME,JOB_NAME,CURRENT_SALARY,EXPECTED_SALARY)
                SELECT ORG_ID,'" + newSerialNoId + @"','INSCH','" + newCandidateId + @"',APPLIED_FOR,CURRENT_SALARY,EXPECTED_SALARY FROM APPLICANT_SCREENING_HEADER_T WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query, command);
            };
            // Nothing runs until this call. The delegate only collects the steps, and
            // ExecuteTransaction supplies the OracleCommand it uses.
            tr.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Sets IS_VALID to '0' on the screening header. Unlike the relevant path, it copies no
        /// data and creates no candidate.
        /// </summary>
        public void MarkCandidateIrrelevant(CandidateModel model)
        {
            TransactionHandler tr = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = delegate (OracleCommand command)
            {
                string query = "update APPLICANT_SCREENING_HEADER_T set IS_VALID='0' WHERE ORG_ID=" + SqlLiteral(model.ORG_ID) + " AND CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID);
                DB.ExecuteDML(query);

            };
            tr.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Returns one profile row for the signed-in employee in the given org. Codes such as
        /// gender, status, birth city, nationality, religion, blood group and marital status are
        /// turned into descriptions through lookup joins, along with organization, position, grade,
        /// location, payroll and supervisor names.
        /// </summary>
        public DataTable GetEmployeeInfoData(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            // GetEmployeeId already throws when no employee matches, so this branch only fails
            // when the matched id is itself empty text.
            if (EmployeeId != "")
            {
                //getEmployeeInfo Starts
                string QueryString = @"select 
                            a.Title,mlc.DESCRIPTION MARITAL_STATUS_DESC,blc.DESCRIPTION BloodGroup_DESC,rrc.DESCRIPTION Relegion_DESC, nrc.DESCRIPTION NATION_DESC, brc.DESCRIPTION BIRTHCITY_DESC, vrc.DESCRIPTION BIRTHCOUNTRY_DESC,shift.SHIFT_NAME as SHIFTNAME_DESC,to_char(b.DateFrom,'" + DateFormats.DD_MM_YYYY + @"')DateFrom, a.FirstName,b.EmployeeFunction, a.MiddleName, a.LastName,shift.SHIFT_NAME, gc.DESCRIPTION GENDER, hc.DESCRIPTION EMPSTATUS, a.PersonType, a.NationalIdentifier
                            , a.EmployeeNumber, a.OldEmployeeNumber,a.PROFILE_PIC 
                            , a.EmployeeStatus, a.ProfilePic,a.MARITAL_STATUS,a.PersonalCellNo2,a.LINKED_IN_ADDRESS,a.DRIVING_LICENSE
                            ,a.BirthCity, a.MaritalStatus, a.BirthCountry, a.Nationality, a.Religion, a.BloodGroup
                            ,a.FatherName, a.MotherName, a.CurrentAddress, a.PermanentAddress, a.EOBI, a.MedicalID, a.InsuranceID, a.Email
                            ,a.OfficialAddress, a.OfficialEmail, a.Extension, a.LandLine, a.PersonalCellNo, a.OfficialCellNo
                            ,a.FBID, a.SkypeID, a.WhatsApp, a.Active, a.EmployeeID
                            ,to_char(a.LICENSE_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + @"')LICENSE_EXPIRY_DATE,a.EC_NAME_1,a.EC_PHONE_1,a.EC_RELATION_1,a.EC_ADDRESS_1,a.EC_NAME_2,a.EC_PHONE_2,a.EC_RELATION_2,a.EC_ADDRESS_2,
                            c.OrganizationName,e.PositionName
                            ,b.SupervisorNo,f.Name GradeName, d.Name LocationName, g.Name PayrollName, a.ORG_ID ";
                // Each date is formatted through DBSyntax.GetDateAsString with a dd/mm/yyyy
                // pattern and aliased back to its own column name. DateFrom and
                // LICENSE_EXPIRY_DATE in the select above use DateFormats.DD_MM_YYYY instead.
                QueryString += " ," + DBSyntax.GetDateAsString("a.CNICExpiry", "dd/mm/yyyy") + " CNICExpiry";
                QueryString += " ," + DBSyntax.GetDateAsString("a.ProbationEndDate", "dd/mm/yyyy") + " ProbationEndDate";
                QueryString += " ," + DBSyntax.GetDateAsString("a.ConfirmationDate", "dd/mm/yyyy") + " ConfirmationDate ";
                QueryString += " ," + DBSyntax.GetDateAsString("a.BirthDate", "dd/mm/yyyy") + " BirthDate";
                QueryString += " ," + DBSyntax.GetDateAsString("a.DateOfJoining", "dd/mm/yyyy") + " DateOfJoining";
                QueryString += " ," + DBSyntax.GetDateAsString("a.EndDate", "dd/mm/yyyy") + " EndDate";
                // The name is built by joining the three parts with single spaces. The supervisor
                // name is built the same way from the second Employee alias s.
                QueryString += " , a.FirstName||' '||a.MiddleName||' '||a.LastName EmployeeName";
                QueryString += " , s.FirstName||' '||s.MiddleName||' '||s.LastName SupervisorName";
                QueryString += @"  from Employee a
                            left outer join Assignments b on (a.EmployeeID = b.EmployeeID and a.ORG_ID=b.ORG_ID)
                           left outer join ATT_SHIFT_T shift on (a.ORG_ID=shift.ORG_ID and shift.SHIFT_ID=B.SHIFTID)
							left outer join Locations d on (b.LocationID = d.ID and d.ORG_ID=a.ORG_ID)
							left outer join Organizations c on (b.OrganizationID = c.OrganizationID and c.ORG_ID=a.ORG_ID)
							left outer join Position e on  (b.PositionID = e.PositionID and e.ORG_ID=a.ORG_ID)
							left outer join Grades f on (b.GradeID = f.GradeID and A.ORG_ID=f.ORG_ID)
							left outer join PayRollCalander g on (b.PayRollCalanderID = g.PayRollCalanderID)
							left outer join Employee s on (s.EmployeeId = b.SupervisorNo AND s.ORG_ID=a.ORG_ID)";
                // Each lookup puts SETUP_NAME in its header join condition, not in WHERE. When a
                // code has no description, that column comes back null but the employee row is
                // still returned.
                QueryString += "left join GEN_PARAM_SETUPHD_T gb on a.ORG_ID=gb.ORG_ID and gb.SETUP_NAME = 'Gender' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T gc ON to_char(a.Gender) = to_char(gc.ABBREVIATION) ";
                QueryString += "and gb.ORG_ID=gc.ORG_ID and gb.APPLICATION_ID=gc.APPLICATION_ID and gb.SETUP_ID=gc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T hb on a.ORG_ID=hb.ORG_ID  and hb.SETUP_NAME = 'Employee Status' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T hc ON to_char(a.EMPLOYEESTATUS) = to_char(hc.ABBREVIATION) ";
                QueryString += "and hb.ORG_ID=hc.ORG_ID and hb.APPLICATION_ID=hc.APPLICATION_ID and hb.SETUP_ID=hc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T bhb on a.ORG_ID=bhb.ORG_ID  and bhb.SETUP_NAME = 'Birth City' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T brc ON to_char(a.BIRTHCITY) = to_char(brc.ABBREVIATION) ";
                QueryString += "and bhb.ORG_ID=brc.ORG_ID and bhb.APPLICATION_ID=brc.APPLICATION_ID and bhb.SETUP_ID=brc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T vhb on a.ORG_ID=vhb.ORG_ID and vhb.SETUP_NAME = 'Birth Country' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T vrc ON to_char(a.BIRTHCOUNTRY) = to_char(vrc.ABBREVIATION) ";
                QueryString += "and vhb.ORG_ID=vrc.ORG_ID and vhb.APPLICATION_ID=vrc.APPLICATION_ID and vhb.SETUP_ID=vrc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T nhb on a.ORG_ID=nhb.ORG_ID  and nhb.SETUP_NAME = 'NATIONALITY' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T nrc ON to_char(a.NATIONALITY) = to_char(nrc.ABBREVIATION) ";
                QueryString += "and nhb.ORG_ID=nrc.ORG_ID and nhb.APPLICATION_ID=nrc.APPLICATION_ID and nhb.SETUP_ID=nrc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T rhb on a.ORG_ID=rhb.ORG_ID  and rhb.SETUP_NAME = 'RELIGION' ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T rrc ON to_char(a.RELIGION) = to_char(rrc.ABBREVIATION) ";
                QueryString += "and rhb.ORG_ID=rrc.ORG_ID and rhb.APPLICATION_ID=rrc.APPLICATION_ID and rhb.SETUP_ID=rrc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T blb on a.ORG_ID=blb.ORG_ID and blb.SETUP_NAME = 'Blood Group'  ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T blc ON to_char(a.BLOODGROUP) = to_char(blc.ABBREVIATION) ";
                QueryString += "and blb.ORG_ID=blc.ORG_ID and blb.APPLICATION_ID=blc.APPLICATION_ID and blb.SETUP_ID=blc.SETUP_ID ";

                QueryString += "left join GEN_PARAM_SETUPHD_T mrb on a.ORG_ID=mrb.ORG_ID and mrb.SETUP_NAME = 'MARITAL STATUS'  ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T mlc ON to_char(a.MARITAL_STATUS) = to_char(mlc.ABBREVIATION) ";
                QueryString += "and mrb.ORG_ID=mlc.ORG_ID and mrb.APPLICATION_ID=mlc.APPLICATION_ID and mrb.SETUP_ID=mlc.SETUP_ID ";
                // The employee id is quoted as a string here, while the org id goes through
                // SqlLiteral.
                QueryString += @" WHERE a.ORG_ID=" + SqlLiteral(model.OrgId) + @" and a.EMPLOYEEID='" + EmployeeId + "' ";
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");


        }
        /// <summary>
        /// Returns the signed-in employee's assignment rows, each joined to its organization,
        /// location, shift, position, grade, payroll calendar and supervisor names. An employee
        /// with several assignments gives several rows.
        /// </summary>
        public DataTable GetEmpAssignHistory(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @"select 
                            b.AssignmentID, shift.SHIFT_NAME as SHIFTNAME_DESC,a.EmployeeID, a.FirstName||' '||a.MiddleName||' '||a.LastName EmployeeName, b.OrganizationID, b.LocationID, b.PositionID, b.PositionTitle, b.GradeID, b.SupervisorNo, b.Status
                            ,b.EmployeeFunction, b.PayRollCalanderID
                            ,c.OrganizationName, d.Name LocationName, e.PositionName, f.Name GradeName, g.Name PayrollName, b.ORG_ID
                            ";
                QueryString += " ," + DBSyntax.GetDateAsString("b.DateFrom", "dd/mm/yyyy") + " DateFrom";
                QueryString += " ," + DBSyntax.GetDateAsString("b.DateTo", "dd/mm/yyyy") + " DateTo";
                QueryString += " , s.FirstName||' '||s.MiddleName||' '||s.LastName SupervisorName";
                // The shift join matches on SHIFT_ID alone. The other joins also match ORG_ID.
                QueryString += @" from Employee a
                            left outer join Assignments b on (a.EmployeeID = b.EmployeeID AND a.ORG_ID=b.ORG_ID)
                            left outer join Employee s on (s.EmployeeId = b.SupervisorNo and s.ORG_ID=a.ORG_ID)
                            left outer join Organizations c on (c.ORG_ID=a.ORG_ID  and b.OrganizationID = c.OrganizationID)
                            left outer join Locations d on(b.LocationID = d.ID and d.ORG_ID=a.ORG_ID)
                           left outer join ATT_SHIFT_T shift on (shift.SHIFT_ID=b.SHIFTID)
                            left outer join Position e on( b.PositionID = e.PositionID AND e.ORG_ID=a.ORG_ID)
                            left outer join Grades f on (b.GradeID = f.GradeID AND f.ORG_ID=a.ORG_ID)
                            left outer join PayRollCalander g on(b.PayRollCalanderID = g.PayRollCalanderID AND b.ORG_ID=g.ORG_ID)
                            WHERE ";
                // The outer check has already excluded an empty id, so this condition is always
                // true here and the employee filter is always applied.
                if (EmployeeId != "")
                {
                    QueryString += " a.EmployeeID='" + EmployeeId + "' and b.ORG_ID=" + SqlLiteral(model.OrgId);
                }
                else
                {
                    QueryString += "  b.ORG_ID=" + SqlLiteral(model.OrgId);
                }
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Lists the signed-in employee's qualification rows with degree and institute descriptions
        /// and dd/mm/yyyy-style start and completion dates.
        /// </summary>
        public DataTable GetQualifications(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @"select c.DESCRIPTION AS DEGREE,gc.DESCRIPTION AS INSTITUTE_DESC,to_char(e.STARTDATE,'" + DateFormats.DD_MM_YYYY + "') as STARTDATE,to_char(e.COMPLETIONDATE,'" + DateFormats.DD_MM_YYYY + @"') as COMPLETIONDATE, e.* from Qualifications e ";
                // Both header aliases join every setup header of the org. The WHERE clause then
                // keeps only the 'Degree' header for b and the 'Institute' header for gb, so each
                // code is resolved against its own setup. It also drops rows for which either
                // header is missing.
                QueryString += "left join GEN_PARAM_SETUPHD_T b on e.ORG_ID=b.ORG_ID ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T c ON to_char(e.DEGREE) = to_char(c.ABBREVIATION) ";
                QueryString += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
                QueryString += "left join GEN_PARAM_SETUPHD_T gb on e.ORG_ID=gb.ORG_ID ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T gc ON to_char(e.INSTITUTE) = to_char(gc.ABBREVIATION) ";
                QueryString += "and gb.ORG_ID=gc.ORG_ID and gb.APPLICATION_ID=gc.APPLICATION_ID and gb.SETUP_ID=gc.SETUP_ID ";
                QueryString += "where e.ORG_ID=" + SqlLiteral(model.OrgId) + " and e.EMPLOYEEID='" + EmployeeId + "' and b.SETUP_NAME='Degree' and gb.SETUP_NAME='Institute'  ";
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Lists the signed-in employee's previous employments. Country codes are described through
        /// the 'Birth Country' setup, which the WHERE clause requires to be present.
        /// </summary>
        public DataTable GetPrevEmployment(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @"  select c.DESCRIPTION AS COUNTRY,to_char(e.STARTDATE,'" + DateFormats.DD_MM_YYYY + "') as STARTDATE,to_char(e.ENDDATE,'" + DateFormats.DD_MM_YYYY + @"') as ENDDATE, e.* from PreviousEmployments e ";
                QueryString += "left join GEN_PARAM_SETUPHD_T b on e.ORG_ID=b.ORG_ID ";
                QueryString += "left join GEN_PARAM_SETUP_DTL_T c ON to_char(e.COUNTRY) = to_char(c.ABBREVIATION) ";
                QueryString += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
                QueryString += "where e.org_id=" + SqlLiteral(model.OrgId) + " and e.employeeid= '" + EmployeeId + "' and b.SETUP_NAME='Birth Country'  ";
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Lists the signed-in employee's family members with gender and relationship descriptions.
        /// </summary>
        public DataTable GetFamilyDetails(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @"select B.DESCRIPTION GENDER,d.DESCRIPTION RELATION,f.EMPLOYEEID,f.NAME,f.RELATIONSHIP,TO_CHAR(f.BIRTHDATE,'" + DateFormats.DD_MM_YYYY + "')BIRTHDATE,f.RELATIVEGENDER,f.CNICOFFAMILYMEMBER,f.ELIGIBLEFORMEDICAL,F.ADDBY,F.ADDDATE,F.EDITBY,F.EDITDATE,F.FAMILYDETAILID,F.ORG_ID from FamilyDetails F";
                // Here the parameter application id is a fixed literal in the join instead of
                // ProjectGlobalValues.GlobalParameterAppId.
                QueryString += " left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = f.org_id   AND a.APPLICATION_ID = 22 and a.SETUP_NAME = 'Gender'";
                QueryString += " left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and to_char(b.ABBREVIATION) = to_char( F.RELATIVEGENDER)";
                // The Relationship header is joined on alias a's org and application, so a
                // relationship description only appears when the Gender header row also matched.
                QueryString += @"  left outer join GEN_PARAM_SETUPHD_T c on a.ORG_ID = c.org_id   AND c.APPLICATION_ID = a.APPLICATION_ID and c.SETUP_NAME = 'Relationship'";
                QueryString += " left outer join GEN_PARAM_SETUP_DTL_T d on d.ORG_ID = c.ORG_ID and c.SETUP_ID = d.SETUP_ID AND c.APPLICATION_ID = d.APPLICATION_ID and d.ABBREVIATION = to_char( F.RELATIONSHIP )";
                // The employee id is appended unquoted. The filter column EMPLOYEEID has no alias,
                // which is only valid because FamilyDetails is the only joined table with that
                // column name.
                QueryString += @"  WHERE f.ORG_ID=" + SqlLiteral(model.OrgId) + " AND EMPLOYEEID=" + EmployeeId;
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Returns every column of the signed-in employee's payment method rows for the org, with
        /// no lookups.
        /// </summary>
        public DataTable GetPaymentDetails(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @"select * from EMP_PAYMENT_METHOD_T pm";
                QueryString += @"  WHERE pm.ORG_ID=" + SqlLiteral(model.OrgId) + " AND pm.EMPLOYEEID=" + EmployeeId;
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Returns the signed-in employee's salary records, sorted newest SalaryID first. Because
        /// the components table is left-joined, a salary with three components gives three rows,
        /// and a salary with none gives one row with a null component type and description.
        /// </summary>
        public DataTable GetSalaryInfo(BaseDTO model)
        {
            string EmployeeId = GetEmployeeId();
            if (EmployeeId != "")
            {
                string QueryString = @" select s.SalaryID,A.SETUP_ID,c.COMPONENTTYPEID,b.DESCRIPTION ,s.EmployeeID, s.Salary, s.ChangeAmount, s.ChangePercentage, s.SalaryStatus, s.Active    ";
                QueryString += " ," + DBSyntax.GetDateAsString("s.FromDate", "dd/mm/yyyy") + " FromDate";
                QueryString += " ," + DBSyntax.GetDateAsString("s.ToDate", "dd/mm/yyyy") + " ToDate";
                QueryString += " from per_pay_salary s left join per_pay_salary_components c on s.SALARYID=c.SALARYID";
                // The component-type header is matched by org and setup name only, with no
                // application id, so the detail join supplies the application through
                // a.APPLICATION_ID.
                QueryString += @" left join GEN_PARAM_SETUPHD_T a on a.ORG_ID = s.ORG_ID AND a.SETUP_NAME = 'Component Type'";
                QueryString += @" left join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID";
                QueryString += " and a.SETUP_ID = b.SETUP_ID AND b.ABBREVIATION = to_char(c.COMPONENTTYPEID) where s.EmployeeID='" + EmployeeId + "' AND s.ORG_ID= " + SqlLiteral(model.OrgId);

                QueryString += @" order by s.SalaryID desc ";
                return DB.ExecuteQuery(QueryString);
            }
            else
                throw new CustomException("Employee has no subordinates");
        }
        /// <summary>
        /// Resolves the employee for the current login. It matches the user row by username, then
        /// the employee whose OFFICIALEMAIL equals that user's email, and returns the id as text.
        /// It throws CustomException when nothing matches. With several matches it takes the first
        /// row the database returns, since there is no ORDER BY.
        /// </summary>
        public string GetEmployeeId()
        {
            string QueryString = "select e.EMPLOYEEID from employee e,sm_users_t u where u.email=e.OFFICIALEMAIL and u.USERNAME=" + SqlLiteral(UserGlobals.GetUserName()) + " ";

            DataTable dtGetEmplpoyees = DB.ExecuteQuery(QueryString);
            if (dtGetEmplpoyees.Rows.Count == 0)
                throw new CustomException("User email does not match with employee email");

            return dtGetEmplpoyees.Rows[0][0].ToString();
        }
        /// <summary>
        /// Lists the interviewer rows of one interview with the assessment name and an interviewer
        /// label made of employee number, first name and last name. Both joins are outer, so an
        /// interviewer with no employee or assessment record is still listed.
        /// </summary>
        public DataTable GetInterviewers(InterviewModel model)
        {
            var SqlCommand = new System.Text.StringBuilder("select tk.*,ass.ASSESSMENT_NAME,b.employeenumber||' '|| b.FIRSTNAME||' '||b.lastname AS INTERVIWERS from ");
            SqlCommand.Append(" Rec_Interviewer_t tk left join EMPLOYEE  b on (b.EMPLOYEEID=tk.INTERVIEWER and b.org_ID=TK.ORG_ID)  ");
            SqlCommand.Append(" left join REC_ASSESSMENT_T ass on (tk.org_Id=ass.org_id and tk.assessment_id=ass.assessment_id)");
            SqlCommand.Append(" where tk.org_id=").Append(SqlLiteral(model.ORG_ID));
            SqlCommand.Append(" and tk.INTERVIEW_ID=").Append(SqlLiteral(model.INTERVIEW_ID)).Append(" ");
            return DB.ExecuteQuery(SqlCommand.ToString());
        }
        /// <summary>
        /// Candidate grid query. It selects every CANDIDATE column plus the status description,
        /// city name, the BSR flag of the job applied for, owner, formatted dates, a CID label and
        /// a full name. Optional filters are added only when the model's flags are set.
        /// </summary>
        public DataTable GetGridData(CommonParamsDataModel model)
        {
            var SqlCommand = new System.Text.StringBuilder();
            SqlCommand.Append("select ct.CITY_NAME as CityName, c.DESCRIPTION AS CANDIDATE_STATUS_DESC, j.is_bsr,tk.CREATED_BY AS CandidateOwner, ");
            // CID is the literal prefix 'CA-100' joined to the raw id, so candidate 7 shows as
            // CA-1007 and candidate 42 as CA-10042.
            SqlCommand.Append("to_char(tk.DOB,'" + DateFormats.DD_MM_YYYY + "') as DOB,to_char(tk.CNI_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNI_EXPIRY_DATE, tk.*, 'CA-100' || tk.CANDIDATE_ID AS CID, ");
            SqlCommand.Append("tk.firstname || ' ' || tk.middle_name || ' ' || tk.last_name as fullname ");
            SqlCommand.Append(" from CANDIDATE tk ");
            // The candidate is linked back to its screening header through APP_CANDIDATE_ID, which
            // MarkCandidateRelevant filled in. Candidates without a header still appear, with null
            // job data.
            SqlCommand.Append(" left join APPLICANT_SCREENING_HEADER_T ash on ash.CANDIDATE_ID=tk.APP_CANDIDATE_ID and ash.ORG_ID=tk.ORG_ID ");
            SqlCommand.Append("  left outer join REC_JOB_OPENING_T j on j.ORG_ID = ash.ORG_ID AND ash.APPLIED_FOR  = j.JOB_OPENING_ID");
            SqlCommand.Append(" left join COUNTRY_CITY_T ct on ct.STATE_CODE=tk.STATE_PROVINCE and ct.country_code=tk.country and ct.CITY_CODE=tk.city ");
            SqlCommand.Append("left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID ");
            SqlCommand.Append("left join GEN_PARAM_SETUP_DTL_T c ON to_char(tk.CANDIDATE_STATUS) = c.ABBREVIATION ");
            SqlCommand.Append("and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ");
            // The 'Candidate Status' condition is in the WHERE clause, so candidates are returned
            // only when the org has that setup header.
            SqlCommand.Append("where tk.org_id=" + SqlLiteral(model.OrgId) + " and b.SETUP_NAME='Candidate Status'");

            // FromDate and ToDate are parsed with DateFormats.DD_MM_YYYY, so the incoming strings
            // must match that pattern. BETWEEN includes both ends, so a one-day range uses the
            // same date twice.
            if (model.IsVoucherDateSelected)
            {
                SqlCommand.Append(" AND trim(tk.CREATION_DATE)  between  TO_DATE("
                    + SqlLiteral(model.FromDate) + ", '" + DateFormats.DD_MM_YYYY + "') "
                    + " and TO_DATE(" + SqlLiteral(model.ToDate) + ", '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (model.IsCandidateSelected)
            {
                SqlCommand.Append(" AND tk.CANDIDATE_ID =" + SqlLiteral(model.CandidateId) + " ");
            }
            if (model.IsJobSelected)
            {
                // The job filter tests the joined screening header, so candidates with no header
                // are excluded whenever IsJobSelected is true.
                SqlCommand.Append(" AND ash.APPLIED_FOR =" + SqlLiteral(model.JobId) + " ");
            }

            return DB.ExecuteQuery(SqlCommand.ToString());
        }
        /// <summary>
        /// Export query with one row per candidate. Two CTEs first combine each candidate's degrees
        /// and experience into comma-separated lists, which are then joined to the candidate along
        /// with lookup descriptions for title, religion, nationality, marital status and blood
        /// group, and with country, state and city names. The optional filters match GetGridData.
        /// </summary>
        public DataTable GetExportToExcelData(CommonParamsDataModel model)
        {
            var SqlCommand = new System.Text.StringBuilder();
            // Degree descriptions are listed in alphabetical order, while other-degree text is
            // listed in QUALIFICATION_ID order. For example, two rows described as MSc and BSc
            // give "BSc, MSc".
            SqlCommand.Append(" WITH DegreeInfo AS ( SELECT Qualifi.CANDIDATE_ID, LISTAGG(cc.DESCRIPTION, ', ') WITHIN GROUP (ORDER BY cc.DESCRIPTION) AS DEGREE_DESCRIPTION, LISTAGG(Qualifi.OTHER_DEGREE, ', ') WITHIN GROUP (ORDER BY Qualifi.QUALIFICATION_ID) AS Other_Degrees FROM REC_CANDIDATE_QUALIFICATION_T Qualifi LEFT JOIN GEN_PARAM_SETUPHD_T bb ON Qualifi.ORG_ID = bb.ORG_ID AND bb.SETUP_NAME = 'Degree' and bb.APPLICATION_ID=22 LEFT JOIN GEN_PARAM_SETUP_DTL_T cc ON TO_CHAR(Qualifi.DEGREE) = cc.ABBREVIATION AND bb.ORG_ID = cc.ORG_ID AND bb.APPLICATION_ID = cc.APPLICATION_ID AND bb.SETUP_ID = cc.SETUP_ID WHERE Qualifi.ORG_ID = " + SqlLiteral(model.OrgId) + " GROUP BY Qualifi.CANDIDATE_ID ), ");
            // Employer, job title and experience lists are all ordered by EXP_ID, so the nth entry
            // of each list belongs to the same experience row.
            SqlCommand.Append(" ExperienceInfo AS ( SELECT Experi.CANDIDATE_ID, LISTAGG(Experi.EMPLOYER, ', ') WITHIN GROUP (ORDER BY Experi.EXP_ID) AS EMPLOYER, LISTAGG(Experi.EMPJOBTITLE, ', ') WITHIN GROUP (ORDER BY Experi.EXP_ID) AS JOB_TITLE, LISTAGG(Experi.EXPERIENCE, ', ') WITHIN GROUP (ORDER BY Experi.EXP_ID) AS EXPERIENCE FROM REC_CANDIDATE_EXPERIENCE_T Experi WHERE Experi.ORG_ID = " + SqlLiteral(model.OrgId) + " GROUP BY Experi.CANDIDATE_ID ) ");
            SqlCommand.Append(" select  'CA-100' || tk.CANDIDATE_ID AS CID,TitleSub.DESCRIPTION Title,tk.firstname || ' ' || tk.middle_name || ' ' || tk.last_name AS full_Name, tk.FATHER_NAME,tk.PERSNL_CELL AS Cell_No, ");
            // GENDER maps 'M' to Male and 'F' to Female, and any other value, including null,
            // gives null. The Y/N flags below follow the same pattern with YES and NO.
            SqlCommand.Append(" tk.PERSNL_EMAIL AS Personal_Email, CASE WHEN tk.GENDER = 'M' THEN 'Male' WHEN tk.GENDER = 'F' THEN 'Female' END AS GENDER,tk.CNIC,to_char(tk.CNI_EXPIRY_DATE,'" + DateFormats.DD_MM_YYYY + "') CNI_EXPIRY_DATE, ");
            // Date_OF_Birth uses a fixed DD-MON-YYYY mask, unlike the other dates, which use
            // DateFormats.DD_MM_YYYY.
            SqlCommand.Append(" RELIGIONSub.DESCRIPTION AS RELIGION,BLOODSub.DESCRIPTION AS BLOOD_Group,TO_CHAR(tk.DOB,'DD-MON-YYYY') Date_OF_Birth,NATIONALITYSub.DESCRIPTION AS NATIONALITY,MARITALSTATUSSub.DESCRIPTION MARITAL_STATUS,con.COUNTRY_DESC Country,st.STATE_NAME State,");
            SqlCommand.Append(" ct.CITY_NAME as City,tk.CURRENT_ADDRESS, c.DESCRIPTION AS CANDIDATE_STATUS_DESC,");
            SqlCommand.Append(" DegreeInfo.DEGREE_DESCRIPTION AS Degree,DegreeInfo.Other_Degrees,ExperienceInfo.EMPLOYER,ExperienceInfo.JOB_TITLE,ExperienceInfo.EXPERIENCE ");
            SqlCommand.Append(" ,tk.REF_WORK_NAME,tk.REF_WORK_TITLE,tk.REF_WORK_EMAIL,tk.REF_WORK_NUMBER,tk.REF_FAMILY_NAME,tk.REF_FAMILY_TITLE,tk.REF_FAMILY_RELATIONSHIP,tk.REF_FAMILY_EMAIL,tk.REF_FAMILY_NUMBER, ");
            SqlCommand.Append(" CASE WHEN tk.SERVICE_BOND = 'Y' THEN 'YES' WHEN tk.SERVICE_BOND = 'N' THEN 'NO' END AS SERVICE_BOND, ");
            SqlCommand.Append(" CASE WHEN tk.DISMISSED = 'Y' THEN 'YES' WHEN tk.DISMISSED = 'N' THEN 'NO' END AS DISMISSED, ");
            SqlCommand.Append(" CASE WHEN tk.CRIMINAL_CONVICTION = 'Y' THEN 'YES' WHEN tk.CRIMINAL_CONVICTION = 'N' THEN 'NO' END AS CRIMINAL_CONVICTION, ");
            SqlCommand.Append(" CASE WHEN tk.DISABILITY = 'Y' THEN 'YES' WHEN tk.DISABILITY = 'N' THEN 'NO' END AS DISABILITY ");
            SqlCommand.Append(" ,tk.DISABILITY_REASON,tk.ACCOUNT_TITLE,tk.ACCOUNT_NUMBER,tk.IBAN,tk.BANK_NAME,tk.BRANCH_NAME,tk.BRANCH_CODE ");
            SqlCommand.Append("from CANDIDATE tk ");
            SqlCommand.Append("left join APPLICANT_SCREENING_HEADER_T ash on ash.CANDIDATE_ID=tk.APP_CANDIDATE_ID and ash.ORG_ID=tk.ORG_ID ");
            SqlCommand.Append("left join COUNTRY_CITY_T ct on ct.STATE_CODE=tk.STATE_PROVINCE and ct.country_code=tk.country and ct.CITY_CODE=tk.city ");
            // Here the status setup name and application id sit in the join clause, so candidates
            // without a status description are still exported, unlike in GetGridData.
            SqlCommand.Append("left join GEN_PARAM_SETUPHD_T b on tk.ORG_ID=b.ORG_ID and b.SETUP_NAME='Candidate Status' AND b.APPLICATION_ID=16 ");
            SqlCommand.Append("left join GEN_PARAM_SETUP_DTL_T c ON to_char(tk.CANDIDATE_STATUS) = c.ABBREVIATION ");
            SqlCommand.Append("and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ");
            // The CTE rows are joined on CANDIDATE_ID alone. The org restriction comes from the
            // CTEs' own ORG_ID filters.
            SqlCommand.Append(" LEFT JOIN DegreeInfo ON tk.CANDIDATE_ID = DegreeInfo.CANDIDATE_ID ");
            SqlCommand.Append(" LEFT JOIN ExperienceInfo ON tk.CANDIDATE_ID = ExperienceInfo.CANDIDATE_ID ");
            SqlCommand.Append(" left join GEN_PARAM_SETUPHD_T Title on tk.ORG_ID = Title.ORG_ID and Title.SETUP_NAME = 'CLIENT TITLE' and Title.APPLICATION_ID=12 ");
            SqlCommand.Append(" left join GEN_PARAM_SETUP_DTL_T TitleSub ON to_char(tk.TITLE) = TitleSub.ABBREVIATION ");
            SqlCommand.Append(" and Title.ORG_ID = TitleSub.ORG_ID and Title.APPLICATION_ID = TitleSub.APPLICATION_ID and Title.SETUP_ID = TitleSub.SETUP_ID ");
            SqlCommand.Append(" left join GEN_PARAM_SETUPHD_T RELIGION on tk.ORG_ID = RELIGION.ORG_ID and RELIGION.SETUP_NAME = 'RELIGION' AND RELIGION.APPLICATION_ID=12 ");
            SqlCommand.Append(" left join GEN_PARAM_SETUP_DTL_T RELIGIONSub ON to_char(tk.RELIGION) = RELIGIONSub.ABBREVIATION ");
            SqlCommand.Append(" and RELIGION.ORG_ID = RELIGIONSub.ORG_ID and RELIGION.APPLICATION_ID = RELIGIONSub.APPLICATION_ID and RELIGION.SETUP_ID = RELIGIONSub.SETUP_ID ");
            SqlCommand.Append(" left join GEN_PARAM_SETUPHD_T NATIONALITY on tk.ORG_ID = NATIONALITY.ORG_ID and NATIONALITY.SETUP_NAME = 'NATIONALITY' AND NATIONALITY.APPLICATION_ID=12 ");
            SqlCommand.Append(" left join GEN_PARAM_SETUP_DTL_T NATIONALITYSub ON to_char(tk.NATIONALITY) = NATIONALITYSub.ABBREVIATION ");
            SqlCommand.Append(" and NATIONALITY.ORG_ID = NATIONALITYSub.ORG_ID and NATIONALITY.APPLICATION_ID = NATIONALITYSub.APPLICATION_ID ");
            SqlCommand.Append(" and NATIONALITY.SETUP_ID = NATIONALITYSub.SETUP_ID ");
            SqlCommand.Append(" left join GEN_PARAM_SETUPHD_T MARITALSTATUS on tk.ORG_ID = MARITALSTATUS.ORG_ID and MARITALSTATUS.SETUP_NAME = 'MARITAL STATUS' AND MARITALSTATUS.APPLICATION_ID=12 ");
            SqlCommand.Append(" left join GEN_PARAM_SETUP_DTL_T MARITALSTATUSSub ON to_char(tk.MARITAL_STATUS) = MARITALSTATUSSub.ABBREVIATION ");
            SqlCommand.Append(" and MARITALSTATUS.ORG_ID = MARITALSTATUSSub.ORG_ID and MARITALSTATUS.APPLICATION_ID = MARITALSTATUSSub.APPLICATION_ID ");
            SqlCommand.Append(" and MARITALSTATUS.SETUP_ID = MARITALSTATUSSub.SETUP_ID ");
            SqlCommand.Append("  LEFT JOIN Country con ON tk.COUNTRY = con.COUNTRY_CODE ");
            SqlCommand.Append("  LEFT JOIN COUNTRY_STATE_T st ON tk.COUNTRY = st.COUNTRY_CODE AND tk.STATE_PROVINCE = st.STATE_CODE ");
            SqlCommand.Append(" left join GEN_PARAM_SETUPHD_T BLOODGROUP on tk.ORG_ID = BLOODGROUP.ORG_ID and BLOODGROUP.SETUP_NAME = 'BLOOD GROUP' AND BLOODGROUP.APPLICATION_ID=12 ");
            SqlCommand.Append(" left join GEN_PARAM_SETUP_DTL_T BLOODSub ON to_char(tk.BLOOD) = BLOODSub.ABBREVIATION ");
            SqlCommand.Append(" and BLOODGROUP.ORG_ID = BLOODSub.ORG_ID and BLOODGROUP.APPLICATION_ID = BLOODSub.APPLICATION_ID ");
            SqlCommand.Append(" and BLOODGROUP.SETUP_ID = BLOODSub.SETUP_ID ");
            SqlCommand.Append("where tk.org_id=" + SqlLiteral(model.OrgId) + " ");

            if (model.IsVoucherDateSelected)
            {
                SqlCommand.Append(" AND trim(tk.CREATION_DATE)  between  TO_DATE("
                    + SqlLiteral(model.FromDate) + ", '" + DateFormats.DD_MM_YYYY + "') "
                    + " and TO_DATE(" + SqlLiteral(model.ToDate) + ", '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (model.IsCandidateSelected)
            {
                SqlCommand.Append(" AND tk.CANDIDATE_ID =" + SqlLiteral(model.CandidateId) + " ");
            }
            if (model.IsJobSelected)
            {
                SqlCommand.Append(" AND ash.APPLIED_FOR =" + SqlLiteral(model.JobId) + " ");
            }
            // Every non-aggregate expression in the select list must also appear in this GROUP BY.
            // Adding an exported column without adding it here makes Oracle reject the query as
            // not a GROUP BY expression.
            SqlCommand.Append(" GROUP BY tk.CANDIDATE_ID,tk.firstname,tk.middle_name,tk.last_name,tk.FATHER_NAME,tk.PERSNL_CELL,tk.PERSNL_EMAIL, tk.GENDER, tk.CNIC,c.DESCRIPTION,ct.CITY_NAME,");
            SqlCommand.Append(" RELIGIONSub.DESCRIPTION,NATIONALITYSub.DESCRIPTION,BLOODSub.DESCRIPTION,tk.DOB,MARITALSTATUSSub.DESCRIPTION,con.COUNTRY_DESC,st.STATE_NAME,tk.CURRENT_ADDRESS,DegreeInfo.Other_Degrees,ExperienceInfo.EMPLOYER,ExperienceInfo.JOB_TITLE,ExperienceInfo.EXPERIENCE,DegreeInfo.DEGREE_DESCRIPTION,TitleSub.DESCRIPTION ");
            SqlCommand.Append(" ,tk.REF_WORK_NAME,tk.REF_WORK_TITLE,tk.REF_WORK_EMAIL,tk.REF_WORK_NUMBER,tk.REF_FAMILY_NAME,tk.REF_FAMILY_TITLE,tk.REF_FAMILY_RELATIONSHIP,tk.REF_FAMILY_EMAIL,tk.REF_FAMILY_NUMBER,tk.SERVICE_BOND,tk.DISMISSED,tk.CRIMINAL_CONVICTION,tk.DISABILITY,tk.DISABILITY_REASON,tk.ACCOUNT_TITLE,tk.ACCOUNT_NUMBER,tk.IBAN,tk.BANK_NAME,tk.BRANCH_NAME,tk.BRANCH_CODE,tk.CNI_EXPIRY_DATE ");

            return DB.ExecuteQuery(SqlCommand.ToString());
        }
        /// <summary>
        /// Screening grid over APPLICANT_SCREENING_HEADER_T. It selects every header column with
        /// gender, blood group and marital status descriptions, the job's BSR flag, age in whole
        /// years, the candidate's experience list and a comma-separated degree list. It adds
        /// optional date and job filters.
        /// </summary>
        public DataTable GetScreeningGrid(CommonParamsDataModel model)
        {
            var SqlCommand = new System.Text.StringBuilder();
            SqlCommand.Append("select TK.IS_VALID, J.IS_BSR, b.DESCRIPTION AS CAND_GENDER, b2.DESCRIPTION AS CAND_BLOOD, b3.DESCRIPTION AS CAND_MARITAL_STATUS, ");
            // Total_Age truncates months elapsed divided by twelve. For example, 371 months gives
            // 30.9, which is returned as 30.
            SqlCommand.Append("tk.CREATED_BY AS CandidateOwner, to_char(tk.DOB, '" + DateFormats.DD_MM_YYYY + "') as DOB,TRUNC(MONTHS_BETWEEN(SYSDATE, tk.DOB) / 12) AS Total_Age,to_char(tk.CNIC_EXPIRY_DATE, '" + DateFormats.DD_MM_YYYY + "') as CNIC_EXPIRY_DATE, ");
            SqlCommand.Append("tk.*, 'CA-100' || tk.CANDIDATE_ID AS CID, tk.firstname || ' ' || tk.middle_name || ' ' || tk.last_name as fullname ");
            // E is already grouped to one row per candidate, so MAX only picks that single
            // experience list through the outer grouping.
            SqlCommand.Append(" ,MAX(E.EXPERIENCE) AS EXPERIENCE ");
            // Degree descriptions are listed in descending CODE order. The join to Q yields one
            // row per qualification, and the outer GROUP BY folds those rows back into one per
            // applicant.
            SqlCommand.Append(" ,LISTAGG(b4.DESCRIPTION, ', ') WITHIN GROUP (ORDER BY b4.CODE DESC) AS DEGREE_LIST ");
            SqlCommand.Append("from APPLICANT_SCREENING_HEADER_T tk ");
            SqlCommand.Append("left outer join REC_JOB_OPENING_T j on j.ORG_ID = tk.ORG_ID AND tk.APPLIED_FOR  = j.JOB_OPENING_ID ");
            SqlCommand.Append("left outer join GEN_PARAM_SETUPHD_T a on (tk.ORG_ID = a.ORG_ID AND a.APPLICATION_ID = 12 AND a.SETUP_NAME = 'GENDER') ");
            SqlCommand.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b on (a.ORG_ID = b.ORG_ID AND a.APPLICATION_ID = b.APPLICATION_ID AND a.SETUP_ID = b.SETUP_ID AND to_char(tk.GENDER) = b.ABBREVIATION) ");
            SqlCommand.Append("left outer join GEN_PARAM_SETUPHD_T a2 on (tk.ORG_ID = a2.ORG_ID AND a2.APPLICATION_ID = a.APPLICATION_ID AND a2.SETUP_NAME = 'BLOOD GROUP') ");
            SqlCommand.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b2 on (a2.ORG_ID = b2.ORG_ID AND a2.APPLICATION_ID = b2.APPLICATION_ID AND a2.SETUP_ID = b2.SETUP_ID AND to_char(tk.BLOOD) = b2.ABBREVIATION) ");
            SqlCommand.Append("left outer join GEN_PARAM_SETUPHD_T a3 on (tk.ORG_ID = a3.ORG_ID AND a3.APPLICATION_ID = a.APPLICATION_ID AND a3.SETUP_NAME = 'MARITAL STATUS') ");
            SqlCommand.Append("LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b3 on (a3.ORG_ID = b3.ORG_ID AND a3.APPLICATION_ID = b3.APPLICATION_ID AND a3.SETUP_ID = b3.SETUP_ID AND to_char(tk.MARITAL_STATUS) = b3.ABBREVIATION) ");
            SqlCommand.Append(" LEFT OUTER JOIN APP_SCREENING_QUALIFICATION_T Q ON TK.ORG_ID=Q.ORG_ID AND TK.CandIDATE_ID =Q.CandIDATE_ID ");
            SqlCommand.Append(" left outer join GEN_PARAM_SETUPHD_T a4 on (tk.ORG_ID = a4.ORG_ID AND a4.APPLICATION_ID = 28 AND a4.SETUP_NAME = 'Degree')");
            SqlCommand.Append(" LEFT OUTER JOIN GEN_PARAM_SETUP_DTL_T b4 on (a4.ORG_ID = b4.ORG_ID AND a4.APPLICATION_ID = b4.APPLICATION_ID AND a4.SETUP_ID = b4.SETUP_ID AND to_char(Q.DEGREE) = b4.ABBREVIATION) ");
            SqlCommand.Append(" LEFT OUTER JOIN (SELECT EX.ORG_ID, EX.CANDIDATE_ID, LISTAGG(EX.EXPERIENCE, ', ') WITHIN GROUP (ORDER BY EX.EXP_ID DESC) AS EXPERIENCE FROM APP_SCREENING_EXPERIENCE_T EX GROUP BY EX.ORG_ID, EX.CANDIDATE_ID) E ON TK.ORG_ID=E.ORG_ID AND TK.CandIDATE_ID =E.CandIDATE_ID ");
            SqlCommand.Append(" where tk.org_id = " + SqlLiteral(model.OrgId) + " ");
            if (model.IsVoucherDateSelected)
            {
                SqlCommand.Append(" AND trim(tk.CREATION_DATE)  between  TO_DATE("
                    + SqlLiteral(model.FromDate) + ", '" + DateFormats.DD_MM_YYYY + "') "
                    + " and TO_DATE(" + SqlLiteral(model.ToDate) + ", '" + DateFormats.DD_MM_YYYY + "')  ");
            }
            if (model.IsJobSelected)
            {
                SqlCommand.Append(" AND tk.APPLIED_FOR =" + SqlLiteral(model.JobId) + "");
            }

            // Because tk.* is selected, every header column has to be listed here. Adding a column
            // to APPLICANT_SCREENING_HEADER_T without listing it makes this query fail.
            SqlCommand.Append(" GROUP BY J.IS_BSR,DRIVING_LICENSE, b.DESCRIPTION, b2.DESCRIPTION,b3.DESCRIPTION,TK.ORG_ID,TK.CANDIDATE_ID,TK.IS_VALID,TK.TITLE,TK.MARITAL_STATUS, TK.FIRSTNAME,TK.MIDDLE_NAME,TK.LAST_NAME,TK.COUNTRY,TK.STATE_PROVINCE,TK.CITY,TK.GENDER, TK.CNIC,TK.CNIC_ISSUE_DATE,TK.CNIC_EXPIRY_DATE,TK.DOB,TK.INSURANCE_ID,TK.BIRTH_COUNTRY,TK.CANDIDATE_STATUS,TK.LINKD_IN_ADDRESS,TK.OFFICL_ADDRESS,TK.OFFICL_CELL_NO,TK.WHATSAPP,TK.SKYPE,TK.PRSNL_CEL2,TK.EXTENSION,TK.LANDLINE,TK.NATIONALITY,TK.PERSNL_EMAIL,TK.CANDIDATE_SOURCE,TK.CURRENT_ADDRESS,TK.PERMANENT_ADDRESS,TK.RELIGION,TK.BLOOD,TK.FATHER_NAME,TK.MOTHER_NAME,TK.CREATED_BY,TK.CREATION_DATE,TK.LAST_UPDATED_BY,TK.LAST_UPDATE_DATE,TK.PERSNL_CELL,TK.CURRENT_SALARY,TK.EXPECTED_SALARY,TK.APPLIED_FOR,TK.SERVICE_BOND,TK.REF_WORK_NAME,TK.REF_WORK_TITLE,TK.REF_WORK_EMAIL,TK.REF_WORK_NUMBER,TK.REF_FAMILY_NAME,TK.REF_FAMILY_TITLE,TK.REF_FAMILY_RELATIONSHIP,TK.REF_FAMILY_EMAIL,TK.REF_FAMILY_NUMBER,TK.DISMISSED,TK.CRIMINAL_CONVICTION,TK.DISABILITY,TK.ACCOUNT_TITLE,TK.ACCOUNT_NUMBER,TK.IBAN,TK.BANK_NAME,TK.BRANCH_NAME,TK.BRANCH_CODE,TK.DISABILITY_REASON,TK.IS_SUBMIT,TK.SUBMIT_DATE");

            return DB.ExecuteQuery(SqlCommand.ToString());
        }
        /// <summary>
        /// Lists a candidate's qualifications with the degree description and formatted start and
        /// completion dates. The setup filters sit in the join clause, so rows whose degree has no
        /// description are still returned.
        /// </summary>
        public DataTable GetQualifGridData(CandidateModel model)
        {
            string QueryString = "SELECT c.DESCRIPTION AS DEGREE_DESCRIPTION,to_char(a.STARTDATE,'" + DateFormats.DD_MM_YYYY + "') as STARTDATE,to_char(a.COMPLETIONDATE,'" + DateFormats.DD_MM_YYYY + @"') as COMPLETIONDATE, a.* FROM REC_CANDIDATE_QUALIFICATION_T a ";
            QueryString += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID and b.APPLICATION_ID=22  and b.SETUP_NAME='Degree' ";
            QueryString += "left join GEN_PARAM_SETUP_DTL_T c ON to_char(a.DEGREE) = c.ABBREVIATION ";
            QueryString += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            QueryString += "WHERE a.ORG_ID=" + SqlLiteral(model.ORG_ID) + " ";
            QueryString += " and CANDIDATE_ID=" + SqlLiteral(model.CANDIDATE_ID) + " ";
            return DB.ExecuteQuery(QueryString);
        }
        /// <summary>
        /// Routes a request to one of the employee profile readers by exact, case-sensitive match
        /// on model.SetupName. Every target takes only OrgId from the model and finds the employee
        /// through the current login. Any other name, null included, raises CustomException naming
        /// the value.
        /// </summary>
        public DataTable GetOrgParameterNew(BaseDTO model)
        {
            if (model.SetupName == "GetAssignmentHistory")
                return GetEmpAssignHistory(model);
            else if (model.SetupName == "GetQualifications")
                return GetQualifications(model);
            else if (model.SetupName == "GetPrevEmployement")
                return GetPrevEmployment(model);
            else if (model.SetupName == "GetFamilyDetails")
                return GetFamilyDetails(model);
            else if (model.SetupName == "GetPaymentDetails")
                return GetPaymentDetails(model);
            else if (model.SetupName == "GetSalaryInfo")
                return GetSalaryInfo(model);
            else if (model.SetupName == "GetMyInfoData")
                return GetEmployeeInfoData(model);
            else
                throw new CustomException("Not a valid Parameter Type: " + model.SetupName);
        }
    }
}
