/*
 * Validates and completes rows of GLAS_TREATY_BENEFIT_RATES_T as the base DBService saves them.
 * Before an insert, BeforeSave refuses a row whose AGE_TO repeats an existing one. It also refuses
 * a row whose AGE_TO lies below an existing higher AGE_TO for the same org, treaty, treaty detail,
 * benefit, ACTIVE, gender and smoker type, so new slabs can only be added on top. After the
 * insert, AfterSave calls PreviousAgeTo to derive the lower bound and writes it into the new row's
 * AGE_FROM. BeforeUpdate repeats the duplicate test while skipping the row being edited.
 */
using Newtonsoft.Json;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Dynamic;
using System.Linq;
using System.Web;

namespace FenleRex.WelneLix.Services
{
    /// <summary>
    /// Keeps age-slab rates contiguous. A new slab starts one year after the highest lower AGE_TO
    /// for the same org, treaty, treaty detail, benefit, gender and smoker type.
    /// </summary>
    public class DBServiceChildAgeSlab : DBService
    {

        /// <summary>
        /// Derives a slab's starting age. It takes the highest AGE_TO below the record's AGE_TO
        /// within the same org, treaty, treaty detail, benefit, gender and smoker type and adds
        /// one. It returns 0 when nothing lower is found.
        /// </summary>
        public int PreviousAgeTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            // Without GROUP BY the aggregate returns exactly one row, and NVL turns the NULL from
            // an empty match into 0.
            string query = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GLAS_TREATY_BENEFIT_RATES_T  ";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            // ACTIVE is not filtered here, so slabs of either ACTIVE state for the same gender and
            // smoker type count toward the lower bound.
            query = query + " and GENDER = " + SqlText(base.GetColumnValue(record, "GENDER"));
            query = query + " and SMOKER_TYPE = " + SqlText(base.GetColumnValue(record, "SMOKER_TYPE"));
            // The strict less-than keeps the record's own row out of the maximum, which matters
            // because AfterSave calls this after the row is stored.
            query = query + " and AGE_TO < " + SqlText(base.GetColumnValue(record, "AGE_TO"));

            var dt = DB.ExecuteQuery(query, command);

            if (dt.Rows.Count > 0)
            {

                // A maximum of 0 means no lower slab, so the first slab starts at age 0; a stored
                // slab ending at exactly 0 also lands here.
                if (dt.Rows[0]["AGE_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // Column 0 is the same AGE_TO column. For example, lower slabs ending at 17
                    // and 40 with a new AGE_TO of 60 give MAX 40, so the result is 41.
                    return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
                }
            }
            else
                return 0;

        }

        /// <summary>
        /// Runs once the new row exists and rewrites only its AGE_FROM.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // The value is used as the saved row's RATE_CODE. It must be numeric text, because
            // Convert.ToInt32 below throws FormatException otherwise and the value is appended
            // unquoted to the WHERE clause.
            var RATE_CODE = record.MaxValue.ToString() ?? "";


            int prevAge = PreviousAgeTo(Convert.ToInt32(RATE_CODE), record, command);
            string query = " Update GLAS_TREATY_BENEFIT_RATES_T";
            query = query + " Set AGE_FROM ='" + prevAge.ToString() + "'";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            // Within the org, treaty, detail and benefit group, RATE_CODE alone picks out the row
            // to update.
            query = query + " AND RATE_CODE=" + RATE_CODE;  
            DB.ExecuteDML(query, command);
        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string query = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            // A duplicate is the same AGE_TO with the same ACTIVE, GENDER and SMOKER_TYPE; a row
            // that differs only in ACTIVE does not count.
            query = query + " and AGE_TO = " + SqlText(base.GetColumnValue(record, "AGE_TO"));
            query = query + " and ACTIVE = " + SqlText(base.GetColumnValue(record, "ACTIVE"));
            query = query + " and GENDER = " + SqlText(base.GetColumnValue(record, "GENDER"));
            query = query + " and SMOKER_TYPE = " + SqlText(base.GetColumnValue(record, "SMOKER_TYPE"));


            var dt = DB.ExecuteQuery(query, command);

            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            query = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            // For example, with slabs ending at 40 and 60, a new AGE_TO of 50 counts one higher
            // row and is refused. So slabs are only added above the existing ones with the same
            // ACTIVE value.
            query = query + " and AGE_TO > " + SqlText(base.GetColumnValue(record, "AGE_TO"));
            query = query + " and ACTIVE = " + SqlText(base.GetColumnValue(record, "ACTIVE"));
            query = query + " and GENDER = " + SqlText(base.GetColumnValue(record, "GENDER"));
            query = query + " and SMOKER_TYPE = " + SqlText(base.GetColumnValue(record, "SMOKER_TYPE"));
            dt = DB.ExecuteQuery(query, command); ;

            // count(*) always yields one row, so the decision rests on ROWCOUNT, compared as text
            // against "0".
            if (dt.Rows.Count > 0)
            {

                if (dt.Rows[0]["ROWCOUNT"].ToString()  != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }


        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string query = "select *   from GLAS_TREATY_BENEFIT_RATES_T  ";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            query = query + " and AGE_TO = " + SqlText(base.GetColumnValue(record, "AGE_TO"));
            query = query + " and ACTIVE = " + SqlText(base.GetColumnValue(record, "ACTIVE"));
            query = query + " and GENDER = " + SqlText(base.GetColumnValue(record, "GENDER"));
            query = query + " and SMOKER_TYPE = " + SqlText(base.GetColumnValue(record, "SMOKER_TYPE"));
            // Excluding the record's own RATE_CODE lets an edit that keeps its AGE_TO pass without
            // colliding with itself.
            query = query + " and RATE_CODE != " + SqlText(base.GetColumnValue(record, "RATE_CODE"));
            var dt = DB.ExecuteQuery(query, command);

            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }

            query = "select count(*) ROWCOUNT from GLAS_TREATY_BENEFIT_RATES_T  ";
            query += " Where  ";
            query = query + " Org_ID=" + SqlText(base.GetColumnValue(record, "ORG_ID")) + "  ";
            query = query + " AND TREATY_CODE=" + SqlText(base.GetColumnValue(record, "TREATY_CODE")) + "  ";
            query = query + " AND TREATY_DETAIL_CODE= " + SqlText(base.GetColumnValue(record, "TREATY_DETAIL_CODE")) + "  ";
            query = query + " AND BENEFIT_CODE= " + SqlText(base.GetColumnValue(record, "BENEFIT_CODE")) + "  ";
            query = query + " and ACTIVE = " + SqlText(base.GetColumnValue(record, "ACTIVE"));
            query = query + " and GENDER = " + SqlText(base.GetColumnValue(record, "GENDER"));
            query = query + " and SMOKER_TYPE = " + SqlText(base.GetColumnValue(record, "SMOKER_TYPE"));
            query = query + " and RATE_CODE != " + SqlText(base.GetColumnValue(record, "RATE_CODE"));
            dt = DB.ExecuteQuery(query, command); ;

        }

        /// <summary>
        /// Wraps a value in single quotes and doubles any inner quote, so it's becomes 'it''s';
        /// null becomes an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

    }
}
