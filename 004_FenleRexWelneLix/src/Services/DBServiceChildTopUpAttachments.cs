/*
 * Blocks duplicate top-up attachments in IL_DOC_ATTACH_TOP_UP_T. When DOCUMENT_FOR is M or O, a
 * record is rejected if another row for the same ORG_ID, BRANCH_ID, APPLICATION_ID and TOP_UP_ID
 * already has the same DOCUMENT_FOR and ATTACHMENT_TYPE. Save and update share this check, and the
 * update leaves out the row's own ATTACHMENT_CODE.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTopUpAttachments : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        public void CheckDuplicateAttachmentUpload(SaveDataModel record, OracleCommand command, bool fromUpdate)
        {
            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("BRANCH_ID", GetColumnValue(record, "BRANCH_ID")),
              new OracleParameter("APPLICATION_ID", GetColumnValue(record, "APPLICATION_ID")),
            new OracleParameter("TOP_UP_ID", GetColumnValue(record, "TOP_UP_ID"))
            };

            var documentFor = GetColumnValue(record, "DOCUMENT_FOR");
            var attachmentType = GetColumnValue(record, "ATTACHMENT_TYPE");

            // Any other DOCUMENT_FOR value, including an empty one, skips the check, so such
            // attachments may repeat.
            if (documentFor == "M" || documentFor == "O")
            {
                var query = new StringBuilder("SELECT * FROM IL_DOC_ATTACH_TOP_UP_T ");
                query.Append(DB.GetWhereFromParam(parameters));
                query.Append(" and DOCUMENT_FOR = '");
                // At this point documentFor can only be M or O, so it is appended without
                // SqlValue.
                query.Append(documentFor);
                query.Append("' and ATTACHMENT_TYPE = '");
                query.Append(SqlValue(attachmentType)).Append("' ");
                // Without this exclusion, editing an attachment would find its own row and always
                // be rejected.
                if (fromUpdate) query.Append(" and ATTACHMENT_CODE <> '").Append(SqlValue(GetColumnValue(record, "ATTACHMENT_CODE"))).Append("'");

                var rows = DB.ExecuteQuery(query.ToString(), parameters, command);
                if (rows.Rows.Count > 0)
                {
                    throw new CustomException("Duplicate Document is not allowed on same type.");
                }
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckDuplicateAttachmentUpload(record, command, false);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDuplicateAttachmentUpload(record, command, true);
        }
    }
}
