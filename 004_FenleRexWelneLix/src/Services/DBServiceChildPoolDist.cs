/*
 * Refuses to save a pool distribution row when the same document already maps that relation to the
 * pool in GHAS_DOC_POOL_DIST_T. Both checks add PMDService.GetDocPK(record) as the document
 * filter, count the matching rows and throw a CustomException when any exist. BeforeSave only runs
 * the relation check.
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
    public class DBServiceChildPoolDist : DBService
    {
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForDuplicateRelation(record, command);
        }


        // A Pool Can have only one Distribution
        public void SingleDistributionValidation(SaveDataModel record, OracleCommand command)
        {
            // GetDocPK must return a complete WHERE condition, because it is appended right after
            // "Where" and followed by the AND clauses. Any existing row for the pool is rejected,
            // whatever its relation.
            string query;
            query = " select count(*) from GHAS_DOC_POOL_DIST_T ";
            query += " Where  ";
            query += PMDService.GetDocPK(record);
            query = query + " AND POOL_CODE= '" + SqlText(GetColumnValue(record, "POOL_CODE")) + "'  ";

            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (Convert.ToInt32(dtRes.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("A pool can have only one distribution.");
            }
        }

        /// <summary>
        /// Narrower than the single-distribution check: it only rejects a row when the same pool is
        /// already mapped to the same POOL_RELATION_CODE.
        /// </summary>
        public void CheckForDuplicateRelation(SaveDataModel record, OracleCommand command)
        {
            string query;
            query = " select count(*) from GHAS_DOC_POOL_DIST_T ";
            query += " Where  ";
            query += PMDService.GetDocPK(record);
            query = query + " AND POOL_CODE= '" + SqlText(GetColumnValue(record, "POOL_CODE")) + "'  ";
            query = query + " AND POOL_RELATION_CODE= '" + SqlText(GetColumnValue(record, "POOL_RELATION_CODE")) + "'  ";

            DataTable dtRes = DB.ExecuteQuery(query, command);
            if (Convert.ToInt32(dtRes.Rows[0][0].ToString()) > 0)
            {
                throw new CustomException("The relation has already been mapped. Please select some other relation.");
            }
        }
    }
}
