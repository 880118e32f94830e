/*
 * Before each save, derives the new contribution band's AGE_FROM from the bands already stored.
 * PreviousAgeTo finds the highest AGE_TO among rows with the same organisation, main product,
 * sub-product, plan, benefit, gender and relation, lower than the new row's AGE_TO. BeforeSave
 * writes one more than that into AGE_FROM, or 0 when there is none. The lookup runs on the save's
 * own command.
 */
namespace FenleRex.WelneLix.Services
{
    using System;
    using System.Linq;
    using FenleRex.DordaTia.Models;
    using FenleRex.DordaTia.Services;
    using FenleRex.DordaTia.Utils;
    using System.ComponentModel.Design;
    using System.Data;
    using Oracle.ManagedDataAccess.Client;

    public class DBServiceChildProductBenefitContribution : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            string sPrevAgeTo = PreviousAgeTo(record, command).ToString();
            SetColumnValue(record, "AGE_FROM", sPrevAgeTo);
        }
        /// <summary>
        /// MAX wrapped in NVL always yields one row, and the value is 0 when nothing matches. For
        /// example, if stored bands end at 17 and 40 and the new AGE_TO is 60, MAX gives 40 and the
        /// method returns 41. A stored band ending at 0 also returns 0, the same as no band at all.
        /// </summary>
        public int PreviousAgeTo(SaveDataModel record, OracleCommand command)
        {
            string checkCondition = "select " + DBSyntax.NVL + "(MAX(AGE_TO), 0)   AGE_TO from GHAS_PROD_BEN_CONTR_T  WHERE ";
            checkCondition += "  ORG_ID= '" + SqlLiteral(GetColumnValue(record, "ORG_ID")) + "'  ";
            checkCondition += " AND MAIN_PRODUCT_CODE= '" + SqlLiteral(GetColumnValue(record, "MAIN_PRODUCT_CODE")) + "'  ";
            checkCondition += " AND SUB_PRODUCT_CODE= '" + SqlLiteral(GetColumnValue(record, "SUB_PRODUCT_CODE")) + "'  ";
            checkCondition += " AND PLAN_CODE= '" + SqlLiteral(GetColumnValue(record, "PLAN_CODE")) + "'  ";
            checkCondition += " AND IH_BENEFIT_CODE= '" + SqlLiteral(GetColumnValue(record, "IH_BENEFIT_CODE")) + "'  ";
            checkCondition += " AND GENDER= '" + SqlLiteral(GetColumnValue(record, "GENDER")) + "'  ";
            checkCondition += " AND RELATION= '" + SqlLiteral(GetColumnValue(record, "RELATION")) + "'  ";
            checkCondition += " and AGE_TO < '" + SqlLiteral(GetColumnValue(record, "AGE_TO")) + "'";
            DataTable dtChecks = DB.ExecuteQuery(checkCondition, command);
            if (dtChecks.Rows.Count > 0)
            {
                if (dtChecks.Rows[0]["AGE_TO"].ToString() == "0")
                {
                    return 0;
                }
                else
                {
                    // Index 0 is the same AGE_TO column read by name just above.
                    return Convert.ToInt32(dtChecks.Rows[0][0].ToString()) + 1;
                }
            }
            else
                return 0;
        }
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
