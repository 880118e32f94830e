/*
 * Loads question and answer rows read from spreadsheet sheets into question tables, either the
 * organisation-wide question bank or a single course quiz. Each upload method puts all its work in
 * one delegate handed to TransactionHandler.ExecuteTransaction, so every read and write uses the
 * OracleCommand that delegate receives. Inside it, existing rows may first be passed to
 * DeleteRecord, the current highest question id is read, and then the question table is walked in
 * order. Each accepted row gets the next id, and its answers are inserted straight after it.
 * Answers are tied to questions only by matching "Question Id" text in the two tables.
 */
using DevExpress.Utils;
using DevExpress.Xpo.DB;
using DevExpress.XtraGrid;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.LMS;
using System.Resources;

namespace FenleRex.WelneLix.Services.LMS
{
    public class UploadBulkQuestionService
    {
        /// <summary>
        /// Reads one sheet through ExcelSheetReader.ReadSheetFromOleDb, passing conString first and
        /// SheetName second, the reverse of this method's own parameter order.
        /// </summary>
        public DataTable GetData(String SheetName, String conString)
        {
            DataTable dt = new DataTable();
            dt = ExcelSheetReader.ReadSheetFromOleDb(conString, SheetName);
            return dt;
        }

        /// <summary>
        /// QuestionDt needs the columns "Question Id", "Question", "Question Type", "Score",
        /// "Order" and "Course", and AnswerDt needs "Question Id", "Answer" and "Is Correct". A
        /// missing column makes the DataRow indexer throw inside the transaction body.
        /// </summary>
        public void UploadExcel(int OrgId, DataTable QuestionDt, DataTable AnswerDt, String AppendRecords)
        {

            // Code for inserting question

            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder queryBuilder = new StringBuilder("");
                OracleParameter[] insertParams;
                // Only the exact string "N" triggers the three DeleteRecord calls by ORG_ID; "n",
                // null or any other value appends to the organisation's existing rows. The calls
                // run before the max id is read, so the counter below reflects what they leave.
                if (AppendRecords == "N")
                {
                    DB.DeleteRecord("LMS_QUESTION_BANK_T", new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) }, command);
                    DB.DeleteRecord("LMS_QUESTION_BANK_ANSWER_T", new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) }, command);
                    DB.DeleteRecord("LMS_QUESTION_BANK_COURSE_MAP_T", new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) }, command);
                }

                // Getting Question Id
                queryBuilder = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(question_id),0) from LMS_QUESTION_BANK_T").Append(" where ORG_ID=:ORG_ID");
                // The first cell of the result becomes the starting counter, and ids are then
                // handed out in memory. For example, with a max of 40 and three accepted rows,
                // those rows get 41, 42 and 43.
                Int32 questionId = Convert.ToInt32(DB.ExecuteQuery(queryBuilder.ToString(), new OracleParameter[] { new OracleParameter("ORG_ID", OrgId) }, command).Rows[0][0].ToString());

                string QuestionId = "";
                string QuestionDesc = "";
                string QuestionType = "";
                string Score = "";
                string DisplayOrder = "";
                string Course = "";
                // Rows are handled in sheet order, and a row's answers are written right after its
                // question insert, so questionId still holds the id just assigned when those
                // answers are bound.
                for (int i = 0; i < QuestionDt.Rows.Count; i++)
                {
                    QuestionId = QuestionDt.Rows[i]["Question Id"].ToString();
                    QuestionDesc = QuestionDt.Rows[i]["Question"].ToString();
                    QuestionType = QuestionDt.Rows[i]["Question Type"].ToString();
                    Score = QuestionDt.Rows[i]["Score"].ToString();
                    DisplayOrder = QuestionDt.Rows[i]["Order"].ToString();
                    Course = QuestionDt.Rows[i]["Course"].ToString();

                    // A row without a question text or type is skipped entirely and does not use
                    // up an id. Score and Order are stored as the cell text, even when empty.
                    if (!string.IsNullOrEmpty(QuestionDesc) && !string.IsNullOrEmpty(QuestionType))
                    {
                        List<OracleParameter> listChecklist = new List<OracleParameter>();
                        listChecklist.Add(new OracleParameter("ORG_ID", OrgId));
                        // The pre-increment advances the shared counter before binding, so this
                        // question, its course map rows and its answers below all use the same new
                        // value.
                        listChecklist.Add(new OracleParameter("QUESTION_ID", ++questionId));
                        listChecklist.Add(new OracleParameter("QUEST_DESCRIPTION", QuestionDesc));
                        listChecklist.Add(new OracleParameter("QUEST_TYPE", QuestionType));
                        listChecklist.Add(new OracleParameter("ACTIVE", "Y"));
                        listChecklist.Add(new OracleParameter("SCORE", Score));
                        listChecklist.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));
                        listChecklist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        listChecklist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        DB.ExecuteDML(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_T", listChecklist.ToArray()), listChecklist.ToArray(), command);

                        if (!String.IsNullOrEmpty(Course))
                        {
                            // Course holds comma-separated course ids; for example, "3,7" gives
                            // two map rows for this question. Each piece goes through
                            // Convert.ToInt32, so "3, 7" works because surrounding spaces are
                            // accepted. "3,,7" or a trailing comma throws a FormatException out of
                            // the transaction body.
                            string[] courseIds = Course.Split(',');

                            foreach (string courseId in courseIds)
                            {
                                // ValidateCourse is called for each course id on the same command,
                                // before that id's map row is inserted.
                                CommonParamsLMSService.ValidateCourse(Convert.ToInt32(OrgId), Convert.ToInt32(courseId), command);

                                // COURSE_ID is bound with the piece's original text, not the
                                // converted integer, and QUESTION_ID with the id just assigned
                                // above.
                                insertParams = new OracleParameter[] {
                                            new OracleParameter("ORG_ID", OrgId),
                                            new OracleParameter("QUESTION_ID", questionId),
                                            new OracleParameter("CREATED_BY", UserGlobals.GetUserName()),
                                            new OracleParameter("CREATION_DATE", DateTime.Now),
                                            new OracleParameter("COURSE_ID", courseId)
                                        };
                                DB.ExecuteDML(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_COURSE_MAP_T", insertParams), insertParams.ToArray(), command);
                            }
                        }
                    }

                    // This repeats the question checks and also needs a non-empty Question Id.
                    // Answers are therefore written only for a question inserted in this pass, and
                    // a question with no id in the sheet gets none.
                    if (!String.IsNullOrEmpty(QuestionId) && !string.IsNullOrEmpty(QuestionDesc) && !string.IsNullOrEmpty(QuestionType))
                    {
                        Int32 answerId = 1;
                        // Code for inserting answer
                        foreach (DataRow row in AnswerDt.Rows)
                        {
                            // The cell texts are compared exactly, so "5" in the answer sheet does
                            // not match " 5" in the question sheet. If two question rows share a
                            // Question Id, each receives its own copy of the matching answers.
                            // Answer rows that match no question are never written.
                            if (row["Question Id"].ToString() == QuestionId)
                            {
                                String answerDesc = row["Answer"].ToString();
                                String answerIsCorrectFlag = row["Is Correct"].ToString();

                                if (!string.IsNullOrEmpty(answerDesc))
                                {
                                    insertParams = new OracleParameter[]
                                    {
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("QUESTION_ID", questionId)
                                    };

                                    // The next answer id is read from the table for each answer
                                    // rather than counted locally. The earlier inserts of this
                                    // loop go through the same command, so a new question's
                                    // answers get 1, 2, 3 in sheet order.
                                    queryBuilder = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(ANSWER_ID),0) from LMS_QUESTION_BANK_ANSWER_T where ORG_ID=:ORG_ID and QUESTION_ID=:QUESTION_ID");
                                    answerId = Convert.ToInt32(DB.ExecuteQuery(queryBuilder.ToString(), insertParams, command).Rows[0][0].ToString());

                                    // ANSWER_ID is that max plus one, and ISCORRECT takes the "Is
                                    // Correct" cell text unchanged.
                                    insertParams = new OracleParameter[]
                                    {
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("QUESTION_ID", questionId),
                                        new OracleParameter("ANSWER_ID", ++answerId),
                                        new OracleParameter("ANSWER_DESCRIPTION", answerDesc),
                                        new OracleParameter("ISCORRECT", answerIsCorrectFlag),
                                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                        new OracleParameter("CREATION_DATE",DateTime.Now)
                                    };

                                    queryBuilder = new StringBuilder(DB.GetInsertQueryFromParam("LMS_QUESTION_BANK_ANSWER_T", insertParams));
                                    DB.ExecuteDML(queryBuilder.ToString(), insertParams, command);
                                }
                            }
                        }
                    }



                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }

        /// <summary>
        /// Follows the same flow as UploadExcel but scoped to one quiz: every question and answer
        /// row carries ORG_ID, COURSE_ID and QUIZZ_ID. No course map rows are written, and the
        /// "Course" column is never read.
        /// </summary>
        public void UploadBulkCourseQuestion(int OrgId, int CourseId, int QuizId, DataTable QuestionDt, DataTable AnswerDt, string AppendRecords)
        {
            TransactionHandler transactionHandler = new TransactionHandler();
            TransactionHandler.TransactionBody transactionBody = delegate (OracleCommand command)
            {
                StringBuilder queryBuilder = new StringBuilder("");
                // These three key parameters build the WHERE clause for the max-question query
                // through GetWhereFromParam. A separate array with the same names and values is
                // what gets bound there, because insertParams is reassigned for each answer.
                OracleParameter[] insertParams = new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizId) };
                // With "N", DeleteRecord is given the full three-part key for both tables, not
                // just the organisation.
                if (AppendRecords == "N")
                {
                    DB.DeleteRecord("LMS_QUIZZ_QUESTION_T", new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizId) }, command);
                    DB.DeleteRecord("LMS_QUESTION_ANSWER_T", new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizId) }, command);
                }

                // Getting Question Id
                queryBuilder = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(question_id),0) from LMS_QUIZZ_QUESTION_T ").Append(DB.GetWhereFromParam(insertParams));
                // Question ids here are counted per org, course and quiz, so two quizzes can each
                // have a question 1.
                Int32 questionId = Convert.ToInt32(DB.ExecuteQuery(queryBuilder.ToString(), new OracleParameter[] { new OracleParameter("ORG_ID", OrgId), new OracleParameter("COURSE_ID", CourseId), new OracleParameter("QUIZZ_ID", QuizId) }, command).Rows[0][0].ToString());

                string QuestionId = "";
                string QuestionDesc = "";
                string QuestionType = "";
                string Score = "";
                string DisplayOrder = "";
                for (int i = 0; i < QuestionDt.Rows.Count; i++)
                {
                    QuestionId = QuestionDt.Rows[i]["Question Id"].ToString();
                    QuestionDesc = QuestionDt.Rows[i]["Question"].ToString();
                    QuestionType = QuestionDt.Rows[i]["Question Type"].ToString();
                    Score = QuestionDt.Rows[i]["Score"].ToString();
                    DisplayOrder = QuestionDt.Rows[i]["Order"].ToString();

                    if (!string.IsNullOrEmpty(QuestionDesc) && !string.IsNullOrEmpty(QuestionType))
                    {
                        List<OracleParameter> listChecklist = new List<OracleParameter>();
                        listChecklist.Add(new OracleParameter("ORG_ID", OrgId));
                        listChecklist.Add(new OracleParameter("COURSE_ID", CourseId));
                        listChecklist.Add(new OracleParameter("QUIZZ_ID", QuizId));
                        listChecklist.Add(new OracleParameter("QUESTION_ID", ++questionId));
                        listChecklist.Add(new OracleParameter("QUEST_DESCRIPTION", QuestionDesc));
                        listChecklist.Add(new OracleParameter("QUEST_TYPE", QuestionType));
                        listChecklist.Add(new OracleParameter("ACTIVE", "Y"));
                        listChecklist.Add(new OracleParameter("SCORE", Score));
                        listChecklist.Add(new OracleParameter("DISPLAY_ORDER", DisplayOrder));
                        listChecklist.Add(new OracleParameter("CREATED_BY", UserGlobals.GetUserName()));
                        listChecklist.Add(new OracleParameter("CREATION_DATE", DateTime.Now));

                        DB.ExecuteDML(DB.GetInsertQueryFromParam("LMS_QUIZZ_QUESTION_T", listChecklist.ToArray()), listChecklist.ToArray(), command);
                    }

                    if (!String.IsNullOrEmpty(QuestionId) && !string.IsNullOrEmpty(QuestionDesc) && !string.IsNullOrEmpty(QuestionType))
                    {
                        Int32 answerId = 1;
                        // Code for inserting answer
                        foreach (DataRow row in AnswerDt.Rows)
                        {
                            if (row["Question Id"].ToString() == QuestionId)
                            {
                                String answerDesc = row["Answer"].ToString();
                                String answerIsCorrectFlag = row["Is Correct"].ToString();

                                if (!string.IsNullOrEmpty(answerDesc))
                                {
                                    insertParams = new OracleParameter[]
                                    {
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("COURSE_ID", CourseId),
                                        new OracleParameter("QUIZZ_ID", QuizId),
                                        new OracleParameter("QUESTION_ID", questionId)
                                    };

                                    // The max answer id is filtered by all four keys, so answer
                                    // numbering starts again for each question of this quiz.
                                    queryBuilder = new StringBuilder("select ").Append(DBSyntax.NVL).Append("(max(ANSWER_ID),0) from LMS_QUESTION_ANSWER_T ").Append(DB.GetWhereFromParam(insertParams));
                                    answerId = Convert.ToInt32(DB.ExecuteQuery(queryBuilder.ToString(), insertParams, command).Rows[0][0].ToString());

                                    insertParams = new OracleParameter[]
                                    {
                                        new OracleParameter("ORG_ID", OrgId),
                                        new OracleParameter("COURSE_ID", CourseId),
                                        new OracleParameter("QUIZZ_ID", QuizId),
                                        new OracleParameter("QUESTION_ID", questionId),
                                        new OracleParameter("ANSWER_ID", ++answerId),
                                        new OracleParameter("ANSWER_DESCRIPTION", answerDesc),
                                        new OracleParameter("ISCORRECT", answerIsCorrectFlag),
                                        new OracleParameter("CREATED_BY",UserGlobals.GetUserName()),
                                        new OracleParameter("CREATION_DATE",DateTime.Now)
                                    };

                                    queryBuilder = new StringBuilder(DB.GetInsertQueryFromParam("LMS_QUESTION_ANSWER_T", insertParams));
                                    DB.ExecuteDML(queryBuilder.ToString(), insertParams, command);
                                }
                            }
                        }
                    }



                }
            };
            transactionHandler.ExecuteTransaction(transactionBody);
        }

    }
}
