/*
 * Validates and audits a client's bank accounts on a proposal document, stored in
 * IL_DOC_CLIENT_BANK_T. Save and update both require an account title and number once a bank is
 * chosen, and both reject an account number already recorded for the same client and bank. Only
 * save then reads the partner's IS_BANK_ACC_MANDATORY flag. When that flag is "Y", it also rejects
 * a second row for the same bank, whatever the account number. After a save or update, documents
 * with an endorsement number above zero log the change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.ILAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildProposalClientBank : DBService
    {
        /// <summary>
        /// Applies only when BANK_CODE is filled in, so a row with no bank may leave both the title
        /// and the number empty.
        /// </summary>
        public void ValidateBankFields(SaveDataModel record, OracleCommand command)
        {
            string BANK_CODE = GetColumnValue(record, "BANK_CODE");
            string ACCOUNT_TITLE = GetColumnValue(record, "ACCOUNT_TITLE");
            string ACCOUNT_NO = GetColumnValue(record, "ACCOUNT_NO");
            if (!string.IsNullOrEmpty(BANK_CODE))
            {
                if (string.IsNullOrEmpty(ACCOUNT_TITLE) || string.IsNullOrEmpty(ACCOUNT_NO))
                {
                    throw new CustomException("Account Title/Number can not be Empty");
                }
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateBankFields(record, command);
            ValidateDuplicateAccountNo(record, command);
            checkBankMandatory(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateBankFields(record, command);
            ValidateDuplicateAccountNo(record, command);
        }
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            LogNonFinancialChange(record, command);
        }
        /// <summary>
        /// Builds the filter from the header's where parameters plus literal client, bank and
        /// account number. It leaves out the row's own SERIAL_NO, so an edited row does not match
        /// itself.
        /// </summary>
        public void ValidateDuplicateAccountNo(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS docModel = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            string sClietCode = GetColumnValue(record, "CLIENT_CODE");
            string sBankCode = GetColumnValue(record, "BANK_CODE");
            string sAccountNo = GetColumnValue(record, "ACCOUNT_NO");
            string sSerialNo = GetColumnValue(record, "SERIAL_NO");
            string sWhereCond = DB.GetWhereFromParam(docModel.GetWhereParams) + " and CLIENT_CODE='" + SqlLiteral(sClietCode)  + "' and bank_code='" + SqlLiteral(sBankCode) + "' and ACCOUNT_NO='" + SqlLiteral(sAccountNo) + "' and SERIAL_NO<>'" + SqlLiteral(sSerialNo) + "'  ";
           StringBuilder query = new StringBuilder();
            
            query.Append("select count(*) from IL_DOC_CLIENT_BANK_T ").Append(sWhereCond);
            // The same header parameters go both to GetWhereFromParam and to the query, so the
            // generated where text and its values line up.
            DataTable dtData = DB.ExecuteQuery(query.ToString(), docModel.GetWhereParams,command);
            int costCenterCount = Convert.ToInt32(dtData.Rows[0][0].ToString());
            if (costCenterCount > 0)
            {
                throw new CustomException("Account No. for this Bank already exists. Please enter some other Bank Account No.");
            }

        }
        /// <summary>
        /// Re-reads the full document header through GetDocObj, using the reference key, record
        /// type and document type on the save command, to obtain PartnerId. No partner row, an
        /// empty flag or any value other than "Y" means no further check.
        /// </summary>
        public void checkBankMandatory(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS docModel = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            docModel = DocHeaderUtilityILAS.GetDocObj(docModel.ReferenceKey, docModel.RecordType, docModel.DocType, command, false, true);
            string sOrgId = GetColumnValue(record, "ORG_ID");
            int iPartnerId = docModel.PartnerId;
           StringBuilder query = new StringBuilder();
            // PartnerId is an int, so it is appended unquoted.
            query.Append("select IS_BANK_ACC_MANDATORY  from AM_PARTNER_T WHERE ORG_ID = '").Append(SqlLiteral(sOrgId)).Append("' AND PARTNER_ID = ").Append(iPartnerId);
            DataTable bankCheckDt = DB.ExecuteQuery(query.ToString(), command);
            if (bankCheckDt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(bankCheckDt.Rows[0][0].ToString()))
                {
                    string isBankMandatory = bankCheckDt.Rows[0][0].ToString();
                    if (isBankMandatory == "Y")
                    {
                        ValidateDuplicateBankAccount(record, command);
                    }
                }
            }

        }
        /// <summary>
        /// Same filter as ValidateDuplicateAccountNo but without the account number, so any other
        /// row for this client and bank counts.
        /// </summary>
        public void ValidateDuplicateBankAccount(SaveDataModel record, OracleCommand command)
        {
            DocumentHeaderModelILAS docModel = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            string sClietCode = GetColumnValue(record, "CLIENT_CODE");
            string sBankCode = GetColumnValue(record, "BANK_CODE");
            string sAccountNo = GetColumnValue(record, "ACCOUNT_NO");
            string sSerialNo = GetColumnValue(record, "SERIAL_NO");
            string sWhereCond = DB.GetWhereFromParam(docModel.GetWhereParams) + " and CLIENT_CODE='" + SqlLiteral(sClietCode) + "' and bank_code='" + SqlLiteral(sBankCode) + "'  and SERIAL_NO<>'" + SqlLiteral(sSerialNo) + "'  ";
           StringBuilder query = new StringBuilder();

            query.Append("select count(*) from IL_DOC_CLIENT_BANK_T ").Append(sWhereCond);
            DataTable dtData = DB.ExecuteQuery(query.ToString(), docModel.GetWhereParams, command);
            int costCenterCount = Convert.ToInt32(dtData.Rows[0][0].ToString());
            if (costCenterCount > 0)
            {
                throw new CustomException("Bank already exists. Please enter some other Bank");
            }

        }
        /// <summary>
        /// A null ENDORSEMENT_NO converts to 0 and skips logging, while an empty or non-numeric
        /// string throws. The change is keyed by SERIAL_NO.
        /// </summary>
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                ILNonFinancialLoggerService loggerService = new ILNonFinancialLoggerService();
                Dictionary<string, string> pkFieldValuePairs = new Dictionary<string, string>();
                pkFieldValuePairs.Add("PkField", "SERIAL_NO");
                pkFieldValuePairs.Add("PkValue", GetColumnValue(record, "SERIAL_NO"));
                string tableName = "IL_DOC_CLIENT_BANK_T";
                string changeType = "Change in Bank";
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
