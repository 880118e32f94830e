/*
 * Stores and reads a recruitment applicant's data in Oracle: a header record, then experience,
 * qualification and attachment rows, a submit flag, and several lookups for display. Each write
 * method builds OracleParameters from a model and puts its DB calls in a
 * TransactionHandler.TransactionBody lambda, which receives the command. Nothing runs until
 * ExecuteTransaction is called. The header insert computes a new CANDIDATE_ID. The child tables
 * and SubmitApplication are keyed by ORG_ID plus that CANDIDATE_ID, and each child row gets a
 * per-candidate number computed as max+1. The read methods return DataTables and join
 * GEN_PARAM_SETUPHD_T/GEN_PARAM_SETUP_DTL_T to turn stored abbreviations into descriptions.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using FenleRex.WelneLix.Models.JobOpening;
using FenleRex.WelneLix.Models.RecruitmentApplication;


namespace FenleRex.WelneLix.Services.RecruitmentApplication
{
    public class JobOpeningService
    {
        /// <summary>
        /// Inserts one APPLICANT_SCREENING_HEADER_T row and returns its new CANDIDATE_ID. The
        /// lambda assigns MaxId, a local it captures, and the method reads it after
        /// ExecuteTransaction. It starts at 0 and only the insert branch changes it.
        /// </summary>
        public int SaveApplicantInfo(ApplicationForm form)
        {
            int MaxId = 0;
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                // A duplicate is judged by org, job (APPLIED_FOR) and CNIC together, so the same
                // CNIC may apply to a different job in the same org. ApplicantExist runs its own
                // query, which is issued before the table lock below.
                if (!ApplicantExist(form.ORG_ID, form.APPLIED_FOR, form.CNIC))
                {
                    // The next candidate id is max(candidate_id)+1 for this org, and NVL makes an
                    // org with no applicants start at 1. The table lock, held until the
                    // transaction ends, keeps two saves from reading the same max.
                    DB.ExecuteDML("LOCK TABLE APPLICANT_SCREENING_HEADER_T IN EXCLUSIVE MODE", new OracleParameter[0], command);
                    var query = $"select {DBSyntax.NVL}(max(candidate_id),0) FROM APPLICANT_SCREENING_HEADER_T where org_id=:org_id";
                    var dt = DB.ExecuteQuery(query.ToString(), new[] { new OracleParameter("org_id", OracleDbType.Int32, form.ORG_ID, ParameterDirection.Input) }, command);
                    // A max() aggregate always returns exactly one row, so Rows[0][0] exists even
                    // for an empty org. Example: an org holding candidates 1 to 7 gives MaxId 7.
                    // The ++MaxId below makes it 8, which is the value inserted and the value
                    // returned.
                    MaxId = Convert.ToInt32(dt.Rows[0][0].ToString());

                    // Each parameter's name is used as its column name when
                    // GetInsertQueryFromParam builds the insert. So a column like LINKD_IN_ADDRESS
                    // follows the parameter name, not the model property name. Date strings are
                    // parsed as dd/MM/yyyy, so "05/03/1990" becomes 5 March 1990. CREATION_DATE
                    // takes the application server's clock, not the database's.
                    var parameters = new[]
                    {
                    new OracleParameter("ORG_ID",form.ORG_ID),
                    new OracleParameter("APPLIED_FOR",form.APPLIED_FOR),
                    new OracleParameter("CANDIDATE_ID",++MaxId),
                    new OracleParameter("TITLE",form.TITLE),
                    new OracleParameter("MARITAL_STATUS",form.MARITAL_STATUS),                
                    new OracleParameter("FIRSTNAME",form.FIRSTNAME),
                    new OracleParameter("MIDDLE_NAME",form.MIDDLE_NAME),
                    new OracleParameter("LAST_NAME",form.LAST_NAME),
                    new OracleParameter("COUNTRY",form.COUNTRY),
                    new OracleParameter("STATE_PROVINCE",form.STATE_PROVINCE),
                    new OracleParameter("CITY",form.CITY),
                    new OracleParameter("GENDER",form.GENDER),
                    new OracleParameter("CNIC",form.CNIC),
                    new OracleParameter("CNIC_ISSUE_DATE",form.CNIC_ISSUE_DATE.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("CNIC_EXPIRY_DATE",form.CNIC_EXPIRY_DATE.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("DOB",form.DOB.ToDateTime("dd/MM/yyyy")),
                    new OracleParameter("CANDIDATE_STATUS",form.CANDIDATE_STATUS),
                    new OracleParameter("LINKD_IN_ADDRESS",form.LINKED_IN_ADDRESS),
                    new OracleParameter("WHATSAPP",form.WHATSAPP),
                    new OracleParameter("SKYPE",form.SKYPE),

                    new OracleParameter("PERSNL_CELL",form.PERSNL_CELL),
                    new OracleParameter("NATIONALITY",form.NATIONALITY),
                    new OracleParameter("PERSNL_EMAIL",form.PERSNL_EMAIL),
                    new OracleParameter("CANDIDATE_SOURCE",form.CANDIDATE_SOURCE),
                    new OracleParameter("CURRENT_ADDRESS",form.CURRENT_ADDRESS),
                    new OracleParameter("PERMANENT_ADDRESS",form.PERMANENT_ADDRESS),
                    new OracleParameter("RELIGION",form.RELIGION),
                    new OracleParameter("BLOOD",form.BLOOD),
                    new OracleParameter("FATHER_NAME",form.FATHERNAME),
                    new OracleParameter("MOTHER_NAME",form.MOTHERNAME),
                    new OracleParameter("CURRENT_SALARY",form.CURRENT_SALARY),
                    new OracleParameter("DRIVING_LICENSE",form.DRIVING_LICENSE),
                    new OracleParameter("EXPECTED_SALARY",form.EXPECTED_SALARY),
                    new OracleParameter("REF_WORK_NAME",form.REF_WORK_NAME),
                    new OracleParameter("REF_WORK_TITLE",form.REF_WORK_TITLE),
                    new OracleParameter("REF_WORK_EMAIL",form.REF_WORK_EMAIL),
                    new OracleParameter("REF_WORK_NUMBER",form.REF_WORK_NUMBER),
                    new OracleParameter("REF_FAMILY_NAME",form.REF_FAMILY_NAME),
                    new OracleParameter("REF_FAMILY_TITLE",form.REF_FAMILY_TITLE),
                    new OracleParameter("REF_FAMILY_RELATIONSHIP",form.REF_FAMILY_RELATIONSHIP),
                    new OracleParameter("REF_FAMILY_EMAIL",form.REF_FAMILY_EMAIL),
                    new OracleParameter("REF_FAMILY_NUMBER",form.REF_FAMILY_NUMBER),
                    new OracleParameter("SERVICE_BOND",form.Service_Bond),
                    new OracleParameter("DISMISSED",form.Dismissed),
                    new OracleParameter("CRIMINAL_CONVICTION",form.Criminal_Conviction),
                    new OracleParameter("DISABILITY",form.disability),
                    new OracleParameter("DISABILITY_REASON",form.Disability_Reason),
                    new OracleParameter("ACCOUNT_TITLE",form.ACCOUNT_TITLE),
                    new OracleParameter("ACCOUNT_NUMBER",form.ACCOUNT_NUMBER),
                    new OracleParameter("IBAN",form.IBAN),
                    new OracleParameter("BANK_NAME",form.BANK_NAME),
                    new OracleParameter("BRANCH_NAME",form.BRANCH_NAME),
                    new OracleParameter("BRANCH_CODE",form.BRANCH_CODE),
                    new OracleParameter("CREATION_DATE",DateTime.Now),
                };
                    // The insert text is built from the table name and the parameter array. Adding
                    // a column therefore means adding a parameter whose name matches that column.
                    var strInsQuery = DB.GetInsertQueryFromParam("APPLICANT_SCREENING_HEADER_T", parameters);
                    DB.ExecuteDML(strInsQuery, parameters, command);
                }
                else
                {
                    // Thrown inside the transaction body, so the existence check and the insert
                    // happen within the same ExecuteTransaction call.
                    throw new CustomException("Already applied for this job.");
                }

            });
            // The lambda above runs only here, so MaxId keeps its value of 0 until this call
            // executes the body.
            tran.ExecuteTransaction(body);

            return MaxId;
        }

        /// <summary>
        /// Appends one experience row for a candidate. EXP_ID is max+1 within that org and
        /// candidate, so each candidate's experiences are numbered separately. For example, a
        /// candidate with EXP_IDs 1 and 2 gets 3, while another candidate's first row is 1.
        /// </summary>
        public void SaveApplicantExperience(EmpExperience expe)
        {
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                var query = $"select {DBSyntax.NVL}(max(EXP_ID),0) FROM APP_SCREENING_EXPERIENCE_T WHERE ORG_ID=:ORG_ID and CANDIDATE_ID=:CANDIDATE_ID";
                var MaxId = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), new[] {
                    new OracleParameter("ORG_ID", expe.ORG_ID),
                    new OracleParameter("CANDIDATE_ID", expe.CANDIDATE_ID)
                }).Rows[0][0].ToString());

                // The parameter names are the column names for GetInsertQueryFromParam.
                // EXP_START_DATE and EXP_END_DATE must be dd/MM/yyyy strings.
                var parameters = new[]
                {
                new OracleParameter("ORG_ID",expe.ORG_ID),
                new OracleParameter("EXP_ID",++MaxId),
                new OracleParameter("CANDIDATE_ID",expe.CANDIDATE_ID),
                new OracleParameter("EMPLOYER",expe.EMPLOYER),
                new OracleParameter("EMPLOYERCONTACT",expe.EMPLOYERCONTACT),
                new OracleParameter("EMPJOBTITLE",expe.EMPJOBTITLE),
                new OracleParameter("EXPERIENCE",expe.EXPERIENCE),
                new OracleParameter("EXP_START_DATE",expe.EXP_START_DATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("EXP_END_DATE",expe.EXP_END_DATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("EMP_COUNTRY",expe.EMP_COUNTRY),
                new OracleParameter("REASON_OF_LEAVING",expe.REASON_OF_LEAVING),
                new OracleParameter("JOB_DESCRIPTION",expe.JOB_DESCRIPTION),
                new OracleParameter("CURRENTLY_WORKING",expe.CURRENTLY_WORKING)
                };
                var strINsQuery = DB.GetInsertQueryFromParam("APP_SCREENING_EXPERIENCE_T", parameters);
                DB.ExecuteDML(strINsQuery, parameters, command);
            });
            tran.ExecuteTransaction(body);
        }
        /// <summary>
        /// Appends one qualification row. QUALIFICATION_ID is numbered per org and candidate using
        /// the same max+1 rule as experiences, and the max lookup runs on the transaction's
        /// command.
        /// </summary>
        public void SaveApplicantQualification(EmpQualification qual)
        {
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                var query = $"select {DBSyntax.NVL}(max(QUALIFICATION_ID),0) FROM APP_SCREENING_QUALIFICATION_T WHERE ORG_ID=:ORG_ID and CANDIDATE_ID=:CANDIDATE_ID";
                var MaxId = Convert.ToInt32(DB.ExecuteQuery(query.ToString(), new[] {
                    new OracleParameter("ORG_ID", qual.ORG_ID),
                    new OracleParameter("CANDIDATE_ID", qual.CANDIDATE_ID)
                }, command).Rows[0][0].ToString());

                // DEGREE and INSTITUTE hold setup abbreviations. When either is 'O',
                // GetQualificationDetail shows OTHER_DEGREE or OTHER_INSTITUTE instead, so the
                // free-text fields matter only in that case.
                var parameters = new[]
                {
                new OracleParameter("ORG_ID",qual.ORG_ID),
                new OracleParameter("QUALIFICATION_ID",++MaxId),
                new OracleParameter("CANDIDATE_ID",qual.CANDIDATE_ID),
                new OracleParameter("DEGREE",qual.DEGREE),
                new OracleParameter("INSTITUTE",qual.INSTITUTE),
                new OracleParameter("MAJORSUBJECTS",qual.MAJORSUBJECTS),
                new OracleParameter("GRADE",qual.GRADE),
                new OracleParameter("STARTDATE",qual.STARTDATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("COMPLETIONDATE",qual.COMPLETIONDATE.ToDateTime("dd/MM/yyyy")),
                new OracleParameter("OTHER_DEGREE",qual.OTHER_DEGREE),
                new OracleParameter("OTHER_INSTITUTE",qual.OTHER_INSTITUTE),
                };
                var strInsQuery = DB.GetInsertQueryFromParam("APP_SCREENING_QUALIFICATION_T", parameters);
                DB.ExecuteDML(strInsQuery, parameters, command);
            });
            tran.ExecuteTransaction(body);
        }

        /// <summary>
        /// Marks a candidate's header row as submitted. The first array becomes the SET list
        /// (IS_SUBMIT='Y', SUBMIT_DATE from the database's sysdate object), and the second becomes
        /// the WHERE equality on ORG_ID and CANDIDATE_ID.
        /// </summary>
        public void SubmitApplication(string ORG_ID, string CANDIDATE_ID)
        {
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                var parameters = new[]
                {
                    new OracleParameter("IS_SUBMIT","Y"),
                    new OracleParameter("SUBMIT_DATE",DBSyntax.GetSysdateObject())
                };
                var whereparameters = new[]
                {
                new OracleParameter("ORG_ID",ORG_ID),
                new OracleParameter("CANDIDATE_ID",CANDIDATE_ID)
                };
                DB.UpdateRecord("APPLICANT_SCREENING_HEADER_T", parameters, whereparameters, command);
            });
            tran.ExecuteTransaction(body);
        }

        /// <summary>
        /// Appends an attachment record with a per-candidate SERIAL_NO computed as max+1 (e.g. an
        /// existing max of 0 yields 1). The SQL is written out by hand because the model's
        /// FILE_PATH goes into a column named ATTACHMENT_LINK.
        /// </summary>
        public void SaveApplicantAttach(EmpAttachment attachment)
        {
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                var query = $"select {DBSyntax.NVL}(max(SERIAL_NO),0) FROM APPLICANT_ATTACHMENT_T WHERE ORG_ID=:ORG_ID and CANDIDATE_ID=:CANDIDATE_ID";
                var m = DB.ExecuteQuery(query.ToString(), new[] {
                    new OracleParameter("ORG_ID", attachment.ORG_ID),
                    new OracleParameter("CANDIDATE_ID", attachment.CANDIDATE_ID)
                }).Rows[0][0].ToString();
                var MaxId = Convert.ToInt32(m);
                var strInsQuery = "Insert into APPLICANT_ATTACHMENT_T(ORG_ID,SERIAL_NO,CANDIDATE_ID,ATTACHMENT_TYPE,ATTACHMENT_LINK)VALUES(:ORG_ID,:SERIAL_NO,:CANDIDATE_ID,:ATTACHMENT_TYPE,:ATTACHMENT_LINK)";
                var parameters = new[]
                {
                new OracleParameter("ORG_ID",attachment.ORG_ID),
                new OracleParameter("SERIAL_NO",++MaxId),
                new OracleParameter("CANDIDATE_ID",attachment.CANDIDATE_ID),
                new OracleParameter("ATTACHMENT_TYPE",attachment.ATTACHMENT_TYPE),
                new OracleParameter("ATTACHMENT_LINK",attachment.FILE_PATH)
                };

                DB.ExecuteDML(strInsQuery, parameters, command);
            });
            tran.ExecuteTransaction(body);
        }

        /// <summary>
        /// Returns a candidate's qualifications with codes resolved to text. A DEGREE of 'O' shows
        /// OTHER_DEGREE, for example 'O' with OTHER_DEGREE "Diploma" gives "Diploma". Any other
        /// code shows the matching 'Degree' setup description, and Institute works the same way.
        /// Left joins keep rows without a match, giving a null description. The Institute header is
        /// joined on a.APPLICATION_ID, so App_id scopes both lookups. Dates come back as text in
        /// DateFormats.DD_MM_YYYY.
        /// </summary>
        public DataTable GetQualificationDetail(string Org_id, string App_id, string candidateId)
        {
            var query = $@"select q.ORG_ID,q.CANDIDATE_ID,q.QUALIFICATION_ID,CASE Q.DEGREE WHEN 'O' THEN Q.OTHER_DEGREE ELSE b.description END as DEGREE,case q.Institute WHEN 'O' THEN Q.OTHER_Institute ELSE D.description END as Institute,q.MAJORSUBJECTS,q.GRADE,to_char(q.STARTDATE,'{DateFormats.DD_MM_YYYY}')STARTDATE,to_char(q.COMPLETIONDATE,'{DateFormats.DD_MM_YYYY}')COMPLETIONDATE from APP_SCREENING_QUALIFICATION_T q
                     left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = q.org_id   AND a.APPLICATION_ID = :App_id and a.SETUP_NAME = 'Degree'
                     left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = q.Degree
                     left outer join GEN_PARAM_SETUPHD_T C on c.ORG_ID = q.org_id   AND c.APPLICATION_ID = a.APPLICATION_ID and c.SETUP_NAME = 'Institute'
                     left outer join GEN_PARAM_SETUP_DTL_T D on D.ORG_ID = C.ORG_ID and C.SETUP_ID = D.SETUP_ID AND d.APPLICATION_ID = c.APPLICATION_ID and d.ABBREVIATION = q.INSTITUTE
                     where q.candidate_id = :candidateId and q.org_id = :Org_id";
            return DB.ExecuteQuery(query, new[] {
                new OracleParameter("App_id", App_id),
                new OracleParameter("candidateId", candidateId),
                new OracleParameter("Org_id", Org_id)
            });
        }

        /// <summary>
        /// Lists a candidate's attachments, resolving ATTACHMENT_TYPE to its 'Cand_Attach' setup
        /// description. The stored link is not selected, so callers get only keys and type.
        /// </summary>
        public DataTable GetApplicantAttachment(string org_id, string app_id, string candidate_id)
        {
            var query = $@"select ATT.SERIAL_NO,B.DESCRIPTION AS ATTACHMENT_TYPE,att.ORG_ID,att.CANDIDATE_ID,att.SERIAL_NO from APPLICANT_ATTACHMENT_T att
                left outer join GEN_PARAM_SETUPHD_T a on a.ORG_ID = att.org_id   AND a.APPLICATION_ID = :app_id and a.SETUP_NAME = 'Cand_Attach'
                left outer join GEN_PARAM_SETUP_DTL_T b on a.ORG_ID = b.ORG_ID and a.SETUP_ID = b.SETUP_ID AND a.APPLICATION_ID = b.APPLICATION_ID and b.ABBREVIATION = att.ATTACHMENT_TYPE
                WHERE att.ORG_ID=:org_id and CANDIDATE_ID=:candidate_id";
            return DB.ExecuteQuery(query, new[] {
                new OracleParameter("app_id", app_id),
                new OracleParameter("org_id", org_id),
                new OracleParameter("candidate_id", candidate_id)
            });
        }

        /// <summary>
        /// Returns every column of the candidate's experience rows, with dates left unformatted,
        /// unlike GetQualificationDetail.
        /// </summary>
        public DataTable GetExperienceDetail(string Org_id, string candidateId)
        {
            var query = $@"select * from APP_SCREENING_EXPERIENCE_T where candidate_id=:candidateId and ORG_ID=:Org_id";
            return DB.ExecuteQuery(query, new[] {
                new OracleParameter("candidateId", candidateId),
                new OracleParameter("Org_id", Org_id)
            });
        }

        /// <summary>
        /// Lists all of an org's job openings, newest JOB_OPENING_ID first, with status and
        /// department descriptions, city name and text dates. JOBID is 'JO-100' followed by the id,
        /// so id 5 becomes 'JO-1005'. The app id comes from
        /// ProjectGlobalValues.GlobalParameterAppId, not from the model.
        /// </summary>
        public DataTable GetApplicationStatus(JobOpeningModel model)
        {
            var query = $@"SELECT ct.COUNTRY_CODE,ct.STATE_CODE,ct.CITY_CODE,ct.CITY_NAME as CityName, to_char(a.TARGET_DATE,'{DateFormats.DD_MM_YYYY}') as TARGET_DATE,to_char(a.PUBLISH_DATE,'{DateFormats.DD_MM_YYYY}') as PUBLISH_DATE, a.*,'JO-100' || a.JOB_OPENING_ID AS JOBID,c.DESCRIPTION AS JOB_OPENING_DESC,gd.DESCRIPTION AS DEPARTMENT_NAME_DESC FROM REC_JOB_OPENING_T a ";
            query += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            query += "left join COUNTRY_CITY_T ct on ct.STATE_CODE=a.STATE_PROVINCE and ct.country_code=a.country and ct.CITY_CODE=a.city ";
            query += "left join GEN_PARAM_SETUP_DTL_T c ON a.JOB_OPENING_STATUS = c.ABBREVIATION ";
            query += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            // The b and gb headers are joined on org alone, so each joins to every setup header of
            // the org. The WHERE clause on SETUP_NAME then keeps only the 'Job Status' and
            // 'Departments' headers.
            query += "left join GEN_PARAM_SETUPHD_T gb on a.ORG_ID=gb.org_id left join GEN_PARAM_SETUP_DTL_T gd on a.DEPARTMENT_NAME=gd.ABBREVIATION and gb.org_id=gd.org_id and gb.application_id=gd.application_id and gb.setup_id=gd.setup_id ";

            query = query + "WHERE a.ORG_ID=:org_id and b.APPLICATION_ID=:app_id and b.SETUP_NAME='Job Status'  and gb.setup_name='Departments' ORDER BY a.JOB_OPENING_ID DESC ";
            return DB.ExecuteQuery(query, new[] { new OracleParameter("org_id", model.ORG_ID),
                new OracleParameter("app_id", ProjectGlobalValues.GlobalParameterAppId.ToString())
            });
        }
        
    /// <summary>
    /// Returns the one job opening matching org and JOB_OPENING_ID, with country, state and city
    /// names from left joins. The query runs through a transaction only to get a command. dt is
    /// captured by the lambda and starts as an empty DataTable.
    /// </summary>
    public DataTable GetJobDetail(JobOpeningModel model)
        {
            DataTable dt=new DataTable();
            TransactionHandler tran = new TransactionHandler();
            TransactionHandler.TransactionBody body = new TransactionHandler.TransactionBody((command) =>
            {
                string query = "select c.COUNTRY_DESC,s.STATE_NAME,cc.CITY_NAME,a.* from " +
                    " REC_JOB_OPENING_T a" +
                    " left join COUNTRY c on a.COUNTRY=c.COUNTRY_CODE " +
                    " left join COUNTRY_STATE_T s on a.STATE_PROVINCE=s.STATE_CODE" +
                    " AND a.COUNTRY=s.COUNTRY_CODE" +
                    " LEFT JOIN COUNTRY_CITY_T cc ON a.COUNTRY=cc.COUNTRY_CODE" +
                    " AND a.STATE_PROVINCE=cc.STATE_CODE" +
                    " AND a.CITY=cc.CITY_CODE " +
                    " where a.ORG_ID=:ORG_ID AND a.JOB_OPENING_ID=:JOB_OPENING_ID";
                List<OracleParameter> param = new List<OracleParameter>();
                param.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                param.Add(new OracleParameter("JOB_OPENING_ID", model.JOB_OPENING_ID));
                dt = DB.ExecuteQuery(query.ToString(), param.ToArray(), command);
            });
            tran.ExecuteTransaction(body);
            return dt;
        }

        /// <summary>
        /// Counts header rows with the same org, job and CNIC, and any count of 1 or more means the
        /// applicant exists.
        /// </summary>
        public bool ApplicantExist(string org_id, int applied_for, string cnic)
        {
            var query = "select count(*) from APPLICANT_SCREENING_HEADER_T where org_id=:org_id and  applied_for=:applied_for and cnic=:cnic";
            var dt = DB.ExecuteQuery(query, new[] {
                new OracleParameter("org_id", org_id),
                new OracleParameter("applied_for", applied_for),
                new OracleParameter("cnic", cnic)
            });
            int count = Convert.ToInt32(dt.Rows[0][0].ToString());
            if (count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// T selects the table: exactly "Attachment", "Qualification" or "Experience", compared
        /// case-sensitively. SERIAL_NO is bound to that table's row key, which is SERIAL_NO,
        /// QUALIFICATION_ID or EXP_ID respectively. The delete runs outside any TransactionHandler.
        /// </summary>
        public void DeleteObj(string ORG_ID, string CANDIDATE_ID, string SERIAL_NO, string T)
        {
            var query = "";
            if (T == "Attachment")
            {
                query = "delete from APPLICANT_ATTACHMENT_T where ORG_ID=:ORG_ID AND CANDIDATE_ID=:CANDIDATE_ID AND SERIAL_NO=:SERIAL_NO";
            }
            else if (T == "Qualification")
            {
                query = "delete from APP_SCREENING_QUALIFICATION_T where ORG_ID=:ORG_ID AND CANDIDATE_ID=:CANDIDATE_ID AND QUALIFICATION_ID=:SERIAL_NO";
            }
            else if (T == "Experience")
            {
                query = "delete from APP_SCREENING_EXPERIENCE_T where ORG_ID=:ORG_ID AND CANDIDATE_ID=:CANDIDATE_ID AND EXP_ID=:SERIAL_NO";
            }

            DB.ExecuteDML(query, new[] {
                new OracleParameter("ORG_ID", ORG_ID),
                new OracleParameter("CANDIDATE_ID", CANDIDATE_ID),
                new OracleParameter("SERIAL_NO", SERIAL_NO)
            });
        }
    }
}
