/*
 * Keeps the rows of IL_SUB_PROD_REQ_MAP_T for one ORG_ID, MAIN_PRODUCT_CODE and SUB_PRODUCT_CODE
 * as a rising series of slabs, each closed by its DAYS_TO. Before a save or an update, the record
 * is rejected if its DAYS_TO equals an existing one or if any other row in the group already has a
 * larger DAYS_TO, so new slabs can only be added above the current top. After a save, DAYS_FROM of
 * the new row is set to one more than the highest DAYS_TO below it. In update mode, the row's own
 * HD_CODE is left out of both checks.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubProductRequirementMapping : DBService
    {

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            UpdateSumAssuredFrom(record, command);
        }

        /// <summary>
        /// The exact-duplicate check runs first, so a repeated DAYS_TO gets the combination message
        /// rather than the slab message.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command);
            CheckForBiggerSlab(record, command);
        }

        /// <summary>
        /// Passing true adds an HD_CODE filter to both checks, so the row being edited is not
        /// counted against itself.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            CheckForSameCombination(record, command, true);
            CheckForBiggerSlab(record, command, true);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example, ab'c becomes ab''c.
        /// </summary>
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Runs only after a save, once the new row exists. Its HD_CODE is taken from
        /// record.MaxValue, which must convert to an integer at the Convert.ToInt32 call or an
        /// exception is thrown.
        /// </summary>
        private void UpdateSumAssuredFrom(SaveDataModel record, OracleCommand command)
        {
            var RateCode = record.MaxValue.ToString() ?? "";
            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")),
              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE")),
              new OracleParameter("HD_CODE", RateCode)
            };
            // Example: with slabs ending at 30 and 60 and a new DAYS_TO of 90, the lookup returns
            // 61, which becomes DAYS_FROM for the new row.
            int fromSumInsured = PReviousSumInsuredFrom(Convert.ToInt32(RateCode), record, command);
            var query = new System.Text.StringBuilder(" Update IL_SUB_PROD_REQ_MAP_T");
            // The computed number is written as a quoted literal. The WHERE clause built from the
            // four parameters narrows the update to the new row's HD_CODE.
            query.Append(" Set DAYS_FROM ='" + fromSumInsured.ToString() + "'");
            query.Append(DB.GetWhereFromParam(parameters));
            DB.ExecuteDML(query.ToString(), parameters, command);
        }


        /// <summary>
        /// Counts rows in the same group whose DAYS_TO is greater than the record's; any non-zero
        /// count means the record would fall below an existing slab. Example: with a top slab of
        /// 60, a new DAYS_TO of 45 counts one row and is rejected, while 90 counts none.
        /// </summary>
        private void CheckForBiggerSlab(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {

            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")),
              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE"))
            };

            var query = new System.Text.StringBuilder("select count(*) ROWCOUNT from IL_SUB_PROD_REQ_MAP_T  ");
            query.Append(DB.GetWhereFromParam(parameters));
            query.Append(" and DAYS_TO > '" + SqlValue(GetColumnValue(record, "DAYS_TO")) + "'");
            if (UpdateMode) query.Append(" and HD_CODE != '" + SqlValue(GetColumnValue(record, "HD_CODE")) + "'");

            var rows = DB.ExecuteQuery(query.ToString(), parameters, command);
            // The count comes back under the ROWCOUNT alias, and an empty result is treated like a
            // zero count.
            if (rows.Rows.Count > 0)
            {
                if (rows.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }

        /// <summary>
        /// Any row in the same group with exactly the same DAYS_TO rejects the record, so no two
        /// slabs in a group end on the same value.
        /// </summary>
        private void CheckForSameCombination(SaveDataModel record, OracleCommand command, bool UpdateMode = false)
        {

            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")),
              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE"))
            };

            var query = new System.Text.StringBuilder("select *   from IL_SUB_PROD_REQ_MAP_T  ");
            query.Append(DB.GetWhereFromParam(parameters));
            query.Append(" and DAYS_TO = '" + SqlValue(GetColumnValue(record, "DAYS_TO")) + "'");
            if (UpdateMode) query.Append(" and HD_CODE != '" + SqlValue(GetColumnValue(record, "HD_CODE")) + "'");

            var rows = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (rows.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");

            }
        }

        /// <summary>
        /// Returns the largest DAYS_TO in the group that is below the record's DAYS_TO, plus one.
        /// NVL turns an empty group into 0, so the first slab starts at 1. The method returns 0
        /// only if the query yields no row at all.
        /// </summary>
        public int PReviousSumInsuredFrom(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {

            var parameters = new[] {
              new OracleParameter("ORG_ID", GetColumnValue(record, "ORG_ID")),
              new OracleParameter("MAIN_PRODUCT_CODE", GetColumnValue(record, "MAIN_PRODUCT_CODE")),
              new OracleParameter("SUB_PRODUCT_CODE", GetColumnValue(record, "SUB_PRODUCT_CODE"))
             
            };

            var query = new System.Text.StringBuilder("select " + DBSyntax.NVL + "(MAX(DAYS_TO), 0)   DAYS_TO from IL_SUB_PROD_REQ_MAP_T  ");
            query.Append(DB.GetWhereFromParam(parameters));
            query.Append(" and DAYS_TO < '" + SqlValue(GetColumnValue(record, "DAYS_TO")) + "'");

            var rows = DB.ExecuteQuery(query.ToString(), parameters, command);
            if (rows.Rows.Count > 0)
            {
                return Convert.ToInt32(rows.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }


    }
}
