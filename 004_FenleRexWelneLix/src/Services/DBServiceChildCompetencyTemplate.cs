/*
 * Refuses to delete a competency template record while HR_COMPETENCY_LIST_T still holds rows with
 * its ORG_ID and COMPETENCY_ID, by running a count query on the caller's command from the
 * BeforeDelete override.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildCompetencyTemplate : DBService
    {
        
        public void CheckForForeignKeyRelation(SaveDataModel record, OracleCommand command)
        {
            
            string sql = " select count(COMPETENCY_ID) from HR_COMPETENCY_LIST_T ";
            sql = sql + " where ORG_ID='" + EscapeSql(GetColumnValue(record, "ORG_ID")) + "' ";
            sql = sql + " and COMPETENCY_ID='" + EscapeSql(GetColumnValue(record, "COMPETENCY_ID")) + "' ";

            DataTable dt = DB.ExecuteQuery(sql, command);
            // Any count above zero throws, which aborts the delete.
            if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("You cannot delete this Record.");
            }
        }
        public override void BeforeDelete(SaveDataModel record, OracleCommand command)
        {
            CheckForForeignKeyRelation(record, command);
        }

        /// <summary>
        /// Doubles single quotes so values stay inside the SQL literals; null passes through.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
    }
}
