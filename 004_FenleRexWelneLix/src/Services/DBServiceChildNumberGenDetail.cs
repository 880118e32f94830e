/*
 * Requires each NUM_GEN_SETUP_DTL_T description to be unique within its NUMGEN_ID and ORG_ID,
 * checked on both save and update.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildNumberGenDetail: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled for the quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// Leaving out the record's own NUMGEN_DTL_ID lets an unchanged description pass on update;
        /// the same NUMGEN_DESC under a different NUMGEN_ID is allowed.
        /// </summary>
        public void CheckForDuplicateDesc(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from NUM_GEN_SETUP_DTL_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and NUMGEN_DESC='" + SqlValue(record, "NUMGEN_DESC") + "' ";
            query += " and NUMGEN_ID='" + SqlValue(record, "NUMGEN_ID") + "' ";
            query += " and NUMGEN_DTL_ID<>'" + SqlValue(record, "NUMGEN_DTL_ID") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The Description already exists. Please enter some other Description.");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateDesc(record, command);

        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateDesc(record, command);
        }
    }
}
