/*
 * Builds raw SQL queries for recruitment lookups, filtered by the caller's organisation.
 */
using System;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.DTO;

namespace FenleRex.WelneLix.Services.CommonParamsRec
{
    public class CommonParamsRecruitmentService
    {
        public DataTable GetJobPosting(BaseDTO model)
        {
            // JOBID glues 'JO-100' in front of the id, so id 7 becomes 'JO-1007'. Openings with
            // status 'C' are excluded.
            var prompt = "select  a.POSTING_TITLE as PJOBS,'JO-100' || a.JOB_OPENING_ID AS JOBID,a.* from REC_JOB_OPENING_T a ";
            prompt += "where a.ORG_ID='" + model.OrgId.ToString() + "' and a.JOB_OPENING_STATUS!='C' ";
            return DB.ExecuteQuery(prompt);
        }

        public DataTable GetCandidate(BaseDTO model)
        {
            // With ExtraAttribute set, only candidates whose screening header APPLIED_FOR equals
            // it are returned, with single quotes doubled so the value stays one literal.
            // Otherwise every candidate of the org is returned. fullname looks like 'CA-1005 first
            // middle last'.
            if (!string.IsNullOrEmpty(model.ExtraAttribute))
            {
                var prompt = "select tk.*,'CA-100' || tk.CANDIDATE_ID ||' '||tk.firstname|| ' ' || tk.middle_name || ' ' || tk.last_name as fullname from CANDIDATE tk inner join APPLICANT_SCREENING_HEADER_T ash on ash.CANDIDATE_ID=tk.APP_CANDIDATE_ID and ash.ORG_ID=tk.ORG_ID  where ash.ORG_ID=" + model.OrgId.ToString() + " and ash.APPLIED_FOR='" + model.ExtraAttribute.Replace("'", "''") + "' ";
                return DB.ExecuteQuery(prompt);
            }
            else
            {
                var prompt = "select tk.*,'CA-100' || tk.CANDIDATE_ID ||' '||tk.firstname|| ' ' || tk.middle_name || ' ' || tk.last_name as fullname from CANDIDATE tk where ORG_ID=" + model.OrgId.ToString();
                return DB.ExecuteQuery(prompt);
            }
        }
    }
}
