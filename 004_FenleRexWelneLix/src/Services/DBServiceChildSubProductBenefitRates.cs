/*
 * Keeps benefit rate slabs in GLAS_SUB_PROD_BENEFIT_RATES_T contiguous for each org, main product,
 * sub product, benefit, gender and smoker type. BeforeSave and BeforeUpdate reject a row whose
 * SUM_INSURED_TO or AGE_TO equals that of an existing slab with the same ACTIVE value. They also
 * reject a row when another slab in the group has a larger upper bound in either dimension, so
 * slabs can only be added in ascending order. After a save, AfterSave sets the new row's
 * SUM_INSURED_FROM and AGE_FROM to one more than the highest lower upper bounds found by
 * PreviousSumIsnuredTo and PreviousAgeTo. Every query runs on the caller's OracleCommand, so the
 * lookups in AfterSave also see the row that was just written.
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
        /// Returns the starting age for a new slab: the largest AGE_TO below the record's AGE_TO in
        /// the same group, plus one. For example, with existing slabs ending at 30 and 45 and a
        /// record ending at 60, it returns 46.
        /// </summary>
        public int PreviousAgeTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string Query = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0) " +
               "  AGE_TO from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            // Strictly below the record's own AGE_TO, so the record's own row, once saved, is not
            // its own predecessor.
            Query = Query + " and AGE_TO < :AGE_TO";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            DataTable table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "AGE_TO", "GENDER", "SMOKER_TYPE"), command);



            if (table.Rows.Count > 0)
            {
                // NVL turns "no lower slab" into 0, and the first slab then starts at 0 rather
                // than 1.
                if (table.Rows[0]["AGE_TO"].ToString() == "0")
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
        /// Works like PreviousAgeTo but on SUM_INSURED_TO. For example, with a lower slab ending at
        /// 100000, it returns 100001, and it returns 0 when there is no lower slab.
        /// </summary>
        public int PreviousSumIsnuredTo(int RATE_CODE, SaveDataModel record, OracleCommand command)
        {
            string Query = "select " + DBSyntax.NVL + "(MAX(SUM_INSURED_TO), 0) " +
               "  SUM_INSURED_TO from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            Query = Query + " and SUM_INSURED_TO < :SUM_INSURED_TO";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            DataTable table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "GENDER", "SMOKER_TYPE"), command);



            if (table.Rows.Count > 0)
            {
                if (table.Rows[0]["SUM_INSURED_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt32 throws if the stored maximum has a fractional part or falls
                    // outside the Int32 range.
                    return Convert.ToInt32(table.Rows[0][0].ToString()) + 1;
                }


            }
            else
                return 0;
        }

        /// <summary>
        /// Runs after the insert and fills in both lower bounds of the saved row. It depends on
        /// BeforeSave having ensured that no slab in the group has a larger upper bound, so the
        /// maximum below this row is its direct predecessor. Unlike the checks in BeforeSave, these
        /// lookups do not filter on ACTIVE.
        /// </summary>
        public override void AfterSave(SaveDataModel record, OracleCommand command)
        {
            // record.MaxValue is used as the RATE_CODE of the row to update. Convert.ToInt32
            // throws if its text is not an integer.
            string RateCode = record.MaxValue.ToString() ?? "";
            int PreNo = PreviousSumIsnuredTo(Convert.ToInt32(RateCode), record, command);
            string Query = " Update GLAS_SUB_PROD_BENEFIT_RATES_T";
            // The computed bound is placed in the SQL as a quoted literal. The rate code on the
            // next line is also concatenated, not bound as a parameter.
            Query = Query + " Set SUM_INSURED_FROM ='" + PreNo + "'";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            Query = Query + " AND RATE_CODE=" + RateCode;
            DB.ExecuteDML(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE"), command);



            // This second step repeats the pattern for the age dimension. Here the row is selected
            // through the record's RATE_CODE field instead of MaxValue.
            string RateCode1 = record.MaxValue.ToString() ?? "";
            int Pre = PreviousAgeTo(Convert.ToInt32(RateCode1), record, command);
            Query = " Update GLAS_SUB_PROD_BENEFIT_RATES_T";
            Query = Query + " Set AGE_FROM ='" + Pre + "'";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            Query = Query + " AND RATE_CODE=:RATE_CODE  ";
            DB.ExecuteDML(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "RATE_CODE"), command);
        }


        /// <summary>
        /// Validates a new slab before it is inserted. The first query rejects a duplicate upper
        /// bound, and the second rejects any slab that would sit below an existing one.
        /// </summary>
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            // A match on either upper bound is enough to reject. For example, a new row with a
            // different sum insured but the same AGE_TO as an existing active row is refused.
            Query = Query + " and ((SUM_INSURED_TO = :SUM_INSURED_TO) or (AGE_TO=:AGE_TO))";
            Query = Query + " and ACTIVE = :ACTIVE";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            DataTable table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "AGE_TO", "ACTIVE", "GENDER", "SMOKER_TYPE"), command);
            if (table.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            Query = "select count(*) ROWCOUNT from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            // The condition is an OR, so the new slab must have the highest SUM_INSURED_TO and the
            // highest AGE_TO in the group. For example, a new AGE_TO of 40 against an existing 45
            // fails even if its sum insured is higher.
            Query = Query + " and ((SUM_INSURED_TO > :SUM_INSURED_TO) or ( AGE_TO > :AGE_TO))";
            Query = Query + " and ACTIVE = :ACTIVE";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "AGE_TO", "ACTIVE", "GENDER", "SMOKER_TYPE"), command);
            if (table.Rows.Count > 0)
            {
                // A count query returns one row even when nothing matches, so the decision rests
                // on the count value, not on Rows.Count.
                if (table.Rows[0]["ROWCOUNT"].ToString() != "0")
                {
                    throw new CustomException("Bigger slab already exists");
                }
            }
        }


        /// <summary>
        /// Applies the same two checks as BeforeSave when an existing slab is edited.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            string Query = "select *   from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            Query = Query + " and ((SUM_INSURED_TO = :SUM_INSURED_TO) or (AGE_TO=:AGE_TO))";
            Query = Query + " and ACTIVE = :ACTIVE";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            // Excludes the row being edited, so its current values do not count as a duplicate of
            // themselves.
            Query = Query + " and RATE_CODE != :RATE_CODE";
            DataTable table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "AGE_TO", "ACTIVE", "GENDER", "SMOKER_TYPE", "RATE_CODE"), command);
            if (table.Rows.Count > 0)
            {
                throw new CustomException("This Combination already exists ");
            }


            Query = "select count(*) ROWCOUNT from GLAS_SUB_PROD_BENEFIT_RATES_T  ";
            Query = Query + " Where  ";
            Query = Query + " Org_ID=:ORG_ID  ";
            Query = Query + " AND MAIN_PRODUCT_CODE=:MAIN_PRODUCT_CODE  ";
            Query = Query + " AND SUB_PRODUCT_CODE= :SUB_PRODUCT_CODE  ";
            Query = Query + " AND BENEFIT_CODE= :BENEFIT_CODE  ";
            Query = Query + " and ((SUM_INSURED_TO > :SUM_INSURED_TO) or ( AGE_TO > :AGE_TO))";
            Query = Query + " and ACTIVE = :ACTIVE";
            Query = Query + " and GENDER = :GENDER";
            Query = Query + " and SMOKER_TYPE = :SMOKER_TYPE";
            // Without this exclusion, the row's own current bounds could count as a bigger slab,
            // for example when an upper bound is being lowered.
            Query = Query + " and RATE_CODE != :RATE_CODE";
            table = DB.ExecuteQuery(Query, GetParameters(record, "ORG_ID", "MAIN_PRODUCT_CODE", "SUB_PRODUCT_CODE", "BENEFIT_CODE", "SUM_INSURED_TO", "AGE_TO", "ACTIVE", "GENDER", "SMOKER_TYPE", "RATE_CODE"), command);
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
