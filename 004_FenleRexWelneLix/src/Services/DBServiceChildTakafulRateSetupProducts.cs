/*
 * Keeps TK_B_CLASS_PROD_FEAT_MAP_T in step with a parent record identified by COMPANY_CODE,
 * B_CLASS_CODE and PRODUCT_CODE. After every save or update, the child rows for that key are
 * deleted and rebuilt from record.MappingValues1, one row per entry. Before the parent is deleted,
 * its child rows are removed. The mapping is therefore replaced as a whole rather than merged, and
 * all statements run on the command passed to the hooks.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildTakafulRateSetupProducts : DBService
    {
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Removes every row of the given table that matches the record's three key columns; the
        /// table name is placed into the SQL text as passed.
        /// </summary>
        public void DeleteChildRecords(SaveDataModel record, string TableName, OracleCommand command)
        {
            var delQry = "delete from " + TableName + " where ";
            delQry = delQry + " COMPANY_CODE='" + SqlValue(GetColumnValue(record, "COMPANY_CODE")) + "' and B_CLASS_CODE='" + SqlValue(GetColumnValue(record, "B_CLASS_CODE")) + "' and PRODUCT_CODE='" + SqlValue(GetColumnValue(record, "PRODUCT_CODE")) + "' ";
            DB.ExecuteDML(delQry, command);
        }

        /// <summary>
        /// Deleting first means entries dropped from MappingValues1 disappear from the table. A
        /// null or empty array leaves the key with no mapping rows at all.
        /// </summary>
        public void SaveCountryMapping(SaveDataModel record, OracleCommand command)
        {
            // The database's current-date syntax is fetched once and embedded in each insert as
            // SQL text, so the date is evaluated by the database and not passed in as a value.
            var sysDateExpression = DBSyntax.GetSysdateSyntax();
            DeleteChildRecords(record, "TK_B_CLASS_PROD_FEAT_MAP_T", command);

            var entries = record.MappingValues1;
            if (entries != null && entries.Length > 0)
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    var query = "insert into TK_B_CLASS_PROD_FEAT_MAP_T (";
                    query += "COMPANY_CODE";
                    query += ",B_CLASS_CODE";
                    query += ",PRODUCT_CODE";
                    query += ",FEATURE_CODE";
                    query += ",CREATION_DATE";
                    query += ",CREATED_BY";
                    query += ") values (";
                    query = query + "'" + SqlValue(GetColumnValue(record, "COMPANY_CODE")) + "'";
                    query = query + ", '" + SqlValue(GetColumnValue(record, "B_CLASS_CODE")) + "'";
                    query = query + ", '" + SqlValue(GetColumnValue(record, "PRODUCT_CODE")) + "'";
                    // Each array entry becomes the FEATURE_CODE of its own row, next to the
                    // parent's three key values.
                    query = query + ", '" + SqlValue(entries[i]) + "'";
                    query = query + ", " + sysDateExpression;
                    // CREATED_BY comes from the logged-in user name in UserGlobals, not from the
                    // record.
                    query = query + ", '" + SqlValue(UserGlobals.GetUserName()) + "'";
                    query = query + ")";
                    DB.ExecuteDML(query, command);
                }
            }
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            SaveCountryMapping(record, command);
        }

        public override void AfterUpdate(SaveDataModel record, OracleCommand command)
        {
            SaveCountryMapping(record, command);
        }

        /// <summary>
        /// Child rows are removed before the parent, so no mapping rows are left for a deleted
        /// product key.
        /// </summary>
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            DeleteChildRecords(record, "TK_B_CLASS_PROD_FEAT_MAP_T", command);
        }

    }
}
