/*
 * Blocks saves and updates of MED_EXPENSE_CODE_SETUP_T when another row in the same ORG_ID already
 * has the record's TITLE, running the count through the caller's command.
 */
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMedicalExpenseCode: FenleRex.DordaTia.Services.DBService
    {
        /// <summary>
        /// Null becomes an empty string and single quotes are doubled for the quoted SQL literal.
        /// </summary>
        private string SqlValue(SaveDataModel record, string columnName)
        {
            return (GetColumnValue(record, columnName) ?? "").ToString().Replace("'", "''");
        }
        /// <summary>
        /// Rows with the record's own MED_EXPENSE_CODE are left out, so an update that keeps its
        /// title counts 0 and passes, while a second code with that title counts 1 and throws.
        /// </summary>
        public void CheckForDuplicateTitle(SaveDataModel record, OracleCommand command)
        {
            string query = " select count(*) from MED_EXPENSE_CODE_SETUP_T ";
            query += " where ORG_ID='" + SqlValue(record, "ORG_ID") + "' ";
            query += " and TITLE='" + SqlValue(record, "TITLE") + "' ";
            query += " and MED_EXPENSE_CODE<>'" + SqlValue(record, "MED_EXPENSE_CODE") + "' ";

            DataTable dataTable = DB.ExecuteQuery(query, command);

            if (Convert.ToInt32(dataTable.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Title already exists. Please enter some other title.");
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateTitle(record, command);
        }
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateTitle(record, command);
        }
    }
}
