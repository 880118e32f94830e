/*
 * Before a course module row is deleted, clears learner data tied to that module and removes its
 * attachment file. It first reads MODULE_ATTACHMENT_PATH, then deletes matching rows from four
 * learner tables on the caller's command, and deletes the file last. An exception from any DELETE
 * stops the method before the file is touched.
 */
using System;
using System.Data;
using System.Text;

using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.IO;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCourseModule : DBService
    {
        #region BeforeDelete
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            string orgId = GetColumnValue(record, "ORG_ID");
            string courseId = GetColumnValue(record, "COURSE_ID");
            string moduleMainId = GetColumnValue(record, "MODULE_MAIN_ID");
            string moduleId = GetColumnValue(record, "MODULE_ID");
            string mediaPath = null;
            string FilePath = "";
            // The same four bind parameters are reused for the query and for each DELETE, and each
            // statement names all four placeholders.
            OracleParameter[] pK = new OracleParameter[] { new OracleParameter("ORG_ID", orgId),
                                                       new OracleParameter("COURSE_ID",courseId),
                                                       new OracleParameter("MODULE_MAIN_ID", moduleMainId),
                                                       new OracleParameter("MODULE_ID",moduleId) };

            // The WHERE clause is produced by DB.GetWhereFromParam from pK, so the lookup uses the
            // same four keys as the deletes.
            StringBuilder sSql = new StringBuilder("select MODULE_ATTACHMENT_PATH from lms_course_module_t").Append(DB.GetWhereFromParam(pK));
            DataTable Att = DB.ExecuteQuery(sSql.ToString(), pK, command);
            // Only the first row's path is used. A null path leaves mediaPath null, so no file is
            // deleted.
            if (Att.Rows.Count > 0 && Att.Rows[0]["MODULE_ATTACHMENT_PATH"] != DBNull.Value)
            {
                mediaPath = Att.Rows[0]["MODULE_ATTACHMENT_PATH"].ToString();
            }

            sSql = new StringBuilder($"DELETE FROM LMS_LEARNER_MODULE_TRACK_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND MODULE_ID=:MODULE_ID");

            DB.ExecuteDML(sSql.ToString(), pK, command);

            sSql = new StringBuilder($" DELETE FROM LMS_QUIZZ_MARKS_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND MODULE_ID=:MODULE_ID");

            DB.ExecuteDML(sSql.ToString(), pK, command);

            sSql = new StringBuilder($"DELETE FROM LMS_LEARNER_QUIZZ_ANSWER_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND MODULE_ID=:MODULE_ID");

            DB.ExecuteDML(sSql.ToString(), pK, command);

            sSql = new StringBuilder($"DELETE FROM LMS_LEARNER_ALLOW_RETAKE_T WHERE ORG_ID=:ORG_ID AND COURSE_ID=:COURSE_ID AND MODULE_MAIN_ID=:MODULE_MAIN_ID AND MODULE_ID=:MODULE_ID");

            DB.ExecuteDML(sSql.ToString(), pK, command);

            // An empty path is skipped too. The stored path, org and course are passed to
            // UploadService.GePathtModuleCourseSetup, and the file at the returned path is
            // deleted. File.Delete raises no error when the file itself is absent.
            if (!string.IsNullOrEmpty(mediaPath))
            {
                FilePath = UploadService.GePathtModuleCourseSetup(mediaPath, orgId, courseId);
                File.Delete(FilePath);
            }
        }
        #endregion
    }
}
