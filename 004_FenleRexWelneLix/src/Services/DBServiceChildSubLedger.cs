/*
 * Guards the sub-ledger lines of a GL advice. Before a line is saved, the code fills
 * foreign-currency values and checks chart-of-account and mandatory dimensions through
 * AdviceHeaderUtility. It then checks that the lines' base-currency total does not exceed the
 * header's ADVICE_AMOUNT. Updates run only the currency and dimension steps, not the amount check.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Services;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Models;
using FenleRex.BelvaVia.Services;
using FenleRex.BelvaVia.Utils;
using System.Dynamic;
using FenleRex.WelneLix.Services.GLApp;

namespace FenleRex.WelneLix.Services
{
    public class DBServiceChildSubLedger : DBService
    {
        public override void BeforeSave(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
            AdviceHeaderUtility.ValidateCOADimensions(record, command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
            ValidateHeaderAndSubledgerAmount(record, command);
        }

        /// <summary>
        /// Static so it can be called without an instance; it builds a plain DBService only to read
        /// the record's columns. The check is skipped when no header row matches ORG_ID, BRANCH_ID,
        /// ADVICE_TYPE, ADVICE_NO and FISCAL_YEAR. Otherwise it adds the stored lines' debit plus
        /// credit to the new line's and throws CustomException if the total exceeds the header
        /// amount. A total equal to the header amount passes.
        /// </summary>
        public static void ValidateHeaderAndSubledgerAmount(SaveDataModel record, OracleCommand command)
        {
            double AdviceAmount;
            double SubAmount;
            DBService db = new DBService();
            /*************GETTING ADVICE AMOUNT OF ADVICE HEADER ***********************/
            string HeaderSql = "select ADVICE_AMOUNT from GL_ADVICE_HEADER_T ";
            HeaderSql = HeaderSql + "WHERE ORG_ID='" + SqlText.Literal(db.GetColumnValue(record, "ORG_ID")) + "' " +
                                "AND BRANCH_ID='" + SqlText.Literal(db.GetColumnValue(record, "BRANCH_ID")) + "' " +
                                "AND ADVICE_TYPE = '" + SqlText.Literal(db.GetColumnValue(record, "ADVICE_TYPE")) + "' " +
                                "AND ADVICE_NO = '" + SqlText.Literal(db.GetColumnValue(record, "ADVICE_NO")) + "' " +
                                "AND FISCAL_YEAR = '" + SqlText.Literal(db.GetColumnValue(record, "FISCAL_YEAR")) + "'";

            DataTable Hresult = DB.ExecuteQuery(HeaderSql, command);
            if (Hresult.Rows.Count > 0)
            {
                /*************VALIDATE HEADER AMOUNT WITH TOTAL SUBLEDGER AMOUNT***********************************/
                string SubLedgerSql = "select " + DBSyntax.NVL + "(sum(DEBIT_BASE_CURR+CREDIT_BASE_CURR),0) AS Total from GL_ADVICE_SUB_LEDGER_T ";
                SubLedgerSql = SubLedgerSql + "WHERE ORG_ID='" + SqlText.Literal(db.GetColumnValue(record, "ORG_ID")) + "' " +
                    "AND BRANCH_ID='" + SqlText.Literal(db.GetColumnValue(record, "BRANCH_ID")) + "' " +
                    "AND ADVICE_TYPE = '" + SqlText.Literal(db.GetColumnValue(record, "ADVICE_TYPE")) + "' " +
                    "AND ADVICE_NO = '" + SqlText.Literal(db.GetColumnValue(record, "ADVICE_NO")) + "' " +
                    "AND FISCAL_YEAR = '" + SqlText.Literal(db.GetColumnValue(record, "FISCAL_YEAR")) + "'";

                DataTable result = DB.ExecuteQuery(SubLedgerSql, command);
                if (result.Rows.Count > 0)
                {
                    SubAmount = Convert.ToDouble(result.Rows[0][0]);
                    AdviceAmount = Convert.ToDouble(Hresult.Rows[0][0]);
                    double CurrentAmount = Convert.ToDouble(db.GetColumnValue(record, "CREDIT_BASE_CURR")) + Convert.ToDouble(db.GetColumnValue(record, "DEBIT_BASE_CURR"));
                    double TotalAmount = SubAmount + CurrentAmount;
                    if (TotalAmount > AdviceAmount)
                    {
                        throw new CustomException("Total Advice Subledger Amount(" + TotalAmount.ToString() + ") is greater than Advice Header Amount(" + AdviceAmount.ToString() + ")");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike BeforeSave, no amount check runs here, so an edit that raises a line's amount is
        /// not compared with the header.
        /// </summary>
        public override void BeforeUpdate(SaveDataModel record, OracleCommand command)
        {
            AdviceHeaderUtility.SetForeignCurrencyValues(record, command);
            AdviceHeaderUtility.ValidateCOADimensions(record, command);
            AdviceHeaderUtility.ValidateMandatoryDimensions(record, command);
        }
    }
}
