/*
 * Maintains age slabs in GLAS_TREATY_BNFT_SA_AGE_RATES, grouped by org, treaty, treaty detail,
 * benefit, rate code, gender and smoker type. BeforeSave and BeforeUpdate reject an exact
 * duplicate AGE_TO/ACTIVE combination. They also reject any slab when an active slab with a larger
 * AGE_TO already exists, so slabs must be entered in rising AGE_TO order. AfterSave then chains
 * the new slab to the previous one by setting its AGE_FROM.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSAAgeWiseSlab : DBService
    {
        /// <summary>
        /// Returns one above the largest AGE_TO lower than the record's AGE_TO in the same group,
        /// or 0 when there is none. For example, with slabs ending at 30 and 45 and a new AGE_TO of
        /// 60, the max is 45 and the result is 46.
        /// </summary>
        public int PreviousAgeTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {

            // NVL turns the MAX of an empty set into 0, which the check below treats as "no
            // earlier slab".
            string sql = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GLAS_TREATY_BNFT_SA_AGE_RATES  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " AND RATE_CODE= '" + Quote(GetColumnValue(record, "RATE_CODE")) + "'  ";
            // The comparison is strict, so the row being saved, whose AGE_TO equals the record's,
            // is excluded from the max.
            sql += " and AGE_TO < '" + Quote(GetColumnValue(record, "AGE_TO")) + "'";
            sql += " and GENDER = '" + Quote(GetColumnValue(record, "GENDER")) + "'";
            sql += " and SMOKER_TYPE = '" + Quote(GetColumnValue(record, "SMOKER_TYPE")) + "'";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                // A max of 0 returns 0 rather than 1, whether it came from no earlier slab or from
                // a slab ending at 0.
                if (dt.Rows[0]["AGE_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
                }
            }
            else
                return 0;
        }

        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {

            // record.MaxValue is used below as the RATE_SA_CODE of the row just inserted.
            // Convert.ToInt32 throws if it is not numeric.
            string MaxValueStr = record.MaxValue.ToString() ?? "";

            int PreviousAgeToInt = PreviousAgeTo(Convert.ToInt32(MaxValueStr), record, command);


            string sql = " Update GLAS_TREATY_BNFT_SA_AGE_RATES";
            // Only AGE_FROM is changed. For the first slab in a group it becomes 0.
            sql += " Set AGE_FROM ='" + PreviousAgeToInt.ToString() + "'";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " AND RATE_CODE='" + Quote(GetColumnValue(record, "RATE_CODE")) + "'  ";
            // The value is appended unquoted as a number, which identifies the single new row.
            sql += " AND RATE_SA_CODE=" + MaxValueStr;


            DB.ExecuteDML(sql, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            // This finds a row with the same group, AGE_TO and ACTIVE flag. Any hit means the
            // combination already exists.
            string sql = "select *   from GLAS_TREATY_BNFT_SA_AGE_RATES  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " and RATE_CODE = '" + Quote(GetColumnValue(record, "RATE_CODE")) + "'";
            sql += " and AGE_TO = '" + Quote(GetColumnValue(record, "AGE_TO")) + "'";
            sql += " and ACTIVE = '" + Quote(GetColumnValue(record, "ACTIVE")) + "'";
            sql += " and GENDER = '" + Quote(GetColumnValue(record, "GENDER")) + "'";
            sql += " and SMOKER_TYPE = '" + Quote(GetColumnValue(record, "SMOKER_TYPE")) + "'";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            // count(*) always returns one row, so the ROWCOUNT value decides. For example, if a
            // slab to 60 exists and 45 is being saved, the count is 1 and the save is rejected.
            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BNFT_SA_AGE_RATES  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " and RATE_CODE = '" + Quote(GetColumnValue(record, "RATE_CODE")) + "'";
            sql += " and AGE_TO > '" + Quote(GetColumnValue(record, "AGE_TO")) + "'";
            sql += " and ACTIVE = '" + Quote(GetColumnValue(record, "ACTIVE")) + "'";
            sql += " and GENDER = '" + Quote(GetColumnValue(record, "GENDER")) + "'";
            sql += " and SMOKER_TYPE = '" + Quote(GetColumnValue(record, "SMOKER_TYPE")) + "'";
            dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }

        }

        /// <summary>
        /// Runs the same two checks as BeforeSave, but excludes the row being edited through
        /// RATE_SA_CODE != so that it never collides with itself.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string sql = "select *   from GLAS_TREATY_BNFT_SA_AGE_RATES  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " AND RATE_CODE= '" + Quote(GetColumnValue(record, "RATE_CODE")) + "'  ";
            sql += " and AGE_TO = '" + Quote(GetColumnValue(record, "AGE_TO")) + "'";
            sql += " and ACTIVE = '" + Quote(GetColumnValue(record, "ACTIVE")) + "'";
            sql += " and GENDER = '" + Quote(GetColumnValue(record, "GENDER")) + "'";
            sql += " and SMOKER_TYPE = '" + Quote(GetColumnValue(record, "SMOKER_TYPE")) + "'";
            // Without this filter, an unchanged AGE_TO would match the row's own stored copy and
            // every update would fail.
            sql += " and RATE_SA_CODE != '" + Quote(GetColumnValue(record, "RATE_SA_CODE")) + "'";
            DataTable dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }
            sql = "select count(*) ROWCOUNT from GLAS_TREATY_BNFT_SA_AGE_RATES  ";
            sql += " Where  ";
            sql += " Org_ID='" + Quote(GetColumnValue(record, "ORG_ID")) + "'  ";
            sql += " AND TREATY_CODE='" + Quote(GetColumnValue(record, "TREATY_CODE")) + "'  ";
            sql += " AND TREATY_DETAIL_CODE= '" + Quote(GetColumnValue(record, "TREATY_DETAIL_CODE")) + "'  ";
            sql += " AND BENEFIT_CODE= '" + Quote(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql += " AND RATE_CODE= '" + Quote(GetColumnValue(record, "RATE_CODE")) + "'  ";
            sql += " and AGE_TO > '" + Quote(GetColumnValue(record, "AGE_TO")) + "'";
            sql += " and ACTIVE = '" + Quote(GetColumnValue(record, "ACTIVE")) + "'";
            sql += " and GENDER = '" + Quote(GetColumnValue(record, "GENDER")) + "'";
            sql += " and SMOKER_TYPE = '" + Quote(GetColumnValue(record, "SMOKER_TYPE")) + "'";
            sql += " and RATE_SA_CODE != '" + Quote(GetColumnValue(record, "RATE_SA_CODE")) + "'";
            dt = DB.ExecuteQuery(sql, command);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }

        /// <summary>
        /// Doubles single quotes. A null value stays null and ends up as '' in the concatenated
        /// SQL.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
