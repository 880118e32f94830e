/*
 * Keeps the age slabs of a benefit in GLAS_DOC_BENEFIT_RATES_T ordered by their upper bound
 * AGE_TO. BeforeSave and BeforeUpdate reject a second slab with the same AGE_TO, ACTIVE and
 * GENDER. They also reject any slab whose AGE_TO is below one already stored, so slabs must be
 * added in rising order. AfterSave then sets the new slab's AGE_FROM to one past the previous
 * AGE_TO through PreviousAgeTo. Every query is scoped by the document key from PMDService.GetDocPK
 * together with BENEFIT_CODE.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Models;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Services;
using FenleRex.WelneLix.Models;
using FenleRex.WelneLix.Services.CyveNo;
using FenleRex.BelvaVia.Utils;



namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildAgeBenefits:DBService
    {
        /// <summary>
        /// Normalises a number for SQL: it is parsed with the invariant culture, which accepts a
        /// sign, a '.' decimal point and ',' group separators, and is printed back without
        /// separators, so "1,250.5" becomes "1250.5". Empty or non-numeric text throws
        /// FormatException.
        /// </summary>
        private static string SqlNumber(object value)
        {
            return decimal.Parse(Convert.ToString(value), NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the AGE_FROM for the current slab: the largest AGE_TO below this record's AGE_TO
        /// for the same document, benefit and gender, plus one, or 0 when no lower slab exists.
        /// With slabs ending at 20 and 40 and a new AGE_TO of 60, it returns 41. ACTIVE is not part
        /// of this filter.
        /// </summary>
        public int PreviousAgeTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {

            string sql = "select "+DBSyntax.NVL+"(MAX(AGE_TO), 0)   AGE_TO from GLAS_DOC_BENEFIT_RATES_T  ";

            sql += " Where  ";

            sql += PMDService.GetDocPK(record);

            sql = sql + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            sql = sql + " AND GENDER= '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'  ";

            sql = sql + " and AGE_TO < " + SqlNumber(GetColumnValue(record, "AGE_TO"));

            DataTable dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                // NVL turns "no lower slab" into 0, which is returned unchanged rather than
                // becoming 1.
                if (dt.Rows[0]["AGE_TO"].ToString() == "0") {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
                }
            }

            else return 0;

        }

        /// <summary>
        /// record.MaxValue is used as the RATE_CODE of the slab to update and must convert to an
        /// integer; only that row's AGE_FROM is set.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string rateCode = record.MaxValue.ToString()??"";
            int ageFrom = PreviousAgeTo(Convert.ToInt32(rateCode),record, command);

            string glas = " Update GLAS_DOC_BENEFIT_RATES_T";
            glas = glas + " Set AGE_FROM ='" + ageFrom.ToString() + "'";
            glas += " Where  ";

            glas += PMDService.GetDocPK(record);

            glas = glas + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";
            glas = glas + " AND GENDER= '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'  ";
            glas = glas + " AND RATE_CODE=" + rateCode;

            DB.ExecuteDML(glas, command);

        }

        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {


            // check if same age exists

            string sql = "select *   from GLAS_DOC_BENEFIT_RATES_T  ";

            sql += " Where  ";

            sql += PMDService.GetDocPK(record);

            sql = sql + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";

            // The duplicate rule allows one row per document, benefit, AGE_TO, ACTIVE and GENDER;
            // a matching row with a different ACTIVE value does not block the save.
            sql = sql + " and AGE_TO = " + SqlNumber(GetColumnValue(record, "AGE_TO"));
            sql = sql + " and ACTIVE = '" + SqlText.Literal(GetColumnValue(record, "ACTIVE")) + "'";
            sql = sql + " and GENDER = '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'";


            DataTable dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            // check if bigger slab exists

            sql = "select count(*) ROWCOUNT from GLAS_DOC_BENEFIT_RATES_T  ";

            sql += " Where  ";

            sql += PMDService.GetDocPK(record);

            sql = sql + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";

            // Slabs must be entered in rising order: any stored slab with a larger AGE_TO and the
            // same ACTIVE and GENDER rejects the new one, so with a slab ending at 40, a new
            // AGE_TO of 30 fails and 60 passes.
            sql = sql + " and AGE_TO > " + SqlNumber(GetColumnValue(record, "AGE_TO"));
            sql = sql + " and ACTIVE = '" + SqlText.Literal(GetColumnValue(record, "ACTIVE")) + "'";
            sql = sql + " and GENDER = '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'";


            dt = DB.ExecuteQuery(sql, command);

            // count(*) always returns one row, so the decision rests on ROWCOUNT alone.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0") throw new CustomException("Bigger slab already exists");
            }
        }

        /// <summary>
        /// Applies the same two rules as BeforeSave, but the row being updated is excluded by
        /// RATE_CODE so it is never compared with its own stored values.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {


            // check if same age exists

            string sql = "select *   from GLAS_DOC_BENEFIT_RATES_T  ";

            sql += " Where  ";

            sql += PMDService.GetDocPK(record);

            sql = sql + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";

            sql = sql + " and AGE_TO = " + SqlNumber(GetColumnValue(record, "AGE_TO"));
            sql = sql + " and ACTIVE = '" + SqlText.Literal(GetColumnValue(record, "ACTIVE")) + "'";
            sql = sql + " and GENDER = '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'";
            sql = sql + " and RATE_CODE != '" + SqlText.Literal(GetColumnValue(record, "RATE_CODE")) + "'";


            DataTable dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            // check if bigger slab exists

            sql = "select count(*) ROWCOUNT from GLAS_DOC_BENEFIT_RATES_T  ";

            sql += " Where  ";

            sql += PMDService.GetDocPK(record);

            sql = sql + " AND BENEFIT_CODE= '" + SqlText.Literal(GetColumnValue(record, "BENEFIT_CODE")) + "'  ";

            sql = sql + " and AGE_TO > " + SqlNumber(GetColumnValue(record, "AGE_TO"));
            sql = sql + " and ACTIVE = '" + SqlText.Literal(GetColumnValue(record, "ACTIVE")) + "'";
            sql = sql + " and GENDER = '" + SqlText.Literal(GetColumnValue(record, "GENDER")) + "'";
            sql = sql + " and RATE_CODE != '" + SqlText.Literal(GetColumnValue(record, "RATE_CODE")) + "'";

            dt = DB.ExecuteQuery(sql, command);

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["ROWCOUNT"].ToString() != "0") throw new CustomException("Bigger slab already exists");
            }
        }
    }
}
