/*
 * Records a field-by-field audit trail of non-financial edits to a document.
 * CompareDocumentsAndLogNonFinancialChangeIntoDb pulls key values from the incoming SaveDataModel
 * and asks DocHeaderUtilityILAS for the stored (original) and pending (altered) rows. It compares
 * them column by column and writes one IL_NON_FINANCIAL_CHANGES_LOGS row per differing column.
 * When no original row exists, it writes a single "New Record Added" row instead. Every query and
 * insert is handed the caller's OracleCommand, and each LOG_ID comes from a max+1 query run just
 * before its insert, so inserts happen strictly one after another.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services.ILAS
{
    public class ILNonFinancialLoggerService
    {
        public string GetUserName()
        {
            return UserGlobals.GetUserName();
        }

        /// <summary>
        /// Entry point: loads original and altered versions of the target row, collects differing
        /// columns with their new and old values, then logs them in one pass at the end.
        /// </summary>
        public void CompareDocumentsAndLogNonFinancialChangeIntoDb(string targetTableName, string subActivity, Dictionary<string, string> primaryKeyDictionary, SaveDataModel record, OracleCommand command)
        {
            string orgID = GetColumnValue(record, "ORG_ID");
            string documentNo = GetColumnValue(record, "DOCUMENT_NO");
            string client_code = GetColumnValue(record, "CLIENT_CODE");
            // Looked up before the comparison so both the new-document path and the
            // changed-columns path log the same DOC_REFERENCE_KEY.
            string docReferenceNoKey = GetDocReferenceKey(record, command);

            //fetching target table info from database.
            DocHeaderUtilityILAS utility = new DocHeaderUtilityILAS();
            var originalRecord = utility.GetClientSpecificForOriginalDocument(targetTableName, client_code, primaryKeyDictionary, record, command);
            var alteredRecord = utility.GetClientSpecificForAlteredDocument(targetTableName, client_code, primaryKeyDictionary, record, command);
            List<string> columns = new List<string>();
            List<string> changedColumns = new List<string>();
            List<string> changedValues = new List<string>();
            List<string> oldValues = new List<string>();

            List<string> IgnoreColumns = GetIgnoredColumnsForNonFinancialAlterationLogs();

            // Column names come from the altered table only; the DataRow indexer throws if the
            // original table lacks one of them.
            foreach (DataColumn column in alteredRecord.Columns)
            {
                columns.Add(column.ColumnName);
            }
            // No stored row means the document is new, so no per-column diff is made and only one
            // summary log row is written.
            if (originalRecord.Rows.Count == 0)
            {
                Console.WriteLine("All data changed.");
                LogChangesIntoDatabaseInCaseOfNewDoc(orgID, documentNo, docReferenceNoKey, targetTableName, subActivity, command);
            }

            else
            {
                // Every original row is compared with every altered row; with one row on each side
                // this is a single pairwise comparison.
                foreach (DataRow originalRow in originalRecord.Rows)
                {
                    foreach (DataRow alteredRow in alteredRecord.Rows)
                    {
                        foreach (string clmName in columns)
                        {
                            // ToString turns DBNull into an empty string, so null versus empty is
                            // not counted as a change.
                            string orgVal = originalRow[clmName].ToString();
                            string alteredVal = alteredRow[clmName].ToString();

                            if (orgVal != alteredVal && !IgnoreColumns.Contains(clmName))
                            {
                                changedColumns.Add(clmName);
                                // The logged new value is read from the incoming record, not the
                                // altered row, and is null if the record has no such column.
                                changedValues.Add(GetColumnValue(record, clmName));
                                oldValues.Add(orgVal);
                            }
                        }
                    }
                }
            }

            // Nothing is inserted when every column matched or differed only in ignored columns.
            if (changedColumns.Count > 0)
                LogChangesIntoDatabase(orgID, documentNo, docReferenceNoKey, changedColumns, changedValues, oldValues, targetTableName, subActivity, command);
        }

        /// <summary>
        /// Returns audit columns that change on every save plus ENDORSEMENT_NO, so a plain re-save
        /// produces no log rows.
        /// </summary>
        public List<string> GetIgnoredColumnsForNonFinancialAlterationLogs()
        {
            List<string> columns = new List<string>();
            columns.Add("CREATED_BY");
            columns.Add("CREATION_DATE");
            columns.Add("LAST_UPDATED_BY");
            columns.Add("LAST_UPDATE_DATE");
            columns.Add("ENDORSEMENT_NO");
            return columns;
        }

        public void LogChangesIntoDatabase(string orgId, string documentNo, string docReferenceNoKey, List<string> changedColumns, List<string> changedValues, List<string> oldValues, string targetTable, string subActivity, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder();
            // One INSERT per changed column, each with its own freshly queried id; with a current
            // max of 7 and two changed columns, the rows get LOG_IDs 8 and 9.
            for (int i = 0; i < changedColumns.Count; i++)
            {
                int id = GetMaxLogId(orgId, command);
                sb.Append("insert into IL_NON_FINANCIAL_CHANGES_LOGS(ORG_ID,LOG_ID,CHANGE_DESCRIPTION,NEW_VALUE,OLD_VALUE,TARGET_TABLE,TARGET_DOCUMENT_NO,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DOC_REFERENCE_KEY,SUB_ACTIVITY)");
                sb.Append("Values(");

                // CHANGE_DESCRIPTION reads like "column NAME1 changed". The current user fills
                // both CREATED_BY and LAST_UPDATED_BY, and both dates use the database's sysdate
                // syntax.
                sb.Append("'").Append(EscapeSql(orgId)).Append("',").Append(id).Append(",'column ").Append(EscapeSql(changedColumns.ElementAt(i))).Append(" changed','").Append(EscapeSql(changedValues.ElementAt(i))).Append("', '" + EscapeSql(oldValues.ElementAt(i))).Append("','").Append(EscapeSql(targetTable)).Append("','").Append(EscapeSql(documentNo)).Append("','").Append(EscapeSql(GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(EscapeSql(GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(EscapeSql(docReferenceNoKey)).Append("','" + EscapeSql(subActivity) + "') ");
                string query = sb.ToString();
                DB.ExecuteDML(query, command);
                // Clearing lets the next iteration build a fresh statement rather than append to
                // the previous one.
                sb.Clear();
            }
        }

        /// <summary>
        /// Same insert as the change log but without NEW_VALUE and OLD_VALUE, which stay unset for
        /// a new document.
        /// </summary>
        public void LogChangesIntoDatabaseInCaseOfNewDoc(string orgId, string documentNo, string docReferenceNoKey, string targetTable, string subActivity, OracleCommand command)
        {
            StringBuilder sb = new StringBuilder();
            int id = GetMaxLogId(orgId, command);
            sb.Append("insert into IL_NON_FINANCIAL_CHANGES_LOGS(ORG_ID,LOG_ID,CHANGE_DESCRIPTION,TARGET_TABLE,TARGET_DOCUMENT_NO,CREATED_BY,CREATION_DATE,LAST_UPDATED_BY,LAST_UPDATE_DATE,DOC_REFERENCE_KEY,SUB_ACTIVITY)");
            sb.Append("Values(");

            sb.Append("'").Append(EscapeSql(orgId)).Append("',").Append(id).Append(",'New Record Added','").Append(EscapeSql(targetTable)).Append("','").Append(EscapeSql(documentNo)).Append("','").Append(EscapeSql(GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(EscapeSql(GetUserName())).Append("'," + DBSyntax.GetSysdateSyntax() + ",'").Append(EscapeSql(docReferenceNoKey)).Append("','").Append(EscapeSql(subActivity)).Append("') ");
            string query = sb.ToString();
            DB.ExecuteDML(query, command);
            sb.Clear();
        }

        public int GetMaxLogId(string orgId, OracleCommand command)
        {
            // Numbering is per ORG_ID: the numeric max of LOG_ID, or 0 when the organisation has
            // no rows yet, plus 1, so the first log gets id 1.
            string query = "select " + DBSyntax.IsNull("max(" + DBSyntax.GetStringAsNumber("LOG_ID") + ")", "0") + "+1 FROM IL_NON_FINANCIAL_CHANGES_LOGS WHERE ORG_ID='" + EscapeSql(orgId) + "'";
            return Convert.ToInt32(DB.ExecuteQuery(query, command).Rows[0][0].ToString());
        }

        /// <summary>
        /// Returns the value at the first column whose name matches exactly, or null if none does.
        /// If that column is the record's snofield and its value is empty, MaxValue is returned as
        /// text instead.
        /// </summary>
        public string GetColumnValue(SaveDataModel record, string ColName)
        {
            for (int i = 0; i < record.Columns.Length; i++)
            {
                if (record.Columns[i] == ColName && ColName == record.snofield && string.IsNullOrEmpty(record.Values[i]))
                {
                    return record.MaxValue.ToString() ?? "";
                }
                else if (record.Columns[i] == ColName)
                {
                    return record.Values[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads DOC_REFERENCE_KEY from IL_DOC_HEADER_T using the where parameters of the entity
        /// built from the record. Returns an empty string when no row matches or the value is
        /// DBNull.
        /// </summary>
        public string GetDocReferenceKey(SaveDataModel record, OracleCommand command)
        {
            string docType = GetColumnValue(record, "DOCUMENT_TYPE");
            string docReferenceKey = string.Empty;
            var entity = DocHeaderUtilityILAS.GetDocObjForDBService(record);
            string selectColumn = "DOC_REFERENCE_KEY";

            StringBuilder sb = new StringBuilder("select " + selectColumn + " from IL_DOC_HEADER_T ");
            sb.Append(DB.GetWhereFromParam(entity.GetWhereParams));
            DataTable docObj = DB.ExecuteQuery(sb.ToString(), entity.GetWhereParams, command);
            if (docObj.Rows.Count > 0)
            {
                if (docObj.Rows[0][0] != System.DBNull.Value)
                    docReferenceKey = docObj.Rows[0][0].ToString();
            }
            return docReferenceKey;
        }

        /// <summary>
        /// Doubles single quotes for embedding in the string literals above; null stays null, which
        /// StringBuilder.Append and string concatenation both treat as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
