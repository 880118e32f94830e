/*
 * Validates and audits a client's addresses on a proposal document, stored in IL_DOC_ADDRESS_T. On
 * save, three checks run in order: no repeated address type, at most one address with the
 * correspondence tag set, and at most one current address. On update, only the last two run, and
 * each leaves the edited row out by its SR_NO. After a save or update, the change is logged when
 * the document carries an endorsement number above zero. UpdateClientAddress and
 * InsertClientAddress copy the correspondence address into the client's ENTITY_ADDRESS_T row, but
 * none of the hooks in this class calls them.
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
    public class DBServiceChildProposalClientAddress : DBService
    {
        /// <summary>
        /// The duplicate-type check runs first, so its message wins when several checks fail.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            ValidateDuplicateAddressType(record, command);
            ValidateSingleCorrespondingTag(record, command);
            ValidateSingleCurrentAddress(record, command);
        }
        /// <summary>
        /// The duplicate address type check is not run on update. The true flag makes the other two
        /// checks exclude the row being edited.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            ValidateSingleCorrespondingTag(record, command,true);
            ValidateSingleCurrentAddress(record, command,true);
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
        /// Acts only when CORRESPONDENCE_TAG is exactly "Y". It overwrites the type, text, country,
        /// state, city and zip on every ENTITY_ADDRESS_T row for this organisation and client with
        /// entity type CLT. A non-"Y" tag changes nothing.
        /// </summary>
        public void UpdateClientAddress(SaveDataModel record, OracleCommand command)
        {
          
            StringBuilder query = new StringBuilder();
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            string clientCode = GetColumnValue(record, "CLIENT_CODE");
            string orgId = GetColumnValue(record, "ORG_ID");
            string addressType = GetColumnValue(record, "ADDRESS_TYPE");
            string addressDescription = GetColumnValue(record, "ADDRESS_DESCRIPTION");
           
           string COUNTRY_CODE = GetColumnValue(record, "COUNTRY_CODE");
            string STATE_CODE = GetColumnValue(record, "STATE_CODE");
            string CITY_CODE = GetColumnValue(record, "CITY_CODE");
            string ZIP_CODE = GetColumnValue(record, "ZIP_CODE");
            string CORRESPONDENCE_TAG = GetColumnValue(record, "CORRESPONDENCE_TAG");
            if(CORRESPONDENCE_TAG=="Y")
            {
                query = new StringBuilder();
                query.Append("Update ENTITY_ADDRESS_T set ADDRESS_TYPE='" + SqlLiteral(addressType) + "' , ADDRESS1='" + SqlLiteral(addressDescription) + "' , COUNTRY_CODE='" + SqlLiteral(COUNTRY_CODE) + "' , STATE_CODE='" + SqlLiteral(STATE_CODE) + "' , CITY_CODE='" + SqlLiteral(CITY_CODE) + "' , ZIP_CODE='" + SqlLiteral(ZIP_CODE) + "'");
                query.Append(" where org_id='" + SqlLiteral(orgId) + "' and ENTITY_CODE='" + SqlLiteral(clientCode) + "' and ENTITY_TYPE='CLT'");
                DB.ExecuteDML(query.ToString(), command);
            }
            
           
        }
        /// <summary>
        /// First looks for any CLT address row for the client. With none, it inserts one only when
        /// the correspondence tag is "Y", using serial number 1, the current user and the
        /// database's sysdate. When a row exists, it hands off to UpdateClientAddress, which in
        /// turn acts only on tag "Y". With no row and no tag, nothing is written.
        /// </summary>
        public void InsertClientAddress(SaveDataModel record, OracleCommand command)
        {
            string entryType = GetColumnValue(record, "ENTRY_TYPE");
            string clientCode = GetColumnValue(record, "CLIENT_CODE");
            
            string orgId = GetColumnValue(record, "ORG_ID");
            string addressType = GetColumnValue(record, "ADDRESS_TYPE");
            string addressDescription = GetColumnValue(record, "ADDRESS_DESCRIPTION");
            
            string COUNTRY_CODE = GetColumnValue(record, "COUNTRY_CODE");
            string STATE_CODE = GetColumnValue(record, "STATE_CODE");
            string CITY_CODE = GetColumnValue(record, "CITY_CODE");
            string ZIP_CODE = GetColumnValue(record, "ZIP_CODE");
            string CORRESPONDENCE_TAG = GetColumnValue(record, "CORRESPONDENCE_TAG");
            StringBuilder query;
            query = new StringBuilder();
            query.Append(" select 'y' from ENTITY_ADDRESS_T ");
            query.Append(" where org_id='" + SqlLiteral(orgId) + "' and ENTITY_CODE='" + SqlLiteral(clientCode) + "' and ENTITY_TYPE='CLT'");
            DataTable dt = DB.ExecuteQuery(query.ToString(), command);
            if (dt.Rows.Count == 0)
            {
                query = new StringBuilder();
                if (CORRESPONDENCE_TAG == "Y")
                {
                    query.Append("insert into ENTITY_ADDRESS_T(SERIAL_NO,ORG_ID,ENTITY_TYPE,ENTITY_CODE,ADDRESS_TYPE,ADDRESS1,COUNTRY_CODE,STATE_CODE,CITY_CODE,ZIP_CODE,CREATED_BY,CREATION_DATE) VALUES(");
                    // SERIAL_NO can be fixed at 1 because this branch runs only when the client
                    // has no address row yet.
                    query.Append(1.ToString() + " ,'" + SqlLiteral(orgId) + "' ,'CLT' ,'" + SqlLiteral(clientCode) + "' ,'" + SqlLiteral(addressType) + "', '" + SqlLiteral(addressDescription) + "' ,'" + SqlLiteral(COUNTRY_CODE) + "','" + SqlLiteral(STATE_CODE) + "','" + SqlLiteral(CITY_CODE) + "','" + SqlLiteral(ZIP_CODE) + "','" + GetUserName() + "'," + DBSyntax.GetSysdateSyntax() + ")");
                    DB.ExecuteDML(query.ToString(), command);
                }
            }
            else
            {
                UpdateClientAddress(record, command);
            }
            
        }
        /// <summary>
        /// Runs only when this address has CORRESPONDENCE_TAG "Y". It counts other tagged addresses
        /// for the same document, client and entry type. For example, if row SR_NO 3 is already
        /// tagged, inserting another tagged row counts 1 and throws. Re-saving SR_NO 3 in update
        /// mode excludes itself, counts 0 and passes.
        /// </summary>
        public void ValidateSingleCorrespondingTag(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            string correspondenceTag = GetColumnValue(record, "CORRESPONDENCE_TAG");
            if (correspondenceTag == "Y")
            {
                string SR_NO = GetColumnValue(record, "SR_NO");
                string entryType = GetColumnValue(record, "ENTRY_TYPE");

                string sSqlCommand = "select count(ADDRESS_TYPE) from IL_DOC_ADDRESS_T " + GetWhereCondition(record) 
                        + " and ENTRY_TYPE='"+ SqlLiteral(entryType) + "' and CORRESPONDENCE_TAG='" + correspondenceTag + "' ";
                if (UpdateMode) sSqlCommand += " and SR_NO <> '" + SqlLiteral(SR_NO) + "'";
                DataTable dtResultSet = DB.ExecuteQuery(sSqlCommand, command);
                // count() always returns one row, so Rows[0] is present.
                int rowCount = Convert.ToInt32(dtResultSet.Rows[0][0].ToString());
                if (rowCount > 0)
                {
                    throw new CustomException("Corresponding Tag can be 'Yes' only for one address.");
                }
            }
        }
        /// <summary>
        /// The same pattern as the correspondence check, applied to CURRENT_ADDRESS "Y": only one
        /// current address per document, client and entry type.
        /// </summary>
        public void ValidateSingleCurrentAddress(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            string currentAddress = GetColumnValue(record, "CURRENT_ADDRESS");
            if (currentAddress == "Y")
            {
                string SR_NO = GetColumnValue(record, "SR_NO");
                string entryType = GetColumnValue(record, "ENTRY_TYPE");

                string sSqlCommand = "select count(ADDRESS_TYPE) from IL_DOC_ADDRESS_T " + GetWhereCondition(record) 
                        + " and ENTRY_TYPE='" + SqlLiteral(entryType) + "' and CURRENT_ADDRESS='" + currentAddress + "' ";
                if (UpdateMode) sSqlCommand += " and SR_NO <> '" + SqlLiteral(SR_NO) + "'";
                DataTable dtResultSet = DB.ExecuteQuery(sSqlCommand, command);
                int rowCount = Convert.ToInt32(dtResultSet.Rows[0][0].ToString());
                if (rowCount > 0)
                {
                    throw new CustomException("Current Address can be 'Yes' only for one address.");
                }
            }
        }
        /// <summary>
        /// Runs whatever the flags are. BeforeSave leaves UpdateMode false, so every existing row
        /// of the same address type for this document, client and entry type counts against the new
        /// one.
        /// </summary>
        public void ValidateDuplicateAddressType(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {
            string SR_NO = GetColumnValue(record, "SR_NO");
            string addressType = GetColumnValue(record, "ADDRESS_TYPE");
            string entryType = GetColumnValue(record, "ENTRY_TYPE");

            string sSqlCommand = "select count(ADDRESS_TYPE) from IL_DOC_ADDRESS_T " + GetWhereCondition(record) 
                        + " and ENTRY_TYPE='" + SqlLiteral(entryType) + "' and ADDRESS_TYPE='" + SqlLiteral(addressType) + "' ";
            if (UpdateMode) sSqlCommand += " and SR_NO <> '" + SqlLiteral(SR_NO) + "'";
            
            DataTable dtResultSet = DB.ExecuteQuery(sSqlCommand, command);
            int rowCount = Convert.ToInt32(dtResultSet.Rows[0][0].ToString());
            if (rowCount > 0)
            {
                throw new CustomException("Address for this Address Type is already present.");
            }
        }
        /// <summary>
        /// Starts from the document header's where condition built from the record, then narrows it
        /// to the client code. Callers place the result right after the table name and append
        /// further " and" clauses, so the header condition has to supply the WHERE keyword itself.
        /// </summary>
        public string GetWhereCondition (SaveDataModel record)
        {
            string whereCondition = DocHeaderUtilityILAS.GetDocObjForDBService(record).GetWhereCond;
            whereCondition += " and CLIENT_CODE='" + SqlLiteral(GetColumnValue(record, "CLIENT_CODE")) + "' ";
            return whereCondition;
        }
        /// <summary>
        /// Convert.ToInt32 turns a null ENDORSEMENT_NO into 0, which skips logging, but throws on
        /// an empty or non-numeric string. When the number is above zero, it passes the table, a
        /// change label and the SR_NO key to the logger, together with the record and command.
        /// </summary>
        public void LogNonFinancialChange(SaveDataModel record, OracleCommand command)
        {
            string endorsementNo = GetColumnValue(record, "ENDORSEMENT_NO");
            if (Convert.ToInt32(endorsementNo) > 0)
            {
                ILNonFinancialLoggerService loggerService = new ILNonFinancialLoggerService();
                Dictionary<string, string> pkFieldValuePairs = new Dictionary<string, string>();
                pkFieldValuePairs.Add("PkField", "SR_NO");
                pkFieldValuePairs.Add("PkValue", GetColumnValue(record, "SR_NO"));
                string tableName = "IL_DOC_ADDRESS_T";
                string changeType = "Change in Address";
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
