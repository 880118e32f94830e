/*
 * Holds a title check for GP_LOSS_TYPE_SETUP_T and a delete hook that passes straight through to
 * the base DBService.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildLossType: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled so the value fits inside a
        /// quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// No key column is left out, so any row matching ORG_ID, TITLE and APPLICATION_ID makes
        /// the count above 0 and throws.
        /// </summary>
        public void CheckForDuplicateTitle(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from GP_LOSS_TYPE_SETUP_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and TITLE='" + SqlValue(record, "TITLE") + "' AND APPLICATION_ID='"+SqlValue(record, "APPLICATION_ID") +"'";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The title already exists. Please enter some other title.");
            }
        }
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            base.BeforeDelete(record, command);
        }
    }
}
