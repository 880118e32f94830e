/*
 * Runs the recruitment module's Oracle queries and writes for assessments, interviews and job
 * openings, and returns each read as a DataTable through DB.ExecuteQuery. Several reads join the
 * generic parameter setup header and detail tables to turn stored abbreviations into descriptions,
 * matched by setup name. The two save methods put their statements inside a TransactionHandler
 * body and pass it the supplied command. Interviewer feedback is stored as one header row plus
 * answer rows that share five keys. Submitted headers with SUBMIT_TAG 'Y' are what the
 * completed-interview, submitted-assessment and dashboard queries filter on.
 */
using System.Collections.Generic;

using System.Data;
using System.Linq;

using System.Text;

using System.Web;

using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Models.RecruitmentApplication;
using FenleRex.WelneLix.CalvoVio;

namespace FenleRex.WelneLix.Services.RecruitmentApplication
{
    public class AssessmentService
    {
        /// <summary>
        /// Lists an assessment's attachments with a readable type, found by matching
        /// ATTACHMENT_TYPE to a detail ABBREVIATION under the 'ASSESSMENT ATTACHMENT' setup.
        /// Because the WHERE clause tests b.APPLICATION_ID and b.SETUP_NAME, only rows whose org
        /// has that setup header come back, even though b is a left join.
        /// </summary>
        public DataTable GetAttachmentType(AssessmentModel model)
        {
            string hQlQuery = "SELECT a.*,c.DESCRIPTION AS ATTACHMENT_TYPE_DESCRIPTION FROM REC_ASSESSMENT_ATTACH_T a ";
            hQlQuery += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            hQlQuery += "left join GEN_PARAM_SETUP_DTL_T c ON a.ATTACHMENT_TYPE = c.ABBREVIATION ";
            hQlQuery += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            // The application id is written into the SQL text as a quoted literal, while ORG_ID
            // and ASSESSMENT_ID are bound as parameters.
            hQlQuery += "WHERE a.ORG_ID=:ORG_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId + "' and b.SETUP_NAME='ASSESSMENT ATTACHMENT' ";
            hQlQuery += " and ASSESSMENT_ID=:ASSESSMENT_ID ";
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
            };
            return DB.ExecuteQuery(hQlQuery, arrPara);
        }

        /// <summary>
        /// Returns each job opening's title with its target and publish dates as DD-MON-YYYY text,
        /// newest opening id first.
        /// </summary>
        public DataTable GetJobTimeToFill(string ORG_ID)
        {
            var dbCmd = new StringBuilder("select POSTING_TITLE,TO_CHAR(TARGET_DATE,'DD-MON-YYYY')AS TARGET_DATE,TO_CHAR(PUBLISH_DATE,'DD-MON-YYYY') AS PUBLISH_DATE from REC_JOB_OPENING_T");
            dbCmd.Append(" WHERE ORG_ID=:ORG_ID ORDER BY JOB_OPENING_ID DESC");

            OracleParameter[] arrPara =
             {
                   new OracleParameter("ORG_ID", ORG_ID),

             };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }
        /// <summary>
        /// Lists interviews dated from now on, with candidate, posting and department names. The
        /// department comes from matching the opening's DEPARTMENT_NAME to ORGANIZATIONID, with
        /// both sides compared as text.
        /// </summary>
        public DataTable GetUpcomingInterviews(string ORG_ID)
        {
            // Oracle treats a null in || as empty, so a candidate with no middle name shows two
            // spaces between first and last name.
            var dbCmd = new StringBuilder("SELECT A.INTERVIEW_NAME,C.FIRSTNAME||' '||C.MIDDLE_NAME||' '||C.LAST_NAME AS CANDIDATE_NAME,B.POSTING_TITLE,O.ORGANIZATIONNAME, TO_CHAR(A.INTRVIEW_DATE,'DD-MON-YYYY')AS INTERVIEW_DATE,A.TIME_FROM");
            dbCmd.Append(" FROM REC_INTERVIEW_T A LEFT JOIN REC_JOB_OPENING_T B ON (A.ORG_ID=B.ORG_ID AND B.JOB_OPENING_ID=A.POSTING_TITLE)");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND A.CANDIDATE_NAME=C.CANDIDATE_ID)");
            dbCmd.Append(" LEFT JOIN Organizations O ON (A.ORG_ID=O.ORG_ID  AND TO_CHAR(B.DEPARTMENT_NAME)=TO_CHAR(O.ORGANIZATIONID)) ");
            // INTRVIEW_DATE is compared with SYSDATE, time included, so an interview stored at
            // today's midnight is already left out by midday.
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID AND A.INTRVIEW_DATE>=SYSDATE ORDER BY INTERVIEW_ID DESC");

            OracleParameter[] arrPara =
             {
                   new OracleParameter("ORG_ID", ORG_ID),

             };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }
        /// <summary>
        /// Lists interviews that have no admin decision yet, with the job's target date and the
        /// days left until it.
        /// </summary>
        public DataTable GetTimeToHire(string OrgId)
        {
            var dbCmd = new StringBuilder("SELECT A.INTERVIEW_NAME,C.FIRSTNAME||' '||C.MIDDLE_NAME||' '||C.LAST_NAME AS CANDIDATE_NAME,B.POSTING_TITLE,");
            // pendingDays subtracts the current date and time from the truncated target date, so
            // it is fractional. For example, a target of the 10th read at noon on the 8th gives
            // 1.5, and a passed target gives a negative value.
            dbCmd.Append(" TO_CHAR(A.INTRVIEW_DATE,'DD-MON-YYYY')AS INTERVIEW_DATE,TO_CHAR(B.TARGET_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"')AS TARGET_DATE,A.TIME_FROM,(trunc(b.target_date)-sysdate)as pendingDays FROM REC_INTERVIEW_T A ");
            dbCmd.Append(" LEFT JOIN REC_JOB_OPENING_T B ON (A.ORG_ID=B.ORG_ID AND B.JOB_OPENING_ID=A.POSTING_TITLE) ");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND A.CANDIDATE_NAME=C.CANDIDATE_ID) ");
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID AND a.ADMIN_DECISION is null ORDER BY INTERVIEW_ID DESC");

            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", OrgId),

            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }
        /// <summary>
        /// Gives one row per job opening with its age in days since publishing, a count of its
        /// interviews whose ADMIN_DECISION is 'H', and a delay figure.
        /// </summary>
        public DataTable GetOfferRateAndJobAge(string ORG_ID)
        {
            var dbCmd = new StringBuilder("SELECT A.POSTING_TITLE,A.JOB_OPENING_ID,A.NO_OF_APPLICATION,TO_CHAR(PUBLISH_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"')PUBLISH_DATE,TO_CHAR(TARGET_DATE,'"+DateFormats.DD_MON_YYYY_DASH+"')TARGET_DATE,(TRUNC(SYSDATE)-TRUNC(A.PUBLISH_DATE)) AS AGE ,COUNT(B.POSTING_TITLE) AS OFFER_COUNT");
            // Delay is 0 when the target date is still ahead. It is also 0 when the target has
            // passed and the 'H' count equals NO_OF_APPLICATION. Otherwise it is the whole days
            // since the target. For example, a target 5 days ago with 2 'H' rows against 3
            // applications gives 5.
            dbCmd.Append(" ,case when (a.TARGET_DATE<sysdate and COUNT(B.POSTING_TITLE)=a.no_of_application) then 0 when  a.TARGET_DATE>sysdate then 0  else (TRUNC(SYSDATE)-TRUNC(A.TARGET_DATE)) end as delay");
            dbCmd.Append(" FROM REC_JOB_OPENING_T A");
            dbCmd.Append(" LEFT JOIN REC_INTERVIEW_T B ON(A.ORG_ID=B.ORG_ID AND A.JOB_OPENING_ID=B.POSTING_TITLE AND B.ADMIN_DECISION='H')");
            // The left join keeps openings with no 'H' interviews, and COUNT of a column from B
            // then gives 0 for them. Grouping on every selected opening column yields one row per
            // opening.
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID GROUP BY(A.POSTING_TITLE,A.JOB_OPENING_ID,A.NO_OF_APPLICATION,A.PUBLISH_DATE,A.TARGET_DATE) ORDER BY A.JOB_OPENING_ID DESC");
            
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", ORG_ID),

            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }
        /// <summary>
        /// Lists interviews that have a submitted assessment header, with the decision shown as its
        /// description under the 'RECRUITEMENT DECISION' setup of the given application.
        /// </summary>
        public DataTable GetCompletedInterviews(string ORG_ID,string APPLICATION_ID)
        {
            // The label is 'C-100' followed by the id, so candidate 7 shows as C-1007. DISTINCT
            // merges the copies that appear when several headers exist for one interview.
            var dbCmd = new StringBuilder(" SELECT DISTINCT B.POSTING_TITLE,A.INTERVIEW_NAME,'C-100'||C.CANDIDATE_ID||' '||C.FIRSTNAME||' '||C.MIDDLE_NAME||' '||C.LAST_NAME AS CANDIDATE_NAME,");
            dbCmd.Append(" TO_CHAR(A.INTRVIEW_DATE,'DD-MON-YYYY')AS INTERVIEW_DATE,A.DEPARTMENT,o.organizationname,A.TIME_FROM,P.DESCRIPTION AS STATUS");
            dbCmd.Append(" FROM REC_INTERVIEW_T A ");
            dbCmd.Append(" LEFT JOIN REC_JOB_OPENING_T B ON (A.ORG_ID=B.ORG_ID AND B.JOB_OPENING_ID=A.POSTING_TITLE)");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND A.CANDIDATE_NAME=C.CANDIDATE_ID)");
            dbCmd.Append(" LEFT JOIN Organizations O ON (A.ORG_ID=O.ORG_ID  AND TO_CHAR(B.DEPARTMENT_NAME)=TO_CHAR(O.ORGANIZATIONID)) ");
            dbCmd.Append(" LEFT JOIN REC_CAND_ASSESSMENT_HEADER_T H ON (A.ORG_ID=H.ORG_ID AND A.CANDIDATE_NAME=H.CANDIDATE_ID AND A.INTERVIEW_ID=H.INTERVIEW_ID)");
            dbCmd.Append("  LEFT JOIN GEN_PARAM_SETUPHD_T G ON (A.ORG_ID=G.ORG_ID AND G.APPLICATION_ID=:APPLICATION_ID AND G.SETUP_NAME='RECRUITEMENT DECISION')");
            dbCmd.Append("  LEFT JOIN GEN_PARAM_SETUP_DTL_T P ON (G.ORG_ID=P.ORG_ID AND G.APPLICATION_ID=P.APPLICATION_ID AND G.SETUP_ID=P.SETUP_ID AND P.ABBREVIATION=A.ADMIN_DECISION)");
            // Filtering on H.SUBMIT_TAG turns the header left join into a required match, so
            // interviews with no submitted header drop out.
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID AND H.SUBMIT_TAG='Y'");

            OracleParameter[] arrPara =
            {
                   new OracleParameter("APPLICATION_ID", APPLICATION_ID),
                   new OracleParameter("ORG_ID", ORG_ID),

            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }

        /// <summary>
        /// Builds one row per job opening with five counts taken by correlated subqueries.
        /// Screening rows count only when IS_VALID is null, and the offer, hired and rejected
        /// counts filter ADMIN_DECISION on 'O', 'H' and 'R'.
        /// </summary>
        public DataTable GetRecruitementDashboardHeader(string ORG_ID)
        {
            var dbCmd = new StringBuilder("select a.job_opening_id, a.posting_title,(select count(candidate_id) from APPLICANT_SCREENING_HEADER_T where ORG_ID=:ORG_ID AND APPLIED_FOR=A.JOB_OPENING_ID");
            dbCmd.Append(" AND IS_VALID IS NULL) AS SCREENING_COUNT, (SELECT COUNT(C.CANDIDATE_NAME) FROM REC_INTERVIEW_T C WHERE A.ORG_ID=C.ORG_ID AND A.job_opening_id=C.POSTING_TITLE) AS INTERVIEW_COUNT,");
            dbCmd.Append(" (SELECT COUNT(CANDIDATE_NAME) FROM REC_INTERVIEW_T  WHERE A.ORG_ID=ORG_ID AND A.job_opening_id=POSTING_TITLE AND ADMIN_DECISION='O') AS OFFER_COUNT, ");
            dbCmd.Append(" (SELECT COUNT(CANDIDATE_NAME) FROM REC_INTERVIEW_T  WHERE A.ORG_ID=ORG_ID AND A.job_opening_id=POSTING_TITLE AND ADMIN_DECISION='H') AS HIRED_COUNT,");
            dbCmd.Append(" (SELECT COUNT(CANDIDATE_NAME) FROM REC_INTERVIEW_T  WHERE A.ORG_ID=ORG_ID AND A.job_opening_id=POSTING_TITLE AND ADMIN_DECISION='R') AS REJECTED_COUNT");
            // :ORG_ID appears both here and in the screening subquery, and a single parameter
            // supplies it.
            dbCmd.Append(" from REC_JOB_OPENING_T a   where a.org_id=:ORG_ID");
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", ORG_ID),

            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }

        /// <summary>
        /// Writes the admin decision onto one interview, keyed by org and interview id. The update
        /// runs on the command that the handler passes into the body.
        /// </summary>
        public void SaveAdminDecision(AssessmentModel model)
        {
          
            var zth = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = (command) =>
            {
                var dbCmd = new StringBuilder();
                

                dbCmd = new StringBuilder("UPDATE REC_INTERVIEW_T SET ADMIN_DECISION=:ADMIN_DECISION WHERE ORG_ID=:ORG_ID AND INTERVIEW_ID=:INTERVIEW_ID");
                OracleParameter[] arrPara =
                {
                   new OracleParameter("ADMIN_DECISION", model.ADMIN_DECISION),
                   new OracleParameter("ORG_ID", model.ORG_ID),
                    new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID),

                 };
                DB.ExecuteDML(dbCmd.ToString(), arrPara, command);
               
           

            };
            zth.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Replaces one interviewer's feedback for one candidate, assessment and interview. It
        /// deletes the existing header and answer rows for those five keys, inserts the new
        /// answers, then inserts a fresh header. All statements use the same handler-supplied
        /// command. Because of the delete-then-insert order, saving again overwrites instead of
        /// adding rows.
        /// </summary>
        public void SaveFeedbackQuestionAnswer(AssessmentModel model)
        {
            var zth = new TransactionHandler();
            TransactionHandler.TransactionBody transBody = (command) =>
            {
                var dbCmd = new StringBuilder();

                dbCmd = new StringBuilder("delete from REC_CAND_ASSESSMENT_HEADER_T where ORG_ID=:ORG_ID");
                dbCmd.Append(" AND CANDIDATE_ID=:CANDIDATE_ID and ASSESSMENT_ID=:ASSESSMENT_ID");
                dbCmd.Append(" AND INTERVIEWER_ID=:INTERVIEWER_ID AND INTERVIEW_ID=:INTERVIEW_ID");
                OracleParameter[] headerDeletePara =
                {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                   new OracleParameter("INTERVIEWER_ID", model.INTERVIEWR_ID),
                   new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID)
                };
                DB.ExecuteDML(dbCmd.ToString(), headerDeletePara, command);

                dbCmd = new StringBuilder("delete from REC_CANDIDATE_ASSESSMENT_ANS_T where ORG_ID=:ORG_ID");
                dbCmd.Append(" AND CANDIDATE_ID=:CANDIDATE_ID and ASSESSMENT_ID=:ASSESSMENT_ID");
                dbCmd.Append(" AND INTERVIEWER_ID=:INTERVIEWER_ID AND INTERVIEW_ID=:INTERVIEW_ID");
                OracleParameter[] answerDeletePara =
                {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                   new OracleParameter("INTERVIEWER_ID", model.INTERVIEWR_ID),
                   new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID)
                };
                DB.ExecuteDML(dbCmd.ToString(), answerDeletePara, command);

                // An answer is skipped when it is an empty string or the literal text []. A null
                // answer passes both checks and is inserted.
                foreach (var item in model.QuestionList)
                {
                    if (item.ANSWER != "" && item.ANSWER != "[]")
                    {
                        dbCmd = new StringBuilder(@"INSERT INTO REC_CANDIDATE_ASSESSMENT_ANS_T (ORG_ID,INTERVIEW_ID,CANDIDATE_ID,ASSESSMENT_ID,INTERVIEWER_ID,ASS_QUEST_ID,ANSWER,CREATED_BY,CREATION_DATE)");
                        dbCmd.Append(@" VALUES(:ORG_ID,:INTERVIEW_ID,:CANDIDATE_ID,:ASSESSMENT_ID,:INTERVIEWER_ID,:ASS_QUEST_ID,:ANSWER,:CREATED_BY,SYSDATE)");
                        OracleParameter[] arrPara =
                        {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID),
                   new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                   new OracleParameter("INTERVIEWER_ID", model.INTERVIEWR_ID),
                   new OracleParameter("ASS_QUEST_ID", item.QUESTION_ID),
                   new OracleParameter("ANSWER", item.ANSWER),
                   new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name)
                    };

                        DB.ExecuteDML(dbCmd.ToString(), arrPara.ToArray(), command);
                    }


                }

                // SUBMIT_TAG takes model.SUBMIT as given. Only 'Y' makes the header count in the
                // queries that filter on submitted feedback.
                dbCmd = new StringBuilder(@"INSERT INTO REC_CAND_ASSESSMENT_HEADER_T (ORG_ID,INTERVIEW_ID,CANDIDATE_ID,ASSESSMENT_ID,INTERVIEWER_ID,EXTRA_COMMENTS,SUBMIT_TAG,CREATED_BY,CREATION_DATE)");
                dbCmd.Append(@" VALUES (:ORG_ID,:INTERVIEW_ID,:CANDIDATE_ID,:ASSESSMENT_ID,:INTERVIEWER_ID,:EXTRA_COMMENTS,:SUBMIT_TAG,:CREATED_BY,SYSDATE)");
                OracleParameter[] headerPara =
                {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID),
                   new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                   new OracleParameter("INTERVIEWER_ID", model.INTERVIEWR_ID),
                   new OracleParameter("EXTRA_COMMENTS", model.EXTRA_COMMENTS),
                   new OracleParameter("SUBMIT_TAG", model.SUBMIT),
                   new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name)
                };
               
                DB.ExecuteDML(dbCmd.ToString(), headerPara, command);
                
               

            };
            zth.ExecuteTransaction(transBody);
        }
        /// <summary>
        /// Lists the interviewer's assignments flagged FILL_ASSESSMENT_TAG='Y', with the interview
        /// and candidate labels. Its header columns are filled only where feedback was saved, so
        /// pending items come back with null EXTRA_COMMENTS and SUBMIT_TAG.
        /// </summary>
        public DataTable GetCandidateAssessment(AssessmentModel model)
        {
            // The interview label is the reference number and name joined by a space, and the
            // candidate label starts with 'CA-100' before the id. A.* is selected after the named
            // columns, so ASSESSMENT_ID appears twice.
            StringBuilder dbCmd = new StringBuilder("select D.EXTRA_COMMENTS,D.SUBMIT_TAG,b.INTERVIEW_REFERENCE_NO||' '|| B.INTERVIEW_NAME as INTERVIEW_NAME,C.CANDIDATE_ID,'CA-100' || C.CANDIDATE_ID ||' '|| C.FIRSTNAME||' '||C.MIDDLE_NAME || ' '||C.LAST_NAME AS CANDIDATE_NAME,A.ASSESSMENT_ID ,A.* ");
            dbCmd.Append(" from REC_INTERVIEWER_T A");
            dbCmd.Append(" LEFT JOIN REC_INTERVIEW_T B ON (A.ORG_ID=B.ORG_ID AND A.INTERVIEW_ID=B.INTERVIEW_ID)");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND B.CANDIDATE_NAME=C.CANDIDATE_ID)");
            // D is also matched on INTERVIEW_ID, so a candidate with the same assessment and
            // interviewer in two interviews gets only each interview's own header.
            dbCmd.Append(" LEFT JOIN REC_CAND_ASSESSMENT_HEADER_T D ON (A.ORG_ID=D.ORG_ID AND  A.ASSESSMENT_ID=D.ASSESSMENT_ID AND C.CANDIDATE_ID=D.CANDIDATE_ID AND D.INTERVIEWER_ID=A.INTERVIEWER AND D.INTERVIEW_ID=A.INTERVIEW_ID)");
            dbCmd.Append(" WHERE A.INTERVIEWER=:INTERVIEWER and a.ORG_ID=:ORG_ID AND A.FILL_ASSESSMENT_TAG='Y'");
            OracleParameter[] arrPara =
            {
                   new OracleParameter("INTERVIEWER", model.INTERVIEWR_ID),
                   new OracleParameter("ORG_ID", model.ORG_ID),
            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }

        /// <summary>
        /// Returns submitted assessments for the org, with the interviewer's employee number and
        /// name and the assessment name. The candidate, interview and posting filters are optional.
        /// </summary>
        public DataTable GetSubmittedCandidateAssessment(AssessmentModel model)
        {
            StringBuilder dbCmd = new StringBuilder("select  E.EMPLOYEENUMBER||' '||E.FIRSTNAME||' '||E.MIDDLENAME ||' '||E.LASTNAME AS INTERVIEWER_NAME,ass.ASSESSMENT_NAME,D.EXTRA_COMMENTS,D.SUBMIT_TAG,B.INTERVIEW_REFERENCE_NO||' '|| B.INTERVIEW_NAME AS INTERVIEW_NAME,C.CANDIDATE_ID,'CA-100' || C.CANDIDATE_ID ||' '||C.FIRSTNAME||' '||C.MIDDLE_NAME || ' '||C.LAST_NAME AS CANDIDATE_NAME,A.ASSESSMENT_ID,A.* ");
            dbCmd.Append(" from REC_INTERVIEWER_T A");
            dbCmd.Append(" LEFT JOIN REC_INTERVIEW_T B ON (A.ORG_ID=B.ORG_ID AND A.INTERVIEW_ID=B.INTERVIEW_ID)");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND B.CANDIDATE_NAME=C.CANDIDATE_ID)");
            dbCmd.Append(" LEFT JOIN REC_CAND_ASSESSMENT_HEADER_T D ON (A.ORG_ID=D.ORG_ID AND A.ASSESSMENT_ID=D.ASSESSMENT_ID AND C.CANDIDATE_ID=D.CANDIDATE_ID AND D.INTERVIEWER_ID=A.INTERVIEWER AND D.INTERVIEW_ID=B.INTERVIEW_ID)");
            dbCmd.Append(" LEFT JOIN EMPLOYEE E ON (E.ORG_ID=A.ORG_ID AND A.INTERVIEWER=E.EMPLOYEEID)");
            dbCmd.Append(" left join REC_ASSESSMENT_T ass on (ass.org_id=a.org_id and a.assessment_id=ass.assessment_id)");
            // d.submit_tag='Y' in WHERE makes the header join required, so unsaved or unsubmitted
            // assignments are excluded.
            dbCmd.Append(" WHERE a.ORG_ID=:ORG_ID AND A.FILL_ASSESSMENT_TAG='Y' and d.submit_tag='Y'");
            var arrPara = new List<OracleParameter> { new OracleParameter("ORG_ID", model.ORG_ID) };
            // Each filter adds its clause and its parameter together, and only when the value is
            // neither null nor empty. The parameter list therefore grows in the same order as the
            // placeholders in the text.
            if (!string.IsNullOrEmpty(model.CANDIDATE_ID)) { dbCmd.Append(" AND B.CANDIDATE_NAME=:CANDIDATE_ID"); arrPara.Add(new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID)); }
            if (!string.IsNullOrEmpty(model.INTERVIEW_ID)) { dbCmd.Append(" AND B.INTERVIEW_ID=:INTERVIEW_ID"); arrPara.Add(new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID)); }
            if (!string.IsNullOrEmpty(model.POSTING_TITLE)) { dbCmd.Append(" and b.posting_title=:POSTING_TITLE"); arrPara.Add(new OracleParameter("POSTING_TITLE", model.POSTING_TITLE)); }
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara.ToArray());
        }

        /// <summary>
        /// Returns every question of an assessment with its category name. The left join keeps
        /// questions with no matching category, whose CATEGORY_NAME is then null.
        /// </summary>
        public DataTable CustomQueryAssessmentQuestion(AssessmentModel model)
        {
            var dbCmd = new StringBuilder("SELECT B.CATEGORY_NAME,A.* FROM REC_ASSESSMENT_QUEST_T A LEFT JOIN REC_QUEST_CATEGORY_T B ON (A.ORG_ID=B.ORG_ID AND A.ASSESSMENT_ID=B.ASSESSMENT_ID AND A.QUESTION_CATEGORY=B.CATEGORY_ID)");
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID AND A.ASSESSMENT_ID=:ASSESSMENT_ID");
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),

            };
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }
        /// <summary>
        /// Lists the org's interviews that have at least one submitted header, with job, candidate
        /// and decision descriptions. A posting filter is optional.
        /// </summary>
        public DataTable GetAssessmentDashboard(AssessmentModel model)
        {
            // The job label is 'JO-100', then the opening id, a dash and the title, so opening 12
            // titled Clerk shows as JO-10012-Clerk. DISTINCT folds the several headers one
            // interview can have into one row.
            var dbCmd = new StringBuilder(" SELECT DISTINCT 'JO-100' || job.JOB_OPENING_ID ||'-'||job.POSTING_TITLE AS JobName,P.DESCRIPTION AS ADMIN_DECISION ,A.INTERVIEW_ID,A.INTERVIEW_REFERENCE_NO||' ' ||A.INTERVIEW_NAME AS INTERVIEW_NAME,A.CANDIDATE_NAME AS CANDIDATE_ID,'CA-100'|| C.CANDIDATE_ID||' '||C.FIRSTNAME||' '||C.MIDDLE_NAME || ' '||C.LAST_NAME AS CANDIDATE_NAME FROM REC_INTERVIEW_T A");
            dbCmd.Append(" LEFT JOIN CANDIDATE C ON (A.ORG_ID=C.ORG_ID AND A.CANDIDATE_NAME=C.CANDIDATE_ID)");
            dbCmd.Append(" LEFT JOIN REC_CAND_ASSESSMENT_HEADER_T D ON (A.ORG_ID=D.ORG_ID  AND C.CANDIDATE_ID=D.CANDIDATE_ID and a.interview_id=d.interview_id) ");
            dbCmd.Append(" LEFT JOIN REC_JOB_OPENING_T job ON (A.ORG_ID=job.ORG_ID  AND A.POSTING_TITLE=job.JOB_OPENING_ID) ");
            // APPLICATION_ID is bound here rather than read from ProjectGlobalValues, so the
            // caller's model decides which setup the decision descriptions come from.
            dbCmd.Append("  LEFT JOIN GEN_PARAM_SETUPHD_T G ON (A.ORG_ID=G.ORG_ID AND G.APPLICATION_ID=:APPLICATION_ID AND G.SETUP_NAME='RECRUITEMENT DECISION')");
            dbCmd.Append("  LEFT JOIN GEN_PARAM_SETUP_DTL_T P ON (G.ORG_ID=P.ORG_ID AND G.APPLICATION_ID=P.APPLICATION_ID AND G.SETUP_ID=P.SETUP_ID AND P.ABBREVIATION=A.ADMIN_DECISION)");
            dbCmd.Append(" WHERE D.SUBMIT_TAG='Y' AND A.ORG_ID=:ORG_ID");
            var arrPara = new List<OracleParameter>
            {
                new OracleParameter("APPLICATION_ID", model.APPLICATION_ID),
                new OracleParameter("ORG_ID", model.ORG_ID)
            };
            // An empty or null POSTING_TITLE leaves the results unfiltered by posting.
            if (!string.IsNullOrEmpty(model.POSTING_TITLE)) {
                dbCmd.Append(" and A.POSTING_TITLE=:POSTING_TITLE");
                arrPara.Add(new OracleParameter("POSTING_TITLE", model.POSTING_TITLE));
            }
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara.ToArray());
        }
        /// <summary>
        /// Reads the saved answer rows for the same five keys that SaveFeedbackQuestionAnswer
        /// deletes and reinserts.
        /// </summary>
        public DataTable GetFeedbackAnswers(AssessmentModel model)
        {
            var dbCmd = new StringBuilder("select * from REC_CANDIDATE_ASSESSMENT_ANS_T where ORG_ID=:ORG_ID");
            dbCmd.Append(" AND CANDIDATE_ID=:CANDIDATE_ID and ASSESSMENT_ID=:ASSESSMENT_ID");
            dbCmd.Append(" AND INTERVIEWER_ID=:INTERVIEWER_ID AND INTERVIEW_ID=:INTERVIEW_ID");
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("CANDIDATE_ID", model.CANDIDATE_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID),
                   new OracleParameter("INTERVIEWER_ID", model.INTERVIEWR_ID),
                   new OracleParameter("INTERVIEW_ID", model.INTERVIEW_ID)
            };
           
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }

        /// <summary>
        /// Returns an assessment's questions in the column names used by the feedback form:
        /// QUESTION_ID, QUESTION_DESC, QUESTION_CATEGORY_ID and CATEGORY_DESC.
        /// </summary>
        public DataTable GetAssessmentQuestion(AssessmentModel model)
        {
            StringBuilder dbCmd = new StringBuilder("select B.CATEGORY_ID QUESTION_CATEGORY_ID,B.CATEGORY_NAME CATEGORY_DESC,A.ASS_QUES_ID AS QUESTION_ID,A.ASSESSMENT_ID,A.QUESTION AS QUESTION_DESC,A.QUESTION_TYPE,A.RATING_TYPE,B.DISPLAY_ORDER");
            // The inner join on active categories drops any question whose category is inactive or
            // missing. The category join does not test ASSESSMENT_ID, unlike the one in
            // CustomQueryAssessmentQuestion.
            dbCmd.Append(" from REC_ASSESSMENT_QUEST_T a INNER JOIN REC_QUEST_CATEGORY_T B ON (A.ORG_ID=B.ORG_ID AND A.QUESTION_CATEGORY=B.CATEGORY_ID AND B.IS_ACTIVE='Y')");
            // Rows are ordered only by category DISPLAY_ORDER, so questions within one category
            // have no fixed order.
            dbCmd.Append(" WHERE A.ORG_ID=:ORG_ID AND A.ASSESSMENT_ID=:ASSESSMENT_ID ORDER BY B.DISPLAY_ORDER ASC");
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", model.ORG_ID),
                   new OracleParameter("ASSESSMENT_ID", model.ASSESSMENT_ID)
            };
            
            return DB.ExecuteQuery(dbCmd.ToString(), arrPara);
        }

        /// <summary>
        /// Lists the org's assessments with a readable type, found by matching TYPE to a detail
        /// ABBREVIATION under the 'ASSESSMENT TYPE' setup. It follows the same pattern as
        /// GetAttachmentType but has no assessment filter.
        /// </summary>
        public DataTable GetAssessmentType(AssessmentModel model)
        {
            string hQlQuery = "SELECT a.*,c.DESCRIPTION AS ASSESSMENT_TYPE_DESCRIPTION FROM REC_ASSESSMENT_T a ";
            hQlQuery += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            hQlQuery += "left join GEN_PARAM_SETUP_DTL_T c ON a.TYPE = c.ABBREVIATION ";
            hQlQuery += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            hQlQuery += "WHERE a.ORG_ID=:ORG_ID and b.APPLICATION_ID='" + ProjectGlobalValues.GlobalParameterAppId + "' and b.SETUP_NAME='ASSESSMENT TYPE' ";
            OracleParameter[] arrPara =
            {
                   new OracleParameter("ORG_ID", model.ORG_ID)
            };
            return DB.ExecuteQuery(hQlQuery, arrPara);
        }
    }
}
