/*
 * Maintains benefit rate slabs for a sub product. Each slab is bounded above by AGE_TO and
 * SUM_INSURED_TO within one org, main product, sub product, benefit, gender and smoker type.
 * Before a save or update, the code rejects a slab whose upper bound equals an existing one or
 * that lies below a larger existing one, so slabs must be entered in rising order. After a save,
 * it fills the new slab's lower bounds, SUM_INSURED_FROM and AGE_FROM, with one more than the
 * highest bound already stored below it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubProductBenefitRates : DBService
    {
        /// <summary>
        /// Returns one more than the largest AGE_TO below the record's own AGE_TO for the same
        /// product, benefit, gender and smoker type, or 0 when there is none. Example: stored
        /// AGE_TO 30 and 50 with a new AGE_TO of 70 gives 51. The strict less-than keeps the
        /// just-saved row out of its own lookup. Numeric keys are placed without quotes, so they
        /// must be numeric text.
        /// </summary>
        public int PreviousAgeTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string Query = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0) " +
               "  AGE_TO from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and AGE_TO < " + GetColumnValue(record, "AGE_TO");
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            DataTable table = DB.ExecuteQuery(Query, command);



            // The MAX query always returns one row, and NVL has already turned an empty match into
            // 0, so the '0' test is what decides.
            if (table.Rows.Count > 0)
            {
                if (table.Rows[0]["AGE_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // A stored maximum that is not whole-number text, or lies outside int range,
                    // makes Convert.ToInt32 throw.
                    return Convert.ToInt32(table.Rows[0][0].ToString()) + 1;
                }


            }
            else
                return 0;
        }

        /// <summary>
        /// Same lookup as PreviousAgeTo, applied to SUM_INSURED_TO. For example, stored values
        /// 100000 and 200000 with a new SUM_INSURED_TO of 500000 give 200001. A maximum beyond int
        /// range makes Convert.ToInt32 throw.
        /// </summary>
        public int PreviousSumIsnuredTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string Query = "select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0) " +
               "  SUM_INSURED_TO from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and SUM_INSURED_TO < " + GetColumnValue(record, "SUM_INSURED_TO");
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            DataTable table = DB.ExecuteQuery(Query, command);



            if (table.Rows.Count > 0)
            {
                if (table.Rows[0]["SUM_INSURED_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(table.Rows[0][0].ToString()) + 1;
                }


            }
            else
                return 0;
        }

        /// <summary>
        /// Runs after the insert so the new row exists to be updated. The SUM_INSURED_FROM update
        /// finds the new row by record.MaxValue as its RATE_CODE. The AGE_FROM update instead
        /// matches the RATE_CODE read from the record's columns. Neither update filters on gender
        /// or smoker type; the rate code alone picks the row within the product and benefit. The
        /// lower bounds are written as quoted text.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            string RateCode = record.MaxValue.ToString() ?? "";
            int PreNo = PreviousSumIsnuredTo(Convert.ToInt32(RateCode), record, command);
            string Query = " Update GLAS_SUB_PROD_BENEFIT_RATES_T";
            Query = Query + " Set SUM_INSURED_FROM ='" + PreNo + "'";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " AND RATE_CODE=" + RateCode;
            DB.ExecuteDML(Query, command);



            string RateCode1 = record.MaxValue.ToString() ?? "";
            int Pre = PreviousAgeTo(Convert.ToInt32(RateCode1), record, command);
            Query = " Update GLAS_SUB_PROD_BENEFIT_RATES_T";
            Query = Query + " Set AGE_FROM ='" + Pre + "'";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " AND RATE_CODE=" + GetColumnValue(record, "RATE_CODE") + "  ";
            DB.ExecuteDML(Query, command);
        }


        /// <summary>
        /// Two checks, both limited to rows with the same ACTIVE value, gender and smoker type, so
        /// rows with another ACTIVE value never block. The first rejects a new slab whose
        /// SUM_INSURED_TO or AGE_TO equals an existing one. The second rejects it when any stored
        /// slab has a larger SUM_INSURED_TO or a larger AGE_TO. For example, with a slab up to age
        /// 50 stored, adding one up to age 40 throws, so new slabs can only go above the highest
        /// one.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and ((SUM_INSURED_TO = " + GetColumnValue(record, "SUM_INSURED_TO") + ") or (AGE_TO=" + GetColumnValue(record, "AGE_TO") + "))";
            Query = Query + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            DataTable table = DB.ExecuteQuery(Query, command);
            if (table.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            Query = "select count(*) ROWCOUNT from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and ((SUM_INSURED_TO > " + GetColumnValue(record, "SUM_INSURED_TO") + ") or ( AGE_TO > " + GetColumnValue(record, "AGE_TO") + "))";
            Query = Query + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            table = DB.ExecuteQuery(Query, command);
            // COUNT always yields one row, so the ROWCOUNT value decides, not the number of rows.
            if (table.Rows.Count > 0)
            {
                if (table.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }


        /// <summary>
        /// Same two checks as BeforeSave, each also excluding the row's own RATE_CODE so an
        /// unchanged slab does not collide with itself. An edit still fails if any other slab with
        /// the same ACTIVE, gender and smoker type has a larger bound in either dimension, so only
        /// the highest such slab can be updated.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and ((SUM_INSURED_TO = " + GetColumnValue(record, "SUM_INSURED_TO") + ") or (AGE_TO=" + GetColumnValue(record, "AGE_TO") + "))";
            Query = Query + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            Query = Query + " and RATE_CODE != '" + GetColumnValue(record, "RATE_CODE") + "'";
            DataTable table = DB.ExecuteQuery(Query, command);
            if (table.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            Query = "select count(*) ROWCOUNT from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=" + GetColumnValue(record, "ORG_ID") + "  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=" + GetColumnValue(record, "MAIN_PRODUCT_CODE") + "  ";
            Query = Query + " AND SUB_PRODUCT_CODE= " + GetColumnValue(record, "SUB_PRODUCT_CODE") + "  ";
            Query = Query + " AND BENEFIT_CODE= " + GetColumnValue(record, "BENEFIT_CODE") + "  ";
            Query = Query + " and ((SUM_INSURED_TO > " + GetColumnValue(record, "SUM_INSURED_TO") + ") or ( AGE_TO > " + GetColumnValue(record, "AGE_TO") + "))";
            Query = Query + " and ACTIVE = '" + GetColumnValue(record, "ACTIVE") + "'";
            Query = Query + " and GENDER = '" + GetColumnValue(record, "GENDER") + "'";
            Query = Query + " and SMOKER_TYPE = '" + GetColumnValue(record, "SMOKER_TYPE") + "'";
            Query = Query + " and RATE_CODE != '" + GetColumnValue(record, "RATE_CODE") + "'";
            table = DB.ExecuteQuery(Query, command);
            if (table.Rows.Count > 0)
            {
                if (table.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }


        }
    }
}
