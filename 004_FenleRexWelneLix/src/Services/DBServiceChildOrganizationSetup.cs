/*
 * After a branch currency mapping is inserted or updated, counts the rows for the same org and
 * branch whose DEFAULT_TAG is 'Y'. It raises a CustomException when there is more than one.
 */
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildOrganizationSetup : DBService
    {
        public void CheckForDefaultValue(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            string query = " select count(*) from BRANCH_CURRENCY_MAPPING_T ";
            // A null column value becomes an empty string before its quotes are doubled.
            query += " where ORG_ID='" + (Convert.ToString(GetColumnValue(record, "ORG_ID")) ?? "").Replace("'", "''") + "' ";
            query += " and BRANCH_ID='" + (Convert.ToString(GetColumnValue(record, "BRANCH_ID")) ?? "").Replace("'", "''") + "' ";
            query += " and DEFAULT_TAG='Y' ";

            DataTable AddressTable = DB.ExecuteQuery(query, command);
            // A limit above 1 is used because the hook runs after the write, so the saved row is
            // already counted. A new default plus an earlier one gives 2 and is rejected.
            if (Convert.ToInt32(AddressTable.Rows[0][0].ToString()) > 1)
            {
                throw new CustomException("Unable to Save/Update, only one value can be set as default.");
            }
        }
        /// <summary>
        /// This runs after the write rather than before it, so the check sees the saved row's own
        /// DEFAULT_TAG.
        /// </summary>
        public override void AfterSave(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }
        public override void AfterUpdate(SaveDataModel record, Oracle.ManagedDataAccess.Client.OracleCommand command)
        {
            CheckForDefaultValue(record, command);
        }
    }
}
