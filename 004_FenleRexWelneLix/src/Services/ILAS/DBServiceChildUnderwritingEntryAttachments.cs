/*
 * Keeps a document from having two underwriting-tagged attachments of the same type for the same
 * DOCUMENT_FOR value. Before insert or update it looks in IL_DOC_ATTACH_T for another row of that
 * type already marked UW_TAG='Y'. After insert it marks the new row's UW_TAG as 'Y', finding the
 * row through record.MaxValue. The document filter in both queries comes from the header model
 * built from the record.
 */
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Services;
using System;
using System.Data;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class DBServiceChildUnderwritingEntryAttachments : DBService
    {
        /// <summary>
        /// Function to check if an attachment of the same type is already tagged in Underwriting Entry for this document
        /// </summary>
        /// <exception cref="CustomException"></exception>
        public void CheckDuplicateAttachmentUpload(SaveDataModel record, OracleCommand command)
        {
            // GetWhereCond supplies the WHERE clause that picks out this document's attachments,
            // and the conditions added next are appended straight after it.
            DocumentHeaderModelILAS DocHeaderModel = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            string _DocFor = GetColumnValue(record, "DOCUMENT_FOR");
            string _AttachmentFor = GetColumnValue(record, "ATTACHMENT_TYPE");
            string _AttachmentCode = GetColumnValue(record, "ATTACHMENT_CODE");
            // Only DOCUMENT_FOR values M and O are checked, so any other value, or null, skips the
            // duplicate test.
            if (_DocFor == "M" || _DocFor == "O")
            {
                // On update ATTACHMENT_CODE is set, so the row being edited is left out. On insert
                // it is empty, so every tagged row of that type counts. _DocFor is embedded
                // unescaped, but only M or O can reach this line.
                string CheckAttachmentQuery = "SELECT * FROM IL_DOC_ATTACH_T " + DocHeaderModel.GetWhereCond + "and DOCUMENT_FOR = '" + _DocFor + "' and ATTACHMENT_TYPE = '" + (_AttachmentFor ?? string.Empty).Replace("'", "''") + "' and UW_TAG = 'Y'" + (string.IsNullOrEmpty(_AttachmentCode) ? string.Empty : " and ATTACHMENT_CODE <> '" + _AttachmentCode.Replace("'", "''") + "'");
                DataTable DtCheckAttachment = DB.ExecuteQuery(CheckAttachmentQuery);
                if (DtCheckAttachment.Rows.Count > 0)
                {
                    // Any match aborts the save before the row is written.
                    throw new CustomException("Duplicate Document is not allowed on same type.");
                }
            }
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS DocHeaderModel = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            // Marks the row whose ATTACHMENT_CODE equals record.MaxValue. That value is embedded
            // unquoted, so it is read as a number.
            string UpdateUWTagQuery = "UPDATE IL_DOC_ATTACH_T SET UW_TAG = 'Y' " + DocHeaderModel.GetWhereCond + "and ATTACHMENT_CODE = " + record.MaxValue.ToString();
            DB.ExecuteDML(UpdateUWTagQuery, command);
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // New attachments go through the same duplicate check as edits.
            CheckDuplicateAttachmentUpload(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDuplicateAttachmentUpload(record, command);
        }
    }
}
