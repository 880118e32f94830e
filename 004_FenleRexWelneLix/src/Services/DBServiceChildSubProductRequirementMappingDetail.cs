/*
 * Blocks a second row in IL_SUB_PROD_REQ_DTL_MAP_T with the same ORG_ID, MAIN_PRODUCT_CODE,
 * SUB_PRODUCT_CODE, HD_CODE and UW_CODE. The save and update hooks call one shared check, which
 * throws when any matching row is found; the update path passes true so the row's own DTL_CODE is
 * excluded.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubProductRequirementMappingDetail : DBService
    {

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command);
        }

        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command, true);
        }

        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// All five key columns go into the bound-parameter WHERE clause. A single matching row is
        /// enough to throw, so the query returns whole rows and only their presence matters.
        /// </summary>
        private void CheckForSameCombination(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {

            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")),
              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE")),
              new OracleParameter("HD_CODE", GetColumnValue(record, "HD_CODE")),
              new OracleParameter("UW_CODE", GetColumnValue(record, "UW_CODE"))

            };

            var query = new System.Text.StringBuilder("select *   from IL_SUB_PROD_REQ_DTL_MAP_T  ");
            query.Append(DB.GetWhereFromParam(parameters));
            // Without this exclusion an unchanged record would match itself and every update would
            // be rejected.
            if (UpdateMode) query.Append(" and DTL_CODE != '").Append(SqlValue(GetColumnValue(record, "DTL_CODE"))).Append("'");

            var rows = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (rows.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");

            }
        }


    }
}
