/*
 * Loads the rows of an uploaded DataTable into Oracle setup tables for loss types, quiz and
 * question-bank questions and answers, course team members, tariffs and claim reopen reasons. Each
 * upload follows one path: read optional scope keys from the comma-separated ExtraUploadValues,
 * call the delete helpers for that scope unless AppendRecords is set, read the current highest
 * code where one is needed, then insert one row per accepted DataTable row. All reads, deletes and
 * inserts go through the caller's OracleCommand, so a later query sees rows written earlier in the
 * same upload. Every insert stamps CREATED_BY from UserGlobals and CREATION_DATE from
 * DateTime.Now. Most loops set the shared RowCounter to the 1-based row before any step that can
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.GLAS
{

    public partial class ZealUploadUtilityService
    {
        #region LOSS_TYPE_SETUP
        /// <summary>
        /// Inserts one GP_LOSS_TYPE_SETUP_T row per DataTable row, reading columns by position as
        /// title, abbreviation, short name, loss nature and remarks, so the sheet's column order
        /// must match. ExtraUploadValues carries the application id as its first comma-separated
        /// item; an empty value or "0" leaves ApplicationId as an empty string. A repeated title
        /// stops the upload with a CustomException from CheckForDuplicateTitle, whether it is
        /// already stored or appears earlier in the same sheet.
        /// </summary>
        public void UploadLossTypeSetup(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            string ApplicationId = "";
            // Only the first item is used; "12,5" gives ApplicationId "12" and the rest is
            // ignored.
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrExtraValues = ExtraUploadValues.Split(',');
                ApplicationId = arrExtraValues[0];
            }
            // With AppendRecords true nothing is deleted, and new codes continue after the
            // existing ones.
            if (!AppendRecords)
            {
                // In replace mode the five mapping tables are handed to DB.DeleteRecord before
                // GP_LOSS_TYPE_SETUP_T, each with the same ORG_ID and APPLICATION_ID parameters,
                // so the setup table is always the last to be deleted.
                OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("APPLICATION_ID", ApplicationId) };
                DB.DeleteRecord("LT_CHKLST_FOR_VALID_MAPPING_T", deleteParams, command);
                DB.DeleteRecord("LT_REJECTION_CLAUSE_MAPPING_T", deleteParams, command);
                DB.DeleteRecord("LT_CAUSES_OF_LOSS_MAPPING_T", deleteParams, command);
                DB.DeleteRecord("LT_DOCUMENT_REQUIREMENT_MAP_T", deleteParams, command);
                DB.DeleteRecord("LOSS_TYPE_BENEFIT_TYPE_MAP_T", deleteParams, command);
                DB.DeleteRecord("GP_LOSS_TYPE_SETUP_T", deleteParams, command);
            }

            // The highest existing code is read after any delete, so replace mode restarts
            // numbering. With no matching rows, the 0 fallback makes the first new code 1.
            strQuery = new StringBuilder("SELECT to_number(" + FenleRex.DordaTia.Utils.DBSyntax.NVL + "(MAX(LOSS_TYPE_CODE),0)) FROM GP_LOSS_TYPE_SETUP_T  where ORG_ID=:ORG_ID AND APPLICATION_ID=:APPLICATION_ID");
            OracleParameter[] codeParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("APPLICATION_ID", ApplicationId) };
            DataTable dtLastCode = DB.ExecuteQuery(strQuery.ToString(), codeParams, command);
            // Example: if the stored maximum is 7 and the sheet has three rows, the loop assigns
            // codes 8, 9 and 10, one per row with no gaps.
            int MaxCode = int.Parse(dtLastCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MaxCode = MaxCode + 1;
                // RowCounter is set to the 1-based sheet row before the duplicate check and the
                // insert, both of which can throw.
                RowCounter = i + 1;
                string Title = dt.Rows[i][0].ToString();
                string Abbreviation = dt.Rows[i][1].ToString();
                string ShortName = dt.Rows[i][2].ToString();
                string LossNature = dt.Rows[i][3].ToString();
                string Remarks = dt.Rows[i][4].ToString();

                // Runs through the same command as the inserts, so a title inserted from an
                // earlier row of this sheet also counts as a duplicate.
                CheckForDuplicateTitle(OrgId, ApplicationId, Title, command);

                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("APPLICATION_ID", ApplicationId));
                parameters.Add(new OracleParameter("LOSS_TYPE_CODE", MaxCode));
                parameters.Add(new OracleParameter("TITLE", Title));
                parameters.Add(new OracleParameter("ABBREVIATION", Abbreviation));
                parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                parameters.Add(new OracleParameter("LOSS_NATURE", LossNature));
                parameters.Add(new OracleParameter("REMARKS", Remarks));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                // DateTime.Now is read separately for each row, so rows in one upload can carry
                // slightly different creation times.
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                // The same parameter array is passed both to build the insert text and to execute
                // it.
                string strInsertQry = DB.GetInsertQueryFromParam("GP_LOSS_TYPE_SETUP_T", parameters.ToArray());
                ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);
            }
        }

        #endregion


        #region QUIZZ_QUESTION
        /// <summary>
        /// Inserts quiz questions for one course and quiz, both taken from ExtraUploadValues in the
        /// form "course,quiz". A value with no comma makes arrExtraValues[1] throw
        /// IndexOutOfRangeException. Columns are read by header name ("Question", "Question Type",
        /// "Score", "Order"), so their order in the sheet does not matter. A missing header makes
        /// the row indexer throw ArgumentException.
        /// </summary>
        public void UploadQuizzQuestion(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            string CourseId = "";
            string QuizzId = "";
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrExtraValues = ExtraUploadValues.Split(',');
                CourseId = arrExtraValues[0];
                QuizzId = arrExtraValues[1];
            }
            // The same three parameters scope both the replace-mode delete and the maximum
            // QUESTION_ID lookup, so numbering continues within this course and quiz only.
            OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizzId) };
            if (!AppendRecords)
            {
                DB.DeleteRecord("LMS_QUIZZ_QUESTION_T", deleteParams, command);
            }

            strQuery = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(question_id),0) from LMS_QUIZZ_QUESTION_T where ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND QUIZZ_ID=:QUIZZ_ID");
            // Converts the text of the single result cell; on an empty scope the 0 fallback yields
            // 0.
            int MaxCode = Convert.ToInt32(DB.ExecuteQuery(strQuery.ToString(), deleteParams, command).Rows[0][0].ToString());


            string Question = "";
            string QuestionType = "";
            string Score = "";
            string Order = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                Question = dt.Rows[i]["Question"].ToString();
                QuestionType = dt.Rows[i]["Question Type"].ToString();
                Score = dt.Rows[i]["Score"].ToString();
                Order = dt.Rows[i]["Order"].ToString();
                // Rows missing either the question text or its type are skipped without error and
                // consume no id. For example, with a stored maximum of 4 and rows valid, blank,
                // valid, the ids written are 5 and 6.
                if (!string.IsNullOrEmpty(Question) && !string.IsNullOrEmpty(QuestionType))
                {
                    List<OracleParameter> parameters = new List<OracleParameter>();
                    parameters.Add(new OracleParameter("ORG_ID", OrgId));
                    parameters.Add(new OracleParameter("COURSE_ID", CourseId));
                    parameters.Add(new OracleParameter("QUIZZ_ID", QuizzId));
                    // The assignment inside the argument both advances MaxCode and passes the new
                    // value, so the counter moves only for inserted rows.
                    parameters.Add(new OracleParameter("QUESTION_ID", MaxCode = MaxCode + 1));
                    parameters.Add(new OracleParameter("QUEST_DESCRIPTION", Question));
                    parameters.Add(new OracleParameter("QUEST_TYPE", QuestionType));
                    // ACTIVE is always the character 'Y'; Score and Order go in as the raw cell
                    // text.
                    parameters.Add(new OracleParameter("ACTIVE", 'Y'));
                    parameters.Add(new OracleParameter("SCORE", Score));
                    parameters.Add(new OracleParameter("DISPLAY_ORDER", Order));
                    parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string strInsertQry = DB.GetInsertQueryFromParam("LMS_QUIZZ_QUESTION_T", parameters.ToArray());
                    ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);
                }
            }
        }
        #endregion

        #region QUESTION_BANK_QUESTION
        /// <summary>
        /// Inserts question-bank questions scoped by organisation only, then maps each new question
        /// to the courses listed in its "Course" cell. In replace mode, DB.DeleteRecord is called
        /// for both LMS_QUESTION_BANK_T and LMS_QUESTION_BANK_ANSWER_T with ORG_ID alone.
        /// </summary>
        public void UploadQuestionBankQuestion(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrExtraValues = ExtraUploadValues.Split(',');
            }
            OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId) };
            if (!AppendRecords)
            {
                DB.DeleteRecord("LMS_QUESTION_BANK_T", deleteParams, command);
                DB.DeleteRecord("LMS_QUESTION_BANK_ANSWER_T", deleteParams, command);
            }

            // Question ids continue from the organisation-wide maximum, regardless of course.
            strQuery = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(question_id),0) from LMS_QUESTION_BANK_T where ORG_ID=:ORG_ID");
            int MaxCode = Convert.ToInt32(DB.ExecuteQuery(strQuery.ToString(), deleteParams, command).Rows[0][0].ToString());


            string Question = "";
            string QuestionType = "";
            string Score = "";
            string Order = "";
            string CourseIds = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                Question = dt.Rows[i]["Question"].ToString();
                QuestionType = dt.Rows[i]["Question Type"].ToString();
                Score = dt.Rows[i]["Score"].ToString();
                Order = dt.Rows[i]["Order"].ToString();
                CourseIds = dt.Rows[i]["Course"].ToString();

                if (!string.IsNullOrEmpty(Question) && !string.IsNullOrEmpty(QuestionType))
                {
                    List<OracleParameter> parameters = new List<OracleParameter>();
                    parameters.Add(new OracleParameter("ORG_ID", OrgId));
                    // After this line MaxCode holds this question's new id, which the course
                    // mapping below reuses.
                    parameters.Add(new OracleParameter("QUESTION_ID", MaxCode = MaxCode + 1));
                    parameters.Add(new OracleParameter("QUEST_DESCRIPTION", Question));
                    parameters.Add(new OracleParameter("QUEST_TYPE", QuestionType));
                    parameters.Add(new OracleParameter("ACTIVE", 'Y'));
                    parameters.Add(new OracleParameter("SCORE", Score));
                    parameters.Add(new OracleParameter("DISPLAY_ORDER", Order));
                    parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    string strInsertQry = DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_T", parameters.ToArray());
                    ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);

                    //Course Mapping
                    deleteParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("QUESTION_ID", MaxCode)};

                    // Any mapping rows already stored under this new question id are passed for
                    // deletion before the listed courses are inserted.
                    DB.DeleteRecord("LMS_QUESTION_BANK_COURSE_MAP_T", deleteParams, command);

                    // An empty "Course" cell leaves the question with no course mapping.
                    if (!string.IsNullOrEmpty(CourseIds))
                    {
                        // Course ids are comma-separated; for example, "3,7" yields two mapping
                        // rows for this question.
                        string[] arrCourseIds = CourseIds.Split(',');

                        foreach (string s in arrCourseIds)
                        {
                            // Each course goes through ValidateCourse before its mapping row is
                            // written. A non-numeric OrgId or course item makes Convert.ToInt32
                            // throw FormatException before that call.
                            CommonParamsLMSService.ValidateCourse(Convert.ToInt32(OrgId), Convert.ToInt32(s), command);
                            // The deleteParams variable is reused here as the insert parameter
                            // list for one mapping row.
                            deleteParams = new OracleParameter[] {
                                new OracleParameter("ORG_ID", OrgId),
                                new OracleParameter("QUESTION_ID", MaxCode),
                                new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                new OracleParameter("CREATION_DATE", DateTime.Now),
                                new OracleParameter("COURSE_ID", s)};
                            // Mapping rows are written through DB.ExecuteDML rather than the
                            // ExecuteQuery used for the question itself.
                            DB.ExecuteDML(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_COURSE_MAP_T", deleteParams), deleteParams.ToArray(), command);
                        }
                    }
                    //Course Mapping ends
                }
            }
        }
        #endregion

        #region QUESTION_ANSWER
        /// <summary>
        /// Inserts answers for quiz questions of one course and quiz, given as "course,quiz" in
        /// ExtraUploadValues, with the same no-comma failure as UploadQuizzQuestion. Each row names
        /// its question in the "Question Id" column, so answers for several questions can share one
        /// sheet. RowCounter is not updated in this loop.
        /// </summary>
        public void UploadQuestionAnswer(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            string CourseId = "";
            string QuizzId = "";
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrExtraValues = ExtraUploadValues.Split(',');
                CourseId = arrExtraValues[0];
                QuizzId = arrExtraValues[1];
            }
            OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizzId) };
            if (!AppendRecords)
            {
                DB.DeleteRecord("LMS_QUESTION_ANSWER_T", deleteParams, command);
            }

            strQuery = new StringBuilder("");
            int MaxCode = 0;

            string QuestionId = "";
            string Answer = "";
            string IsCorrect = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                QuestionId = dt.Rows[i]["Question Id"].ToString();
                Answer = dt.Rows[i]["Answer"].ToString();
                IsCorrect = dt.Rows[i]["Is Correct"].ToString();

                // Rows missing the question id or the answer text are skipped without error.
                if (!string.IsNullOrEmpty(QuestionId) && !string.IsNullOrEmpty(Answer))
                {
                    deleteParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("COURSE_ID", CourseId),
                        new OracleParameter("QUIZZ_ID", QuizzId),
                        new OracleParameter("QUESTION_ID", QuestionId)};

                    strQuery = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(ANSWER_ID),0) from LMS_QUESTION_ANSWER_T where ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND QUIZZ_ID=:QUIZZ_ID and QUESTION_ID=:QUESTION_ID");
                    // The maximum ANSWER_ID is re-read for every row and per question, so
                    // numbering is per question. For example, if question 12 already has answers 1
                    // to 3, two new rows for 12 get 4 and 5, while a row for question 13 starts
                    // from its own maximum.
                    MaxCode = Convert.ToInt32(DB.ExecuteQuery(strQuery.ToString(), deleteParams, command).Rows[0][0].ToString());

                    List<OracleParameter> parameters = new List<OracleParameter>();
                    parameters.Add(new OracleParameter("ORG_ID", OrgId));
                    parameters.Add(new OracleParameter("COURSE_ID", CourseId));
                    parameters.Add(new OracleParameter("QUIZZ_ID", QuizzId));
                    parameters.Add(new OracleParameter("QUESTION_ID", QuestionId));
                    parameters.Add(new OracleParameter("ANSWER_ID", MaxCode = MaxCode + 1));
                    parameters.Add(new OracleParameter("ANSWER_DESCRIPTION", Answer));
                    // IsCorrect is stored as the raw cell text, not converted to a flag.
                    parameters.Add(new OracleParameter("ISCORRECT", IsCorrect));
                    parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                    parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                    strQuery = new StringBuilder(DB.GetInsertQueryFromParam("LMS_QUESTION_ANSWER_T", parameters.ToArray()));
                    ExecuteQuery(strQuery.ToString(), parameters.ToArray(), command);
                }
            }
        }
        #endregion

        #region QUESTION_BANK_ANSWER
        /// <summary>
        /// Inserts question-bank answers, scoped by organisation and by the question id in each
        /// row. In replace mode, DB.DeleteRecord receives only ORG_ID, not the questions listed in
        /// the sheet.
        /// </summary>
        public void UploadQuestionBankAnswer(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId) };
            if (!AppendRecords)
            {
                DB.DeleteRecord("LMS_QUESTION_BANK_ANSWER_T", deleteParams, command);
            }

            strQuery = new StringBuilder("");
            int MaxCode = 0;

            string QuestionId = "";
            string Answer = "";
            string IsCorrect = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                QuestionId = dt.Rows[i]["Question Id"].ToString();
                Answer = dt.Rows[i]["Answer"].ToString();
                IsCorrect = dt.Rows[i]["Is Correct"].ToString();

                if (!string.IsNullOrEmpty(QuestionId) && !string.IsNullOrEmpty(Answer))
                {
                    deleteParams = new OracleParameter[] {
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("QUESTION_ID", QuestionId)};

                    strQuery = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(ANSWER_ID),0) from LMS_QUESTION_BANK_ANSWER_T where ORG_ID=:ORG_ID and QUESTION_ID=:QUESTION_ID");
                    // As with quiz answers, the per-row lookup numbers answers within each
                    // question and continues after those inserted by earlier rows of the sheet.
                    MaxCode = Convert.ToInt32(DB.ExecuteQuery(strQuery.ToString(), deleteParams, command).Rows[0][0].ToString());

                    List<OracleParameter> parameters = new List<OracleParameter>
                    {
                        new OracleParameter("ORG_ID", OrgId),
                        new OracleParameter("QUESTION_ID", QuestionId),
                        new OracleParameter("ANSWER_ID", MaxCode = MaxCode + 1),
                        new OracleParameter("ANSWER_DESCRIPTION", Answer),
                        new OracleParameter("ISCORRECT", IsCorrect),
                        new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                        new OracleParameter("CREATION_DATE", DateTime.Now)
                    };

                    strQuery = new StringBuilder(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_ANSWER_T", parameters.ToArray()));
                    ExecuteQuery(strQuery.ToString(), parameters.ToArray(), command);
                }
            }
        }
        #endregion

        #region COURSE_TEAM
        /// <summary>
        /// Adds course team members for the course id given first in ExtraUploadValues, reading the
        /// person id from column 0 and a teacher flag from column 3 by position. Only rows whose
        /// flag is exactly "Y" and whose person id is present lead to an insert; all other rows are
        /// skipped without error.
        /// </summary>
        public void UploadCourseTeam(string OrgId, string ExtraUploadValues, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            StringBuilder strQuery = new StringBuilder("");
            string CourseId = "";
            if (!string.IsNullOrEmpty(ExtraUploadValues) && ExtraUploadValues != "0")
            {
                string[] arrExtraValues = ExtraUploadValues.Split(',');
                CourseId = arrExtraValues[0];
            }
            if (!AppendRecords)
            {
                OracleParameter[] deleteParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId) };
                DB.DeleteRecord("LMS_COURSE_TEAM_T", deleteParams, command);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                RowCounter = i + 1;
                string PersonId = dt.Rows[i][0].ToString();
                string Teacher = dt.Rows[i][3].ToString();
                if (!string.IsNullOrEmpty(Teacher) && !string.IsNullOrEmpty(PersonId))
                {
                    // The string comparison is ordinal, so "y" or "Y " does not qualify.
                    if (Teacher == "Y")
                    {
                        // This existence check stops a person already on the team from being
                        // inserted twice, including one added by an earlier row of this sheet.
                        strQuery = new StringBuilder("select * from LMS_COURSE_TEAM_T where ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND PERSON_ID=:PERSON_ID");
                        OracleParameter[] teamParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("PERSON_ID", PersonId) };
                        DataTable dtTeams = DB.ExecuteQuery(strQuery.ToString(), teamParams, command);
                        if (dtTeams.Rows.Count == 0)
                        {
                            List<OracleParameter> parameters = new List<OracleParameter>();
                            parameters.Add(new OracleParameter("ORG_ID", OrgId));
                            parameters.Add(new OracleParameter("COURSE_ID", CourseId));
                            parameters.Add(new OracleParameter("PERSON_ID", PersonId));
                            parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                            parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                            // JOINING_DATE and CREATION_DATE come from two separate DateTime.Now
                            // reads, so they can differ slightly.
                            parameters.Add(new OracleParameter("JOINING_DATE", DateTime.Now));

                            string strInsertQry = DB.GetInsertQueryFromParam("LMS_COURSE_TEAM_T", parameters.ToArray());
                            ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Throws CustomException if any loss type with this exact title exists for the org and
        /// application, and returns normally otherwise.
        /// </summary>
        public void CheckForDuplicateTitle(string OrgId, string ApplicationId, string Title, OracleCommand command)
        {
            string strCountQry = " select count(*) from GP_LOSS_TYPE_SETUP_T ";
            strCountQry += " where ORG_ID=:ORG_ID and APPLICATION_ID=:APPLICATION_ID";
            strCountQry += " and TITLE=:TITLE ";
            OracleParameter[] countParams = { new OracleParameter("ORG_ID", OrgId), new OracleParameter("APPLICATION_ID", ApplicationId), new OracleParameter("TITLE", Title) };
            DataTable dt = DB.ExecuteQuery(strCountQry, countParams, command);
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new FenleRex.DordaTia.Utils.CustomException("The title already exists. Please enter some other title.");
            }
        }

        #region TARIFF_SETUP
        /// <summary>
        /// Inserts tariff rows with codes continuing after the organisation's highest TARIFF_CODE.
        /// Eight columns are read by position: title, short name, address, telephone, contact
        /// person, email, active and remarks. Unlike the loss-type upload, there is no
        /// duplicate-title check.
        /// </summary>
        public void UploadTariffSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords)
            {
                // Replace mode passes the medical test tariff and effective-date tables to
                // DeleteWithOrgOnly before TARIFF_SETUP_T, so the setup table is the last one
                // deleted.
                DeleteWithOrgOnly("MEDICAL_TEST_TARIFF_T", OrgId, command);
                DeleteWithOrgOnly("TARIFF_EFFECTIVE_DATE_T", OrgId, command);
                DeleteWithOrgOnly("TARIFF_SETUP_T", OrgId, command);
            }
            StringBuilder strQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(TARIFF_CODE),0)) FROM TARIFF_SETUP_T  where ORG_ID=:ORG_ID");
            OracleParameter[] codeParams = { new OracleParameter("ORG_ID", OrgId) };
            DataTable dtLastCode = DB.ExecuteQuery(strQuery.ToString(), codeParams, command);
            int MaxCode = int.Parse(dtLastCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Example: a stored maximum of 20 and two sheet rows give TARIFF_CODE 21 and 22.
                MaxCode = MaxCode + 1;
                RowCounter = i + 1;
                string Title = dt.Rows[i][0].ToString();
                string ShortName = dt.Rows[i][1].ToString();
                string Address = dt.Rows[i][2].ToString();
                string Telephone = dt.Rows[i][3].ToString();
                string ContactPerson = dt.Rows[i][4].ToString();
                string Email = dt.Rows[i][5].ToString();
                string Active = dt.Rows[i][6].ToString();
                string Remarks = dt.Rows[i][7].ToString();
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("TARIFF_CODE", MaxCode));
                parameters.Add(new OracleParameter("TITLE", Title));
                parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                parameters.Add(new OracleParameter("ADDRESS", Address));
                parameters.Add(new OracleParameter("TELEPHONE", Telephone));
                parameters.Add(new OracleParameter("CONTACT_PERSON", ContactPerson));
                parameters.Add(new OracleParameter("EMAIL", Email));
                // ACTIVE is taken from the sheet cell as is, whereas the question uploads fix it
                // to 'Y'.
                parameters.Add(new OracleParameter("ACTIVE", Active));
                parameters.Add(new OracleParameter("REMARKS", Remarks));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string strInsertQry = DB.GetInsertQueryFromParam("TARIFF_SETUP_T", parameters.ToArray());
                ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);
            }
        }
        #endregion

        #region CLAIM_REOPEN_SETUP
        /// <summary>
        /// Follows the tariff pattern for claim reopen reasons. Replace mode passes the one table
        /// to DeleteWithOrgOnly, and codes continue from the highest CLAIM_REOPEN_CODE for the
        /// organisation. Five columns are read by position as title, short name, display order,
        /// active and description.
        /// </summary>
        public void UploadClaimReopenSetup(string OrgId, DataTable dt, bool AppendRecords, OracleCommand command)
        {
            if (!AppendRecords) DeleteWithOrgOnly("CLAIM_REOPEN_REASON_SETUP_T", OrgId, command);
            StringBuilder strQuery = new StringBuilder("SELECT to_number(" + DBSyntax.NVL + "(MAX(CLAIM_REOPEN_CODE),0)) FROM CLAIM_REOPEN_REASON_SETUP_T  where ORG_ID=:ORG_ID");
            OracleParameter[] codeParams = { new OracleParameter("ORG_ID", OrgId) };
            DataTable dtLastCode = DB.ExecuteQuery(strQuery.ToString(), codeParams, command);
            int MaxCode = int.Parse(dtLastCode.Rows[0][0].ToString());

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MaxCode = MaxCode + 1;
                RowCounter = i + 1;
                string Title = dt.Rows[i][0].ToString();
                string ShortName = dt.Rows[i][1].ToString();
                string DisplayOrder = dt.Rows[i][2].ToString();
                string Active = dt.Rows[i][3].ToString();
                string Description = dt.Rows[i][4].ToString();
                List<OracleParameter> parameters = new List<OracleParameter>();
                parameters.Add(new OracleParameter("ORG_ID", OrgId));
                parameters.Add(new OracleParameter("CLAIM_REOPEN_CODE", MaxCode));
                parameters.Add(new OracleParameter("TITLE", Title));
                parameters.Add(new OracleParameter("SHORT_NAME", ShortName));
                parameters.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));
                // Description comes from sheet column 4 but is added before ACTIVE; the parameter
                // order here does not follow the sheet order.
                parameters.Add(new OracleParameter("DESCRIPTION", Description));
                parameters.Add(new OracleParameter("ACTIVE", Active));
                parameters.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                parameters.Add(new OracleParameter("CREATION_DATE", DateTime.Now));
                string strInsertQry = DB.GetInsertQueryFromParam("CLAIM_REOPEN_REASON_SETUP_T", parameters.ToArray());
                ExecuteQuery(strInsertQry.ToString(), parameters.ToArray(), command);
            }
        }
        #endregion


    }
}
