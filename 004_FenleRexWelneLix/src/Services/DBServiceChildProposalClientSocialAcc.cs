/*
 * After a social-account row is saved or updated, logs it as a non-financial change when the
 * document's endorsement number is above zero. Both hooks share one path and add no validation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalClientSocialAcc : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }
        /// <summary>
        /// Convert.ToInt32 turns a null ENDORSEMENT_NO into 0, which skips logging, and throws on
        /// an empty or non-numeric string. The logger receives the table name, a change label and
        /// the row's key as ACCOUNT_ID.
        /// </summary>
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                ILNonFinancialLoggerService loggerService = new ILNonFinancialLoggerService();
                Dictionary<string, string> pkFieldValuePairs = new Dictionary<string, string>();
                pkFieldValuePairs.Add("PkField", "ACCOUNT_ID");
                pkFieldValuePairs.Add("PkValue", GetColumnValue(record, "ACCOUNT_ID"));
                string tableName = "IL_DOC_CLIENT_SOCIAL_ACC_T";
                string changeType = "Change in Social Account";
                loggerService.CompareDocumentsAndLogNonFinancialChangeIntoDb(tableName, changeType, pkFieldValuePairs, record, command);
            }
        }
    }

}
