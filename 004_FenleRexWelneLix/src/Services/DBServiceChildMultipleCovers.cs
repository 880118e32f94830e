/*
 * Validates and maintains age brackets in TK_SUB_PRODUCT_COVER_T as save hooks on the base
 * DBService. BeforeSave and BeforeUpdate reject a row whose org, sub-product, cover and AGE_TO
 * already exist. BeforeSave also rejects a row when a higher AGE_TO is already stored for that
 * cover, so brackets are added in rising order. AfterSave asks PreviousLivesTo for the nearest
 * lower AGE_TO and writes that value plus one as AGE_FROM. Every query runs through the two static
 * helpers on the caller's connection.
 */
using System;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.GLAS;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildMultipleCovers : DBService
    {
        /// <summary>
        /// Builds a new command on the caller's connection instead of reusing command, so the
        /// caller's command text and parameters stay untouched. The caller owns and disposes the
        /// result. Each value becomes Varchar2 parameter p0, p1 and so on in order, so the
        /// placeholders in sql must follow that numbering.
        /// </summary>
        private static OracleCommand CreateParameterizedCommand(string sql, OracleCommand command, params string[] values)
        {
            OracleCommand cmd = command.Connection.CreateCommand();
            cmd.BindByName = true;
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                // A null value is sent as DBNull, so a missing column compares as SQL NULL and
                // matches no row in an equality filter.
                cmd.Parameters.Add(new OracleParameter("p" + i, OracleDbType.Varchar2, (object)values[i] ?? DBNull.Value, ParameterDirection.Input));
            }
            return cmd;
        }

        /// <summary>
        /// Runs a parameterized select and returns all its rows in a new DataTable. The command and
        /// adapter are disposed before the table is returned.
        /// </summary>
        private static DataTable QueryWithParameters(string sql, OracleCommand command, params string[] values)
        {
            using (OracleCommand cmd = CreateParameterizedCommand(sql, command, values))
            using (OracleDataAdapter adapter = new OracleDataAdapter(cmd))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Finds the largest AGE_TO below the record's AGE_TO across the whole sub-product, not per
        /// cover, and returns it plus one. Example: with stored AGE_TO values 17 and 40 and a new
        /// AGE_TO of 60, the result is 41. When nothing lies below, the DBSyntax.NVL wrapper turns
        /// the empty MAX into 0 and the result is 1.
        /// </summary>
        public int PreviousLivesTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string getCeiling = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from TK_SUB_PRODUCT_COVER_T  ";
            getCeiling = getCeiling + " Where  ";
            getCeiling = getCeiling + " Org_ID=:p0  ";
            getCeiling = getCeiling + " AND SUB_PRODUCT_CODE=:p1  ";
            getCeiling = getCeiling + " and AGE_TO < :p2";
            DataTable dtable = QueryWithParameters(getCeiling, command, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "AGE_TO"));
            if(dtable.Rows.Count > 0)
            {
                return Convert.ToInt32(dtable.Rows[0][0].ToString()) + 1;
            }
            else
                return 0;
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            String SubRateCode = record.MaxValue.ToString() ?? "";

            // The new AGE_FROM sits one above the nearest lower bracket's AGE_TO.
            int AGE_FROM = PreviousLivesTo(Convert.ToInt32(SubRateCode), record, command);
            string Query = " Update TK_SUB_PRODUCT_COVER_T";
            Query = Query + " Set AGE_FROM =:p0";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:p1  ";
            Query = Query + " AND SUB_PRODUCT_CODE=:p2  ";
            Query = Query + " AND COVER_CODE= :p3  ";

            // The filter has no AGE_TO term, so every row for this org, sub-product and cover
            // receives the same AGE_FROM.
            using (OracleCommand cmd = CreateParameterizedCommand(Query, command, AGE_FROM.ToString(), GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "COVER_CODE")))
            {
                cmd.ExecuteNonQuery();
            }
        }
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from TK_SUB_PRODUCT_COVER_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:p0  ";
            Query = Query + " AND SUB_PRODUCT_CODE=:p1  ";
            Query = Query + " AND COVER_CODE=:p2  ";
            Query = Query + " AND AGE_TO =:p3";
            // Any stored row with the same four values counts as a duplicate.
            DataTable dtable = QueryWithParameters(Query, command, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "COVER_CODE"), GetColumnValue(record, "AGE_TO"));
            if (dtable.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
            // count(*) always returns one row. Any nonzero count means a higher AGE_TO already
            // exists for this cover, so a new bracket can only go above the current top one.
            Query = "select count(*) ROWCOUNT from TK_SUB_PRODUCT_COVER_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:p0  ";
            Query = Query + " AND SUB_PRODUCT_CODE=:p1  ";
            Query = Query + " AND COVER_CODE=:p2  ";
            Query = Query + " AND AGE_TO >:p3";
            dtable = QueryWithParameters(Query, command, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "COVER_CODE"), GetColumnValue(record, "AGE_TO"));
            if (dtable.Rows.Count > 0)
            {
                if (dtable.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger Age Bracket already exists");
                }
            }
        }

        /// <summary>
        /// Runs the same exact-match duplicate test as BeforeSave before the update is applied.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from TK_SUB_PRODUCT_COVER_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:p0  ";
            Query = Query + " AND SUB_PRODUCT_CODE=:p1  ";
            Query = Query + " AND COVER_CODE=:p2  ";
            Query = Query + " AND AGE_TO =:p3";
            DataTable dtable = QueryWithParameters(Query, command, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "COVER_CODE"), GetColumnValue(record, "AGE_TO"));
            if (dtable.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
            Query = "select count(*) ROWCOUNT from TK_SUB_PRODUCT_COVER_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:p0  ";
            Query = Query + " AND SUB_PRODUCT_CODE=:p1  ";
            Query = Query + " AND COVER_CODE=:p2  ";
            Query = Query + " and AGE_TO > :p3";
            Query = Query + " and COVER_CODE != :p2";
            dtable = QueryWithParameters(Query, command, GetColumnValue(record, "ORG_ID"), GetColumnValue(record, "SUB_PRODUCT_CODE"), GetColumnValue(record, "COVER_CODE"), GetColumnValue(record, "AGE_TO"));
            if (dtable.Rows.Count > 0)
            {
                if (dtable.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger Age Bracket already exists");
                }
            }
        }
    }
}
