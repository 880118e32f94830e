/*
 * Blocks a second settlement attachment of the same type. Before a row is inserted or updated, the
 * code requires an attachment type. For document kinds M and O it then looks in
 * IL_DOC_ATTACH_SETT_T for another row with the same settlement, kind and type, and rejects the
 * save if one exists. Save and update run the same check on the caller's command.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Models.ILAS;


using Image = System.Web.UI.WebControls.Image;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSettlementEntryAttachments : DBService
    {
        /// <summary>
        /// Throws CustomException to stop the save and returns quietly when nothing conflicts. The
        /// four key columns go through Convert.ToInt32, so non-numeric text in any of them throws
        /// FormatException before any check runs.
        /// </summary>
        public void CheckDuplicateAttachmentUpload(SaveDataModel record, OracleCommand command)
        {
            SettlementEntryILDataModel Model = new SettlementEntryILDataModel()
            {
                ORG_ID = Convert.ToInt32(GetColumnValue(record, "ORG_ID")),
                BRANCH_ID = Convert.ToInt32(GetColumnValue(record, "BRANCH_ID")),
                APPLICATION_ID = Convert.ToInt32(GetColumnValue(record, "APPLICATION_ID")),
                SETT_NO = Convert.ToInt32(GetColumnValue(record, "SETT_NO"))
            };

            string DocumentFor = GetColumnValue(record, "DOCUMENT_FOR");
            string AttachmentType = GetColumnValue(record, "ATTACHMENT_TYPE");
            string SettlementNo = GetColumnValue(record, "SETT_NO");
            string AttachmentCode = GetColumnValue(record, "ATTACHMENT_CODE");

            if(string.IsNullOrEmpty(AttachmentType))
            {
                throw new CustomException("Please Select Attachment Type");
            }

            // Other DOCUMENT_FOR values skip the lookup, so they may carry any number of
            // attachments of one type.
            if (DocumentFor == "M" || DocumentFor == "O")
            {
                // The text from Model.GetWhereCond is followed directly by the 'and' terms, so it
                // must supply the WHERE clause they extend. When ATTACHMENT_CODE is set, as on
                // update, the row's own code is excluded so it is not its own duplicate; updating
                // code 7 matches only other codes.
                string SheetRowQuery = "SELECT * FROM IL_DOC_ATTACH_SETT_T " + Model.GetWhereCond
                    + "and DOCUMENT_FOR = '" + DocumentFor + "' and ATTACHMENT_TYPE = '" + AttachmentType.Replace("'", "''") + "' and SETT_NO = '" + SettlementNo + "'" + (string.IsNullOrEmpty(AttachmentCode) ? string.Empty : " and ATTACHMENT_CODE <> '" + AttachmentCode.Replace("'", "''") + "'");
                System.Data.DataTable table = DB.ExecuteQuery(SheetRowQuery, command);

                if (table.Rows.Count > 0)
                {
                    throw new CustomException("Duplicate Document is not allowed on same type.");
                }
            }
        }


        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckDuplicateAttachmentUpload(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckDuplicateAttachmentUpload(record, command);
        }
    }
}
