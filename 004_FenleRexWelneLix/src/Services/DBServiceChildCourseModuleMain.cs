/*
 * Before a module main entry is deleted, removes the attachment files of every module under it,
 * then deletes the learner data and the module rows keyed by org, course and module main. All
 * database work uses the caller's command.
 */
using System;
using System.Linq;
using System.Text;

using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.IO;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCourseModuleMain : DBService
    {
        #region BeforeDelete
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string courseId = GetColumnValue(record, "COURSE_ID");
            string moduleMainId = GetColumnValue(record, "MODULE_MAIN_ID");
            string FilePath = "";
            OracleParameter[] pK = new OracleParameter[] { new OracleParameter("ORG_ID", orgId),
                                                       new OracleParameter("COURSE_ID", courseId),
                                                       new OracleParameter("MODULE_MAIN_ID", moduleMainId) };

            StringBuilder sSql = new StringBuilder($"select MODULE_ATTACHMENT_PATH from lms_course_module_t").Append(DB.GetWhereFromParam(pK));
            DataTable Att = DB.ExecuteQuery(sSql.ToString(), pK, command);
            // Each module row with a non-null path has its file deleted. These files are removed
            // before any row is deleted.
            foreach (DataRow dr in Att.Rows)
            {
                if (dr["MODULE_ATTACHMENT_PATH"] != DBNull.Value)
                {
                    FilePath = UploadService.GePathtModuleCourseSetup(dr["MODULE_ATTACHMENT_PATH"].ToString(), orgId, courseId);
                    File.Delete(FilePath);
                }
            }

            // Learner tables are cleared before LMS_COURSE_MODULE_T, so child rows go before the
            // module rows they refer to.
            DB.DeleteRecord("LMS_LEARNER_MODULE_TRACK_T", pK, command);
            DB.DeleteRecord("LMS_QUIZZ_MARKS_T", pK, command);
            DB.DeleteRecord("LMS_LEARNER_QUIZZ_ANSWER_T", pK, command);
            DB.DeleteRecord("LMS_LEARNER_ALLOW_RETAKE_T", pK, command);
            DB.DeleteRecord("LMS_COURSE_MODULE_T", pK, command);
        }
        #endregion
    }
}
