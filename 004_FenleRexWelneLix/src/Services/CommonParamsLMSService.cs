/*
 * Serves the learning-management screens: it reads and writes courses, modules, course team
 * members (learners and admins), quizzes and their takes, the question bank, feedback forms and
 * learner progress in Oracle tables. Read methods build parameterised SQL and return the DataTable
 * as it comes back. Some enrich rows afterwards, such as progress percentages, the next module, or
 * mapped course lists. Write methods put their statements inside a TransactionBody delegate handed
 * to TransactionHandler.ExecuteTransaction, and pass its OracleCommand on to helpers such as
 * SendEmail and DeleteFeedback. Learner progress rests on LMS_LEARNER_MODULE_TRACK_T rows with
 * COMPLETED='Y', and quiz takes rest on LMS_QUIZZ_MARKS_T rows numbered by TAKE_ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.CalvoVio;
using UserGlobals = FenleRex.BelvaVia.Utils.UserGlobals;
using Oracle.ManagedDataAccess.Client;
using System.Text;
using FenleRex.WelneLix.Models.LMS;
using static FenleRex.DordaTia.Utils.TransactionHandler;
using SecurityUser = FenleRex.BelvaVia.Models.NewSecurity.User;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Holds no fields, so every method stands alone and gets all its keys from its arguments or
    /// the model. Methods that record the acting user read it from HttpContext.Current, so they
    /// expect to run inside a web request that has an identity.
    /// </summary>
    public class CommonParamsLMSService
    {
        /// <summary>
        /// Lists the module types of one organisation. NVL gives IS_QUIZZ the value 'N' when it is
        /// null, so callers can test it against 'Y' without a null check.
        /// </summary>
        public DataTable GetModuleType(CommonParamsDataModelForPost model)
        {

            StringBuilder sbQuery = new StringBuilder("SELECT MODULE_TYPE_ID,MODULE_TYPE,ASSESSMENT_TAG,NVL(IS_QUIZZ,'N') AS IS_QUIZZ FROM LMS_MODULE_TYPE_T WHERE ORG_ID=:ORG_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }
        /// <summary>
        /// Returns every module row of one course (p1), with the module type name and a
        /// DURATION_DESC built as the duration number, a space and the duration-type description.
        /// </summary>
        public DataTable CustomQueryCourseModule(CommonParamsDataModelForPost model)
        {

            StringBuilder sbQuery = new StringBuilder("select a.ORG_ID,a.EMBEDDED_VIDEO_URL,a.MODULE_MAIN_ID,a.COURSE_ID,a.QUIZZ_ID,a.MODULE_ID,a.MODULE_TYPE,A.PERCENTAGE,A.MODULE_URL_ATTACHMENT,A.MODULE_ATTACHMENT_PATH,A.MODULE_LOCK,A.DURATION ||' '||D.DESCRIPTION AS DURATION_DESC,");
            sbQuery.Append(" A.PARENT_MODULE,A.BATCH_NO,A.DURATION,A.DURATION_TYPE,A.MODULE_NAME,TO_CHAR(A.MODULELOCKDATE,'DD/MM/YYYY')MODULELOCKDATE,B.MODULE_TYPE AS MODULE_TYPE_DESC from LMS_COURSE_MODULE_T a ");
            sbQuery.Append(" left join LMS_MODULE_TYPE_T B ON A.ORG_ID=B.ORG_ID AND A.MODULE_TYPE=B.MODULE_TYPE_ID");            
            // The Duration Type header is matched by name and by the application id passed in
            // model.a. When no header or detail row matches, D.DESCRIPTION is null and
            // DURATION_DESC holds only the number and a trailing space.
            sbQuery.Append(" left join GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.SETUP_NAME='Duration Type' AND H.APPLICATION_ID=:APPLICATION_ID) ");
            sbQuery.Append(" left join GEN_PARAM_SETUP_DTL_T D ON (H.ORG_ID=D.ORG_ID AND H.APPLICATION_ID=D.APPLICATION_ID AND H.SETUP_ID=D.SETUP_ID AND A.DURATION_TYPE=D.ABBREVIATION)");
            sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND A.COURSE_ID=:COURSE_ID");            
            OracleParameter[] prms = { new OracleParameter("APPLICATION_ID", model.a), new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            var table = DB.ExecuteQuery(sbQuery.ToString(), prms);

            return table;
            
        }

        /// <summary>
        /// Returns true only when the course's PUBLISH_TAG is 'Y'; a null tag becomes 'N' through
        /// NVL and gives false. The course row must exist, because Rows[0] on an empty result
        /// throws.
        /// </summary>
        public bool IsCoursePublished(int OrgId,int CourseId)
        {
            StringBuilder sbQuery = new StringBuilder("select NVL(PUBLISH_TAG,'N') from lms_course_t WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = {new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            // Reads the first column of the first row as text so the comparison below works
            // whatever numeric or string type comes back.
            string published = DB.ExecuteQuery(sbQuery.ToString(),prms).Rows[0][0].ToString();
            if (published == "Y")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the course's team members with formatted dates, a display name and a PERCENATAGE
        /// column holding each member's share of completed modules. It costs two queries plus one
        /// progress query per member.
        /// </summary>
        public DataTable CustomQueryCourseTeam(CommonParamsDataModelForPost model)
        {

            // The constant 0 AS PERCENATAGE only reserves a writable column in the result. The
            // loop below overwrites it, and it stays 0 for members who have completed nothing.
            StringBuilder sbQuery = new StringBuilder("select TO_CHAR(A.JOINING_DATE,'DD/MM/YYYY')JOINING_DATE,TO_CHAR(A.END_DATE,'DD/MM/YYYY')END_DATE,TO_CHAR(A.END_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')END_DATE_DISPLAY,IS_ADMIN,TO_CHAR(A.JOINING_DATE,'" + DateFormats.DD_MON_YYYY_DASH + "')JOINING_DATE_DISPLAY, a.*,FirstName||' '||MiddleName||' '||LastName ||' ('|| EMPLOYEENUMBER ||')'  AS FULLNAME,0 AS PERCENATAGE,A.PERSON_ID,B.PROFILE_PIC from lms_course_team_t a");
            sbQuery.Append(" left join employee b on(a.org_id = b.org_id and a.person_id = b.employeeid)");
            sbQuery.Append(" WHERE A.ORG_ID = :ORG_ID AND A.COURSE_ID = :COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            DataTable courseTeamTable = DB.ExecuteQuery(sbQuery.ToString(), prms);

            // The course's module count is the same for every member, so it is counted once before
            // the loop.
            sbQuery = new StringBuilder("select count(a.module_id) from lms_course_module_t a where a.org_id =:ORG_ID  and a.course_id = :COURSE_ID");
            prms = new OracleParameter[] { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            int courseModuleCount = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), prms).Rows[0][0].ToString());

            foreach (DataRow teamMemberdDr in courseTeamTable.Rows)
            {
                int teamMemberPersonId = Convert.ToInt32(teamMemberdDr["PERSON_ID"]);

                sbQuery = new StringBuilder(" select count(a.module_id) from LMS_LEARNER_MODULE_TRACK_T a where  a.COMPLETED='Y' and a.org_id=:ORG_ID and a.course_id=:COURSE_ID and a.person_id=:PERSON_ID");
                OracleParameter[] progressPrms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("PERSON_ID", teamMemberPersonId) };
                int userProgressCount = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString(), progressPrms).Rows[0][0].ToString());

                // Both counts must be non-zero: zero completed keeps the default 0, and zero
                // modules would divide by zero. For example, 3 completed of 8 modules gives 3.0 /
                // 8 * 100 = 37.5, and the int cast truncates it to 37.
                if (userProgressCount != 0 && courseModuleCount != 0)
                {
                    int PERCENATAGE = (int)((double) userProgressCount / courseModuleCount * 100);
                    teamMemberdDr["PERCENATAGE"] = PERCENATAGE;
                }
            }

            return courseTeamTable;

        }

        /// <summary>
        /// Returns the course header for the edit screen, but only when the current web user
        /// created the course or model.p2 is an admin member of its team. Otherwise the table is
        /// empty.
        /// </summary>
        public DataTable GetCourseDetail(CommonParamsDataModelForPost model)
        {
            /*
             * p1 = course Id
             * p2 = Person id
             */
            StringBuilder sbQuery = new StringBuilder("select NVL(a.PUBLISH_TAG,'N')PUBLISH_TAG,NVL(a.UNPUBLISH_TAG,'N')UNPUBLISH_TAG,A.UNPUBLISH_BY,TO_CHAR(A.UNPUBLISH_DATE,'").Append(DateFormats.DD_MM_YYYY).Append("')UNPUBLISH_DATE,A.EXTENSION_ALLOWED,nvl(b.EXTENSION_DAYS,0)EXTENSION_DAYS,a.BRANDING,a.LEARNING_OUTCOMES,a.DESCRIPTION,a.CREATED_BY,TO_CHAR(a.COURSE_END_DATE,'DD/MM/YYYY')COURSE_END_DATE_DISPLAY,TO_CHAR(a.CREATION_DATE,'DD/MM/YYYY')CREATION_DATE,TO_CHAR(a.PUBLISHED_DATE,'DD/MM/YYYY')PUBLISHED_DATE,a.COURSE_NAME,a.PUBLISH_BY,a.COURSE_ACCESS_TYPE from lms_course_t a");
            sbQuery.Append(" LEFT JOIN  LMS_COURSE_TEAM_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID AND B.IS_ADMIN='Y' ");
            // The LEFT JOIN keeps courses that have no admin row, so the created_by test alone can
            // match. A course with several admin rows can come back once for each matching join
            // row.
            sbQuery.Append(" where a.org_id=:ORG_ID and (a.created_by=:CREATED_BY or b.person_id=:PERSON_ID) and a.COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("CREATED_BY", System.Web.HttpContext.Current.User.Identity.Name), new OracleParameter("PERSON_ID", model.p2), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }
        /// <summary>
        /// Has a side effect: it first stamps LAST_ACCESS_DATE for the learner (p2) on the course
        /// (p1), and then reads the course joined to that learner's team row. The read returns
        /// nothing if the course is not published or the person is not on the team.
        /// </summary>
        public DataTable GetLearnerCourseDetail(CommonParamsDataModelForPost model)
        {
            /*
             * p1 = course Id
             * p2 = Person id
             */

            StringBuilder sbQuery = new StringBuilder(" UPDATE LMS_COURSE_TEAM_T SET LAST_ACCESS_DATE=:LAST_ACCESS_DATE WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
            // DBSyntax.GetSysdateObject supplies the timestamp for LAST_ACCESS_DATE. The UPDATE
            // changes no row when the person is not on the team, and it is run without the
            // transaction helper.
            OracleParameter[] prms = {new OracleParameter("LAST_ACCESS_DATE", DBSyntax.GetSysdateObject()),new OracleParameter("ORG_ID",model.o),new OracleParameter("COURSE_ID", model.p1 ), new OracleParameter("PERSON_ID", model.p2) };
            DB.ExecuteDML(sbQuery.ToString(), prms);

            // The displayed end date is COURSE_END_DATE plus the learner's EXTENSION_DAYS, with
            // null taken as 0. So an end date of 10/01 with 10 extension days shows as 20/01.
            sbQuery = new StringBuilder("SELECT a.*,TO_CHAR(a.CREATION_DATE, 'DD/MM/YYYY') AS FORMATTED_CREATION_DATE,TO_CHAR((a.COURSE_END_DATE+nvl(B.EXTENSION_DAYS,0)), '").Append(DateFormats.DD_MM_YYYY).Append("') AS COURSE_END_DATE_DISPLAY,TO_CHAR(a.PUBLISHED_DATE, 'DD/MM/YYYY') AS FORMATTED_PUBLISHED_DATE,A.EXTENSION_ALLOWED,nvl(B.EXTENSION_DAYS,0)EXTENSION_DAYS FROM LMS_COURSE_T a ");
            sbQuery.Append(" INNER JOIN  LMS_COURSE_TEAM_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID");
            sbQuery.Append("  where  a.ORG_ID =:ORG_ID AND a.PUBLISH_TAG ='Y' AND b.PERSON_ID=:PERSON_ID and a.course_id=:COURSE_ID");
            prms = new OracleParameter[] { new OracleParameter("ORG_ID", model.o), new OracleParameter("PERSON_ID", model.p2), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the questions of one quiz (course p1, quiz p2), each row carrying its quiz's
        /// display settings. The INNER JOIN drops questions whose quiz header row is missing.
        /// </summary>
        public DataTable GetQuizzQuestion(CommonParamsDataModelForPost model)
        {

            StringBuilder sbQuery = new StringBuilder(" select a.*,B.SHOW_OBTAINED_MARKS,B.SHOW_CORRECT_ANSWERS,b.QUESTION_PER_PAGE from lms_quizz_question_t a inner join lms_course_quizz_t b on (a.org_id=b.org_id and a.course_id=b.course_id and a.quizz_id=b.quizz_id) where a.org_id=:ORG_ID and a.course_id=:COURSE_ID and a.quizz_id=:QUIZZ_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("QUIZZ_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }
        /// <summary>
        /// Returns all note rows stored for one course (p1) in the organisation.
        /// </summary>
        public DataTable GetCourseNotes(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("select * from lms_course_note_t where org_id=:ORG_ID and course_id=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }
        /// <summary>
        /// Returns every course of the organisation, whether published or not.
        /// </summary>
        public DataTable GetCourses(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT * FROM LMS_COURSE_T WHERE ORG_ID=:ORG_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the answer options of every question in one quiz (course p1, quiz p2).
        /// </summary>
        public DataTable GetQuestionAnswer(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("select * from lms_question_answer_t where org_id=:ORG_ID and course_id=:COURSE_ID and quizz_id=:QUIZZ_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("QUIZZ_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Grants the learner ten more days on the course. NVL turns a null EXTENSION_DAYS into 0,
        /// so the first call stores 10 and each later call adds another 10.
        /// </summary>
        public void ExtendLearnerCourseDuration(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID), new OracleParameter("PERSON_ID", model.PERSON_ID)};
                StringBuilder sbQuery = new StringBuilder("update LMS_COURSE_TEAM_T SET EXTENSION_DAYS=NVL(EXTENSION_DAYS,0)+10 WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                DB.ExecuteDML(sbQuery.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Sets UNPUBLISH_TAG to the value passed in, so the same method can set or clear the flag.
        /// It also records who made the change and when; PUBLISH_TAG is not touched.
        /// </summary>
        public void UnpublishCourse(string OrgId, string CourseId,string UNPUBLISH_TAG)
        {
            TransactionHandler transactionHandler = new TransactionHandler();            
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder sbQuery = new StringBuilder("UPDATE LMS_COURSE_T SET UNPUBLISH_TAG=:UNPUBLISH_TAG,UNPUBLISH_DATE=:UNPUBLISH_DATE,UNPUBLISH_BY=:UNPUBLISH_BY WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID ");
                // UNPUBLISH_DATE comes from DateTime.Now on the web server, while PublishCourse
                // stamps PUBLISHED_DATE with the database SYSDATE.
                OracleParameter[] prms = { new OracleParameter("UNPUBLISH_TAG",UNPUBLISH_TAG), new OracleParameter("UNPUBLISH_DATE",DateTime.Now),new OracleParameter("UNPUBLISH_BY",System.Web.HttpContext.Current.User.Identity.Name), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
                DB.ExecuteDML(sbQuery.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Checks run first and throw CustomException to stop publishing: the course must have at
        /// least one module, a private course ('PR') must have team members, and a feedback form
        /// must be mapped. Team members are emailed on the transaction's command before the
        /// feedback check, and the UPDATE that sets PUBLISH_TAG='Y' comes last.
        /// </summary>
        public void PublishCourse(string OrgId, string CourseId)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                //First of all check module exist against this course
                CheckModuleExist(OrgId, CourseId);

                //run this validation method only in case of private course
                if (GetCourseAccessType(OrgId, CourseId) == "PR")
                {
                    CheckTeamMemberExist(OrgId, CourseId);
                }
                //send the upcoming course email
                SendEmailToCourseTeamMember(OrgId, CourseId,command);

                //check feedback mapped
                CheckFeedBackMapped(OrgId, CourseId);

                // PUBLISHED_DATE comes from the database clock (SYSDATE), and PUBLISH_BY is the
                // name of the current web identity.
                StringBuilder sbQuery = new StringBuilder("UPDATE LMS_COURSE_T SET PUBLISH_TAG='Y', PUBLISHED_DATE=SYSDATE ,PUBLISH_BY=:PUBLISH_BY");
                sbQuery.Append(" where org_id=:ORG_ID and course_id=:COURSE_ID");
                OracleParameter[] prms = { new OracleParameter("PUBLISH_BY", System.Web.HttpContext.Current.User.Identity.Name), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
                DB.ExecuteDML(sbQuery.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Reads the team on the caller's command and sends one enrolment email per member. A
        /// course with no team sends nothing.
        /// </summary>
        public void SendEmailToCourseTeamMember (string OrgId, string CourseId,OracleCommand command)
        {
            StringBuilder sbQuery = new StringBuilder("select * from lms_course_team_t WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = {new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            var table =DB.ExecuteQuery(sbQuery.ToString(),prms,command);

            // One model object is reused for every member: only PERSON_ID changes from row to row,
            // and ORG_ID and COURSE_ID are set once. Convert.ToInt32 throws if either id string is
            // not numeric.
            LMSDataModel model = new LMSDataModel();
            model.ORG_ID = Convert.ToInt32(OrgId);
            model.COURSE_ID =Convert.ToInt32(CourseId);
            foreach (DataRow dr in table.Rows)
            {
                model.PERSON_ID = Convert.ToInt32(dr["PERSON_ID"].ToString());
                SendEmail(model,command);
            }
        }
        /// <summary>
        /// Returns the course's access type, with null taken as 'PR'. Rows[0] throws when the
        /// course row does not exist.
        /// </summary>
        public string GetCourseAccessType(string OrgId, string CourseId)
        {
            StringBuilder sbQuery = new StringBuilder("select NVL(COURSE_ACCESS_TYPE,'PR') from lms_course_t WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms).Rows[0][0].ToString();
        }

        /// <summary>
        /// Overwrites LEARNING_OUTCOMES with model.p2 and DESCRIPTION with model.p3 for course p1.
        /// Converting o and p1 to int throws FormatException before any SQL when they are not
        /// numeric.
        /// </summary>
        public void UpdateOverview(CommonParamsDataModelForPost model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                int OrgId = Convert.ToInt32(model.o);
                int CourseId = Convert.ToInt32(model.p1);
                OracleParameter[] prms = {
                    new OracleParameter("LEARNING_OUTCOMES",model.p2),new OracleParameter("DESCRIPTION",model.p3),
                    new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
                StringBuilder sbQuery = new StringBuilder("UPDATE lms_course_t SET LEARNING_OUTCOMES =:LEARNING_OUTCOMES, DESCRIPTION =:DESCRIPTION "); 
                sbQuery.Append(" WHERE ORG_ID = :ORG_ID AND COURSE_ID = :COURSE_ID");
                DB.ExecuteDML(sbQuery.ToString(), prms, command);

            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Replaces the course's feedback mapping with the form in p2, so a course keeps at most
        /// one mapped form through this path. The delete and insert share the transaction's
        /// command.
        /// </summary>
        public void SaveCourseMappedFeedback(CommonParamsDataModelForPost model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                int OrgId = Convert.ToInt32(model.o);
                int CourseId = Convert.ToInt32(model.p1);
                int FeedbackId = Convert.ToInt32(model.p2);
                string userId = System.Web.HttpContext.Current.User.Identity.Name;
               
                // Removes every existing mapping of the course first. Without this step, a second
                // save would add another row next to the old one.
                DeleteFeedback(OrgId, CourseId, command);

                StringBuilder query = new StringBuilder("INSERT INTO LMS_COURSE_FEEDBACK_T (ORG_ID,FEEDBACK_ID,COURSE_ID,CREATED_BY,CREATION_DATE)");
                query.Append(" VALUES (").Append(OrgId).Append(",").Append(FeedbackId).Append(",").Append(CourseId).Append(",:CREATED_BY,SYSDATE)");
                OracleParameter[] prms = { new OracleParameter("CREATED_BY", userId) };
                DB.ExecuteDML(query.ToString(), prms, command);

            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Deletes all feedback mappings of a course on the caller's command. The ids are int
        /// parameters, so they go into the SQL text as plain numbers.
        /// </summary>
        public void DeleteFeedback(int ORG_ID, int COURSE_ID, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("DELETE FROM  LMS_COURSE_FEEDBACK_T WHERE ORG_ID=").Append(ORG_ID).Append(" AND COURSE_ID=").Append(COURSE_ID);
            DB.ExecuteDML(query.ToString(), command);
        }

        /// <summary>
        /// Lists the feedback forms (id and name) that can be mapped within the organisation.
        /// </summary>
        public DataTable GetFeedback(CommonParamsDataModelForPost model)
        {
            StringBuilder query = new StringBuilder("SELECT FEEDBACK_ID,FEEDBACK_NAME FROM LMS_FEEDBACK_HEADER_T ");
            query.Append(" where ORG_ID=:ORG_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o) };
            return DB.ExecuteQuery(query.ToString(), prms);
        }
        
        /// <summary>
        /// Returns the forms mapped to course p1. FEEDBACK_NAME is null when the mapped form's
        /// header no longer exists.
        /// </summary>
        public DataTable GetCourseMappedFeedback(CommonParamsDataModelForPost model)
        {
            StringBuilder query = new StringBuilder(" select A.FEEDBACK_ID,B.FEEDBACK_NAME from LMS_COURSE_FEEDBACK_T A LEFT JOIN LMS_FEEDBACK_HEADER_T B ON(A.ORG_ID=B.ORG_ID AND A.FEEDBACK_ID=B.FEEDBACK_ID) ");
            query.Append(" WHERE A.ORG_ID=:ORG_ID AND A.COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(query.ToString(), prms);
        }

        /// <summary>
        /// Returns every question of the form mapped to course p1, with its category and display
        /// order. The filter on b.ORG_ID drops rows whose form header is missing, even though the
        /// join is written as LEFT JOIN.
        /// </summary>
        public DataTable GetFeedbackQuestions(CommonParamsDataModelForPost model)
        {
            StringBuilder query = new StringBuilder("SELECT CAT.QUESTION_CATEGORY_ID,CAT.CATEGORY_DESC,CAT.DISPLAY_ORDER,c.QUESTION_DESCRIPTION as QUESTION_DESC,c.QUESTION_ID,c.FEEDBACK_ID,c.QUESTION_CATEGORY_ID,b.FEEDBACK_NAME FROM HCM.LMS_COURSE_FEEDBACK_T a");
            query.Append(" LEFT JOIN LMS_FEEDBACK_HEADER_T b ON a.ORG_ID =b.ORG_ID AND a.FEEDBACK_ID =b.FEEDBACK_ID ");
            query.Append(" LEFT JOIN HCM.LMS_FEEDBACK_QUESTIONS_T c ON b.FEEDBACK_ID =c.FEEDBACK_ID  AND b.ORG_ID =c.ORG_ID");
            query.Append("   left join LMS_FEEDBACK_QUESTION_CAT_T cat on (c.ORG_ID=CAT.ORG_ID AND C.QUESTION_CATEGORY_ID=CAT.QUESTION_CATEGORY_ID)");
            query.Append(" where b.ORG_ID =:ORG_ID AND a.COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(query.ToString(), prms);
        }

        /// <summary>
        /// Lists the courses the logged-in user can still study: published courses where the user
        /// is on the team and neither the course end (plus extension days) nor the user's own
        /// END_DATE has passed. A null date on either side counts as open-ended.
        /// </summary>
        public DataTable CustomQueryForMyCourses(CommonParamsDataModel model)
        {
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.OrgId), new OracleParameter("PERSON_ID", Convert.ToInt32(model.LoggedUserId)) };

            StringBuilder sbQuery = new StringBuilder("SELECT * FROM LMS_COURSE_T a  ");
            sbQuery.Append(" INNER JOIN  LMS_COURSE_TEAM_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID");
            // trunc removes the time part of the stored dates before they are compared with
            // SYSDATE, which keeps its time of day.
            sbQuery.Append("  where  a.ORG_ID =:ORG_ID AND a.PUBLISH_TAG ='Y' AND b.PERSON_ID=:PERSON_ID and ((a.course_end_date is null or trunc(a.course_end_date+nvl(b.EXTENSION_DAYS,0))>=sysdate)and(b.end_date is null or trunc(b.end_date)>=sysdate)  )");
            return DB.ExecuteQuery(sbQuery.ToString(),prms);
        }

        /// <summary>
        /// Lists the courses the user could join: published, not private ('PR'), and without the
        /// user on the team. REQUEST_SENT is 'Y' when the user already has an enrolment request row
        /// for the course.
        /// </summary>
        public DataTable GetOtherCourses(CommonParamsDataModel model)
        {
            OracleParameter[] prms = { new OracleParameter("PERSON_ID", Convert.ToInt32(model.LoggedUserId)), new OracleParameter("ORG_ID",model.OrgId) };

            StringBuilder sbQuery = new StringBuilder("SELECT A.*,case when B.PERSON_ID is null then 'N' else 'Y' END AS REQUEST_SENT FROM LMS_COURSE_T a  ");
            sbQuery.Append("   LEFT JOIN LMS_COURSE_RQUEST_ENROLL_T  B ON (A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND B.PERSON_ID=:PERSON_ID)");
            // A course whose COURSE_ACCESS_TYPE is null fails the <> 'PR' test in SQL and is left
            // out here, even though GetCourseAccessType treats null as 'PR'.
            sbQuery.Append("   where  a.ORG_ID =:ORG_ID and a.COURSE_ACCESS_TYPE<>'PR' AND a.PUBLISH_TAG ='Y'   and not exists(select person_id from lms_course_team_t where org_id=a.org_id and course_id=a.course_id and person_id=:PERSON_ID)");
            return DB.ExecuteQuery(sbQuery.ToString(),prms);
        }

        /// <summary>
        /// Returns the main modules of a course that the learner may see, in display order.
        /// PROGRESS_DETAIL is 'Completed' only when the learner's completed sub-module count equals
        /// the main module's sub-module count; otherwise it is 'In Progress'.
        /// </summary>
        public DataTable GetAgentCourseModule(string OrgId, string CourseId, string PersonId)
        {
            // Both counts are scoped to the same MODULE_MAIN_ID. For example, 3 completed of 3
            // sub-modules gives 'Completed', and 2 of 3 gives 'In Progress'. A main module with no
            // sub-modules compares 0 = 0 and is shown as 'Completed'.
            StringBuilder sbQuery = new StringBuilder("SELECT A.*,case when(SELECT COUNT(*) FROM LMS_LEARNER_MODULE_TRACK_T B WHERE A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND B.PERSON_ID=:PERSON_ID AND B.COMPLETED='Y'")
                .Append(" AND A.MODULE_MAIN_ID=B.MODULE_MAIN_ID)=(SELECT COUNT(*) FROM LMS_COURSE_MODULE_T WHERE ORG_ID=A.ORG_ID AND COURSE_ID=A.COURSE_iD  AND MODULE_MAIN_ID=A.MODULE_MAIN_ID) then 'Completed' else 'In Progress'  end as PROGRESS_DETAIL FROM LMS_COURSE_MODULE_MAIN_T A ");
            sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND A.COURSE_ID=:COURSE_ID");
            // Visibility rules: 'U' is always shown, 'D' is shown once MODULELOCKDATE has passed,
            // and 'P' is shown only when every sub-module of the parent main module
            // (PARENT_MAIN_MODULE_ID) is completed. Any other lock value hides the main module.
            sbQuery.Append(" AND (A.MODULE_LOCK='U' OR (A.MODULE_LOCK='D' AND A.MODULELOCKDATE<SYSDATE) OR ");
            sbQuery.Append(" (A.MODULE_LOCK='P' AND (SELECT COUNT(*) FROM LMS_LEARNER_MODULE_TRACK_T B WHERE A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND B.PERSON_ID=:PERSON_ID AND B.COMPLETED='Y'")
                .Append(" AND A.PARENT_MAIN_MODULE_ID=B.MODULE_MAIN_ID)=(SELECT COUNT(*) FROM LMS_COURSE_MODULE_T WHERE ORG_ID=A.ORG_ID AND COURSE_ID=A.COURSE_iD  AND MODULE_MAIN_ID=A.PARENT_MAIN_MODULE_ID)))");
            // MODULE_MAIN_ID is the tie-breaker when two main modules share the same
            // DISPLAY_ORDER.
            sbQuery.Append("  order by A.DISPLAY_ORDER ASC,A.MODULE_MAIN_ID ASC ");
            OracleParameter[] prms = { new OracleParameter("PERSON_ID", PersonId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            
            return dt;
        }

        /// <summary>
        /// Returns the sub-modules of one main module for the learner. Each row carries completion,
        /// quiz settings, the latest take's marks, retake limits and a computed LOCK_STATUS of 'U'
        /// or 'L'. Afterwards the row of the first open, unfinished sub-module gets NEXT_MODULE =
        /// 'NM'.
        /// </summary>
        public DataTable GetAgentSubModuleDetail(string OrgId, string AppId,string CourseId, string PersonId, string ModuleMainId)
        {
            // LOCK_STATUS: 'P' is unlocked only when the parent module's track row (tt) is
            // completed; 'D' unlocks once MODULELOCKDATE has passed; 'U' and any other value give
            // 'U'. NEXT_MODULE is an empty placeholder column for the loop below.
            StringBuilder sbQuery = new StringBuilder("select R.MAX_ATTEMPTS,C.TAKE_ID,A.*,nvl(B.COMPLETED,'N')COMPLETED,quiz.show_obtained_marks,C.OBTAINED_MARKS,C.TOTAL_MARKS,'' AS NEXT_MODULE,nvl(m.is_quizz,'N')AS IS_QUIZZ,M.MODULE_TYPE AS MODULE_TYPE_DESC ,a.duration||' '||d.description as DURATION_DESC,case when a.module_lock='P' THEN (case when tt.completed='Y' THEN 'U' ELSE 'L' END) WHEN A.MODULE_LOCK='U' THEN 'U' WHEN A.MODULE_LOCK='D' THEN(CASE WHEN A.MODULELOCKDATE<SYSDATE THEN 'U' ELSE 'L' END) ELSE 'U' END AS LOCK_STATUS from lms_course_module_t a");
            sbQuery.Append(" left join lms_course_quizz_t quiz on (a.org_id=quiz.org_id and a.course_id=quiz.course_id and a.quizz_id=quiz.quizz_id )");
            sbQuery.Append(" left join LMS_LEARNER_MODULE_TRACK_T b on(a.ORG_ID = B.ORG_ID AND A.COURSE_ID = B.COURSE_ID AND A.MODULE_ID = B.MODULE_ID  AND A.MODULE_MAIN_ID = B.MODULE_MAIN_ID AND B.PERSON_ID = :PERSON_ID)");
            sbQuery.Append(" left join LMS_MODULE_TYPE_T m on (a.org_id=m.org_id and a.module_type=m.module_type_id)");
            sbQuery.Append(" left join GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.SETUP_NAME='Duration Type' AND H.APPLICATION_ID=:APPLICATION_ID)");
            sbQuery.Append(" left join GEN_PARAM_SETUP_DTL_T D ON (H.ORG_ID=D.ORG_ID AND H.APPLICATION_ID=D.APPLICATION_ID AND H.SETUP_ID=D.SETUP_ID AND A.DURATION_TYPE=D.ABBREVIATION)");

            // Only the newest take per quiz is joined: C.TAKE_ID must equal MAX(TAKE_ID) for the
            // same person, module and quiz. The join also goes through B, so a learner with no
            // track row gets null marks.
            sbQuery.Append(" LEFT JOIN LMS_QUIZZ_MARKS_T C ON (a.ORG_ID = C.ORG_ID  AND B.COURSE_ID= C.COURSE_ID AND a.MODULE_MAIN_ID=C.MODULE_MAIN_ID AND a.QUIZZ_ID=C.QUIZZ_ID AND b.PERSON_ID=C.PERSON_ID AND B.MODULE_ID=C.MODULE_ID AND C.TAKE_ID=(SELECT MAX(MM.TAKE_ID) FROM LMS_QUIZZ_MARKS_T MM WHERE MM.ORG_ID=C.ORG_ID AND MM.COURSE_ID=C.COURSE_ID and MM.person_id=C.person_id AND MM.MODULE_ID=C.MODULE_ID  AND MM.QUIZZ_ID=C.QUIZZ_ID ))");
            sbQuery.Append(" LEFT JOIN LMS_LEARNER_ALLOW_RETAKE_T R ON (R.ORG_ID = C.ORG_ID  AND R.COURSE_ID= C.COURSE_ID AND R.MODULE_MAIN_ID=C.MODULE_MAIN_ID AND R.QUIZZ_ID=C.QUIZZ_ID AND R.PERSON_ID=C.PERSON_ID AND R.MODULE_ID=C.MODULE_ID)");
            // P is the parent sub-module within the same main module, and tt is the learner's
            // track row for that parent. Together they drive the 'P' case of LOCK_STATUS.
            sbQuery.Append(" LEFT JOIN LMS_COURSE_MODULE_T P ON (A.ORG_ID=P.ORG_ID AND A.COURSE_ID=P.COURSE_ID AND P.MODULE_ID=A.PARENT_MODULE AND A.MODULE_MAIN_ID=P.MODULE_MAIN_ID)");
            sbQuery.Append(" left join LMS_LEARNER_MODULE_TRACK_T tt on(p.ORG_ID = tt.ORG_ID AND p.COURSE_ID = tt.COURSE_ID AND p.MODULE_ID = tt.MODULE_ID and p.module_main_id=tt.module_main_id AND tt.PERSON_ID = :PERSON_ID)");
            sbQuery.Append(" where a.org_id =:ORG_ID  and a.course_id = :COURSE_ID and a.module_main_id = :MODULE_MAIN_ID order by b.creation_date asc,a.creation_date asc");
            OracleParameter[] prms = { new OracleParameter("PERSON_ID", PersonId), new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("MODULE_MAIN_ID", ModuleMainId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            // With no sub-module rows there is nothing to mark, so the second query is skipped.
            if (dt.Rows.Count > 0)
            {
                // Finds the learner's unfinished sub-modules that are open to them: unlocked (null
                // lock counts as 'U'), past the lock date, or 'P' with the parent module
                // completed. They are sorted by module_id, and the first one becomes the next
                // module.
                sbQuery = new StringBuilder("SELECT A.*");
                sbQuery.Append(" FROM LMS_COURSE_MODULE_T A ");
                sbQuery.Append(" left join LMS_LEARNER_MODULE_TRACK_T tt on (a.org_id=tt.org_id AND A.COURSE_ID=tt.COURSE_ID AND tt.PERSON_ID=:PERSON_ID and tt.module_id=a.module_id)");
                sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND nvl(tt.COMPLETED,'N')<>'Y' AND A.COURSE_ID=:COURSE_ID and a.MODULE_MAIN_ID=:MODULE_MAIN_ID");
                sbQuery.Append(" AND (nvl(A.MODULE_LOCK,'U')='U' OR A.MODULELOCKDATE <SYSDATE OR(A.MODULE_LOCK='P' AND 'Y'=(SELECT 'Y' FROM LMS_LEARNER_MODULE_TRACK_T B ");
                sbQuery.Append(" WHERE A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND B.PERSON_ID=:PERSON_ID AND A.PARENT_MODULE=B.MODULE_ID AND COMPLETED='Y' )))order by a.module_id asc");
                OracleParameter[] nextPrms = { new OracleParameter("PERSON_ID", PersonId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("MODULE_MAIN_ID", ModuleMainId) };
                DataTable nextModuleDt = DB.ExecuteQuery(sbQuery.ToString(), nextPrms);

                // Only the first row of the next-module result is used. Its MODULE_ID is compared
                // as text with each detail row, and matching rows get 'NM'. If every open module
                // is finished, no row is marked.
                if (nextModuleDt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["MODULE_ID"].ToString() == nextModuleDt.Rows[0]["MODULE_ID"].ToString())
                        {
                            dr["NEXT_MODULE"] = "NM";
                        }
                    }
                }
            }           
            return dt;
        }

        /// <summary>
        /// Throws CustomException when the course has no module rows. count(*) always returns one
        /// row, so the row check only guards the index.
        /// </summary>
        public void CheckModuleExist(string OrgId, string CourseId)
        {
            StringBuilder sbQuery = new StringBuilder("select count(*) from lms_course_module_t where org_id=:ORG_ID and course_id=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                    throw new CustomException("No module created course can't be published");
            }
        }

        /// <summary>
        /// Throws CustomException when no feedback form is mapped to the course. PublishCourse
        /// relies on this to block publishing.
        /// </summary>
        public void CheckFeedBackMapped(string OrgId, string CourseId)
        {
            StringBuilder sbQuery = new StringBuilder("select count(*) from LMS_COURSE_feedback_t where org_id = :ORG_ID and course_id = :COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                    throw new CustomException("No feedback mapped against this course.Course can't be published");
            }
        }

        /// <summary>
        /// Deletes each listed bank question, its answers and its course mappings, all keyed by
        /// ORG_ID and QUESTION_ID. Every row of the list is removed in the same transaction; an
        /// empty list deletes nothing.
        /// </summary>
        public void DeleteBulkQuestionBankQuestion(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                
                foreach(LMSQuestionModel questionModel in model.QuestionList)
                {
                    OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("QUESTION_ID", questionModel.QUESTION_ID) };
                    DB.DeleteRecord("LMS_QUESTION_BANK_T", prms, command);
                    DB.DeleteRecord("LMS_QUESTION_BANK_ANSWER_T", prms, command);
                    DB.DeleteRecord("LMS_QUESTION_BANK_COURSE_MAP_T", prms, command);
                }
                
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Lets a learner take a quiz again, within the course-level MAX_QUIZ_ATTEMPTS stored on
        /// the learner's team row. Each allowed retake raises MAX_ATTEMPTS in
        /// LMS_LEARNER_ALLOW_RETAKE_T by one and resets the learner's track rows matched by
        /// model.GetParamList to COMPLETED='N'.
        /// </summary>
        public void AllowQuizzRetake(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {

                // DBSyntax.NVL supplies the null-replacement function name, so a null limit reads
                // as 0. Rows[0] assumes the learner is on the course team.
                StringBuilder query = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(MAX_QUIZ_ATTEMPTS,0)MAX_QUIZ_ATTEMPTS FROM LMS_COURSE_TEAM_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID),new OracleParameter("PERSON_ID", model.PERSON_ID) };
                DataTable dt = DB.ExecuteQuery(query.ToString(),prms);
                int maxQuizAttempts = Convert.ToInt32(dt.Rows[0][0].ToString());
                // A limit of 0 means no retakes were granted for this learner, so the method stops
                // before touching any retake row.
                if (maxQuizAttempts == 0)
                    throw new CustomException("Please allow max quiz attempts against this user.");

                // Looks for an existing retake row using the model's quiz parameter list for both
                // the WHERE clause and the bind values, so the two stay in step.
                query = new StringBuilder("SELECT * FROM LMS_LEARNER_ALLOW_RETAKE_T").Append(DB.GetWhereFromParam(model.GetParamListWithQuizz.ToArray()));                
                dt = DB.ExecuteQuery(query.ToString(), model.GetParamListWithQuizz.ToArray(),command);
                // First retake: insert a row with RETAKE_ALLOWED='Y' and MAX_ATTEMPTS=1, then
                // clear completion so the module can be taken again.
                if (dt.Rows.Count == 0)
                {
                    var paramList = model.GetParamListWithQuizz;
                    paramList.Add(new OracleParameter("RETAKE_ALLOWED", "Y"));
                    paramList.Add(new OracleParameter("MAX_ATTEMPTS", 1));
                    paramList.Add(new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name));
                    paramList.Add(new OracleParameter("CREATION_DATE", DBSyntax.GetSysdateObject()));
                    
                    string insertQuery = DB.GetInsertQueryFromParam("LMS_LEARNER_ALLOW_RETAKE_T", paramList.ToArray());
                    DB.ExecuteDML(insertQuery, paramList.ToArray(),command);

                    // Resetting COMPLETED to 'N' is what reopens the module. Without it the
                    // learner's track row would still show the quiz as done.
                    query = new StringBuilder("update LMS_LEARNER_MODULE_TRACK_T set COMPLETED='N'").Append(DB.GetWhereFromParam(model.GetParamList.ToArray()));
                    DB.ExecuteDML(query.ToString(), model.GetParamList.ToArray(), command);
                }
                else
                {
                    // A retake row whose MAX_ATTEMPTS is null falls through with no update and no
                    // error.
                    if(dt.Rows[0]["MAX_ATTEMPTS"]!=DBNull.Value)
                    {
                        int MAX_ATTEMPTS = Convert.ToInt32(dt.Rows[0]["MAX_ATTEMPTS"].ToString());
                        
                        // Example: with a limit of 3 and a stored MAX_ATTEMPTS of 1, the value
                        // becomes 2 and completion is reset. A stored value of 3 reaches the else
                        // branch and throws.
                        if (MAX_ATTEMPTS < maxQuizAttempts)
                        {
                            query = new StringBuilder("update LMS_LEARNER_ALLOW_RETAKE_T set MAX_ATTEMPTS=").Append(++MAX_ATTEMPTS).Append(DB.GetWhereFromParam(model.GetParamListWithQuizz.ToArray()));
                            DB.ExecuteDML(query.ToString(), model.GetParamListWithQuizz.ToArray(), command);

                            query = new StringBuilder("update LMS_LEARNER_MODULE_TRACK_T set COMPLETED='N'").Append(DB.GetWhereFromParam(model.GetParamList.ToArray()));
                            DB.ExecuteDML(query.ToString(), model.GetParamList.ToArray(), command);
                        }
                        else
                        {
                            // The message shows the course-level limit so the admin knows how far
                            // it must be raised before another retake.
                            throw new CustomException("Maximum quiz retake limit for this user is "+ maxQuizAttempts+". Please extend it to allow for retake.");                            
                        }
                    }
                }
                
            };
            transactionHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Throws CustomException("Quiz retake not allowed") when the learner's newest take is
        /// beyond the retake allowance. The check runs on the caller's command. It passes when the
        /// learner has no takes yet.
        /// </summary>
        public void CheckQuizzRetakeAllowed(LMSDataModel model, OracleCommand command)
        {
            StringBuilder query = new StringBuilder("select A.TAKE_ID,B.MAX_ATTEMPTS from LMS_QUIZZ_MARKS_T a  ");
            query.Append(" left join LMS_LEARNER_ALLOW_RETAKE_T b on (a.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND A.MODULE_MAIN_ID=B.MODULE_MAIN_ID AND A.QUIZZ_ID=B.QUIZZ_ID AND A.PERSON_ID=B.PERSON_ID)");
            query.Append(" where a.ORG_ID = :ORG_ID and a.COURSE_ID = :COURSE_ID and a.MODULE_ID = :MODULE_ID and a.MODULE_MAIN_ID = :MODULE_MAIN_ID and a.PERSON_ID = :PERSON_ID and a.QUIZZ_ID = :QUIZZ_ID")
                .Append(" and a.TAKE_ID=(SELECT MAX(T.TAKE_ID) FROM  LMS_QUIZZ_MARKS_T T WHERE a.ORG_ID=T.ORG_ID AND A.COURSE_ID=T.COURSE_ID AND A.MODULE_MAIN_ID=T.MODULE_MAIN_ID AND A.QUIZZ_ID=T.QUIZZ_ID AND A.PERSON_ID=T.PERSON_ID ) ");
            // The subquery picks the newest TAKE_ID for the person and quiz, so only the latest
            // take is judged.
            DataTable dt = DB.ExecuteQuery(query.ToString(), model.GetParamListWithQuizz.ToArray(), command);
            if (dt.Rows.Count > 0)
            {
                int TAKE_ID = 0;
                int MAX_ATTEMPTS = 0;
                // Example: newest take 3 with MAX_ATTEMPTS 2 throws, and newest take 2 with
                // MAX_ATTEMPTS 2 passes. A take that exists with no retake row (null MAX_ATTEMPTS)
                // always throws.
                if (dt.Rows[0]["TAKE_ID"] != DBNull.Value)
                {
                    TAKE_ID = Convert.ToInt32(dt.Rows[0]["TAKE_ID"].ToString());
                    if (dt.Rows[0]["MAX_ATTEMPTS"] != DBNull.Value)
                    {
                        MAX_ATTEMPTS = Convert.ToInt32(dt.Rows[0]["MAX_ATTEMPTS"].ToString());
                        if (TAKE_ID > MAX_ATTEMPTS)
                            throw new CustomException("Quiz retake not allowed");
                    }
                    else
                    {
                        throw new CustomException("Quiz retake not allowed");
                    }
                }
            }
        }

        /// <summary>
        /// Records a sub-module as completed for the learner. For a quiz module it also opens a new
        /// take in LMS_QUIZZ_MARKS_T with TOTAL_MARKS set and OBTAINED_MARKS 0.
        /// SaveQuizzQuestionAnswer and SaveQuizFeedback later update that newest take, so this call
        /// must come before them.
        /// </summary>
        public void MarkModuleComplete(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                // Deleting the matching track row first keeps one track row per key, so marking a
                // module complete again replaces the old row instead of adding another.
                StringBuilder query = new StringBuilder("DELETE FROM LMS_LEARNER_MODULE_TRACK_T ").Append(DB.GetWhereFromParam(model.GetParamList.ToArray()));
                DB.ExecuteDML(query.ToString(), model.GetParamList.ToArray(), command);

                query = new StringBuilder("INSERT INTO LMS_LEARNER_MODULE_TRACK_T(ORG_ID,COURSE_ID,PERSON_ID,MODULE_ID,COMPLETED,CREATED_BY,CREATION_DATE,MODULE_MAIN_ID) VALUES(");
                query.Append(model.ORG_ID).Append(",").Append(model.COURSE_ID).Append(",").Append(model.PERSON_ID).Append(",").Append(model.MODULE_ID).Append(",'Y',")
                    .Append(":CREATED_BY,SYSDATE,").Append(model.MODULE_MAIN_ID).Append(")");
                OracleParameter[] trackPrms = { new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name) };
                DB.ExecuteDML(query.ToString(), trackPrms, command);
                
                // A QUIZZ_ID of 0 marks a module with no quiz, and then no marks row is written.
                if(model.QUIZZ_ID!=0)
                {
                    // TOTAL_MARKS is the sum of SCORE over the quiz's questions, and NVL gives 0
                    // for a quiz with no questions.
                    query = new StringBuilder("select NVL(SUM(SCORE),0) from LMS_QUIZZ_QUESTION_T where ORG_ID=").Append(model.ORG_ID).Append(" AND COURSE_ID=").Append(model.COURSE_ID).Append(" AND QUIZZ_ID=").Append(model.QUIZZ_ID);
                    DataTable dt = DB.ExecuteQuery(query.ToString(), command);
                    int TOTAL_MARKS = Convert.ToInt32(dt.Rows[0][0].ToString());

                    query = new StringBuilder("select nvl(max(TAKE_ID),0) FROM LMS_QUIZZ_MARKS_T WHERE ORG_ID=")
                        .Append(model.ORG_ID).Append(" AND COURSE_ID=").Append(model.COURSE_ID)
                        .Append(" AND PERSON_ID=").Append(model.PERSON_ID).Append(" AND MODULE_ID=").Append(model.MODULE_ID).Append(" AND MODULE_MAIN_ID=").Append(model.MODULE_MAIN_ID);
                    dt = DB.ExecuteQuery(query.ToString(),command);
                    // The new take number is the current maximum plus one. With no earlier takes,
                    // nvl gives 0, so the first take is 1; after takes 1 and 2, the next is 3.
                    int TAKE_ID = Convert.ToInt32(dt.Rows[0][0].ToString())+1;

                    // OBTAINED_MARKS starts at 0. It is filled in afterwards by
                    // SaveQuizzQuestionAnswer, which updates the row with the highest TAKE_ID.
                    query = new StringBuilder("INSERT INTO LMS_QUIZZ_MARKS_T (ORG_ID,COURSE_ID,PERSON_ID,MODULE_ID,MODULE_MAIN_ID,QUIZZ_ID,TOTAL_MARKS,OBTAINED_MARKS,CREATED_BY,CREATION_DATE,TAKE_ID)");
                    query.Append(" VALUES(").Append(model.ORG_ID).Append(",").Append(model.COURSE_ID).Append(",").Append(model.PERSON_ID).Append(",").Append(model.MODULE_ID)
                    .Append(",").Append(model.MODULE_MAIN_ID).Append(",").Append(model.QUIZZ_ID).Append(",").Append(TOTAL_MARKS)
                    .Append(",0,:CREATED_BY, SYSDATE,").Append(TAKE_ID).Append(")");

                    DB.ExecuteDML(query.ToString(), trackPrms, command);
                }
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Removes a course and its dependent rows in one transaction: main modules, modules,
        /// notes, team, quizzes, files and feedback mapping. Every statement filters by ORG_ID and
        /// COURSE_ID. Tables not listed here, such as learner tracks and quiz marks, are not
        /// touched.
        /// </summary>
        public void DeleteCourse(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder query = new StringBuilder();
                OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID) };

                query = new StringBuilder("delete from LMS_COURSE_MODULE_MAIN_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_MODULE_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_NOTE_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_TEAM_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_QUIZZ_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_FILE_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("delete from LMS_COURSE_FEEDBACK_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);

                // The course header row is deleted last, after all the rows that refer to it.
                query = new StringBuilder("delete from LMS_COURSE_T ").Append(DB.GetWhereFromParam(prms));
                DB.ExecuteDML(query.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Stores model.EXTRA_COMMENTS as QUIZ_FEEDBACK on the learner's newest take of the module.
        /// When no take exists, TAKE_ID is 0 and the UPDATE matches no row.
        /// </summary>
        public void SaveQuizFeedback(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                // Takes are found by org, course, person, module and main module only. QUIZZ_ID is
                // not part of this lookup.
                StringBuilder query = new StringBuilder("select nvl(max(TAKE_ID),0) FROM LMS_QUIZZ_MARKS_T WHERE ORG_ID=")
                        .Append(model.ORG_ID).Append(" AND COURSE_ID=").Append(model.COURSE_ID)
                        .Append(" AND PERSON_ID=").Append(model.PERSON_ID).Append(" AND MODULE_ID=").Append(model.MODULE_ID).Append(" AND MODULE_MAIN_ID=").Append(model.MODULE_MAIN_ID);
                DataTable dt = DB.ExecuteQuery(query.ToString(), command);
                int TAKE_ID = Convert.ToInt32(dt.Rows[0][0].ToString());

                query = new StringBuilder("update LMS_QUIZZ_MARKS_T set QUIZ_FEEDBACK=:QUIZ_FEEDBACK WHERE ORG_ID=")
                        .Append(model.ORG_ID).Append(" AND COURSE_ID=").Append(model.COURSE_ID)
                        .Append(" AND PERSON_ID=").Append(model.PERSON_ID).Append(" AND MODULE_ID=").Append(model.MODULE_ID).Append(" AND MODULE_MAIN_ID=").Append(model.MODULE_MAIN_ID)
                        .Append(" and TAKE_ID=").Append(TAKE_ID);
                OracleParameter[] prms = { new OracleParameter("QUIZ_FEEDBACK", model.EXTRA_COMMENTS) };
                DB.ExecuteDML(query.ToString(), prms);

            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Saves the learner's answers for the newest take and then writes the score.
        /// MarkModuleComplete must have opened the take first; otherwise TAKE_ID is 0 and the final
        /// UPDATE changes nothing, while the answers are still stored under take 0.
        /// </summary>
        public void SaveQuizzQuestionAnswer(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder query = new StringBuilder();
                // Uses the same newest-take lookup as MarkModuleComplete, without adding one, so
                // the answers attach to the take that call just created.
                query = new StringBuilder("select nvl(max(TAKE_ID),0) FROM LMS_QUIZZ_MARKS_T WHERE ORG_ID=")
                        .Append(model.ORG_ID).Append(" AND COURSE_ID=").Append(model.COURSE_ID)
                        .Append(" AND PERSON_ID=").Append(model.PERSON_ID).Append(" AND MODULE_ID=").Append(model.MODULE_ID).Append(" AND MODULE_MAIN_ID=").Append(model.MODULE_MAIN_ID);
                DataTable dt = DB.ExecuteQuery(query.ToString(), command);
                int TAKE_ID = Convert.ToInt32(dt.Rows[0][0].ToString());

                foreach (LMSQuestionModel question in model.QuestionList)
                {
                    // Questions left unanswered arrive as an empty string or "[]" and are skipped,
                    // so only answered questions get a row. A null ANSWER passes both tests and is
                    // inserted.
                    if (question.ANSWER != "" && question.ANSWER != "[]")
                    {
                        query = new StringBuilder("INSERT INTO LMS_LEARNER_QUIZZ_ANSWER_T (ORG_ID,COURSE_ID,PERSON_ID,MODULE_ID,QUIZZ_ID,QUESTION_ID,ANSWER,CREATED_BY,CREATION_DATE,MODULE_MAIN_ID,TAKE_ID)");
                        query.Append(" VALUES(:ORG_ID,:COURSE_ID,:PERSON_ID,:MODULE_ID,:QUIZZ_ID,:QUESTION_ID,:ANSWER,:CREATED_BY, SYSDATE,:MODULE_MAIN_ID,:TAKE_ID)");
                        OracleParameter[] prms = {
                        new OracleParameter("ORG_ID", model.ORG_ID),new OracleParameter("COURSE_ID", model.COURSE_ID),new OracleParameter("PERSON_ID", model.PERSON_ID),
                        new OracleParameter("MODULE_ID", model.MODULE_ID),new OracleParameter("QUIZZ_ID", model.QUIZZ_ID),new OracleParameter("QUESTION_ID", question.QUESTION_ID),new OracleParameter("ANSWER", question.ANSWER),new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name),new OracleParameter("MODULE_MAIN_ID", model.MODULE_MAIN_ID),
                        new OracleParameter("TAKE_ID",TAKE_ID)};

                        DB.ExecuteDML(query.ToString(), prms.ToArray(), command);
                    }

                }

                // OBTAINED_MARKS is taken as given from the model; no score is computed here. It
                // is written only to the row whose TAKE_ID matches.
                query = new StringBuilder("update LMS_QUIZZ_MARKS_T set OBTAINED_MARKS=").Append(model.OBTAINED_MARKS);
                query.Append(" where ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_ID=:MODULE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND QUIZZ_ID=:QUIZZ_ID AND PERSON_ID=:PERSON_ID AND TAKE_ID=:TAKE_ID");
                OracleParameter[] prms2 = {
                        new OracleParameter("ORG_ID", model.ORG_ID),new OracleParameter("COURSE_ID", model.COURSE_ID),new OracleParameter("MODULE_ID", model.MODULE_ID),new OracleParameter("MODULE_MAIN_ID", model.MODULE_MAIN_ID),new OracleParameter("QUIZZ_ID", model.QUIZZ_ID),new OracleParameter("PERSON_ID", model.PERSON_ID), new OracleParameter("TAKE_ID", TAKE_ID)};

                DB.ExecuteDML(query.ToString(), prms2, command);
            };
            transactionHandler.ExecuteTransaction(body);

        }
        /// <summary>
        /// Enrols the learner at once when the course has SELF_ENROLL_ENABLE='Y'; otherwise it
        /// records an enrolment request. Returns the status message, or an empty string when the
        /// course does not exist and nothing is written.
        /// </summary>
        public string RequestForEnroll(LMSDataModel model)
        {
            string outputMsg = "";
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> prms = new List<OracleParameter>();
                prms.Add(new OracleParameter("ORG_ID",model.ORG_ID));
                prms.Add(new OracleParameter("COURSE_ID",model.COURSE_ID));
                StringBuilder query = new StringBuilder("SELECT ").Append(DBSyntax.NVL).Append("(SELF_ENROLL_ENABLE,'N') FROM LMS_COURSE_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID");
                DataTable dt = DB.ExecuteQuery(query.ToString(),prms.ToArray(),command);
                // The SELECT returns a row only when the course exists, so a wrong course id
                // leaves outputMsg empty.
                if(dt.Rows.Count>0)
                {
                    prms = new List<OracleParameter>();
                    prms.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                    prms.Add(new OracleParameter("COURSE_ID", model.COURSE_ID));
                    prms.Add(new OracleParameter("PERSON_ID", model.PERSON_ID));
                    prms.Add(new OracleParameter("CREATED_BY",UserGlobals.GetUserName()));
                    prms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                    // Self-enrolment inserts the team row with a JOINING_DATE and emails the
                    // learner on the same command. The request path leaves out JOINING_DATE and
                    // sends no email.
                    if (dt.Rows[0][0].ToString() == "Y")
                    {
                        prms.Add(new OracleParameter("JOINING_DATE",DateTime.Now));

                        string insertQuery = DB.GetInsertQueryFromParam("LMS_COURSE_TEAM_T", prms.ToArray());
                        DB.ExecuteDML(insertQuery.ToString(), prms.ToArray(), command);

                        SendEmail(model, command);
                        outputMsg = "Enrolled in course successfuly";
                    }
                    else
                    {
                        // The request row has the same columns except JOINING_DATE.
                        // GetOtherCourses reads it as REQUEST_SENT, and GetCourseEnrollmentRequest
                        // lists it for approval.
                        string insertQuery = DB.GetInsertQueryFromParam("LMS_COURSE_RQUEST_ENROLL_T", prms.ToArray());
                        DB.ExecuteDML(insertQuery.ToString(), prms.ToArray(), command);
                        outputMsg = "Enrollment Request Submitted successfuly";
                    }
                    
                }

            };
            transactionHandler.ExecuteTransaction(body);
            return outputMsg;
        }

        /// <summary>
        /// Turns an enrolment request into a team membership by inserting the team row dated now.
        /// The request row itself stays in place; GetCourseEnrollmentRequest shows it as accepted
        /// through its join.
        /// </summary>
        public void AcceptCourseEnrollmentRequest(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                List<OracleParameter> prms = new List<OracleParameter>();
                prms.Add(new OracleParameter("ORG_ID", model.ORG_ID));
                prms.Add(new OracleParameter("COURSE_ID", model.COURSE_ID));
                prms.Add(new OracleParameter("PERSON_ID", model.PERSON_ID));
                prms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                prms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                prms.Add(new OracleParameter("JOINING_DATE", DateTime.Now));

                string insertQuery = DB.GetInsertQueryFromParam("LMS_COURSE_TEAM_T", prms.ToArray());
                DB.ExecuteDML(insertQuery.ToString(), prms.ToArray(), command);

                // The enrolment email is sent only for published courses, so learners added to a
                // draft course are not notified.
                if(IsCoursePublished(model.ORG_ID,model.COURSE_ID))
                SendEmail(model, command);

            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Assigns every listed person to every listed course. Both lists are comma-separated id
        /// strings. Pairs already on the team are skipped, and a new member is emailed only when
        /// the course is published.
        /// </summary>
        public void BulkAssignCourse(string ORG_ID, string COURSES,string PERSONS)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                LMSDataModel model = new LMSDataModel();
                model.ORG_ID = Convert.ToInt32(ORG_ID);
                StringBuilder query = new StringBuilder();
                // Split keeps empty entries, so a trailing comma such as "4,5," yields an empty
                // id, and Convert.ToInt32 throws FormatException on it.
                string[] allCourseIds = COURSES.Split(',');
                string[] allPersonIds = PERSONS.Split(',');
                bool published = false;
                foreach (string courseId in allCourseIds)
                {
                    model.COURSE_ID = Convert.ToInt32(courseId);
                    // Published status is read once per course, not once per person.
                    published =IsCoursePublished(model.ORG_ID, model.COURSE_ID);

                    foreach (string personId in allPersonIds)
                    {
                        model.PERSON_ID = Convert.ToInt32(personId);
                        query = new StringBuilder("SELECT * FROM LMS_COURSE_TEAM_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                        OracleParameter[] prms = { new OracleParameter("ORG_ID", ORG_ID), new OracleParameter("COURSE_ID", courseId) , new OracleParameter("PERSON_ID", personId) };                        
                        DataTable dt = DB.ExecuteQuery(query.ToString(),prms, command);
                        // The existence check keeps the insert from adding a second team row for
                        // the same course and person.
                        if (dt.Rows.Count == 0)
                        {                            
                            List<OracleParameter> _prms = new List<OracleParameter>();
                            _prms.Add(new OracleParameter("ORG_ID",ORG_ID));
                            _prms.Add(new OracleParameter("COURSE_ID", courseId));
                            _prms.Add(new OracleParameter("PERSON_ID", personId));
                            _prms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            _prms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                            _prms.Add(new OracleParameter("JOINING_DATE", DateTime.Now));


                            string insertQuery =  DB.GetInsertQueryFromParam("LMS_COURSE_TEAM_T",_prms.ToArray());
                            DB.ExecuteDML(insertQuery.ToString(), _prms.ToArray(), command);
                            // SendEmail reads model.COURSE_ID and model.PERSON_ID, which were
                            // updated in the loops just before this call.
                            if(published)
                            SendEmail(model, command);

                        }
                    }
                }                
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Throws CustomException when the course id does not exist in the organisation. It runs on
        /// the caller's command, and UploadExcel uses it to stop on bad rows.
        /// </summary>
        public static void ValidateCourse(int OrgId, int CourseId, OracleCommand command)
        {            
            StringBuilder sbQuery = new StringBuilder("select * from lms_course_t where ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms, command);
            if (dt.Rows.Count==0)
                throw new CustomException("Course does not exist. Wrong course Id mentioned");
        }
        /// <summary>
        /// Throws CustomException when the employee id does not exist in the organisation. It runs
        /// on the caller's command.
        /// </summary>
        public void ValidateEmployee(int OrgId, int employeeId, OracleCommand command)
        {
            StringBuilder sbQuery = new StringBuilder("select * from EMPLOYEE where ORG_ID=:ORG_ID AND EMPLOYEEID=:EMPLOYEEID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("EMPLOYEEID", employeeId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms, command);
            if (dt.Rows.Count == 0)
                throw new CustomException("Employee does not exist. Wrong Employee Id mentioned");
        }

        /// <summary>
        /// Returns the learner's quiz marks for a course, summing the best TOTAL_MARKS and
        /// OBTAINED_MARKS of each module.
        /// </summary>
        public DataTable GetOverallQuizzScore(LMSDataModel model)
        {            
            // GROUP BY makes one group per module, MAX picks the highest value within each, and
            // the outer SUM adds them up. For example, module A with takes of 6 and 8 out of 10
            // and module B with 5 out of 5 give TOTAL_MARKS 15 and OBTAINED_MARKS 13. NVL turns a
            // null sum into 1.
            StringBuilder sbQuery = new StringBuilder("select nvl(SUM(MAX(A.TOTAL_MARKS)),1)TOTAL_MARKS,nvl(SUM(MAX(A.OBTAINED_MARKS)),1)OBTAINED_MARKS");
            sbQuery.Append(" from LMS_QUIZZ_MARKS_T A WHERE A.ORG_ID=:ORG_ID AND  A.COURSE_ID=:COURSE_ID AND A.PERSON_ID=:PERSON_ID GROUP BY (A.MODULE_MAIN_ID,A.MODULE_ID)");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID),new OracleParameter("COURSE_ID",model.COURSE_ID),new OracleParameter("PERSON_ID", model.PERSON_ID)};
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the course mappings of one bank question. GetQuestionBank calls it once per
        /// question.
        /// </summary>
        public DataTable GetQuestionBankCourseMapping(string ORG_ID, string QUESTION_ID)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT * FROM LMS_QUESTION_BANK_COURSE_MAP_T WHERE ORG_ID=:ORG_ID AND QUESTION_ID=:QUESTION_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID",ORG_ID), new OracleParameter("QUESTION_ID", QUESTION_ID)};
            return DB.ExecuteQuery(sbQuery.ToString(),prms);
        }

        /// <summary>
        /// Lists the enrolment requests for a course with the employee's display name.
        /// ACCEPT_REQUESTED is 'Y' once the person has a team row for the course.
        /// </summary>
        public DataTable GetCourseEnrollmentRequest(LMSDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT A.*,E.FirstName||' '||E.MiddleName||' '||E.LastName ||' ('|| E.EMPLOYEENUMBER ||')' as EmployeeNameFull,CASE WHEN B.PERSON_ID IS NULL THEN 'N' ELSE 'Y' END AS ACCEPT_REQUESTED  FROM LMS_COURSE_RQUEST_ENROLL_T A");
            sbQuery.Append(" LEFT JOIN EMPLOYEE E ON (A.ORG_ID=E.ORG_ID AND A.PERSON_ID=E.EMPLOYEEID)");
            sbQuery.Append(" LEFT JOIN LMS_COURSE_TEAM_T B ON (A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND A.PERSON_ID=B.PERSON_ID)");
            sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND A.COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the learner's completed-module percentage for a course, truncated to an int. For
        /// example, 5 completed of 6 modules gives 83. It returns 0 when nothing is completed or
        /// the course has no modules, which also avoids dividing by zero.
        /// </summary>
        public Int32 GetLearnerCompletionPercentage(LMSDataModel model)
        {
            Int32 PERCENATAGE = 0;
            StringBuilder sbQuery = new StringBuilder("select count(a.module_id) from LMS_LEARNER_MODULE_TRACK_T a where a.org_id=").Append(model.ORG_ID).Append(" and a.course_id=").Append(model.COURSE_ID).Append(" and a.person_id=").Append(model.PERSON_ID).Append(" AND A.COMPLETED='Y'");
            int userProgressCount = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString()).Rows[0][0].ToString());

            sbQuery = new StringBuilder("select count(a.module_id) from lms_course_module_t a where a.org_id =").Append(model.ORG_ID).Append("  and a.course_id = ").Append(model.COURSE_ID);
            int courseModuleCount = Convert.ToInt32(DB.ExecuteQuery(sbQuery.ToString()).Rows[0][0].ToString());

            if (userProgressCount != 0 && courseModuleCount != 0)
            {
                PERCENATAGE = (int)((double)userProgressCount / courseModuleCount * 100);
            }
            return PERCENATAGE;
        }

        /// <summary>
        /// Replaces the learner's feedback for a course: earlier answers and the feedback header
        /// row are deleted and written again from the model. Saving a draft and then submitting
        /// therefore leaves one set of rows, with SUBMISSION_STATUS taken from model.SUBMIT.
        /// </summary>
        public void SaveFeedbackQuestionAnswer(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                StringBuilder query = new StringBuilder();

                // Clearing the old answers first means a question answered before but left blank
                // now has no row.
                query = new StringBuilder("delete from LMS_LEARNER_FEEDBACK_ANSWER_T where ORG_ID=").Append(model.ORG_ID);
                query.Append(" AND COURSE_ID=").Append(model.COURSE_ID).Append(" and PERSON_ID=").Append(model.PERSON_ID);
                DB.ExecuteDML(query.ToString(), command);
                
                foreach (LMSQuestionModel question in model.QuestionList)
                {
                    // As with quiz answers, an empty string or "[]" means unanswered and gets no
                    // row.
                    if (question.ANSWER != "" && question.ANSWER != "[]")
                    {
                        query = new StringBuilder("INSERT INTO LMS_LEARNER_FEEDBACK_ANSWER_T (ORG_ID,COURSE_ID,QUESTION_ID,PERSON_ID,FEEDBACK_ID,ANSWER,CREATED_BY,CREATION_DATE)");
                        query.Append(" VALUES(:ORG_ID,:COURSE_ID,:QUESTION_ID,:PERSON_ID,:FEEDBACK_ID,:ANSWER,:CREATED_BY,SYSDATE)");
                        OracleParameter[] prms = {
                        new OracleParameter("ORG_ID", model.ORG_ID),new OracleParameter("COURSE_ID", model.COURSE_ID),new OracleParameter("QUESTION_ID", question.QUESTION_ID),
                        new OracleParameter("PERSON_ID", model.PERSON_ID),new OracleParameter("FEEDBACK_ID", model.FEEDBACK_ID),new OracleParameter("ANSWER", question.ANSWER),new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name)};
                        DB.ExecuteDML(query.ToString(), prms.ToArray(), command);
                        
                    }
                }

                // The header row is deleted and inserted again rather than updated, so the code
                // works the same whether or not a header existed.
                query = new StringBuilder("delete from LMS_LEARNER_COURSE_FEEDBACK where ORG_ID=").Append(model.ORG_ID);
                query.Append(" AND COURSE_ID=").Append(model.COURSE_ID).Append(" and PERSON_ID=").Append(model.PERSON_ID);
                DB.ExecuteDML(query.ToString(), command);

                query = new StringBuilder("INSERT INTO LMS_LEARNER_COURSE_FEEDBACK (ORG_ID,COURSE_ID,PERSON_ID,FEEDBACK_ID,COMMENTS,SUBMISSION_STATUS,CREATED_BY,CREATION_DATE)");
                query.Append(" VALUES (").Append(model.ORG_ID).Append(",").Append(model.COURSE_ID).Append(",").Append(model.PERSON_ID).Append(",").Append(model.FEEDBACK_ID).Append(",:COMMENTS,:SUBMISSION_STATUS,:CREATED_BY,SYSDATE)");
                OracleParameter[] feedbackPrms = { new OracleParameter("COMMENTS", model.EXTRA_COMMENTS), new OracleParameter("SUBMISSION_STATUS", model.SUBMIT), new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name) };
                DB.ExecuteDML(query.ToString(), feedbackPrms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Copies one quiz question (QuestionId) and its answers from the course quiz into the
        /// question bank under a new bank id.
        /// </summary>
        public void CopyQuestionToQuestionBank(LMSDataModel model, string QuestionId)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                OracleParameter[] prms = {new OracleParameter("ORG_ID", model.ORG_ID)};

                StringBuilder query = new StringBuilder("select nvl(max(QUESTION_ID),0) FROM LMS_QUESTION_BANK_T WHERE ORG_ID=:ORG_ID");
                DataTable dt = DB.ExecuteQuery(query.ToString(), prms, command);
                // The new bank id is the organisation's highest QUESTION_ID plus one. An empty
                // bank gives 1, and a bank topping out at 12 gives 13.
                int QUESTION_ID = Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;

                query = new StringBuilder("INSERT INTO LMS_QUESTION_BANK_T(ORG_ID,QUESTION_ID,QUEST_DESCRIPTION,QUEST_TYPE,ACTIVE,SCORE,DISPLAY_ORDER,CREATION_DATE,CREATED_BY)");
                // INSERT ... SELECT copies the question columns straight from
                // LMS_QUIZZ_QUESTION_T. If the source question does not exist, no row is inserted
                // and no error is raised.
                query.Append(" (SELECT ORG_ID,:MAX_QUESTION_ID,QUEST_DESCRIPTION,QUEST_TYPE,ACTIVE,SCORE,DISPLAY_ORDER,sysdate,:CREATED_BY")
                    .Append(" FROM LMS_QUIZZ_QUESTION_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND QUIZZ_ID=:QUIZZ_ID AND QUESTION_ID=:QUESTION_ID)");
                prms = new OracleParameter[]{ new OracleParameter("MAX_QUESTION_ID", QUESTION_ID) , new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name), new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID),new OracleParameter("QUIZZ_ID", model.QUIZZ_ID), new OracleParameter("QUESTION_ID", QuestionId) };
                DB.ExecuteDML(query.ToString(), prms, command);

                query = new StringBuilder("INSERT INTO LMS_QUESTION_BANK_ANSWER_T(ORG_ID,QUESTION_ID,ANSWER_ID,ANSWER_DESCRIPTION,ISCORRECT,CREATION_DATE,CREATED_BY)");
                query.Append(" (SELECT ORG_ID,:MAX_QUESTION_ID,ANSWER_ID,ANSWER_DESCRIPTION,ISCORRECT,sysdate,:CREATED_BY")
                    .Append(" FROM LMS_QUESTION_ANSWER_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND QUIZZ_ID=:QUIZZ_ID AND QUESTION_ID=:QUESTION_ID)");
                // The same parameter array is reused, so the answers get the same MAX_QUESTION_ID
                // as the question and stay linked to it.
                DB.ExecuteDML(query.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }
        /// <summary>
        /// Copies the selected bank questions and their answers into a course quiz, numbering them
        /// after the quiz's current highest QUESTION_ID.
        /// </summary>
        public void SaveQuestionFromQuestionBank(LMSDataModel model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID), new OracleParameter("QUIZZ_ID", model.QUIZZ_ID) };

                StringBuilder query = new StringBuilder("select nvl(max(QUESTION_ID),0) FROM LMS_QUIZZ_QUESTION_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND QUIZZ_ID=:QUIZZ_ID");
                DataTable dt = DB.ExecuteQuery(query.ToString(), prms, command);
                // Holds the current maximum. The pre-increment in the loop gives each copied
                // question the next number; with a maximum of 4 and two questions, they become 5
                // and 6.
                int QUESTION_ID = Convert.ToInt32(dt.Rows[0][0].ToString());
                OracleParameter[] userPrms = { new OracleParameter("CREATED_BY", HttpContext.Current.User.Identity.Name) };

                foreach (LMSQuestionModel question in model.QuestionList)
                {
                    query = new StringBuilder("INSERT INTO LMS_QUIZZ_QUESTION_T(ORG_ID,COURSE_ID,QUIZZ_ID,QUESTION_ID,QUEST_DESCRIPTION,QUEST_TYPE,ACTIVE,SCORE,DISPLAY_ORDER,CREATION_DATE,CREATED_BY)");
                    // ++QUESTION_ID runs here, before the answers insert, which then reuses the
                    // value without incrementing so the answers match their question.
                    query.Append(" (SELECT ORG_ID,").Append(model.COURSE_ID).Append(",").Append(model.QUIZZ_ID).Append(",").Append(++QUESTION_ID).Append(",")
                    .Append("QUEST_DESCRIPTION,QUEST_TYPE,ACTIVE,SCORE,DISPLAY_ORDER,sysdate,:CREATED_BY")
                    .Append(" FROM LMS_QUESTION_BANK_T WHERE ORG_ID=").Append(model.ORG_ID).Append(" AND QUESTION_ID=").Append(question.QUESTION_ID).Append(")");
                    DB.ExecuteDML(query.ToString(), userPrms, command);

                    query = new StringBuilder("INSERT INTO LMS_QUESTION_ANSWER_T(ORG_ID,COURSE_ID,QUIZZ_ID,QUESTION_ID,ANSWER_ID,ANSWER_DESCRIPTION,ISCORRECT,CREATION_DATE,CREATED_BY)");
                    // All answers of the bank question are copied with their ANSWER_ID and
                    // ISCORRECT values unchanged.
                    query.Append(" (SELECT ORG_ID,").Append(model.COURSE_ID).Append(",").Append(model.QUIZZ_ID).Append(",").Append(QUESTION_ID).Append(",")
                        .Append("ANSWER_ID,ANSWER_DESCRIPTION,ISCORRECT,sysdate,:CREATED_BY")
                        .Append(" FROM LMS_QUESTION_BANK_ANSWER_T WHERE ORG_ID=").Append(model.ORG_ID).Append(" AND QUESTION_ID=").Append(question.QUESTION_ID).Append(")");
                    DB.ExecuteDML(query.ToString(), userPrms, command);
                }
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Returns one row per course enrolment of the employee, with progress percentage and last
        /// activity date. COURSE_COMPLETED is set to 'Y' only when progress is exactly 100 and the
        /// overall quiz score is at least 50 percent.
        /// </summary>
        public DataTable GetEmployeeTrainingHistory(LMSDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select B.EMPLOYEENUMBER,C.COURSE_ID,c.course_name,B.FirstName||' '||B.MiddleName||' '||B.LastName ||' ('|| EMPLOYEENUMBER ||')'  AS FULLNAME,A.PERSON_ID ,");
            // PROGRESS_PERCENATAGE divides completed track rows by module count, with 0 modules
            // replaced by 1 to avoid dividing by zero. COURSE_COMPLETED starts as the constant 'N'
            // so the loop can overwrite it.
            sbQuery.Append(" 'N' AS COURSE_COMPLETED,(((SELECT COUNT(TT.MODULE_ID) FROM LMS_LEARNER_MODULE_TRACK_T TT WHERE TT.ORG_ID=A.ORG_ID AND TT.COURSE_ID=A.COURSE_ID AND TT.PERSON_ID=A.PERSON_ID AND TT.COMPLETED='Y') /(SELECT case when COUNT(MM.MODULE_ID)=0 then 1 else COUNT(MM.MODULE_ID)end FROM lms_course_module_t MM WHERE MM.ORG_ID=A.ORG_ID AND MM.COURSE_ID=A.COURSE_ID ))*100) AS PROGRESS_PERCENATAGE");
            sbQuery.Append(" ,(SELECT to_char(MAX(CREATION_DATE),'dd-Mon-yyyy') FROM LMS_LEARNER_MODULE_TRACK_T WHERE ORG_ID=A.ORG_ID AND COURSE_ID=A.COURSE_ID AND PERSON_ID=A.PERSON_ID) AS COURSE_COMPLETION_DATE");
            sbQuery.Append(" from lms_course_team_t a left join employee b on(a.org_id = b.org_id and a.person_id = b.employeeid) ");
            sbQuery.Append(" left join lms_course_t c on (a.org_id=c.org_id and a.course_id=c.course_id)");
            sbQuery.Append(" WHERE A.ORG_ID = ").Append(model.ORG_ID);
            sbQuery.Append(" AND A.PERSON_ID IN( ").Append(model.PERSON_ID).Append(")");
            DataTable dtall = DB.ExecuteQuery(sbQuery.ToString());

            foreach (DataRow dr in dtall.Rows)
            {
                double PROGRESS_PERCENATAGE = Convert.ToDouble(dr["PROGRESS_PERCENATAGE"].ToString());
                // The check is an exact equality on the computed percentage: 6 of 6 gives 100,
                // while any shortfall keeps 'N'.
                if (PROGRESS_PERCENATAGE == 100)
                { 
                // Reuses the caller's model, so after this loop model.COURSE_ID holds the last
                // fully completed course.
                model.COURSE_ID = Convert.ToInt32(dr["COURSE_ID"].ToString());
                DataTable dt = GetOverallQuizzScore(model);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["TOTAL_MARKS"] != DBNull.Value && dt.Rows[0]["OBTAINED_MARKS"] != DBNull.Value)
                    {

                        double TOTAL_MARKS = Convert.ToDouble(dt.Rows[0]["TOTAL_MARKS"].ToString());
                        double OBTAINED_MARKS = Convert.ToDouble(dt.Rows[0]["OBTAINED_MARKS"].ToString());

                        // For example, 40 obtained of 80 total gives 50, which counts as
                        // completed. When the learner has no quiz marks, NVL makes both totals 1
                        // and the course counts as completed.
                        double percentage = (OBTAINED_MARKS / TOTAL_MARKS) * 100;
                        if (percentage >= 50)
                        {
                           dr["COURSE_COMPLETED"] = "Y";
                        }
                    }
                }
                }

            }

            return dtall;
        }
        /// <summary>
        /// Builds the LMS report: one row per team membership with employee, assignment, location,
        /// position, line manager, employee status, progress and dates. COURSES and PERSONS are
        /// optional comma-separated filters.
        /// </summary>
        public DataTable GetLMSReport(string ORG_ID,string COURSES, string PERSONS)
        {
            StringBuilder sbQuery = new StringBuilder("select B.EMPLOYEENUMBER,to_char(a.LAST_ACCESS_DATE,'").Append (DateFormats.DD_MON_YYYY_DASH).Append("') as LAST_ACCESS_DATE,c.course_name,B.FirstName||' '||B.MiddleName||' '||B.LastName ||' ('|| b.EMPLOYEENUMBER ||')'  AS FULLNAME,A.PERSON_ID ,");
            sbQuery.Append(" O.ORGANIZATIONNAME,b.OFFICIALEMAIL AS EMAIL,TO_CHAR(B.DATEOFJOINING,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') AS DATE_OF_JOINING,TO_CHAR(a.JOINING_DATE,'").Append(DateFormats.DD_MON_YYYY_DASH).Append("') AS ENROLLMENT_DATE,C.COURSE_CODE,");
            sbQuery.Append(" L.NAME AS LOCATION,P.POSITIONNAME AS DESIGNATION,M.FirstName||' '||M.MiddleName||' '||M.LastName ||' ('|| M.EMPLOYEENUMBER ||')'  AS LINE_MANAGER,");
            sbQuery.Append(" ASS.STATUS,dtl.description as EMPLOYEE_STATUS,");
            sbQuery.Append(" (((SELECT COUNT(TT.MODULE_ID) FROM LMS_LEARNER_MODULE_TRACK_T TT WHERE TT.ORG_ID=A.ORG_ID AND TT.COURSE_ID=A.COURSE_ID AND TT.PERSON_ID=A.PERSON_ID AND TT.COMPLETED='Y') /(SELECT case when COUNT(MM.MODULE_ID)=0 then 1 else COUNT(MM.MODULE_ID)end FROM lms_course_module_t MM WHERE MM.ORG_ID=A.ORG_ID AND MM.COURSE_ID=A.COURSE_ID ))*100) AS PROGRESS_PERCENATAGE");
            sbQuery.Append(" ,(SELECT to_char(MAX(CREATION_DATE),'dd-Mon-yyyy') FROM LMS_LEARNER_MODULE_TRACK_T WHERE ORG_ID=A.ORG_ID AND COURSE_ID=A.COURSE_ID AND PERSON_ID=A.PERSON_ID) AS COURSE_COMPLETION_DATE");
            sbQuery.Append(" from lms_course_team_t a left join employee b on(a.org_id = b.org_id and a.person_id = b.employeeid) ");
            sbQuery.Append(" left join lms_course_t c on (a.org_id=c.org_id and a.course_id=c.course_id)");
            sbQuery.Append(" LEFT JOIN ASSIGNMENTS ASS ON(B.ORG_ID=ASS.ORG_ID AND B.EMPLOYEEID=ASS.EMPLOYEEID)");
            sbQuery.Append(" LEFT JOIN LOCATIONS L ON (ASS.ORG_ID=L.ORG_ID AND ASS.LOCATIONID=L.ID)");
            sbQuery.Append(" LEFT JOIN EMPLOYEE M ON (ASS.ORG_ID=M.ORG_ID AND ASS.SUPERVISORNO=M.EMPLOYEEID)");
            sbQuery.Append(" LEFT JOIN POSITION P ON(ASS.ORG_ID=P.ORG_ID AND ASS.POSITIONID=P.POSITIONID)");
            // The Person Type setup is looked up under ProjectGlobalValues.HRMSAppId, and employee
            // status comes from matching its detail abbreviation to b.persontype as text.
            sbQuery.Append(" LEFT JOIN GEN_PARAM_SETUPHD_T gen ON (gen.org_id=ass.org_id and gen.setup_name='Person Type' and gen.application_id=").Append(WelneLix.CalvoVio.ProjectGlobalValues.HRMSAppId).Append(")");
            sbQuery.Append(" left join gen_param_setup_dtl_t dtl on (gen.org_id=dtl.org_id and gen.setup_id=dtl.setup_id and gen.application_id=dtl.application_id and dtl.abbreviation=TO_CHAR(b.persontype))");
            sbQuery.Append(" LEFT JOIN ORGANIZATIONS O ON (ASS.ORG_ID=O.ORG_ID AND ASS.ORGANIZATIONID=O.ORGANIZATIONID)");
            List<OracleParameter> prms = new List<OracleParameter>();
            sbQuery.Append(" WHERE A.ORG_ID = :ORG_ID");
            prms.Add(new OracleParameter("ORG_ID", ORG_ID));
            // Each filter is added only when its string is non-empty. GetInListParams turns the
            // list into named bind variables that it appends to the same parameter list.
            if(!string.IsNullOrEmpty(COURSES))
            sbQuery.Append(" AND A.COURSE_ID in( ").Append(GetInListParams("COURSE_ID", COURSES, prms)).Append(")");
                if (!string.IsNullOrEmpty(PERSONS))
                sbQuery.Append(" AND A.PERSON_ID IN( ").Append(GetInListParams("PERSON_ID", PERSONS, prms)).Append(")");

            return DB.ExecuteQuery(sbQuery.ToString(), prms.ToArray());
        }

        /// <summary>
        /// Expands a comma-separated list into bind placeholders and adds one trimmed parameter for
        /// each item. For example, prefix COURSE_ID and "5, 7" return ":COURSE_ID0,:COURSE_ID1" and
        /// add COURSE_ID0="5" and COURSE_ID1="7". An empty item still gets its own parameter.
        /// </summary>
        private static string GetInListParams(string prefix, string values, List<OracleParameter> prms)
        {
            string[] items = values.Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = ":" + prefix + i;
                prms.Add(new OracleParameter(prefix + i, items[i].Trim()));
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Inserts one learner feedback header from p1 to p5 without deleting earlier rows, unlike
        /// SaveFeedbackQuestionAnswer. p3 is the person and p4/p5 are comments and status. The id
        /// fields are converted to int before they are placed in the SQL text.
        /// </summary>
        public void SaveCourseFeedback(CommonParamsDataModelForPost model)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {
                int OrgId = Convert.ToInt32(model.o);
                int CourseId = Convert.ToInt32(model.p1);
                int FeedbackId = Convert.ToInt32(model.p2);
                int person_id = Convert.ToInt32(model.p3);
                string comments = model.p4;
                string submit = model.p5;
                string userId = HttpContext.Current.User.Identity.Name;

                StringBuilder query = new StringBuilder("INSERT INTO LMS_LEARNER_COURSE_FEEDBACK (ORG_ID,COURSE_ID,PERSON_ID,FEEDBACK_ID,COMMENTS,SUBMISSION_STATUS,CREATED_BY,CREATION_DATE)");
                query.Append(" VALUES (").Append(OrgId).Append(",").Append(CourseId).Append(",").Append(person_id).Append(",").Append(FeedbackId).Append(",:COMMENTS,:SUBMISSION_STATUS,:CREATED_BY,SYSDATE)");
                OracleParameter[] prms = { new OracleParameter("COMMENTS", comments), new OracleParameter("SUBMISSION_STATUS", submit), new OracleParameter("CREATED_BY", userId) };
                DB.ExecuteDML(query.ToString(), prms, command);
            };
            transactionHandler.ExecuteTransaction(body);
        }

        /// <summary>
        /// Throws CustomException when the course has no team rows. PublishCourse calls it only for
        /// private courses.
        /// </summary>
        public void CheckTeamMemberExist(string OrgId, string CourseId)
        {
            StringBuilder sbQuery = new StringBuilder("select count(*) from lms_course_team_t where org_id=:ORG_ID and course_id=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                    throw new CustomException("No Team Member assigned to this courese");
            }
        }

        /// <summary>
        /// Returns the questions of one quiz in display order, with the question-type description
        /// and ACTIVE shown as YES or NO. Any ACTIVE value other than 'Y', including null, shows as
        /// NO.
        /// </summary>
        public DataTable CustomQueryQuizzQuestion(CommonParamsDataModelForPost model)
        {

            StringBuilder sbQuery = new StringBuilder("select a.ORG_ID,A.COURSE_ID,A.QUIZZ_ID,A.QUESTION_ID,A.QUEST_DESCRIPTION,A.QUEST_TYPE,D.DESCRIPTION AS QUESTION_TYPE, CASE WHEN A.ACTIVE='Y' THEN 'YES' ELSE 'NO' END AS ACTIVE_DESC  ,A.ACTIVE,A.SCORE,A.DISPLAY_ORDER,TO_CHAR(A.CREATION_DATE,'DD/MM/YYYY')CREATION_DATE");
            sbQuery.Append(" from LMS_QUIZZ_QUESTION_T a");
            sbQuery.Append(" left join GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.SETUP_NAME='Question Type' AND H.APPLICATION_ID=:APPLICATION_ID)");
            sbQuery.Append(" left join GEN_PARAM_SETUP_DTL_T D ON (H.ORG_ID=D.ORG_ID AND H.APPLICATION_ID=D.APPLICATION_ID AND H.SETUP_ID=D.SETUP_ID AND A.QUEST_TYPE=D.ABBREVIATION)");
            sbQuery.Append(" where a.org_id=:ORG_ID and a.COURSE_ID=:COURSE_ID and a.QUIZZ_ID=:QUIZZ_ID ORDER BY A.DISPLAY_ORDER ASC");
            OracleParameter[] prms = { new OracleParameter("APPLICATION_ID", model.a), new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("QUIZZ_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the organisation's whole question bank. The COURSE column is filled with the
        /// comma-separated ids of the courses each question is mapped to.
        /// </summary>
        public DataTable GetQuestionBank(string OrgId, string AppId)
        {

            StringBuilder sbQuery = new StringBuilder("select ''AS COURSE,a.ORG_ID,A.QUESTION_ID,A.QUEST_DESCRIPTION,A.QUEST_TYPE,D.DESCRIPTION AS QUESTION_TYPE, CASE WHEN A.ACTIVE='Y' THEN 'YES' ELSE 'NO' END AS ACTIVE_DESC  ,A.ACTIVE,A.SCORE,A.DISPLAY_ORDER,TO_CHAR(A.CREATION_DATE,'DD/MM/YYYY')CREATION_DATE");
            sbQuery.Append(" from LMS_QUESTION_BANK_T a");
            sbQuery.Append(" left join GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.SETUP_NAME='Question Type' AND H.APPLICATION_ID=:APPLICATION_ID)");
            sbQuery.Append(" left join GEN_PARAM_SETUP_DTL_T D ON (H.ORG_ID=D.ORG_ID AND H.APPLICATION_ID=D.APPLICATION_ID AND H.SETUP_ID=D.SETUP_ID AND A.QUEST_TYPE=D.ABBREVIATION)");
            sbQuery.Append(" where a.org_id=:ORG_ID ORDER BY A.DISPLAY_ORDER ASC");
            OracleParameter[] prms = { new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("ORG_ID", OrgId) };
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString(), prms);
            // The extra query runs once per bank question. courses is reset for each row so ids do
            // not carry over; a question mapped to courses 3 and 8 gets "3,8".
            string courses = "";
            DataTable _dt = new DataTable();
            foreach (DataRow dr in dt.Rows)
            {
                courses = "";
                _dt = GetQuestionBankCourseMapping(OrgId, dr["QUESTION_ID"].ToString());
                foreach(DataRow _dr in _dt.Rows)
                {
                    if (!string.IsNullOrEmpty(courses)) courses += ",";
                    courses += _dr["COURSE_ID"].ToString();
                }
                dr["COURSE"] = courses;
            }
            return dt;
        }

        /// <summary>
        /// Returns the bank questions available to a course: those mapped to it and those not
        /// mapped to any course.
        /// </summary>
        public DataTable GetQuestionBankForCourse(string OrgId, string AppId, string CourseId)
        {

            StringBuilder sbQuery = new StringBuilder("SELECT d.DESCRIPtION AS QUESTION_TYPE,A.* FROM LMS_QUESTION_BANK_T A LEFT JOIN LMS_QUESTION_BANK_COURSE_MAP_T B ON (A.ORG_ID=B.ORG_ID AND A.QUESTION_ID=B.QUESTION_ID)");
            sbQuery.Append(" left join GEN_PARAM_SETUPHD_T H ON (A.ORG_ID=H.ORG_ID AND H.SETUP_NAME='Question Type' AND H.APPLICATION_ID=:APPLICATION_ID)");
            sbQuery.Append(" left join GEN_PARAM_SETUP_DTL_T D ON (H.ORG_ID=D.ORG_ID AND H.APPLICATION_ID=D.APPLICATION_ID AND H.SETUP_ID=D.SETUP_ID AND A.QUEST_TYPE=D.ABBREVIATION)");
            // NOT EXISTS catches questions with no mapping rows at all. A question mapped only to
            // other courses fails both tests and is left out.
            sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND (B.COURSE_ID=:COURSE_ID or not exists(select 'y' from LMS_QUESTION_BANK_COURSE_MAP_T WHERE A.ORG_ID=ORG_ID AND A.QUESTION_ID=QUESTION_ID))");
            OracleParameter[] prms = { new OracleParameter("APPLICATION_ID", AppId), new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);

        }

        /// <summary>
        /// Returns bank answers for the whole organisation, or for one question when QuestionId is
        /// given, ordered by question.
        /// </summary>
        public DataTable GetQuestionBankAnswer(string OrgId, string QuestionId = null)
        {
            StringBuilder sbQuery = new StringBuilder("select a.*");
            sbQuery.Append(" from LMS_QUESTION_BANK_ANSWER_T a");
            List<OracleParameter> prms = new List<OracleParameter>();
            sbQuery.Append(" where a.org_id=:ORG_ID");
            prms.Add(new OracleParameter("ORG_ID", OrgId));
            // Null and empty QuestionId are treated alike: no question filter is added.
            if (!string.IsNullOrEmpty(QuestionId))
            {
                sbQuery.Append(" and a.QUESTION_ID=:QUESTION_ID");
                prms.Add(new OracleParameter("QUESTION_ID", QuestionId));
            }

            sbQuery.Append(" order by a.QUESTION_ID ASC");
            return DB.ExecuteQuery(sbQuery.ToString(), prms.ToArray());
        }

        /// <summary>
        /// Returns a feedback form's questions with category text. SR_NO numbers them 1, 2, 3 in
        /// QUESTION_ID order, whatever their stored ids.
        /// </summary>
        public DataTable CustomQueryFeedbackQuestion(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("select b.category_desc,row_number() over(order by a.question_id  asc) as SR_NO,a.* from LMS_FEEDBACK_QUESTIONS_T a");
            sbQuery.Append(" left join LMS_FEEDBACK_QUESTION_CAT_T b on (a.org_id=b.org_id and a.question_category_id=b.question_category_id)");
            sbQuery.Append(" where a.org_id=:ORG_ID and a.feedback_id=:FEEDBACK_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("FEEDBACK_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Lists every team member of course p1 with their feedback status. The LEFT JOIN keeps
        /// members who never submitted, with FEEDBACK_ID and SUBMISSION_STATUS null.
        /// </summary>
        public DataTable GetFeedbackData(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT COALESCE(c.FirstName, '') || ' ' || COALESCE(c.MiddleName, '') || ' ' || COALESCE(c.LastName, '') ||' ('|| C.EMPLOYEENUMBER ||')' AS EmployeeName, B.person_id, a.FEEDBACK_ID,a.SUBMISSION_STATUS ");
            sbQuery.Append(" FROM LMS_COURSE_TEAM_T b");
            sbQuery.Append(" LEFT JOIN  LMS_LEARNER_COURSE_FEEDBACK a ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID AND A.PERSON_ID=B.PERSON_ID");
            sbQuery.Append(" LEFT OUTER JOIN employee c ON c.ORG_ID = b.ORG_ID AND b.PERSON_ID = c.EMPLOYEEID ");
            sbQuery.Append(" WHERE b.ORG_ID =:ORG_ID and  b.course_id=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Lists the files of course p1 with the uploader's display name, joined through
        /// UPLOAD_PERSON_ID.
        /// </summary>
        public DataTable GetCourseFiles(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT A.COURSE_ID,A.FILE_ID,A.ORG_ID,A.FILE_NAME,TO_CHAR(A.CREATION_DATE,'DD-Mon-YYYY')CREATION_DATE,A.CREATED_BY,COALESCE(B.FirstName, '') || ' ' || COALESCE(B.MiddleName, '') || ' ' || COALESCE(B.LastName, '') ||' ('|| B.EMPLOYEENUMBER ||')' AS EmployeeName FROM LMS_COURSE_FILE_T A");
            sbQuery.Append(" LEFT OUTER JOIN employee B ON A.ORG_ID = b.ORG_ID  AND A.UPLOAD_PERSON_ID = b.EMPLOYEEID");
            sbQuery.Append(" where a.ORG_ID=:ORG_ID and a.COURSE_ID=:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Lists courses that p1 created or where p2 is an admin team member, with the end date
        /// formatted as DD/MM/YYYY.
        /// </summary>
        public DataTable CustomCourseQuery(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT to_char(a.COURSE_END_DATE,'DD/MM/YYYY')COURSE_END_DATE, A.* FROM LMS_COURSE_T A");
            sbQuery.Append(" LEFT JOIN  LMS_COURSE_TEAM_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID AND B.IS_ADMIN='Y' ");
            sbQuery.Append(" WHERE A.ORG_ID=:ORG_ID AND (A.CREATED_BY=:CREATED_BY or  B.PERSON_ID=:PERSON_ID)");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("CREATED_BY", model.p1), new OracleParameter("PERSON_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns one learner's feedback answers; here p1 is the person and p2 the course, the
        /// opposite order of the neighbouring methods.
        /// </summary>
        public DataTable GetFeedbackAnswers(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT b.* from LMS_LEARNER_FEEDBACK_ANSWER_T b ");
            sbQuery.Append(" WHERE b.ORG_ID =:ORG_ID AND b.PERSON_ID =:PERSON_ID AND b.COURSE_ID =:COURSE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("PERSON_ID", model.p1), new OracleParameter("COURSE_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the feedback comments and submission status of learner p2 on course p1.
        /// </summary>
        public DataTable GetFeedbackComments(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT a.COMMENTS,a.SUBMISSION_STATUS FROM LMS_LEARNER_COURSE_FEEDBACK a ");
            sbQuery.Append(" LEFT OUTER JOIN LMS_COURSE_TEAM_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID AND a.PERSON_ID=b.PERSON_ID");
            sbQuery.Append(" WHERE a.ORG_ID =:ORG_ID AND a.COURSE_ID =:COURSE_ID AND a.PERSON_ID =:PERSON_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("PERSON_ID", model.p2) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns every module of course p1 with learner p2's completion, the chosen quiz take's
        /// marks and retake settings, ordered by main module and module.
        /// </summary>
        public DataTable GetTeamProgress(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT  P.RETAKE_ALLOWED,B.MODULE_MAIN_ID,m.TAKE_ID,P.MAX_ATTEMPTS,a.*,MM.MODULE_NAME as MAIN_MODULE,B.MODULE_NAME,M.OBTAINED_MARKS,M.TOTAL_MARKS AS MARKS,M.QUIZZ_ID,M.PERSON_ID,B.MODULE_TYPE,A.COMPLETED,T.MODULE_TYPE AS MODULE_TYPE_DESC FROM LMS_COURSE_MODULE_T B ");
            sbQuery.Append(" LEFT JOIN LMS_LEARNER_MODULE_TRACK_T A ON (A.ORG_ID=B.ORG_ID AND A.COURSE_ID=B.COURSE_ID AND A.MODULE_ID=B.MODULE_ID  AND a.PERSON_ID =:PERSON_ID)");
            sbQuery.Append(" LEFT JOIN LMS_QUIZZ_MARKS_T M ON(A.ORG_ID=M.ORG_ID AND A.COURSE_ID=M.COURSE_ID and a.person_id=m.person_id AND A.MODULE_ID=M.MODULE_ID AND B.QUIZZ_ID=M.QUIZZ_ID ");
            // The take chosen is the highest TAKE_ID among the takes that reached the best
            // OBTAINED_MARKS. For example, takes 1, 2, 3 scoring 7, 9, 9 give take 3; scores 9, 7
            // give take 1.
            sbQuery.Append(" AND M.TAKE_ID=(SELECT MAX(MM.TAKE_ID) FROM LMS_QUIZZ_MARKS_T MM WHERE MM.ORG_ID=M.ORG_ID AND MM.COURSE_ID=M.COURSE_ID and");
            sbQuery.Append(" MM.person_id=m.person_id AND MM.MODULE_ID = M.MODULE_ID  AND MM.QUIZZ_ID = M.QUIZZ_ID AND MM.OBTAINED_MARKS= (SELECT MAX(MMO.OBTAINED_MARKS) obtained_marks FROM LMS_QUIZZ_MARKS_T MMO WHERE  MMO.ORG_ID=MM.ORG_ID AND MMO.COURSE_ID=MM.COURSE_ID");
            sbQuery.Append(" AND MMO.PERSON_ID=MM.PERSON_ID AND MMO.MODULE_ID=MM.MODULE_ID AND MMO.QUIZZ_ID=MM.QUIZZ_ID)))");
            sbQuery.Append(" LEFT JOIN LMS_MODULE_TYPE_T T ON (B.ORG_ID=T.ORG_ID AND B.MODULE_TYPE=T.MODULE_TYPE_ID)");
            sbQuery.Append(" LEFT JOIN LMS_COURSE_MODULE_MAIN_T MM ON (B.ORG_ID=MM.ORG_ID AND B.COURSE_ID=MM.COURSE_ID AND B.MODULE_MAIN_ID=MM.MODULE_MAIN_ID)");
            sbQuery.Append(" LEFT JOIN LMS_LEARNER_ALLOW_RETAKE_T P ON (M.ORG_ID=P.ORG_ID AND M.COURSE_ID=P.COURSE_ID AND M.PERSON_ID=P.PERSON_ID AND M.MODULE_ID=P.MODULE_ID AND M.MODULE_MAIN_ID=P.MODULE_MAIN_ID AND M.QUIZZ_ID=P.QUIZZ_ID)");
            sbQuery.Append(" WHERE b.ORG_ID =:ORG_ID AND b.COURSE_ID =:COURSE_ID ORDER BY MM.MODULE_MAIN_ID asc,b.module_id asc");
            OracleParameter[] prms = { new OracleParameter("PERSON_ID", model.p2), new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns all of a learner's takes for one quiz module, newest first.
        /// </summary>
        public DataTable GetLearnerQuizTakes(LMSDataModel model)
        {
            StringBuilder query = new StringBuilder("SELECT * FROM LMS_QUIZZ_MARKS_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND MODULE_ID=:MODULE_ID");
            query.Append(" AND QUIZZ_ID=:QUIZZ_ID AND PERSON_ID=:PERSON_ID ORDER BY TAKE_ID DESC");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.ORG_ID), new OracleParameter("COURSE_ID", model.COURSE_ID), new OracleParameter("MODULE_MAIN_ID", model.MODULE_MAIN_ID),new OracleParameter("MODULE_ID", model.MODULE_ID), new OracleParameter("QUIZZ_ID", model.QUIZZ_ID), new OracleParameter("PERSON_ID", model.PERSON_ID) };
            return DB.ExecuteQuery(query.ToString(), prms);
        }

        /// <summary>
        /// Returns the learner's answers for one take together with the question text and that
        /// take's QUIZ_FEEDBACK. The parameters come from p1 to p6: course, person, module, main
        /// module, quiz, take.
        /// </summary>
        public DataTable GetQuizzAnswers(CommonParamsDataModelForPost model)
        {
            StringBuilder sbQuery = new StringBuilder("SELECT m.QUIZ_FEEDBACK,b.QUESTION_ID,b.QUEST_TYPE, b.QUEST_DESCRIPTION,a.ANSWER FROM LMS_LEARNER_QUIZZ_ANSWER_T a");
            sbQuery.Append(" LEFT JOIN LMS_QUIZZ_MARKS_T M ON(A.ORG_ID=M.ORG_ID AND A.COURSE_ID=M.COURSE_ID AND A.PERSON_ID=M.PERSON_ID AND A.MODULE_ID=M.MODULE_ID AND A.MODULE_MAIN_ID=M.MODULE_MAIN_ID AND A.QUIZZ_ID=M.QUIZZ_ID AND A.TAKE_ID=M.TAKE_ID)");
            sbQuery.Append(" LEFT  JOIN LMS_QUIZZ_QUESTION_T b ON a.ORG_ID=b.ORG_ID AND a.COURSE_ID=b.COURSE_ID AND a.QUIZZ_ID=b.QUIZZ_ID AND a.QUESTION_ID=b.QUESTION_ID");
            sbQuery.Append(" LEFT JOIN LMS_COURSE_MODULE_T c ON A.ORG_ID=c.ORG_ID AND a.COURSE_ID=c.COURSE_ID AND a.MODULE_ID=c.MODULE_ID AND a.QUIZZ_ID=c.QUIZZ_ID ");
            sbQuery.Append(" WHERE a.ORG_ID =:ORG_ID AND a.COURSE_ID =:COURSE_ID AND a.PERSON_ID =:PERSON_ID AND a.QUIZZ_ID=:QUIZZ_ID  and a.module_id=:MODULE_ID AND A.MODULE_MAIN_ID=:MODULE_MAIN_ID AND A.TAKE_ID=:TAKE_ID");
            OracleParameter[] prms = { new OracleParameter("ORG_ID", model.o), new OracleParameter("COURSE_ID", model.p1), new OracleParameter("PERSON_ID", model.p2), new OracleParameter("QUIZZ_ID", model.p5), new OracleParameter("MODULE_ID", model.p3), new OracleParameter("MODULE_MAIN_ID", model.p4), new OracleParameter("TAKE_ID", model.p6) };
            return DB.ExecuteQuery(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// Returns the course name, creator and the creator's email, matched by username in
        /// sm_users_t. SendEmail reads these three columns.
        /// </summary>
        public DataTable GetCourseName(LMSDataModel model)
        {
            StringBuilder sbQuery = new StringBuilder("select A.course_name,A.created_by,A.creation_date,B.EMAIL from lms_course_t a left join sm_users_t b on (a.CREATED_BY=B.USERNAME) WHERE A.ORG_ID=").Append(model.ORG_ID).Append(" and A.COURSE_ID=").Append(model.COURSE_ID);
            return DB.ExecuteQuery(sbQuery.ToString());
        }

        /// <summary>
        /// Sends the enrolment email to the learner. The template text has its placeholders
        /// replaced, is wrapped in a div and has line breaks turned into &lt;br /&gt;. It is sent
        /// on the caller's command along with the course creator's email.
        /// </summary>
        public void SendEmail(LMSDataModel model, OracleCommand command)
        {
            //To Team member
            SecurityUser personDetail = GetPersonDetail(model.PERSON_ID);
            //TO course creator member
            DataTable dtCourseName = GetCourseName(model);
            string CourseName = "";
            string submitCourseBy = "";
            string courseCreatorEmail = "";            
            if (dtCourseName.Rows.Count > 0)
            {                
                if (dtCourseName.Rows[0]["course_name"] != DBNull.Value) CourseName = dtCourseName.Rows[0]["course_name"].ToString();
                if (dtCourseName.Rows[0]["CREATED_BY"] != DBNull.Value) submitCourseBy = dtCourseName.Rows[0]["CREATED_BY"].ToString();
                if (dtCourseName.Rows[0]["EMAIL"] != DBNull.Value) courseCreatorEmail = dtCourseName.Rows[0]["EMAIL"].ToString();
            }
            string emailSubs = string.Empty;
            string emailbody = string.Empty;
            // The template must contain the exact tokens from GetPlaceHolders; any other token is
            // left as written. A missing person gives an empty FullName.
            Dictionary<string, string> PlaceHolders = GetPlaceHolders(CourseName, personDetail.FullName, submitCourseBy);
            CommonService commonService = new CommonService();
            var dt = commonService.GetEmailTemplate(ProjectGlobalValues.ENROLL_IN_COURSE_TEMPLATE_ID,command);
            if (dt.Rows.Count > 0)
            {
                emailSubs = dt.Rows[0]["TEMPLATE_SUBJECT"].ToString();
                // When no template row is found, subject and body stay empty but the send below
                // still runs.
                emailbody = "<div style=\"font-size: 13px; font-family:Arial,Helvetica,sans-serif\">";
                emailbody += dt.Rows[0]["TEMPLATE_BODY"].ToString();
                foreach (KeyValuePair<string, string> entry in PlaceHolders)
                {
                    emailbody = emailbody.Replace(entry.Key, entry.Value);
                    emailSubs = emailSubs.Replace(entry.Key, entry.Value);
                }
                // Newlines become <br /> after substitution, so line breaks inside the replaced
                // values are converted as well.
                emailbody = emailbody.Replace("\n", "<br />");
                emailbody += "</div>";
            }
            ZealMessageUtility.SendEmail(personDetail.EMAIL, courseCreatorEmail, emailSubs, emailbody, ZealEmailTypesEnum.HTML,command);
        }

        /// <summary>
        /// Maps the template tokens &lt;course_name&gt;, &lt;person_name&gt; and
        /// &lt;course_isntructor&gt; to their values. The instructor value is the course's
        /// CREATED_BY.
        /// </summary>
        public Dictionary<string, string> GetPlaceHolders(string course_name, string person_name, string course_instructor)
        {
            Dictionary<string, string> placeholders = new Dictionary<string, string>();
            placeholders.Add("<course_name>", course_name);
            placeholders.Add("<person_name>", person_name);
            placeholders.Add("<course_isntructor>", course_instructor);

            return placeholders;
        }

        /// <summary>
        /// Looks up an employee's official email and full name by id, across all organisations.
        /// When no row is found it returns an empty SecurityUser, and null columns are left unset.
        /// </summary>
        public SecurityUser GetPersonDetail(int PERSON_ID)
        {
            SecurityUser userDetail = new SecurityUser();
            StringBuilder sbQuery = new StringBuilder("select OFFICIALEMAIL,FIRSTNAME||' '|| MIDDLENAME  ||' '||LASTNAME AS FULLNAME  from employee where employeeid=").Append(PERSON_ID);            
            DataTable dt = DB.ExecuteQuery(sbQuery.ToString());
            if(dt.Rows.Count>0)
            {
                if (dt.Rows[0]["OFFICIALEMAIL"] != DBNull.Value) userDetail.EMAIL = dt.Rows[0]["OFFICIALEMAIL"].ToString();
                if (dt.Rows[0]["FULLNAME"] != DBNull.Value) userDetail.FullName = dt.Rows[0]["FULLNAME"].ToString();
            }
            return userDetail;
        }
        /// <summary>
        /// Processes uploaded rows of EmployeeId and CourseId. When ass is "assign" it enrols
        /// missing pairs; any other value sets END_DATE to now on an existing membership. All rows
        /// share one transaction.
        /// </summary>
        public void UploadExcel(int OrgId, DataTable dt, string ass)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionBody body = delegate (OracleCommand command)
            {

                foreach (DataRow dr in dt.Rows)
                {
                    // Rows missing either id are skipped silently, so blank lines in the sheet are
                    // ignored.
                    if (!string.IsNullOrEmpty(dr["EmployeeId"].ToString()) && !string.IsNullOrEmpty(dr["CourseId"].ToString()) )
                    {
                        LMSDataModel model = new LMSDataModel();
                        model.ORG_ID = OrgId;
                        model.PERSON_ID = Convert.ToInt32(dr["EmployeeId"].ToString());
                        model.COURSE_ID = Convert.ToInt32(dr["CourseId"].ToString());
                        // Validation throws CustomException for an unknown course or employee,
                        // which ends processing of the whole upload.
                        ValidateCourse(OrgId, model.COURSE_ID,command);
                        ValidateEmployee(OrgId, model.PERSON_ID,command);
                        StringBuilder query = new StringBuilder("SELECT * FROM LMS_COURSE_TEAM_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                        OracleParameter[] prms = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", model.COURSE_ID), new OracleParameter("PERSON_ID", model.PERSON_ID) };
                        // The comparison is exact and case-sensitive, so "Assign" takes the
                        // end-date path.
                        if (ass == "assign")
                        {
                            if (DB.ExecuteQuery(query.ToString(), prms, command).Rows.Count == 0)
                            {
                                List<OracleParameter> _prms = new List<OracleParameter>();
                                _prms.Add(new OracleParameter("ORG_ID", OrgId));
                                _prms.Add(new OracleParameter("COURSE_ID", model.COURSE_ID));
                                _prms.Add(new OracleParameter("PERSON_ID", model.PERSON_ID));
                                _prms.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                                _prms.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                                _prms.Add(new OracleParameter("JOINING_DATE", DateTime.Now));


                                string insertQuery = DB.GetInsertQueryFromParam("LMS_COURSE_TEAM_T", _prms.ToArray());
                                DB.ExecuteDML(insertQuery.ToString(), _prms.ToArray(), command);
                                    if(IsCoursePublished(OrgId,model.COURSE_ID))
                                SendEmail(model, command);
                            }
                        }
                        else
                        {
                            // END_DATE is set only when exactly one team row exists.
                            // CustomQueryForMyCourses then hides the course once that date has
                            // passed.
                            if (DB.ExecuteQuery(query.ToString(), prms, command).Rows.Count == 1)
                            {
                                List<OracleParameter> _prms = new List<OracleParameter>();
                                _prms.Add(new OracleParameter("END_DATE", DateTime.Now));
                                _prms.Add(new OracleParameter("ORG_ID", OrgId));
                                _prms.Add(new OracleParameter("COURSE_ID", model.COURSE_ID));
                                _prms.Add(new OracleParameter("PERSON_ID", model.PERSON_ID));
                                query = new StringBuilder("update LMS_COURSE_TEAM_T SET END_DATE=:END_DATE WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                                DB.ExecuteDML(query.ToString(), _prms.ToArray(), command);
                            }
                        }
                    }
                }
            };
            transactionHandler.ExecuteTransaction(body);
        }
    }
}
