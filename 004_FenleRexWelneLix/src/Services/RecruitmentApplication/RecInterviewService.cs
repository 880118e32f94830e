/*
 * Read-only Oracle queries for interview screens: an interview grid, a candidate's job department,
 * and job postings. A CANDIDATE row links to its applicant header through APP_CANDIDATE_ID, and
 * the header's APPLIED_FOR links to REC_JOB_OPENING_T.
 */
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.CalvoVio;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.RecruitmentApplication;


namespace FenleRex.WelneLix.Services.RecruitmentApplication
{
    public class RecInterviewService
    {
        /// <summary>
        /// REC_INTERVIEW_T stores the job opening id in POSTING_TITLE and the candidate id in
        /// CANDIDATE_NAME, so the joins turn these into a posting title and a full name. Oracle's
        /// || treats null as empty, so a missing middle name leaves two spaces.
        /// </summary>
        public DataTable GetCustomGridData(RecInterviewModel model)
        {
            var query = "SELECT d.POSTING_TITLE as JobName,f.firstname || ' ' || f.middle_name|| ' ' || f.last_name as CandidateName,to_char(a.INTRVIEW_DATE,'" + DateFormats.DD_MM_YYYY + "') as INTRVIEW_DATE,a.* FROM REC_INTERVIEW_T a ";
            query += "left join REC_JOB_OPENING_T d on a.POSTING_TITLE=d.JOB_OPENING_ID ";
            query += "left join CANDIDATE f on a.CANDIDATE_NAME=f.CANDIDATE_ID ";
            query = query + "WHERE a.ORG_ID=:ORG_ID ";
            return DB.ExecuteQuery(query, new[] { new OracleParameter("ORG_ID", model.ORG_ID) });
        }
        /// <summary>
        /// Finds the department name for the job a candidate applied for. The job's DEPARTMENT_NAME
        /// holds an ORGANIZATIONID that is looked up in Organizations.
        /// </summary>
        public DataTable GetJobDepartment(RecInterviewModel model)
        {
            var query = " select ORGANIZATIONID,ORGANIZATIONNAME Department from CANDIDATE tk ";
            query += " inner join APPLICANT_SCREENING_HEADER_T ash on ash.CANDIDATE_ID=tk.APP_CANDIDATE_ID and ash.ORG_ID=tk.ORG_ID ";
            query += " LEFT JOIN REC_JOB_OPENING_T jb ON ash.ORG_ID=jb.ORG_ID AND ash.APPLIED_FOR=jb.JOB_OPENING_ID ";
            query += " LEFT JOIN Organizations Org ON jb.ORG_ID=org.ORG_ID AND jb.DEPARTMENT_NAME=org.ORGANIZATIONID ";
            query = query + "WHERE tk.ORG_ID=:ORG_ID and jb.JOB_OPENING_ID=:JOB_ID AND tk.CANDIDATE_ID=:CANDIDATE_ID ";
            return DB.ExecuteQuery(query, new[] {
                new OracleParameter("ORG_ID", model.ORG_ID),
                new OracleParameter("JOB_ID", model.JobID),
                new OracleParameter("CANDIDATE_ID", model.CandidateID)
            });
        }
        /// <summary>
        /// A non-null CandidateID returns only the jobs that candidate applied for. A null
        /// CandidateID returns all of the org's openings whose status is not 'C'. Because SQL's !=
        /// never matches null, openings with a null status are left out too.
        /// </summary>
        public DataTable GetJobPosting(RecInterviewModel model)
        {
            var query = "";
            OracleParameter[] parameters;
            if (model.CandidateID != null)
            {
                query += " select Jb.JOB_OPENING_ID AS JOBID,jb.POSTING_TITLE from CANDIDATE tk ";
                query += " inner join APPLICANT_SCREENING_HEADER_T ash on ash.CANDIDATE_ID=tk.APP_CANDIDATE_ID and ash.ORG_ID=tk.ORG_ID ";
                query += " LEFT JOIN REC_JOB_OPENING_T jb ON ash.ORG_ID=jb.ORG_ID AND ash.APPLIED_FOR=jb.JOB_OPENING_ID ";
                query = query + "where tk.ORG_ID=:ORG_ID AND tk.CANDIDATE_ID=:CANDIDATE_ID ";
                parameters = new[] {
                    new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("CANDIDATE_ID", model.CandidateID)
                };
            }
            else
            {
                query += "select  a.POSTING_TITLE as PJOBS, a.JOB_OPENING_ID AS JOBID,a.* from REC_JOB_OPENING_T a ";
                query = query + "where a.ORG_ID=:ORG_ID and a.JOB_OPENING_STATUS!='C' ";
                parameters = new[] { new OracleParameter("ORG_ID", model.ORG_ID) };
            }

            return DB.ExecuteQuery(query, parameters);
        }
    }
}
