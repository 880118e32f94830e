/*
 * Read-only Oracle queries for one organisation, each returning a DataTable of mapping rows with
 * the matching transaction type description as the first column.
 */
using System;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.GLAS;
using FenleRex.WelneLix.Models.Travel;
using FenleRex.DordaTia.Services;
using Convert = System.Convert;
using System.Data;
using FenleRex.BelvaVia.Utils;
namespace FenleRex.WelneLix.Services.TransactionType
{
    public class TransactionTypeService
    {
        public DataTable CustomQueryForTransactionTypeMatrix(string orgId)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", orgId)               
               };
            // The left join keeps mapping rows whose TRANSACTION_TYPE has no entry in
            // IL_ALLOC_TRANS_TYPE_T, and their TYPE_DESC is null.
            string sql = "select b.TYPE_DESC ,a.* from IL_TRANS_TYPE_MATRIX_MAP_T a ";

            sql += "left join IL_ALLOC_TRANS_TYPE_T b on a.ORG_ID =b.ORG_ID  AND a.TRANSACTION_TYPE =b.TYPE_CODE ";
            
            sql += "WHERE a.ORG_ID =:ORG_ID ";
            
            return DB.ExecuteQuery(sql, parameters);
        }

        public DataTable GetCustomQueryForTransactionTypeMappingWithStatus(string orgId, string StatusCode)
        {
            OracleParameter[] parameters = new OracleParameter[] {
                new OracleParameter("ORG_ID", orgId)  ,
                new OracleParameter("STATUS_CODE", StatusCode) 
               };
            string sql = "select b.TYPE_DESC ,a.* from IL_DOC_STATUS_TRANS_TYPE_MAP_T a ";

            sql += "left join IL_ALLOC_TRANS_TYPE_T b on a.ORG_ID =b.ORG_ID  AND a.TRANSACTION_TYPE =b.TYPE_CODE ";

            // Same join as the matrix query, but narrowed to one document status, which is bound
            // as a parameter like the org id.
            sql += "WHERE a.ORG_ID =:ORG_ID and a.STATUS_CODE = :STATUS_CODE ";

            return DB.ExecuteQuery(sql, parameters);
        }

    }
}
