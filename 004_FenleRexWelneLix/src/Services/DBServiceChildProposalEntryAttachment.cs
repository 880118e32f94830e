/*
 * Refuses to insert or update an attachment row of a child proposal unless FILE_PATH holds a
 * value; a null or empty path raises an error with the same message in both cases.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using FenleRex.WelneLix.Services.GLApp;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalEntryAttachment : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            if (String.IsNullOrEmpty(GetColumnValue(record,"FILE_PATH")))
                throw new CustomException("Please Attach a File ");
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            if (String.IsNullOrEmpty(GetColumnValue(record, "FILE_PATH")))
                throw new CustomException("Please Attach a File ");
        }

    }
}
