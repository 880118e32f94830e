/*
 * Before the record is deleted, removes the LMS_QUESTION_ANSWER_T rows that match all four of its
 * keys: ORG_ID, COURSE_ID, QUIZZ_ID and QUESTION_ID.
 */
using System.Web;
using Oracle.ManagedDataAccess.Client;
using Microsoft.AspNet.Identity;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;



using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Models.GLApp;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildQuestionSetup : DBService
    {
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
             
            // All four keys must match, so answers that share a QUESTION_ID under another
            // COURSE_ID or QUIZZ_ID are kept.
            OracleParameter[] param_del = {new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID"))
            ,new OracleParameter("COURSE_ID", GetColumnValue(record, "COURSE_ID"))
            ,new OracleParameter("QUIZZ_ID", GetColumnValue(record, "QUIZZ_ID"))
            ,new OracleParameter("QUESTION_ID", GetColumnValue(record, "QUESTION_ID"))
            };
            DB.DeleteRecord("LMS_QUESTION_ANSWER_T", param_del, command);
        }

    }
}
