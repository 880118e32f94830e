/*
 * Guards header rows of NUM_GEN_SETUP_HD_T. A new header may not reuse a NUMGEN_ID already present
 * for its ORG_ID. A header cannot be deleted while NUM_GEN_SETUP_DTL_T still holds detail rows
 * under that NUMGEN_ID. Updates are not overridden.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildNumberGenHeader: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled for the quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// No row is left out of the count, so an existing NUMGEN_ID always blocks the save. It is
        /// called from BeforeSave only.
        /// </summary>
        public void CheckForDuplicateID(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from NUM_GEN_SETUP_HD_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and NUMGEN_ID='" + SqlValue(record, "NUMGEN_ID") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Code already exists. Please enter some other Code.");
            }
        }
        /// <summary>
        /// Any detail row for the same ORG_ID and NUMGEN_ID blocks the delete. This check does not
        /// remove those rows; they must be deleted first.
        /// </summary>
        public void CheckForRelateDetailCode(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from NUM_GEN_SETUP_DTL_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and NUMGEN_ID='" + SqlValue(record, "NUMGEN_ID") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The selected record has Detail records too. Please delete the related Detail records first.");
            }
        }
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForRelateDetailCode(record, command);
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateID(record, command);
        }
    }
}
