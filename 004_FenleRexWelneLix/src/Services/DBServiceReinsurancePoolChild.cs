/*
 * Keeps the pool shares of one treaty detail (ORG_ID, TREATY_CODE, TREATY_DETAIL_CODE) in
 * GLAS_TREATY_INSU_POOL_MAP_T from adding up to more than 100 percent. Both hooks sum POOL_SHARE
 * over the stored rows, add the record's POOL_SHARE, and throw a CustomException when the total
 * exceeds 100.
 */
using System.Data;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceReinsurancePoolChild : DBService
    {
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")), new OracleParameter("POOL_CODE", GetColumnValue(record, "POOL_CODE")) };
            string sql = "Select * From GLAS_TREATY_INSU_POOL_MAP_T WHere ORG_ID=:ORG_ID";
            // The POOL_CODE exclusion drops the pool being edited, so its old share is replaced by
            // the new value instead of being counted twice. Example: other pools hold 40 and 30,
            // and this pool changes from 20 to 35, giving 105, which is rejected.
            sql += " AND TREATY_CODE =:TREATY_CODE AND  TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE AND POOL_CODE !=:POOL_CODE";
            DataTable dt = DB.ExecuteQuery(sql, parameters, command);
            float totalShare = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // float.Parse uses the current culture and throws on an empty or non-numeric
                // share.
                totalShare += float.Parse(dr["POOL_SHARE"].ToString());
            }
            totalShare += float.Parse(GetColumnValue(record, "POOL_SHARE"));
            // A total of exactly 100 is allowed.
            if (totalShare > 100)
            {
                throw new CustomException("Total Share Cannot be greater than 100 percent");
            }

        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            OracleParameter[] parameters = { new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")), new OracleParameter("TREATY_CODE", GetColumnValue(record, "TREATY_CODE")), new OracleParameter("TREATY_DETAIL_CODE", GetColumnValue(record, "TREATY_DETAIL_CODE")) };
            string sql = "Select * From GLAS_TREATY_INSU_POOL_MAP_T WHere ORG_ID=:ORG_ID";
            // On insert no row is excluded because the new pool is not stored yet. Example: with
            // 60 and 30 stored, a new 10 gives 100 and passes, while a new 11 gives 101 and fails.
            sql += " AND TREATY_CODE =:TREATY_CODE AND  TREATY_DETAIL_CODE=:TREATY_DETAIL_CODE";
            DataTable dt = DB.ExecuteQuery(sql, parameters, command);
            float totalShare = 0;
            foreach (DataRow dr in dt.Rows)
            {
                totalShare += float.Parse(dr["POOL_SHARE"].ToString());
            }
            totalShare += float.Parse(GetColumnValue(record, "POOL_SHARE"));
            if (totalShare > 100)
            {
                throw new CustomException("Total Share Cannot be greater than 100 percent");
            }
        }

    }
}
