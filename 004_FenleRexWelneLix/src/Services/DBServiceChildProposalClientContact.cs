/*
 * Checks a client contact on a proposal and pushes it to the client's master address. Before a
 * save or update, an email is required when the communication channel is "E" or "B". After a save
 * or update, the mobile number and email are first copied into the client's CLT rows in
 * ENTITY_ADDRESS_T, and then the change is logged when the document is endorsed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
using Oracle.ManagedDataAccess.Client;


namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalClientContact : DBService
    {
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateClientContact (record, command);
            LogNonFinancialChange(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            UpdateClientContact(record, command);
            LogNonFinancialChange(record, command);
        }
        /// <summary>
        /// Channels other than "E" and "B", including empty, skip the check. "B" is tested first so
        /// it gets the "Both" message; for example, channel "B" with no email throws that message,
        /// and "E" with no email throws the Email one.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string communication = GetColumnValue(record, "COMMUNICATION_CHANNEL");
            string email = GetColumnValue(record, "EMAIL");
            if (communication == "E" || communication == "B")
            {
                if(string.IsNullOrEmpty(email))
                {
                    if(communication == "B") throw new CustomException("Email Must not be Empty when Communication Channel is Both");
                    throw new CustomException("Email Must not be Empty when Communication Channel is Email");
                }
            }
        }
        /// <summary>
        /// Same logic as BeforeUpdate, so a change to one should be made to the other as well.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string communication = GetColumnValue(record, "COMMUNICATION_CHANNEL");
            string email = GetColumnValue(record, "EMAIL");
            if (communication == "E" || communication == "B")
            {
                if (string.IsNullOrEmpty(email))
                {
                    if (communication == "B") throw new CustomException("Email Must not be Empty when Communication Channel is Both");
                    throw new CustomException("Email Must not be Empty when Communication Channel is Email");
                }
            }
        }
        /// <summary>
        /// The mobile number is written to both PHONE1 and MOBILE_PHONE. Every CLT row for this
        /// organisation and client is updated, and empty values overwrite what was stored. If the
        /// client has no such row, the statement matches nothing.
        /// </summary>
        public void UpdateClientContact(SaveDataModel record, OracleCommand command)
        {
            StringBuilder query = new StringBuilder();
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            string clientCode = GetColumnValue(record, "CLIENT_CODE");
            string orgId = GetColumnValue(record, "ORG_ID");
            string mobileNo = GetColumnValue(record, "MOBILE_PHONE");
            string email = GetColumnValue(record, "EMAIL");
            query.Append("Update ENTITY_ADDRESS_T set PHONE1='"+ SqlLiteral(mobileNo)+ "' , MOBILE_PHONE='" + SqlLiteral(mobileNo) + "' , EMAIL='"+SqlLiteral(email)+"'");
            query.Append(" where org_id='" + SqlLiteral(orgId) + "' and ENTITY_CODE='" + SqlLiteral(clientCode) + "' and ENTITY_TYPE='CLT'");
            DB.ExecuteDML(query.ToString(), command);
        }
        /// <summary>
        /// A null ENDORSEMENT_NO converts to 0 and skips logging, while an empty or non-numeric
        /// string throws. The change is keyed by CODE in IL_DOC_CONTACT_T.
        /// </summary>
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                ILNonFinancialLoggerService loggerService = new ILNonFinancialLoggerService();
                Dictionary<string, string> pkFieldValuePairs = new Dictionary<string, string>();
                pkFieldValuePairs.Add("PkField", "CODE");
                pkFieldValuePairs.Add("PkValue", GetColumnValue(record, "CODE"));
                string tableName = "IL_DOC_CONTACT_T";
                string changeType = "Change in Contact";
                loggerService.CompareDocumentsAndLogNonFinancialChangeIntoDb(tableName, changeType, pkFieldValuePairs, record, command);
            }
        }
        /// <summary>
        /// Escapes quotes: each ' becomes '' and null becomes empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }

}
