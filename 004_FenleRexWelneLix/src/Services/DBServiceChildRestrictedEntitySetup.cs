/*
 * Rejects a restricted entity whose ENTITY_CODE already exists for the same ORG_ID and
 * ENTITY_TYPE. BeforeSave runs the check and a CustomException stops the insert.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildRestrictedEntitySetup : DBService
    {
        public void CheckForDuplicateEntityCode(SaveDataModel record, OracleCommand command)
        {
            string sql = " select count(*) from RESTRICTED_ENTITY_SETUP_T ";
            sql += " where ORG_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "' ";
            sql += " and ENTITY_TYPE='" + Quote(GetColumnValue(record, "ENTITY_TYPE")) + "' ";
            sql += " and ENTITY_CODE='" + Quote(GetColumnValue(record, "ENTITY_CODE")) + "' ";
            // The count runs through the save's command rather than a separate call.
            DataTable dt = DB.ExecuteQuery(sql, command);

            // count(*) always returns one row, so Rows[0] exists even when nothing matches.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("Entity Code already exists against this Entity Type.");
            }
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateEntityCode(record, command);
        }

        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
