/*
 * Maintains lives bands in GLAS_TREATY_FCL_T, grouped by organisation, treaty and treaty detail.
 * BeforeSave only accepts a new band whose LIVES_TO is above every existing upper bound, so bands
 * are appended upward. BeforeUpdate repeats the duplicate-bound check while excluding the row's
 * own FCL_CODE. AfterSave then sets the new row's LIVES_FROM to one more than the highest lower
 * LIVES_TO, so consecutive bands chain without gaps. All queries and the update reuse the caller's
 * OracleCommand.
 */
using System;
using System.Linq;
using System.Text;
using FenleRex.DordaTia.Services;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using System.Data;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildFCL : DBService
    {
        /// <summary>
        /// Takes the highest LIVES_TO strictly below the record's own within the same treaty
        /// detail, with NVL turning an empty set into 0, and adds one. Example: with bands ending
        /// at 10 and 25, a new band with LIVES_TO 40 gets 26, and the first band gets 1. An
        /// aggregate query yields one row, so the else branch is reached only if no row comes back.
        /// </summary>
        public int PreviousLivesTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            var SQL = new StringBuilder($"select {DBSyntax.NVL}(MAX(LIVES_TO), 0)   LIVES_TO from GLAS_TREATY_FCL_T  ");
            SQL.Append(" Where  ");
            SQL.Append(" Org_ID=:ORG_ID  ");
            SQL.Append(" AND TREATY_CODE=:TREATY_CODE  ");
            SQL.Append(" AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ");
            SQL.Append(" and LIVES_TO < :LIVES_TO");
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "LIVES_TO");

            DataTable dt = DB.ExecuteQuery(SQL.ToString(), parameters, command);
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }
        /// <summary>
        /// This runs after the insert, so the new row already exists for the UPDATE keyed by
        /// FCL_CODE. Because PreviousLivesTo filters on LIVES_TO below the record's own, the new
        /// row does not count itself.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string rateCode = record.MaxValue.ToString() ?? "";
            int livesTo = PreviousLivesTo(Convert.ToInt32(rateCode), record, command);

            string SQL = " Update GLAS_TREATY_FCL_T";
            SQL = SQL + " Set LIVES_FROM =:LIVES_FROM";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " AND FCL_CODE= :FCL_CODE  ";

            OracleParameter[] keys = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "FCL_CODE");
            // LIVES_FROM goes first, matching where its placeholder appears in the statement text,
            // ahead of the key predicates, which follow in WHERE-clause order.
            OracleParameter[] parameters = new OracleParameter[keys.Length + 1];
            parameters[0] = new OracleParameter("LIVES_FROM", livesTo.ToString());
            keys.CopyTo(parameters, 1);

            ExecuteParameterizedDML(SQL, command, parameters);
        }

        /// <summary>
        /// Replaces the shared command's text and parameters, and clears the parameters in finally
        /// so the caller's next use of the command starts empty even after a failure.
        /// </summary>
        private void ExecuteParameterizedDML(string sql, OracleCommand command, OracleParameter[] parameters)
        {
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            command.Parameters.Clear();
            command.Parameters.AddRange(parameters);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Two checks run in order. The first rejects an identical LIVES_TO; the second rejects any
        /// band with a larger LIVES_TO. Example: with bands ending at 10 and 25, saving 25 fails
        /// the first check, saving 20 fails the second, and saving 30 passes.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string SQL = " select *   from GLAS_TREATY_FCL_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " and LIVES_TO = :LIVES_TO";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "LIVES_TO");

            DataTable dt = DB.ExecuteQuery(SQL, parameters, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
            SQL = "select count(*) ROWCOUNT from GLAS_TREATY_FCL_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " and LIVES_TO > :LIVES_TO";
            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "LIVES_TO");

            dt = DB.ExecuteQuery(SQL, parameters, command);
            if (dt.Rows.Count > 0)
            {
                // COUNT returns exactly one row, and its value is compared as the string "0".
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }
  
        /// <summary>
        /// The record's own FCL_CODE is excluded, so an edited band may keep its current LIVES_TO
        /// while still clashing with any other band that has the same bound.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string SQL = " select *   from GLAS_TREATY_FCL_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " and FCL_CODE != :FCL_CODE";
            SQL = SQL + " and LIVES_TO = :LIVES_TO";
            OracleParameter[] parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "FCL_CODE", "LIVES_TO");

            DataTable dt = DB.ExecuteQuery(SQL, parameters, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            SQL = "select count(*) ROWCOUNT from GLAS_TREATY_FCL_T  ";
            SQL += " Where  ";
            SQL = SQL + " Org_ID=:ORG_ID  ";
            SQL = SQL + " AND TREATY_CODE=:TREATY_CODE  ";
            SQL = SQL + " AND TREATY_DETAIL_CODE= :TREATY_DETAIL_CODE  ";
            SQL = SQL + " and LIVES_TO > :LIVES_TO";
            SQL = SQL + " and FCL_CODE != :FCL_CODE";
            parameters = GetParameters(record, "ORG_ID", "TREATY_CODE", "TREATY_DETAIL_CODE", "LIVES_TO", "FCL_CODE");

            dt = DB.ExecuteQuery(SQL, parameters, command);
        }
        
    }
}
