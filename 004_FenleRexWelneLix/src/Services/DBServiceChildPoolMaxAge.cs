/*
 * Allows only one max-age row per document, pool and relation in GHAS_DOC_POOL_MAX_AGE_T, and
 * refuses a duplicate with a CustomException before it is saved.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using FenleRex.WelneLix.Services.CyveNo;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildPoolMaxAge : DBService
    {
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Uses the same document-key fragment from PMDService.GetDocPK as the other pool checks;
        /// any matching row blocks the save.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string query;
            query = " select count(*) from GHAS_DOC_POOL_MAX_AGE_T ";
            query += " Where  ";
            query += PMDService.GetDocPK(record);
            query = query + " AND POOL_CODE= '" + SqlText(GetColumnValue(record, "POOL_CODE")) + "'  ";
            query = query + " AND RELATION= '" + SqlText(GetColumnValue(record, "RELATION")) + "'  ";

            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (Convert.ToInt32(dtRes.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The max age is already applied to this relation.");
            }
        }
    }
}
